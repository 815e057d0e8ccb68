/*
 * Shows the studies in the current film bag and lets the user open, share or read the results for
 * each one. OnCreate sets up the list and its click handler, and OnResume clears the selected
 * study, series and access code before GetList fetches the bag on a background task. GetList may
 * put a promotion row in front of the studies and then swaps the adapter's items on the UI thread.
 * Picking a row stores the study in shared Library.Droid.Program state and offers actions that
 * start other activities. The menu adds a subscribe action and a manual refresh that calls GetList
 * again.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Support.V4.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Widget;
using Android.Views;
using AndroidHUD;
using Java.Lang;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using LanveBex.Droid.Adapters;
using LanveBex.Droid.Fragments;
using LanveBex.Library;
using LanveBex.Library.Droid.Model;
using LanveBex.Library.Model;
using Study = LanveBex.Library.Droid.Model.Study;
using Android.Gms.Analytics;
using DroidProgram = LanveBex.Library.Droid.Program;

namespace LanveBex.Droid
{
    /// <summary>
    /// The label is empty here because OnCreate sets Title to the film bag's name.
    /// </summary>
    [Activity(Label = "", ConfigurationChanges = ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
    public class FilmBagActivity : Activity
    {
        /// <summary>
        /// Created once in OnCreate and reused by every GetList call, which only replaces its
        /// items.
        /// </summary>
        private FilmBagListAdapter listAdapter;
        private ProgressDialog pd;
        /// <summary>
        /// Holds only the studies from the server, without the promotion row, so the no-scan check
        /// can count them separately from the rows shown.
        /// </summary>
        private List<Study> studies;
        /// <summary>
        /// Kept so the Add item created in OnCreateOptionsMenu can be referred to later.
        /// </summary>
        private IMenuItem menuItem;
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
            // This instance is stored in the shared Program field on every creation.
            Program.FilmBagActivity = this;

            try
            {      
                SetContentView(Resource.Layout.FilmbagLayout);

                // Without a client id the screen asks to finish, because every list request sends
                // that id.
                if (string.IsNullOrEmpty(LanveBex.Library.Droid.Program.AuthClientId))
                {
                    Finish();
                }

                ActionBar.SetDisplayHomeAsUpEnabled(true);

                GlobalApplication application = (GlobalApplication)Application;
                tracker = application.DefaultTracker;

                try
                {
                    tracker.SetScreenName("Film Bag");
                    tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
                }
                catch (System.Exception) { }

                ColorDrawable d = new ColorDrawable(this.Resources.GetColor(Android.Resource.Color.Transparent));
                d.Bounds = new Rect(0, 0, 0, 0);
                ActionBar.SetIcon(d);

                // DroidProgram.CurrentFilmBag must be set before this screen opens, since its Name
                // and GUID are used here and in GetList.
                Title = DroidProgram.CurrentFilmBag.Name;

                listAdapter = new FilmBagListAdapter(this);

                ListView list = FindViewById<ListView>(Resource.Id.listView);

                // One empty header view and one empty footer view are added only if the list has
                // none, so repeated set-up never stacks them.
                if (list.HeaderViewsCount < 1)
                {
                    list.AddHeaderView(new View(this));
                }

                if (list.FooterViewsCount < 1)
                {
                    list.AddFooterView(new View(this));
                }

                // The list is filled later by GetList, so a tap is only handled once items are
                // present.
                list.ItemClick += HandleItemClick;
            }
            catch (System.Exception)
            {
                AndHUD.Shared.ShowError(this, "Unable to load Film Bag. Please try again.", MaskType.Clear, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => { AndHUD.Shared.Dismiss(this); }, () => { AndHUD.Shared.Dismiss(this); });
                Finish();
            }
        }

        private void HandleItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // Because of the header view, list position 1 is adapter item 0, which is why one
                // is taken away.
                Study study = listAdapter.GetItemAtPosition(e.Position-1);

                // The promotion row is a Study with only PromotionDetails set, so tapping it opens
                // the promotions screen instead of the action menu.
                if (!string.IsNullOrEmpty(study.PromotionDetails))
                {
                    StartActivity(typeof(PromotionsBrowserActivity));
                }
                else
                {
                    // The previous selection is cleared before the tapped study becomes current,
                    // so later screens only see values for this study.
                    DroidProgram.ClearCurrentDetails();
                    DroidProgram.CurrentStudy = study;

                    AlertDialog.Builder builder = new AlertDialog.Builder(this);
                    builder.SetTitle("What would you like to do?");

                    string[] choices = new string[] { };

                    // With a report the choices are View Images, Quick Share, View Results and
                    // Cancel; without one, Cancel moves to index 2.
                    if (study.ReportId.HasValue)
                    {
                        choices = new string[] { "View Images", "Quick Share", "View Results", "Cancel" };
                    }
                    else
                    {
                        choices = new string[] { "View Images", "Quick Share", "Cancel" };
                    }

                    builder.SetItems(choices, (s, dce) =>
                    {
                        // The handler works by index, so with no ReportId, index 2 is Cancel and
                        // the ReportId check in case 2 makes that tap do nothing.
                        switch (dce.Which)
                        {
                            case 0:
                                //view images
                                if (study.Locked)
                                {
                                    var lockedDialog = new AlertDialog.Builder(this);
                                    lockedDialog.SetTitle("Locked");
                                    lockedDialog.SetMessage(study.LockedReason);
                                    lockedDialog.SetNegativeButton("OK", (object sender2, DialogClickEventArgs arg) =>
                                        {
                                            return;
                                        });

                                    lockedDialog.Show();
                                }
                                else
                                {
                                    // A remote study has no images to show yet, so the user is
                                    // told to refresh instead of being sent to SeriesActivity.
                                    if (study.IsRemote)
                                    {
                                        var dialog = new AlertDialog.Builder(this);
                                        dialog.SetTitle("");
                                        dialog.SetMessage("The images for this X-ray or scan are currently not yet available. Please refresh the list and try again.");
                                        dialog.SetNegativeButton("OK", (object sender2, DialogClickEventArgs arg) =>
                                            {
                                                return;
                                            });

                                        dialog.Show();
                                    }
                                    else
                                    {
                                        StartActivity(typeof(SeriesActivity));
                                    }
                                }
                                break;
                            case 1:
                                //quick share
                                if (study.Locked)
                                {
                                    var lockedDialog = new AlertDialog.Builder(this);
                                    lockedDialog.SetTitle("Locked");
                                    lockedDialog.SetMessage(study.LockedReason);
                                    lockedDialog.SetNegativeButton("OK", (object sender2, DialogClickEventArgs arg) =>
                                        {
                                            return;
                                        });

                                    lockedDialog.Show();
                                }
                                else
                                {
                                    // Quick share is blocked for locked studies, in the same way
                                    // as viewing images.
                                    StartActivity(typeof(QuickShareActivity));
                                }
                                break;
                            case 2:
                                //view results
                                if (study.ReportId.HasValue)
                                {
                                    StartActivity(typeof(ReportActivity));
                                }
                                break;
                            default:
                                break;
                        }
                    });

                    AlertDialog simpleMessage = builder.Create();
                    simpleMessage.Show();
                }
            }
            catch (System.Exception)
            {
                // Any exception while building or showing the choice dialog is reported as a
                // failure to open the scan.
                AndHUD.Shared.ShowError(this, "Unable to open scan. Please try again.", MaskType.Clear, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => { AndHUD.Shared.Dismiss(this); }, () => { AndHUD.Shared.Dismiss(this); });

                return;
            }
        }

        /// <summary>
        /// Fetches the film bag on a background task and posts every view change back to the UI
        /// thread, with the progress dialog closed in the finally block.
        /// </summary>
        public void GetList()
        {
            pd = ProgressDialog.Show(this, "", "Getting scans", true, true);

            // The synchronous client.Execute call runs inside this task, which keeps the network
            // wait off the UI thread.
            Task.Factory.StartNew(
                () =>
                {
                    try
                    {
                        var client = new RestClient(LanveBex.Library.Program.APIServer);
                        client.UserAgent = LanveBex.Library.Droid.Program.UserAgent(this);
                        // The bag GUID and client id go in the URL, and the OAuth2 access token
                        // goes in the X-Access-Token header.
                        var request = new RestRequest(string.Format("api/studies/filmbag/{0}?client_id={1}", DroidProgram.CurrentFilmBag.GUID.ToString(), DroidProgram.AuthClientId), Method.GET);
                        request.AddHeader("X-Access-Token", LanveBex.Library.Program.OAuth2.AccessToken);
                        var response = client.Execute(request);

                                if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.NoContent)
                                {
                                    if (!string.IsNullOrWhiteSpace(response.Content))
                                    {
                                        JObject json = null;
                                        try
                                        {
                                            // A body that is not a JSON object, such as the array
                                            // the study list uses, makes Parse throw and leaves
                                            // json null.
                                            json = JObject.Parse(response.Content);
                                        }
                                        catch (System.Exception)
                                        {
                                        }

                                        // A null json is read as a study list, while a JSON object
                                        // with ExceptionMessage is treated as a server error.
                                        if (json == null || (json != null && json["ExceptionMessage"] == null))
                                        {
                                            // Promotions are looked up on the same background
                                            // task, before the list is shown.
                                            Library.Model.Promotion promo = DroidProgram.GetPromotions(this, DroidProgram.CurrentFilmBag.GUID);

                                            studies = new List<Study>();
                                            studies = JsonConvert.DeserializeObject<List<Study>>(response.Content);
                                            List<Study> items;

                                            if (promo != null)
                                            {
                                                List<Study> newStudies = new List<Study>();
                                                // TimeSpan.Days drops partial days, so an offer
                                                // ending in 1 day 23 hours shows 1 and "day"; 0 also
                                                // gets "day", and only 2 or more get "days".
                                                int days =  (promo.OfferEndsForExamination.Value.ToLocalTime() - DateTime.Now.ToLocalTime()).Days;
                                                Study newStudy = new Study()
                                                {
                                                    PromotionDetails = string.Format("Tap here for long term access to your X-rays and scans on My Film Bag. This special offer expires in '{0}' {1}.", days, days > 1 ? "days" : "day")
                                                };
                                                newStudies.Add(newStudy);
                                                // The promotion row is inserted first, ahead of all
                                                // the studies, which is why it becomes the first
                                                // adapter item.
                                                newStudies.AddRange(studies);
                                                items = newStudies;
                                            }
                                            else
                                            {
                                                items = studies;
                                            }

                                            RunOnUiThread(() =>
                                                {
                                                    ListView list = FindViewById<ListView>(Resource.Id.listView);

                                                    // These checks repeat the OnCreate ones, so a
                                                    // refresh never adds a second header or footer.
                                                    if (list.HeaderViewsCount < 1)
                                                    {
                                                        list.AddHeaderView(new View(this));
                                                    }

                                                    if (list.FooterViewsCount < 1)
                                                    {
                                                        list.AddFooterView(new View(this));
                                                    }

                                                    // The items are replaced on the UI thread, as
                                                    // the adapter is attached.
                                                    listAdapter.items = items;
                                                    list.Adapter = listAdapter;
                                                });

                                            // The promotion row alone does not count as a scan;
                                            // for example, a promotion with zero studies still
                                            // shows the promo row but also shows "No scan(s)
                                            // found."
                                            if ((promo == null && studies.Count < 1) || (promo != null && (studies.Count < 1 && items.Count < 2)))
                                            {
                                                RunOnUiThread(() =>
                                                    {
                                                        AndHUD.Shared.ShowError(this, "No scan(s) found.", MaskType.Clear, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => { AndHUD.Shared.Dismiss(this); }, () => { AndHUD.Shared.Dismiss(this); });
                                                    });
                                            }
                                        }
                                        else
                                        {
                                            // A JSON object carrying ExceptionMessage gets the
                                            // same message as a failed connection.
                                            RunOnUiThread(() =>
                                                {
                                                    AndHUD.Shared.ShowError(this, "Unable to retrieve film bag from server.\r\nPlease check connection and try again.", MaskType.Clear, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => { AndHUD.Shared.Dismiss(this); }, () => { AndHUD.Shared.Dismiss(this); });
                                                });
                                        }
                                    }
                                    else
                                    {
                                        // A successful status with an empty body is treated as a
                                        // failed retrieval.
                                        RunOnUiThread(() =>
                                            {
                                                AndHUD.Shared.ShowError(this, "Unable to retrieve film bag from server.\r\nPlease check connection and try again.", MaskType.Clear, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => { AndHUD.Shared.Dismiss(this); }, () => { AndHUD.Shared.Dismiss(this); });
                                            });
                                    }
                                }
                                else
                                {
                                    RunOnUiThread(() =>
                                        {
                                            AndHUD.Shared.ShowError(this, "Unable to retrieve film bag from server.\r\nPlease check connection and try again.", MaskType.Clear, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => { AndHUD.Shared.Dismiss(this); }, () => { AndHUD.Shared.Dismiss(this); });
                                        });
                                }
                    }
                    catch (System.Exception)
                    {
                        // Any exception on the task, including from parsing or from the promotion
                        // lookup, ends in the same connection message.
                        RunOnUiThread(() => AndHUD.Shared.ShowError(this, "Unable to retrieve film bag from server.\r\nPlease check connection and try again.", MaskType.Clear, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => { AndHUD.Shared.Dismiss(this); }, () => { AndHUD.Shared.Dismiss(this); }));
                    }
                    finally
                    {
                        // The dialog is closed in every case, and a failed Dismiss is swallowed,
                        // for example when the dialog is no longer attached.
                        RunOnUiThread(() =>
                            {
                                if (pd != null)
                                {
                                    try
                                    {
                                        pd.Dismiss();
                                    }
                                    catch (System.Exception) { }
                                }
                            });
                    }
                });
        }

        /// <summary>
        /// This runs on first display and on every return to the screen, so each return clears the
        /// selection and reloads the bag.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            DroidProgram.CurrentStudy = null;
            DroidProgram.CurrentSeries = null;
            DroidProgram.CurrentAccessCode = null;

            GetList();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Item ids 0 for Add and 1 for Refresh are the values OnOptionsItemSelected switches
            // on.
            menuItem = menu.Add(0, 0, 0, "Add");
            menuItem.SetIcon(Resource.Drawable.ic_action_plus_thin);
            menuItem.SetShowAsAction(ShowAsAction.Always);

            menu.Add(0, 1, 1, "Refresh");

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case 0:
                    // Add opens the subscribe screen.
                    StartActivity(typeof(SubscribeActivity));
                    break;
                // The action bar up arrow closes this screen.
                case Android.Resource.Id.Home:
                    Finish();
                    break;
                case 1:
                    GetList();
                    break;
            }

            return true;
        }
    }
}
