/*
 * Flat response row that combines film bag identity, its organisation's details, three logo
 * strings, an examination total and one study examination Guid. Unlike FilmBag, the organisation
 * fields sit directly on this type rather than in a nested Organisation.
 */
using System;

namespace LanveBex.Library.Model
{
    public class FilmBagCountResponse
    {
        public Guid OrganisationGUID { get; set; }
        public Guid FilmBagGUID { get; set; }
        public string FilmBagName { get; set; }
        /// <summary>
        /// Kept as a raw int, with no enum conversion done here.
        /// </summary>
        public int FilmBagTypeEnum { get; set; }

        public string Name { get; set; }
        public string Code { get; set; }
        public string FilmBagCode { get; set; }
        public string Description { get; set; }
        public string Website { get; set; }

        public int TotalExaminations { get; set; }
        public string SmallLogo { get; set; }
        public string MediumLogo { get; set; }
        public string LargeLogo { get; set; }
        public Guid StudyExaminationGUID { get; set; }
    }
}
