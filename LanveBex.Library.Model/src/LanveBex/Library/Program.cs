/*
 * Process-wide static state: the signed-in user, device tokens, the OAuth response and server
 * addresses, plus a Unix time helper and a reset. Every field except TrackingId is public and
 * writable, so any caller can change it.
 */
using System;
using LanveBex.Library.Model;

namespace LanveBex.Library
{
    public class Program
    {
        public static string KeyChainServiceId = "QuataBex";
        public static User CurrentUser = null;
        public static String DeviceToken = string.Empty;
        public static String OldDeviceToken = string.Empty;
        public static OAuth2Response OAuth2 = null;

        public static readonly string TrackingId = "UA-XXXXXXXX-X";

        public static string WebServer = "https://imagingportal.example";
        public static string APIServer = "https://api.imagingportal.example";
        public static string ForgotPasswordLink = "https://imagingportal.example?forgot=true";
        public static string DeviceApiServer = "https://devices.imagingportal.example";
        public static string HashTag = "#ImagingPortal";

        /// <summary>
        /// Converts to UTC first, so a local time and its UTC equivalent give the same result. For
        /// example, one day after the epoch yields 86400. Convert.ToInt64 rounds fractional seconds
        /// to the nearest whole number (ties to even) rather than truncating.
        /// </summary>
        public static long ToUnixTime(DateTime date)
        {
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return Convert.ToInt64((date.ToUniversalTime() - epoch).TotalSeconds);
        }
        /// <summary>
        /// Clears only CurrentUser and OAuth2, while the device tokens and server addresses keep
        /// their values.
        /// </summary>
        public static void ClearTokens()
        {
            CurrentUser = null;
            OAuth2 = null;
        }
    }
}
