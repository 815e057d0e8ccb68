/*
 * Film bag record that ties a Guid and a name to an Organisation, with an examination count and a
 * booking flag.
 */
using System;

namespace LanveBex.Library.Model
{
    public class FilmBag
    {
        public Guid GUID { get; set; }
        public Organisation Organisation { get; set; }
        public int TotalExaminations { get; set; }
        public string Name { get; set; }
        public bool RequestBookingAllowed { get; set; }
        public FilmBag()
        {
            // Explicit zero, the same value an int field would get by default.
            this.TotalExaminations = 0;
        }
    }
}
