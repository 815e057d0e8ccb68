/*
 * Study record that keeps patient and study fields as raw strings, each defaulting to empty, plus
 * nested examination and organisation objects. Three computed properties parse the date and time
 * strings on every read. The birth date returns null when it cannot be parsed, while the study
 * date and time fall back to DateTime.MinValue. The lock state and report id are auto-properties
 * with no defaults, so they start as false and null.
 */
using System;

namespace LanveBex.Library.Model
{
    public class Study
    {
        private Guid _GUID = new Guid();
        /// <summary>
        /// Nested objects are created eagerly, so StudyExamination and Organisation are non-null
        /// unless a caller assigns null.
        /// </summary>
        private StudyExamination _studyExamination = new StudyExamination();
        private string _specificCharacterSet = string.Empty;
        private string _studyInstanceUid = string.Empty;
        private string _patientsName = string.Empty;
        private string _patientId = string.Empty;
        private string _issuerOfPatientId = string.Empty;
        private string _patientsBirthDate = string.Empty;
        private string _patientsAge = string.Empty;
        private string _patientSex = string.Empty;
        private string _studyDate = string.Empty;
        private string _studyTime = string.Empty;
        private string _accessionNumber = string.Empty;
        private string _studyId = string.Empty;
        private string _studyDescription = string.Empty;
        private string _referringPhysiciansName = string.Empty;
        private int _numberOfStudyRelatedSeries = 0;
        private int _numberOfStudyRelatedInstances = 0;
        /// <summary>
        /// Size in kilobytes as a double, zero until it is set.
        /// </summary>
        private double _studySizeInKB = 0;
        private Organisation _organisation = new Organisation();
        private bool _isRemote = false;

        public Guid GUID { get { return _GUID; } set { _GUID = value; } }
        public StudyExamination StudyExamination { get { return _studyExamination; } set { _studyExamination = value; } }
        public string SpecificCharacterSet { get { return _specificCharacterSet; } set { _specificCharacterSet = value; } }
        public string StudyInstanceUid { get { return _studyInstanceUid; } set { _studyInstanceUid = value; } }
        public string PatientsName { get { return _patientsName; } set { _patientsName = value; } }
        public string PatientId { get { return _patientId; } set { _patientId = value; } }
        public string IssuerOfPatientId { get { return _issuerOfPatientId; } set { _issuerOfPatientId = value; } }
        public string PatientsBirthDate { get { return _patientsBirthDate; } set { _patientsBirthDate = value; } }
        /// <summary>
        /// Parses an eight-digit year-month-day string with the current culture (null provider) and
        /// no surrounding whitespace allowed. A match gives midnight of that day with unspecified
        /// kind, while a hyphenated form, a shorter string or an empty value gives null.
        /// </summary>
        public DateTime? PatientsBirthDateAsDateTime
        {
            get
            {
                DateTime birthDate = new DateTime();
                // The IsNullOrEmpty check short-circuits, so a null or empty string never reaches
                // TryParseExact.
                if (!string.IsNullOrEmpty(this.PatientsBirthDate) && DateTime.TryParseExact(this.PatientsBirthDate, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out birthDate))
                {
                    return birthDate;
                }
                else
                {
                    return null;
                }
            }
        }
        public string PatientsAge { get { return _patientsAge; } set { _patientsAge = value; } }
        public string PatientSex { get { return _patientSex; } set { _patientSex = value; } }
        public string StudyDate { get { return _studyDate; } set { _studyDate = value; } }
        /// <summary>
        /// Unlike the birth date, a failed parse is not reported here. TryParseExact leaves the out
        /// value at DateTime.MinValue, and that value is returned, so an empty or malformed
        /// StudyDate cannot be told apart from MinValue.
        /// </summary>
        public DateTime StudyDateAsDatetime
        {
            get
            {
                DateTime studyDate = new DateTime();
                DateTime.TryParseExact(StudyDate, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out studyDate);
                return studyDate;
            }
        }
        public string StudyTime { get { return _studyTime; } set { _studyTime = value; } }
        public DateTime StudyTimeAsDateTime
        {
            get
            {
                DateTime studyTime = new DateTime();
                string time = StudyTime;
                // StudyTime must be non-null here, since Length is read before any check. Only the
                // first six characters are kept, so a value with fractional seconds such as
                // 123045.123 becomes 123045 and still matches HHmmss.
                if (time.Length > 6)
                {
                    time = time.Substring(0, 6);
                }
                // Because the format holds no date, a successful parse combines the current date
                // with the parsed time. A shorter value such as 1230, or any non-matching one,
                // yields DateTime.MinValue.
                DateTime.TryParseExact(time, "HHmmss", null, System.Globalization.DateTimeStyles.None, out studyTime);

                return studyTime;
            }
        }

        public string AccessionNumber { get { return _accessionNumber; } set { _accessionNumber = value; } }
        public string StudyId { get { return _studyId; } set { _studyId = value; } }
        public string StudyDescription { get { return _studyDescription; } set { _studyDescription = value; } }
        public string ReferringPhysiciansName { get { return _referringPhysiciansName; } set { _referringPhysiciansName = value; } }
        public int NumberOfStudyRelatedSeries { get { return _numberOfStudyRelatedSeries; } set { _numberOfStudyRelatedSeries = value; } }
        public int NumberOfStudyRelatedInstances { get { return _numberOfStudyRelatedInstances; } set { _numberOfStudyRelatedInstances = value; } }
        public bool IsRemote { get { return _isRemote; } set { _isRemote = value; } }
        public double StudySizeInKB { get { return _studySizeInKB; } set { _studySizeInKB = value; } }
        public Organisation Organisation { get { return _organisation; } set { _organisation = value; } }
        /// <summary>
        /// Locked starts false, and LockedReason starts null until a caller sets it.
        /// </summary>
        public bool Locked { get; set; }
        public string LockedReason { get; set; }
        /// <summary>
        /// Nullable, so null means no report is linked.
        /// </summary>
        public int? ReportId { get; set; }

        public Study()
        {
        }
    }
}
