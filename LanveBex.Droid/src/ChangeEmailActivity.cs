/*
 * Lets the signed-in user request a change of account email. OnCreate styles the three input
 * fields and the update button, and wires the button to UpdateEmail. UpdateEmail validates the
 * fields locally, then posts the current password, new email and confirmation as JSON on a
 * background task. Results return to the UI thread as one of three things: an error dialog built
 * from the server's message, a success dialog that closes the screen, or an error HUD. GetAccount,
 * a GET of the user record that fills the email field, follows the same progress-dialog and
 * background-task pattern.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Views.InputMethods;
using Android.Text;

using AndroidHUD;
using FlatUI;
using RestSharp;
using Newtonsoft.Json;

using LanveBex.Library;
using LanveBex.Library.Model;

using LanveBex.Library.Droid;

using Android.Gms.Analytics;

namespace LanveBex.Droid
{
	/// <summary>
	/// Portrait only, with orientation and screen size changes handled so typed text is not lost to
	/// activity recreation.
	/// </summary>
	[Activity(Label="Update Email", ConfigurationChanges=Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]			
	public class ChangeEmailActivity : Activity
	{
		#region Properties

		/// <summary>
		/// Progress dialog shared by GetAccount and UpdateEmail; each dismisses it when its request
		/// ends.
		/// </summary>
		private ProgressDialog pd = null;

        /// <summary>
        /// Tracker from the application that sends one screen view in OnCreate and is passed to
        /// Program.SetNullTracker on stop.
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

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			// The up arrow closes the keyboard before finishing, so it does not linger over the
			// previous screen.
			if (item.ItemId == Android.Resource.Id.Home)
			{
				HideKeyboard ();
				Finish ();
			}

			// Returns true for all items, so none falls through to base handling.
			return true;
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			try
			{
				SetContentView(Resource.Layout.changeEmailLayout);

                GlobalApplication application = (GlobalApplication)this.Application;
                tracker = application.DefaultTracker;
                try
                {
                    // Analytics errors are swallowed so screen setup continues.
                    tracker.SetScreenName("Change Email");
                    tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
                }
                catch (Exception ex)
                {
                }

				ColorDrawable colorDrawable = new ColorDrawable(Resources.GetColor(Android.Resource.Color.Transparent));
				colorDrawable.Bounds = new Rect(0, 0, 0, 0);
				ActionBar.SetIcon(colorDrawable);
				ActionBar.SetDisplayHomeAsUpEnabled(true);
				
				// Blue theme, applied only to the update button.
				FlatTheme emailFlatTheme = new FlatTheme() {
					DarkAccentColor = Color.ParseColor ("#1F95F5"),
					BackgroundColor = Color.ParseColor ("#1F95F5"),
					LightAccentColor = Color.ParseColor ("#187CCC"),
					VeryLightAccentColor = Color.ParseColor ("#FFFFFF")
				};

				// White background theme with a black lightest accent, applied to all three text
				// fields.
				FlatTheme writableFlatTheme = new FlatTheme() {
					DarkAccentColor = Color.ParseColor ("#FFFFFF"),
					BackgroundColor = Color.ParseColor ("#FFFFFF"),
					LightAccentColor = Color.ParseColor ("#FFFFFF"),
					VeryLightAccentColor = Color.ParseColor ("#000000")
				};
				
				FlatEditText editTextEmail = FindViewById<FlatEditText>(Resource.Id.editTextEmail);
				FlatEditText editTextConfirmEmail = FindViewById<FlatEditText>(Resource.Id.editTextConfirmEmail);
				FlatEditText editTextPassword = FindViewById<FlatEditText>(Resource.Id.editTextPassword);
				
				FlatButton buttonUpdate = FindViewById<FlatButton>(Resource.Id.buttonUpdate);
				
				editTextConfirmEmail.Theme = writableFlatTheme;
				editTextPassword.Theme = writableFlatTheme;
				editTextEmail.Theme = writableFlatTheme;
				
				buttonUpdate.Theme = emailFlatTheme;
				
				// The email input types bring up the email keyboard; the password field keeps the
				// type set in its layout.
				editTextEmail.InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress;
				editTextConfirmEmail.InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress;
				
				buttonUpdate.Click += (sender, e) => {
					UpdateEmail();
				};
			}
			catch(System.Exception e)
			{
				// Any setup failure shows an error and closes the screen rather than leaving a
				// partly built form.
				AndHUD.Shared.ShowError(this, "Unable to display the change email screen. Please try again.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds),
					() => {
						AndHUD.Shared.Dismiss(this);
					},
					() => {
						AndHUD.Shared.Dismiss(this);
					});
				
				Finish();
			}
		}

		#endregion

		#region Methods

		private void GetAccount() 
        {
			// Shown before the background request starts, and cancelable by the user.
			pd = ProgressDialog.Show(this, "", "Getting information", true, true);
			
			Task.Factory.StartNew(() => {
				try
				{
					RestClient client = new RestClient(LanveBex.Library.Program.APIServer);	
					client.UserAgent = LanveBex.Library.Droid.Program.UserAgent(this);

					RestRequest request = new RestRequest(Method.GET) { Resource = "api/users?client_id={clientId}" };
					request.AddUrlSegment("clientId", LanveBex.Library.Droid.Program.AuthClientId);
					request.AddHeader("X-Access-Token", LanveBex.Library.Program.OAuth2.AccessToken);
					IRestResponse response = client.Execute(request);

					// Both 200 and 204 go to the success branch, which fills the field only when a
					// user object comes back.
					if (response.StatusCode != System.Net.HttpStatusCode.OK && response.StatusCode != System.Net.HttpStatusCode.NoContent)
                    {
						RunOnUiThread(() => {
							AndHUD.Shared.ShowError(this, "Unable to get user information. Please try again", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds),
								() => {
									AndHUD.Shared.Dismiss(this);
								},
								() => {
									AndHUD.Shared.Dismiss(this);
								});
						});
					}
					else
                    {
						LanveBex.Library.Model.User user = JsonConvert.DeserializeObject<LanveBex.Library.Model.User>(response.Content);
						
						if (user != null)
                        {
							// The field is set on the UI thread because this code runs inside the
							// background task.
							RunOnUiThread(() => {
								FindViewById<FlatEditText>(Resource.Id.editTextEmail).Text = user.Email;
							});
						}	
					}
				}
				catch (Exception ex)
				{
					RunOnUiThread(() => {
						AndHUD.Shared.ShowError(this, "Unable to get user information. Please try again.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds),
							() => {
								AndHUD.Shared.Dismiss(this);
							},
							() => {
								AndHUD.Shared.Dismiss(this);
							});
					});
				}
				finally
				{
					RunOnUiThread(() => {
						if (pd != null)
                        {
							pd.Dismiss();
						}
					});
				}
			});
		}

		private void HideKeyboard() 
        {
			FlatEditText editTextEmail = FindViewById<FlatEditText> (Resource.Id.editTextEmail);
			FlatEditText editTextConfirmEmail = FindViewById<FlatEditText> (Resource.Id.editTextConfirmEmail);
			FlatEditText editTextPassword = FindViewById<FlatEditText> (Resource.Id.editTextPassword);
			
			// The soft keyboard is hidden against each field's window token in turn, whichever
			// field had focus.
			InputMethodManager imm = (InputMethodManager) GetSystemService(Context.InputMethodService);
			imm.HideSoftInputFromWindow(editTextEmail.WindowToken, 0);
			imm.HideSoftInputFromWindow(editTextConfirmEmail.WindowToken, 0);
			imm.HideSoftInputFromWindow(editTextPassword.WindowToken, 0);
		}

		private void UpdateEmail() 
        {
			FlatEditText email = FindViewById<FlatEditText>(Resource.Id.editTextEmail);
			FlatEditText confirmEmail = FindViewById<FlatEditText>(Resource.Id.editTextConfirmEmail);
			FlatEditText password = FindViewById<FlatEditText>(Resource.Id.editTextPassword);
			
			// Hiding the keyboard first keeps it from covering the HUD or dialogs that follow.
			HideKeyboard();
			
			// Checks run in a fixed order and stop at the first failure: password, empty email,
			// mismatch, then format.
			if (string.IsNullOrEmpty(password.Text.Trim()))
            {
				AndHUD.Shared.ShowError(this, "Password must be supplied.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds),
					() => {
						AndHUD.Shared.Dismiss(this);
					},
					() => {
						AndHUD.Shared.Dismiss(this);
					});
				return;
			}
			
			if (string.IsNullOrEmpty(email.Text.Trim()))
            {
				AndHUD.Shared.ShowError(this, "Email address cannot be empty.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds),
					() => {
						AndHUD.Shared.Dismiss(this);
					},
					() => {
						AndHUD.Shared.Dismiss(this);
					});
				return;
			}
			
			if (!email.Text.ToUpper().Trim().Equals(confirmEmail.Text.ToUpper().Trim()))
            {
				AndHUD.Shared.ShowError(this, "Email addresses do not match.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds),
					() => {
						AndHUD.Shared.Dismiss(this);
					},
					() => {
						AndHUD.Shared.Dismiss(this);
					});
				return;
			}
			
			
			Regex validEmailRegex = new Regex("\\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\\Z", RegexOptions.IgnoreCase);
			bool validEmail = validEmailRegex.IsMatch(email.Text.Trim());
			
			if (!validEmail)
            {
				AndHUD.Shared.ShowError(this, "Invalid email address.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds),
					() => {
						AndHUD.Shared.Dismiss(this);
					},
					() => {
						AndHUD.Shared.Dismiss(this);
					});
				return;	
			}

			// Reached only when all four checks pass.
			pd = ProgressDialog.Show(this, "", "Updating email", true, true);
			
			Task.Factory.StartNew(() => {
				try
				{
					RestClient client = new RestClient(LanveBex.Library.Program.APIServer);	
					client.UserAgent = LanveBex.Library.Droid.Program.UserAgent(this);

					RestRequest request = new RestRequest(Method.POST) { Resource = "api/users/email?client_id={clientId}" };
					request.AddUrlSegment("clientId", LanveBex.Library.Droid.Program.AuthClientId);
					// All three values are trimmed before sending, matching how they were
					// validated, and the body goes out as application/json.
					request.AddParameter("application/json", JsonConvert.SerializeObject(new LanveBex.Library.Model.ChangeEmail() {
						CurrentPassword = password.Text.Trim(), NewEmail = email.Text.Trim(), ConfirmEmail = confirmEmail.Text.Trim() 
					}), ParameterType.RequestBody);
					request.AddHeader("X-Access-Token", LanveBex.Library.Program.OAuth2.AccessToken);
					IRestResponse response = client.Execute(request);
					
					if (response.StatusCode != System.Net.HttpStatusCode.OK  && response.StatusCode != System.Net.HttpStatusCode.NoContent)
                    {
						RunOnUiThread(() => {
							string message = string.Empty;

                            try
                            {
                                // Error bodies are first read as an ErrorResponse to get its
                                // Message. If that throws, the body is shown as text.
                                message = JsonConvert.DeserializeObject<LanveBex.Library.Model.ErrorResponse>(response.Content).Message;
                            }
                            catch (Exception ex)
                            {
                                message = response.Content;
                            }

							// The message, parsed or raw, is shown in a dialog whose OK does
							// nothing, so the user stays on the form to correct it.
							AlertDialog.Builder builder = new AlertDialog.Builder(this);
							builder.SetTitle("Error");
							builder.SetMessage(message);
							builder.SetPositiveButton("OK", (senderAlert, args) => 
							{
							});
							builder.Show();
						});
					}
					else
                    {
						RunOnUiThread(() => {
							AlertDialog.Builder builder = new AlertDialog.Builder(this);
							builder.SetTitle("Success");
							builder.SetMessage("You will receive an email shortly to verify your change of email address. Please follow the instructions in the email to complete the update.");
							builder.SetPositiveButton("OK", (senderAlert, args) => 
							{
								// Tapping OK on success closes the screen; until then the user
								// stays on the form.
								if (pd != null)
                                {
									pd.Dismiss();
								}
								
								Finish ();
							});
							builder.Show();
						});
					}
				}
				catch (Exception ex)
				{
					RunOnUiThread(() => {
						AndHUD.Shared.ShowError(this, "Unable to update email.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds),
							() => {
								AndHUD.Shared.Dismiss(this);
							},
							() => {
								AndHUD.Shared.Dismiss(this);
							});
					});
				}
				finally
				{
					// Posted in finally, so the progress dialog closes on every outcome without
					// waiting for the success dialog's OK.
					RunOnUiThread(() => {
						if (pd != null)
                        {
							pd.Dismiss();
						}
					});
				}
			});
		}

		#endregion
	}
}
