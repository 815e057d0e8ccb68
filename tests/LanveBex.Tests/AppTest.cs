using System;
using System.Collections.Generic;
using System.Linq;
using Android.Host;
using LanveBex.Droid;
using PortalServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LanveBex.Tests
{
    /// <summary>
    /// The portal stand-in, started once for a test class.
    /// </summary>
    public class PortalFixture : IDisposable
    {
        public readonly Portal Portal = new Portal();

        public PortalFixture()
        {
            Portal.Log = line => { };
            Portal.Start();
        }

        public void Dispose()
        {
            Portal.Dispose();
        }
    }

    /// <summary>
    /// Boots the app on the phone stand-in from a cleared session, as the Device program does,
    /// against a freshly seeded portal.
    /// </summary>
    public abstract class AppTest : IClassFixture<PortalFixture>, IDisposable
    {
        protected readonly Portal Portal;
        int mark;

        protected AppTest(PortalFixture fixture)
        {
            Portal = fixture.Portal;
            Portal.Reseed();
            Phone.Reset();
            LanveBex.Library.Program.APIServer = Portal.BaseUrl;
            LanveBex.Library.Program.WebServer = Portal.BaseUrl;
            LanveBex.Library.Program.DeviceApiServer = Portal.BaseUrl;
            LanveBex.Library.Program.ForgotPasswordLink = Portal.BaseUrl + "?forgot=true";
            LanveBex.Library.Program.ClearTokens();
            LanveBex.Library.Droid.Program.ClearCurrentDetails();
            LanveBex.Library.Droid.Program.CurrentFilmBag = null;
            Phone.Boot(typeof(LoginActivity).Assembly);
            Expect("screen: LoginActivity");
        }

        /// <summary>No exception may escape the app's code on the UI thread.</summary>
        public void Dispose()
        {
            Phone.Settle();
            Assert.DoesNotContain(Phone.Events, e => e.StartsWith("crash:"));
        }

        /// <summary>Waits for the next event that contains the text and returns it.</summary>
        protected string Expect(string text)
        {
            var found = Phone.WaitFor(text, mark);
            Assert.True(found != null, "Expected '" + text + "' after:\n" + string.Join("\n", Phone.Events.Skip(mark)));
            mark = Phone.Events.LastIndexOf(found) + 1;
            return found;
        }

        protected void SignIn(string username, string password)
        {
            User.Type("usernameEditText", username);
            User.Type("passwordEditText", password);
            User.Tap("loginButton");
        }

        protected void SignInToFilmBags()
        {
            SignIn("jane@example.com", "Passw0rd!");
            Expect("screen: HomeActivity");
            Expect("progress done: Getting Film Bags");
        }

        protected static string Text(string viewId)
        {
            string text = null;
            Phone.Run(() => text = ((Android.Widget.TextView)Phone.Screen.FindViewById(Phone.ResourceId("Id", viewId))).Text);
            return text;
        }

        /// <summary>The position a tap reports for the first row of a list that reads the text.</summary>
        protected static int Row(string viewId, string text)
        {
            int position = -1;
            Phone.Run(() =>
            {
                var list = (Android.Widget.ListView)Phone.Screen.FindViewById(Phone.ResourceId("Id", viewId));
                position = list.Rows.First(r => r.Value.Texts().Any(t => t.Contains(text))).Key;
            });
            return position;
        }

        protected static Dictionary<string, string> Extras(params string[] pairs)
        {
            var extras = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2) extras[pairs[i]] = pairs[i + 1];
            return extras;
        }

        protected Account Account(string username)
        {
            lock (Portal.Store.Sync) return Portal.Store.FindUser(username);
        }
    }
}
