/*
 * Examination record that joins a film bag, a modality and a subscription user with start and end
 * dates. Its Expired flag is stored, not computed from those dates.
 */
using System;

namespace LanveBex.Library.Model
{
    public class StudyExamination
    {
        public Guid GUID { get; set; }
        public FilmBag FilmBag { get; set; }
        public string Modality { get; set; }
        public DateTime InsertDate { get; set; }
        public User SubscriptionUser { get; set; }
        public DateTime SubscriptionStartDate { get; set; }
        public DateTime SubscriptionEndDate { get; set; }
        public bool Expired { get; set; }

        public StudyExamination()
        {
        }
    }
}
