using System.Collections.Generic;

namespace LanveBex.Library.Droid.Model
{
    /// <summary>
    /// The series of one study, in the order the server lists them.
    /// </summary>
    public class SeriesCollection : List<Series>
    {
    }
}
