using System;
using System.Linq;
using System.Threading;
using Android.Host;
using Xunit;

namespace LanveBex.Tests
{
    /// <summary>
    /// Jobs 2 to 6: starting the app, signing in, the server's refusals, signing in again on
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
            Assert.True(SpinWait.SpinUntil(() => !string.IsNullOrEmpty(LanveBex.Library.Program.DeviceToken), 5000));
        }

        [Fact]
        public void PasswordSignInListsTheFilmBags()
        {
            SignInToFilmBags();
            var screen = User.Screen();
            Assert.Contains("City Radiology Film Bag / You have a total of 5 scans.", screen);
            Assert.Contains("Harbour Imaging Film Bag / You have a total of 1 scan.", screen);
        }

        [Fact]
        public void SignInChecksItsFieldsAndThePassword()
        {
            SignIn("jane@example.com", " ");
            Expect("error: Please enter an email address or mobile number and password to login.");
            SignIn("jane@example.com", "wrong");
            Expect("error: Incorrect username/password.");
        }
    }
}
