using Android.Graphics;

namespace LanveBex.Library.Droid.Model
{
    /// <summary>
    /// One series of a study, with its downloaded thumbnail.
    /// </summary>
    public class Series
    {
        public Study Study { get; set; }
        public string Modality { get; set; }
        public string SeriesInstanceUid { get; set; }
        public string SeriesNumber { get; set; }
        public string SeriesDescription { get; set; }
        public int NumberOfSeriesRelatedInstances { get; set; }
        public Bitmap Thumbnail { get; set; }
        public bool HasThumbnail { get; set; }

        /// <summary>
        /// The address of the series' first image, reached with the signed-in token or a quick share code.
        /// </summary>
        public string GetThumbnailUrl(string accessCode)
        {
            return string.Format("{0}/api/studies/{1}/series/{2}/thumbnail?client_id={3}&token={4}&accessCode={5}",
                LanveBex.Library.Program.APIServer, Study.StudyInstanceUid, SeriesInstanceUid, Program.AuthClientId,
                LanveBex.Library.Program.OAuth2 == null ? string.Empty : LanveBex.Library.Program.OAuth2.AccessToken,
                accessCode ?? string.Empty);
        }
    }
}
