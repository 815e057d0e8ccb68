/*
 * Displays the signed-in user's account details and offers navigation to the email and password
 * screens. OnCreateView inflates the layout, themes and disables the fields, and wires the two
 * buttons to start their activities. OnResume then calls GetAccount. GetAccount shows a progress
 * dialog, runs a blocking GET for the user on a background task, and writes the result back into
 * the fields on the UI thread. The root view in _view and the dialog in pd are the state shared
 * between these steps.
 */
using System;
using System.Net;
using Android.App;
using Android.Views;
using Android.OS;
using Android.Widget;
using Android.Support.V4.App;
using LanveBex.Library.Droid;
using System.Net.Http;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using LanveBex.Library.Droid.Model;
using RestSharp;
using Android.Content;
using LanveBex.Library.Model;
using AndroidHUD;
using PhoneNumbers;
using LanveBex.Droid.Helpers;
using Android.Runtime;

namespace LanveBex.Droid.Fragments
{
	/// <summary>
	/// Shows the signed-in user's name and email as read-only fields, plus buttons to change the
	/// email or password.
	/// </summary>
	public class MyAccountFragment : Android.Support.V4.App.Fragment
	{
		/// <summary>
		/// Holds the dialog from the latest GetAccount call. The background task's finally block
		/// dismisses whatever dialog this field holds when that block runs.
		/// </summary>
		ProgressDialog pd;
		
		/// <summary>
		/// Kept after OnCreateView returns so the background task and the click handlers can look
		/// up child views later.
		/// </summary>
		View _view;

		/// <summary>
		/// Retaining the instance lets pd and _view stay on the same object across configuration
		/// changes instead of a new fragment being built.
		/// </summary>
		public MyAccountFragment()
		{
			RetainInstance = true;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			View v = inflater.Inflate(Resource.Layout.MyAccount, null);

			_view = v;

			try
			{
				// The label theme goes to the two buttons, and the field theme goes to the three
				// text fields.
				FlatUI.FlatTheme themeMyAccountLabel = new FlatUI.FlatTheme()
				{
					DarkAccentColor = Android.Graphics.Color.ParseColor("#1F95F5"),
					BackgroundColor = Android.Graphics.Color.ParseColor("#1F95F5"),
					LightAccentColor = Android.Graphics.Color.ParseColor("#187CCC"),
					VeryLightAccentColor = Android.Graphics.Color.ParseColor("#FFFFFF")
				};

				FlatUI.FlatTheme themeMyAccountField = new FlatUI.FlatTheme()
				{
					DarkAccentColor = Android.Graphics.Color.ParseColor("#FFFFFF"),
					BackgroundColor = Android.Graphics.Color.ParseColor("#FFFFFF"),
					LightAccentColor = Android.Graphics.Color.ParseColor("#FFFFFF"),
					VeryLightAccentColor = Android.Graphics.Color.ParseColor("#000000")
				};

				// If any of these IDs is missing from the layout, the lookup returns null and a
				// later member access throws. The catch then shows the error, and the remaining
				// setup is skipped.
				FlatUI.FlatEditText FirstName = _view.FindViewById<FlatUI.FlatEditText>(Resource.Id.FirstName);
				FlatUI.FlatEditText LastName = _view.FindViewById<FlatUI.FlatEditText>(Resource.Id.LastName);
				FlatUI.FlatEditText Email = _view.FindViewById<FlatUI.FlatEditText>(Resource.Id.Email);
				FlatUI.FlatButton AddUpdateEmail = _view.FindViewById<FlatUI.FlatButton>(Resource.Id.AddUpdateEmailButton);
				FlatUI.FlatButton ChangePassword = _view.FindViewById<FlatUI.FlatButton>(Resource.Id.ChangePassword);

				// The handlers are attached to the buttons of this freshly inflated view, so each
				// view creation wires its own buttons.
				AddUpdateEmail.Click += delegate
				{
					Activity.StartActivity(typeof(ChangeEmailActivity));
				};

				ChangePassword.Click += delegate {
					Activity.StartActivity(typeof(ChangePasswordActivity));
				};

				FirstName.Theme = themeMyAccountField;
				LastName.Theme = themeMyAccountField;
				Email.Theme = themeMyAccountField;

				AddUpdateEmail.Theme = themeMyAccountLabel;
				ChangePassword.Theme = themeMyAccountLabel;

				FirstName.SetSelectAllOnFocus(false);
				LastName.SetSelectAllOnFocus(false);
				// The fields only display values. Editing happens in the separate change-email and
				// change-password screens.
				FirstName.Enabled = false;
				LastName.Enabled = false;
				Email.Enabled = false;
				FirstName.SetWidth(300);
			}
			catch (Exception)
			{
				AndHUD.Shared.ShowError(_view.Context, "Unable to display the My Account screen. Please try again.", MaskType.Black, TimeSpan.FromSeconds(Program.ShowErrorSeconds), () =>
				{
						AndHUD.Shared.Dismiss(_view.Context);
				}, () =>
				{
						AndHUD.Shared.Dismiss(_view.Context);
				});
			}

			return v;
		}

