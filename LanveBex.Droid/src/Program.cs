/*
 * Holds static references to the app's main activities for other code to reach, and a helper that
 * sends an analytics screen view with no screen name.
 */
using System;

using static Android.Gms.Analytics.HitBuilders;

using LanveBex.Library;


namespace LanveBex.Droid
{
    public class Program : LanveBex.Library.Droid.Program
    {

        #region Global Objects & Variables

        #region Activities

        public static FilmBagActivity FilmBagActivity { get; set; }

        public static LoginActivity LoginActivity { get; set; }

        public static HomeActivity HomeActivity { get; set; }

        public static AccountActivationBrowserActivity AccountActivationBrowserActivity { get; set; }

        #endregion
        #endregion

        #region Methods

        // Google analytics
        public static void SetNullTracker(Android.Gms.Analytics.Tracker tracker)
        {
            // A null tracker or a failed send is caught and ignored, so callers never see an
            // error.
            try
            {
                // The name is cleared before the hit is built, so the screen view goes out without
                // a screen name.
                tracker.SetScreenName(null);
                tracker.Send((new ScreenViewBuilder()).Build());
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
