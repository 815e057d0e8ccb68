/*
 * Announcement record that links a user and an organisation to a title, message and time. Fields
 * start with non-null defaults, and the full constructor replaces all six with its arguments as
 * given, including nulls.
 */
using System;

namespace LanveBex.Library.Model
{
    public class OrganisationAnnouncement
    {
        private Guid _GUID = new Guid();
        private User _user = new User();
        /// <summary>
        /// Each default Organisation itself builds a User and an OrganisationLogo, so constructing
        /// an announcement allocates that whole chain.
        /// </summary>
        private Organisation _organisation = new Organisation();
        private string _title = string.Empty;
        private string _message = string.Empty;
        /// <summary>
        /// Reads as DateTime.MinValue until it is set.
        /// </summary>
        private DateTime _time = new DateTime();

        public Guid GUID { get { return _GUID; } set { _GUID = value; } }
        public User User { get { return _user; } set { _user = value; } }
        public Organisation Organisation { get { return _organisation; } set { _organisation = value; } }
        public string Title { get { return _title; } set { _title = value; } }
        public string Message { get { return _message; } set { _message = value; } }

        public DateTime Time { get { return _time; } set { _time = value; } }

        public OrganisationAnnouncement()
        {
        }

        public OrganisationAnnouncement(Guid guid, User user, Organisation organisation, string title, string message, DateTime time)
        {
            this._GUID = guid;
            this._user = user;
            this._organisation = organisation;
            this._title = title;
            this._message = message;
            this._time = time;
        }
    }
}
