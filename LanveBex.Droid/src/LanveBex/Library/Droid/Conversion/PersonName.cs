/*
 * Turns a DICOM name into display order, e.g. "Smith^John^A^Dr^Jr" becomes "Dr John A Smith, Jr".
 */
using System.Collections.Generic;
using System.Linq;

namespace LanveBex.Library.Droid.Conversion
{
    /// <summary>
    /// A DICOM person name, Family^Given^Middle^Prefix^Suffix, read as "Prefix Given Middle Family, Suffix".
    /// </summary>
    public class PersonName
    {
        public string FormattedName { get; private set; }

        public PersonName(string dicomName)
        {
            // Only the text before the first '=' is used; null gives an empty name. Missing or
            // blank parts are left out with no extra spaces.
            var parts = (dicomName ?? string.Empty).Split('=')[0].Split('^').Select(p => p.Trim()).ToArray();
            string family = Part(parts, 0), given = Part(parts, 1), middle = Part(parts, 2), prefix = Part(parts, 3), suffix = Part(parts, 4);

            var name = string.Join(" ", new List<string> { prefix, given, middle, family }.Where(p => p.Length > 0));
            FormattedName = suffix.Length > 0 ? name + ", " + suffix : name;
        }

        private static string Part(string[] parts, int index)
        {
            return index < parts.Length ? parts[index] : string.Empty;
        }
    }
}
