/*
 * Exercises the film bag screens against the seeded portal: signing in, opening a bag, acting on
 * its scans through the per-scan choice dialog, and following the series, image, report, quick
 * share and add-scan screens. OpenCityBag and Choose are the usual way in. Many checks poll the
 * rendered text with SpinUntilScreen, because lists and images fill in after the screen event.
 * Several tests reach into list adapters on the UI thread through Phone.Run and call GetView with
 * a recycled row, to show that a reused row displays only its new item. Failures and slow answers
 * come from Portal.Override, and share codes are either made through the app or placed in
 * Store.ShareCodes under Store.Sync.
 */
using System;
using System.Linq;
using Android.Host;
using Android.Widget;
using LanveBex.Droid.Adapters;
using Xunit;

namespace LanveBex.Tests
{
    /// <summary>
    /// Film bags, scans, series, images, reports, quick share and adding scans.
    /// </summary>
    public class FilmBagTests : AppTest
    {
        public FilmBagTests(PortalFixture fixture) : base(fixture)
        {
        }

        /// <summary>
        /// Signs in, opens the bag whose row matches by name and waits for its scans to load, so
        /// callers can pick a scan at once.
        /// </summary>
        void OpenCityBag()
        {
            SignInToFilmBags();
            User.Item("filmbagslistview", Row("filmbagslistview", "City Radiology"));
            Expect("screen: FilmBagActivity \"City Radiology Film Bag\"");
            Expect("progress done: Getting scans");
        }

        /// <summary>
        /// Taps the first scan row containing the text, waits for the action dialog and presses the
        /// choice. It does not wait for whatever the choice opens.
        /// </summary>
        void Choose(string scan, string choice)
        {
            User.Item("listView", Row("listView", scan));
            Expect("dialog: What would you like to do?");
            User.Press(choice);
        }

        [Fact]
        public void FilmBagsListShowsBagsWithTheOfferFirst()
        {
            SignInToFilmBags();
            // User.Screen renders the whole screen as text, so these checks read the offer row and
            // the bag row with its scan count and logo.
            var screen = User.Screen();
            Assert.Contains("[1] Tap here for long term access to your X-rays and scans on My Film Bag. This special offer expires in '5' days.", screen);
            Assert.Contains("City Radiology Film Bag / You have a total of 5 scans. / (image 64x64)", screen);

            Phone.Run(() =>
            {
                var list = (ListView)Phone.Screen.FindViewById(Phone.ResourceId("Id", "filmbagslistview"));
                var adapter = (FilmBagsListAdapter)list.Adapter;
                // A row built for position 1 is passed back as the recycled view for a newly added
                // bag, whose organisation has a fresh Guid. Its logo must be empty instead of
                // still showing the earlier row's image.
                var row = adapter.GetView(1, null, list);
                adapter.items.Add(new LanveBex.Library.Droid.Model.FilmBag { Name = "New", Organisation = new LanveBex.Library.Model.Organisation { GUID = Guid.NewGuid() } });
                adapter.GetView(adapter.Count - 1, row, list);
                Assert.Null(((ImageView)row.FindViewById(Phone.ResourceId("Id", "ImageViewLogo"))).Bitmap);
            });
            User.Item("drawerList", 0);
            Expect("progress done: Getting Film Bags");
            // Reloading from the drawer must leave exactly one ScreenReceiver registered, so a
            // reload must not register another.
            Phone.Run(() => Assert.Single(Phone.Receivers, r => r.Value is LanveBex.Droid.ScreenReceiver));

            // Tapping list position 1 opens the promotions page, which names the offer and its
            // film bag.
            User.Item("filmbagslistview", 1);
            Expect("screen: PromotionsBrowserActivity");
            Expect("page: Special Offers | Special Offers Keep your X-rays for 12 months (City Radiology Film Bag)");
            User.Up();
            Expect("screen: HomeActivity");
            // The Add menu on the home screen leads to the add-scan screen.
            User.Menu("Add");
            Expect("screen: SubscribeActivity");
        }

