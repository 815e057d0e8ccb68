using System.Collections.Generic;

namespace LanveBex.Library.Droid.Model
{
    /// <summary>
    /// The film bags listed on the Film Bags screen, the offer row first when there is one.
    /// </summary>
    public class FilmBagsCollection : List<FilmBag>
    {
    }
}
