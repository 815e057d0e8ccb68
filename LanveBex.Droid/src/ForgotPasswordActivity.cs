/*
 * Shows a form where the user asks for a password reset email. OnCreate builds the screen, reports
 * a screen view to the analytics tracker and wires the button. The button hides the keyboard and
 * passes the typed text to ForgotPassword. ForgotPassword posts the request on a background task
 * and sends every result back to the UI thread. When the activity stops, the tracker taken in
 * OnCreate is passed to Program.SetNullTracker.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Gms.Analytics;
using Android.Widget;
using Android.Views.InputMethods;

using FlatUI;

using LanveBex.Library.Droid;

namespace LanveBex.Droid
{
  [Activity(Label = "Forgot Password", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation)]
  public class ForgotPasswordActivity : Activity
  {
    /// <summary>
    /// Set by ForgotPassword just before the background task starts, and dismissed on the UI thread
    /// once the task finishes.
    /// </summary>
    private ProgressDialog pd;
    private Tracker tracker = null;

    protected override void OnStart()
    {
      base.OnStart();
    }

    protected override void OnStop()
    {
      base.OnStop();

      // The tracker is null if OnCreate failed before reading app.DefaultTracker.
      Program.SetNullTracker(tracker);
    }

    protected override void OnCreate(Bundle bundle)
    {
      try
      {
        base.OnCreate(bundle);
        SetContentView(Resource.Layout.ForgotPassword);

        var app = (GlobalApplication)this.Application;
        this.tracker = app.DefaultTracker;

        // A failed analytics call must not stop the rest of the screen setup, so it gets its own
        // try block inside the outer one.
        try
        {
          this.tracker.SetScreenName("Forgot Password");
          this.tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
        }
        catch (Exception)
        {
          // If we can't report to the analytics repository don't do anything but
          // allow the user to continue as normal.
        }

        // A transparent drawable with zero bounds takes the place of the action bar icon, so no
        // icon shows.
        var g = new Android.Graphics.Drawables.ColorDrawable(Resources.GetColor(Android.Resource.Color.Transparent));
        g.Bounds = new Android.Graphics.Rect(0, 0, 0, 0);
        this.ActionBar.SetIcon(g);

        // theme1 is the blue style for the button, and theme2 is the white style with a black
        // very-light accent for the text field.
        FlatTheme theme1 = new FlatTheme()
        {
          DarkAccentColor = Android.Graphics.Color.ParseColor("#1F95F5"),
          BackgroundColor = Android.Graphics.Color.ParseColor("#1F95F5"),
          LightAccentColor = Android.Graphics.Color.ParseColor("#187CCC"),
          VeryLightAccentColor = Android.Graphics.Color.ParseColor("#FFFFFF"),
        };

        FlatTheme theme2 = new FlatTheme()
        {
          DarkAccentColor = Android.Graphics.Color.ParseColor("#FFFFFF"),
          BackgroundColor = Android.Graphics.Color.ParseColor("#FFFFFF"),
          LightAccentColor = Android.Graphics.Color.ParseColor("#FFFFFF"),
          VeryLightAccentColor = Android.Graphics.Color.ParseColor("#000000"),
        };

        // Setup controls
        var txtUsername = this.FindViewById<FlatEditText>(Resource.Id.username);
        var btnForgot = this.FindViewById<FlatButton>(Resource.Id.forgot);

        // Text fields
        txtUsername.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationWebEmailAddress | Android.Text.InputTypes.TextFlagNoSuggestions;

        txtUsername.Theme = theme2;

        // Buttons
        btnForgot.Theme = theme1;

        // Events for buttons
        btnForgot.Click += (sender, e) =>
        {
          // The keyboard is hidden before the request so that the progress dialog and any later
          // toast or alert are not covered.
          InputMethodManager imm = (InputMethodManager)GetSystemService(Android.Content.Context.InputMethodService);
          imm.HideSoftInputFromWindow(txtUsername.WindowToken, 0);

          ForgotPassword(txtUsername.Text);
        };
      }
      catch (Exception)
      {
        // Any exception during setup leaves the activity open and only shows this toast.
        Toast.MakeText(this, "Unable to load forgot password screen.", ToastLength.Short).Show();
      }
    }

    private void ForgotPassword(string username)
    {
      // Only null or empty text is rejected here. Whitespace-only input still goes to the server.
      if (string.IsNullOrEmpty(username))
      {
        Toast.MakeText(this, "Username or email cannot be empty.", ToastLength.Short).Show();
        return;
      }

      // The dialog is indeterminate (true) and cancelable (true). Cancelling it only closes the
      // dialog and does not stop the request.
      pd = ProgressDialog.Show(this, "", "Submitting request...", true, true);

      // The RestSharp Execute call blocks, so it runs off the UI thread. Every UI change below
      // therefore goes through RunOnUiThread.
      System.Threading.Tasks.Task.Factory.StartNew(() =>
      {
        try
        {
          // Build the REST request to ask for a password reset link
          var client = new RestSharp.RestClient(LanveBex.Library.Program.APIServer);
          client.UserAgent = LanveBex.Library.Droid.Program.UserAgent(this);

          var request = new RestSharp.RestRequest(string.Format("oauth/password/forgot?usernameOrEmail={0}&client_id={1}", System.Web.HttpUtility.UrlEncode(username), LanveBex.Library.Droid.Program.AuthClientId), RestSharp.Method.POST);
          // If there is no OAuth2 session, the header is still sent, but with an empty value.
          request.AddHeader("X-Access-Token", LanveBex.Library.Program.OAuth2 == null ? string.Empty : LanveBex.Library.Program.OAuth2.AccessToken);

          var response = client.Execute(request);

          // Check if we are ok
          if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.NoContent)
          {
            RunOnUiThread(() =>
            {
              var builder = new AlertDialog.Builder(this);
              builder.SetTitle("Success");
              builder.SetMessage("You should receive an email shortly containing a link to resetting your password.");
              // Pressing OK closes this screen.
              builder.SetPositiveButton("OK", (e, m) => { this.Finish(); });
              builder.Show();
            });
          }
          else
          {
            RunOnUiThread(() =>
            {
              Toast.MakeText(this, "Unable to generate link for resetting your password. Please try again.", ToastLength.Long).Show();
            });
          }
        }
        catch(Exception)
        {
          RunOnUiThread(() =>
          {
            Toast.MakeText(this, "Unable to reset password.", ToastLength.Long).Show();
          });
        }
        finally
        {
          // The finally block runs after both success and failure, so the progress dialog is
          // dismissed either way.
          RunOnUiThread(() =>
          {
            if (pd != null)
              pd.Dismiss();
          });
        }
      });
    }
  }
}
