// Stand-in for the Android device and OS that host the app: one UI looper thread, the event log
// of what the user sees, the app's resources and manifest, and the running activities.
// It is not Android; it is just enough of a phone for the app's own code to run on.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Views;

namespace Android.Host
{
    /// <summary>
    /// The phone: boots the app, runs its UI thread and records what the screen shows.
    /// </summary>
    public static class Phone
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly List<string> events = new List<string>();
        static readonly Thread uiThread = StartLooper();

        public static Assembly AppAssembly { get; private set; }
        public static string AppDirectory { get; private set; }
        public static Application Application { get; private set; }
        public static readonly List<Activity> Activities = new List<Activity>();
        public static readonly List<Dialog> Dialogs = new List<Dialog>();
        public static readonly Dictionary<string, Dictionary<string, string>> Preferences = new Dictionary<string, Dictionary<string, string>>();
        public static readonly List<KeyValuePair<IntentFilter, BroadcastReceiver>> Receivers = new List<KeyValuePair<IntentFilter, BroadcastReceiver>>();
        public static readonly List<KeyValuePair<IntentFilter, BroadcastReceiver>> LocalReceivers = new List<KeyValuePair<IntentFilter, BroadcastReceiver>>();
        public static Net.ConnectivityType? Network = Net.ConnectivityType.Wifi;
        public static string Clipboard;
        public static Action<string> Echo;

        public static Activity Current
        {
            get { lock (Activities) { return Activities.LastOrDefault(a => !a.IsFinishing); } }
        }

        /// <summary>Loads the app, creates its application class and starts its launcher activity.</summary>
        public static void Boot(Assembly app)
        {
            AppAssembly = app;
            AppDirectory = Path.GetDirectoryName(app.Location);
            Run(() =>
            {
                var appType = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null && typeof(Application).IsAssignableFrom(t)) ?? typeof(Application);
                Application = (Application)Activator.CreateInstance(appType, IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
                Application.OnCreate();
            });
            var launcher = app.GetTypes().First(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Categories != null && f.Categories.Contains("android.intent.category.LAUNCHER")));
            Run(() => Application.StartActivity(new Intent(Application, launcher)));
        }

        /// <summary>Clears what a run of the app leaves behind: screens, dialogs, settings, events.</summary>
        public static void Reset()
        {
            Run(() =>
            {
                foreach (var a in Activities.ToList()) a.Destroy();
                lock (Activities) Activities.Clear();
                Dialogs.Clear();
                Preferences.Clear();
                LocalReceivers.Clear();
                Receivers.Clear();
                Network = Net.ConnectivityType.Wifi;
                Clipboard = null;
            });
            lock (events) events.Clear();
        }

        static Thread StartLooper()
        {
            var thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
            return thread;
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new LooperContext());
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Log("crash: " + e.GetType().Name + ": " + e.Message);
                }
            }
        }

        public static bool OnUiThread { get { return Thread.CurrentThread == uiThread; } }

        /// <summary>Queues work for the UI thread.</summary>
        public static void Post(Action action)
        {
            queue.Add(action);
        }

        /// <summary>Runs work on the UI thread and waits for it, as a tap from the user would.</summary>
        public static void Run(Action action)
        {
            if (OnUiThread)
            {
                action();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null) throw new InvalidOperationException(error.Message, error);
        }

        /// <summary>Waits until the UI thread has worked through what is queued now.</summary>
        public static void Settle()
        {
            Run(() => { });
        }

        public static void Log(string line)
        {
            lock (events)
            {
                events.Add(line);
                Monitor.PulseAll(events);
            }
            var echo = Echo;
            if (echo != null) echo(line);
        }

        public static List<string> Events
        {
            get { lock (events) { return events.ToList(); } }
        }

        /// <summary>Waits for an event containing the text, logged at or after position from.</summary>
        public static string WaitFor(string text, int from = 0, int timeoutMs = 15000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            lock (events)
            {
                while (true)
                {
                    for (int i = from; i < events.Count; i++)
                    {
                        if (events[i].Contains(text)) return events[i];
                    }
                    var left = until - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero) return null;
                    Monitor.Wait(events, left);
                }
            }
        }

        public static int EventCount
        {
            get { lock (events) { return events.Count; } }
        }

        #region Resources

        static Type ResourceClass(string kind)
        {
            var resource = AppAssembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.Namespace == AppAssembly.GetName().Name);
            return resource == null ? null : resource.GetNestedType(kind);
        }

        public static string ResourceName(string kind, int id)
        {
            var type = ResourceClass(kind);
            if (type == null) return null;
            var field = type.GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == id);
            return field == null ? null : field.Name;
        }

        public static int ResourceId(string kind, string name)
        {
            var type = ResourceClass(kind);
            var field = type == null ? null : type.GetField(name, BindingFlags.Public | BindingFlags.Static);
            return field == null ? 0 : (int)field.GetValue(null);
        }

        public static string AppFile(params string[] parts)
        {
            return Path.Combine(new[] { AppDirectory }.Concat(parts).ToArray());
        }

        public static XElement Manifest
        {
            get { return XDocument.Load(AppFile("Properties", "AndroidManifest.xml")).Root; }
        }

        #endregion

        /// <summary>The view tree the user sees now: the shown dialog's, else the current activity's.</summary>
        public static View Screen
        {
            get
            {
                var dialog = Dialogs.LastOrDefault();
                if (dialog != null) return dialog.Content;
                var current = Current;
                return current == null ? null : current.ContentView;
            }
        }

        /// <summary>Sends a system broadcast to the receivers and services that declare its action.</summary>
        public static void Broadcast(Intent intent)
        {
            Run(() =>
            {
                foreach (var type in AppAssembly.GetTypes())
                {
                    if (!type.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action))) continue;
                    if (typeof(BroadcastReceiver).IsAssignableFrom(type))
                    {
                        ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(Application, intent);
                    }
                    else if (typeof(Service).IsAssignableFrom(type))
                    {
                        ((Service)Activator.CreateInstance(type, true)).Deliver(intent);
                    }
                }
                foreach (var pair in Receivers.ToList())
                {
                    if (pair.Key.Matches(intent)) pair.Value.OnReceive(Application, intent);
                }
            });
        }
    }

    /// <summary>
    /// Sends awaited continuations back to the UI thread, as Android's main looper does.
    /// </summary>
    class LooperContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state)
        {
            Phone.Post(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            Phone.Run(() => d(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
