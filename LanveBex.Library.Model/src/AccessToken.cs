/*
 * Plain data holder for an OAuth token and its secret, plus three extra values, two of them typed
 * as Guid.
 */
using System;

namespace LanveBex.Library.Model
{
    public class AccessToken
    {
        public string oauth_token { get; set; }
        public string oauth_token_secret { get; set; }
        public Guid xoauth_zenbenor_guid { get; set; }
        public Guid xoauth_zenbenor_oguid { get; set; }
        public string xoauth_zenbenor_ucid { get; set; }
    }
}
