/*
 * Collects an organisation code, patient ID, date of birth and accession number, and asks the API
 * server to subscribe the user to that scan. OnCreate themes the fields and sends both focus and
 * taps on the date-of-birth field to a date picker, which writes the date as dd/MM/yyyy text. It
 * also attaches HandleSubmitClick to the submit button. HandleSubmitClick hides the keyboard,
 * requires every field and a parseable date, then calls ValidateFilmBag with the date reformatted
 * as yyyyMMdd. ValidateFilmBag posts the request on a background task, shows the result on the UI
 * thread and dismisses pd at the end.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Gms.Analytics;
using Android.Text;
using Android.Graphics.Drawables;
using Android.Graphics;
using FlatUI;
using AndroidHUD;
using Android.Content.PM;
using System;
using RestSharp;
using Newtonsoft.Json;
using LanveBex.Library.Model;
using System.Threading.Tasks;
using System.Web;
using Android.Views.InputMethods;

namespace LanveBex.Droid
{
    [Activity(Label = "Add X-ray", ConfigurationChanges = ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SubscribeActivity : Activity
    {
        /// <summary>
        /// Exposes the submit button that OnCreate finds. It is null until OnCreate has run.
        /// </summary>
        public FlatButton Submit
        {
            get
            {
                return this.submit;
            }
            set
            {
                this.submit = value;
            }
        }
        /// <summary>
        /// Progress dialog created by ValidateFilmBag and dismissed in its finally block.
        /// </summary>
        ProgressDialog pd;
        FlatButton submit;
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
            // Any failure while building the screen shows an error and then finishes the activity,
            // so the user does not stay on a half-built form.
            try
            {
                base.OnCreate(bundle);
                SetContentView(Resource.Layout.SubscribeActivityLayout);
                ActionBar.SetDisplayHomeAsUpEnabled(true);
                GlobalApplication globalApplication = (GlobalApplication)this.Application;
                this.tracker = globalApplication.DefaultTracker;
                // Analytics errors are swallowed so that a tracker failure does not stop the form
                // from loading.
                try
                {
                    this.tracker.SetScreenName("Subscribe");
                    this.tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
                }
                catch (Exception ex)
                { }
                //remove gap at left of action bar
                ColorDrawable colorDrawable = new ColorDrawable(this.Resources.GetColor(Android.Resource.Color.Transparent));
                // A transparent drawable with zero bounds replaces the action bar icon, which
                // removes the gap described above.
                colorDrawable.Bounds = new Android.Graphics.Rect(0, 0, 0, 0);
                ActionBar.SetIcon(colorDrawable);
                var acceptDecline = new FlatTheme()
                {
                    DarkAccentColor = Color.ParseColor("#1F95F5"),
                    BackgroundColor = Color.ParseColor("#1F95F5"),
                    LightAccentColor = Color.ParseColor("#187CCC"),
                    VeryLightAccentColor = Color.ParseColor("#FFFFFF"),
                };

                var textBox = new FlatTheme()
                {
                    DarkAccentColor = Color.ParseColor("#FFFFFF"),
                    BackgroundColor = Color.ParseColor("#FFFFFF"),
                    LightAccentColor = Color.ParseColor("#FFFFFF"),
                    VeryLightAccentColor = Color.ParseColor("#000000"),
                };

                var textOrgCode = FindViewById<FlatEditText>(Resource.Id.OrgCode);
                var textPatientID = FindViewById<FlatEditText>(Resource.Id.PatientID);
                var textDOB = FindViewById<FlatEditText>(Resource.Id.DOB);
                var textAccTextNumber = FindViewById<FlatEditText>(Resource.Id.AccTextNumber);
                // The submit button uses the layout id register and is stored in the field behind
                // Submit.
                submit = FindViewById<FlatButton>(Resource.Id.register);

                textOrgCode.Theme = textBox;
                textPatientID.Theme = textBox;
                textDOB.Theme = textBox;
                textAccTextNumber.Theme = textBox;
                submit.Theme = acceptDecline;
                // Opening the picker on focus as well as on click covers both the first tap, which
                // only gives the field focus, and later taps when the field already has focus.
                textDOB.FocusChange += (sender, e) =>
                {
                    if (e.HasFocus)
                    {
                        ShowDOBDatePicker(textDOB);
                    }

                };
                textDOB.Click += (sender, e) =>
                {
                    ShowDOBDatePicker(textDOB);
                };

                // Attached as a named method. It looks the fields up again by id rather than
                // capturing the locals above.
                submit.Click += HandleSubmitClick;
            }
            catch (Exception ex)
            {
                AndHUD.Shared.ShowError(this,
                    "Unable to display the subscribe screen. Please try again.",
                    timeout: TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds),
                    onTouch: () => { AndHUD.Shared.Dismiss(this); },
                    onEsc: () => { AndHUD.Shared.Dismiss(this); }
                );
                Finish();
            }
        }
        /// <summary>
        /// Hides the keyboard, then validates the four fields. Only a complete form with a date in
        /// dd/MM/yyyy form reaches ValidateFilmBag. Any other input shows an AndHUD error and sends
        /// nothing.
        /// </summary>
        public void HandleSubmitClick(object sender, EventArgs e)
        {
            var textOrgCode = FindViewById<FlatEditText>(Resource.Id.OrgCode);
            var textPatientID = FindViewById<FlatEditText>(Resource.Id.PatientID);
            var textDOB = FindViewById<FlatEditText>(Resource.Id.DOB);
            var textAccTextNumber = FindViewById<FlatEditText>(Resource.Id.AccTextNumber);

            var imm = (InputMethodManager)this.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(textOrgCode.WindowToken, 0);
            imm.HideSoftInputFromWindow(textPatientID.WindowToken, 0);
            imm.HideSoftInputFromWindow(textDOB.WindowToken, 0);
            imm.HideSoftInputFromWindow(textAccTextNumber.WindowToken, 0);

            // Org code, patient ID and accession number are trimmed before the emptiness check, so
            // whitespace-only entries count as missing. The date text is checked untrimmed.
            if (!string.IsNullOrEmpty(textOrgCode.Text.Trim())
                && !string.IsNullOrEmpty(textPatientID.Text.Trim())
                && !string.IsNullOrEmpty(textDOB.Text)
                && !string.IsNullOrEmpty(textAccTextNumber.Text.Trim()))
            {
                DateTime dob;
                // The date must match dd/MM/yyyy exactly, and the null provider means the current
                // culture is used. For example, 07/03/1985 parses and is sent as 19850307.
                if (
                    DateTime.TryParseExact(
                        textDOB.Text,
                        "dd/MM/yyyy",
                        null,
                        System.Globalization.DateTimeStyles.None,
                        out dob)
                    )
                {
                    //Pass it to the server to validate
                    //the user will get a push notification when the study is ready 
                    ValidateFilmBag(textOrgCode.Text, textPatientID.Text, textAccTextNumber.Text, dob.ToString("yyyyMMdd"));
                }
                else
                {
                    AndHUD.Shared.ShowError(this, "Invalid date of birth entered. Please try again.", timeout: TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), onTouch: () => { AndHUD.Shared.Dismiss(this); }, onEsc: () => { AndHUD.Shared.Dismiss(this); });
                }
            }
            else
            {
                AndHUD.Shared.ShowError(this, "All fields must be entered.", timeout: TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), onTouch: () => { AndHUD.Shared.Dismiss(this); }, onEsc: () => { AndHUD.Shared.Dismiss(this); });
            }
        }

        /// <summary>
        /// Opens a date picker starting on today's date and writes the chosen date back as
        /// dd/MM/yyyy, the same format HandleSubmitClick parses.
        /// </summary>
        private void ShowDOBDatePicker(FlatEditText textDOB)
        {
            // DatePickerDialog months are zero-based, hence Month - 1 below: March, month 3, is
            // passed as 2.
            var dialog = new DatePickerDialog(this, (sender, e) =>
                    {
                        var date = e.Date;
                        textDOB.Text = date.ToString("dd/MM/yyyy");
                    },
                    DateTime.Now.Year,
                    DateTime.Now.Month - 1,
                    DateTime.Now.Day);
            dialog.Show();
        }

        /// <summary>
        /// Sends the subscription request on a background task and reports the outcome on the UI
        /// thread. A server error message takes precedence over the generic failure text, and
        /// success ends the activity once the user presses OK.
        /// </summary>
        private void ValidateFilmBag(string orgCode, string patientId, string accessionNumber, string dateOfBirth)
        {
            pd = ProgressDialog.Show(this, "", "Submitting request", true, true);
            Task.Factory.StartNew(() =>
            {
                try
                {
                    RestClient client = new RestClient(Library.Program.APIServer);
                    client.UserAgent = Library.Droid.Program.UserAgent(this);
                    // client_id is inserted as it is, while the four user values are URL-encoded.
                    // The yyyyMMdd date is digits only, so encoding leaves it unchanged.
                    RestRequest request = new RestRequest(string.Format("api/studies/subscribe?client_id={0}&orgCode={1}&patientId={2}&accessionNumber={3}&dateOfBirth={4}",
                        Library.Droid.Program.AuthClientId,
                        HttpUtility.UrlEncode(orgCode),
                        HttpUtility.UrlEncode(patientId),
                        HttpUtility.UrlEncode(accessionNumber),
                        HttpUtility.UrlEncode(dateOfBirth)
                        ), RestSharp.Method.POST);
                    // Authenticates the call with the access token held in Library.Program.OAuth2.
                    request.AddHeader("X-Access-Token", Library.Program.OAuth2.AccessToken);

                    IRestResponse response = client.Execute(request);
                    // Set only when the server returned a readable error message. It suppresses
                    // the generic error in the else-if branch.
                    bool failed = false;

                    // The body is checked for an ErrorResponse message before the status code is
                    // looked at. A body that cannot be parsed throws and is ignored.
                    try
                    {
                        var error = JsonConvert.DeserializeObject<ErrorResponse>(response.Content);
                        if (error != null && !string.IsNullOrEmpty(error.Message))
                        {
                            failed = true;
                            this.RunOnUiThread(() =>
                            {
                                AndHUD.Shared.ShowError(this, error.Message, timeout: TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), onTouch: () => { AndHUD.Shared.Dismiss(this); }, onEsc: () => { AndHUD.Shared.Dismiss(this); });
                            });
                        }
                    }
                    catch (Exception ex) { }

                    // 200 and 204 count as success. The dialog's OK button finishes the activity.
                    if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.NoContent)
                    {
                        this.RunOnUiThread(() =>
                            {
                                var alertDialog = new AlertDialog.Builder(this);
                                alertDialog.SetTitle("Success");
                                alertDialog.SetMessage("The specified scan has been added to your film bag.\r\nYou will receive a notification when the scan is ready for viewing.");
                                alertDialog.SetPositiveButton("OK", (e, m) =>
                                {
                                    this.Finish();
                                });
                                alertDialog.Show();
                            });
                    }
                    else if (!failed)
                    {
                        // Generic message for a non-success status when the server sent no
                        // readable message.
                        this.RunOnUiThread(() =>
                        {
                            AndHUD.Shared.ShowError(this, "Unable to add scan to film bag. Please try again.", timeout: TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), onTouch: () => { AndHUD.Shared.Dismiss(this); }, onEsc: () => { AndHUD.Shared.Dismiss(this); });
                        });
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions thrown while building or executing the request end up here and
                    // get a shorter generic message.
                    this.RunOnUiThread(() =>
                    {
                        AndHUD.Shared.ShowError(this, "Unable to add scan to film bag.", timeout: TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), onTouch: () => { AndHUD.Shared.Dismiss(this); }, onEsc: () => { AndHUD.Shared.Dismiss(this); });
                    });
                }
                finally
                {
                    // Runs on every path out of the try, so the spinner is removed after each
                    // attempt.
                    this.RunOnUiThread(() =>
                    {
                        if (pd != null)
                            pd.Dismiss();
                    });
                }
            });
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Item id 0 is the value that OnOptionsItemSelected matches to open the available
            // scans list.
            var menuItem = menu.Add(0, 0, 0, "Available Scans");
            menuItem.SetIcon(Resource.Drawable.list);
            // Keeps the item as an icon in the action bar instead of the overflow menu.
            menuItem.SetShowAsAction(ShowAsAction.Always);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Id 0 opens AvailableStudiesActivity on top of this screen, and the Up arrow finishes
            // this screen. Every item reports true.
            switch (item.ItemId)
            {
                case 0:
                    this.StartActivity(typeof(AvailableStudiesActivity));
                    break;
                case Android.Resource.Id.Home:
                    Finish();
                    break;
            }
            return true;
        }
    }
}
