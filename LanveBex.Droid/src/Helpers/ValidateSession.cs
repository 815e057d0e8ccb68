/*
 * Checks whether a saved login can still be used and, if so, loads the user into Library.Program.
 * Validate first tries the stored access token while its expiry is still ahead. Otherwise it falls
 * back to the refresh token, calls RefreshToken and saves the new tokens and expiries. Both paths
 * ask User for the account and clear the session on any failure. Both request helpers replace the
 * API service's headers and parameters before each call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using LanveBex.Library.Droid.Security;
using LanveBex.Library.Model;
using Android.Content;
using LanveBex.Library.Droid;
using RestSharp;

namespace LanveBex.Droid.Helpers
{
	public class ValidateSession
	{
		public async static Task<bool> Validate(Context context)
		{
			try
			{
				var username = LanveBex.Library.Droid.Security.Settings.GetUsername(context);

				if (!string.IsNullOrEmpty(username))
				{
					var tokenStr = LanveBex.Library.Droid.Security.Settings.GetAccessTokenExpiry(context);

					// check token expiration
					if (!string.IsNullOrWhiteSpace(tokenStr))
					{
						var now = DateTime.UtcNow;
						// Expiries are stored as UTC strings in yyyyMMddHHmmss form. The digits
						// run from year down to second, so numeric order matches time order and
						// one long comparison tells whether the expiry is still ahead.
						long compareAccess = Convert.ToInt64(now.ToString("yyyyMMddHHmmss"));

						if (compareAccess < Convert.ToInt64(tokenStr))
						{
							var user = await User(context);

							if (user != null)
							{
								// When the tokens are not yet in memory, they are rebuilt from the
								// key store and the saved expiry strings.
								if (Library.Program.OAuth2 == null)
								{
									var refreshTokenExpiry = LanveBex.Library.Droid.Security.Settings.GetRefreshTokenExpiry(context);

									int refreshTokenExpiresIn = -1, tokenExpiresIn = -1;

									int.TryParse(refreshTokenExpiry, out refreshTokenExpiresIn);
									int.TryParse(tokenStr, out tokenExpiresIn);

									var keyStoreHelper = new KeyStoreHelper(context);

									var token = new OAuth2Response
									{
										AccessToken = keyStoreHelper.GetToken(SettingsEnum.AccessToken.ToString()),
										RefreshToken = keyStoreHelper.GetToken(SettingsEnum.RefreshToken.ToString()),
										RefreshTokenExpiresIn = refreshTokenExpiresIn,
										ExpiresIn = tokenExpiresIn
									};

									Library.Program.OAuth2 = token;
								}

								Library.Program.CurrentUser = user;
								return true;
							}
							else
							{
								Library.Droid.Program.ClearSession(context);
								return false;
							}
						}
					}

					// if token is expired, use refresh token
					var refreshTokenExp = LanveBex.Library.Droid.Security.Settings.GetRefreshTokenExpiry(context);
					if (!string.IsNullOrWhiteSpace(refreshTokenExp))
					{
						var now = DateTime.UtcNow;
						long compareRefresh = Convert.ToInt64(now.ToString("yyyyMMddHHmmss"));

						if (compareRefresh < Convert.ToInt64(refreshTokenExp))
						{
							// use refresh token
							var newToken = await RefreshToken(context);

							if (newToken != null)
							{
								// New expiries are absolute UTC times, built from the lifetimes in
								// seconds the server returns and saved in the same format the
								// checks above compare.
								LanveBex.Library.Droid.Security.Settings.SaveAccessTokenExpiry(context, 
									DateTime.UtcNow.AddSeconds(newToken.ExpiresIn).ToString ("yyyyMMddHHmmss"));

								var keyStoreHelper = new KeyStoreHelper(context);
								keyStoreHelper.Save(newToken.AccessToken, SettingsEnum.AccessToken.ToString());
								keyStoreHelper.Save(newToken.RefreshToken, SettingsEnum.RefreshToken.ToString());

								// If the response carries no refresh lifetime, the earlier refresh
								// expiry is kept.
								if (newToken.RefreshTokenExpiresIn.HasValue)
									LanveBex.Library.Droid.Security.Settings.SaveRefreshTokenExpiry(context, 
										DateTime.UtcNow.AddSeconds(newToken.RefreshTokenExpiresIn.Value).ToString ("yyyyMMddHHmmss"));

								Library.Program.OAuth2 = newToken;

								var user = await User(context);

								if (user != null)
								{
									Library.Program.CurrentUser = user;
									return true;
								}
							}
						}
					}
				}
			}
			catch (Exception)
			{

			}

			// Every path that did not return true, including exceptions, ends here with the
			// session cleared.
			Library.Droid.Program.ClearSession(context);
			return false;
		}

		public async static Task<User> User(Context context)
		{
			try
			{
				var keyStoreHelper = new KeyStoreHelper(context);
				// Headers and parameters are replaced with empty dictionaries first, so nothing
				// from an earlier request is sent along.
				Library.Droid.Program.ApiService(context).Headers = new Dictionary<string, string>();
				Library.Droid.Program.ApiService(context).Parameters = new Dictionary<string, object>();
				Library.Droid.Program.ApiService(context).Headers.Add("X-Access-Token", keyStoreHelper.GetToken(SettingsEnum.AccessToken.ToString()));
				Library.Droid.Program.ApiService(context).Parameters.Add("client_id", Library.Droid.Program.AuthClientId);
				var response = Library.Droid.Program.ApiService(context).Execute<User>("api/users", RestSharp.Method.GET);

				// OK and NoContent count only when a user was deserialized; otherwise the session
				// is cleared and null is returned.
				if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.NoContent)
				{
					if (response.Data != null)
						return response.Data;
				}
			}
			catch (Exception)
			{
			}

			Library.Droid.Program.ClearSession(context);

			return null;
		}

		private async static Task<OAuth2Response> RefreshToken(Context context)
		{
			try
			{
				Library.Droid.Program.ApiService(context).Headers = new Dictionary<string, string>();
				Library.Droid.Program.ApiService(context).Parameters = new Dictionary<string, object>();
				var keyStoreHelper = new KeyStoreHelper(context);
				// Sends the current access token as a bearer header and the refresh token with
				// grant_type refresh_token. Only a 200 response yields a token; any other status
				// or an exception gives null.
				Library.Droid.Program.ApiService(context).Headers.Add("Authorization", string.Format("Bearer {0}",keyStoreHelper.GetToken(SettingsEnum.AccessToken.ToString())));
				Library.Droid.Program.ApiService(context).Parameters.Add("refresh_token", keyStoreHelper.GetToken(SettingsEnum.RefreshToken.ToString()));
				Library.Droid.Program.ApiService(context).Parameters.Add("client_id", Library.Droid.Program.AuthClientId);
				Library.Droid.Program.ApiService(context).Parameters.Add("grant_type", "refresh_token");
				var response = Library.Droid.Program.ApiService(context).Execute<OAuth2Response>("v3/oauth/refresh", RestSharp.Method.POST);
				if (response.StatusCode == System.Net.HttpStatusCode.OK)
					return response.Data;
			}
			catch (Exception)
			{
			}
			return null;
		}
	}
}
