/*
 * Report text keyed by an int id, an accession number and a patient id, dated with a
 * DateTimeOffset that keeps its offset.
 */
using System;

namespace LanveBex.Library.Model
{
    public class StudyReport
    {
        public int Id { get; set; }
        public string AccessionNumber { get; set; }
        public string PatientId { get; set; }
        public string ReportBody { get; set; }
        public DateTimeOffset ReportDate { get; set; }
    }
}
