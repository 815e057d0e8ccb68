/*
 * Lists the series of Program.CurrentStudy. Without a quick access code, GetList fetches the
 * series JSON from the API, builds a SeriesCollection and binds it to the list. With an access
 * code, it binds the series already held on CurrentStudy. Tapping a row, or loading exactly one
 * series, goes through ShowSeries, which checks connectivity and wifi, sets Program.CurrentSeries
 * and opens ImageActivity. OnResume closes this screen on return from the image screen when only
 * one series exists, so the user is not left on a one-row list.
 */
using System;
using Android.OS;
using Android.App;
using Android.Content.PM;
using Android.Widget;
using Android.Webkit;
using Android.Graphics.Drawables;
using Android.Graphics;
using FlatUI;
using Android.Content;
using Android.Gms.Analytics;
using AndroidHUD;
using Android.Text;
using Android.Views;
using RestSharp;
using Newtonsoft.Json;
using LanveBex.Library.Model;
using LanveBex.Library;
using LanveBex.Library.Droid;
using Newtonsoft.Json.Linq;
using LanveBex.Library.Droid.Model;
using Study = LanveBex.Library.Droid.Model.Study;
using LanveBex.Droid.Adapters;
using LanveBex.Droid;
using LanveBex.Droid.Helpers;
using Android.Net;

