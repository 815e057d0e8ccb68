/*
 * Drives the app against the portal fixture to check the rules that jobs rely on. These cover the
 * session check and token refresh, sign-in refusals, DICOM name formatting, offer-day wording,
 * quick share limits, SMS code capture and image sampling. Most tests lock Portal.Store.Sync
 * before reading or changing the fake server's store, because the app's requests touch that store
 * from other threads. Settings writes go through Phone.Run so they happen on the phone side.
 */
using System;
using System.Linq;
using Android.Host;
using LanveBex.Droid.Helpers;
using LanveBex.Library.Droid.Conversion;
using LanveBex.Library.Droid.Security;
using Xunit;

namespace LanveBex.Tests
{
    /// <summary>
    /// The rules and error paths the jobs rest on: the session check, sign-in refusals, names,
    /// offer days, the quick share option, SMS codes and image sampling.
    /// </summary>
    public class RuleTests : AppTest
    {
        public RuleTests(PortalFixture fixture) : base(fixture)
        {
        }

        /// <summary>
        /// Blocks on the asynchronous check so each test reads a plain true or false.
        /// </summary>
        static bool Validate()
        {
            return ValidateSession.Validate(Phone.Application).Result;
        }

        [Fact]
        public void SessionCheckRebuildsTheHeldTokenOrClearsTheSession()
        {
            SignInToFilmBags();
            var token = LanveBex.Library.Program.OAuth2.AccessToken;
            // Only the in-memory tokens are dropped, so Validate must rebuild the session from
            // what sign-in stored, restoring the same access token and the user.
            LanveBex.Library.Program.ClearTokens();
            Assert.True(Validate());
            Assert.Equal(token, LanveBex.Library.Program.OAuth2.AccessToken);
            Assert.Equal("Jane", LanveBex.Library.Program.CurrentUser.FirstName);

            // Expiries are stored as UTC in yyyyMMddHHmmss. Putting both a minute in the past
            // leaves nothing to refresh with, so the check fails and also removes the stored
            // access token.
            Phone.Run(() => Settings.SaveRefreshTokenExpiry(Phone.Application, DateTime.UtcNow.AddMinutes(-1).ToString("yyyyMMddHHmmss")));
            Phone.Run(() => Settings.SaveAccessTokenExpiry(Phone.Application, DateTime.UtcNow.AddMinutes(-1).ToString("yyyyMMddHHmmss")));
            Assert.False(Validate());
            Assert.Null(LanveBex.Library.Program.OAuth2);
            Assert.Null(new KeyStoreHelper(Phone.Application).GetToken("AccessToken"));

            // A blank stored username alone is enough to fail the check.
            Phone.Run(() => Settings.SaveUsername(Phone.Application, ""));
            Assert.False(Validate());
        }

        [Fact]
        public void RefreshStoresTheNewTokensAndTheirExpiries()
        {
            SignInToFilmBags();
            // Only the access expiry is past, so the still-valid refresh token lets Validate
            // refresh instead of failing.
            Phone.Run(() => Settings.SaveAccessTokenExpiry(Phone.Application, DateTime.UtcNow.AddMinutes(-1).ToString("yyyyMMddHHmmss")));
            var before = DateTime.UtcNow;
            Assert.True(Validate());
            var stamp = DateTime.ParseExact(Settings.GetAccessTokenExpiry(Phone.Application), "yyyyMMddHHmmss", null);
            // The new expiry must be about one hour from the refresh; the range allows for the
            // time the call takes.
            Assert.InRange(stamp, before.AddSeconds(3599), before.AddSeconds(3610));
            Assert.Equal(LanveBex.Library.Program.OAuth2.AccessToken, new KeyStoreHelper(Phone.Application).GetToken("AccessToken"));
            // Two access tokens exist on the server: the one from sign-in and the one the refresh
            // issued.
            lock (Portal.Store.Sync) Assert.Equal(2, Portal.Store.AccessTokens.Count);
        }

