/*
 * Registration form for first name, last name, password and mobile number, plus a country whose
 * phone code prefixes the number. OnCreate themes the controls and pre-selects the country whose
 * code matches the device locale. The country button opens CountrySelectionActivity, which reports
 * back through SetCountry. The create button hides the keyboard and calls SignUp. SignUp validates
 * on the UI thread, then posts to the API on a background task and returns every result to the UI
 * with RunOnUiThread. On success it opens MobileActivationActivity from Program.LoginActivity with
 * the full international number and closes this screen.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Serialization;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using FlatUI;
using Newtonsoft.Json;
using LanveBex.Library;
using LanveBex.Library.Model;
using RestSharp;
using AndroidHUD;
using Android.Gms.Analytics;
using static Android.Gms.Analytics.HitBuilders;
using System.Threading.Tasks;

namespace LanveBex.Droid
{
    [Activity(Label="Register using Mobile", ScreenOrientation=ScreenOrientation.Portrait, ConfigurationChanges=ConfigChanges.Orientation)]
    public class SignUpMobileActivity : Activity
	{
		/// <summary>
		/// Shown while the request runs. It is dismissed both in the success callback and in the
		/// finally block.
		/// </summary>
		ProgressDialog pd;
        /// <summary>
        /// Null until the locale match or SetCountry fills it. SignUp refuses to submit while it is
        /// null.
        /// </summary>
        CountryPhoneCode selectedCountry;
		string activationCode = string.Empty;
		Tracker tracker;

		protected override void OnStart ()
		{
			base.OnStart ();
		}

		protected override void OnStop()
		{
			base.OnStop ();

			Droid.Program.SetNullTracker (this.tracker);
		}

		protected override void OnCreate (Bundle bundle)
		{
			// Any setup failure shows a HUD error, but the activity stays open.
			try {
				base.OnCreate (bundle);

				SetContentView (Resource.Layout.SignUp);

				ActionBar.SetDisplayHomeAsUpEnabled (true);

				GlobalApplication app = (GlobalApplication)this.Application;

				tracker = app.DefaultTracker;

				try {
					tracker.SetScreenName ("Sign Up Mobile");
					tracker.Send (new HitBuilders.ScreenViewBuilder ().Build ());
				} catch (Exception) {

				}

				ColorDrawable back = new ColorDrawable(Resources.GetColor(Resource.Color.transparent));
				back.Bounds = new Rect(0, 0, 0, 0);

				ActionBar.SetIcon (back);

				// This theme colours the whole activity. buttonLinkTheme below is applied only to
				// the create button, the checkbox and the terms button.
				FlatTheme theme = new FlatTheme() {
					DarkAccentColor = Color.ParseColor("#1F95F5"),
					BackgroundColor = Color.ParseColor ("#1F95F5"),
					LightAccentColor = Color.ParseColor ("#ECEEF0"),
					VeryLightAccentColor = Color.ParseColor ("#000000")
				};

				FlatUI.FlatUI.SetActivityTheme (this, theme);

				FlatTheme buttonLinkTheme = new FlatTheme() {
					DarkAccentColor = Color.ParseColor("#1F95F5"),
					BackgroundColor = Color.ParseColor ("#1F95F5"),
					LightAccentColor = Color.ParseColor ("#187CCC"),
					VeryLightAccentColor = Color.ParseColor ("#FFFFFF")
				};

				FlatEditText firstName = FindViewById <FlatEditText>(Resource.Id.firstName);
				FlatEditText lastName = FindViewById <FlatEditText>(Resource.Id.lastName);
				FlatEditText password = FindViewById<FlatEditText>(Resource.Id.password);
				FlatEditText mobile = FindViewById<FlatEditText>(Resource.Id.mobile);
				FlatCheckBox agreeTermsAndConditions = FindViewById <FlatCheckBox>(Resource.Id.agreeTermsAndConditions);

				FlatButton cmbCountry = FindViewById<FlatButton>(Resource.Id.cmbCountry);
				FlatButton btnCreateLogin = FindViewById<FlatButton>(Resource.Id.btnCreateLogin);

				FlatButton btnTermsAndConditions = FindViewById<FlatButton>(Resource.Id.btnTermsAndConditions);

				// The phone input class brings up the numeric phone keypad for the mobile field.
				mobile.InputType = InputTypes.ClassPhone;

				firstName.InputType = InputTypes.ClassText | InputTypes.TextFlagCapSentences; 
				lastName.InputType = InputTypes.ClassText | InputTypes.TextFlagCapSentences; 

				cmbCountry.Click += (sender, e) =>
				{
					// This instance is handed to the selection screen so it can call SetCountry
					// here.
					CountrySelectionActivity.Context = this;

					StartActivity(typeof(CountrySelectionActivity));
				};

				cmbCountry.Theme = FlatTheme.Deep();
				btnCreateLogin.Theme = buttonLinkTheme;
				agreeTermsAndConditions.Theme = buttonLinkTheme;
				btnTermsAndConditions.Theme = buttonLinkTheme;

                // Failures here are swallowed. If no code matches the locale, FirstOrDefault
                // returns null and reading Name throws. The button then keeps its layout text and
                // the user must pick a country.
                try
                {
                    CountryPhoneCodes codes = null;

                    using (Stream r = Assets.Open("CountryPhoneCode.xml"))
                    {
                        XmlSerializer x = new XmlSerializer(typeof(Library.Model.CountryPhoneCodes));

                        codes = (CountryPhoneCodes)x.Deserialize(r);
                    }

                    codes.PhoneCode = codes.PhoneCode.OrderBy(x => x.Name).ToArray();

                    // Both sides are upper-cased, so a locale country "GB" matches an entry whose
                    // Code is "gb".
                    selectedCountry = codes.PhoneCode.Where(x => Java.Util.Locale.Default.Country.ToUpper().Equals(x.Code.ToUpper())).FirstOrDefault();

                    cmbCountry.Text = string.Format ("Country: {0}", selectedCountry.Name);
                }
                catch (Exception)
                {

                }

				// The field values are read at click time, not when the handler is attached.
				btnCreateLogin.Click += (sender, e) => 
				{
                    HideKeyboard ();

					SignUp (firstName.Text, lastName.Text, mobile.Text, password.Text, agreeTermsAndConditions.Checked);
				};

				btnTermsAndConditions.Click += (sender, e) =>
				{
					Android.Net.Uri uri = Android.Net.Uri.Parse ("https://www.lumora.example/terms-and-conditions");
					Intent intent = new Intent(Intent.ActionView, uri);
					StartActivity(intent);
				};
			} catch (Exception ex) {
				AndHUD.Shared.ShowError (this, "Unable to load register with mobile screen.", MaskType.Clear, TimeSpan.FromSeconds (Library.Droid.Program.ShowErrorSeconds), () => AndHUD.Shared.Dismiss(this), () => AndHUD.Shared.Dismiss(this));
			}
		}

        /// <summary>
        /// Each field's window token is passed so the keyboard closes whichever field had focus.
        /// </summary>
        private void HideKeyboard() {
            FlatEditText firstName = FindViewById <FlatEditText>(Resource.Id.firstName);
            FlatEditText lastName = FindViewById <FlatEditText>(Resource.Id.lastName);
            FlatEditText password = FindViewById<FlatEditText>(Resource.Id.password);
            FlatEditText mobile = FindViewById<FlatEditText>(Resource.Id.mobile);

            InputMethodManager imm = (InputMethodManager)GetSystemService (Context.InputMethodService);

            imm.HideSoftInputFromWindow(mobile.WindowToken, 0);		
            imm.HideSoftInputFromWindow(firstName.WindowToken, 0);
            imm.HideSoftInputFromWindow(lastName.WindowToken, 0);
            imm.HideSoftInputFromWindow(password.WindowToken, 0);
        }

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			if(item.ItemId == Android.Resource.Id.Home)
			{
				HideKeyboard ();

				Finish();
			}

			return true;
		}

		private void SignUp(string firstName, string lastName, string mobile, string password, bool agreeTerms)
		{
			// Checks run in a fixed order: all four fields non-blank, then terms accepted, then a
			// country chosen. Only after all pass is the dialog shown and the request sent.
			if(!string.IsNullOrWhiteSpace(firstName) &&
				!string.IsNullOrWhiteSpace(lastName) &&
                !string.IsNullOrWhiteSpace(mobile) &&
				!string.IsNullOrWhiteSpace(password))
			{
				if(!agreeTerms)
				{
					AndHUD.Shared.ShowError (this, "You must agree to the Lumora Terms & Conditions to register for an account.", MaskType.Clear, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), ()=>AndHUD.Shared.Dismiss(this), ()=>AndHUD.Shared.Dismiss(this));

					return;
				}

                if (selectedCountry == null)
                {
                    AndHUD.Shared.ShowError(this, "You must select a country.", MaskType.Clear, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), () => AndHUD.Shared.Dismiss(this), () => AndHUD.Shared.Dismiss(this));

                    return;
                }

				// The dialog is indeterminate and cancelable; cancelling it does not stop the
				// request.
				pd = ProgressDialog.Show (this, "", "Submitting request", true, true);

				// The network call runs off the UI thread. Every dialog, HUD and navigation step
				// inside goes through RunOnUiThread.
				Task.Factory.StartNew (() =>
				{
					try
					{
						var client = new RestClient(Library.Program.APIServer);

						client.UserAgent = Library.Droid.Program.UserAgent(this);

                        // For example, PhoneCode 44 and " 12345 " become "+44 12345". This
                        // formatted value is also what the activation screen receives.
                        mobile = string.Format("+{0} {1}", selectedCountry.PhoneCode, mobile.Trim());

						// UrlEncode turns "+44 12345" into "%2b44+12345", so the plus sign and the
						// space survive the query string. The password goes in as a separate
						// parameter, not in the URL.
						var request = new RestRequest(string.Format("oauth/create/mobile?firstName={0}&lastName={1}&mobile={2}",
						HttpUtility.UrlEncode(firstName),
							HttpUtility.UrlEncode(lastName),
														HttpUtility.UrlEncode(mobile)), Method.POST);
						request.AddParameter("password", password);

						var response = client.Execute(request);

						// Both 200 and 204 count as success.
						if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.NoContent)
						{
							RunOnUiThread (() =>
							{
							    AndHUD.Shared.Dismiss (null);

							    Intent n = new Intent (this, typeof(MobileActivationActivity));
							    n.PutExtra ("mobileNumber", mobile);
							    n.PutExtra ("signUpOK", "1");

							    // The activation screen is started through Program.LoginActivity,
							    // and then this activity finishes.
							    Program.LoginActivity.StartActivity (n);

							    // Errors from dismissing the dialog or finishing are ignored so
							    // the navigation already started stands.
							    try {
								    if (pd != null)
									    pd.Dismiss ();

								    Finish ();
							    } catch (Exception ex) {
							    }
							});
						}
						else if(response.StatusCode == System.Net.HttpStatusCode.Conflict)
						{
							// A 409 response is reported as a duplicate mobile number.
							RunOnUiThread (() => AndHUD.Shared.ShowError (this, "An account with this mobile number already exists.", MaskType.Clear, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), ()=>AndHUD.Shared.Dismiss(this), ()=>AndHUD.Shared.Dismiss(this)));
						}
						else
						{
							// The server's message is shown; a blank or unreadable body shows the generic error.
							string message = "Unable to create your account. Please try again.";
							try
							{
								message = JsonConvert.DeserializeObject<ErrorResponse> (response.Content).Message;
							}
							catch (Exception ex)
							{
							}

							RunOnUiThread (() => AndHUD.Shared.ShowError (this, message, MaskType.Clear, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), ()=>AndHUD.Shared.Dismiss(this), ()=>AndHUD.Shared.Dismiss(this)));
						}
					}
					finally
					{
						// This dismissal runs on every outcome, including when Execute or the
						// response handling throws.
						RunOnUiThread (() => { 
							if(pd != null)
								pd.Dismiss();
						});
					}
				});
			}
			else
			{
				// This message uses a fixed 4 seconds and no dismiss callbacks, unlike the other
				// errors.
				AndHUD.Shared.ShowError (this, "All fields must be completed.", MaskType.Clear, TimeSpan.FromSeconds(4));
			}
		}

		/// <summary>
		/// Called by CountrySelectionActivity on item click. The button is looked up again because
		/// OnCreate kept it only in a local variable.
		/// </summary>
		public void SetCountry(Library.Model.CountryPhoneCode phoneCode)
		{
            FlatButton cmbCountry = FindViewById<FlatButton>(Resource.Id.cmbCountry);

            selectedCountry = phoneCode;

            cmbCountry.Text = string.Format("Country: {0}", selectedCountry.Name);
		}
	}
}
