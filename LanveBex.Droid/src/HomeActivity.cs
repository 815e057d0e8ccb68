using System;

using Android.App;
using Android.Widget;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Content.Res;

using LanveBex.Library;
using LanveBex.Library.Droid;
using LanveBex.Library.Droid.Security;
using LanveBex.Droid;
using LanveBex.Droid.Fragments;

using Android.Gms.Analytics;

namespace LanveBex.Droid
{
  /// <summary>
  /// SingleTop reuses an existing Home instance at the top of the stack instead of stacking a
  /// second copy.
  /// </summary>
  [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation)]
  public class HomeActivity : FragmentActivity
  {
    private Tracker tracker = null;
    private MyActionBarDrawerToggle m_DrawerToggle;
    private string m_DrawerTitle;
    private string m_Title;
    private DrawerLayout m_Drawer;
    /// <summary>
    /// Order must match the positions handled in ListItemClicked: 0 to 2 open fragments and 3 signs
    /// out.
    /// </summary>
    private static readonly string[] Sections = 
    { 
      "Film Bags", "My Account", "Quick Share", "Sign Out" 
    };
    private ListView m_DrawerList;

    protected override void OnStart()
    {
      base.OnStart();
    }

    protected override void OnStop()
    {
      base.OnStop();

      // Hands the tracker over on stop, as on the forgot password screen; the screen view is only
      // reported again from OnCreate.
      Program.SetNullTracker(tracker);
    }

    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);

      this.RequestWindowFeature(Android.Views.WindowFeatures.Progress);
      // Registered statically so code elsewhere can reach this running home screen.
      Program.HomeActivity = this;
      this.SetContentView(Resource.Layout.Home);

      var app = (GlobalApplication)this.Application;
      this.tracker = app.DefaultTracker;

      try
      {
        this.tracker.SetScreenName("Home");
        this.tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
      }
      catch (Exception)
      {
        // Not a fan of doing this but if we can't report to analytics repository don't do anything but
        // allow the user to continue as if they can use it (that way we have some visibility on how
        // many people are using the product).
      }

      var g = new Android.Graphics.Drawables.ColorDrawable(Resources.GetColor(Android.Resource.Color.Transparent));
      g.Bounds = new Android.Graphics.Rect(0, 0, 0, 0);
      this.ActionBar.SetIcon(g);

      // Both titles start as the activity title; m_Title then follows the selected section while
      // the open drawer shows m_DrawerTitle.
      m_Title = m_DrawerTitle = this.Title;
      m_Drawer = FindViewById<DrawerLayout>(Resource.Id.drawerLayout);
      m_DrawerList = FindViewById<ListView>(Resource.Id.drawerList);

      // Setup the list view that will contain the side menu items/links
      m_DrawerList.Adapter = new ArrayAdapter<String>(this, Resource.Layout.DrawerListItem, Sections);
      m_DrawerList.ItemClick += (sender, args) => ListItemClicked(args.Position);

      // Set the drawer shadow
      m_Drawer.SetDrawerShadow(Resource.Drawable.drawer_shadow, (int)Android.Views.GravityFlags.Start);
      m_DrawerToggle = new MyActionBarDrawerToggle
      (
        this, // host Activity
        m_Drawer, // DrawerLayout object
        Resource.Drawable.ic_drawer, // nav drawer icon to replace 'Up' caret
        Resource.String.openDrawer, // "open drawer" description
        Resource.String.closeDrawer // "close drawer" description
      );

      m_DrawerToggle.DrawerClosed += (o, args) =>
      {
        ActionBar.Title = m_Title;
        // Rebuilding the menu makes OnPrepareOptionsMenu hide or show items for the new drawer
        // state.
        InvalidateOptionsMenu();
      };

      m_DrawerToggle.DrawerOpened += (o, args) =>
      {
        ActionBar.Title = m_DrawerTitle;
        InvalidateOptionsMenu();
      };

      m_Drawer.SetDrawerListener(m_DrawerToggle);

      // We do the default selection but ONLY if we aren't being re-created by android  
      if (savedInstanceState == null)
      {
        ListItemClicked(0);
      }

      this.ActionBar.SetDisplayHomeAsUpEnabled(true);
      this.ActionBar.SetHomeButtonEnabled(true);
    }

    protected override void OnPostCreate(Android.OS.Bundle savedInstanceState)
    {
      base.OnPostCreate(savedInstanceState);
      // Syncs the drawer icon with the drawer's restored open or closed state, which is only known
      // after OnCreate.
      m_DrawerToggle.SyncState();
    }

    public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
    {
      base.OnConfigurationChanged(newConfig);
      m_DrawerToggle.OnConfigurationChanged(newConfig);
    }

    public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
    {
      // The drawer toggle consumes taps on the home icon to open or close the drawer.
      if (m_DrawerToggle.OnOptionsItemSelected(item))
        return true;

      return base.OnOptionsItemSelected(item);
    }

    private void ListItemClicked(int position)
    {
      try
      {
        Android.Support.V4.App.Fragment frag = null;

        // Sign the user out, close the app (ready for them to sign-in again later)
        if (position == 3)
          SignOut();
        else
        {
          switch (position)
          {
            case 0:
              frag = new FilmBagsFragment();
              break;

            case 1:
              frag = new MyAccountBrowserFragment();
              break;

            case 2:
              frag = new FastXRaysFragment();
              break;
          }

          try
          {
            base.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.fragmentContainer, frag).Commit();

            m_DrawerList.SetItemChecked(position, true);

            ActionBar.Title = m_Title = Sections[position];
          }
          catch (Exception)
          {
          }

          // Close the drawer
          m_Drawer.CloseDrawer(m_DrawerList);
        }
      }
      catch (Exception)
      {
      }
    }

    public override bool OnPrepareOptionsMenu(Android.Views.IMenu menu)
    {
      // While the drawer is open every action item is hidden so only the menu is actionable.
      var drawerOpen = m_Drawer.IsDrawerOpen(m_DrawerList);

      for (int i = 0; i < menu.Size(); i++)
        menu.GetItem(i).SetVisible(!drawerOpen);

      return base.OnPrepareOptionsMenu(menu);
    }

    protected override void OnResume()
    {
      base.OnResume();
      // Clears the access code each time this screen comes back to the foreground.
      Library.Droid.Program.CurrentAccessCode = string.Empty;
    }

    public override void OnBackPressed()
    {
      // Disable the back button
      return;
    }

    public void SignOut()
    {
      // Allow the user to sign out
      // Clear out the settings
      LanveBex.Library.Droid.Program.AuthUserGUID = string.Empty;
      LanveBex.Library.Droid.Program.ClearCurrentDetails();
      LanveBex.Library.Droid.Program.ClearSession(this);

      // Remove the stored credentials (if present)
      try
      {
        var username = LanveBex.Library.Droid.Security.Settings.GetUsername(this);

        // Only an existing username has a key store entry to delete; the username is then blanked
        // so no stale credentials remain.
        if (!string.IsNullOrWhiteSpace(username))
        {
          var store = new KeyStoreHelper(this);
          store.Delete(username);

          LanveBex.Library.Droid.Security.Settings.SaveUsername(this, "");
        }
      }
      catch (Exception)
      {
        // Security: continue silently so the sign-out process isn't interrupted and nothing is shown to the user
      }
      
      // Force the app to close (return to login screen)
      this.Finish();
    }
  }
}
