/*
 * Lets the user enter an eight-character quick share code and opens the matching X-rays. The
 * button hides the keyboard, trims the text and passes it to QuickAccess, which checks it and
 * sends an asynchronous GET to the API server. On a 200 or 204 reply, the returned JSON array of
 * series is turned into one Study. That Study and the code go into the shared
 * Library.Droid.Program state before SeriesActivity starts. Other replies and failures close the
 * progress dialog and show an AndHUD error on the UI thread.
 */
using System;

using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.App;
using Android.Support.V4.Widget;
using Android.Gms.Analytics;
using AndroidHUD;
using FlatUI;
using Java.Lang;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using LanveBex.Droid.Adapters;
using LanveBex.Library;
using LanveBex.Library.Droid.Model;
using DroidProgram = LanveBex.Library.Droid.Program;

namespace LanveBex.Droid
{
    /// <summary>
    /// The screen stays in portrait, and ConfigurationChanges tells Android not to recreate the
    /// activity when orientation changes.
    /// </summary>
    [Activity(Label = "Quick Share", ConfigurationChanges = ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
    public class FastXRaysActivity : Activity
    {
        /// <summary>
        /// Shared by QuickAccess, its response callback, RefuseCode and OnStart, so a dialog opened
        /// for one request can be closed by any of them.
        /// </summary>
        ProgressDialog pd;
        protected override void OnStart()
        {
            base.OnStart();
            // On success the progress dialog is left open while SeriesActivity starts, so it is
            // closed here when the user comes back to this screen.
            if (pd != null) { pd.Dismiss(); }
        }
        protected override void OnStop()
        {
            base.OnStop();
            // The screen's tracker is handed to the shared Program helper each time the activity
            // stops.
            Program.SetNullTracker(tracker);
        }
        Tracker tracker;
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                SetContentView(Resource.Layout.FastXRaysLayout);

                GlobalApplication application = (GlobalApplication)Application;
                // The tracker comes from the application object and is kept in a field so OnStop
                // can pass it on.
                tracker = application.DefaultTracker;

                // Analytics errors are swallowed, so a tracking failure never stops the screen
                // from opening.
                try
                {
                    tracker.SetScreenName("Fast X-Rays");
                    tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
                }
                catch (System.Exception) { }

                // A transparent drawable with zero-size bounds replaces the action bar icon, so no
                // icon is drawn beside the title.
                ColorDrawable d = new ColorDrawable(this.Resources.GetColor(Android.Resource.Color.Transparent));
                d.Bounds = new Rect(0, 0, 0, 0);
                ActionBar.SetIcon(d);
                // The up arrow arrives in OnOptionsItemSelected as Android.Resource.Id.Home.
                ActionBar.SetDisplayHomeAsUpEnabled(true);

                FlatTheme lightBlueTheme = new FlatTheme
                {
                    DarkAccentColor = Color.ParseColor("#1F95F5"),
                    BackgroundColor = Color.ParseColor("#1F95F5"),
                    LightAccentColor = Color.ParseColor("#187CCC"),
                    VeryLightAccentColor = Color.White,
                };
                FlatTheme whiteTheme = new FlatTheme
                {
                    DarkAccentColor = Color.White,
                    BackgroundColor = Color.White,
                    LightAccentColor = Color.White,
                    VeryLightAccentColor = Color.Black,
                };

                FlatEditText quickAccess = FindViewById<FlatEditText>(Resource.Id.quickAccess);
                FlatButton quickAccessButton = FindViewById<FlatButton>(Resource.Id.quickAccessButton);

                quickAccess.Theme = whiteTheme;
                quickAccessButton.Theme = lightBlueTheme;

                // The field accepts at most eight characters, the same length that QuickAccess
                // requires.
                InputFilterLengthFilter filter = new InputFilterLengthFilter(8);
                quickAccess.SetFilters(new IInputFilter[] { filter });

                quickAccessButton.Click += delegate
                {
                    HideKeyboard();
                    // The code is trimmed before checking, so "  AB12CD34 " passes as "AB12CD34".
                    // The last name is always the fixed "zenbenor", so the last-name check below never
                    // fails from this button.
                    QuickAccess(quickAccess.Text.Trim(), "zenbenor");
                };
            }
            catch (System.Exception)
            {
                // Any failure while building the screen shows an error and closes the activity, so
                // the user never sees a half-set-up form.
                AndHUD.Shared.ShowError(this, "Unable to display Quick Share screen", MaskType.Clear, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => { AndHUD.Shared.Dismiss(this); }, () => { AndHUD.Shared.Dismiss(this); });
                Finish();
            }
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The keyboard is hidden before Finish so it does not stay on screen over the
                // previous activity.
                case Android.Resource.Id.Home:
                    HideKeyboard();
                    Finish();
                    break;
            }

            // Every menu item is reported as handled, including ids that match no case.
            return true;
        }

