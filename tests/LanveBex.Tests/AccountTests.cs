using System;
using System.Linq;
using Android.Host;
using Xunit;

namespace LanveBex.Tests
{
    /// <summary>
    /// Forgotten password, signing up, confirming and activating a mobile,
    /// changing password and email, My Account, signing out and push.
    /// </summary>
    public class AccountTests : AppTest
    {
        public AccountTests(PortalFixture fixture) : base(fixture)
        {
        }

        [Fact]
        public void ForgotPasswordLinkAndScreen()
        {
            // The link opens the browser at Program.ForgotPasswordLink, which AppTest points at
            // the portal's base URL plus the forgot query, so the event must read exactly that
            // address.
            User.Tap("forgotYourPasswordTextView");
            Expect("browser: " + Portal.BaseUrl + "?forgot=true");

            User.Start("ForgotPasswordActivity", Extras());
            Expect("screen: ForgotPasswordActivity");
            // Tapping with the username empty gives a toast; the Single assertion below shows that
            // this tap added no mail.
            User.Tap("forgot");
            Expect("toast: Username or email cannot be empty.");
            User.Type("username", "jane@example.com");
            User.Tap("forgot");
            Expect("dialog: Success | You should receive an email shortly");
            // Exactly one mail on the account shows that the filled-in tap reached the portal
            // once.
            Assert.Single(Account("jane@example.com").Mail);
        }

        [Fact]
        public void SignUpByEmailCreatesTheAccountOnce()
        {
            var urls = new System.Collections.Generic.List<string>();
            // Each request URL is recorded under a lock while the portal answers. Returning null
            // leaves the reply to the normal handling, as the success dialog that follows shows.
            Portal.Override = c => { lock (urls) urls.Add(c.Request.RawUrl); return null; };
            User.Start("SignUpActivity", Extras());
            Expect("screen: SignUpActivity");
            User.Type("FirstName", "Ann");
            User.Type("LastName", "Other");
            User.Type("Email", "ann@example.com");
            User.Type("Password", "Secret12");
            User.Tap("checkboxAgreeTermsConditions");
            User.Tap("register");
            Expect("dialog: Success | Your account has been created.");
            // A new email sign-up leaves the account waiting for email activation.
            Assert.False(Account("ann@example.com").EmailActivated);

            User.Press("OK");
            // The seed already holds this address, so the second sign-up must get the portal's
            // duplicate message.
            User.Start("SignUpActivity", Extras());
            Expect("screen: SignUpActivity");
            User.Type("FirstName", "Jane");
            User.Type("LastName", "Again");
            User.Type("Email", "jane@example.com");
            User.Type("Password", "Secret12");
            User.Tap("checkboxAgreeTermsConditions");
            User.Tap("register");
            Expect("error: An account with this email address already exists.");
            // No URL from either attempt may contain the typed password, so the password must
            // travel outside the request URL.
            lock (urls) Assert.DoesNotContain(urls, u => u.Contains("Secret12"));

            // With every request answered 500, tapping Register again on the same filled form must
            // give the generic failure instead of the duplicate message.
            Portal.Override = c => new PortalServer.Reply { Status = 500 };
            User.Tap("register");
            Expect("error: Unable to create your account. Please try again.");
        }

        [Fact]
        public void SignUpByMobileWithAChosenCountry()
        {
            User.Start("SignUpMobileActivity", Extras());
            Expect("screen: SignUpMobileActivity");
            User.Tap("cmbCountry");
            Expect("screen: CountrySelectionActivity");
            // Row finds the list position of the first row that contains the text, and the chosen
            // country must then show on the combo.
            User.Item("listView", Row("listView", "Australia"));
            Expect("screen: SignUpMobileActivity");
            Assert.Equal("Country: Australia", Text("cmbCountry"));
            User.Type("firstName", "Max");
            User.Type("lastName", "Mobile");
            // The local number is typed with spaces and without a country prefix, so the app must
            // add the prefix of the chosen country.
            User.Type("mobile", "412 000 111");
            User.Type("password", "Secret12");
            User.Tap("agreeTermsAndConditions");
            // The first attempt fails because every request is answered 500. Clearing the override
            // lets a retry on the same form succeed.
            Portal.Override = c => new PortalServer.Reply { Status = 500 };
            User.Tap("btnCreateLogin");
            Expect("error: Unable to create your account. Please try again.");
            Portal.Override = null;
            User.Tap("btnCreateLogin");
            Expect("dialog: Success | Thank you for joining My Film Bag.");
            Expect("screen: MobileActivationActivity \"+61 412 000 111\"");
            // FindUser compares both sides after NormaliseMobile keeps only digits and '+'. For
            // example, '+61 412 000 111' becomes '+61412000111', so this lookup matches whether or
            // not the stored number has spaces. The store must hold an SMS code and the password
            // exactly as typed.
            Assert.NotNull(Account("+61412000111").SmsCode);
            Assert.Equal("Secret12", Account("+61412000111").Password);
        }

