// Stand-in for Google Play Services (Analytics, GCM, Instance ID, Common): services answer
// Success, Instance ID hands out one token per install until it is refreshed, analytics hits
// stay in memory and push messages arrive as broadcasts from the phone.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Gms.Analytics
{
    public class GoogleAnalytics : Java.Lang.Object
    {
        static readonly GoogleAnalytics instance = new GoogleAnalytics();

        public static GoogleAnalytics GetInstance(Context context)
        {
            return instance;
        }

        public Tracker NewTracker(string trackingId)
        {
            return new Tracker();
        }
    }

    public class Tracker : Java.Lang.Object
    {
        string screen;

        public readonly List<string> Hits = new List<string>();

        public void SetScreenName(string screenName)
        {
            screen = screenName;
        }

        public void Send(IDictionary<string, string> hit)
        {
            // Records only the current screen name and ignores the hit's fields, where the real
            // tracker sends the whole hit to Analytics.
            lock (Hits) Hits.Add(screen);
        }
    }

    public class HitBuilders
    {
        public class ScreenViewBuilder
        {
            public IDictionary<string, string> Build()
            {
                return new Dictionary<string, string> { { "&t", "screenview" } };
            }
        }
    }
}

namespace Android.Gms.Common
{
    public class ConnectionResult
    {
        public const int Success = 0;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get { return new GoogleApiAvailability(); } }

        public int IsGooglePlayServicesAvailable(Context context)
        {
            return ConnectionResult.Success;
        }
    }
}

namespace Android.Gms.Gcm
{
    public class GoogleCloudMessaging
    {
        public const string InstanceIdScope = "GCM";
    }

    public abstract class GcmListenerService : Service
    {
        public virtual void OnMessageReceived(string from, Bundle data) { }

        internal override void Deliver(Intent intent)
        {
            OnMessageReceived(intent.GetStringExtra("from"), intent.Extras);
        }
    }
}

namespace Android.Gms.Gcm.Iid
{
    public class InstanceID : Java.Lang.Object
    {
        static string token = Guid.NewGuid().ToString("N");

        public static InstanceID GetInstance(Context context)
        {
            return new InstanceID();
        }

        /// <summary>Gives this install a new token, as Play Services does when it rotates one.</summary>
        public static void Rotate()
        {
            token = Guid.NewGuid().ToString("N");
        }

        public string GetToken(string authorizedEntity, string scope, Bundle extras)
        {
            // Ignores authorizedEntity and scope, where Play Services gives a token per sender and
            // scope.
            return token;
        }
    }

    public abstract class InstanceIDListenerService : Service
    {
        public virtual void OnTokenRefresh() { }

        internal override void Deliver(Intent intent)
        {
            OnTokenRefresh();
        }
    }
}
