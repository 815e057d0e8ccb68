// Stand-in for Android.App: activities with their lifecycle and back stack, the application
// class, services, dialogs and notifications. What the user would see goes to the phone's log.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    public class Application : ContextWrapper
    {
        public Application()
        {
        }

        public Application(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public virtual void OnCreate()
        {
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        readonly Activity activity;

        internal ActionBar(Activity activity)
        {
            this.activity = activity;
        }

        public string Title
        {
            get { return activity.Title; }
            set { activity.Title = value; }
        }

        public void SetIcon(Android.Graphics.Drawables.Drawable icon) { }
        /// <summary>
        /// Does nothing in this stub, unlike Android, which shows the up arrow.
        /// </summary>
        public void SetDisplayHomeAsUpEnabled(bool value) { }
        public void SetHomeButtonEnabled(bool value) { }
    }

    public class Activity : ContextWrapper
    {
        ActionBar actionBar;
        ViewGroup content;
        internal bool Started, Resumed, Destroyed;

        public Intent Intent { get; set; }
        public Application Application { get; private set; }
        public string Title { get; set; }
        public bool IsFinishing { get; private set; }
        /// <summary>
        /// Never null in this stub; on Android it is null when the activity's theme has no action
        /// bar.
        /// </summary>
        public ActionBar ActionBar { get { return actionBar ?? (actionBar = new ActionBar(this)); } }
        public LayoutInflater LayoutInflater { get { return new LayoutInflater(this); } }
        public MenuInflater MenuInflater { get { return new MenuInflater(); } }

        /// <summary>The views the activity shows, as set by SetContentView.</summary>
        public ViewGroup ContentView
        {
            get { return content ?? (content = new FrameLayout(this)); }
        }

        public virtual void SetContentView(int layoutResId)
        {
            ContentView.RemoveAllViews();
            ContentView.AddView(LayoutInflater.Inflate(layoutResId, null));
        }

        public View FindViewById(int id)
        {
            return ContentView.FindViewById(id);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return ContentView.FindViewById(id) as T;
        }

        public void RunOnUiThread(Action action)
        {
            if (Phone.OnUiThread) action();
            else Phone.Post(action);
        }

        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            Phone.Post(() => Close(this));
        }

        public bool RequestWindowFeature(WindowFeatures feature) { return true; }
        public void SetProgress(int progress) { }
        public void InvalidateOptionsMenu() { }

        /// <summary>
        /// These are empty in this stub, so a subclass that skips the base call still works;
        /// Android throws SuperNotCalledException for a lifecycle override that does not call its
        /// base.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnBackPressed() { Finish(); }
        public virtual bool OnCreateOptionsMenu(IMenu menu) { return true; }
        public virtual bool OnPrepareOptionsMenu(IMenu menu) { return true; }
        public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }

        internal virtual void AfterStart() { }
        internal virtual void AfterResume() { }
        internal virtual void AfterStop() { }
        internal virtual void AfterDestroy() { }

        /// <summary>The options menu as the activity (and its fragments) builds it now.</summary>
        public Menu BuildMenu()
        {
            var menu = new Menu();
            OnCreateOptionsMenu(menu);
            OnPrepareOptionsMenu(menu);
            return menu;
        }

        /// <summary>Starts the activity an intent names, or hands the intent to another app.</summary>
        internal static void Launch(Intent intent)
        {
            var type = intent.ComponentType;
            if (type == null && intent.Action == Intent.ActionView && intent.Data != null)
            {
                type = Phone.AppAssembly.GetTypes().FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>()
                    .Any(f => f.Actions.Contains(Intent.ActionView) && f.DataScheme == intent.Data.Scheme));
            }
            if (type == null)
            {
                Leave(intent);
                return;
            }
            var attribute = type.GetCustomAttribute<ActivityAttribute>() ?? new ActivityAttribute();
            var top = Phone.Current;
            if (top != null && top.GetType() == type && attribute.LaunchMode == LaunchMode.SingleTop && !intent.FromOutside)
            {
                top.Intent = intent;
                top.OnNewIntent(intent);
                return;
            }
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.Application = Phone.Application;
            activity.Title = attribute.Label;
            lock (Phone.Activities) Phone.Activities.Add(activity);
            if (top != null) top.Pause();
            activity.OnCreate(null);
            if (!activity.IsFinishing)
            {
                activity.Start();
                activity.OnPostCreate(null);
                activity.Resume();
            }
            if (top != null && Phone.Current != top) top.Stop();
        }

        static void Leave(Intent intent)
        {
            if (intent.Action == "android.intent.action.CHOOSER")
            {
                var target = (Intent)intent.Extras.Get(Intent.ExtraIntent);
                Phone.Log("chooser: " + intent.GetStringExtra(Intent.ExtraTitle) + " | " + target.Type + " | " + target.GetStringExtra(Intent.ExtraText));
            }
            else if (intent.Data != null)
            {
                Phone.Log("browser: " + intent.Data);
            }
            else
            {
                Phone.Log("intent: " + intent.Action);
            }
        }

        /// <summary>Stops and destroys a finished activity and brings back the one below it.</summary>
        internal static void Close(Activity activity)
        {
            bool wasTop;
            lock (Phone.Activities)
            {
                if (!Phone.Activities.Contains(activity)) return;
                wasTop = Phone.Activities.Last() == activity;
            }
            // The finished activity is destroyed before the one below resumes; Android resumes the
            // one below first, then stops and destroys the finished one.
            activity.Destroy();
            lock (Phone.Activities) Phone.Activities.Remove(activity);
            Phone.Log("closed: " + activity.GetType().Name);
            var below = Phone.Current;
            if (wasTop && below != null && !below.Resumed)
            {
                if (!below.Started) below.OnRestart();
                below.Start();
                below.Resume();
            }
        }

        void Start()
        {
            if (Started) return;
            Started = true;
            OnStart();
            AfterStart();
        }

        /// <summary>Brings the activity to the front; the user now sees it.</summary>
        void Resume()
        {
            Resumed = true;
            OnResume();
            AfterResume();
            Phone.Log("screen: " + Describe());
        }

        void Pause()
        {
            if (!Resumed) return;
            Resumed = false;
            OnPause();
        }

        void Stop()
        {
            if (!Started) return;
            Started = false;
            OnStop();
            AfterStop();
        }

        internal void Destroy()
        {
            if (Destroyed) return;
            IsFinishing = true;
            Pause();
            Stop();
            Destroyed = true;
            AfterDestroy();
            OnDestroy();
        }

        public string Describe()
        {
            return GetType().Name + " \"" + Title + "\"";
        }
    }

    public abstract class Service : ContextWrapper
    {
        internal virtual void Deliver(Intent intent) { }
    }

    public abstract class IntentService : Service
    {
        protected IntentService(string name)
        {
        }

        protected abstract void OnHandleIntent(Intent intent);

        internal override void Deliver(Intent intent)
        {
            // Each intent runs on its own task here, so two can run at once, and a throw is only
            // logged; Android's IntentService handles intents one at a time on a single worker
            // thread.
            Task.Run(() =>
            {
                try
                {
                    OnHandleIntent(intent);
                }
                catch (Exception e)
                {
                    Phone.Log("crash: " + e.Message);
                }
            });
        }
    }

    #region Dialogs

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public string TitleText { get; internal set; }
        public View Content { get; internal set; }

        /// <summary>
        /// Only recorded and logged in this stub; nothing is drawn.
        /// </summary>
        public virtual void Show()
        {
            Phone.Dialogs.Add(this);
            Phone.Log(Describe());
        }

        public virtual void Dismiss()
        {
            Phone.Dialogs.Remove(this);
        }

        public void Hide()
        {
            Dismiss();
        }

        public virtual string Describe()
        {
            return "dialog: " + TitleText;
        }

        public virtual IEnumerable<string> Choices { get { return new string[0]; } }

        /// <summary>Presses a button or picks an item by its text; false when there is none.</summary>
        public virtual bool Choose(string text) { return false; }
    }

    public class AlertDialog : Dialog
    {
        internal string Message;
        internal string[] Items;
        internal EventHandler<DialogClickEventArgs> ItemHandler;
        internal readonly List<Tuple<string, int, EventHandler<DialogClickEventArgs>>> Buttons = new List<Tuple<string, int, EventHandler<DialogClickEventArgs>>>();

        public override string Describe()
        {
            var text = Message;
            var custom = Content as TextView;
            if (text == null && custom != null) text = custom.Text;
            var line = "dialog: " + TitleText + " | " + text;
            if (Items != null) line += " | items: " + string.Join(" / ", Items);
            if (Buttons.Count > 0) line += " | buttons: " + string.Join(" / ", Buttons.Select(b => b.Item1));
            return line;
        }

        public override IEnumerable<string> Choices
        {
            get { return (Items ?? new string[0]).Concat(Buttons.Select(b => b.Item1)); }
        }

        public override bool Choose(string text)
        {
            int item = Items == null ? -1 : Array.FindIndex(Items, i => string.Equals(i, text, StringComparison.OrdinalIgnoreCase));
            if (item >= 0)
            {
                Dismiss();
                ItemHandler(this, new DialogClickEventArgs(item));
                return true;
            }
            var button = Buttons.FirstOrDefault(b => string.Equals(b.Item1, text, StringComparison.OrdinalIgnoreCase));
            if (button == null) return false;
            Dismiss();
            if (button.Item3 != null) button.Item3(this, new DialogClickEventArgs(button.Item2));
            return true;
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context)
            {
            }

            public Builder SetTitle(string title) { dialog.TitleText = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }

            public Builder SetCustomTitle(View view)
            {
                var text = view as TextView;
                dialog.TitleText = text == null ? null : text.Text;
                return this;
            }

            public Builder SetView(View view) { dialog.Content = view; return this; }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Items = items;
                dialog.ItemHandler = handler;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { return Button(text, -1, handler); }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { return Button(text, -2, handler); }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { return Button(text, -3, handler); }

            Builder Button(string text, int which, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Buttons.Add(Tuple.Create(text, which, handler));
                return this;
            }

            public AlertDialog Create() { return dialog; }

            public AlertDialog Show()
            {
                dialog.Show();
                return dialog;
            }
        }
    }

    public class ProgressDialog : Dialog
    {
        string message;

        /// <summary>
        /// Title, indeterminate and cancelable are ignored, and the dialog is only logged, never
        /// added to the open dialogs, unlike Android, which shows it.
        /// </summary>
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate, bool cancelable)
        {
            var dialog = new ProgressDialog { message = message };
            Phone.Log("progress: " + message);
            return dialog;
        }

        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
        {
            return Show(context, title, message, indeterminate, false);
        }

        /// <summary>
        /// Only logs; the dialog is never removed from anywhere, since Show never added it.
        /// </summary>
        public override void Dismiss()
        {
            Phone.Log("progress done: " + message);
        }
    }

    public class DatePickerDialog : Dialog
    {
        readonly EventHandler<DateSetEventArgs> handler;

        /// <summary>
        /// The starting year, month and day are ignored in this stub; Android shows them as the
        /// initial date.
        /// </summary>
        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
        {
            handler = callBack;
            TitleText = "date picker";
        }

        /// <summary>Sets the date the user picked, as dd/MM/yyyy.</summary>
        public override bool Choose(string text)
        {
            DateTime date;
            if (!DateTime.TryParseExact(text, "dd/MM/yyyy", null, System.Globalization.DateTimeStyles.None, out date)) return false;
            Dismiss();
            handler(this, new DateSetEventArgs(date));
            return true;
        }

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DateTime date)
            {
                Date = date;
            }

            public DateTime Date { get; private set; }
        }
    }

    #endregion

    #region Notifications

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 1073741824
    }

    public class PendingIntent : Java.Lang.Object
    {
        /// <summary>
        /// Returns an empty object in this stub; the intent, request code and flags are dropped, so
        /// tapping a notification cannot start anything.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent();
        }
    }

    public class Notification : Java.Lang.Object
    {
        public string Title;
        public string Text;

        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context)
            {
            }

            /// <summary>
            /// The icon is ignored in this stub, as are auto-cancel and the content intent below.
            /// </summary>
            public Builder SetSmallIcon(int icon) { return this; }
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) { return this; }
            public Builder SetContentIntent(PendingIntent intent) { return this; }
            public Notification Build() { return notification; }
        }
    }

    public class NotificationManager : Java.Lang.Object
    {
        /// <summary>
        /// Only logs; the id is ignored, whereas Android replaces an earlier notification posted
        /// with the same id.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            Phone.Log("notification: " + notification.Title + " | " + notification.Text);
        }
    }

    #endregion
}
