/*
 * Lists studies the signed-in user is not yet subscribed to, and lets them subscribe to selected
 * ones. Each time the activity resumes, GetList fetches the list on a background task, hands it to
 * the list adapter on the UI thread and shows the count. The "Add" action bar item gathers the
 * adapter items marked Selected into selectedItems and passes them to Subscribe. Subscribe posts
 * one subscription request per study and reports one combined result. Confirming the success
 * dialog reloads this list and, when set, the film bag screen's list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;

using AndroidHUD;
using RestSharp;
using Newtonsoft.Json;

using LanveBex;
using LanveBex.Library;
using LanveBex.Library.Droid;
using LanveBex.Droid.Adapters;

using Android.Gms.Analytics;

namespace LanveBex.Droid
{
	/// <summary>
	/// Locked to portrait, and orientation and screen size changes are declared as handled, so
	/// rotation does not recreate the activity or re-run OnCreate.
	/// </summary>
	[Activity(Label="Available Scans", ConfigurationChanges=Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]			
	public class AvailableStudiesActivity : Activity
	{
		#region Properties

		/// <summary>
		/// Built in OnCreate but attached to the ListView only once GetList has items, so the list
		/// stays empty until the first response arrives.
		/// </summary>
		private AvailableStudiesListAdapter listAdapter;
		/// <summary>
		/// Written by the background task in GetList and read on the UI thread through the callback
		/// it posts.
		/// </summary>
		private List<LanveBex.Library.Droid.Model.Study> studies = new List<LanveBex.Library.Droid.Model.Study>();
		/// <summary>
		/// Rebuilt on every Add tap from items whose Selected flag is set, then read by Subscribe.
		/// </summary>
		private List<LanveBex.Library.Droid.Model.Study> selectedItems = new List<LanveBex.Library.Droid.Model.Study>();

		/// <summary>
		/// Shared progress dialog that the running request dismisses in its finally block.
		/// </summary>
		private ProgressDialog pd = null;
		private IMenuItem menuItem = null;

        /// <summary>
        /// Screen-view tracker taken from the application in OnCreate and passed to
        /// Program.SetNullTracker when the activity stops.
        /// </summary>
        private Tracker tracker;
        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnStop()
        {
            base.OnStop();
            Program.SetNullTracker(tracker);
        }
        
		#endregion

		#region Activity Methods

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			try
			{
				SetContentView(Resource.Layout.availableStudiesLayout);

                GlobalApplication application = (GlobalApplication)this.Application;
                tracker = application.DefaultTracker;
                try
                {
                    // Analytics failures are swallowed here so they cannot abort the rest of
                    // screen setup.
                    tracker.SetScreenName("Available Studies");
                    tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
                }
                catch (Exception ex)
                {
                }

				// A zero-sized transparent drawable replaces the action bar icon, leaving only the
				// title and the up arrow.
				ColorDrawable colorDrawable = new ColorDrawable(Resources.GetColor(Android.Resource.Color.Transparent));
				colorDrawable.Bounds = new Rect(0, 0, 0, 0);
				ActionBar.SetIcon(colorDrawable);
				ActionBar.SetDisplayHomeAsUpEnabled(true);

				listAdapter = new AvailableStudiesListAdapter(this);

				ListView studiesListView = FindViewById<ListView>(Resource.Id.listViewStudies);
				// Multiple choice lets several rows be checked at once for a single Add action.
				studiesListView.ChoiceMode = ChoiceMode.Multiple;
			}
			catch(System.Exception e)
			{
			}
		}

		protected override void OnResume() 
        {
			base.OnResume();

			// Reloading on every resume keeps the list current after returning from other screens.
			GetList();
		}

		private void GetList() 
        {
			// Indeterminate and cancelable, so the user can dismiss the dialog while the request
			// keeps running.
			pd = ProgressDialog.Show(this, "", "Getting scans", true, true);

			// The network call runs off the UI thread, and every view or HUD change inside it is
			// posted back with RunOnUiThread.
			Task.Factory.StartNew(() => {
				try
				{	
					RestClient client = new RestClient(LanveBex.Library.Program.APIServer);
					client.UserAgent = LanveBex.Library.Droid.Program.UserAgent(this);
					
					RestRequest request = new RestRequest(String.Format("api/studies/list/all-unsubscribed?client_id={0}", LanveBex.Library.Droid.Program.AuthClientId), Method.GET);
					request.AddHeader("X-Access-Token", LanveBex.Library.Program.OAuth2.AccessToken);
					IRestResponse response = client.Execute(request);
					
					// An empty or whitespace body is treated the same as a connection failure.
					if (!string.IsNullOrWhiteSpace(response.Content))
                    {
						Newtonsoft.Json.Linq.JObject parseObject = null;
                        try
                        {
                            // A successful response is a JSON array, which JObject.Parse rejects,
                            // so parseObject stays null on the normal path. Only an object body
                            // can be checked for an ExceptionMessage key.
                            parseObject = Newtonsoft.Json.Linq.JObject.Parse(response.Content);
                        }
                        catch (Exception ex)
                        {

                        }
						// Null means the body was not an object, so it is deserialized as the
						// study list. An object without ExceptionMessage also reaches
						// deserialization, and if that throws, the outer catch reports it.
						if (parseObject == null || (parseObject != null && parseObject["ExceptionMessage"] == null))
                        {
							studies = new List<LanveBex.Library.Droid.Model.Study>();
							studies = JsonConvert.DeserializeObject<List<LanveBex.Library.Droid.Model.Study>>(response.Content);
						
							RunOnUiThread(() => {
								// The items are replaced on the UI thread, as the adapter is attached.
								listAdapter.items = studies;
								FindViewById<ListView>(Resource.Id.listViewStudies).Adapter = listAdapter;

								FindViewById<TextView>(Resource.Id.textViewNumberOfScans).Text = "Total Scans: " + studies.Count;
							});

							// With zero studies the list and "Total Scans: 0" are still shown,
							// followed by a HUD pointing the user back.
							if (studies.Count < 1)
                            {
								RunOnUiThread(() => {
									AndHUD.Shared.ShowError(this, "No additional scan(s) found. Please go back to the previous screen to add a scan.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds),
										() => {
											AndHUD.Shared.Dismiss(this);
										},
										() => {
											AndHUD.Shared.Dismiss(this);
										});
								});
							}
						}
                        else
                        {
							RunOnUiThread(() => {
								AndHUD.Shared.ShowError(this, "Unable to retieve available scans from server.\r\nPlease check connection and try again.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds),
									() => {
										AndHUD.Shared.Dismiss(this);
									},
									() => {
										AndHUD.Shared.Dismiss(this);
									});
							});
						}
					}
					else
                    {
						RunOnUiThread(() => {
							AndHUD.Shared.ShowError(this, "Unable to retrieve available scans from server.\r\nPlease check connection and try again.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds),
								() => {
									AndHUD.Shared.Dismiss(this);
								},
								() => {
									AndHUD.Shared.Dismiss(this);
								});
						});
					}
				}
				catch (Exception ex)
				{	
					RunOnUiThread(() => AndHUD.Shared.ShowError(this, "Unable to retrieve available scans from server.\r\nPlease check connection and try again.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => AndHUD.Shared.Dismiss(this), () => AndHUD.Shared.Dismiss(this)));
				}
				finally
				{
					// Dismissal is posted in finally, so the dialog closes after success, error or
					// exception alike.
					RunOnUiThread(() => {
						if (pd != null)
                        {
							pd.Dismiss();
						}
					});
				}				
			});
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			// Group 0, item id 0, order 0; OnOptionsItemSelected recognises this item by the id 0.
			menuItem = menu.Add(0, 0, 0, "Add");
			menuItem.SetShowAsAction(ShowAsAction.Always);
			return true;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			int id = item.ItemId;
			
			// Id 0 is the Add item; Home is the up arrow enabled in OnCreate.
			if (id == 0)
            {
				SubscribeSelectedStudies();
			}
            else if (id == Android.Resource.Id.Home)
            {
				Finish();
			}
			
			// Returning true for every item marks it handled, so base handling never runs.
			return true;
		}

		private void SubscribeSelectedStudies() 
        {
            try
            {
                List<LanveBex.Library.Droid.Model.Study> items = listAdapter.items;
                // A fresh list each time, so studies chosen in an earlier attempt are sent again
                // only if still selected.
                selectedItems = new List<LanveBex.Library.Droid.Model.Study>();

                foreach (LanveBex.Library.Droid.Model.Study item in items)
                {
                    if (item.Selected)
                    {
                        selectedItems.Add(item);
                    }
                }

                Subscribe();
            }
            catch (Exception ex)
            {
                // Reached when gathering the selection throws, or when Subscribe throws before its
                // first await.
                AndHUD.Shared.ShowError(this, "Unable to add the selected scans to your film bag. Please try again.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds),
                    () =>
                    {
                        AndHUD.Shared.Dismiss(this);
                    },
                    () =>
                    {
                        AndHUD.Shared.Dismiss(this);
                    });
            }
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data) 
        {
			base.OnActivityResult(requestCode, resultCode, data);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Sends one POST per selected study off the UI thread, then reports on it. An empty
		/// selection shows an error and sends nothing.
		/// </summary>
		public async void Subscribe() 
        {
			if (selectedItems.Count < 1)
            {
				AndHUD.Shared.ShowError(this, "You must select at least one scan to add.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds),
					() => {
						AndHUD.Shared.Dismiss(this);
					},
					() => {
						AndHUD.Shared.Dismiss(this);
					});
				
				return;
			}
			
			bool failed = false;
			bool warning = false;

			RestClient client = new RestClient(LanveBex.Library.Program.APIServer);
			client.UserAgent = LanveBex.Library.Droid.Program.UserAgent(this);


			// Requests go one at a time, and each awaits its own background task before the next
			// is built. A failure does not stop the loop: with three studies selected and the
			// second answering 500, all three are sent and the error HUD follows.
			foreach (LanveBex.Library.Droid.Model.Study item in selectedItems)
            {
				try
				{
					// The client id and the study's StudyInstanceUid fill the {clientId} and
					// {study} placeholders through AddUrlSegment.
					RestRequest request = new RestRequest(Method.POST) { Resource = "api/studies/subscribe/study?client_id={clientId}&study={study}" };
					request.AddUrlSegment("clientId", LanveBex.Library.Droid.Program.AuthClientId);
					request.AddUrlSegment("study", item.StudyInstanceUid);
					request.AddHeader("X-Access-Token", LanveBex.Library.Program.OAuth2.AccessToken);
					IRestResponse response = await Task.Factory.StartNew(() => client.Execute(request));
					
					// Only 200 and 204 count as success.
					if (response.StatusCode != System.Net.HttpStatusCode.OK && response.StatusCode != System.Net.HttpStatusCode.NoContent)
                    {
						failed = true;
					}
				}
				catch(System.Exception e)
				{
					failed = true;
				}
			}
			
			// A single failed request among any number replaces the success message with this
			// error.
			if (failed && !warning)
            {
				AndHUD.Shared.ShowError(this, "Failed to add one or more selected scans. Please refresh and try again.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds),
					() => {
						AndHUD.Shared.Dismiss(this);
					},
					() => {
						AndHUD.Shared.Dismiss(this);
					});
				
				return;
			}

			// The HUD and the dialog below both carry the same success message.
			AndHUD.Shared.ShowSuccess(this, "Selected scan(s) have been queued for adding to your film bag.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowSuccessSeconds),
				() => {
					AndHUD.Shared.Dismiss(this);
				},
				() => {
					AndHUD.Shared.Dismiss(this);
				});

			AlertDialog.Builder builder = new AlertDialog.Builder(this);
			builder.SetTitle("Success");
			builder.SetMessage("Selected scan(s) have been queued for adding to your film bag.");
			builder.SetPositiveButton("OK", (senderAlert, args) => 
			{
				// Confirming reloads this list so the newly subscribed studies drop out, and
				// refreshes the film bag screen if Program holds one.
				GetList();

                if (Program.FilmBagActivity != null)
                {
                    Program.FilmBagActivity.GetList();    
                }
			});
			builder.Show();
		}

		#endregion
	}
}
