/*
 * Shows one series image by image. On a worker thread it asks the server for the series' SOPs,
 * turns every frame of each SOP into one entry of _sops with its own frame address, then downloads
 * the entries in list order. The previous and next buttons go through MoveTo, which changes
 * _current, starts a forced download of an entry not yet fetched and redraws through
 * CompletedLoading; CompletedLoading draws only the entry at _current. _sops and _current are used
 * from both the worker thread and the UI thread, and leaving the screen marks every entry as
 * cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Gms.Analytics;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidHUD;
using LanveBex.Droid.Model;
using LanveBex.Library.Model;
using Newtonsoft.Json;
using RestSharp;

namespace LanveBex.Droid
{
    /// <summary>
    /// Shows the current series one image at a time. Every frame of every SOP is one image; they
    /// download in order off the UI thread, and the one asked for first when the user moves to it.
    /// </summary>
    [Activity(Label = "Images", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation)]
    public class ImageActivity : Activity
    {
        /// <summary>
        /// One entry per frame, not per SOP, so a SOP of 3 frames takes 3 places; an entry's index
        /// is its position in this list.
        /// </summary>
        private readonly List<Sop> _sops = new List<Sop>();
        /// <summary>
        /// Index into _sops of the entry on screen; it starts at 0, so the first frame of the first
        /// SOP is shown first.
        /// </summary>
        private int _current;
        private Tracker tracker;

        protected override void OnStop()
        {
            base.OnStop();
            Program.SetNullTracker(tracker);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.Image);
            ActionBar.SetDisplayHomeAsUpEnabled(true);

            tracker = ((GlobalApplication)Application).DefaultTracker;
            // Analytics failures are swallowed, so they never keep the screen from opening.
            try
            {
                tracker.SetScreenName("Images");
                tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
            }
            catch (Exception)
            {
            }

            var series = Library.Droid.Program.CurrentSeries;
            // Without a chosen series the screen closes at once; the return keeps the buttons and
            // the load from being set up.
            if (series == null)
            {
                Finish();
                return;
            }
            Title = series.SeriesDescription;

            FindViewById<Button>(Resource.Id.previousButton).Click += (sender, e) => MoveTo(_current - 1);
            FindViewById<Button>(Resource.Id.nextButton).Click += (sender, e) => MoveTo(_current + 1);

            // The load runs off the UI thread. A null access code is sent as an empty string, so
            // the addresses always carry an accessCode parameter.
            Task.Factory.StartNew(() => LoadImages(series, Library.Droid.Program.CurrentAccessCode ?? string.Empty));
        }

        private void LoadImages(Library.Droid.Model.Series series, string accessCode)
        {
            try
            {
                var client = new RestClient(Library.Program.APIServer);
                client.UserAgent = Library.Droid.Program.UserAgent(this);
                var request = new RestRequest(string.Format("api/studies/{0}/series/{1}/sops", series.Study.StudyInstanceUid, series.SeriesInstanceUid), Method.GET);
                request.AddParameter("client_id", Library.Droid.Program.AuthClientId);
                request.AddParameter("accessCode", accessCode);
                // The token header is only added when signed in; otherwise the access code alone
                // has to grant access.
                if (Library.Program.OAuth2 != null)
                {
                    request.AddHeader("X-Access-Token", Library.Program.OAuth2.AccessToken);
                }
                var response = client.Execute(request);
                // Any status but 200 becomes an exception, so the catch below reports it like a
                // network or parse failure.
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    throw new Exception(response.StatusCode.ToString());
                }

                var token = Library.Program.OAuth2 == null ? string.Empty : Library.Program.OAuth2.AccessToken;
                foreach (var sopResponse in JsonConvert.DeserializeObject<List<SopResponse>>(response.Content))
                {
                    // Math.Max makes a SOP with 0 frames still give one entry (frame 1); Frames =
                    // 3 gives frames 1, 2 and 3.
                    for (int frame = 1; frame <= Math.Max(1, sopResponse.Frames); frame++)
                    {
                        var url = string.Format("{0}/api/studies/{1}/series/{2}/sops/{3}/frames/{4}?client_id={5}&token={6}&accessCode={7}",
                            Library.Program.APIServer, series.Study.StudyInstanceUid, series.SeriesInstanceUid, sopResponse.SopInstanceUid, frame,
                            Library.Droid.Program.AuthClientId, token, accessCode);
                        int instanceNumber;
                        // An instance number that does not parse leaves 0, since TryParse sets the
                        // out value to 0 on failure.
                        int.TryParse(sopResponse.InstanceNumber, out instanceNumber);
                        // _sops.Count is read before the Add, so the index given to each entry
                        // equals its position in the list.
                        _sops.Add(new Sop(url, _sops.Count, frame, this)
                        {
                            GUID = sopResponse.GUID,
                            SopInstanceUid = sopResponse.SopInstanceUid,
                            InstanceNumber = instanceNumber,
                            Frames = sopResponse.Frames,
                            QueuedForDownloading = true
                        });
                    }
                }

                // The list is complete before this, so the first screen shows "Loading image 1 of
                // N" with the right N.
                RunOnUiThread(() => CompletedLoading(_current, false));
                // Downloads run one after another on this worker thread, in list order; an entry
                // the user jumps to is fetched separately by MoveTo.
                foreach (var sop in _sops.ToList())
                {
                    sop.DownloadImage();
                }
            }
            catch (Exception)
            {
                RunOnUiThread(() =>
                {
                    AndHUD.Shared.ShowError(this, "Unable to retrieve images. Please try again.", MaskType.Black, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), () =>
                    {
                        AndHUD.Shared.Dismiss(this);
                    }, () =>
                    {
                        AndHUD.Shared.Dismiss(this);
                    });
                });
            }
        }

        private void MoveTo(int imageNo)
        {
            // Out-of-range moves are ignored, so Previous on the first image and Next on the last
            // do nothing.
            if (imageNo < 0 || imageNo >= _sops.Count)
            {
                return;
            }
            _current = imageNo;
            var sop = _sops[imageNo];
            // An entry not yet fetched is marked Forced and downloaded on its own task, so it does
            // not wait for the in-order loop to reach it.
            if (!sop.ImageDownloaded)
            {
                sop.Forced = true;
                Task.Factory.StartNew(sop.DownloadImage);
            }
            // Redraws at once, either the image or its loading message.
            CompletedLoading(imageNo, false);
        }

        /// <summary>
        /// Called when an image has downloaded; it is shown when it is the one the user is on.
        /// </summary>
        public void CompletedLoading(int imageNo, bool forced)
        {
            // Calls for any entry other than the one on screen are ignored, as are calls before
            // the list has entries.
            if (imageNo != _current || _sops.Count == 0)
            {
                return;
            }
            var sop = _sops[imageNo];
            var position = FindViewById<TextView>(Resource.Id.textTop);
            var image = FindViewById<ImageView>(Resource.Id.Image);
            // Shows the 1-based position, e.g. index 0 of 5 entries reads "Image 1 of 5".
            if (sop.ImageDownloaded && sop.Image != null)
            {
                image.SetImageBitmap(BitmapFactory.DecodeByteArray(sop.Image, 0, sop.Image.Length));
                position.Text = string.Format("Image {0} of {1}", imageNo + 1, _sops.Count);
            }
            else
            {
                image.SetImageBitmap(null);
                position.Text = string.Format("Loading image {0} of {1}", imageNo + 1, _sops.Count);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The up arrow closes the screen; every item is reported as handled.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
            }
            return true;
        }

        protected override void OnDestroy()
        {
            // The list is copied first because the loading thread may still be using it.
            foreach (var sop in _sops.ToList())
            {
                sop.CancelDownload = true;
            }
            Library.Droid.Program.BackFromImageActivity = true;
            base.OnDestroy();
        }
    }
}
