/*
 * Shows a quick share screen where the user types an eight-character code and submits it.
 * Submitting hides the keyboard and calls QuickAccess, which checks the input, shows a progress
 * dialog and sends a GET request with the code, a last name, the access token and the client id. A
 * good response is turned into one Study holding every returned series and stored in shared
 * program state before SeriesActivity is started. Any failure closes the dialog and shows an error
 * through AndHUD. The fields pd and _view are shared between the click handler, the request
 * callback and RefuseCode.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using FlatUI;
using LanveBex.Library;
using LanveBex.Library.Droid;
using LanveBex.Library.Droid.Model;
using LanveBex.Library.Model;
using Study = LanveBex.Library.Droid.Model.Study;
using RestSharp;
using Android.Views.InputMethods;
using Android.Graphics;
using AndroidHUD;
using Android.App;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LanveBex.Droid.Fragments
{
    /// <summary>
    /// Fast x rays fragment.
    /// </summary>
    public class FastXRaysFragment : Android.Support.V4.App.Fragment

    {
        /// <summary>
        /// Null until the first submit. After that it is dismissed from UI-thread callbacks, and
        /// each of them checks for null first.
        /// </summary>
        ProgressDialog pd;
        /// <summary>
        /// A receiver for screen off, screen on and user present broadcasts, registered on the
        /// view's context when the view is created.
        /// </summary>
        private ScreenReceiver _screenReceiver;
        private List<string> events = new List<string> {};
        private bool loadPin = false;
        /// <summary>
        /// Kept so HideKeyboard and the request callbacks can reach the view and its context.
        /// HideKeyboard therefore relies on OnCreateView having run.
        /// </summary>
        View _view;

        public static bool BackButtonPressed = false;
        public static bool PassedFromPin = false;
        public FastXRaysFragment()
        {
            // Keeps this fragment instance across configuration changes. OnCreateView still runs
            // again and replaces _view with the new view.
            RetainInstance = true;
        }

        public override void OnStop()
        {
            // Closes the soft keyboard when the fragment stops, before the base class handles the
            // stop.
            HideKeyboard();

            base.OnStop();
        }

        public override View OnCreateView(LayoutInflater inflater,
                                          ViewGroup container,
                                          Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflated without a parent, so layout parameters from the container are not applied
            // to the root.
            View view = inflater.Inflate(Resource.Layout.FastXRaysFragment, null);
            _view = view;
            // Any exception while registering the receiver or setting up the controls is caught
            // below, and the screen is still returned with an error message shown.
            try {
                // Register for screen state broadcasts
                IntentFilter screenStateFilter = new IntentFilter();
                screenStateFilter.AddAction(Intent.ActionScreenOff);
                screenStateFilter.AddAction(Intent.ActionScreenOn);
                screenStateFilter.AddAction(Intent.ActionUserPresent);
                _screenReceiver = new ScreenReceiver();
                view.Context.RegisterReceiver(_screenReceiver, screenStateFilter);

                // theme styles the submit button and theme1 the code entry box.
                FlatUI.FlatTheme theme = new FlatUI.FlatTheme() { DarkAccentColor = Android.Graphics.Color.ParseColor("#1F95F5"),
                    BackgroundColor = Android.Graphics.Color.ParseColor("#1F95F5"),
                    LightAccentColor = Android.Graphics.Color.ParseColor("#187CCC"),
                    VeryLightAccentColor = Android.Graphics.Color.ParseColor("#FFFFFF")
                };

                FlatUI.FlatTheme theme1 = new FlatUI.FlatTheme() { DarkAccentColor = Android.Graphics.Color.ParseColor("#FFFFFF"),
                    BackgroundColor = Android.Graphics.Color.ParseColor("#FFFFFF"),
                    LightAccentColor = Android.Graphics.Color.ParseColor("#FFFFFF"),
                    VeryLightAccentColor = Android.Graphics.Color.ParseColor("#000000")
                };

                FlatEditText quickAccess = view.FindViewById<FlatEditText>(Resource.Id.txtQuickAccess);
                FlatButton btnSubmit = view.FindViewById<FlatButton>(Resource.Id.btnSubmitQuickAccessRequest);

                quickAccess.Theme = theme1;

                btnSubmit.Theme = theme;

                // Caps typed input at 8 characters, the same length QuickAccess requires.
                InputFilterLengthFilter maxLength = new InputFilterLengthFilter(8);

                quickAccess.SetFilters(new IInputFilter[] { maxLength });

                btnSubmit.Click += delegate
                {
                    HideKeyboard();
                    // The cap counts characters before trimming, so a leading space plus 7
                    // characters trims to 7 and fails the length check. The last name is always
                    // the literal "zenbenor" here, so the last-name check never fails from this call.
                    QuickAccess(quickAccess.Text.Trim(), "zenbenor");
                };

            } catch (Exception) {
                // Shows a setup error over the view. pd is normally still null at this point,
                // since only QuickAccess creates it.
                HideKeyboard();

                if (pd != null) {
                    pd.Dismiss();
                }

                AndroidHUD.AndHUD.Shared.ShowError(view.Context, "Unable to display Quick Share screen",
                                                   AndroidHUD.MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds),
                                                   () => {
                    AndroidHUD.AndHUD.Shared.Dismiss(_view.Context);
                },
                                                   () => {
                    AndroidHUD.AndHUD.Shared.Dismiss(_view.Context);
                });
            }
            return view;
        }

        private void HideKeyboard()
        {
            // Uses the entry box's window token so the soft keyboard is hidden for this window.
            FlatEditText quickAccess = _view.FindViewById<FlatEditText>(Resource.Id.txtQuickAccess);
            InputMethodManager imm = (InputMethodManager)_view.Context.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(quickAccess.WindowToken, 0);
        }

        /// <summary>
        /// Checks in order: the code is not empty, the code is exactly 8 characters, and the last
        /// name is not blank. The first failed check shows its own message and returns before any
        /// dialog or request. A valid input shows the dialog and starts the request, whose callback
        /// decides between opening the series and showing an error.
        /// </summary>
        private void QuickAccess(string quickAccessCode, string lastName)
        {
            if (string.IsNullOrEmpty(quickAccessCode)) {
                AndroidHUD.AndHUD.Shared.ShowError(_view.Context, "Quick share code cannot be empty.",
                                                   AndroidHUD.MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds),
                                                   () => {
                    AndroidHUD.AndHUD.Shared.Dismiss(_view.Context);
                },
                                                   () => {
                    AndroidHUD.AndHUD.Shared.Dismiss(_view.Context);
                });
                return;
            }

            // The code has already been trimmed by the caller, so this counts only the characters
            // that remain.
            if (quickAccessCode.Length != 8) {
                AndroidHUD.AndHUD.Shared.ShowError(_view.Context, "Quick share code must be 8 characters long.",
                                                   AndroidHUD.MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds),
                                                   () => {
                    AndroidHUD.AndHUD.Shared.Dismiss(_view.Context);
                },
                                                   () => {
                    AndroidHUD.AndHUD.Shared.Dismiss(_view.Context);
                });
                return;
            }

            if (string.IsNullOrWhiteSpace(lastName)) {
                AndroidHUD.AndHUD.Shared.ShowError(_view.Context, "The patient's last name cannot be empty.",
                                                   AndroidHUD.MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds),
                                                   () => {
                    AndroidHUD.AndHUD.Shared.Dismiss(_view.Context);
                },
                                                   () => {
                    AndroidHUD.AndHUD.Shared.Dismiss(_view.Context);
                });
                return;
            }

            // An indeterminate dialog that the user can cancel. Cancelling it does nothing to the
            // request that follows.
            pd = Android.App.ProgressDialog.Show(_view.Context, "", "Submitting request", true, true);

            // A new client is built for each submit and points at the shared API server address.
            RestClient client = new RestClient(Library.Program.APIServer);
            client.UserAgent = Library.Droid.Program.UserAgent(_view.Context);
            // With GET the added parameters go into the query string, while the access token is
            // sent as a header read at send time.
            RestRequest request = new RestRequest("api/studies/series/qs", Method.GET);
            request.AddParameter("accessCode", quickAccessCode);
            request.AddParameter("lastName", lastName);
            request.AddHeader("X-Access-Token", Library.Program.OAuth2.AccessToken);
            request.AddParameter("client_id", Library.Droid.Program.AuthClientId);

            // UI work inside this callback goes through Activity.RunOnUiThread, because the
            // dialog, the HUD and the activity start all touch views.
            client.ExecuteAsync(request, response => {
                // Only a non-blank body is read. A blank body, whatever the status code, shows the
                // generic error.
                if (!string.IsNullOrWhiteSpace(response.Content)) {
                    // A 204 response that still carries a body is parsed the same way as a 200.
                    if (response.StatusCode == System.Net.HttpStatusCode.OK
                        || response.StatusCode == System.Net.HttpStatusCode.NoContent) {
                        // The body is expected to be a JSON array with one object per series, each
                        // holding a nested Study with its StudyInstanceUid.
                        JArray seriesList = (JArray)JsonConvert.DeserializeObject(response.Content);
                        Study study = new Study();
                        SeriesCollection seriesCollection = new SeriesCollection();
                        // Each element gets its own Study holding only the UID, which the series
                        // points to.
                        foreach (JToken seriesFromJson in seriesList) {
                            Study studyFromJson = new Study();
                            studyFromJson.StudyInstanceUid = (string)seriesFromJson["Study"]["StudyInstanceUid"];
                            Series series = new Series();
                            series.Study = studyFromJson;
                            series.Modality = (string)seriesFromJson["Modality"];
                            series.SeriesInstanceUid = (string)seriesFromJson["SeriesInstanceUid"];
                            series.SeriesNumber = (string)seriesFromJson["SeriesNumber"];
                            series.SeriesDescription = (string)seriesFromJson["SeriesDescription"];
                            series.NumberOfSeriesRelatedInstances = (int)seriesFromJson["NumberOfSeriesRelatedInstances"];
                            seriesCollection.Add(series);
                        }
                        // A code with no series has nothing to open.
                        if (seriesCollection.Count == 0) {
                            RefuseCode();
                            return;
                        }
                        // The combined study takes the UID of the first series. If series from two
                        // studies are returned, the first one's UID is used for the whole
                        // collection.
                        study.StudyInstanceUid = seriesCollection[0].Study.StudyInstanceUid;
                        study.SeriesCollection = seriesCollection;
                        // The shared study and access code are set before the activity is started,
                        // so SeriesActivity can find them once it opens.
                        LanveBex.Library.Droid.Program.CurrentStudy = study;
                        Library.Droid.Program.CurrentAccessCode = quickAccessCode;

                        // Closes the dialog and starts SeriesActivity on the UI thread, using the
                        // fragment's current view context.
                        Activity.RunOnUiThread(() => {
                            if (pd != null) {
                                pd.Dismiss();
                            }

                            View.Context.StartActivity(typeof(SeriesActivity));
                        });
                        return;
                    } else {
                        // For any other status the dialog is closed first, then the body is read
                        // as an ErrorResponse. Its Message is shown if it is not empty, and the
                        // generic text otherwise. If the body cannot be parsed, the catch below
                        // shows the generic text.
                        try {
                            Activity.RunOnUiThread(() => {
                                if (pd != null) {
                                    pd.Dismiss();
                                }
                            });
                            ErrorResponse error = JsonConvert.DeserializeObject<ErrorResponse>(response.Content);
                            Activity.RunOnUiThread(() => {
                                if (!string.IsNullOrEmpty(error.Message)) {
                                    AndroidHUD.AndHUD.Shared.ShowError(_view.Context, error.Message,
                                                                       AndroidHUD.MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds),
                                                                       () => {
                                        AndroidHUD.AndHUD.Shared.Dismiss(_view.Context);
                                    },
                                                                       () => {
                                        AndroidHUD.AndHUD.Shared.Dismiss(_view.Context);
                                    });
                                } else {
                                    AndroidHUD.AndHUD.Shared.ShowError(_view.Context, "Unable to validate quick share code.",
                                                                       AndroidHUD.MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds),
                                                                       () => {
                                        AndroidHUD.AndHUD.Shared.Dismiss(_view.Context);
                                    },
                                                                       () => {
                                        AndroidHUD.AndHUD.Shared.Dismiss(_view.Context);
                                    });
                                }
                            });
                        } catch (Exception) {
                            Activity.RunOnUiThread(() => {
                                AndroidHUD.AndHUD.Shared.ShowError(_view.Context, "Unable to validate quick share code.",
                                                                   AndroidHUD.MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds),
                                                                   () => {
                                    AndroidHUD.AndHUD.Shared.Dismiss(_view.Context);
                                },
                                                                   () => {
                                    AndroidHUD.AndHUD.Shared.Dismiss(_view.Context);
                                });
                            });
                        }
                    }
                    return;
                } else {
                    // A blank body ends here whatever its status code, so an empty 200 is also
                    // refused.
                    RefuseCode();
                }
            });
        }

        /// <summary>
        /// Closes the progress dialog and shows the generic quick share error, from any thread.
        /// </summary>
        private void RefuseCode()
        {
            // Marshals to the UI thread, so it can be called straight from the request callback.
            Activity.RunOnUiThread(() => {
                if (pd != null) {
                    pd.Dismiss();
                }
                AndroidHUD.AndHUD.Shared.ShowError(_view.Context, "Unable to validate quick share code.", AndroidHUD.MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), () => {
                    AndroidHUD.AndHUD.Shared.Dismiss(_view.Context);
                }, () => {
                    AndroidHUD.AndHUD.Shared.Dismiss(_view.Context);
                });
            });
        }
    }
}
