/*
 * Holds three activities that read shared state from Program and hand their analytics tracker to
 * Program.SetNullTracker in OnStop. ReportActivity requests the current study's report from the
 * API, using the access token and client id. It wraps the report body in a small HTML page and
 * shows it in a WebView. A 403 response shows the server's message under a locked heading, and any
 * other failure shows a retry page. The two browser activities host a WebView with custom chrome
 * and view clients and load a page from the web server.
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
using LanveBex.Droid.Adapters;
using LanveBex.Droid;
using LanveBex.Droid.Helpers;
using Android.Net;

namespace LanveBex.Droid
{
    [Activity(Label = "Results", ScreenOrientation = ScreenOrientation.Portrait
		, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation)]
	public class ReportActivity : Activity
	{
		/// <summary>
		/// Taken from the application in OnCreate and passed to Program.SetNullTracker in OnStop.
		/// </summary>
		Tracker tracker;
		/// <summary>
		/// Shown while the report request runs. It is dismissed on the UI thread in the callback's
		/// finally, or directly if starting the request throws.
		/// </summary>
		ProgressDialog pd;

		protected override void OnStart()
		{
			base.OnStart();
		}

		protected override void OnDestroy()
		{
			// Releases the WebView before the activity itself is destroyed.
			FindViewById<WebView>(Resource.Id.WebViewTest).Destroy();
			base.OnDestroy();
		}

		public override void OnBackPressed()
		{
			Finish();
		}

		protected override void OnStop()
		{
			base.OnStop();
			Program.SetNullTracker(tracker);
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			try
			{
				SetContentView(Resource.Layout.Report_View);
				// Finish only schedules closing, so setup stops here without a client id.
				if (String.IsNullOrEmpty(Library.Droid.Program.AuthClientId))
				{
					Finish();
					return;
				}
				ActionBar.SetDisplayHomeAsUpEnabled(true);

				var global = (GlobalApplication)this.Application;
				tracker = global.DefaultTracker;

				#region analytics
				try
				{
					tracker.SetScreenName("Report");
					tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
				}
				catch (Exception ex)
				{
					//mask any GA exception
				}
				#endregion

				// A zero-size transparent drawable takes the place of the action bar icon, so no
				// icon is visible next to the title and up arrow.
				var d = new ColorDrawable(Resources.GetColor(Android.Resource.Color.Transparent));
				d.Bounds = new Rect(0, 0, 0, 0);

				ActionBar.SetIcon(d);

				try
				{
					pd = ProgressDialog.Show(this, "", "Getting results", false);

					var client = new RestClient(Library.Program.APIServer);
					client.UserAgent = LanveBex.Library.Droid.Program.UserAgent(this);

					// ReportId is read with .Value, so a missing report id (or a null
					// CurrentStudy) throws here. That lands in the catch below, which dismisses
					// the dialog and shows the error HUD.
					var request = new RestRequest(string.Format("api/reports/{0}", LanveBex.Library.Droid.Program.CurrentStudy.ReportId.Value), Method.GET);
					request.AddHeader("X-Access-Token", Library.Program.OAuth2.AccessToken);
					request.AddParameter("client_id", LanveBex.Library.Droid.Program.AuthClientId);
					// The callback may run off the UI thread, so every view change below is passed
					// through RunOnUiThread.
					client.ExecuteAsync(request, (response) => {
						try
						{
							var reportView = FindViewById<WebView>(Resource.Id.WebViewTest);
							// NoContent is handled like OK. With an empty body nothing is loaded,
							// and only the dialog is dismissed in finally.
							if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.NoContent)
							{
								if (!string.IsNullOrEmpty(response.Content))
								{
									var rpt = JsonConvert.DeserializeObject<StudyReport>(response.Content);

									// ReportBody is placed as raw HTML inside the fixed page
									// wrapper.
									var reportText = "<HTML><BODY BGCOLOR='#F6F6F6'><font face='arial'>" + rpt.ReportBody + "</font></BODY></HTML>";
									RunOnUiThread(() =>
									{
										reportView.LoadData(reportText, "text/html", "UTF-8");
									});
								}
							}
							else if (response.StatusCode == System.Net.HttpStatusCode.Forbidden)
							{
								// A 403 body is read as ErrorResponse. Its Message is shown both
								// in a HUD and under the "Result is locked" heading.
								var pb = JsonConvert.DeserializeObject<ErrorResponse>(response.Content);

								var reportText = "<HTML><BODY BGCOLOR='#F6F6F6'><font face='arial'><b>Result is locked</b>" + "<br/><br/>" + pb.Message + "</font></BODY></HTML>";
								RunOnUiThread(() =>
								{
									var msg = pb.Message;
									AndHUD.Shared.ShowError(this, msg, MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), () => {
										AndHUD.Shared.Dismiss(this);
									}, () => {
										AndHUD.Shared.Dismiss(this);
									});
									reportView.LoadData(reportText, "text/html", "UTF-8");
								});
							}
							else
							{
								// Any other status is thrown so the catch below shows the generic
								// retry page. JSON parsing failures from either branch above end
								// up there too.
								throw new Exception(response.StatusCode.ToString());
							}
						}
						catch (Exception ex)
						{
							var reportText = "<HTML><BODY BGCOLOR='#F6F6F6'><font face='arial'><b>Unable to retrieve results</b>" + "<br/><br/>Please try again.</font></BODY></HTML>";
							RunOnUiThread(() =>
							{
								var msg = "Unable to retrieve results.\r\n Please try again.";
								AndHUD.Shared.ShowError(this, msg, MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), () => {
									AndHUD.Shared.Dismiss(this);
								}, () => {
									AndHUD.Shared.Dismiss(this);
								});
								FindViewById<WebView>(Resource.Id.WebViewTest).LoadData(reportText, "text/html", "UTF-8");
							});
						}
						finally
						{
							// Runs whichever branch was taken above. The inner try swallows any
							// failure from Dismiss.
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
				catch (Exception ex)
				{
					// Reached only when building or starting the request throws before the
					// callback exists. The dialog may already be showing, so it is dismissed here.
					if (pd != null)
					{
						try
						{
							pd.Dismiss();
						}
						catch (Exception e)
						{

						}
					}

					var msg = "Unable to retrieve results.";
					AndHUD.Shared.ShowError(this, msg, MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), () => {
						AndHUD.Shared.Dismiss(this);
					}, () => {
						AndHUD.Shared.Dismiss(this);
					});
				}
			}
			catch (Exception ex)
			{

			}
		}

		/// <summary>
		/// The action bar up arrow finishes the activity. Every item is reported as handled,
		/// because the method returns true.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			var itemId = item.ItemId;
			if (itemId == Android.Resource.Id.Home)
			{
				Finish();
			}
			return true;
		}
	}

	[Activity(Label = "Account Activation")]
	public class AccountActivationBrowserActivity : Activity
	{
		/// <summary>
		/// Null until OnCreate finds it, and SetActivityIndicator does nothing while it is null.
		/// </summary>
		private ProgressBar _pbar;
		private RelativeLayout _llprogress;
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

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			try
			{
				// The "Code" extra is a path that is appended to the web server address as
				// WebServer/Code.
				var url = Intent.GetStringExtra("Code");

				// Stores this running instance in shared Program state.
				Program.AccountActivationBrowserActivity = this;

				SetContentView(Resource.Layout.Browser_View);

				//used to obtain a tracker,used to send tracking data.

				var global = (GlobalApplication)this.Application;
				tracker = global.DefaultTracker;

				#region analytics
				try
				{
					tracker.SetScreenName("Account Activation Browser");
					tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
				}
				catch (Exception ex)
				{
					//mask any GA exception
				}
				#endregion

				_pbar = FindViewById<ProgressBar>(Resource.Id.pbProgress);
				SetActivityIndicator(true);

				var wv = FindViewById<WebView>(Resource.Id.wvBrowserView);
				wv.SetWebChromeClient(new CustomWebChromeClient(this));
				wv.SetWebViewClient(new CustomWebViewClient(this));

				WebSettings webSettings = wv.Settings;
				// JavaScript and multiple windows are enabled for the hosted pages. The user agent
				// is the same value the API requests send.
				webSettings.JavaScriptEnabled = true;
				webSettings.BuiltInZoomControls = false;
				webSettings.SetEnableSmoothTransition(true);
				webSettings.UserAgentString = LanveBex.Library.Droid.Program.UserAgent(this);
				webSettings.SetSupportMultipleWindows(true);

				_llprogress = FindViewById<RelativeLayout>(Resource.Id.llProgress);
				// Takes the progress bar out of llProgress right after it is made visible. _pbar
				// still holds the view, so later SetActivityIndicator calls change a view that is
				// no longer in that layout.
				_llprogress.RemoveView(_pbar);
				//load page
				wv.LoadUrl(string.Format("{0}/{1}", Library.Program.WebServer, url));
			}
			catch (Exception ex)
			{

			}
		}

		/// <summary>
		/// Invisible hides the bar but keeps its layout space, unlike Gone.
		/// </summary>
		public void SetActivityIndicator(bool vis)
		{
			if (_pbar != null)
			{
				if (vis)
				{
					_pbar.Activated = true;
					_pbar.Visibility = ViewStates.Visible;
				}
				else
				{
					_pbar.Activated = false;
					_pbar.Visibility = ViewStates.Invisible;
				}
			}
		}
	}

	[Activity(Label = "Special Offers")]
	public class PromotionsBrowserActivity : Activity
	{
		private ProgressBar _pbar;
		private RelativeLayout _llprogress;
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

		/// <summary>
		/// The up arrow finishes the activity, and every item is reported as handled.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{

			var itemId = item.ItemId;

			if (itemId == Android.Resource.Id.Home)
			{
				Finish();
			}

			return true;
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			try
			{
				SetContentView(Resource.Layout.Browser_View);

				ActionBar.SetDisplayHomeAsUpEnabled(true);

				//used to obtain a tracker,used to send tracking data.

				var global = (GlobalApplication)this.Application;
				tracker = global.DefaultTracker;

				#region analytics
				try
				{
					tracker.SetScreenName("Promotions Browser");
					tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
				}
				catch (Exception ex)
				{
					//mask any GA exception
				}
				#endregion

				_pbar = FindViewById<ProgressBar>(Resource.Id.pbProgress);
				SetActivityIndicator(true);

				var wv = FindViewById<WebView>(Resource.Id.wvBrowserView);
				wv.SetWebChromeClient(new CustomWebChromeClient(this));
				wv.SetWebViewClient(new CustomWebViewClient(this));

				WebSettings webSettings = wv.Settings;
				webSettings.JavaScriptEnabled = true;
				webSettings.BuiltInZoomControls = false;
				webSettings.SetEnableSmoothTransition(true);
				webSettings.UserAgentString = LanveBex.Library.Droid.Program.UserAgent(this);
				webSettings.SetSupportMultipleWindows(true);

				_llprogress = FindViewById<RelativeLayout>(Resource.Id.llProgress);
				_llprogress.RemoveView(_pbar);
				//load page
				var loadUrl = string.Format("{0}/{1}?token={2}&redirectUrl={0}/{3}", Library.Program.WebServer, "/auth/session-translate", Library.Program.OAuth2.AccessToken, "/my/promotions");
				wv.LoadUrl(loadUrl);
			}
			catch (Exception ex)
			{

			}
		}

		public void SetActivityIndicator(bool vis)
		{
			if (_pbar != null)
			{
				if (vis)
				{
					_pbar.Activated = true;
					_pbar.Visibility = ViewStates.Visible;
				}
				else
				{
					_pbar.Activated = false;
					_pbar.Visibility = ViewStates.Invisible;
				}
			}
		}
	}
}
