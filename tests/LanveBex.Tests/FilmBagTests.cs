using System;
using System.Linq;
using Android.Host;
using Xunit;

namespace LanveBex.Tests
{
    /// <summary>
    /// Jobs 17 to 24: film bags, scans, series, images, reports, quick share and adding scans.
    /// </summary>
    public class FilmBagTests : AppTest
    {
        public FilmBagTests(PortalFixture fixture) : base(fixture)
        {
        }

        void OpenCityBag()
        {
            SignInToFilmBags();
            User.Item("filmbagslistview", Row("filmbagslistview", "City Radiology"));
            Expect("screen: FilmBagActivity \"City Radiology Film Bag\"");
            Expect("progress done: Getting scans");
        }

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
            var screen = User.Screen();
            Assert.Contains("[1] Tap here for long term access to your X-rays and scans on My Film Bag. This special offer expires in '5' days.", screen);
            Assert.Contains("City Radiology Film Bag / You have a total of 5 scans. / (image 64x64)", screen);

            User.Item("filmbagslistview", 1);
            Expect("screen: PromotionsBrowserActivity");
            Expect("page: Special Offers | Special Offers Keep your X-rays for 12 months (City Radiology Film Bag)");
            User.Up();
            Expect("screen: HomeActivity");
            User.Menu("Add");
            Expect("screen: SubscribeActivity");
        }

        [Fact]
        public void UserWithoutBagsIsTold()
        {
            SignIn("sam@example.com", "Passw0rd!");
            Expect("screen: HomeActivity");
            Expect("error: No film bag(s) found.");
        }

        [Fact]
        public void FilmBagListsScansAndRefusesLockedAndRemoteOnes()
        {
            OpenCityBag();
            Assert.Contains("XR Chest PA / 12 Mar 2026 / Name: Ms Jane Ann Citizen / MRN: MRN1001 / Accession No: ACC1001 / Total Images: 3 / Referrer: Dr John Who", User.Screen());

            Choose("CT Head", "View Images");
            Expect("dialog: Locked | This scan is locked until your account is paid in full.");
            User.Press("OK");
            Choose("US Abdomen", "View Images");
            Expect("dialog:  | The images for this X-ray or scan are currently not yet available.");
            User.Press("OK");
            User.Item("listView", Row("listView", "XR Left Wrist"));
            Expect("items: View Images / Quick Share / View Results / Cancel");
        }

        [Fact]
        public void SeriesAndImagesOfAScan()
        {
            OpenCityBag();
            Choose("XR Chest PA", "View Images");
            Expect("screen: SeriesActivity \"XR Chest PA\"");
            Expect("progress done: Loading");
            Assert.True(SpinUntilScreen("Lateral - (2) / Modality: CR / No of Images: 1 / (image 100x100)"));

            User.Item("lvSeriesList", Row("lvSeriesList", "PA - (1)"));
            Expect("screen: ImageActivity \"PA\"");
            Assert.True(SpinUntilScreen("Image 1 of 3\n  (image 320x240)"));
            User.Tap("nextButton");
            User.Tap("nextButton");
            Assert.True(SpinUntilScreen("Image 3 of 3\n  (image 160x120)"));
            User.Tap("previousButton");
            Assert.True(SpinUntilScreen("Image 2 of 3\n  (image 160x120)"));
            User.Back();
            Expect("screen: SeriesActivity");
        }

        [Fact]
        public void SingleSeriesOpensAtOnceAndClosesWithItsImages()
        {
            SignInToFilmBags();
            User.Item("filmbagslistview", Row("filmbagslistview", "Harbour"));
            Expect("progress done: Getting scans");
            Choose("US Thyroid", "View Images");
            Expect("screen: ImageActivity \"Thyroid\"");
            Assert.True(SpinUntilScreen("Image 1 of 3"));
            User.Back();
            Expect("closed: SeriesActivity");
            Expect("screen: FilmBagActivity");
        }

        [Fact]
        public void SeriesWarnOnMobileDataAndWithoutNetwork()
        {
            OpenCityBag();
            Choose("XR Chest PA", "View Images");
            Expect("progress done: Loading");
            Phone.Network = Android.Net.ConnectivityType.Mobile;
            User.Item("lvSeriesList", 1);
            Expect("dialog: Not in wifi zone");
            User.Press("Continue");
            Expect("screen: ImageActivity");
            User.Back();
            Expect("screen: SeriesActivity");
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
            Expect("page:  | No fracture of the left wrist.");
            User.Back();
            Expect("progress done: Getting scans");
            Choose("MR Knee", "View Results");
            Expect("error: Your doctor has not yet released this result.");
            Expect("page:  | Result is locked Your doctor has not yet released this result.");
        }

        bool SpinUntilScreen(string text)
        {
            bool found = System.Threading.SpinWait.SpinUntil(() => User.Screen().Contains(text), 5000);
            Assert.True(found, "Expected '" + text + "' on:\n" + User.Screen() + "\n" + string.Join("\n", Phone.Events));
            return found;
        }
    }
}
