using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using LanveBex.Library.Droid.Security;
using LanveBex.Library.Model;
using Newtonsoft.Json;
using RestSharp;

namespace LanveBex.Library.Droid
{
    /// <summary>
    /// Android-side shared state and helpers: the app's client id and user agent, the current
    /// film bag, study, series and access code, the session, cached logos and the API service.
    /// </summary>
    public class Program : LanveBex.Library.Program
    {
        #region Settings

        public static string AuthClientId = "mfb-android";

        public static double ShowErrorSeconds = 3;

        public static double ShowSuccessSeconds = 3;

        #endregion

        #region Current Details

        public static string AuthUserGUID = string.Empty;

        public static Model.FilmBag CurrentFilmBag { get; set; }

        public static Model.Study CurrentStudy { get; set; }

        public static Model.Series CurrentSeries { get; set; }

        public static string CurrentAccessCode { get; set; }

        public static bool BackFromImageActivity { get; set; }

        /// <summary>
        /// Logos downloaded this run, by organisation GUID.
        /// </summary>
        public static Dictionary<Guid, Bitmap> OrganisationLogos = new Dictionary<Guid, Bitmap>();

        #endregion

        private static ApiClient _apiService;

        /// <summary>
        /// The one API service of the app; callers set its headers and parameters before each call.
        /// </summary>
        public static ApiClient ApiService(Context context)
        {
            if (_apiService == null)
            {
                _apiService = new ApiClient(UserAgent(context));
            }
            return _apiService;
        }

        /// <summary>
        /// The app's name and version as the package manager reports them, e.g. "MyFilmBag/1.4.2 (Android)".
        /// </summary>
        public static string UserAgent(Context context)
        {
            var info = context.PackageManager.GetPackageInfo(context.PackageName, 0);
            return string.Format("MyFilmBag/{0} (Android; {1})", info.VersionName, info.VersionCode);
        }

        /// <summary>
        /// Forgets the tokens held in memory and the stored ones with their expiries.
        /// </summary>
        public static void ClearSession(Context context)
        {
            ClearTokens();
            Settings.SaveAccessTokenExpiry(context, string.Empty);
            Settings.SaveRefreshTokenExpiry(context, string.Empty);
            var keyStoreHelper = new KeyStoreHelper(context);
            keyStoreHelper.Delete(SettingsEnum.AccessToken.ToString());
            keyStoreHelper.Delete(SettingsEnum.RefreshToken.ToString());
        }

        /// <summary>
        /// Forgets the chosen study, series and access code; the chosen film bag stays.
        /// </summary>
        public static void ClearCurrentDetails()
        {
            CurrentStudy = null;
            CurrentSeries = null;
            CurrentAccessCode = string.Empty;
            BackFromImageActivity = false;
        }

        /// <summary>
        /// Decodes an image at the largest power-of-two reduction that still covers the size asked.
        /// </summary>
        public static Bitmap DecodeSampledBitmapFromByteArray(byte[] data, int offset, int length, int reqWidth, int reqHeight)
        {
            var options = new BitmapFactory.Options { InJustDecodeBounds = true };
            BitmapFactory.DecodeByteArray(data, offset, length, options);

            int inSampleSize = 1;
            if (options.OutHeight > reqHeight || options.OutWidth > reqWidth)
            {
                int halfHeight = options.OutHeight / 2;
                int halfWidth = options.OutWidth / 2;
                while ((halfHeight / inSampleSize) >= reqHeight && (halfWidth / inSampleSize) >= reqWidth)
                {
                    inSampleSize *= 2;
                }
            }

            options.InSampleSize = inSampleSize;
            options.InJustDecodeBounds = false;
            return BitmapFactory.DecodeByteArray(data, offset, length, options);
        }

        /// <summary>
        /// The signed-in user's current offer, for one film bag or for any of them; null when there
        /// is none or it cannot be had.
        /// </summary>
        public static Promotion GetPromotions(Context context, Guid? filmBag)
        {
            try
            {
                var client = new RestClient(APIServer);
                client.UserAgent = UserAgent(context);
                var request = new RestRequest("api/promotions", Method.GET);
                request.AddHeader("X-Access-Token", OAuth2.AccessToken);
                request.AddParameter("client_id", AuthClientId);
                if (filmBag.HasValue)
                {
                    request.AddParameter("filmBag", filmBag.Value.ToString());
                }
                var response = client.Execute(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK && !string.IsNullOrWhiteSpace(response.Content))
                {
                    return JsonConvert.DeserializeObject<Promotion>(response.Content);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
