/*
 * Organisation record whose backing fields default to empty strings, a default Guid, a new User, a
 * new OrganisationLogo and a null Updated time. The parameterless constructor keeps those
 * defaults. The full constructor overwrites every field except the logo, which stays a fresh
 * OrganisationLogo, so callers must set OrganisationLogo separately.
 */
using System;

namespace LanveBex.Library.Model
{
    public class Organisation
    {
        private Guid _GUID = new Guid();
        private User _user = new User();
        private string _name = string.Empty;
        private string _code = string.Empty;
        private string _description = string.Empty;
        private string _website = string.Empty;
        /// <summary>
        /// new DateTime() is DateTime.MinValue, so Created reads as that until it is set.
        /// </summary>
        private DateTime _created = new DateTime();
        private DateTime? _updated = null;
        private OrganisationLogo _organisationLogo = new OrganisationLogo();

        public Guid GUID { get { return _GUID; } set { _GUID = value; } }
        public User User { get { return _user; } set { _user = value; } }
        public string Name { get { return _name; } set { _name = value; } }
        public string Code { get { return _code; } set { _code = value; } }
        public string Description { get { return _description; } set { _description = value; } }
        public string Website { get { return _website; } set { _website = value; } }
        public DateTime Created { get { return _created; } set { _created = value; } }
        public DateTime? Updated { get { return _updated; } set { _updated = value; } }
        public OrganisationLogo OrganisationLogo { get { return _organisationLogo; } set { _organisationLogo = value; } }

        public Organisation()
        {
        }

        /// <summary>
        /// Arguments are stored as given, so passing null for the user or any string replaces the
        /// non-null defaults with null.
        /// </summary>
        public Organisation(Guid guid, User user, string name, string code, string description, string webSite, DateTime created, DateTime? updated)
        {
            this._GUID = guid;
            this._user = user;
            this._name = name;
            this._code = code;
            this._description = description;
            this._website = webSite;
            this._created = created;
            this._updated = updated;
        }
    }
}
