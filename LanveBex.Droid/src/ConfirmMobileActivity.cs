/*
 * Collects a mobile number and its country calling code, checks it with libphonenumber, and asks
 * the API server to send an SMS activation code to it. OnCreate loads the country list from an XML
 * asset, preselects the entry matching the device locale, and prefills the number from the
 * "mobileNumber" intent extra. ConfirmClick joins the calling code and typed number, validates and
 * normalises it on a background task, then posts the resend request. On a 200 or 204 reply it
 * starts MobileActivationActivity with the E.164 number and closes itself; every UI change from
 * the task goes through RunOnUiThread.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using Android.Support.V4.Content;
using Android.Text;
using FlatUI;
using RestSharp;
using Java.Util;
using System.Linq;
using LanveBex.Library.Model;
using System.Xml.Serialization;
using System.IO;
using Android.Views;
using Android.Views.InputMethods;
using System.Threading.Tasks;
using System.Web;
using AndroidHUD;

namespace LanveBex.Droid
{
	[Activity(Label = "Confirm Mobile", ConfigurationChanges = ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
	public class ConfirmMobileActivity : Activity
	{
		/// <summary>
		/// Null means no country is chosen, and ConfirmClick refuses to continue while it is null;
		/// OnCreate sets it from the locale and SetCountry replaces it.
		/// </summary>
		private CountryPhoneCode selectedCountry = null;

		/// <summary>
		/// Created in ConfirmClick and dismissed from the background task's UI callbacks, so it is
		/// a field rather than a local.
		/// </summary>
		private ProgressDialog pd;

		protected override void OnStart()
		{
			base.OnStart();
		}

		Android.Gms.Analytics.Tracker tracker = null;
		protected override void OnStop()
		{
			base.OnStop();
			LanveBex.Droid.Program.SetNullTracker(tracker);
		}
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.ConfirmMobileLayout);

			ActionBar.SetDisplayHomeAsUpEnabled(true);

			var application = (GlobalApplication)this.Application;

			tracker = application.DefaultTracker;
			// Analytics failures are swallowed so that a missing or failing tracker cannot stop
			// the screen from being built.
			try
			{
		
				tracker.SetScreenName("Confirm Mobile");
				tracker.Send(new Android.Gms.Analytics.HitBuilders.ScreenViewBuilder().Build());
			}
			catch (Exception ex)
			{
			}

			// A zero-sized transparent drawable takes the place of the action bar icon, so no icon
			// is shown.
			ColorDrawable iconColor = new ColorDrawable(Resources.GetColor(Android.Resource.Color.Transparent));
			iconColor.Bounds = new Rect(0, 0, 0, 0);
			ActionBar.SetIcon(iconColor);

			var windowTheme = new FlatUI.FlatTheme
			{
				DarkAccentColor = Color.ParseColor("#1F95F5"),
				BackgroundColor = Color.ParseColor("#1F95F5"),
				LightAccentColor = Color.ParseColor("#ECEEF0"),
				VeryLightAccentColor = Color.ParseColor("#000000"),
			};

			var loginTheme = new FlatUI.FlatTheme
			{
				DarkAccentColor = Color.ParseColor("#1F95F5"),
				BackgroundColor = Color.ParseColor("#1F95F5"),
				LightAccentColor = Color.ParseColor("#187CCC"),
				VeryLightAccentColor = Color.ParseColor("#FFFFFF")
			};

			FlatUI.FlatUI.SetActivityTheme(this, windowTheme);

			var mobile = FindViewById<FlatUI.FlatEditText>(Resource.Id.mobileEditText);
			var countrySelection = FindViewById<FlatUI.FlatButton>(Resource.Id.countrySelection);
			var confirmButton = FindViewById<FlatUI.FlatButton>(Resource.Id.confirmButton);

			mobile.InputType = Android.Text.InputTypes.Phone;
			string number = this.Intent.GetStringExtra("mobileNumber");
			if (!string.IsNullOrWhiteSpace(number))
			{
				mobile.Text = number;
			}

			countrySelection.Click += (sender, e) => {

				// The country screen is given this activity through its static Context before it
				// starts, so it can reach this instance.
				CountrySelectionActivity.Context = this;
				StartActivity(typeof(CountrySelectionActivity));
			};


			CountryPhoneCodes phoneCodes;
			// The asset is deserialised once per OnCreate; a missing or malformed file throws here
			// and is not caught.
			using (Stream stream = this.Assets.Open("CountryPhoneCode.xml"))
			{
				XmlSerializer deserializer = new XmlSerializer(typeof(CountryPhoneCodes));
				phoneCodes = deserializer.Deserialize(stream) as CountryPhoneCodes;
			}
			phoneCodes.PhoneCode = phoneCodes.PhoneCode.OrderBy(x => x.Name).ToArray();
			// Codes are compared case-insensitively, so locale country "gb" matches code "GB";
			// when no entry matches, selectedCountry stays null and the button keeps its layout
			// text.
			selectedCountry = phoneCodes.PhoneCode.Where(x => Locale.Default.Country.ToUpper().Equals(x.Code.ToUpper())).FirstOrDefault();
			if (selectedCountry != null)
			{
				countrySelection.Text = string.Format("Country: {0}", selectedCountry.Name);
			}

			confirmButton.Click += new EventHandler(ConfirmClick);

			countrySelection.Theme = FlatTheme.Deep();
			confirmButton.Theme = loginTheme;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// Only the Home (up) button closes the screen, but true is returned for every item, so
			// no item falls through to default handling.
			if (item.ItemId == global::Android.Resource.Id.Home)
			{
				HideKeyboard();
				this.Finish();
			}

			return true;

		}

		void HideKeyboard()
		{
			var mobile = FindViewById<FlatUI.FlatEditText>(Resource.Id.mobileEditText);
			Android.Views.InputMethods.InputMethodManager imm = (Android.Views.InputMethods.InputMethodManager)this.GetSystemService(Context.InputMethodService);
			imm.HideSoftInputFromWindow(mobile.WindowToken, 0);
		}

		void ConfirmClick(object sender, EventArgs e)
		{
			var mobile = FindViewById<FlatUI.FlatEditText>(Resource.Id.mobileEditText);			

			HideKeyboard();

			// This is checked before the progress dialog opens, so a missing country never starts
			// network work.
			if (selectedCountry == null)
			{
				AndHUD.Shared.ShowError(this, "You must select a country.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => AndHUD.Shared.Dismiss(this), () => AndHUD.Shared.Dismiss(this));
				return;
			}

			// For example, calling code 44 and text " 7700 900123 " give "+44 7700 900123".
			var mobileNumber = string.Format("+{0} {1}", this.selectedCountry.PhoneCode, mobile.Text.Trim());

			pd = ProgressDialog.Show(this, "", "Processing", true, true);

			Task.Factory.StartNew(() =>
				{

					try
					{

						bool mobileIsOk = false;
						PhoneNumbers.PhoneNumberUtil phoneNumberUtil = PhoneNumbers.PhoneNumberUtil.GetInstance();
						try
						{
							// An empty default region works only because the string starts with
							// '+', which carries the country; a parse failure lands in the catch
							// and counts as invalid.
							var phoneNumber = phoneNumberUtil.Parse(mobileNumber, "");
							if (phoneNumberUtil.GetNumberType(phoneNumber) == PhoneNumbers.PhoneNumberType.MOBILE)
							{
								mobileIsOk = true;
								// Only numbers typed as MOBILE are kept, rewritten as E.164, for
								// example "+44 7700 900123" becomes "+447700900123".
								mobileNumber = phoneNumberUtil.Format(phoneNumber, PhoneNumbers.PhoneNumberFormat.E164);
							}
						}
						catch (Exception ex)
						{
							mobileIsOk = false;
						}

						if (!mobileIsOk)
						{
							this.RunOnUiThread(() => AndHUD.Shared.ShowError(this, "Invalid mobile number.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => AndHUD.Shared.Dismiss(this), () => AndHUD.Shared.Dismiss(this)));
							// Returning here still runs the outer finally, which dismisses the
							// progress dialog.
							return;
						}

						try
						{
							var client = new RestClient(LanveBex.Library.Program.APIServer);
							client.UserAgent = LanveBex.Library.Droid.Program.UserAgent(this);

							// UrlEncode turns the leading '+' into "%2B", so the server sees the
							// plus rather than a space; the token header is empty when there is no
							// OAuth2 session.
							RestRequest request = new RestRequest(string.Format("oauth/activation/resend/mobile?mobile={0}&client_id={1}", HttpUtility.UrlEncode(mobileNumber), LanveBex.Library.Droid.Program.AuthClientId), Method.POST);
							request.AddHeader("X-Access-Token", LanveBex.Library.Program.OAuth2 == null ? string.Empty : LanveBex.Library.Program.OAuth2.AccessToken);
							var response = client.Execute(request);

							// Only 200 and 204 count as success; any other status, including a
							// transport failure, shows the retry message.
							if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.NoContent)
							{

								Intent mobileActivation = new Intent(this, typeof(MobileActivationActivity));
								mobileActivation.PutExtra("mobileNumber", mobileNumber);
								this.RunOnUiThread(() =>
									{
										if (pd != null)
										{
											pd.Dismiss();
										}

										AndHUD.Shared.Dismiss();

										// The next screen is started through Program.LoginActivity
										// and this one finishes, so MobileActivationActivity
										// receives the normalised number rather than the typed
										// text.
										Program.LoginActivity.StartActivity(mobileActivation);
										this.Finish();

									});

							}
							else
							{
								this.RunOnUiThread(() => AndHUD.Shared.ShowError(this, "Unable to request for SMS activation code. Please try again.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => AndHUD.Shared.Dismiss(this), () => AndHUD.Shared.Dismiss(this)));
							}

						}
						catch (Exception ex)
						{
							this.RunOnUiThread(() => AndHUD.Shared.ShowError(this, "Unable to request for SMS activation code. Please try again.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => AndHUD.Shared.Dismiss(this), () => AndHUD.Shared.Dismiss(this)));

						}
					}
					finally
					{
						// The finally block runs on every path, including the success path that
						// already dismissed the dialog.
						this.RunOnUiThread(() =>
							{
								if (pd != null)
								{
									pd.Dismiss();
								}
							});
					}
				});
		}

		/// <summary>
		/// This touches a view, so it must run on the UI thread; it updates both the stored country
		/// and the button caption.
		/// </summary>
		public void SetCountry(CountryPhoneCode phoneCode)
		{
			var countrySelection = FindViewById<FlatUI.FlatButton>(Resource.Id.countrySelection);
			selectedCountry = phoneCode;
			countrySelection.Text = string.Format("Country: {0}", selectedCountry.Name);
		}

	}
}
