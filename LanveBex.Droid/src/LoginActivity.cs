/*
 * Runs the sign-in screen, which gets an OAuth2 access token in one of four ways: a password grant
 * posted from the username and password fields, an access_token query parameter on a deep link, a
 * local broadcast carrying a token, or, on resume, a token kept in the key store under the saved
 * username. Each way then calls ValidateSession.User and stores a non-null result as
 * Program.CurrentUser before moving on, usually to HomeActivity. BeginLogin also saves both
 * tokens, their expiry times and the username. It turns failing responses into activation screens,
 * a resend-activation dialog or HUD error messages. OnCreate registers the activity in
 * Program.LoginActivity and registers the activation receiver, and OnDestroy unregisters that same
 * receiver instance.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Content.PM;
using AndroidHUD;
using System;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;
using RestSharp;
using LanveBex.Library.Model;
using RestSharp.Extensions;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Gms.Analytics;
using Android.Gms.Common;
using Android.Gms.Gcm;
using FlatUI;
using LanveBex.Droid.Helpers;
using System.IO.Compression;
using LanveBex.Library.Droid.Security;
using System.Web;
using Android.Webkit;
using Android.Support.V4.Content;

namespace LanveBex.Droid
{
    /// <summary>
    /// Portrait is fixed, and because Orientation is listed in ConfigChanges the activity is not
    /// recreated on rotation. The second intent filter lets a browser link with the declared scheme
    /// and host open this screen; OnCreate handles such a link.
    /// </summary>
    [Activity(Label = "My Film Bag", AlwaysRetainTaskState = true, LaunchMode = LaunchMode.SingleTop, 
        ConfigurationChanges = ConfigChanges.Orientation , ScreenOrientation = ScreenOrientation.Portrait )]
    [IntentFilter(new[] { "android.intent.action.MAIN" }, Categories = new[] { "android.intent.category.LAUNCHER" })]
    [IntentFilter(new[] { "android.intent.action.VIEW"}, Categories = new[] { "android.intent.category.DEFAULT", "android.intent.category.BROWSABLE" },
    DataScheme = "dravavel", DataHost = "portal.example")]
    public class LoginActivity : Activity
    {
	    // Created when a password login starts and shared with the finally and outer catch blocks
	    // of BeginLogin, which close it.
	    ProgressDialog pd;
	    public string Username;
	    // Taken from GlobalApplication.DefaultTracker in OnCreate and handed to
	    // Program.SetNullTracker in OnStop.
	    Tracker tracker;
	    // Kept so that OnDestroy unregisters the same instance OnCreate registered;
	    // LocalBroadcastManager matches receivers by instance.
	    BroadcastReceiver activationReceiver;
	    protected override void OnStart()
        {
            base.OnStart();
        }
        protected override void OnStop()
        {
            base.OnStop();

            // Passes this activity's tracker to Program.SetNullTracker each time the screen leaves
            // view.
            Program.SetNullTracker(tracker);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.Login);

            ColorDrawable colorDrawable = 
                    new ColorDrawable (Resources.GetColor(Android.Resource.Color.Transparent));
            // A transparent drawable with zero bounds set as the action bar icon leaves the title
            // with no visible icon.
            colorDrawable.SetBounds (0, 0, 0, 0);
            this.ActionBar.SetIcon (colorDrawable);

            var globalApplication = (GlobalApplication)this.Application;
            this.tracker = globalApplication.DefaultTracker;
            // Analytics, the Play Store audit and push registration are each wrapped in an empty
            // catch, so a failure in any of them still lets the rest of the login screen be set
            // up.
            try
            {
                tracker.SetScreenName("Login");
                tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
            }
            catch(Exception)
            {
            }

            try
            {
                AuditApp.Android.AndroidPlaystoreAudit.Instance.Run(this);
            }
            catch(Exception)
            {
            }

            try
            {
                // The registration service is started only when Google Play services reports
                // Success; otherwise it is skipped without any message.
                if (IsPlayServicesAvailable())
                {
                    Intent intent = new Intent(this, typeof(RegistrationIntentService));
                    StartService(intent);
                }
            }
            catch (Exception)
            { }

            // Publishes this instance through Program.LoginActivity so that code outside the
            // activity can reach the login screen.
            Program.LoginActivity = this;
            // Listens only for local broadcasts with the action loginMobileActivation; each one is
            // passed to LoginWithAccessToken through ActivationReceiver.
            LocalBroadcastManager.GetInstance(this).RegisterReceiver(activationReceiver = new ActivationReceiver(this), new IntentFilter("loginMobileActivation"));

            FlatTheme theme = new FlatTheme
            {
                DarkAccentColor = Color.ParseColor("#1F95F5"), //top bar and checkbox colors
                BackgroundColor = Color.ParseColor("#1F95F5"), //everything else
                LightAccentColor = Color.ParseColor("#ECEEF0"),
                VeryLightAccentColor = Color.ParseColor("#000000")
            };
            FlatUI.FlatUI.SetActivityTheme(this, theme);

            // Reads version data for the package name given here, and the label below shows it as
            // "VersionName (VersionCode)".
            var pInfo = PackageManager.GetPackageInfo("peltator.zenbenor.android", PackageInfoFlags.MetaData);

            FindViewById<TextView>(Resource.Id.versionTextView).Text = pInfo.VersionName + " (" + pInfo.VersionCode + ")";

            EditText username = FindViewById<EditText>(Resource.Id.usernameEditText);
            // Email-address variation with suggestions turned off, so the keyboard does not
            // autocorrect an email address or mobile number.
            username.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagNoSuggestions | Android.Text.InputTypes.TextVariationWebEmailAddress;

            EditText password = FindViewById<EditText>(Resource.Id.passwordEditText);
            // Enter in the password field only hides the keyboard; login starts from the login
            // button.
            password.KeyPress += new EventHandler<View.KeyEventArgs>(password_KeyPress);

            TextView forgotYourPasswordTextView = FindViewById<TextView>(Resource.Id.forgotYourPasswordTextView);
            forgotYourPasswordTextView.Click += delegate
            {
                // Opens ForgotPasswordLink through an ACTION_VIEW intent, so the system browser or
                // another app that handles the link shows it.
                var uri = Android.Net.Uri.Parse(LanveBex.Library.Program.ForgotPasswordLink);
                var intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            };

            FlatButton loginButton = FindViewById<FlatButton>(Resource.Id.loginButton);

            FlatButton requestForPasswordButton = FindViewById<FlatButton>(Resource.Id.requestForPasswordButton);
            // The login button and the request-for-password button each get their own
            // single-colour theme, separate from the activity theme set above.
            FlatTheme theme1 = new FlatTheme
            {
                DarkAccentColor = Color.ParseColor("#1F95F5"), //top bar and check box colors
                BackgroundColor = Color.ParseColor("#1F95F5"), //everything else
                LightAccentColor = Color.ParseColor("#1F95F5"),
                VeryLightAccentColor = Color.ParseColor("#FFFFFF")
            };

            FlatTheme theme2 = new FlatTheme
            {
                DarkAccentColor = Color.ParseColor("#39B3D7"), //top bar and check box colors
                BackgroundColor = Color.ParseColor("#39B3D7"), //everything else
                LightAccentColor = Color.ParseColor("#39B3D7"),
                VeryLightAccentColor = Color.ParseColor("#FFFFFF")
            };

            loginButton.Theme = theme1;
            requestForPasswordButton.Theme = theme2;

            loginButton.Click += delegate
            {
                // Clears any stored current details before a new attempt so they do not carry over
                // into it; the keyboard is hidden before the progress dialog appears.
                LanveBex.Library.Droid.Program.ClearCurrentDetails();
                HideKeyboard();
                BeginLogin(username.Text, password.Text);
            };
            requestForPasswordButton.Click += delegate
            {
                LanveBex.Library.Droid.Program.ClearCurrentDetails();
                // Leaves password login entirely and opens FastXRaysActivity instead.
                this.StartActivity(typeof(FastXRaysActivity));
            };

            // Intent.Data is set when the activity is started from a link that matches the VIEW
            // filter. The access_token query parameter is read from that link, and a missing
            // parameter gives null, which is then used as the token.
            if (Intent.Data != null)
            {
                Android.Net.Uri uri = Intent.Data;
                string scheme = uri.Scheme;
                string host = uri.Host;
                string accessToken = HttpUtility.ParseQueryString(uri.Query).Get("access_token");
                // Closes the activation browser activity if one is still open, so the user returns
                // to this screen and not to that page.
                if(Program.AccountActivationBrowserActivity != null)
                {
                    Program.AccountActivationBrowserActivity.Finish();
                }
                try
                {
                    LoginWithAccessToken(accessToken);
                }
                catch (Exception)
                {
                }
            }
        }

	    // Signs in with a ready token and no password. It sets a fresh OAuth2Response holding only
	    // AccessToken, so RefreshToken and the expiry values stay unset, saves the token under the
	    // AccessToken key, and lets ValidateSession.User decide whether it is good. A null user
	    // clears the session and shows an error HUD. A non-null user empties the input fields and
	    // opens HomeActivity. It is called from OnCreate for deep links, from ActivationReceiver
	    // and from OnResume.
	    async private void LoginWithAccessToken(string token)
	    {
	        LanveBex.Library.Program.OAuth2 = new OAuth2Response { AccessToken = token };
	        new KeyStoreHelper(this).Save(token, SettingsEnum.AccessToken.ToString());
	        var user = await ValidateSession.User(this);
            if (user != null)
            {
                ClearCredentials();
                LanveBex.Library.Program.CurrentUser = user;
                // Starting the activity is posted to the UI thread because the code after the
                // await may run elsewhere.
                RunOnUiThread(() =>
                {
                    this.StartActivity(typeof(HomeActivity));
                });
            }
            else
            {
                LanveBex.Library.Droid.Program.ClearSession(this);
                RunOnUiThread(() =>
                {
                    AndHUD.Shared.ShowError(this, "Email/Mobile number and Password cannot be empty.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () =>
                    {
                        AndHUD.Shared.Dismiss(this);
                    }, () =>
                    {
                        AndHUD.Shared.Dismiss(this);
                    });
                });
            }
	    }

    	// Empties both input fields after a successful token login, so going back to this screen
    	// does not show the earlier entries.
    	public void ClearCredentials()
    	{
    	    var username = FindViewById<EditText>(Resource.Id.usernameEditText);
            var password = FindViewById<EditText>(Resource.Id.passwordEditText);

            username.Text = "";
            password.Text = "";
    	}

        protected override void OnDestroy()
        {
            // Pairs with the registration in OnCreate; after this the activity gets no more
            // activation broadcasts.
            LocalBroadcastManager.GetInstance(this).UnregisterReceiver(activationReceiver);
            base.OnDestroy();
        }

        /// <summary>
        /// Signs in with the token of a mobile or account activation.
        /// </summary>
        class ActivationReceiver : BroadcastReceiver
        {
            /// <summary>
            /// Holds the activity that registered the receiver, so OnReceive can call its private
            /// LoginWithAccessToken.
            /// </summary>
            readonly LoginActivity login;

            public ActivationReceiver(LoginActivity login)
            {
                this.login = login;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                // The token is read from the oauth_token extra; if the broadcast lacks it, null is
                // passed on and the validation step decides the result.
                login.LoginWithAccessToken(intent.GetStringExtra("oauth_token"));
            }
        }

    	protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
        }
        protected override void OnResume()
        {
            base.OnResume();

            // Check KeyStore for login persistence
            try
            {
                // Automatic login runs only when a username is saved and the key store holds a
                // non-blank token under that username. BeginLogin saves the token under that key
                // only in its non-temporary-password branch. Any exception here is swallowed, so
                // the user simply stays on the login screen.
                if (!string.IsNullOrWhiteSpace(Settings.GetUsername(this)))
                {
                    KeyStoreHelper keyStore = new KeyStoreHelper(this);
                    string token = keyStore.GetToken(Settings.GetUsername(this));
                    if(!string.IsNullOrWhiteSpace(token))
                    {
                        LoginWithAccessToken(token);
                    }
                }
            }
            catch(Exception)
            {}
        }

        // Keys other than Enter are left unhandled so typing works as normal. Enter is consumed on
        // both key down and key up, but the keyboard is hidden only on key up, so it closes once
        // per press.
        void password_KeyPress(object sender, View.KeyEventArgs e)
        {
            e.Handled = false;
            if (e.KeyCode == Keycode.Enter)
            {
                // Hide the keyboard.
                if (e.Event.Action == KeyEventActions.Up)
                {
                    HideKeyboard();
                }
                e.Handled = true;
            }
        }

        // Asks the input method manager to hide the keyboard for each of the two fields' window
        // tokens.
        void HideKeyboard()
        {
            EditText username = FindViewById<EditText>(Resource.Id.usernameEditText);
            EditText password = FindViewById<EditText>(Resource.Id.passwordEditText);
            var inputMethodManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(username.WindowToken, 0);
            inputMethodManager.HideSoftInputFromWindow(password.WindowToken, 0);
        }

        // Performs the password grant and sorts the response into several cases. OK or NoContent
        // with data saves tokens and validates the user. A 401 with a code starting with "am-"
        // opens the account activation browser, and any other 401 shows an account error. A 403
        // with either of two known messages starts an activation flow. All remaining cases fall
        // through to the generic message block. The finally block closes the progress dialog on
        // every exit from the inner try, including the early returns.
        async void BeginLogin(string username, string password)
        {
            try
            {
                // Both fields must contain a character other than whitespace; otherwise the else
                // branch at the bottom shows a prompt and no request is sent.
                if (!String.IsNullOrWhiteSpace(username) &&
                    !String.IsNullOrWhiteSpace(password))
                {
                    // Indeterminate and cancelable, so the user can dismiss it with back while the
                    // request is still running.
                    pd = ProgressDialog.Show(this, "", "Logging in", true, true);

                    try
                    {
                        // Headers and Parameters are replaced with empty dictionaries before the
                        // request, so values set by an earlier call on the API service are not
                        // sent with the token request.
                        LanveBex.Library.Droid.Program.ApiService(this).Headers = new Dictionary<string, string>();
                        LanveBex.Library.Droid.Program.ApiService(this).Parameters = new Dictionary<string, object>();
                        // The anonymous object supplies the grant_type, username, password and
                        // client_id fields of the password grant.
                        var response = await LanveBex.Library.Droid.Program.ApiService(this).ExecuteAsync<OAuth2Response>("api/v3/oauth/token", Method.POST, new
                        {
                            grant_type = "password",
                            username = username,
                            password = password,
                            client_id = LanveBex.Library.Droid.Program.AuthClientId
                        });

                        // A success status with a null body skips this block and reaches the
                        // generic message block below.
                        if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.NoContent)
                        {
                            if (response.Data != null)
                            {
                                LanveBex.Library.Program.OAuth2 = response.Data;

                                KeyStoreHelper keyStore = new KeyStoreHelper(this);
                                keyStore.Save(LanveBex.Library.Program.OAuth2.AccessToken, SettingsEnum.AccessToken.ToString());
                                keyStore.Save(LanveBex.Library.Program.OAuth2.RefreshToken, SettingsEnum.RefreshToken.ToString());
                                // Expiry is stored as UTC time now plus ExpiresIn, written as
                                // fourteen digits from year down to second; for example, ExpiresIn
                                // 3600 stores the time exactly one hour ahead. The refresh expiry
                                // is written only when the server sent RefreshTokenExpiresIn.
                                Settings.SaveAccessTokenExpiry(this, DateTime.UtcNow.AddSeconds(LanveBex.Library.Program.OAuth2.ExpiresIn).ToString("yyyyMMddHHmmss"));
                                if(LanveBex.Library.Program.OAuth2.RefreshTokenExpiresIn != null) Settings.SaveRefreshTokenExpiry(this, DateTime.UtcNow.AddSeconds((int)LanveBex.Library.Program.OAuth2.RefreshTokenExpiresIn).ToString("yyyyMMddHHmmss"));
                                // The username is saved before the user is validated; if
                                // validation returns null, ClearSession runs below.
                                Settings.SaveUsername(this, username);

				var user = await ValidateSession.User(this);

                                if (user != null)
                                {
                                    LanveBex.Library.Program.CurrentUser = user;
                                    // A temporary password sends the user to
                                    // ChangePasswordActivity with tempPassword "1" after they
                                    // confirm the dialog. This branch does not store the token
                                    // under the username key, so OnResume will not sign in with it
                                    // automatically.
                                    if(user.ChangePasswordOnNextLogin)
                                    {
                                        RunOnUiThread(() =>
                                        {
                                            AlertDialog.Builder builder = new AlertDialog.Builder(this);
                                            builder.SetTitle("Temporary Password");
                                            builder.SetMessage("You have signed in with a temporary password. You must create a new password for your account.");
                                            builder.SetPositiveButton("OK", (e, m) =>
                                            {
                                                RunOnUiThread(() =>
                                                {
                                                    Intent changePasswordIntent = new Intent(this, typeof(ChangePasswordActivity));
                                                    changePasswordIntent.PutExtra("tempPassword", "1");
                                                    this.StartActivity(changePasswordIntent);
                                                });
                                            });

                                            builder.Show();
                                        });
                                    }
                                    else
                                    {
                                        RunOnUiThread(() =>
                                        {
                                            try
                                            {
                                                Settings.SaveUsername(this, username);
                                                if (!string.IsNullOrWhiteSpace(username))
                                                {
                                                    // Saves the access token a second time, now keyed by
                                                    // the username, which is the key OnResume looks up
                                                    // for automatic login.
                                                    keyStore.Save(LanveBex.Library.Program.OAuth2.AccessToken, username);
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }

                                            this.StartActivity(typeof(HomeActivity));
                                        });
                                    }
                                }
                                else
                                {
                                    LanveBex.Library.Droid.Program.ClearSession(this);
                                    AndHUD.Shared.ShowError(this, "Invalid user.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () =>
                                    {
                                        AndHUD.Shared.Dismiss(this);
                                    }, () =>
                                    {
                                        AndHUD.Shared.Dismiss(this);
                                    });
                                }

                                // Once a token response with data has been handled, the method
                                // returns whatever the validation result was, so none of the error
                                // handling below runs.
                                return;
                            }
                        }

                        if(response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            // The 401 body is parsed as a ContentResponse, and the code in
                            // AdditionalData, when present and non-empty, chooses between the
                            // activation browser and a fixed account error.
                            var responseContent = JsonConvert.DeserializeObject<ContentResponse>(response.Content);

                            if(responseContent.AdditionalData != null && 
                                !String.IsNullOrEmpty(responseContent.AdditionalData.Code))
                            {
                                if (responseContent.AdditionalData.Code.StartsWith("am-"))
                                {
                                    RunOnUiThread(() =>
                                    {
                                        // Open browser activity.
                                        Intent accountActivationBrowserIntent = new Intent(this, typeof(AccountActivationBrowserActivity));
                                        // The activation code from the response is passed on as
                                        // the Code extra for the browser activity.
                                        accountActivationBrowserIntent.PutExtra("Code", responseContent.AdditionalData.Code);
                                        this.StartActivity(accountActivationBrowserIntent);
                                    });
                                }
                                else
                                {
                                    RunOnUiThread(() =>
                                    {
                                        AndHUD.Shared.ShowError(this, "There is an error with your account. Please contact support@portal.example", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () =>
                                        {
                                            AndHUD.Shared.Dismiss(this);
                                        }, () =>
                                        {
                                            AndHUD.Shared.Dismiss(this);
                                        });
                                    });
                                }
                            }
                            else
                            {
                                RunOnUiThread(() =>
                                {
                                    AndHUD.Shared.ShowError(this, "There is an error with your account. Please contact support@portal.example", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () =>
                                    {
                                        AndHUD.Shared.Dismiss(this);
                                    }, () =>
                                    {
                                        AndHUD.Shared.Dismiss(this);
                                    });
                                });
                            }

                            return;
                        }

                        if (response.StatusCode == System.Net.HttpStatusCode.Forbidden)
                        {
                            var responseContent = JsonConvert.DeserializeObject<ContentResponse>(response.Content);
                            // ToUpper makes the comparison ignore case, but the message must
                            // otherwise match exactly, including the final full stop; any other
                            // 403 message falls through to the generic message block.
                            if (responseContent.Message.ToUpper().Equals("USER ACCOUNT HAS NOT BEEN ACTIVATED."))
                            {
                                AlertDialog.Builder alertDialog = new AlertDialog.Builder(this);

                                alertDialog.SetTitle("Activation Required");

                                alertDialog.SetMessage("Your account has not been activated yet. Please click on the resend activation email button to receive a link to activate your account.");

                                // Runs when the dialog button is pressed, after BeginLogin has
                                // already returned and the progress dialog is gone. The header
                                // carries the current access token, or an empty string when no
                                // OAuth2 response is held. The username is URL-encoded into the
                                // query, so "a b@x" becomes "a+b%40x".
                                alertDialog.SetPositiveButton("Resend Activation Email", async (e, m) =>
                                {
                                    LanveBex.Library.Droid.Program.ApiService(this).Headers = new Dictionary<string, string>();
                                    LanveBex.Library.Droid.Program.ApiService(this).Parameters = new Dictionary<string, object>();
                                    LanveBex.Library.Droid.Program.ApiService(this).Headers.Add("X-Access-Token", LanveBex.Library.Program.OAuth2 == null ? string.Empty : LanveBex.Library.Program.OAuth2.AccessToken);
                                    var resendActivationResponse = await LanveBex.Library.Droid.Program.ApiService(this).ExecuteAsync("oauth/activation/resend?usernameOrEmail=" + HttpUtility.UrlEncode(username) + "&client_id=" + LanveBex.Library.Droid.Program.AuthClientId, Method.POST);
                                    if (resendActivationResponse.StatusCode == HttpStatusCode.OK || resendActivationResponse.StatusCode == HttpStatusCode.NoContent)
                                    {
                                        RunOnUiThread(() =>
                                        {
                                            AndHUD.Shared.ShowSuccess(this, "You should receive an email shortly containing a link to with the re-activation code.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () =>
                                            {
                                                AndHUD.Shared.Dismiss(this);
                                            }, () =>
                                            {
                                                AndHUD.Shared.Dismiss(this);
                                            });
                                        });
                                    }
                                    else
                                    {
                                        RunOnUiThread(() =>
                                        {
                                            AndHUD.Shared.ShowError(this, "Unable to generate link with the re-activation code. Please try again.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () =>
                                            {
                                                AndHUD.Shared.Dismiss(this);
                                            }, () =>
                                            {
                                                AndHUD.Shared.Dismiss(this);
                                            });
                                        });
                                    }
                                });

                                // Cancel only closes the dialog and leaves the user on the login
                                // screen.
                                alertDialog.SetNegativeButton("Cancel", (e, m) =>
                                {
                                });

                                RunOnUiThread(() =>
                                {
                                    alertDialog.Show();
                                });
                                return;
                            }
                            else if (responseContent.Message.ToUpper().Equals("USER MOBILE ACCOUNT HAS NOT BEEN ACTIVATED."))
                            {
                                RunOnUiThread(() =>
                                {
                                    Intent confirmMobileIntent = new Intent(this, typeof(ConfirmMobileActivity));
                                    // The username is passed as the mobile number, since the user
                                    // can sign in with either an email address or a mobile number.
                                    confirmMobileIntent.PutExtra("mobileNumber", username);
                                    this.StartActivity(confirmMobileIntent);
                                });
                                return;
                            }
                        }

                        {
                            // Older code; also reached by a 403 with any other message.
                            ResponseMessage content = null;
                            // Non-JSON or empty bodies leave content null and move on to the
                            // status-based messages below.
                            try
                            {
                                content = JsonConvert.DeserializeObject<ResponseMessage>(response.Content);
                            }
                            catch (Exception)
                            { 
                            }

                            // A server message is shown first, except on 404. After that, 404, 401
                            // and 403 count as wrong credentials; a transport error message from
                            // RestSharp comes next; anything else is reported as a connectivity
                            // problem.
                            if (response.StatusCode != HttpStatusCode.NotFound && content != null && !string.IsNullOrWhiteSpace(content.Message))
                            {
                                AndHUD.Shared.ShowError(this, content.Message, MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () =>
                                {
                                    AndHUD.Shared.Dismiss(this);
                                }, () =>
                                {
                                    AndHUD.Shared.Dismiss(this);
                                });
                            }
                            else if (response.StatusCode == HttpStatusCode.NotFound || response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden)
                            {
                                AndHUD.Shared.ShowError(this, "Incorrect username/password.\r\nPlease confirm your details and try again.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () =>
                                {
                                    AndHUD.Shared.Dismiss(this);
                                }, () =>
                                {
                                    AndHUD.Shared.Dismiss(this);
                                });
                            }
                            else if (!String.IsNullOrEmpty(response.ErrorMessage))
                            {
                                AndHUD.Shared.ShowError(this, response.ErrorMessage, MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () =>
                                {
                                    AndHUD.Shared.Dismiss(this);
                                }, () =>
                                {
                                    AndHUD.Shared.Dismiss(this);
                                });
                            }
                            else
                            {
                                AndHUD.Shared.ShowError(this, "Unable to connect to the server.\r\nPlease check your network connectivity and try again.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () =>
                                {
                                    AndHUD.Shared.Dismiss(this);
                                }, () =>
                                {
                                    AndHUD.Shared.Dismiss(this);
                                });
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Catches failures thrown from the request or from handling its response
                        // and shows one generic message.
                        RunOnUiThread(() =>
                        {
                            AndHUD.Shared.ShowError(this, "Unable to connect to server.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () =>
                            {
                                AndHUD.Shared.Dismiss(this);
                            }, () =>
                            {
                                AndHUD.Shared.Dismiss(this);
                            });
                        });
                    }
                    finally
                    {
                        // The dialog is closed on the UI thread and only when it was created, so
                        // this is safe even when the request failed before a response came.
                        RunOnUiThread(() =>
                        {
                            if (pd != null)
                            {
                                pd.Dismiss();
                            }
                        });
                    }
                }
                else
                {

                    AndHUD.Shared.ShowError(this, "Please enter an email address or mobile number and password to login.", MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () =>
                    {
                        AndHUD.Shared.Dismiss(this);
                    }, () =>
                    {
                        AndHUD.Shared.Dismiss(this);
                    });
                }
            }
            catch (Exception ex)
            {
                // Reached for exceptions outside the inner try, such as one thrown while showing
                // the progress dialog; here the dialog is hidden rather than dismissed.
                AndHUD.Shared.ShowError(this, "Error: " + ex.Message, MaskType.Black, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () =>
                {
                    AndHUD.Shared.Dismiss(this);
                }, () =>
                {
                    AndHUD.Shared.Dismiss(this);
                });

                if (pd != null)
                {
                    pd.Hide();
                }
            }
        }

        // Returns true only when Google Play services reports ConnectionResult.Success; any other
        // result, such as missing or out-of-date services, returns false.
        public bool IsPlayServicesAvailable()
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != ConnectionResult.Success)
                return false;
            return true;
        }
    }
}
