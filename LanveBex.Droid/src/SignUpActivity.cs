/*
 * Presents an email registration form, checks its input on the UI thread and submits it to the API
 * server on a background task. OnCreate themes the form controls and wires the register button to
 * SignUp. SignUp rejects blank fields, a malformed email or an unticked terms box, showing each as
 * an AndHUD error. Input that passes opens the progress dialog held in pd. The background task
 * then posts a request with the name and email in the query string and the password as a separate
 * parameter. Each outcome is reported back through RunOnUiThread, and the task's finally block
 * dismisses pd.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Gms.Analytics;
using AndroidHUD;
using System;
using System.Threading.Tasks;
using Android.Content.PM;
using Android.Text;
using Android.Graphics.Drawables;
using Android.Graphics;
using FlatUI;
using System.Text.RegularExpressions;
using RestSharp;
using Newtonsoft.Json;
using LanveBex.Library.Model;
using System.Web;
using Android.Views.InputMethods;
namespace LanveBex.Droid
{
    [Activity(Label = "Register using Email", ConfigurationChanges = ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SignUpActivity : Activity
    {
        /// <summary>
        /// Progress dialog shown while the registration request runs. SignUp creates it, and both
        /// the background task's finally block and the success dialog's OK handler dismiss it, each
        /// after a null check.
        /// </summary>
        ProgressDialog pd;
        /// <summary>
        /// Analytics tracker taken from the application object in OnCreate and handed to
        /// Program.SetNullTracker in OnStop.
        /// </summary>
        Tracker tracker;

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnStop()
        {
            base.OnStop();
            // Passes this screen's tracker to the shared Program helper once base.OnStop has run.
            Program.SetNullTracker(this.tracker);
        }

        protected override void OnCreate(Bundle bundle)
        {
            // Any failure while building the screen, such as a view id that is not in the layout,
            // is caught and shown as an AndHUD error instead of crashing the activity.
            try
            {
                base.OnCreate(bundle);
                SetContentView(Resource.Layout.SignUpLayout);
                ActionBar.SetDisplayHomeAsUpEnabled(true);
                GlobalApplication globalApplication = (GlobalApplication)this.Application;
                this.tracker = globalApplication.DefaultTracker;
                // Analytics errors are swallowed here so that a tracker failure does not stop the
                // form from loading.
                try
                {
                    this.tracker.SetScreenName("Sign Up Email");
                    this.tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
                }
                catch (Exception ex)
                { }
                //remove gap at left of action bar
                ColorDrawable colorDrawable = new ColorDrawable(this.Resources.GetColor(Android.Resource.Color.Transparent));
                // A transparent drawable with zero bounds replaces the action bar icon. It takes
                // up no space, which removes the gap described above.
                colorDrawable.Bounds = new Android.Graphics.Rect(0, 0, 0, 0);
                ActionBar.SetIcon(colorDrawable);
                // Shared theme for the three action controls: the register button, the terms
                // checkbox and the terms button.
                var acceptDecline = new FlatTheme()
                {
                    DarkAccentColor = Color.ParseColor("#1F95F5"),
                    BackgroundColor = Color.ParseColor("#1F95F5"),
                    LightAccentColor = Color.ParseColor("#187CCC"),
                    VeryLightAccentColor = Color.ParseColor("#FFFFFF"),
                };

                // Theme for the four text inputs. Every accent is white except the very light
                // accent, which is black.
                var textBox = new FlatTheme()
                {
                    DarkAccentColor = Color.ParseColor("#FFFFFF"),
                    BackgroundColor = Color.ParseColor("#FFFFFF"),
                    LightAccentColor = Color.ParseColor("#FFFFFF"),
                    VeryLightAccentColor = Color.ParseColor("#000000"),
                };

                var firstName = FindViewById<FlatEditText>(Resource.Id.FirstName);
                var lastName = FindViewById<FlatEditText>(Resource.Id.LastName);
                var email = FindViewById<FlatEditText>(Resource.Id.Email);
                var password = FindViewById<FlatEditText>(Resource.Id.Password);
                var agreeTermsAndConditions = FindViewById<FlatCheckBox>(Resource.Id.checkboxAgreeTermsConditions);
                var register = FindViewById<FlatButton>(Resource.Id.register);
                var termConditions = FindViewById<FlatButton>(Resource.Id.termConditions);

                // Marks the field as an email address, so the soft keyboard offers its email
                // layout.
                email.InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress;

                firstName.Theme = textBox;
                lastName.Theme = textBox;
                email.Theme = textBox;
                password.Theme = textBox;

                register.Theme = acceptDecline;
                agreeTermsAndConditions.Theme = acceptDecline;
                termConditions.Theme = acceptDecline;

                // The handler reads the field values at click time, so SignUp sees the current
                // text and checkbox state rather than the values at creation.
                register.Click += (sender, e) =>
                {
                    // Hides the keyboard first so it does not stay open over the error or progress
                    // dialog that SignUp shows next.
                    HideKeyboard();
                    SignUp(firstName.Text, lastName.Text, email.Text, password.Text, agreeTermsAndConditions.Checked);
                };

                termConditions.Click += (sender, e) =>
                {
                    // Opens the terms page in whichever app handles a view intent for this URI.
                    var uri = Android.Net.Uri.Parse("https://www.scanportal.example/terms-and-conditions");
                    var intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);
                };
            }
            catch (Exception ex)
            {
                // The error closes after ShowErrorSeconds, or earlier when the user touches it or
                // presses back.
                AndHUD.Shared.ShowError(this, "Unable to load register screen.", timeout: TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), onTouch: () => { AndHUD.Shared.Dismiss(this); }, onEsc: () => { AndHUD.Shared.Dismiss(this); });
            }
        }

        /// <summary>
        /// Looks the four fields up again by id and asks the input method manager to hide the
        /// keyboard for each field's window token. The flag value 0 adds no extra hide conditions.
        /// </summary>
        private void HideKeyboard()
        {
            var firstName = FindViewById<FlatEditText>(Resource.Id.FirstName);
            var lastName = FindViewById<FlatEditText>(Resource.Id.LastName);
            var email = FindViewById<FlatEditText>(Resource.Id.Email);
            var password = FindViewById<FlatEditText>(Resource.Id.Password);

            InputMethodManager imm = (InputMethodManager)this.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(firstName.WindowToken, 0);
            imm.HideSoftInputFromWindow(lastName.WindowToken, 0);
            imm.HideSoftInputFromWindow(email.WindowToken, 0);
            imm.HideSoftInputFromWindow(password.WindowToken, 0);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The Up arrow hides the keyboard and closes the screen. Every item, handled or not,
            // reports true.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                HideKeyboard();
                this.Finish();
            }
            return true;
        }

        /// <summary>
        /// Validates the form in a fixed order: blank fields, then email format, then terms. It
        /// shows only the first problem found. Only input that passes all three checks starts the
        /// network request.
        /// </summary>
        private void SignUp(string firstName, string lastName, string email, string password, bool agreeTerms)
        {
            // A field that is null, empty or only whitespace sends control straight to the "All
            // fields must be completed." error in the else branch.
            if (!string.IsNullOrWhiteSpace(firstName)
                && !string.IsNullOrWhiteSpace(lastName)
                && !string.IsNullOrWhiteSpace(email)
                && !string.IsNullOrWhiteSpace(password))
            {
                Regex regex = new Regex(@"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase);
                // Because of the short-circuit, a value without @ is rejected before the regex
                // runs.
                if (!email.Contains("@") || !regex.IsMatch(email))
                {
                    AndHUD.Shared.ShowError(this, "Invalid email address.", timeout: TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), onTouch: () => { AndHUD.Shared.Dismiss(this); }, onEsc: () => { AndHUD.Shared.Dismiss(this); });
                    return;
                }

                // The terms box is checked only after the email passes, so a bad email is reported
                // first.
                if (!agreeTerms)
                {
                    AndHUD.Shared.ShowError(this, "You must agree to the My Film Bags Terms & Conditions to register for an account.", timeout: TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), onTouch: () => { AndHUD.Shared.Dismiss(this); }, onEsc: () => { AndHUD.Shared.Dismiss(this); });
                    return;
                }

                // Empty title, indeterminate spinner. The last argument makes the dialog
                // cancelable by the user.
                pd = ProgressDialog.Show(this, "", "Submitting request", true, true);
                // The network call runs on a thread-pool task so the UI thread stays responsive.
                // Every UI change inside the task goes through RunOnUiThread.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        RestClient client = new RestClient(Library.Program.APIServer);
                        client.UserAgent = Library.Droid.Program.UserAgent(this);
                        // Name and email are URL-encoded into the query string, so a first name of
                        // "Ann Marie" is sent as Ann+Marie.
                        RestRequest request = new RestRequest(string.Format("oauth/create?firstName={0}&lastName={1}&email={2}",
                                                                                    HttpUtility.UrlEncode(firstName),
                                                                                    HttpUtility.UrlEncode(lastName),
                                                                                    HttpUtility.UrlEncode(email)),
                                                                                    Method.POST);
                        // The password is added as a request parameter instead of being formatted
                        // into the URL with the other fields.
                        request.AddParameter("password", password);

                        // Blocks this background thread until the server answers.
                        IRestResponse response = client.Execute(request);

                        // Both 200 and 204 count as a created account.
                        if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.NoContent)
                        {
                            this.RunOnUiThread(() =>
                            {
                                AndHUD.Shared.Dismiss(null);
                                var alertDialog = new AlertDialog.Builder(this);
                                alertDialog.SetTitle("Success");
                                alertDialog.SetMessage("Your account has been created.\r\nYou will receive an activation email shortly.");
                                // OK dismisses the progress dialog if it is still open and
                                // finishes the activity, returning to the previous screen.
                                alertDialog.SetPositiveButton("OK", (e, m) =>
                                {
                                    try
                                    {
                                        RunOnUiThread(() =>
                                        {
                                            if (pd != null)
                                                pd.Dismiss();
                                            this.Finish();
                                        });
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                });
                                alertDialog.Show();
                            });
                        }
                        else if (response.StatusCode == System.Net.HttpStatusCode.Conflict)
                        {
                            // 409 Conflict is treated as an email that is already registered and
                            // gets its own message.
                            this.RunOnUiThread(() =>
                            {
                                AndHUD.Shared.ShowError(this, "An account with this email address already exists.", timeout: TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), onTouch: () => { AndHUD.Shared.Dismiss(this); }, onEsc: () => { AndHUD.Shared.Dismiss(this); });
                            });
                        }
                        else
                        {
                            // Records whether a server-supplied message was shown, so the generic
                            // message below appears only when none was.
                            bool failed = false;

                            if (!string.IsNullOrWhiteSpace(response.Content))
                            {
                                try
                                {
                                    // Tries to read the body as an ErrorResponse. A body that is
                                    // not valid JSON throws here and is ignored, which leaves
                                    // failed false.
                                    var error = JsonConvert.DeserializeObject<ErrorResponse>(response.Content);
                                    this.RunOnUiThread(() =>
                                    {
                                        if (!string.IsNullOrWhiteSpace(error.Message))
                                        {
                                            AndHUD.Shared.ShowError(this, error.Message, timeout: TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), onTouch: () => { AndHUD.Shared.Dismiss(this); }, onEsc: () => { AndHUD.Shared.Dismiss(this); });
                                            failed = true;
                                        }
                                    });
                                }
                                catch (Exception ex)
                                {
                                }
                            }

                            // This callback is posted after the one above, so it runs after it on
                            // the UI thread and sees any value that callback set on failed.
                            this.RunOnUiThread(() =>
                            {
                                if (!failed)
                                {
                                    AndHUD.Shared.ShowError(this, "Unable to create your account. Please try again.", timeout: TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), onTouch: () => { AndHUD.Shared.Dismiss(this); }, onEsc: () => { AndHUD.Shared.Dismiss(this); });
                                }
                            });
                        }
                    }
                    finally
                    {
                        // Runs on every path out of the try, including an exception from the
                        // request, so the spinner is removed after each attempt.
                        this.RunOnUiThread(() =>
                        {
                            if (pd != null)
                                pd.Dismiss();
                        });
                    }
                });
            }
            else
            {
                // Reached when any of the four text fields is blank. The terms box is not
                // considered in this case.
                AndHUD.Shared.ShowError(this, "All fields must be completed.", timeout: TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), onTouch: () => { AndHUD.Shared.Dismiss(this); }, onEsc: () => { AndHUD.Shared.Dismiss(this); });
            }
        }
    }
}
