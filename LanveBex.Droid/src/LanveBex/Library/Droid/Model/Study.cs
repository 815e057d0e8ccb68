namespace LanveBex.Library.Droid.Model
{
    /// <summary>
    /// A study as the app lists it, with the client-side offer text, selection and series.
    /// </summary>
    public class Study : LanveBex.Library.Model.Study
    {
        /// <summary>
        /// Set only on the offer row shown above the scans.
        /// </summary>
        public string PromotionDetails { get; set; }

        public bool Selected { get; set; }

        public SeriesCollection SeriesCollection { get; set; }
    }
}
