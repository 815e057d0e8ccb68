using Android.Content;

namespace LanveBex.Droid
{
    /// <summary>
    /// Keeps whether the screen was last turned on or off.
    /// </summary>
    public class ScreenReceiver : BroadcastReceiver
    {
        public static bool WasScreenOn = true;

        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action == Intent.ActionScreenOff)
            {
                WasScreenOn = false;
            }
            else if (intent.Action == Intent.ActionScreenOn || intent.Action == Intent.ActionUserPresent)
            {
                WasScreenOn = true;
            }
        }
    }
}