        [Fact]
        public void UserWithoutBagsIsTold()
        {
            SignIn("sam@example.com", "Passw0rd!");
            Expect("screen: HomeActivity");
            // This seeded account owns no film bag, so after sign-in the home screen reports an
            // error instead of showing an empty list.
            Expect("error: No film bag(s) found.");
        }

        [Fact]
        public void FilmBagListsScansAndRefusesLockedAndRemoteOnes()
        {
            OpenCityBag();
            // A scan row shows its description, date, patient name, record number, accession,
            // image count and referrer, joined by slashes.
            Assert.Contains("XR Chest PA / 12 Mar 2026 / Name: Ms Jane Ann Citizen / MRN: MRN1001 / Accession No: ACC1001 / Total Images: 3 / Referrer: Dr John Who", User.Screen());

            Choose("CT Head", "View Images");
            // Viewing a locked scan gives a dialog with the lock reason.
            Expect("dialog: Locked | This scan is locked until your account is paid in full.");
            User.Press("OK");
            Choose("US Abdomen", "View Images");
            // This scan's images are not available, and the dialog title is empty, as the two
            // spaces after the colon show.
            Expect("dialog:  | The images for this X-ray or scan are currently not yet available.");
            User.Press("OK");
            User.Item("listView", Row("listView", "XR Left Wrist"));
            // An ordinary scan offers all four actions, read from the dialog's items event.
            Expect("items: View Images / Quick Share / View Results / Cancel");
        }

        [Fact]
        public void SeriesAndImagesOfAScan()
        {
            OpenCityBag();
            Choose("XR Chest PA", "View Images");
            Expect("screen: SeriesActivity \"XR Chest PA\"");
            Expect("progress done: Loading");
            // Series fill in after loading, so the test polls until the second series row and its
            // thumbnail are on screen.
            Assert.True(SpinUntilScreen("Lateral - (2) / Modality: CR / No of Images: 1 / (image 100x100)"));
            LanveBex.Library.Droid.Model.Series first = null;
            ImageView thumbnail = null;
            Android.Graphics.Bitmap second = null;
            Phone.Run(() =>
            {
                var list = (ListView)Phone.Screen.FindViewById(Phone.ResourceId("Id", "lvSeriesList"));
                var adapter = (SeriesListAdapter)list.Adapter;
                // The first series loses its thumbnail, so drawing position 0 must fetch it again,
                // and the same row is reused for position 1 before that fetch ends. Once the fetch
                // is done and the phone settles, the row must still show the second series'
                // bitmap, so a late thumbnail must not land on a row that now shows another item.
                first = adapter.items[0];
                first.Thumbnail = null;
                var row = adapter.GetView(0, null, list);
                adapter.GetView(1, row, list);
                thumbnail = (ImageView)row.FindViewById(Phone.ResourceId("Id", "seriesThumbnail"));
                second = adapter.items[1].Thumbnail;
            });
            Assert.True(System.Threading.SpinWait.SpinUntil(() => first.Thumbnail != null, 5000));
            Phone.Settle();
            Assert.Same(second, thumbnail.Bitmap);

            User.Item("lvSeriesList", Row("lvSeriesList", "PA - (1)"));
            Expect("screen: ImageActivity \"PA\"");
            // The image screen shows its place in the series. Next and previous step through the
            // images, here to the third and back to the second.
            Assert.True(SpinUntilScreen("Image 1 of 3\n  (image 320x240)"));
            User.Tap("nextButton");
            User.Tap("nextButton");
            Assert.True(SpinUntilScreen("Image 3 of 3\n  (image 160x120)"));
            User.Tap("previousButton");
            Assert.True(SpinUntilScreen("Image 2 of 3\n  (image 160x120)"));
            User.Back();
            Expect("screen: SeriesActivity");

            User.Back();
            Expect("screen: FilmBagActivity");
            // Each study's series request gets a 200 reply holding only a message, and the app
            // must report this as a failure to get series.
            Portal.Override = c => c.Is("GET", "api", "studies", "*", "series") ? PortalServer.Reply.Message(200, "Try later.") : null;
            Choose("XR Chest PA", "View Images");
            Expect("error: Unable to retrieve series from server.\r\nPlease check connection");
        }

