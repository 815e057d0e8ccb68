// Stand-in for the Android Support v4 library: fragments inside a FragmentActivity with their
// lifecycle and options menus, the navigation drawer and its toggle, and local broadcasts.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    public class Fragment : Java.Lang.Object
    {
        public Android.App.Activity Activity { get; internal set; }
        public View View { get; internal set; }
        public Context Context { get { return Activity; } }
        public bool RetainInstance { get; set; }
        public bool HasOptionsMenu { get; set; }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }
    }

    public class FragmentActivity : Android.App.Activity
    {
        FragmentManager manager;

        public FragmentManager SupportFragmentManager
        {
            get { return manager ?? (manager = new FragmentManager(this)); }
        }

        internal IEnumerable<Fragment> Fragments
        {
            get { return manager == null ? new Fragment[0] : manager.Shown.Values.ToList(); }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            foreach (var fragment in Fragments.Where(f => f.HasOptionsMenu)) fragment.OnCreateOptionsMenu(menu, MenuInflater);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            return Fragments.Where(f => f.HasOptionsMenu).Any(f => f.OnOptionsItemSelected(item));
        }

        internal override void AfterStart() { foreach (var f in Fragments) f.OnStart(); }
        internal override void AfterResume() { foreach (var f in Fragments) f.OnResume(); }
        /// <summary>
        /// Fragments receive OnPause only alongside OnStop here; Android pauses them when their
        /// activity pauses, before it stops.
        /// </summary>
        internal override void AfterStop() { foreach (var f in Fragments) { f.OnPause(); f.OnStop(); } }
        internal override void AfterDestroy() { foreach (var f in Fragments) f.OnDestroyView(); }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly FragmentActivity Activity;
        internal readonly Dictionary<int, Fragment> Shown = new Dictionary<int, Fragment>();

        internal FragmentManager(FragmentActivity activity)
        {
            Activity = activity;
        }

        public FragmentTransaction BeginTransaction()
        {
            return new FragmentTransaction(this);
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Tuple<int, Fragment>> replacements = new List<Tuple<int, Fragment>>();

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            replacements.Add(Tuple.Create(containerViewId, fragment));
            return this;
        }

        /// <summary>Shows the fragments once the current UI work is done, as Android commits.</summary>
        public int Commit()
        {
            Phone.Post(() =>
            {
                var activity = manager.Activity;
                foreach (var replacement in replacements)
                {
                    Fragment old;
                    if (manager.Shown.TryGetValue(replacement.Item1, out old) && activity.Started)
                    {
                        old.OnPause();
                        old.OnStop();
                    }
                    if (old != null) old.OnDestroyView();
                    var fragment = replacement.Item2;
                    var container = (ViewGroup)activity.FindViewById(replacement.Item1);
                    fragment.Activity = activity;
                    var view = fragment.OnCreateView(activity.LayoutInflater, container, null);
                    fragment.View = view;
                    container.RemoveAllViews();
                    if (view != null) container.AddView(view);
                    manager.Shown[replacement.Item1] = fragment;
                    if (activity.Started) fragment.OnStart();
                    if (activity.Resumed) fragment.OnResume();
                    Phone.Log("fragment: " + fragment.GetType().Name);
                }
            });
            // Always returns 0; Android's commit returns the back stack entry id, or a negative
            // number when the transaction was not added to the back stack.
            return 0;
        }
    }

    /// <summary>
    /// Opens and closes the drawer from the action bar's home button.
    /// </summary>
    public class ActionBarDrawerToggle : Java.Lang.Object, Android.Support.V4.Widget.DrawerLayout.IDrawerListener
    {
        readonly Android.Support.V4.Widget.DrawerLayout drawer;

        /// <summary>
        /// Only the drawer is kept; the image and description ids are ignored, and SyncState and
        /// the drawer callbacks below do nothing, where the support library's toggle draws and
        /// animates the home indicator.
        /// </summary>
        public ActionBarDrawerToggle(Android.App.Activity activity, Android.Support.V4.Widget.DrawerLayout drawerLayout, int drawerImageRes, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            drawer = drawerLayout;
        }

        public virtual void OnDrawerClosed(View drawerView) { }
        public virtual void OnDrawerOpened(View drawerView) { }
        public virtual void OnDrawerSlide(View drawerView, float slideOffset) { }
        public virtual void OnDrawerStateChanged(int newState) { }
        public void SyncState() { }
        public void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }

        public bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item == null || item.ItemId != Android.Resource.Id.Home) return false;
            if (drawer.IsDrawerOpen(null)) drawer.CloseDrawer(null);
            else drawer.OpenDrawer(null);
            return true;
        }
    }
}

namespace Android.Support.V4.Widget
{
    /// <summary>
    /// A layout whose second child is a drawer that is either open or closed.
    /// </summary>
    public class DrawerLayout : ViewGroup
    {
        IDrawerListener listener;
        bool open;

        public DrawerLayout(Context context) : base(context)
        {
        }

        public interface IDrawerListener
        {
            void OnDrawerClosed(View drawerView);
            void OnDrawerOpened(View drawerView);
            void OnDrawerSlide(View drawerView, float slideOffset);
            void OnDrawerStateChanged(int newState);
        }

        public void SetDrawerShadow(int resId, int gravity) { }

        public override IEnumerable<string> Texts()
        {
            return open || ChildCount == 0 ? base.Texts() : GetChildAt(0).Texts();
        }
        public void SetDrawerListener(IDrawerListener value) { listener = value; }
        /// <summary>
        /// The view argument is ignored and one flag covers the drawer, where the support library
        /// checks the drawer view it is given.
        /// </summary>
        public bool IsDrawerOpen(View drawerView) { return open; }

        public void OpenDrawer(View drawerView)
        {
            // Opens at once and calls only OnDrawerOpened; the support library animates the
            // drawer, reporting OnDrawerSlide and OnDrawerStateChanged before OnDrawerOpened.
            if (open) return;
            open = true;
            Phone.Log("drawer opened");
            if (listener != null) listener.OnDrawerOpened(drawerView);
        }

        public void CloseDrawer(View drawerView)
        {
            if (!open) return;
            open = false;
            Phone.Log("drawer closed");
            if (listener != null) listener.OnDrawerClosed(drawerView);
        }
    }
}

namespace Android.Support.V4.Content
{
    /// <summary>
    /// Delivers broadcasts inside the app to the receivers registered with it.
    /// </summary>
    public class LocalBroadcastManager : Java.Lang.Object
    {
        static readonly LocalBroadcastManager instance = new LocalBroadcastManager();

        public static LocalBroadcastManager GetInstance(Context context)
        {
            return instance;
        }

        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Phone.LocalReceivers) Phone.LocalReceivers.Add(new KeyValuePair<IntentFilter, BroadcastReceiver>(filter, receiver));
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Phone.LocalReceivers) Phone.LocalReceivers.RemoveAll(r => r.Value == receiver);
        }

        public bool SendBroadcast(Intent intent)
        {
            List<KeyValuePair<IntentFilter, BroadcastReceiver>> receivers;
            lock (Phone.LocalReceivers) receivers = Phone.LocalReceivers.Where(r => r.Key.Matches(intent)).ToList();
            Phone.Post(() =>
            {
                foreach (var receiver in receivers) receiver.Value.OnReceive(Phone.Application, intent);
            });
            return receivers.Count > 0;
        }
    }
}

namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            public const int Home = 16908332;
        }

        public static class Color
        {
            public const int Transparent = 17170445;
        }
    }
}
