/*
 * Carries the drawer view, its slide offset and its new state to drawer event handlers.
 */
using Android.Views;
using System;

namespace LanveBex.Library.Droid
{
    public class ActionBarDrawerEventArgs : EventArgs
    {
        public View DrawerView { get; set; }
        public float SlideOffset { get; set; }
        public int NewState { get; set; }
    }
}