        [Fact]
        public void SingleSeriesOpensAtOnceAndClosesWithItsImages()
        {
            SignInToFilmBags();
            User.Item("filmbagslistview", Row("filmbagslistview", "Harbour"));
            Expect("progress done: Getting scans");
            // This scan has a single series, so viewing it opens the image screen at once.
            Choose("US Thyroid", "View Images");
            Expect("screen: ImageActivity \"Thyroid\"");
            Assert.True(SpinUntilScreen("Image 1 of 3"));
            User.Back();
            // Going back closes the series screen as well and lands on the bag.
            Expect("closed: SeriesActivity");
            Expect("screen: FilmBagActivity");
        }

        [Fact]
        public void SeriesWarnOnMobileDataAndWithoutNetwork()
        {
            OpenCityBag();
            Choose("XR Chest PA", "View Images");
            Expect("progress done: Loading");
            // On mobile data the app warns before opening images, and Continue goes ahead.
            Phone.Network = Android.Net.ConnectivityType.Mobile;
            User.Item("lvSeriesList", 1);
            Expect("dialog: Not in wifi zone");
            User.Press("Continue");
            Expect("screen: ImageActivity");
            User.Back();
            Expect("screen: SeriesActivity");
            // With no network at all, the app shows a different dialog.
            Phone.Network = null;
            User.Item("lvSeriesList", 1);
            Expect("dialog: No network connectivity");
        }

        [Fact]
        public void ReportShowsItsBodyOrWhyItIsLocked()
        {
            OpenCityBag();
            Choose("XR Left Wrist", "View Results");
            Expect("screen: ReportActivity");
            // An unlocked report shows its body in a page whose title is empty.
            Expect("page:  | No fracture of the left wrist.");
            User.Back();
            Expect("progress done: Getting scans");
            Choose("MR Knee", "View Results");
            // A locked report shows its release message both as an error and inside the page.
            Expect("error: Your doctor has not yet released this result.");
            Expect("page:  | Result is locked Your doctor has not yet released this result.");
        }

        [Fact]
        public void QuickShareCreatesCodesByUsesOrDateRange()
        {
            OpenCityBag();
            Choose("XR Chest PA", "Quick Share");
            Expect("screen: QuickShareActivity");
            // Seven days is the default. With days cleared and no uses entered, sharing is
            // refused.
            Assert.Equal("7", Text("quickShareNumberOfDays"));
            User.Type("quickShareNumberOfDays", "");
            User.Tap("quickShareShareButton");
            Expect("error: No parameters have been entered.");

            User.Type("quickShareNumberOfUses", "2");
            User.Tap("quickShareShareButton");
            // The code is the first word of the dialog's last line. For example, a last line
            // 'ABCD2345 is your code' gives 'ABCD2345'.
            var code = Expect("dialog: Quick Access Code | Send the access code").Split('\n').Last().Split(' ')[0];
            User.Press("OK");
            Expect("How would you like to distribute the code (" + code + ")?");
            User.Press("Copy");
            User.Press("OK");
            // The distribution dialog names the code, and Copy then OK puts exactly the code on
            // the clipboard.
            Expect("clipboard: " + code);
            // The portal stored the use limit as typed.
            lock (Portal.Store.Sync) Assert.Equal(2, Portal.Store.ShareCodes.Single(c => c.Code == code).MaxUses);

            // The bag screen loads its scans again before the next share.
            Expect("progress done: Getting scans");
            Choose("XR Chest PA", "Quick Share");
            Expect("screen: QuickShareActivity");
            User.Type("quickShareNumberOfDays", "");
            // The date strings are day/month/year, as the To assertion below shows. A start after
            // the end is refused.
            User.Date("quickShareDateFrom", "20/12/2026");
            User.Date("quickShareDateTo", "10/12/2026");
            User.Tap("quickShareShareButton");
            Expect("error: Start date cannot be after end date.");
            User.Date("quickShareDateTo", "30/12/2026");
            User.Tap("quickShareShareButton");
            code = Expect("dialog: Quick Access Code | Send the access code").Split('\n').Last().Split(' ')[0];
            User.Press("OK");
            User.Press("Email");
            // With a valid range a code is made. The Email choice opens a chooser with a mail type
            // and the share message, and the portal keeps the end date as To.
            Expect("chooser: Email | message/rfc822 | Jane would like to share their scan with you.");
            lock (Portal.Store.Sync) Assert.Equal(new DateTime(2026, 12, 30), Portal.Store.ShareCodes.Single(c => c.Code == code).To);
        }

