/*
 * Listens for incoming SMS broadcasts, joins the bodies of all message parts and takes the first
 * run of digits. When that run is exactly six digits long, it is re-sent inside the app as a local
 * "smsReceived" broadcast carrying an "activationCode" extra.
 */
using System;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Telephony;
using Java.Lang;
using Android.Support.V4.Content;

namespace LanveBex.Droid.Helpers
{
	[BroadcastReceiver(Enabled = true, Label = "SMS Receiver")]
	[IntentFilter(new string[] { IntentAction })]
	public class SMSBroadcastReceiver : BroadcastReceiver
	{
		private const string Tag = "SMSBroadcastReceiver";
		private const string IntentAction = "android.provider.Telephony.SMS_RECEIVED";

		public override void OnReceive(Context context, Intent intent)
		{
			try
			{
				if (!intent.Action.Equals(IntentAction))
				{
					return;
				}

				var bundle = intent.Extras;
				if (bundle == null)
				{
					return;
				}

				var pdus = JNIEnv.GetArray<Java.Lang.Object>(bundle.Get("pdus").Handle);
				var messages = new SmsMessage[pdus.Length];
				var actCode = string.Empty;
				for (var i = 0; i < messages.Length; i++)
				{
					var pdu = new byte[JNIEnv.GetArrayLength(pdus[i].Handle)];
					JNIEnv.CopyArray(pdus[i].Handle, pdu);

					messages[i] = SmsMessage.CreateFromPdu(pdu);
					// The parts are joined before matching, so a code that is split across several
					// PDUs is still found whole.
					actCode += messages[i].MessageBody;
				}

				// filter out just the numbers from the message bodies
				actCode = Regex.Match(actCode, @"\d+").Value;

				// Example: "Code 123456 expires" gives 123456, which is sent. "12345", "12 34 56"
				// (which matches only "12") or a body with no digits (empty match) sends nothing.
				if (actCode.Length == 6)
				{
					var smsIntent = new Intent("smsReceived");
					smsIntent.PutExtra("activationCode", actCode);
					LocalBroadcastManager.GetInstance(context).SendBroadcast(smsIntent);
				}
			}
			catch (System.Exception ex)
			{

			}
		}
	}
}