namespace LanveBex.Droid
{
	[Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait
		, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation)]
	public class SeriesActivity : Activity
	{
		/// <summary>
		/// Shown in OnCreate before GetList. GetList dismisses it in finally blocks once loading
		/// ends.
		/// </summary>
		ProgressDialog pd;

		/// <summary>
		/// Created by GetList and null until then. OnResume checks it for null before reading
		/// items.
		/// </summary>
		SeriesListAdapter listAdapter;
		SeriesCollection seriesCollection;
		Tracker tracker;

		protected override void OnStart()
		{
			base.OnStart();
		}

		protected override void OnStop()
		{
			base.OnStop();
			Program.SetNullTracker(tracker);
		}

		protected override void OnResume()
		{
			base.OnResume();
			// BackFromImageActivity is a one-shot flag. It is cleared before the checks, so only
			// the first resume after the image screen acts on it.
			if (Library.Droid.Program.BackFromImageActivity)
			{
				Library.Droid.Program.BackFromImageActivity = false;
				if (listAdapter != null)
				{
					if (listAdapter.items != null)
					{
						// With a single series the image screen was opened automatically, so
						// returning from it closes this screen as well.
						if (listAdapter.items.Count == 1)
						{
							Finish();
						}
					}
				}
			}
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.Series_List);
			ActionBar.SetDisplayHomeAsUpEnabled(true);

			var global = (GlobalApplication)this.Application;
			tracker = global.DefaultTracker;

			#region analytics
			try
			{
				tracker.SetScreenName("Series");
				tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
			}
			catch (Exception ex)
			{
				//mask any GA exception
			}
			#endregion

			var d = new ColorDrawable(Resources.GetColor(Android.Resource.Color.Transparent));
			d.Bounds = new Rect(0, 0, 0, 0);

			ActionBar.SetIcon(d);

			try
			{
				// Finish does not stop OnCreate, but nothing else runs in this branch.
				if (Library.Droid.Program.AuthClientId == null || Library.Droid.Program.AuthClientId == string.Empty)
				{
					Finish();
				}
				else if (Library.Droid.Program.CurrentStudy == null)
				{
					AndHUD.Shared.ShowError(this, "Invalid study. Please try again.", MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), () => {
						AndHUD.Shared.Dismiss(this);
					}, () => {
						AndHUD.Shared.Dismiss(this);
					});
					Finish();
				}
				else
				{
					pd = ProgressDialog.Show(this, "", "Loading", false);

					if (string.IsNullOrEmpty(Library.Droid.Program.CurrentAccessCode))
					{
						// The title is the study description for a normal study, or a fixed label
						// when the study was reached through a quick access code.
						Title = Library.Droid.Program.CurrentStudy.StudyDescription;
					}
					else
					{
						Title = "Accessed via Quick Access Code";
					}

					var lvSeriesList = FindViewById<ListView>(Resource.Id.lvSeriesList);
					// The handler is attached once, here in OnCreate.
					lvSeriesList.ItemClick += HandleItemClick;

					GetList();
				}
			}
			catch (Exception ex)
			{
				AndHUD.Shared.ShowError(this, "Unable to load series screen. Please try again.", MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), () => {
					AndHUD.Shared.Dismiss(this);
				}, () => {
					AndHUD.Shared.Dismiss(this);
				});
				Finish();
			}
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			var itemId = item.ItemId;
			if (itemId == Android.Resource.Id.Home)
			{
				Finish();
			}
			return true;
		}

		private void GetList()
		{
			// An empty access code means the series are fetched from the API. Otherwise they come
			// from CurrentStudy.SeriesCollection.
			if (string.IsNullOrEmpty(Library.Droid.Program.CurrentAccessCode))
			{
				var client = new RestClient(Library.Program.APIServer);
				client.UserAgent = LanveBex.Library.Droid.Program.UserAgent(this);

				var request = new RestRequest("api/studies/" + Library.Droid.Program.CurrentStudy.StudyInstanceUid + "/series", Method.GET);
				request.AddHeader("X-Access-Token", LanveBex.Library.Program.OAuth2.AccessToken);
				request.AddParameter("client_id", LanveBex.Library.Droid.Program.AuthClientId);
				client.ExecuteAsync(request, (response) => {
					try
					{
						if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.NoContent)
						{
							if (!string.IsNullOrWhiteSpace(response.Content))
							{
								// Any body other than a JSON array, such as an error object, leaves
								// this null and shows the error below.
								var seriesList = JsonConvert.DeserializeObject(response.Content) as JArray;

								//check if there is an exception
								JObject remoteError = null;
								try
								{
									remoteError = JObject.Parse(response.Content);
								}
								catch (Exception ex) { }

								// The list is accepted only when the body is a JArray and is not
								// an object with an ExceptionMessage. JObject.Parse throws on
								// array text, so remoteError stays null for a valid list.
								if (seriesList != null && (remoteError == null || (remoteError != null && remoteError["ExceptionMessage"] == null)))
								{

									seriesCollection = new SeriesCollection();
									foreach (var res in seriesList)
									{
										// Each element must hold a Study object with
										// StudyInstanceUid and an integer
										// NumberOfSeriesRelatedInstances. A missing Study makes
										// res["Study"]["StudyInstanceUid"] throw.
										var study = new Study()
										{
											StudyInstanceUid = (string)res["Study"]["StudyInstanceUid"]
										};
										var s = new Series
										{
											Study = study,
											Modality = (string)res["Modality"],
											SeriesInstanceUid = (string)res["SeriesInstanceUid"],
											SeriesNumber = (string)res["SeriesNumber"],
											SeriesDescription = (string)res["SeriesDescription"],
											NumberOfSeriesRelatedInstances = (int)res["NumberOfSeriesRelatedInstances"]
										};

										seriesCollection.Add(s);
									}

									// An empty second argument marks the API path. The access-code
									// path passes the code itself.
									listAdapter = new SeriesListAdapter(this, string.Empty);
									listAdapter.items = seriesCollection;

									RunOnUiThread(() =>
									{
										var lvSeriesList = FindViewById<ListView>(Resource.Id.lvSeriesList);
										// Empty header and footer views are added only once, even
										// if GetList binds again. The header shifts row positions
										// by one, which HandleItemClick undoes.
										if (lvSeriesList.HeaderViewsCount < 1)
										{
											lvSeriesList.AddHeaderView(new View(this));
										}
										if (lvSeriesList.FooterViewsCount < 1)
										{
											lvSeriesList.AddFooterView(new View(this));
										}
										lvSeriesList.Adapter = listAdapter;

										// A single series skips the list and opens straight away.
										// OnResume then closes this screen when the user returns.
										if (listAdapter.items.Count == 1)
										{
											ShowSeries(listAdapter.items[0]);
										}
									});
								}
								else
								{
									RunOnUiThread(() =>
									{
										AndHUD.Shared.ShowError(this, "Unable to retrieve series from server." + "\r\n" + "Please check connection and try again.", MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), () => {
											AndHUD.Shared.Dismiss(this);
										}, () => {
											AndHUD.Shared.Dismiss(this);
										});
									});
								}
							}
							else
							{
								RunOnUiThread(() =>
								{
									AndHUD.Shared.ShowError(this, "Unable to retrieve series from server." + "\r\n" + "Please check connection and try again.", MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), () => {
										AndHUD.Shared.Dismiss(this);
									}, () => {
										AndHUD.Shared.Dismiss(this);
									});
								});
							}
						}
						else
						{
							RunOnUiThread(() =>
							{
								AndHUD.Shared.ShowError(this, "Unable to retrieve series from server." + "\r\n" + "Please try again or contact support on support@imaging-app.example.", MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), () => {
									AndHUD.Shared.Dismiss(this);
								}, () => {
									AndHUD.Shared.Dismiss(this);
								});
							});
						}
					}
					finally
					{
						RunOnUiThread(() =>
						{
							if (pd != null)
							{
								try
								{
									pd.Dismiss();
								}
								catch (Exception ex)
								{

								}
							}
						});
					}
				});
			}
			else
			{
				try
				{
					// The series are bound only when the study has no GUID but does have a
					// StudyInstanceUid. Otherwise the list stays unbound and only the dialog is
					// dismissed.
					if (Library.Droid.Program.CurrentStudy.GUID == Guid.Empty && Library.Droid.Program.CurrentStudy.StudyInstanceUid != null
						&& Library.Droid.Program.CurrentStudy.StudyInstanceUid != string.Empty)
					{
						//download with access code
						listAdapter = new SeriesListAdapter(this, Library.Droid.Program.CurrentAccessCode);
						listAdapter.items = Library.Droid.Program.CurrentStudy.SeriesCollection;

						// GetList is called from OnCreate on the UI thread here, so this action
						// runs immediately.
						RunOnUiThread(() =>
						{
							var lvSeriesList = FindViewById<ListView>(Resource.Id.lvSeriesList);
							if (lvSeriesList.HeaderViewsCount < 1)
							{
								lvSeriesList.AddHeaderView(new View(this));
							}
							if (lvSeriesList.FooterViewsCount < 1)
							{
								lvSeriesList.AddFooterView(new View(this));
							}
							lvSeriesList.Adapter = listAdapter;

							if (listAdapter.items.Count == 1)
							{
								ShowSeries(listAdapter.items[0]);
							}
						});
					}
				}
				finally
				{
					RunOnUiThread(() =>
					{
						if (pd != null)
						{
							try
							{
								pd.Dismiss();
							}
							catch (Exception ex)
							{

							}
						}
					});
				}
			}
		}

		private void HandleItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			try
			{
				// Subtracts the header row, so position 1 maps to items[0].
				var item = listAdapter.GetItemAtPosition(e.Position - 1);
				ShowSeries(item);
			}
			catch (Exception ex)
			{
				AndHUD.Shared.ShowError(this, "Unable to load images for selected series. Please try again.", MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), () => {
					AndHUD.Shared.Dismiss(this);
				}, () => {
					AndHUD.Shared.Dismiss(this);
				});
			}
		}

		/// <summary>
		/// With no network, only an alert is shown. On a connection without wifi or Ethernet, the
		/// user must press Continue before CurrentSeries is set and ImageActivity starts. On wifi
		/// it goes ahead directly.
		/// </summary>
		private void ShowSeries(Series item)
		{
			try
			{
				if (!HaveNetworkConnectivity())
				{
					var builder = new AlertDialog.Builder(this);
					builder.SetTitle("No network connectivity");
					builder.SetMessage("You do not have network connectivity. Please check your mobile or wifi coverage.");
					builder.SetPositiveButton("OK", (senderAlert, args) =>
					{
					});
					builder.Show();
				}
				else if (!WifiAvailable())
				{
					var builder = new AlertDialog.Builder(this);
					builder.SetTitle("Not in wifi zone");
					builder.SetMessage("WARNING: You are not currently in a wifi zone and may be charged by your mobile provider for excess data usage.");
					builder.SetPositiveButton("Continue", (senderAlert, args) =>
					{
						Library.Droid.Program.CurrentSeries = item;
						StartActivity(typeof(ImageActivity));
					});
					builder.SetNegativeButton("Cancel", (senderAlert, args) =>
					{
					});
					builder.Show();
				}
				else
				{
					Library.Droid.Program.CurrentSeries = item;
					StartActivity(typeof(ImageActivity));
				}
			}
			catch (Exception ex)
			{
				AndHUD.Shared.ShowError(this, "Unable to load images for selected series. Please try again.", MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), () => {
					AndHUD.Shared.Dismiss(this);
				}, () => {
					AndHUD.Shared.Dismiss(this);
				});
			}
		}

		private bool HaveNetworkConnectivity()
		{
			try
			{
				// Returns true only when an active network exists and reports connected. Any
				// failure counts as offline.
				ConnectivityManager connectivityManager = (ConnectivityManager)GetSystemService(ConnectivityService);
				NetworkInfo activeNetworkInfo = connectivityManager.ActiveNetworkInfo;
				if (activeNetworkInfo != null && activeNetworkInfo.IsConnected)
				{
					return true;
				}
			}
			catch (Exception ex)
			{

			}
			return false;
		}
		private bool WifiAvailable()
		{
			var wifiFound = false;
			try
			{
				ConnectivityManager connman = (ConnectivityManager)GetSystemService(ConnectivityService);
				// Scans all networks, not only the active one, and a connected Ethernet link also
				// counts. Example: mobile active plus a connected wifi network gives true, while
				// mobile alone gives false.
				NetworkInfo[] netInfo = connman.GetAllNetworkInfo();

				foreach (NetworkInfo ni in netInfo)
				{
					if (ni.Type == ConnectivityType.Wifi || ni.Type == ConnectivityType.Ethernet)
					{
						if (ni.IsConnected)
						{
							wifiFound = true;
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{

			}

			return wifiFound;
		}
	}
}