        private void HideKeyboard()
        {
            FlatEditText quickAccess = FindViewById<FlatEditText>(Resource.Id.quickAccess);
            var inputManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
            // The keyboard is closed through the code field's window token, so the field must
            // exist in the current layout.
            inputManager.HideSoftInputFromWindow(quickAccess.WindowToken, HideSoftInputFlags.None);
        }

        /// <summary>
        /// The checks run in order (empty code, wrong length, empty last name), and the first one
        /// that fails shows its message and returns before any network call.
        /// </summary>
        private void QuickAccess(string quickAccessCode, string lastName)
        {
            if (string.IsNullOrWhiteSpace(quickAccessCode))
            {
                AndHUD.Shared.ShowError(this, "Quick share code cannot be empty.", MaskType.Clear, TimeSpan.FromSeconds(DroidProgram.ShowErrorSeconds), () => { AndHUD.Shared.Dismiss(this); }, () => { AndHUD.Shared.Dismiss(this); });
                return;
            }

            // A seven-character code such as "AB12CD3" stops here, and so does a code shortened by
            // Trim.
            if (quickAccessCode.Length != 8)
            {
                AndHUD.Shared.ShowError(this, "Quick share code must be 8 characters long.", MaskType.Clear, TimeSpan.FromSeconds(DroidProgram.ShowErrorSeconds), () => { AndHUD.Shared.Dismiss(this); }, () => { AndHUD.Shared.Dismiss(this); });
                return;
            }

            if (string.IsNullOrWhiteSpace(lastName))
            {
                AndHUD.Shared.ShowError(this, "The patient's last name cannot be empty.", MaskType.Clear, TimeSpan.FromSeconds(DroidProgram.ShowErrorSeconds), () => { AndHUD.Shared.Dismiss(this); }, () => { AndHUD.Shared.Dismiss(this); });
                return;
            }

            // The progress dialog is indeterminate and cancelable, so the user can dismiss it
            // while the request is running.
            pd = ProgressDialog.Show(this, "", "Submitting request", true, true);

            var client = new RestClient(LanveBex.Library.Program.APIServer);
            client.UserAgent = DroidProgram.UserAgent(this);
            // The lookup needs only the code, the last name and the client id as query parameters,
            // and no access token header is added.
            var request = new RestRequest("api/studies/series/qs", Method.GET);
            request.AddParameter("accessCode", quickAccessCode);
            request.AddParameter("lastName", lastName);
            request.AddParameter("client_id", DroidProgram.AuthClientId);

            // The callback runs off the UI thread, so all view and dialog work below goes through
            // RunOnUiThread. An empty body with any status shows the generic error.
            client.ExecuteAsync(request, response =>
            {
                if (!string.IsNullOrWhiteSpace(response.Content))
                {
                    // Only 200 and 204 are treated as success, and both still need a non-empty
                    // body to reach this point.
                    if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.NoContent)
                    {
                        // The body must be a JSON array in which each element is one series with a
                        // nested Study object.
                        var studies = (JArray)JsonConvert.DeserializeObject(response.Content);
                        Study study = new Study();
                        SeriesCollection series = new SeriesCollection();

                        foreach (var s in studies)
                        {
                            // Each series gets its own Study that holds only the UID and exists to
                            // link the series to its study.
                            Study os = new Study
                            {
                                StudyInstanceUid = (string)s["Study"]["StudyInstanceUid"]
                            };

                            // A missing NumberOfSeriesRelatedInstances cannot be cast to int, so
                            // every element must carry that field.
                            Series ss = new Series
                            {
                                Study = os,
                                Modality = (string)s["Modality"],
                                SeriesInstanceUid = (string)s["SeriesInstanceUid"],
                                SeriesNumber = (string)s["SeriesNumber"],
                                SeriesDescription = (string)s["SeriesDescription"],
                                NumberOfSeriesRelatedInstances = (int)s["NumberOfSeriesRelatedInstances"]
                            };

                            series.Add(ss);
                        }

                        // A code with no series has nothing to open.
                        if (series.Count == 0)
                        {
                            RefuseCode();
                            return;
                        }

                        // The whole study takes the UID of the first series.
                        study.StudyInstanceUid = series[0].Study.StudyInstanceUid;
                        study.SeriesCollection = series;

                        // The study and the code are stored in shared static state for the screens
                        // that open next.
                        LanveBex.Library.Droid.Program.CurrentStudy = study;
                        LanveBex.Library.Droid.Program.CurrentAccessCode = quickAccessCode;

                        // StartActivity is queued on the UI thread because this callback runs
                        // elsewhere.
                        RunOnUiThread(() =>
                        {
                            StartActivity(typeof(SeriesActivity));
                        });
                    }
                    else
                    {
                        try
                        {
                            // The dismissal is queued before the error body is parsed, so the
                            // dialog still closes when parsing throws and the catch below runs.
                            RunOnUiThread(() =>
                            {
                                if (pd != null)
                                {
                                    pd.Dismiss();
                                }
                            });

                            // A failed reply is expected to carry a JSON ErrorResponse, and its
                            // Message is shown as-is when present.
                            var error = JsonConvert.DeserializeObject<LanveBex.Library.Model.ErrorResponse>(response.Content);

                            RunOnUiThread(() =>
                            {
                                if (!string.IsNullOrEmpty(error.Message))
                                {
                                    AndHUD.Shared.ShowError(this, error.Message, MaskType.Clear, TimeSpan.FromSeconds(DroidProgram.ShowErrorSeconds), () => { AndHUD.Shared.Dismiss(this); }, () => { AndHUD.Shared.Dismiss(this); });
                                }
                                else
                                {
                                    AndHUD.Shared.ShowError(this, "Unable to validate quick share code.", MaskType.Clear, TimeSpan.FromSeconds(DroidProgram.ShowErrorSeconds), () => { AndHUD.Shared.Dismiss(this); }, () => { AndHUD.Shared.Dismiss(this); });
                                }
                            });
                        }
                        catch (System.Exception)
                        {
                            RunOnUiThread(() =>
                            {
                                // An error body that cannot be parsed gets the same generic
                                // message as an empty reply.
                                AndHUD.Shared.ShowError(this, "Unable to validate quick share code.", MaskType.Clear, TimeSpan.FromSeconds(DroidProgram.ShowErrorSeconds), () => { AndHUD.Shared.Dismiss(this); }, () => { AndHUD.Shared.Dismiss(this); });
                            });
                        }
                    }
                }
                else
                {
                    // A reply with no body is refused no matter what its status code is.
                    RefuseCode();
                }
            });
        }

        /// <summary>
        /// Closes the progress dialog and shows the generic quick share error, from any thread.
        /// </summary>
        private void RefuseCode()
        {
            RunOnUiThread(() =>
            {
                // The null check covers a call made before any progress dialog was created.
                if (pd != null) { pd.Dismiss(); }
                AndHUD.Shared.ShowError(this, "Unable to validate quick share code.", MaskType.Clear, TimeSpan.FromSeconds(DroidProgram.ShowErrorSeconds), () => { AndHUD.Shared.Dismiss(this); }, () => { AndHUD.Shared.Dismiss(this); });
            });
        }
    }
}
