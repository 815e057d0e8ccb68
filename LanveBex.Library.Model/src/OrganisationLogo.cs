/*
 * Logo record holding an icon and three size variants as strings, keyed by its own Guid and its
 * organisation's Guid. The string fields start empty, and the Guid fields keep the Guid default
 * until they are assigned.
 */
using System;

namespace LanveBex.Library.Model
{
    public class OrganisationLogo
    {
        private Guid _guid;
        private Guid _organisationGuid;
        private string _icon = string.Empty;
        private string _small = string.Empty;
        private string _medium = string.Empty;
        private string _large = string.Empty;

        public Guid GUID { get { return _guid; } set { _guid = value; } }
        public Guid OrganisationGUID { get { return _organisationGuid; } set { _organisationGuid = value; } }
        public string Icon { get { return _icon; } set { _icon = value; } }
        public string Small { get { return _small; } set { _small = value; } }
        public string Medium { get { return _medium; } set { _medium = value; } }
        public string Large { get { return _large; } set { _large = value; } }

        public OrganisationLogo()
        {
        }

        /// <summary>
        /// Stores the arguments as given, so null strings replace the empty defaults, and nothing
        /// checks the organisation Guid against an Organisation object.
        /// </summary>
        public OrganisationLogo(Guid guid, Guid organisationGuid, string icon, string small, string medium, string large)
        {
            this._guid = guid;
            this._organisationGuid = organisationGuid;
            this._icon = icon;
            this._small = small;
            this._medium = medium;
            this._large = large;
        }
    }
}