        [Fact]
        public void ConfirmMobileChecksTheNumberThenSendsTheCode()
        {
            User.Start("ConfirmMobileActivity", Extras("mobileNumber", "+61412345678"));
            Expect("screen: ConfirmMobileActivity");
            ChooseAustralia();
            // This number must be refused with an error, and no activation screen may open.
            User.Type("mobileEditText", "2 9999 0000");
            User.Tap("confirmButton");
            Expect("error: Invalid mobile number.");

            User.Type("mobileEditText", "412 345 678");
            User.Tap("confirmButton");
            // The accepted number reaches the activation screen in international form. The portal
            // has issued an SMS code to the account with that number.
            Expect("screen: MobileActivationActivity \"+61412345678\"");
            Assert.NotNull(Account("+61412345678").SmsCode);
        }

        [Fact]
        public void MobileActivationFillsTheCodeFromTheSmsAndSignsIn()
        {
            User.Start("ConfirmMobileActivity", Extras());
            Expect("screen: ConfirmMobileActivity");
            ChooseAustralia();
            User.Type("mobileEditText", "412345678");
            User.Tap("confirmButton");
            Expect("screen: MobileActivationActivity");

            // A made-up code is refused with the SMS-code error.
            User.Type("acEditText", "000000");
            User.Tap("submitButton");
            Expect("error: Please check your SMS activation code and try again.");

            User.Tap("resendButton");
            Expect("success: You should receive an SMS shortly");
            // After the resend, the current SmsCode is read from the store and sent inside an SMS
            // body. The app must pick the code out of the body and put it in the field.
            User.Sms("Your My Film Bag code is " + Account("+61412345678").SmsCode);
            // Settle lets the phone finish handling the SMS before the field is read.
            Phone.Settle();
            Assert.Equal(Account("+61412345678").SmsCode, Text("acEditText"));
            User.Tap("submitButton");
            Expect("screen: HomeActivity");
            // Submitting the filled code goes straight to the home screen and marks the mobile
            // activated in the store.
            Assert.True(Account("+61412345678").MobileActivated);
        }

        /// <summary>
        /// Opens country selection from ConfirmMobileActivity and expects to come back to it, so it
        /// suits only that screen.
        /// </summary>
        void ChooseAustralia()
        {
            User.Tap("countrySelection");
            Expect("screen: CountrySelectionActivity");
            User.Item("listView", Row("listView", "Australia"));
            Expect("screen: ConfirmMobileActivity");
        }

        [Fact]
        public void ChangePasswordChecksTheCurrentOne()
        {
            SignInToFilmBags();
            User.Start("ChangePasswordActivity", Extras());
            Expect("screen: ChangePasswordActivity");
            User.Type("passwordText", "Passw0rd!");
            User.Type("newPasswordText", "Newer123");
            User.Type("confirmNewPasswordText", "Newer124");
            User.Tap("updatePasswordButton");
            // The new and confirmation passwords differ, so the mismatch is reported as an error,
            // not a dialog.
            Expect("error: Passwords do not match.");

            // The new password field keeps its earlier text. Only the current password is made
            // wrong and the confirmation made to match, so the only check that can fail is the one
            // on the current password.
            User.Type("passwordText", "wrong");
            User.Type("confirmNewPasswordText", "Newer123");
            User.Tap("updatePasswordButton");
            Expect("dialog: Error | The current password is incorrect.");
            User.Press("OK");

            User.Type("passwordText", "Passw0rd!");
            User.Tap("updatePasswordButton");
            Expect("dialog: Success | Password has been updated.");
            // With the right current password, every field agrees and the store holds exactly the
            // new password.
            Assert.Equal("Newer123", Account("jane@example.com").Password);
        }

