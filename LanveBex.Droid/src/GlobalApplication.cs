using System;
using Android.App;
using Android.Gms.Analytics;
using Android.Runtime;

namespace LanveBex.Droid
{
    /// <summary>
    /// The application class; it holds the analytics tracker that every screen reports to.
    /// </summary>
    [Application]
    public class GlobalApplication : Application
    {
        private Tracker _tracker;

        public GlobalApplication(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public Tracker DefaultTracker
        {
            get
            {
                if (_tracker == null)
                {
                    _tracker = GoogleAnalytics.GetInstance(this).NewTracker(LanveBex.Library.Program.TrackingId);
                }
                return _tracker;
            }
        }
    }
}
