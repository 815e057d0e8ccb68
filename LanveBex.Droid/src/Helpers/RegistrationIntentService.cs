/*
 * Obtains a GCM registration token and keeps it, with the previous one, in Library.Program.
 * MyInstanceIDListenerService restarts RegistrationIntentService whenever the token is refreshed,
 * and MyGcmListenerService turns each incoming message into a notification that opens
 * LoginActivity.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Gms.Gcm;
using Android.Gms.Gcm.Iid;
using LanveBex.Library;
using Android.Support.V4.Content;

namespace LanveBex.Droid.Helpers
{
	[Service(Exported=false)]
	class RegistrationIntentService : IntentService
	{
		static object locker = new object();

		public RegistrationIntentService() : base("RegistrationIntentService") { }

		protected override void OnHandleIntent(Intent intent)
		{
			try
			{
				// The static lock lets only one token request run at a time across service
				// instances; any exception is dropped, leaving the stored tokens as they were.
				lock (locker)
				{
					// Creating and Configuring GCM pub/sub
					var instanceID = Android.Gms.Gcm.Iid.InstanceID.GetInstance(this);
					var senderId = "YOUR_GCM_SENDER_ID";
					var token = instanceID.GetToken(senderId,
					Android.Gms.Gcm.GoogleCloudMessaging.InstanceIdScope, null);

					SendRegistrationToAppServer(token);

					// Subscribe to any and/or all topics
					Subscribe(token);
				}
			}
			catch (Exception)
			{
			}
		}

		private void SendRegistrationToAppServer(string token)
		{
			// OldDeviceToken changes only when both tokens are non-blank and differ: with A stored
			// and B received, OldDeviceToken becomes A and DeviceToken B. A blank new token still
			// replaces DeviceToken.
			if (!string.IsNullOrWhiteSpace(token) && !string.IsNullOrWhiteSpace(Library.Program.DeviceToken) && !token.Equals(Library.Program.DeviceToken))
			{
				Library.Program.OldDeviceToken = Library.Program.DeviceToken;
			}
			Library.Program.DeviceToken = token;
		}

		private void Subscribe(string token)
		{
		}
	}

	[Service(Exported = false)]
	[IntentFilter(new[] { "com.google.android.gms.iid.InstanceID" })]
	class MyInstanceIDListenerService : InstanceIDListenerService
	{
		public override void OnTokenRefresh()
		{
			var intent = new Intent(this, typeof(RegistrationIntentService));
			StartService(intent);
		}
	}

	[Service(Exported = false)]
	[IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" })]
	public class MyGcmListenerService : GcmListenerService
	{
		public override void OnMessageReceived(string from, Bundle data)
		{
			var message = data.GetString("message");
			SendNotification(message);
		}

		private void SendNotification(string message)
		{
			var intent = new Intent(this, typeof(LoginActivity));
			intent.AddFlags(ActivityFlags.ClearTop);

			// The OneShot pending intent can be sent only once. ClearTop removes any activities
			// above an existing LoginActivity.
			var pendingIntent = PendingIntent.GetActivity(this,
			0, intent, PendingIntentFlags.OneShot);

			var notificationBuilder = new Notification.Builder(this)
				.SetSmallIcon(Resource.Drawable.mfblogo)
				.SetContentTitle("My Film Bag")
				.SetContentText(message)
				.SetAutoCancel(true)
				.SetContentIntent(pendingIntent);

			var notificationManager =
			GetSystemService(Context.NotificationService) as NotificationManager;

			// Every message uses notification id 0, so a new one replaces the one still shown.
			notificationManager.Notify(0, notificationBuilder.Build());
		}
	}
}
