// Stand-in for Android.Content, Android.Content.PM, Android.Content.Res, Android.OS and
// Android.Net: contexts, intents, receivers, preferences, the package manager (answering from
// the app's manifest), bundles, URIs and connectivity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Host;
using Android.OS;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string ClipboardService = "clipboard";
        public const string NotificationService = "notification";
        public const string ConnectivityService = "connectivity";

        public virtual string PackageName { get { return (string)Phone.Manifest.Attribute("package"); } }
        public virtual PM.PackageManager PackageManager { get { return new PM.PackageManager(); } }
        public virtual Res.Resources Resources { get { return new Res.Resources(); } }
        public virtual Res.AssetManager Assets { get { return new Res.AssetManager(); } }

        public virtual void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
        }

        public virtual void StartActivity(Intent intent)
        {
            // This posts Activity.Launch to the phone, so the activity starts later and not during
            // this call, as on Android.
            Phone.Post(() => Activity.Launch(intent));
        }

        public virtual void StartService(Intent intent)
        {
            // Builds a new service instance on every call and delivers the intent at once on the
            // caller's thread, where Android reuses a running service and calls it later on the
            // main thread.
            var service = (Service)Activator.CreateInstance(intent.ComponentType, true);
            service.Deliver(intent);
        }

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case InputMethodService: return new Views.InputMethods.InputMethodManager();
                case ClipboardService: return new Text.ClipboardManager();
                case NotificationService: return new NotificationManager();
                case ConnectivityService: return new Net.ConnectivityManager();
            }
            return null;
        }

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            Phone.Receivers.Add(new KeyValuePair<IntentFilter, BroadcastReceiver>(filter, receiver));
            return null;
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            // Removing a receiver that was never registered does nothing here, where Android
            // throws IllegalArgumentException.
            Phone.Receivers.RemoveAll(r => r.Value == receiver);
        }

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            Dictionary<string, string> values;
            lock (Phone.Preferences)
            {
                if (!Phone.Preferences.TryGetValue(name, out values))
                {
                    values = new Dictionary<string, string>();
                    Phone.Preferences[name] = values;
                }
            }
            return new SharedPreferences(values);
        }
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper()
        {
        }

        public ContextWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
        {
        }
    }

    public interface IDialogInterface
    {
        void Dismiss();
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; private set; }
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
    }

    /// <summary>
    /// Preferences kept in memory for the run of the phone.
    /// </summary>
    class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        readonly Dictionary<string, string> values;

        public SharedPreferences(Dictionary<string, string> values)
        {
            this.values = values;
        }

        public string GetString(string key, string defValue)
        {
            lock (values)
            {
                string value;
                return values.TryGetValue(key, out value) ? value : defValue;
            }
        }

        /// <summary>
        /// Gives back the same object, so each PutString or Remove changes the stored values at
        /// once and Commit has nothing left to do, where Android's editor keeps its changes apart
        /// until Commit or Apply.
        /// </summary>
        public ISharedPreferencesEditor Edit() { return this; }

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            lock (values) values[key] = value;
            return this;
        }

        public ISharedPreferencesEditor Remove(string key)
        {
            lock (values) values.Remove(key);
            return this;
        }

        public bool Commit() { return true; }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionScreenOff = "android.intent.action.SCREEN_OFF";
        public const string ActionScreenOn = "android.intent.action.SCREEN_ON";
        public const string ActionUserPresent = "android.intent.action.USER_PRESENT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context context, Type type)
        {
            ComponentType = type;
        }

        public string Action { get; set; }
        public Type ComponentType { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public Bundle Extras { get; private set; }

        /// <summary>Sent by another app, so it starts a new instance even of a single-top activity.</summary>
        internal bool FromOutside { get; set; }

        Bundle Bundle
        {
            get
            {
                if (Extras == null) Extras = new Bundle();
                return Extras;
            }
        }

        public Intent PutExtra(string name, string value) { Bundle.PutString(name, value); return this; }
        public Intent PutExtra(string name, bool value) { Bundle.PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, Java.Lang.Object value) { Bundle.Put(name, value); return this; }

        public Intent PutExtras(Bundle extras)
        {
            Bundle.PutAll(extras);
            return this;
        }

        public string GetStringExtra(string name)
        {
            return Extras == null ? null : Extras.GetString(name);
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent("android.intent.action.CHOOSER");
            chooser.PutExtra(ExtraIntent, target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();

        public IntentFilter()
        {
        }

        public IntentFilter(string action)
        {
            actions.Add(action);
        }

        public void AddAction(string action)
        {
            actions.Add(action);
        }

        public bool Matches(Intent intent)
        {
            // Compares only the action; Android also checks the intent's data and categories
            // before delivering it.
            return actions.Contains(intent.Action);
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; private set; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Label { get; set; }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }

    [Flags]
    public enum PackageInfoFlags
    {
        MetaData = 128
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
    }

    /// <summary>
    /// Knows one installed package: the app, as its manifest describes it.
    /// </summary>
    public class PackageManager : Java.Lang.Object
    {
        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var manifest = Phone.Manifest;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            if ((string)manifest.Attribute("package") != packageName) throw new NameNotFoundException(packageName);
            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = (string)manifest.Attribute(android + "versionName"),
                VersionCode = (int)manifest.Attribute(android + "versionCode")
            };
        }
    }
}

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object
    {
    }

    public class Resources : Java.Lang.Object
    {
        public Android.Graphics.Color GetColor(int id)
        {
            // Gives Transparent for any id, where Android gives the color resource's value and
            // throws Resources.NotFoundException for an unknown id.
            return Android.Graphics.Color.Transparent;
        }
    }

    /// <summary>
    /// Reads the files under the app's Assets folder.
    /// </summary>
    public class AssetManager : Java.Lang.Object
    {
        public Stream Open(string fileName)
        {
            // A missing asset throws System.IO.FileNotFoundException here, not the Java
            // IOException that Android's AssetManager throws.
            return File.OpenRead(Phone.AppFile("Assets", fileName));
        }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal void Put(string key, object value) { values[key] = value; }
        public void PutString(string key, string value) { values[key] = value; }
        public void PutBoolean(string key, bool value) { values[key] = value; }
        public void PutAll(Bundle other) { foreach (var pair in other.values) values[pair.Key] = pair.Value; }

        public string GetString(string key)
        {
            object value;
            return values.TryGetValue(key, out value) ? value as string : null;
        }

        public Java.Lang.Object Get(string key)
        {
            object value;
            return values.TryGetValue(key, out value) ? Java.Lang.Object.Wrap(value) : null;
        }
    }

    public class Message : Java.Lang.Object
    {
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly System.Uri uri;
        readonly string text;

        Uri(string text)
        {
            this.text = text;
            System.Uri.TryCreate(text, UriKind.Absolute, out uri);
        }

        public static Uri Parse(string text)
        {
            return new Uri(text);
        }

        public string Scheme { get { return uri == null ? null : uri.Scheme; } }
        public string Host { get { return uri == null ? null : uri.Host; } }
        /// <summary>
        /// System.Uri keeps percent-escapes in the query, where Android's Uri gives it decoded.
        /// </summary>
        public string Query { get { return uri == null ? null : uri.Query.TrimStart('?'); } }

        public override string ToString()
        {
            return text;
        }
    }

    public enum ConnectivityType
    {
        Mobile = 0,
        Wifi = 1,
        Ethernet = 9
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public ConnectivityType Type { get; set; }
        public bool IsConnected { get; set; }
    }

    /// <summary>
    /// Reports the phone's one network: wifi unless a test switched it to mobile data or none.
    /// </summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo
        {
            get { return Phone.Network.HasValue ? new NetworkInfo { Type = Phone.Network.Value, IsConnected = true } : null; }
        }

        public NetworkInfo[] GetAllNetworkInfo()
        {
            var active = ActiveNetworkInfo;
            return active == null ? new NetworkInfo[0] : new[] { active };
        }
    }
}