		public override void OnResume()
		{
			base.OnResume();

			// Fetched on every resume, so changes made in the email or password screens appear on
			// return.
			GetAccount();
		}

		void GetAccount()
		{
			pd = ProgressDialog.Show(_view.Context, "", "Getting information", true, true);
			// The request is blocking, so it runs off the UI thread. Every view change is
			// marshalled back with RunOnUiThread.
			Task.Factory.StartNew(() =>
			{

				try
				{
					var client = new RestClient(LanveBex.Library.Program.APIServer);
					client.UserAgent = LanveBex.Library.Droid.Program.UserAgent(_view.Context);
					// The {clientId} placeholder in the resource is filled by AddUrlSegment on the
					// next line.
					var request = new RestRequest(Method.GET) { Resource = "api/users?client_id={clientId}" };
					request.AddUrlSegment("clientId", Library.Droid.Program.AuthClientId);
					// The token is read at request time, so a token refreshed elsewhere since the
					// last call is the one sent.
					request.AddHeader("X-Access-Token", LanveBex.Library.Program.OAuth2.AccessToken);
					var response = client.Execute(request);

					// A 204 also goes down the success path. An empty body then deserializes to
					// null and leaves the fields unchanged.
					if (response.StatusCode != HttpStatusCode.OK && response.StatusCode != HttpStatusCode.NoContent)
					{
						Activity.RunOnUiThread(() =>
						{
							AndHUD.Shared.ShowError (_view.Context, "Unable to get user information.", MaskType.Black, TimeSpan.FromSeconds (Program.ShowErrorSeconds), () => 
							{
									AndHUD.Shared.Dismiss (_view.Context);
							}, () => {
									AndHUD.Shared.Dismiss (_view.Context);
							});
						});
					}
					else
					{
						// A body that is not valid JSON makes this throw, and the catch below
						// shows the same error as a bad status.
						LanveBex.Library.Model.User user = JsonConvert.DeserializeObject<LanveBex.Library.Model.User>(response.Content);
						if (user != null)
						{
							Activity.RunOnUiThread(() =>
							{
								FlatUI.FlatEditText FirstName = _view.FindViewById<FlatUI.FlatEditText>(Resource.Id.FirstName);
								FlatUI.FlatEditText LastName = _view.FindViewById<FlatUI.FlatEditText>(Resource.Id.LastName);
								FlatUI.FlatEditText Email = _view.FindViewById<FlatUI.FlatEditText>(Resource.Id.Email);
								// The name fields carry a label prefix, so their text is never
								// empty even when the value is.
								FirstName.Text = string.Format("First Name: {0}", user.FirstName);
								LastName.Text = string.Format("Last Name: {0}", user.LastName);
								// The email is set with no prefix, so the empty check below tests
								// the address itself.
								Email.Text = user.Email;

								FlatUI.FlatButton AddUpdateEmail = _view.FindViewById<FlatUI.FlatButton>(Resource.Id.AddUpdateEmailButton);
								// An empty email switches the button to "Add Email" and shows a
								// hint in place of the text.
								if (Email.Text == string.Empty)
								{
									AddUpdateEmail.Text = "Add Email";
									Email.Hint = "No email address";
								}else
								{
									AddUpdateEmail.Text = "Update Email";
								}
							});
						}
					}
				}
				catch (Exception)
				{
					Activity.RunOnUiThread(() =>
					{
						AndHUD.Shared.ShowError(_view.Context, "Unable to get user information.", MaskType.Black, TimeSpan.FromSeconds(Program.ShowErrorSeconds), () =>
						{
								AndHUD.Shared.Dismiss (_view.Context);
						}, () => {
								AndHUD.Shared.Dismiss (_view.Context);
						});
					});
				}
				finally 
				{
					// The dialog is dismissed on success and on failure alike.
					Activity.RunOnUiThread(() => {
						if (pd != null)
							pd.Dismiss();
					});
				}
			});
		}
	}
}
