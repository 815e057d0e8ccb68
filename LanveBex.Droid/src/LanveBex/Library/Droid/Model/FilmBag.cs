namespace LanveBex.Library.Droid.Model
{
    /// <summary>
    /// A film bag as the app lists it, with the client-side offer text.
    /// </summary>
    public class FilmBag : LanveBex.Library.Model.FilmBag
    {
        /// <summary>
        /// Set only on the offer row shown above the film bags.
        /// </summary>
        public string PromotionDetails { get; set; }
    }
}
