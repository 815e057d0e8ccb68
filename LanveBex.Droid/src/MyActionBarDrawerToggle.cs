/*
 * Turns the drawer toggle's open and close callbacks into .NET events that the home screen can
 * subscribe to. The base method runs first, so the toggle has updated its own state before any
 * handler runs.
 */
using System;
using Android.App;
using Android.Support.V4.Widget;
using Android.Views;
using LanveBex.Library.Droid;

namespace LanveBex.Droid
{
    /// <summary>
    /// The drawer toggle of the home screen; it raises events when the drawer opens and closes.
    /// </summary>
    public class MyActionBarDrawerToggle : Android.Support.V4.App.ActionBarDrawerToggle
    {
        public event EventHandler<ActionBarDrawerEventArgs> DrawerClosed;
        public event EventHandler<ActionBarDrawerEventArgs> DrawerOpened;

        public MyActionBarDrawerToggle(Activity host, DrawerLayout drawerLayout, int drawerImageRes, int openDrawerContentRes, int closeDrawerContentRes)
            : base(host, drawerLayout, drawerImageRes, openDrawerContentRes, closeDrawerContentRes)
        {
        }

        public override void OnDrawerClosed(View drawerView)
        {
            base.OnDrawerClosed(drawerView);
            // With no subscribers the event is null, so the check keeps the callback from
            // throwing.
            if (DrawerClosed != null)
            {
                DrawerClosed(this, new ActionBarDrawerEventArgs { DrawerView = drawerView });
            }
        }

        public override void OnDrawerOpened(View drawerView)
        {
            base.OnDrawerOpened(drawerView);
            if (DrawerOpened != null)
            {
                DrawerOpened(this, new ActionBarDrawerEventArgs { DrawerView = drawerView });
            }
        }
    }
}
