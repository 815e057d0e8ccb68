/*
 * Runs the app against the portal fixture through start-up, password and deep-link sign-in, and
 * the server's refusals. It also covers activation and temporary-password flows, signing in again
 * from the stored token, and refreshing or losing an expired session. Tests drive the screens
 * through User and wait on the app's reported events with Expect. Portal.Store and Portal.Override
 * change how the fake server answers. ExpireAccess makes a token expired on both the server and
 * the phone.
 */
using System;
using System.Linq;
using System.Threading;
using Android.Host;
using Xunit;

namespace LanveBex.Tests
{
    /// <summary>
    /// Starting the app, signing in, the server's refusals, signing in again on
    /// return and the session check.
    /// </summary>
    public class SignInTests : AppTest
    {
        public SignInTests(PortalFixture fixture) : base(fixture)
        {
        }

        [Fact]
        public void StartShowsTheVersionAndRegistersForPush()
        {
            Assert.Equal("3.1.0 (42)", Text("versionTextView"));
            // Push registration finishes asynchronously, so the test waits up to five seconds for
            // a device token to appear.
            Assert.True(SpinWait.SpinUntil(() => !string.IsNullOrEmpty(LanveBex.Library.Program.DeviceToken), 5000));
        }

        [Fact]
        public void PasswordSignInListsTheFilmBags()
        {
            SignInToFilmBags();
            var screen = User.Screen();
            // The counts check the singular and plural wording: "5 scans" but "1 scan".
            Assert.Contains("City Radiology Film Bag / You have a total of 5 scans.", screen);
            Assert.Contains("Harbour Imaging Film Bag / You have a total of 1 scan.", screen);
        }

        [Fact]
        public void SignInChecksItsFieldsAndThePassword()
        {
            // A password of only whitespace counts as missing.
            SignIn("jane@example.com", " ");
            Expect("error: Please enter an email address or mobile number and password to login.");
            SignIn("jane@example.com", "wrong");
            Expect("error: Incorrect username/password.");
            // The override answers only the token request with a 403, and the app shows the
            // server's message unchanged. It returns null for every other request.
            Portal.Override = c => c.Is("POST", "api", "v3", "oauth", "token") ? PortalServer.Reply.Message(403, "This account is locked.") : null;
            SignIn("jane@example.com", "Passw0rd!");
            Expect("error: This account is locked.");
        }
    
        [Fact]
        public void EmailNotActivatedOffersToResendTheActivationEmail()
        {
            SignIn("new@example.com", "Passw0rd!");
            Expect("dialog: Activation Required");
            User.Press("Resend Activation Email");
            Expect("success: You should receive an email shortly");
            // Exactly one mail is recorded for the resend.
            Assert.Single(Account("new@example.com").Mail);
        }

        [Fact]
        public void MobileNotActivatedAsksToConfirmTheNumber()
        {
            SignIn("+61412345678", "Passw0rd!");
            Expect("screen: ConfirmMobileActivity");
            // The number used to sign in is carried into the confirm screen.
            Assert.Equal("+61412345678", Text("mobileEditText"));
        }

        [Fact]
        public void ActivationCodeOpensTheActivationPageAndSignsIn()
        {
            SignIn("pending@example.com", "Passw0rd!");
            // The browser page opens and then closes itself, after which the app continues to
            // home.
            Expect("screen: AccountActivationBrowserActivity");
            Expect("closed: AccountActivationBrowserActivity");
            Expect("screen: HomeActivity");
            Assert.True(Account("pending@example.com").EmailActivated);
        }

        [Fact]
        public void TemporaryPasswordMustBeChangedBeforeHome()
        {
            SignIn("temp@example.com", "Temp1234");
            Expect("dialog: Temporary Password");
            User.Press("OK");
            Expect("screen: ChangePasswordActivity");
            User.Type("passwordText", "Temp1234");
            User.Type("newPasswordText", "Better123");
            User.Type("confirmNewPasswordText", "Better123");
            User.Tap("updatePasswordButton");
            Expect("dialog: Success | Password has been updated.");
            User.Press("OK");
            Expect("screen: HomeActivity");
            // The server must hold the new password, not just the app accepting it.
            Assert.Equal("Better123", Account("temp@example.com").Password);
        }

        [Fact]
        public void ReturningToLoginSignsInAgainWithTheStoredToken()
        {
            SignInToFilmBags();
            // Starting the login screen with no extras while a token is stored moves straight on
            // to home.
            User.Start("LoginActivity", new System.Collections.Generic.Dictionary<string, string>());
            Expect("screen: LoginActivity");
            Expect("screen: HomeActivity");
        }

        [Fact]
        public void DeepLinkSignsInWithItsToken()
        {
            string token;
            // A token is issued directly from the store, so the app has not seen it before the
            // deep link hands it over.
            lock (Portal.Store.Sync) token = Portal.Store.SignIn(Account("jane@example.com"))[0].Token;
            User.Open("dravavel://portal.example?access_token=" + token);
            Expect("screen: HomeActivity");
            Assert.Equal(token, LanveBex.Library.Program.OAuth2.AccessToken);
        }

        [Fact]
        public void ExpiredAccessTokenIsRefreshedOnTheNextCall()
        {
            SignInToFilmBags();
            var old = LanveBex.Library.Program.OAuth2.AccessToken;
            ExpireAccess();
            User.Menu("Refresh");
            Expect("progress done: Getting Film Bags");
            // The expired token is replaced, and the second refresh shows the new one is used for
            // later calls.
            Assert.NotEqual(old, LanveBex.Library.Program.OAuth2.AccessToken);
            User.Menu("Refresh");
            Expect("progress done: Getting Film Bags");
            Assert.Contains("City Radiology Film Bag", User.Screen());
        }

        [Fact]
        public void SessionThatCannotBeRefreshedSignsOut()
        {
            SignInToFilmBags();
            ExpireAccess();
            // With the server's refresh tokens gone, the refresh fails, so the app reports the
            // expired session and returns to login.
            lock (Portal.Store.Sync) Portal.Store.RefreshTokens.Clear();
            User.Menu("Refresh");
            Expect("error: Your session has expired. Please try again.");
            Expect("screen: LoginActivity");
        }

        /// <summary>
        /// Expires access tokens both on the server and in the phone's stored expiry, so the app
        /// sees the token as expired before calling and the server would refuse it anyway.
        /// </summary>
        void ExpireAccess()
        {
            lock (Portal.Store.Sync) Portal.Store.AccessTokens.ForEach(g => g.Expires = DateTime.UtcNow.AddMinutes(-1));
            Phone.Run(() => LanveBex.Library.Droid.Security.Settings.SaveAccessTokenExpiry(Phone.Application, DateTime.UtcNow.AddMinutes(-1).ToString("yyyyMMddHHmmss")));
        }
    }
}