        /// <summary>
        /// Puts a code for the first seeded study straight into the store under its lock, with the
        /// given MaxUses and no dates, and returns the text to type.
        /// </summary>
        string ShareCode(int uses)
        {
            lock (Portal.Store.Sync)
            {
                var code = new PortalServer.ShareCode { Code = Portal.Store.NewShareCode(), Study = Portal.Store.Studies[0], MaxUses = uses };
                Portal.Store.ShareCodes.Add(code);
                return code.Code;
            }
        }

        [Fact]
        public void SharedScansOpenByCodeFromLogin()
        {
            var code = ShareCode(1);
            User.Tap("requestForPasswordButton");
            Expect("screen: FastXRaysActivity");
            User.Tap("quickAccessButton");
            Expect("error: Quick share code cannot be empty.");
            User.Type("quickAccess", "ABC");
            User.Tap("quickAccessButton");
            // The checks run in order: an empty field first, then a length other than eight, which
            // is the length NewShareCode produces.
            Expect("error: Quick share code must be 8 characters long.");
            User.Type("quickAccess", code);
            User.Tap("quickAccessButton");
            // A valid code opens the study's series under a fixed title instead of the study's
            // description.
            Expect("screen: SeriesActivity \"Accessed via Quick Access Code\"");
            Assert.True(SpinUntilScreen("PA - (1) / Modality: CR / No of Images: 2 / (image 160x120)"));
            User.Item("lvSeriesList", 1);
            Assert.True(SpinUntilScreen("Image 1 of 3\n  (image 320x240)"));

            // Going back twice returns to quick access with the code still in the field. The code
            // allowed one use, so a second try is refused as used up.
            User.Back();
            User.Back();
            Expect("screen: FastXRaysActivity");
            User.Tap("quickAccessButton");
            Expect("error: This quick share code has been used up.");
            NoSeriesOrEmptyAnswerIsRefused("quickAccessButton");
        }

        [Fact]
        public void SharedScansOpenByCodeFromHome()
        {
            SignInToFilmBags();
            User.Item("drawerList", 2);
            Expect("fragment: FastXRaysFragment");
            // This text has eight allowed letters, so it passes the length check, but the store
            // holds no such code.
            User.Type("txtQuickAccess", "ZZZZZZZZ");
            User.Tap("btnSubmitQuickAccessRequest");
            Expect("error: This quick share code is not valid.");
            User.Type("txtQuickAccess", ShareCode(0));
            User.Tap("btnSubmitQuickAccessRequest");
            Expect("screen: SeriesActivity \"Accessed via Quick Access Code\"");
            Assert.True(SpinUntilScreen("Lateral - (2)"));
            // Going back returns to the home screen, and the field still holds the code for the
            // failure checks that follow.
            User.Back();
            Expect("screen: HomeActivity");
            NoSeriesOrEmptyAnswerIsRefused("btnSubmitQuickAccessRequest");
        }

        /// <summary>
        /// With the code still entered, the series lookup first answers 200 with an empty list,
        /// then every request answers 502. Both must give the same validation error.
        /// </summary>
        void NoSeriesOrEmptyAnswerIsRefused(string button)
        {
            Portal.Override = c => c.Is("GET", "api", "studies", "series", "qs") ? PortalServer.Reply.Json(200, new object[0]) : null;
            User.Tap(button);
            Expect("error: Unable to validate quick share code.");
            Portal.Override = c => new PortalServer.Reply { Status = 502 };
            User.Tap(button);
            Expect("error: Unable to validate quick share code.");
        }

