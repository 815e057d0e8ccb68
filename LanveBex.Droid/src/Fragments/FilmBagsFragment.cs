/*
 * Shows the signed-in user's film bags in a list, with an optional promotion row at the top, and
 * opens a bag or the promotion screen on tap. When its view is created, the fragment registers a
 * screen-state receiver, hooks the list click and starts a background push-token update. Every
 * OnStart and the Refresh menu item run GetList, which fetches the bag counts, caches organisation
 * logos in Program.OrganisationLogos and binds a fresh adapter on the UI thread. The list carries
 * a header view, so tapped positions are offset by one against the adapter's items. Taps pass the
 * chosen bag to FilmBagActivity through the shared Program.CurrentFilmBag.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Android.App;
using Android.Views;
using Android.OS;
using Android.Widget;
using Android.Support.V4.App;
using LanveBex.Library.Droid;
using System.Net.Http;
using System.Linq.Expressions;
using LanveBex.Library.Droid.Model;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using RestSharp;
using Android.Content;
using LanveBex.Library.Model;
using FilmBag = LanveBex.Library.Droid.Model.FilmBag;
using AndroidHUD;
using PhoneNumbers;
using LanveBex.Droid.Helpers;
using Android.Graphics;

namespace LanveBex.Droid.Fragments
{
    public class FilmBagsFragment : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Progress dialog shown by GetList and dismissed when it binds the list; each call
        /// replaces the reference.
        /// </summary>
        ProgressDialog pd = null;

        /// <summary>
        /// Rebuilt on each GetList call, and read by HandleItemClick to map a tapped row back to
        /// its bag.
        /// </summary>
        Adapters.FilmBagsListAdapter listAdapter;

        ScreenReceiver _screenReceiver;

        bool loadPin;

        View _view;

        public static bool BackButtonPressed;

        public static bool PassedFromPin;

        List<string> events = new List<string>();

        public FilmBagsFragment()
        {
            // The fragment instance is kept across configuration changes, so its fields survive
            // while the view is recreated.
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.FilmBags, null);

            _view = v;
            HasOptionsMenu = true;

            var filter = new IntentFilter();
            filter.AddAction(Intent.ActionScreenOff);
            filter.AddAction(Intent.ActionScreenOn);
            filter.AddAction(Intent.ActionUserPresent);
            _screenReceiver = new ScreenReceiver();
            // The receiver is registered on every view creation and unregistered when the view
            // is destroyed.
            v.Context.RegisterReceiver(_screenReceiver, filter);

            // The handler is attached to each newly inflated list, so it follows view recreation.
            _view.FindViewById<ListView>(Resource.Id.filmbagslistview).ItemClick += HandleItemClick;

            // The token update runs off the UI thread, so view creation does not wait on the
            // network.
            UpdateToken();

            return v;
        }

        public override void OnDestroyView()
        {
            _view.Context.UnregisterReceiver(_screenReceiver);
            base.OnDestroyView();
        }

        void UpdateToken()
        {
            try
            {
                // Nothing is sent when there is no current device token.
                if (!string.IsNullOrWhiteSpace(LanveBex.Library.Program.DeviceToken))
                {
                    Task.Factory.StartNew(() =>
                    {
                        // A stored old token that differs from the current one is deleted on the
                        // server first. When the two tokens are equal, only the create request
                        // below is sent.
                        if (!string.IsNullOrWhiteSpace(LanveBex.Library.Program.OldDeviceToken))
                        {
                            if (!LanveBex.Library.Program.OldDeviceToken.Equals(LanveBex.Library.Program.DeviceToken))
                            {
                                try
                                {
                                    var destroyClient = new RestClient(Program.DeviceApiServer);
                                    destroyClient.UserAgent = LanveBex.Library.Droid.Program.UserAgent(Context);
                                    var destroyRequest = new RestRequest(string.Format("api/tokens?client_id={0}", LanveBex.Library.Droid.Program.AuthClientId), Method.DELETE);

                                    destroyRequest.RequestFormat = DataFormat.Json;
                                    destroyRequest.AddHeader("User-Agent", LanveBex.Library.Droid.Program.UserAgent(Context));
                                    destroyRequest.AddHeader("Accept", "application/json");
                                    destroyRequest.AddHeader("Content-Type", "application/json");
                                    // Requests authenticate with the OAuth2 access token in the
                                    // X-Access-Token header rather than an Authorization header.
                                    destroyRequest.AddHeader("X-Access-Token", Program.OAuth2.AccessToken);
                                    destroyRequest.AddBody(new
                                    {
                                        Platform = "Google",
                                        Token = LanveBex.Library.Program.OldDeviceToken
                                    });

                                    // Any failure of the delete is swallowed, so the create
                                    // request below is still attempted.
                                    destroyClient.Execute(destroyRequest);
                                }
                                catch (Exception) { }
                            }
                        }


                        // The current token is posted on every view creation, whether or not it
                        // changed.
                        try
                        {
                            var createClient = new RestClient(Program.DeviceApiServer);
                            createClient.UserAgent = LanveBex.Library.Droid.Program.UserAgent(Context);
                            var createRequest = new RestRequest(string.Format("api/tokens?client_id={0}", LanveBex.Library.Droid.Program.AuthClientId), Method.POST);

                            createRequest.RequestFormat = DataFormat.Json;
                            createRequest.AddHeader("User-Agent", LanveBex.Library.Droid.Program.UserAgent(Context));
                            createRequest.AddHeader("Accept", "application/json");
                            createRequest.AddHeader("Content-Type", "application/json");
                            createRequest.AddHeader("X-Access-Token", LanveBex.Library.Program.OAuth2.AccessToken);
                            createRequest.AddBody(new
                            {
                                Platform = "Google",
                                Token = LanveBex.Library.Program.DeviceToken
                            });

                            createClient.Execute(createRequest);
                        }
                        catch (Exception)
                        {
                        }
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds the whole list from the server on each call (start and Refresh). Unless the user
        /// has left the screen, it ends by binding the adapter, even after an error, so the list
        /// shows whatever was gathered before the failure.
        /// </summary>
        async void GetList()
        {
            pd = ProgressDialog.Show(_view.Context, "", "Getting Film Bags", true, true);
            LanveBex.Library.Droid.Model.FilmBagsCollection filmBags = new LanveBex.Library.Droid.Model.FilmBagsCollection();
            LanveBex.Library.Model.Promotion promotion = null;
            try
            {
                listAdapter = new LanveBex.Droid.Adapters.FilmBagsListAdapter(Activity);

                promotion = LanveBex.Library.Droid.Program.GetPromotions(_view.Context, null);

				// The shared service's headers and parameters are replaced with new dictionaries
				// before adding this call's values, so entries from earlier calls are not sent
				// again.
				LanveBex.Library.Droid.Program.ApiService(Activity).Headers = new Dictionary<string, string>();
				LanveBex.Library.Droid.Program.ApiService(Activity).Parameters = new Dictionary<string, object>();
                LanveBex.Library.Droid.Program.ApiService(Activity).Headers.Add("X-Access-Token", Program.OAuth2.AccessToken);
                LanveBex.Library.Droid.Program.ApiService(Activity).Parameters.Add("client_id", LanveBex.Library.Droid.Program.AuthClientId);

                // The response body is expected to be a JSON array with one object per film bag.
                var response = await LanveBex.Library.Droid.Program.ApiService(Activity).ExecuteAsync<List<FilmBagCountResponse>>("api/studies/examinations/count", Method.GET);

                // On a 403 the session is checked, refreshing an expired token. If the session
                // cannot be restored, it is cleared and the user is signed out. The finally block
                // still runs and binds whatever rows exist.
                if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    // When validation succeeds, the method goes on with the original 403 response.
                    if (!await ValidateSession.Validate(_view.Context))
                    {
                        Program.ClearSession(_view.Context);
                        AndHUD.Shared.ShowError(_view.Context, "Your session has expired. Please try again.", MaskType.Black, TimeSpan.FromSeconds(Program.ShowErrorSeconds), () =>
                        {
                            AndHUD.Shared.Dismiss(_view.Context);
                        }, () =>
                        {
                            AndHUD.Shared.Dismiss(_view.Context);
                        });

                        if(Program.HomeActivity != null)
                            Program.HomeActivity.SignOut();

                        return;
                    }


                }
    
				try {
					if(promotion != null) {
						LanveBex.Library.Droid.Model.FilmBag fb = new LanveBex.Library.Droid.Model.FilmBag();
						// TimeSpan.Days truncates toward zero. An offer ending in 1 day 20 hours
						// gives 1 and the text "day". An offer ending in 3 days 5 hours gives "3
						// days".
						var days = (promotion.OfferEndsForExamination.Value.ToLocalTime() - System.DateTime.Now.ToLocalTime()).Days;
						fb.PromotionDetails = "Tap here for long term access to your X-rays and scans on My Film Bag. This special offer expires in '" + days + "' " + (days > 1 ? "days" : "day" ) + ".";
						// The offer row goes in first, so it is shown above every film bag.
						filmBags.Add(fb);
					}
				}catch(Exception) {
					// No offer row was added, so the count below takes none.
					promotion = null;
				}
                
                if (!string.IsNullOrWhiteSpace(response.Content))
                {
                    // A body that is not a JSON array makes this cast throw, and the outer catch
                    // then ends the method with no bag rows.
                    Newtonsoft.Json.Linq.JArray fbcArray = (Newtonsoft.Json.Linq.JArray)JsonConvert.DeserializeObject(response.Content);
                    Newtonsoft.Json.Linq.JObject fbcObject = null;

                    try
                    {
                        // An array body makes JObject.Parse throw, which leaves fbcObject null, so
                        // the rows are read.
                        fbcObject = Newtonsoft.Json.Linq.JObject.Parse(response.Content);
                    }
                    catch (Exception) { }

                    if (fbcObject == null || (fbcObject != null && fbcObject["ExceptionMessage"] == null))
                    {
                        foreach (JToken i in fbcArray)
                        {
                            // Each array element must carry these fields. A missing one throws,
                            // and the outer catch abandons the remaining elements while keeping
                            // rows already added.
                            Library.Model.Organisation organisation = new LanveBex.Library.Model.Organisation()
                            {
                                GUID = new Guid(i["OrganisationGUID"].ToString()),
                                Name = i["Name"].ToString(),
                                Code = i["Code"].ToString(),
                                Description = i["Description"].ToString(),
                                Website = i["Website"].ToString()
                            };

                            Library.Model.OrganisationLogo ol = new LanveBex.Library.Model.OrganisationLogo()
                            {
                                Small = (string)i["SmallLogo"],
                                Medium = (string)i["MediumLogo"],
                                Large = (string)i["LargeLogo"]
                            };

                            organisation.OrganisationLogo = ol;

                            // Logos are cached by organisation GUID for the app's lifetime, so
                            // each logo is downloaded at most once per process, without blocking
                            // the UI thread.
                            if (!Program.OrganisationLogos.ContainsKey(organisation.GUID))
                            {
                                // Download the logo and add it to a dictionary
                                try
                                {
                                    using (WebClient c = new WebClient())
                                    {
                                        // Only the large logo URL is fetched. Downloads are
                                        // awaited one at a time, so the list waits for every
                                        // uncached logo.
                                        var bytes = await c.DownloadDataTaskAsync(organisation.OrganisationLogo.Large);
                                        if (bytes != null)
                                        {
                                            // The image is decoded with a 64 by 64 target size to
                                            // limit memory use. A failed download is not cached,
                                            // so the next GetList tries it again.
                                            Bitmap bm = Program.DecodeSampledBitmapFromByteArray(bytes, 0, bytes.Length, 64, 64);
                                            Program.OrganisationLogos.Add(organisation.GUID, bm);
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                            FilmBag fb = new FilmBag()
                            {
                                GUID = new Guid(i["FilmBagGUID"].ToString()),
                                Name = i["FilmBagName"].ToString(),
                                Organisation = organisation,
                                TotalExaminations = (int)i["TotalExaminations"]
                            };

                            filmBags.Add(fb);
                        }
                    }

                }

            }
            catch (Exception)
            {
            }
            finally
            {
                // A fragment that the user has left before the answer came has no Activity.
                if (Activity != null) Activity.RunOnUiThread(() =>
                {
                    if (pd != null)
                        pd.Dismiss();

                    // The offer row counts toward filmBags, so with a promotion only a count under
                    // two means no real bags. The error is shown, but the empty or offer-only list
                    // is still bound below.
                    if((promotion == null && filmBags.Count < 1) || (promotion != null && filmBags.Count < 2)) {
                        AndHUD.Shared.ShowError(_view.Context, "No film bag(s) found.", MaskType.Black, TimeSpan.FromSeconds(Program.ShowErrorSeconds), () =>
                        {
                            AndHUD.Shared.Dismiss(_view.Context);
                        }, () =>
                        {
                            AndHUD.Shared.Dismiss(_view.Context);
                        });
                    }

                    // The freshly built collection replaces the adapter's items, so a Refresh
                    // drops the previous rows.
                    listAdapter.items = filmBags;
                    var lv = _view.FindViewById<ListView>(Resource.Id.filmbagslistview);
                    // The empty header and footer views are added once per ListView. The header
                    // shifts every adapter position up by one in click events.
                    if (lv.HeaderViewsCount < 1)
                        lv.AddHeaderView(new View(_view.Context));
                    if (lv.FooterViewsCount < 1)
                        lv.AddFooterView(new View(_view.Context));
                    lv.Adapter = listAdapter;
                });
            }
        }

        private void HandleItemClick (object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // Subtracting one undoes the header view's offset, so row 1 maps to adapter item
                // 0.
                LanveBex.Library.Droid.Model.FilmBag fb = this.listAdapter.GetItemAtPosition(e.Position - 1);
                // Only the offer row built in GetList has PromotionDetails set.
                if (!string.IsNullOrEmpty(fb.PromotionDetails))
                {
                    View.Context.StartActivity(typeof(PromotionsBrowserActivity));
                } else {
                    // The bag is handed over through shared static state, so it must be set before
                    // the activity starts.
                    Program.CurrentFilmBag = fb;
                    View.Context.StartActivity(typeof(FilmBagActivity));
                }

            }
            catch (Exception)
            {
                AndHUD.Shared.ShowError(_view.Context, "Unable to open film bag. Please try again.", MaskType.Black, TimeSpan.FromSeconds(Program.ShowErrorSeconds), () =>
                {
                    AndHUD.Shared.Dismiss(_view.Context);
                }, () =>
                {
                    AndHUD.Shared.Dismiss(_view.Context);
                });
            }
        }

        public override void OnStart()
        {
            base.OnStart();

            // The list is rebuilt each time the fragment starts, including when the user returns
            // from a film bag screen.
            GetList();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // The item IDs 0, 1 and 2 given here must match the cases in OnOptionsItemSelected.
            IMenuItem add = menu.Add(0,0,0, "Add");
            add.SetIcon(Resource.Drawable.ic_menu_addbtn);
            add.SetShowAsAction(ShowAsAction.Always);

            menu.Add(0,1,1, "Refresh");
            menu.Add(0,2,2, "Sign Out");

            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case 0:
                    Activity.StartActivity(typeof(SubscribeActivity));
                    break;
                case 1:
                    GetList();
                    break;
                case 2:
                    // Without a home activity there is nothing to sign out through, so no dialog
                    // is shown.
                    if (Program.HomeActivity != null)
                    {
                        AlertDialog.Builder alert = new AlertDialog.Builder(_view.Context);
                        alert.SetTitle("Action Required");
                        alert.SetMessage("Are you sure you want to sign out?");
                        alert.SetPositiveButton("Yes", (senderAlert, args) =>
                        {
                            Program.HomeActivity.SignOut();
                        });
                        alert.SetNegativeButton("No", (senderAlert, args) =>
                        {
                        });

                        alert.Show();
                    }
                    break;
            }
            // Every selection is reported as handled, including unknown IDs.
            return true;
        }
    }
}