        [Fact]
        public void AccountCodesOtherThanActivationGoToSupport()
        {
            // Unlike the plain pending account in the sign-in tests, which opens the activation
            // page, this code leads to the support message and no session.
            lock (Portal.Store.Sync) Account("pending@example.com").ActivationCode = "lk-0001";
            SignIn("pending@example.com", "Passw0rd!");
            Expect("error: There is an error with your account. Please contact support@portal.example");
            Assert.Null(LanveBex.Library.Program.OAuth2);
        }

        [Fact]
        public void PersonNamesReadGivenNamesFirst()
        {
            // Caret parts are read as family^given^middle^prefix^suffix and printed as prefix,
            // given, middle, family, then ", suffix".
            Assert.Equal("Ms Jane Ann Citizen, Jr", new PersonName("Citizen^Jane^Ann^Ms^Jr").FormattedName);
            // An empty middle part is skipped without leaving a double space.
            Assert.Equal("Dr John Who", new PersonName("Who^John^^Dr").FormattedName);
            // A name with no carets is kept as it is, and null gives an empty string.
            Assert.Equal("Jane Citizen", new PersonName("Jane Citizen").FormattedName);
            Assert.Equal(string.Empty, new PersonName(null).FormattedName);
        }

        [Fact]
        public void OfferEndingWithinTwoDaysSaysDay()
        {
            // An offer ending 36 hours from now is shown as '1' day.
            lock (Portal.Store.Sync) Portal.Store.Promotions[0].OfferEnds = DateTime.UtcNow.AddHours(36);
            SignInToFilmBags();
            Assert.Contains("This special offer expires in '1' day.", User.Screen());
        }

        [Fact]
        public void QuickShareUsesWinOverDays()
        {
            SignInToFilmBags();
            User.Item("filmbagslistview", Row("filmbagslistview", "City Radiology"));
            Expect("progress done: Getting scans");
            User.Item("listView", Row("listView", "XR Chest PA"));
            User.Press("Quick Share");
            Expect("screen: QuickShareActivity");
            // Only a number of uses is typed, and the stored code must have MaxUses 3 and no
            // ValidUntil, so uses take precedence over a day limit.
            User.Type("quickShareNumberOfUses", "3");
            User.Tap("quickShareShareButton");
            Expect("dialog: Quick Access Code");
            lock (Portal.Store.Sync)
            {
                var code = Portal.Store.ShareCodes.Single();
                Assert.Equal(3, code.MaxUses);
                Assert.Null(code.ValidUntil);
            }
        }

        [Fact]
        public void OnlyASixDigitSmsCodeFillsTheField()
        {
            User.Start("MobileActivationActivity", Extras("mobileNumber", "+61412345678"));
            Expect("screen: MobileActivationActivity");
            // Five digits, and digits split by spaces, must both be ignored.
            User.Sms("Your code is 12345");
            User.Sms("Call 0412 345 678");
            // Settle lets the SMS handling finish before the field is read.
            Phone.Settle();
            Assert.Equal(string.Empty, Text("acEditText"));
            // A six-digit run followed by punctuation is taken.
            User.Sms("Your code is 654321. Welcome");
            Phone.Settle();
            Assert.Equal("654321", Text("acEditText"));
        }

        [Fact]
        public void ImagesAreSampledByPowersOfTwoToCoverTheSizeAsked()
        {
            // For a 64x64 request on a 1000x600 image, a sample size of 8 gives 125x75, both still
            // at least 64. A sample size of 16 would give 62x37, which is too small, so the
            // largest power of two that keeps both sides covering the request wins.
            var png = PortalServer.Png.Blank(1000, 600);
            var bitmap = LanveBex.Library.Droid.Program.DecodeSampledBitmapFromByteArray(png, 0, png.Length, 64, 64);
            Assert.Equal(125, bitmap.Width);
            Assert.Equal(75, bitmap.Height);
            // A request larger than the image keeps a sample size of 1 and the full width.
            bitmap = LanveBex.Library.Droid.Program.DecodeSampledBitmapFromByteArray(png, 0, png.Length, 2000, 2000);
            Assert.Equal(1000, bitmap.Width);
        }
    }
}
