/*
 * Verifies a mobile number by exchanging an SMS activation code with the API server, and can ask
 * for the code to be sent again. OnCreate reads the E.164 number from the "mobileNumber" extra,
 * limits the code field to six characters, and registers a local receiver that copies the digits
 * of an incoming "smsReceived" broadcast into that field. SubmitClick runs two requests on a
 * background task: one for a request token, then one posting the code, the number and that token.
 * When the second reply body is an integer, the result goes out as a local "loginMobileActivation"
 * broadcast and the screen closes. ResendActivation posts the same resend request as
 * ConfirmMobileActivity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Widget;
using FlatUI;
using RestSharp;
using Android.Views;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Web;
using AndroidHUD;

namespace LanveBex.Droid
{
	[Activity(Label = "Mobile Activation", ConfigurationChanges = ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
	public class MobileActivationActivity : Activity
	{
		public static Activity Context { get; set; }

		private ProgressDialog pd;
		/// <summary>
		/// Read once in OnCreate and used by both SubmitClick and ResendClick; it is null when the
		/// extra is absent.
		/// </summary>
		string mobileNumber = string.Empty;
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

			mobileNumber = Intent.GetStringExtra("mobileNumber");

			Title = mobileNumber;

			SetContentView(Resource.Layout.MobileActivationLayout);

			var application = (GlobalApplication)this.Application;

			tracker = application.DefaultTracker;
			// Analytics failures are swallowed so that tracker problems never stop the screen from
			// being built.
			try
			{

				tracker.SetScreenName("Mobile Activation");
				tracker.Send(new Android.Gms.Analytics.HitBuilders.ScreenViewBuilder().Build());
			}
			catch (Exception ex)
			{
			}

			ColorDrawable iconColor = new ColorDrawable(Resources.GetColor(Android.Resource.Color.Transparent));
			iconColor.Bounds = new Rect(0, 0, 0, 0);
			ActionBar.SetIcon(iconColor);

			ActionBar.SetDisplayHomeAsUpEnabled(true);

			var windowTheme = new FlatUI.FlatTheme
			{
				DarkAccentColor = Color.ParseColor("#1F95F5"),
				BackgroundColor = Color.ParseColor("#1F95F5"),
				LightAccentColor = Color.ParseColor("#ECEEF0"),
				VeryLightAccentColor = Color.ParseColor("#000000"),
			};

			FlatUI.FlatUI.SetActivityTheme(this, windowTheme);

			var loginTheme = new FlatUI.FlatTheme
			{
				DarkAccentColor = Color.ParseColor("#1F95F5"),
				BackgroundColor = Color.ParseColor("#1F95F5"),
				LightAccentColor = Color.ParseColor("#187CCC"),
				VeryLightAccentColor = Color.ParseColor("#FFFFFF")
			};

			var signUpTheme = new FlatUI.FlatTheme
			{
				DarkAccentColor = Color.ParseColor("#39B3D7"),
				BackgroundColor = Color.ParseColor("#39B3D7"),
				LightAccentColor = Color.ParseColor("#39B3D7"),
				VeryLightAccentColor = Color.ParseColor("#FFFFFF")
			};

			var submitButton = FindViewById<FlatUI.FlatButton>(Resource.Id.submitButton);
			var resendButton = FindViewById<FlatUI.FlatButton>(Resource.Id.resendButton);
			var ac = FindViewById<FlatUI.FlatEditText>(Resource.Id.acEditText);
			try
			{
				// Only the exact extra value "1" shows the welcome dialog; its OK button does
				// nothing beyond closing it.
				if (Intent.GetStringExtra("signUpOK") == "1")
				{
					var alert = new AlertDialog.Builder(this);
					alert.SetTitle("Success");
					alert.SetMessage("Thank you for joining My Film Bag.\r\nWe've sent you an SMS containing a code, please enter it when prompted to.");
					alert.SetPositiveButton("OK", (senderAlert, args) =>
					{

					});
					alert.Show();
				
				}
			}
			catch (Exception ex)
			{
			}
			submitButton.Theme = loginTheme;
			resendButton.Theme = signUpTheme;

			// Caps what can be typed or pasted into the code field at six characters.
			var filter = new Android.Text.InputFilterLengthFilter(6);
			ac.SetFilters(new Android.Text.IInputFilter[] { filter });


			submitButton.Click += new EventHandler(SubmitClick);
			resendButton.Click += new EventHandler(ResendClick);

			// The receiver holds a reference to the code field, so SMS codes can fill it while
			// this screen's view exists.
			LocalBroadcastManager.GetInstance(this).RegisterReceiver(new SmsMessageReceiver { ActivationCodeText = ac }, new IntentFilter("smsReceived"));	


		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == global::Android.Resource.Id.Home)
			{
				HideKeyboard();
				this.Finish();
			}

			return true;

		}

		void ResendClick(object sender, EventArgs e)
		{
			ResendActivation(mobileNumber);
		}

		void HideKeyboard()
		{
			var accessCode = FindViewById<FlatUI.FlatEditText>(Resource.Id.acEditText);
			Android.Views.InputMethods.InputMethodManager imm = (Android.Views.InputMethods.InputMethodManager)this.GetSystemService(Android.Content.Context.InputMethodService);
			imm.HideSoftInputFromWindow(accessCode.WindowToken, 0);
		}

		void SubmitClick(object sender, EventArgs e)
		{
			try
			{
				// Created before the task starts so the task's finally block has a dialog to
				// dismiss.
				pd = ProgressDialog.Show(this, "", "Activating mobile", true, true);

				var activationCode = FindViewById<FlatUI.FlatEditText>(Resource.Id.acEditText);
				HideKeyboard();


				// Both requests run off the UI thread; each outcome reports back with
				// RunOnUiThread because AndHUD and views need the UI thread.
				Task.Factory.StartNew(() =>
					{
						try
						{
							var client = new RestClient(LanveBex.Library.Program.APIServer);
							client.UserAgent = LanveBex.Library.Droid.Program.UserAgent(this);

							// The timestamp is local time shifted 600 seconds ahead and passed
							// through ToUnixTime; the nonce comes from NextNonce.
							var request = new RestRequest(string.Format("oauth/request_token?oauth_consumer_key={0}&oauth_signature_method={1}&oauth_signature={2}&oauth_timestamp={3}&oauth_nonce={4}&oauth_callback={5}&oauth_version={6}", "YOUR_OAUTH_CONSUMER_KEY", "HMAC-SHA1", "zenbenor_iOS", LanveBex.Library.Program.ToUnixTime(System.DateTime.Now.AddSeconds(600)), NextNonce(), "oob", "1.0"), Method.POST);

							IRestResponse response = client.Execute(request);

							// An empty body is treated as a connection failure, not as a JSON
							// error.
							if (!string.IsNullOrWhiteSpace(response.Content))
							{
								JObject zenbenor = JObject.Parse(response.Content);
								if (zenbenor["ExceptionMessage"] == null)
								{
									// When oauth_callback_confirmed is false, no message is shown
									// and only the finally block runs, so the dialog just closes.
									if ((bool)zenbenor["oauth_callback_confirmed"])
									{
										request = new RestRequest(string.Format("oauth/otp?code={0}&mobile={1}&oauth_token={2}", HttpUtility.UrlEncode(activationCode.Text), HttpUtility.UrlEncode(mobileNumber), zenbenor["oauth_token"]), Method.POST);
										response = client.Execute(request);

										int pin = 0;
										if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.NoContent)
										{
											// A numeric body is the success case; pin keeps that
											// value and is forwarded as the "pinCode" string.
											if (int.TryParse(response.Content, out pin))
											{
												this.RunOnUiThread(() => 
													{
														if (pd != null)
														{
															pd.Dismiss();
														}

														AndHUD.Shared.Dismiss();

														// The result goes to whatever is registered locally
														// for "loginMobileActivation"; both flags are sent
														// as false.
														Intent loginMobileActivation = new Intent("loginMobileActivation");

														Bundle bundle = new Bundle();
														bundle.PutString("mobileNumber", mobileNumber);
														bundle.PutString("pinCode", pin.ToString());
														bundle.PutString("oauth_token", zenbenor["oauth_token"].ToString());
														bundle.PutBoolean("accountActivation", false);
														bundle.PutBoolean("optOut", false);
														loginMobileActivation.PutExtras(bundle);
														LocalBroadcastManager.GetInstance(this).SendBroadcast(loginMobileActivation);

														this.Finish();
													});
											}
											else
											{

												// A non-numeric success body is read as JSON and its
												// "solution" text is shown; if it is not JSON, the
												// outer catch shows the connection message instead.
												var zenbenorAuthorise = JObject.Parse(response.Content);
												this.RunOnUiThread(() => AndHUD.Shared.ShowError(this, zenbenorAuthorise["solution"].ToString(), MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => AndHUD.Shared.Dismiss(this), () => AndHUD.Shared.Dismiss(this)));
											}
										}
										else
										{
											this.RunOnUiThread(() => AndHUD.Shared.ShowError(this, "Please check your SMS activation code and try again.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => AndHUD.Shared.Dismiss(this), () => AndHUD.Shared.Dismiss(this)));
										}

									}
								}
								else
								{
									this.RunOnUiThread(() => AndHUD.Shared.ShowError(this, zenbenor["ExceptionMessage"].ToString(), MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => AndHUD.Shared.Dismiss(this), () => AndHUD.Shared.Dismiss(this)));
								}
							}
							else
							{
								this.RunOnUiThread(() => AndHUD.Shared.ShowError(this, "Unable to connect to server. Please try again.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => AndHUD.Shared.Dismiss(this), () => AndHUD.Shared.Dismiss(this)));
							}

						}
						catch (Exception ex)
						{
							this.RunOnUiThread(() => AndHUD.Shared.ShowError(this, "Unable to connect to server. Please try again.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => AndHUD.Shared.Dismiss(this), () => AndHUD.Shared.Dismiss(this)));

						}
						finally
						{
							// Runs after every path, including the success path that already
							// called Dismiss; hence the null check before Dismiss.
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
			catch (Exception ex)
			{
				if (pd != null)
				{
					pd.Dismiss();
				}

				AndHUD.Shared.ShowError(this, "Unable to activate mobile. Please try again.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => AndHUD.Shared.Dismiss(this), () => AndHUD.Shared.Dismiss(this));
			}



		}

		/// <summary>
		/// Returns a value from 1 to 999998: four random bytes give a uint, the remainder of
		/// dividing by 999998 lies in 0..999997, and adding 1 shifts it. For example, 1000000 %
		/// 999998 = 2, so the nonce is 3.
		/// </summary>
		private static int NextNonce()
		{
			var bytes = new byte[4];
			using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
			{
				rng.GetBytes(bytes);
			}
			return (int)(BitConverter.ToUInt32(bytes, 0) % 999998) + 1;
		}

		/// <summary>
		/// The method is async void, so callers cannot await it or observe its exceptions; errors
		/// in the request are turned into HUD messages inside the task.
		/// </summary>
		private async void ResendActivation(string mobile)
		{

			pd = ProgressDialog.Show(this, "", "Re-sending activation code", true, true);

			await Task.Factory.StartNew(() =>
				{
					try
					{
						var client = new RestClient(LanveBex.Library.Program.APIServer);
						client.UserAgent = LanveBex.Library.Droid.Program.UserAgent(this);

						// The number is URL-encoded so its leading '+' reaches the server as
						// "%2B"; the token header is empty when no OAuth2 session exists.
						RestRequest request = new RestRequest(string.Format("oauth/activation/resend/mobile?mobile={0}&client_id={1}", HttpUtility.UrlEncode(mobile), LanveBex.Library.Droid.Program.AuthClientId), Method.POST);
						request.AddHeader("X-Access-Token", LanveBex.Library.Program.OAuth2 == null ? string.Empty : LanveBex.Library.Program.OAuth2.AccessToken);
						var response = client.Execute(request);
						// A 200 or 204 reply shows a success HUD for the same ShowErrorSeconds
						// duration that the error messages use.
						if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.NoContent)
						{
							this.RunOnUiThread(() => AndHUD.Shared.ShowSuccess(this, "You should receive an SMS shortly containing the re-activation code.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => AndHUD.Shared.Dismiss(this), () => AndHUD.Shared.Dismiss(this)));
						}
						else
						{
							this.RunOnUiThread(() => AndHUD.Shared.ShowError(this, "Unable to generate re-activation code. Please try again.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => AndHUD.Shared.Dismiss(this), () => AndHUD.Shared.Dismiss(this)));
						}
					}
					catch (Exception ex)
					{
						this.RunOnUiThread(() => AndHUD.Shared.ShowError(this, "Unable to re-send activation code. Please try again.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => AndHUD.Shared.Dismiss(this), () => AndHUD.Shared.Dismiss(this)));

					}
					finally
					{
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
		/// Nested and private, so it is created only by OnCreate, which sets ActivationCodeText
		/// before registering it.
		/// </summary>
		private class SmsMessageReceiver : BroadcastReceiver
		{
			public FlatEditText ActivationCodeText { get; set; }

			public override void OnReceive(Context context, Intent intent)
			{
				try
				{
					var action = intent.Action;
					string activationCode = intent.GetStringExtra("activationCode");
					// Takes the first run of digits, so "Your code is 123456." becomes "123456";
					// text with no digits clears the field, and a missing extra makes Match throw,
					// which the empty catch ignores.
					activationCode = System.Text.RegularExpressions.Regex.Match(activationCode, @"\d+").Value;

					ActivationCodeText.Text = activationCode;

				}
				catch (Exception ex)
				{
				}
			}
		}
	}
}