        [Fact]
        public void MyAccountShowsTheAccountPageAndDetails()
        {
            SignInToFilmBags();
            // Drawer position 1 opens the account page in a browser fragment. The page event
            // carries the page title and then the page text, which includes the signed-in user's
            // name and email.
            User.Item("drawerList", 1);
            Expect("fragment: MyAccountBrowserFragment");
            Expect("page: My Account | My Account Jane Citizen jane@example.com");

            // The native account fragment is also started directly. It loads the account details
            // under a progress indicator, and for this account, which has an email, the button
            // offers an update.
            User.Start("MyAccountFragment", Extras());
            Expect("fragment: MyAccountFragment");
            Expect("progress done: Getting information");
            Assert.Equal("First Name: Jane", Text("FirstName"));
            Assert.Equal("jane@example.com", Text("Email"));
            Assert.Equal("Update Email", Text("AddUpdateEmailButton"));
            User.Tap("ChangePassword");
            Expect("screen: ChangePasswordActivity");
        }

        [Fact]
        public void ChangeEmailNeedsThePassword()
        {
            SignInToFilmBags();
            User.Start("ChangeEmailActivity", Extras());
            Expect("screen: ChangeEmailActivity");
            User.Type("editTextEmail", "jane.new@example.com");
            User.Type("editTextConfirmEmail", "jane.new@example.com");
            User.Type("editTextPassword", "wrong");
            User.Tap("buttonUpdate");
            Expect("dialog: Error | The password is incorrect.");
            User.Press("OK");
            // Only the POST to api/users/email gets a 502 with a plain-text body, and the dialog
            // must show that body as its message.
            Portal.Override = c => c.Is("POST", "api", "users", "email") ? PortalServer.Reply.Text(502, "Bad Gateway") : null;
            User.Tap("buttonUpdate");
            Expect("dialog: Error | Bad Gateway");
            User.Press("OK");
            Portal.Override = null;

            User.Type("editTextPassword", "Passw0rd!");
            User.Tap("buttonUpdate");
            Expect("dialog: Success | You will receive an email shortly");
            // With the right password the change stays pending: the account is still found by its
            // old address and holds the new one as PendingEmail.
            Assert.Equal("jane.new@example.com", Account("jane@example.com").PendingEmail);
        }

        [Fact]
        public void SignOutForgetsTheStoredSignIn()
        {
            SignInToFilmBags();
            User.Menu("Sign Out");
            User.Press("Yes");
            Expect("screen: LoginActivity");
            User.Start("ForgotPasswordActivity", Extras());
            Expect("screen: ForgotPasswordActivity");
            User.Back();
            Expect("screen: LoginActivity");
            // WaitFor looks only at events from the current count onward, for one second. It must
            // find no home screen, so going back to login did not sign in again from a stored
            // session.
            Assert.Null(Phone.WaitFor("screen: HomeActivity", Phone.EventCount, 1000));

            SignInToFilmBags();
            // Drawer position 3 also signs out, and afterwards the app holds no OAuth2 object.
            User.Item("drawerList", 3);
            Expect("screen: LoginActivity");
            Assert.Null(LanveBex.Library.Program.OAuth2);
        }

        [Fact]
        public void PushShowsANotificationAndTokensAreKeptCurrent()
        {
            User.Push("Your scan is ready");
            // A push message shows a notification even before anyone signs in.
            Expect("notification: My Film Bag | Your scan is ready");

            SignInToFilmBags();
            var account = Account("jane@example.com");
            // After sign-in, the portal must hold the app's current device token as the account's
            // only token, and that token is kept as first.
            Assert.True(SpinUntilTokens(account));
            var first = LanveBex.Library.Program.DeviceToken;

            User.TokenRefresh();
            // A token refresh gives the app a new device token and keeps the previous one as
            // OldDeviceToken.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => LanveBex.Library.Program.DeviceToken != first, 5000));
            Assert.Equal(first, LanveBex.Library.Program.OldDeviceToken);
            User.Item("drawerList", 0);
            Expect("fragment: FilmBagsFragment");
            // After the film bags show again, the account must hold only the new token, so the old
            // one has to be replaced, not kept beside it.
            Assert.True(SpinUntilTokens(account));
        }

        /// <summary>
        /// Polls for up to five seconds, reading the token list under Store.Sync, until it equals a
        /// one-element list holding the app's current token. It returns false on time-out, so the
        /// caller's assert fails.
        /// </summary>
        bool SpinUntilTokens(PortalServer.Account account)
        {
            return System.Threading.SpinWait.SpinUntil(() =>
            {
                lock (Portal.Store.Sync) return account.DeviceTokens.SequenceEqual(new[] { LanveBex.Library.Program.DeviceToken });
            }, 5000);
        }
    }
}
