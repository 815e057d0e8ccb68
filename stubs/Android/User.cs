// Stand-in for the person holding the phone: the taps, typing, menu choices, system intents and
// broadcasts the Device program and the tests send to the app, and a reading of the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
    /// <summary>
    /// What a user can do to the phone. Each call runs on the UI thread and throws when the
    /// screen has no such view, item or button.
    /// </summary>
    public static class User
    {
        static View Find(string viewId)
        {
            int id = Phone.ResourceId("Id", viewId);
            var screen = Phone.Screen;
            var view = id == 0 || screen == null ? null : screen.FindViewById(id);
            if (view == null) throw new ArgumentException("No view '" + viewId + "' on this screen.");
            return view;
        }

        static Activity Current
        {
            get
            {
                var current = Phone.Current;
                if (current == null) throw new InvalidOperationException("No screen is shown.");
                return current;
            }
        }

        /// <summary>The options menu items the user sees now: the ones `menu` can pick and `screen` lists.</summary>
        static IEnumerable<IMenuItem> ShownMenu(Activity activity)
        {
            return activity.BuildMenu().Items.Where(i => i.IsVisible);
        }

        public static void Type(string viewId, string text)
        {
            Phone.Run(() =>
            {
                var field = Find(viewId) as TextView;
                if (field == null) throw new ArgumentException("'" + viewId + "' takes no text.");
                field.Text = text;
            });
        }

        public static void Tap(string viewId)
        {
            Phone.Run(() => Find(viewId).PerformClick());
        }

        public static void Item(string viewId, int position)
        {
            Phone.Run(() =>
            {
                var list = Find(viewId) as ListView;
                if (list == null) throw new ArgumentException("'" + viewId + "' is not a list.");
                list.PerformItemClick(position);
            });
        }

        public static void Menu(string title)
        {
            Phone.Run(() =>
            {
                var activity = Current;
                var item = ShownMenu(activity).FirstOrDefault(i => string.Equals(i.Title, title, StringComparison.OrdinalIgnoreCase));
                if (item == null) throw new ArgumentException("No menu item '" + title + "'.");
                activity.OnOptionsItemSelected(item);
            });
        }

        public static void Up()
        {
            Phone.Run(() => Current.OnOptionsItemSelected(new MenuItem(Android.Resource.Id.Home, "Home")));
        }

        public static void Back()
        {
            Phone.Run(() =>
            {
                var dialog = Phone.Dialogs.LastOrDefault();
                // Back calls Dismiss on the dialog; on Android, Back cancels a dialog instead,
                // which runs its cancel listener and does nothing when the dialog is not
                // cancelable.
                if (dialog != null) dialog.Dismiss();
                else Current.OnBackPressed();
            });
        }

        /// <summary>Presses a button, or picks an item, of the dialog on the screen.</summary>
        public static void Press(string text)
        {
            Phone.Run(() =>
            {
                var dialog = Phone.Dialogs.LastOrDefault();
                if (dialog == null) throw new InvalidOperationException("No dialog is shown.");
                if (!dialog.Choose(text)) throw new ArgumentException("The dialog has no '" + text + "'.");
            });
        }

        public static void Date(string viewId, string date)
        {
            Tap(viewId);
            Phone.Settle();
            Press(date);
        }

        /// <summary>Starts an activity, or shows a fragment on the home screen, as `am start` would.</summary>
        public static void Start(string name, IDictionary<string, string> extras)
        {
            Phone.Run(() =>
            {
                var type = Phone.AppAssembly.GetTypes().FirstOrDefault(t => t.Name == name);
                if (type == null) throw new ArgumentException("The app has no '" + name + "'.");
                if (typeof(Android.Support.V4.App.Fragment).IsAssignableFrom(type))
                {
                    var home = Current as Android.Support.V4.App.FragmentActivity;
                    if (home == null) throw new InvalidOperationException("Fragments are shown on the home screen.");
                    home.SupportFragmentManager.BeginTransaction().Replace(Phone.ResourceId("Id", "fragmentContainer"), (Android.Support.V4.App.Fragment)Activator.CreateInstance(type)).Commit();
                    return;
                }
                var intent = new Intent(Phone.Application, type);
                foreach (var extra in extras) intent.PutExtra(extra.Key, extra.Value);
                Phone.Application.StartActivity(intent);
            });
        }

        public static void Open(string url)
        {
            Phone.Run(() => Phone.Application.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)) { FromOutside = true }));
        }

        public static void Sms(string text)
        {
            var intent = new Intent("android.provider.Telephony.SMS_RECEIVED");
            intent.PutExtra("pdus", Java.Lang.Object.Wrap(new object[] { Android.Telephony.SmsMessage.ToPdu(text) }));
            Phone.Broadcast(intent);
        }

        public static void Push(string text)
        {
            var intent = new Intent("com.google.android.c2dm.intent.RECEIVE");
            intent.PutExtra("from", "gcm");
            intent.PutExtra("message", text);
            Phone.Broadcast(intent);
        }

        public static void TokenRefresh()
        {
            Android.Gms.Gcm.Iid.InstanceID.Rotate();
            Phone.Broadcast(new Intent("com.google.android.gms.iid.InstanceID"));
        }

        /// <summary>The current screen: its activity and title, a shown dialog, and what its views read.</summary>
        public static string Screen()
        {
            string result = null;
            Phone.Run(() =>
            {
                var text = new StringBuilder();
                var current = Phone.Current;
                text.AppendLine(current == null ? "(no screen)" : "screen: " + current.Describe());
                if (current != null)
                {
                    foreach (var line in current.ContentView.Texts()) text.AppendLine("  " + line.Replace("\r\n", " / ").Replace("\n", " / "));
                    var titles = ShownMenu(current).Select(i => i.Title).ToList();
                    if (titles.Count > 0) text.AppendLine("  menu: " + string.Join(" / ", titles));
                }
                foreach (var dialog in Phone.Dialogs) text.AppendLine(dialog.Describe());
                result = text.ToString().TrimEnd();
            });
            return result;
        }
    }
}
