/*
 * Keeps each setting as a string in the private preference file "LanveBexSettings", under the name
 * of its SettingsEnum value. A setting never saved reads as null.
 */
using Android.Content;
using LanveBex.Library.Model;

namespace LanveBex.Library.Droid.Security
{
    /// <summary>
    /// The app's stored settings, one private preference per SettingsEnum key.
    /// </summary>
    public static class Settings
    {
        private const string PreferencesName = "LanveBexSettings";

        public static string GetUsername(Context context)
        {
            return Get(context, SettingsEnum.Username);
        }

        public static void SaveUsername(Context context, string value)
        {
            Save(context, SettingsEnum.Username, value);
        }

        public static string GetAccessTokenExpiry(Context context)
        {
            return Get(context, SettingsEnum.AccessTokenExpiry);
        }

        public static void SaveAccessTokenExpiry(Context context, string value)
        {
            Save(context, SettingsEnum.AccessTokenExpiry, value);
        }

        public static string GetRefreshTokenExpiry(Context context)
        {
            return Get(context, SettingsEnum.RefreshTokenExpiry);
        }

        public static void SaveRefreshTokenExpiry(Context context, string value)
        {
            Save(context, SettingsEnum.RefreshTokenExpiry, value);
        }

        private static string Get(Context context, SettingsEnum key)
        {
            return context.GetSharedPreferences(PreferencesName, FileCreationMode.Private).GetString(key.ToString(), null);
        }

        /// <summary>
        /// Commit writes synchronously before returning. An empty value is stored as an empty
        /// string, not removed, so Get then returns "" rather than null; ClearSession clears the
        /// expiries this way.
        /// </summary>
        private static void Save(Context context, SettingsEnum key, string value)
        {
            context.GetSharedPreferences(PreferencesName, FileCreationMode.Private).Edit().PutString(key.ToString(), value).Commit();
        }
    }
}
