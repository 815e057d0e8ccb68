using System;

namespace LanveBex.Library.Model
{
    /// <summary>
    /// Tokens granted by a sign-in or a refresh, with their lifetimes in seconds.
    /// </summary>
    public class OAuth2Response
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public int ExpiresIn { get; set; }
        /// <summary>
        /// Null when the server sends no refresh lifetime.
        /// </summary>
        public int? RefreshTokenExpiresIn { get; set; }
    }
}
