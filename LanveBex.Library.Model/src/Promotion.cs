/*
 * Promotion code tied to a film bag and an organisation by Guid, with the FilmBag object
 * alongside. It has two optional end times, where null means no time was set.
 */
using System;

namespace LanveBex.Library.Model
{
    public class Promotion
    {
        public int Id { get; set; }
        public Guid FilmBagGuid { get; set; }
        public FilmBag FilmBag { get; set; }
        public Guid OrganisationGuid { get; set; }
        public string Code { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime? ExpiresAt { get; set; }
        public DateTime? OfferEndsForExamination { get; set; }
    }
}