        [Fact]
        public void ScansAreAddedByDetailsOrFromTheAvailableList()
        {
            OpenCityBag();
            User.Menu("Add");
            Expect("screen: SubscribeActivity");
            User.Type("OrgCode", "HARBOUR");
            User.Type("PatientID", "H-77");
            User.Type("AccTextNumber", "HAR9999");
            User.Date("DOB", "12/03/1985");
            User.Tap("register");
            // Details that match no scan give the portal's no-match error, and the error comes
            // before the progress ends.
            Expect("error: No scan matches the details entered.");
            Expect("progress done: Submitting request");
            // No generic add failure may appear anywhere in the event log.
            Assert.DoesNotContain(Phone.Events, e => e.StartsWith("error: Unable to add scan"));
            // Changing only the accession to one the seed holds adds that scan, and the store then
            // links the study to a film bag.
            User.Type("AccTextNumber", "HAR2002");
            User.Tap("register");
            Expect("dialog: Success | The specified scan has been added to your film bag.");
            lock (Portal.Store.Sync) Assert.NotNull(Portal.Store.Studies.Single(s => s.Accession == "HAR2002").FilmBag);

            User.Press("OK");
            Expect("screen: FilmBagActivity");
            User.Menu("Add");
            Expect("screen: SubscribeActivity");
            User.Menu("Available Scans");
            Expect("screen: AvailableStudiesActivity");
            // The available list shows the scans that can still be added, two here.
            Assert.True(SpinUntilScreen("Total Scans: 2"));
            Phone.Run(() =>
            {
                var list = (ListView)Phone.Screen.FindViewById(Phone.ResourceId("Id", "listViewStudies"));
                var adapter = (AvailableStudiesListAdapter)list.Adapter;
                // A row made for position 0 is reused for position 1, so checking its box must
                // mark only the second item selected. The box is unchecked again so that nothing
                // stays selected.
                var row = adapter.GetView(0, null, list);
                adapter.GetView(1, row, list);
                var box = (CheckBox)row.FindViewById(Phone.ResourceId("Id", "StudySelectRow"));
                box.Checked = true;
                Assert.Equal(new[] { false, true }, adapter.items.Select(s => s.Selected));
                box.Checked = false;
            });
            User.Menu("Add");
            // Add with nothing selected is refused.
            Expect("error: You must select at least one scan to add.");
            User.Tap("StudySelectRow");
            // The first row is selected by tapping. The subscribe POST is held for two seconds,
            // and Add must return within one second, so the request must run off the UI thread
            // while the success dialog still follows.
            Portal.Override = c => { if (c.Is("POST", "api", "studies", "subscribe", "study")) System.Threading.Thread.Sleep(2000); return null; };
            var watch = System.Diagnostics.Stopwatch.StartNew();
            User.Menu("Add");
            Assert.True(watch.ElapsedMilliseconds < 1000, "Add waited for the server on the UI thread.");
            Expect("dialog: Success | Selected scan(s) have been queued for adding to your film bag.");
            User.Press("OK");
            // Once the scan is queued, the list drops to one scan and the bag reloads. Back on the
            // bag, the added scan is listed.
            Assert.True(SpinUntilScreen("Total Scans: 1"));
            Expect("progress done: Getting scans");
            User.Back();
            User.Back();
            Expect("screen: FilmBagActivity");
            Assert.True(SpinUntilScreen("XR Right Ankle"));
        }

        /// <summary>
        /// Polls the rendered screen for up to five seconds. On time-out the assert fails with the
        /// screen and every event in its message, so callers only ever receive true.
        /// </summary>
        bool SpinUntilScreen(string text)
        {
            bool found = System.Threading.SpinWait.SpinUntil(() => User.Screen().Contains(text), 5000);
            Assert.True(found, "Expected '" + text + "' on:\n" + User.Screen() + "\n" + string.Join("\n", Phone.Events));
            return found;
        }
    }
}
