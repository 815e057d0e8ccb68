using System;
using Android.Graphics;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using RestSharp;
using System.Collections.Specialized;
using System.Web;
using Android.Net;
using LanveBex.Droid.Fragments;
using Android.Support.V4.Content;

namespace LanveBex.Droid.Helpers
{
	/// <summary>
	/// Each constructor sets only one of the three host fields, so the null checks in the callbacks
	/// reach only the host this client was built for.
	/// </summary>
	public class CustomWebViewClient : WebViewClient
	{
		private PromotionsBrowserActivity _promotions;
		private MyAccountBrowserFragment _myAccount;
		private AccountActivationBrowserActivity _accountActivation;
		private string _lastUrl = "";

		public CustomWebViewClient (PromotionsBrowserActivity promotions)
		{
			_promotions = promotions;
		}

		public CustomWebViewClient (MyAccountBrowserFragment myAccount)
		{
			_myAccount = myAccount;
		}

		public CustomWebViewClient(AccountActivationBrowserActivity accountActivation)
		{
			_accountActivation = accountActivation;
		}

		public override void OnPageStarted (WebView view, string url, Bitmap favicon)
		{
			base.OnPageStarted (view, url, favicon);

			if (_myAccount != null)
			{
				_myAccount.SetActivityIndicator (true);
			}

			if (_accountActivation != null)
			{
				_accountActivation.SetActivityIndicator (true);
			}

			if (_promotions != null)
			{
				_promotions.SetActivityIndicator (true);
			}
		}

		public override void OnPageFinished (WebView view, string url)
		{
			base.OnPageFinished (view, url);

			if (_myAccount != null)
			{
				_myAccount.SetActivityIndicator (false);
			}

			if (_accountActivation != null)
			{
				_accountActivation.SetActivityIndicator (false);
			}

			if (_promotions != null)
			{
				_promotions.SetActivityIndicator (false);
			}
		}

		public override bool ShouldOverrideUrlLoading (WebView view, string url)
		{
			// When a URL equals the last one handled, this returns false and the WebView loads it
			// itself, so the same address is not passed to LoadUrl again.
			if (_lastUrl != url)
			{
				// check if this is a callback of the mobile activation
				if (url.ToLower ().StartsWith ("zedmfb://"))
				{
					// The token and the optout flag come from the callback's query string; an
					// optout that is missing or cannot be parsed stays false.
					NameValueCollection parameters = HttpUtility.ParseQueryString (Android.Net.Uri.Parse (url).Query);

					string oauthToken = parameters["access_token"];
					bool optOut = false;
					bool.TryParse(parameters["optout"], out optOut);

					// we are not needing the username and mobile, for this activation 
					// so skipping the validation of whether we have the mobile number locally

					Intent intent = new Intent("loginMobileActivation");

					Bundle extras = new Bundle ();
					extras.PutString ("mobileNumber", String.Empty);
					extras.PutString ("pinCode", String.Empty);
					extras.PutString ("oauth_token", oauthToken);
					extras.PutBoolean ("accountActivation", true);
					extras.PutBoolean ("optOut", optOut);
					intent.PutExtras (extras);
					LocalBroadcastManager.GetInstance (_accountActivation).SendBroadcast (intent);

					// The activation screen closes once the broadcast carrying the token has been
					// sent.
					_accountActivation.Finish ();

					return false;
				}
				_lastUrl = url;

				// LoadUrl followed by true cancels the WebView's own load, so the page is fetched
				// with the app's user agent.
				view.Settings.UserAgentString = LanveBex.Library.Droid.Program.UserAgent (view.Context);
				view.LoadUrl (url);
				return true;
			}

			return false;
		}
	}

	public class CustomWebChromeClient : WebChromeClient
	{
		Activity _context = null;

		public CustomWebChromeClient (Activity context)
		{
			_context = context;
		}

		public override void OnProgressChanged (WebView view, int newProgress)
		{
			base.OnProgressChanged (view, newProgress);
			// WebView reports 0 to 100 but Activity progress runs to 10000, so 50 percent becomes
			// 5000.
			_context.SetProgress (newProgress * 100);
			if (newProgress == 100)
			{
				_context.Title = view.Title;
			}
			else
			{
				_context.Title = "Loading...";
			}
		}

		public override bool OnCreateWindow (WebView view, bool isDialog, bool isUserGesture, Message resultMsg)
		{
			// The URL is the hit-test extra of the element that was touched; returning false means
			// no new WebView window is created.
			string url = view.GetHitTestResult ().Extra;

			Context context = view.Context;
			Intent intent = new Intent (Intent.ActionView, Android.Net.Uri.Parse (url));
			context.StartActivity (intent);

			return false;
		}
	}
}
