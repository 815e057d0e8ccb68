// The start: plays the phone for the app. It starts the portal stand-in on 127.0.0.1, points the
// app's server settings at it, boots the app on the Android stand-in and then reads the user's
// commands from standard input, printing what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Host;

namespace Device
{
    /// <summary>
    /// The Device program: one command a line, until quit or the end of input.
    /// </summary>
    public static class Program
    {
        const string Help = "commands: type <viewId> <text> | tap <viewId> | item <viewId> <position> | menu <title> | up | back | press <button> | choose <item> | date <viewId> <dd/MM/yyyy> | start <ActivityOrFragment> [key=value...] | open <url> | sms <text> | push <text> | tokenrefresh | network wifi|mobile|none | screen | quit";

        public static void Main(string[] args)
        {
            var portal = new PortalServer.Portal();
            portal.Log = line => Console.WriteLine("  [" + line + "]");
            portal.Start();
            LanveBex.Library.Program.APIServer = portal.BaseUrl;
            LanveBex.Library.Program.WebServer = portal.BaseUrl;
            LanveBex.Library.Program.DeviceApiServer = portal.BaseUrl;
            LanveBex.Library.Program.ForgotPasswordLink = portal.BaseUrl + "?forgot=true";

            Console.WriteLine("portal: " + portal.BaseUrl);
            foreach (var account in portal.Store.Accounts)
            {
                Console.WriteLine("login: {0} / {1} ({2} {3})", account.Email ?? account.Mobile, account.Password, account.FirstName, account.LastName);
            }
            Console.WriteLine(Help);

            Phone.Echo = line => Console.WriteLine("> " + line);
            Phone.Boot(typeof(LanveBex.Droid.LoginActivity).Assembly);
            WaitQuiet();
            Console.WriteLine(User.Screen());

            string input;
            while ((input = Console.ReadLine()) != null)
            {
                var line = input.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "quit") break;
                try
                {
                    Execute(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + (e.InnerException ?? e).Message);
                }
                WaitQuiet();
            }
            portal.Dispose();
        }

        static void Execute(string line)
        {
            var parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string command = parts[0], first = parts.Length > 1 ? parts[1] : null, rest = parts.Length > 2 ? parts[2] : null;
            string all = line.Length > command.Length ? line.Substring(command.Length).Trim() : null;
            switch (command)
            {
                case "type": User.Type(first, rest ?? string.Empty); break;
                case "tap": User.Tap(first); break;
                case "item": User.Item(first, int.Parse(rest)); break;
                case "menu": User.Menu(all); break;
                case "up": User.Up(); break;
                case "back": User.Back(); break;
                case "press":
                case "choose": User.Press(all); break;
                case "date": User.Date(first, rest); break;
                case "start":
                    var extras = (rest ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : string.Empty);
                    User.Start(first, extras);
                    break;
                case "open": User.Open(all); break;
                case "sms": User.Sms(all); break;
                case "push": User.Push(all); break;
                case "tokenrefresh": User.TokenRefresh(); break;
                case "network": Phone.Network = first == "none" ? (Android.Net.ConnectivityType?)null : (Android.Net.ConnectivityType)Enum.Parse(typeof(Android.Net.ConnectivityType), first, true); break;
                case "screen": Console.WriteLine(User.Screen()); break;
                default: Console.WriteLine("! unknown command '" + command + "'; " + Help); break;
            }
        }

        /// <summary>Waits until the app has been quiet for a moment, so output follows each command.</summary>
        static void WaitQuiet()
        {
            var until = DateTime.UtcNow.AddSeconds(10);
            int seen = -1;
            while (DateTime.UtcNow < until)
            {
                Phone.Settle();
                int now = Phone.EventCount;
                if (now == seen) return;
                seen = now;
                Thread.Sleep(400);
            }
        }
    }
}
