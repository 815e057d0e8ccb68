/*
 * Shows the user's account pages inside an embedded WebView. It signs the page in by passing the
 * OAuth2 access token in the URL, with a redirect to the account index. The WebView's clients
 * receive the activity and this fragment. SetActivityIndicator toggles a progress bar that is
 * detached from its layout as soon as the page load begins.
 */
using System;
using Android.App;
using Android.Views;
using Android.OS;
using Android.Widget;
using Android.Support.V4.App;
using LanveBex.Library.Droid;
using System.Net.Http;
using System.Linq.Expressions;
using LanveBex.Library.Droid.Model;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using RestSharp;
using Android.Content;
using LanveBex.Library.Model;
using AndroidHUD;
using PhoneNumbers;
using LanveBex.Droid.Helpers;
using Android.Runtime;
using Android.Webkit;

namespace LanveBex.Droid.Fragments
{
    public class MyAccountBrowserFragment : Android.Support.V4.App.Fragment
    {
        ProgressDialog pd = null;
		View _view;
		ProgressBar _pbar;
		RelativeLayout _llprogress;

		public MyAccountBrowserFragment()
        {
            // The instance is kept across configuration changes, while the view and its WebView
            // are rebuilt.
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.WebBrowser, null);

            _view = v;

			try {
				_pbar = _view.FindViewById<ProgressBar>(Resource.Id.progressBar1);
				SetActivityIndicator(true);
				var wv = _view.FindViewById<WebView>(Resource.Id.webview);

				wv.SetWebChromeClient(new LanveBex.Droid.Helpers.CustomWebChromeClient(Activity));
				wv.SetWebViewClient(new LanveBex.Droid.Helpers.CustomWebViewClient(this));
				WebSettings wvs = wv.Settings;
				wvs.JavaScriptEnabled = true;
				wvs.BuiltInZoomControls = false;
				wvs.SetEnableSmoothTransition(true);
				wvs.UserAgentString = LanveBex.Library.Droid.Program.UserAgent(_view.Context);
				_llprogress = _view.FindViewById<RelativeLayout>(Resource.Id.llprogress);
				// The bar is removed from its layout just after being made visible. The field
				// still refers to it, so SetActivityIndicator keeps changing a view that is no
				// longer in the layout.
				_llprogress.RemoveView(_pbar);
				// The access token goes in the query string, and the server is expected to set up
				// a web session and then redirect to the account index path.
				wv.LoadUrl(String.Format("{0}/auth/session-translate?token={1}&redirectUrl={2}", LanveBex.Library.Program.WebServer, LanveBex.Library.Program.OAuth2.AccessToken, "/my/account/index"));
			}
			catch (Exception) {
				AndHUD.Shared.ShowError(_view.Context, "Unable to display the My Account screen. Please try again.", MaskType.Black, TimeSpan.FromSeconds(Program.ShowErrorSeconds), () =>
				{
					AndHUD.Shared.Dismiss (_view.Context);
				}, () => {
					AndHUD.Shared.Dismiss (_view.Context);
				});
			}

            return v;

        }

        public void SetActivityIndicator(bool vis)
        {
            // This does nothing before OnCreateView has looked up the progress bar.
            if (this._pbar != null)
            {
                if (!vis)
                {
					_pbar.Activated = false;
					_pbar.Visibility = ViewStates.Invisible;
                }
                else
                {
					_pbar.Activated = true;
					_pbar.Visibility = ViewStates.Visible;
                }
            }
        }

		public override void OnResume()
		{
			base.OnResume();
		}
	}
}
