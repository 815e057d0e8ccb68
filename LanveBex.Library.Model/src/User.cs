using System;

namespace LanveBex.Library.Model
{
    /// <summary>
    /// The signed-in account as the server returns it.
    /// </summary>
    public class User
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// True when the account signed in with a temporary password that must be replaced.
        /// </summary>
        public bool ChangePasswordOnNextLogin { get; set; }
    }
}
