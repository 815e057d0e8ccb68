#pragma warning disable CS0612
#pragma warning disable CS0618

using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Gms.Analytics;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Graphics.Drawables;
using Android.Widget;
using AndroidHUD;
using FlatUI;
using LanveBex.Library.Model;
using RestSharp;
using Newtonsoft.Json;

namespace LanveBex.Droid
{
    /// <summary>
    /// Portrait only; listing Orientation in ConfigurationChanges keeps the activity from being
    /// recreated on rotation, so pd and tempPassword survive.
    /// </summary>
    [Activity(Label = "Change Password",
                ScreenOrientation = ScreenOrientation.Portrait,
                ConfigurationChanges = ConfigChanges.Orientation)]
    public class ChangePasswordActivity : Activity
    {
        /// <summary>
        /// Created on the first valid submit in UpdatePassword and null before that, which is why
        /// every Dismiss call checks for null.
        /// </summary>
        private ProgressDialog pd = null;
        /// <summary>
        /// True only when the intent extra "tempPassword" is exactly "1"; a missing extra or any
        /// other value leaves it false.
        /// </summary>
        private bool tempPassword = false;
        /// <summary>
        /// Taken from GlobalApplication in OnCreate and passed to Program.SetNullTracker in OnStop.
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

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            try
            {
                SetContentView(Resource.Layout.ChangePassword);

                var application = (GlobalApplication)Application;
                tracker = application.DefaultTracker;

                // Analytics failures are swallowed so they cannot stop the screen from opening.
                try
                {
                    tracker.SetScreenName("Change Password");
                    tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
                }
                catch (Exception) { } // Do nothing

                // A transparent, zero-sized drawable replaces the action bar icon, leaving only
                // the title and the Up arrow.
                var icon = new ColorDrawable(Resources.GetColor(Android.Resource.Color.Transparent));
                icon.Bounds = new Rect(0, 0, 0, 0);
                ActionBar.SetIcon(icon);

                // GetStringExtra gives null when the extra is absent, and null == "1" is false, so
                // no null check is needed.
                if (Intent.GetStringExtra("tempPassword") == "1") { tempPassword = true; }

                ActionBar.SetDisplayHomeAsUpEnabled(true);

                // The blue theme is for the button; theme2 (white with a black very-light accent)
                // is for the three text fields.
                FlatTheme theme = new FlatTheme()
                {
                    DarkAccentColor = Color.ParseColor("#1F95F5"),
                    BackgroundColor = Color.ParseColor("#1F95F5"),
                    LightAccentColor = Color.ParseColor("#187CCC"),
                    VeryLightAccentColor = Color.ParseColor("#FFFFFF")
                };

                FlatTheme theme2 = new FlatTheme()
                {
                    DarkAccentColor = Color.ParseColor("#FFFFFF"),
                    BackgroundColor = Color.ParseColor("#FFFFFF"),
                    LightAccentColor = Color.ParseColor("#FFFFFF"),
                    VeryLightAccentColor = Color.ParseColor("#000000")
                };

                FlatEditText newPassword = FindViewById<FlatEditText>(Resource.Id.newPasswordText);
                FlatEditText confirmNewPassword = FindViewById<FlatEditText>(Resource.Id.confirmNewPasswordText);
                FlatEditText password = FindViewById<FlatEditText>(Resource.Id.passwordText);
                FlatButton updatePasswordButton = FindViewById<FlatButton>(Resource.Id.updatePasswordButton);

                confirmNewPassword.Theme = theme2;
                password.Theme = theme2;
                newPassword.Theme = theme2;

                updatePasswordButton.Theme = theme;

                // Each click runs validation and, if it passes, starts a new background request.
                updatePasswordButton.Click += (sender, e) =>
                {
                    UpdatePassword();
                };
            }
            catch (Exception)
            {
                // Any failure while building the screen shows an error and closes the activity
                // instead of leaving a half-built form.
                AndHUD.Shared.ShowError(this, "Unable to display the change password screen. Please try again.", MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), () => { AndHUD.Shared.Dismiss(this); }, () => { AndHUD.Shared.Dismiss(this); });
                Finish();
            }
        }

        /// <summary>
        /// Every item is reported as handled; only the Up arrow (Android.Resource.Id.Home) does
        /// anything, closing the screen after hiding the keyboard.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    HideKeyboard();
                    this.Finish();
                    return true;
            }

            return true;
        }

        #region HideKeyboard
        /// <summary>
        /// Looks the fields up again on each call rather than keeping references from OnCreate,
        /// then asks the input method manager to hide the keyboard for each field's window.
        /// </summary>
        void HideKeyboard()
        {
            FlatEditText newPassword = FindViewById<FlatEditText>(Resource.Id.newPasswordText);
            FlatEditText confirmNewPassword = FindViewById<FlatEditText>(Resource.Id.confirmNewPasswordText);
            FlatEditText password = FindViewById<FlatEditText>(Resource.Id.passwordText);

            var inputMethodManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(newPassword.WindowToken, 0);
            inputMethodManager.HideSoftInputFromWindow(confirmNewPassword.WindowToken, 0);
            inputMethodManager.HideSoftInputFromWindow(password.WindowToken, 0);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Validation runs in a fixed order (current password, new password, then match) and stops
        /// at the first failure with a timed error overlay; only input that passes all three is
        /// sent.
        /// </summary>
        private void UpdatePassword()
        {
            FlatEditText newPassword = FindViewById<FlatEditText>(Resource.Id.newPasswordText);
            FlatEditText confirmNewPassword = FindViewById<FlatEditText>(Resource.Id.confirmNewPasswordText);
            FlatEditText password = FindViewById<FlatEditText>(Resource.Id.passwordText);

            HideKeyboard();

            // Checks are done on trimmed text, so a field holding only spaces counts as empty, and
            // "abc " matches "abc" at the comparison below.
            if (string.IsNullOrEmpty(password.Text.Trim()))
            {
                AndHUD.Shared.ShowError(this, "Current password must be supplied.", MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), () => { AndHUD.Shared.Dismiss(this); }, () => { AndHUD.Shared.Dismiss(this); });
                return;
            }

            if (string.IsNullOrEmpty(newPassword.Text.Trim()))
            {
                AndHUD.Shared.ShowError(this, "New password cannot be empty.", MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), () => { AndHUD.Shared.Dismiss(this); }, () => { AndHUD.Shared.Dismiss(this); });
                return;
            }

            if (!newPassword.Text.Trim().Equals(confirmNewPassword.Text.Trim()))
            {
                AndHUD.Shared.ShowError(this, "Passwords do not match.", MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), () => { AndHUD.Shared.Dismiss(this); }, () => { AndHUD.Shared.Dismiss(this); });
                return;
            }

            // Indeterminate and cancelable, so the user can dismiss the spinner with Back while
            // the request continues.
            pd = ProgressDialog.Show(this, "", "Updating password", true, true);

            // The network call runs off the UI thread; every dialog and dismissal inside is posted
            // back with RunOnUiThread.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    var client = new RestClient(Library.Program.APIServer);
                    client.UserAgent = Library.Droid.Program.UserAgent(this);

                    // The {clientId} placeholder in the resource is filled by AddUrlSegment on the
                    // next line.
                    var request = new RestRequest(Method.POST) { Resource = "api/users/password?client_id={clientId}" };
                    request.AddUrlSegment("clientId", Library.Droid.Program.AuthClientId);
                    // The body is the JSON form of ChangePassword, sent with content type
                    // application/json and built from the fields' Text values as typed.
                    request.AddParameter("application/json", JsonConvert.SerializeObject(new ChangePassword() { CurrentPassword = password.Text, NewPassword = newPassword.Text, ConfirmPassword = confirmNewPassword.Text }), ParameterType.RequestBody);
                    // The current OAuth2 access token authenticates the user to the API.
                    request.AddHeader("X-Access-Token", Library.Program.OAuth2.AccessToken);

                    var response = client.Execute(request);

                    // Only 200 OK and 204 No Content count as success; any other status takes the
                    // error path.
                    if (response.StatusCode != System.Net.HttpStatusCode.OK && response.StatusCode != System.Net.HttpStatusCode.NoContent)
                    {
                        string error = string.Empty;

                        try
                        {
                            // Uses the server's Message when the body parses as ErrorResponse; if
                            // that throws, the fallback shows the body's parsed JSON as text, and
                            // if that also throws, the outer catch shows the generic message.
                            ErrorResponse errorResponse = JsonConvert.DeserializeObject<ErrorResponse>(response.Content);
                            error = errorResponse.Message;
                        }
                        catch (Exception) // Convert into object didn't work, so output as string instead
                        {
                            object obj = JsonConvert.DeserializeObject(response.Content);
                            error = obj.ToString();
                        }

                        // The server's message is shown in a modal alert rather than the timed
                        // overlay, so the user can read it before closing it.
                        RunOnUiThread(() =>
                        {
                            AlertDialog.Builder alert = new AlertDialog.Builder(this);
                            alert.SetTitle("Error");
                            alert.SetMessage(error);
                            alert.SetPositiveButton("OK", (e, d) => { });
                            alert.Show();
                        });
                    }
                    else
                    {
                        RunOnUiThread(() =>
                        {
                            AlertDialog.Builder alert = new AlertDialog.Builder(this);
                            alert.SetTitle("Success");
                            alert.SetMessage("Password has been updated.");
                            // Nothing happens until the user taps OK; then the screen closes,
                            // first opening HomeActivity when the change came from a temporary
                            // password.
                            alert.SetPositiveButton("OK", (e, d) =>
                            {
                                RunOnUiThread(() =>
                                {
                                    if (pd != null) { pd.Dismiss(); }

                                    if (tempPassword)
                                    {
                                        // Started before Finish so HomeActivity takes this
                                        // screen's place in the back stack.
                                        this.StartActivity(typeof(HomeActivity));
                                    }

                                    Finish();
                                });
                            });
                            alert.Show();
                        });
                    }
                }
                catch (Exception)
                {
                    // Covers exceptions thrown inside this task, including failures while building
                    // the request or parsing an error body.
                    RunOnUiThread(() =>
                    {
                        AndHUD.Shared.ShowError(this, "Unable to update password.", MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), () => { AndHUD.Shared.Dismiss(this); }, () => { AndHUD.Shared.Dismiss(this); });
                    });
                }
                finally
                {
                    // Runs after success, error and exception alike, so the spinner closes as soon
                    // as a result dialog has been queued.
                    RunOnUiThread(() => { if (pd != null) { pd.Dismiss(); } });
                }
            });
        }
        #endregion
    }
}
