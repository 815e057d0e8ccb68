/*
 * Lets the user create a quick access code for the current study and then hand it on. OnCreate
 * sets up four input fields and a share button. The button handler checks the fields, picks one of
 * three sharing modes and passes them to ShareStudy, which posts the request on a background task
 * and shows the returned code. The dialogs then chain: the code dialog opens
 * ShowDistributeOptions, which leads to ShowCodeCopied, EmailQuickAccessCode or a direct finish.
 * The pd field carries the progress dialog from ShareStudy to its task's cleanup.
 */
using System;
using System.Threading.Tasks;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using FlatUI;
using RestSharp;
using Newtonsoft.Json;

namespace LanveBex.Droid
{   
	/// <summary>
	/// Orientation changes are declared as handled and the screen is locked to portrait, so
	/// rotation does not recreate the activity and the typed values and wired handlers survive.
	/// </summary>
	[Activity(Label = "Quick Share", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class QuickShareActivity : Activity
    {       
		/// <summary>
		/// Set by ShareStudy and dismissed on the UI thread in that method's finally block; it
		/// stays null until the first share.
		/// </summary>
		ProgressDialog pd = null;
		/// <summary>
		/// Taken from the application's DefaultTracker in OnCreate and passed to
		/// Program.SetNullTracker in OnStop.
		/// </summary>
		Android.Gms.Analytics.Tracker tracker = null;
		
        protected override void OnStart()
        {
            base.OnStart();
        }
		
		protected override void OnStop()
        {
            base.OnStop();
			
			Program.SetNullTracker(tracker);
        }
		
        /// <summary>
        /// Looks up the four input fields again by id and asks the input method manager to hide the
        /// soft keyboard for each one's window token. It is called before the share button's checks
        /// run and before the home button finishes the activity.
        /// </summary>
        void HideKeyboard()
        {
            FlatEditText numberOfUses = (FlatEditText)this.FindViewById(Resource.Id.quickShareNumberOfUses);
            FlatEditText numberOfDays = (FlatEditText)this.FindViewById(Resource.Id.quickShareNumberOfDays);
            FlatEditText dateFrom = (FlatEditText)this.FindViewById(Resource.Id.quickShareDateFrom);
            FlatEditText dateTo = (FlatEditText)this.FindViewById(Resource.Id.quickShareDateTo);
			
            InputMethodManager inputMethodManager = (InputMethodManager)this.GetSystemService(Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(numberOfDays.WindowToken, 0);
            inputMethodManager.HideSoftInputFromWindow(numberOfUses.WindowToken, 0);
            inputMethodManager.HideSoftInputFromWindow(dateFrom.WindowToken, 0);
            inputMethodManager.HideSoftInputFromWindow(dateTo.WindowToken, 0);
        }
		
		protected override void OnCreate(Bundle bundle)
        {
            // Any exception while building the screen is caught below, including a failed cast of
            // the application or of a view. It is reported and the activity finishes.
            try
            {
                base.OnCreate(bundle);

                SetContentView(Resource.Layout.QuickShare);
                
                // Enable the action bar home/up action
                this.ActionBar.SetDisplayHomeAsUpEnabled(true);
				
				// Cast application to our Analytics application class. We created this
				var globalApplication = (GlobalApplication)this.Application;

				// Set the tracker mechanism for our application
				tracker = globalApplication.DefaultTracker;
				
				// Analytics errors are swallowed here so that a tracking failure does not stop the
				// screen from opening.
				try
				{
					tracker.SetScreenName("Quick Share");
					
					// Send a screen view
					tracker.Send(new Android.Gms.Analytics.HitBuilders.ScreenViewBuilder().Build());
				}
				catch (Exception exc)
				{
				}
				
				// A transparent drawable with zero bounds replaces the action bar icon, so no icon
				// shows beside the up arrow.
				ColorDrawable colorDrawable = new ColorDrawable(this.Resources.GetColor(Android.Resource.Color.Transparent));
		     	colorDrawable.Bounds = new Android.Graphics.Rect(0, 0, 0, 0);
		        this.ActionBar.SetIcon(colorDrawable);
				
                // theme colours the share button; theme2 below (white, with a black very-light
                // accent) colours the four input fields.
                FlatTheme theme = new FlatTheme()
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
                    VeryLightAccentColor = Android.Graphics.Color.ParseColor("#000000")
                };
				
                FlatEditText numberOfUses = (FlatEditText)this.FindViewById(Resource.Id.quickShareNumberOfUses);
                FlatEditText numberOfDays = (FlatEditText)this.FindViewById(Resource.Id.quickShareNumberOfDays);
                FlatEditText dateFrom = (FlatEditText)this.FindViewById(Resource.Id.quickShareDateFrom);
                FlatEditText dateTo = (FlatEditText)this.FindViewById(Resource.Id.quickShareDateTo);
				
                FlatButton btnShare = (FlatButton)this.FindViewById(Resource.Id.quickShareShareButton);
				
                numberOfUses.Theme = (theme2);
                numberOfDays.Theme = (theme2);
                dateFrom.Theme = (theme2);
                dateTo.Theme = (theme2);
				
				btnShare.Theme = (theme);
				
				// One length filter caps both count fields at three characters, so uses and days
				// parse to at most three digits, for example 999.
				Android.Text.InputFilterLengthFilter numFilter = new Android.Text.InputFilterLengthFilter(3);
                numberOfUses.SetFilters(new Android.Text.IInputFilter[] { numFilter });
				numberOfDays.SetFilters(new Android.Text.IInputFilter[] { numFilter });
				
				// Days starts at 7, so pressing Share without edits takes the days path with days
				// = 7. The "No parameters" error in the handler only appears after the user clears
				// this field.
				numberOfDays.Text = "7";
				
				numberOfDays.SetSelectAllOnFocus(false);
				numberOfUses.SetSelectAllOnFocus(false);
				
				// Each date field opens its picker both on gaining focus and on click, so a tap
				// opens the picker whether or not the field already had focus.
				dateFrom.FocusChange += (object sender, Android.Views.View.FocusChangeEventArgs e) => {
                    if (e.HasFocus)
                    {
                        this.ShowSetStartDate();
                    }
                };
                dateFrom.Click += (object sender, EventArgs e) =>
                {
                   	this.ShowSetStartDate();
                };

                dateTo.FocusChange += (object sender, Android.Views.View.FocusChangeEventArgs e) => {
                    if (e.HasFocus)
                    {
                        this.ShowSetEndDate();
                    }
                };
                dateTo.Click += (object sender, EventArgs e) =>
                {
                    this.ShowSetEndDate();
                };

		        // The checks run in a fixed order: the all-empty check, then date order, then the
		        // both-or-neither date rule, and only after that is the mode chosen. Because the
		        // date checks come first, uses = 5 with only a start date is rejected, even though
		        // the uses mode would drop the dates.
		        btnShare.Click += (object sender, EventArgs e) =>
		        {
                    int uses = 0;
                    int days = 0;

                    // An empty or non-numeric field leaves the value at 0, which the mode
                    // selection below treats as not set.
                    int.TryParse(numberOfUses.Text, out uses);
                    int.TryParse(numberOfDays.Text, out days);
					
					DateTime from = new DateTime();
					DateTime to = new DateTime();
					string dateFromRequest = string.Empty;
					string dateToRequest = string.Empty;

                    this.HideKeyboard();
					
					// Dates must match dd/MM/yyyy exactly, which is the format the pickers write.
					// They are re-emitted as yyyyMMdd for the request. Text that does not parse
					// leaves the request string empty.
					if (DateTime.TryParseExact(dateFrom.Text, "dd/MM/yyyy", null, DateTimeStyles.None, out from))
	                {
	                     dateFromRequest = from.ToString("yyyyMMdd");
	                }
	
	                if (DateTime.TryParseExact(dateTo.Text, "dd/MM/yyyy", null, DateTimeStyles.None, out to))
	                {
	                     dateToRequest = to.ToString("yyyyMMdd");
	                }
					
					// Counts are tested as raw text while dates are tested by their parsed request
					// strings. A date field holding unparseable text therefore counts as empty
					// here.
					if (string.IsNullOrEmpty(numberOfUses.Text.Trim()) && string.IsNullOrEmpty(numberOfDays.Text.Trim()) && string.IsNullOrEmpty(dateFromRequest) && string.IsNullOrEmpty(dateToRequest))
					{
						AndroidHUD.AndHUD.Shared.ShowError(this, "No parameters have been entered.", AndroidHUD.MaskType.Clear, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), async () => {
							AndroidHUD.AndHUD.Shared.Dismiss(this);
						}, async () => {
							AndroidHUD.AndHUD.Shared.Dismiss(this);
						});
						
						return;
					}
					
					if (!string.IsNullOrEmpty(dateFromRequest) && !string.IsNullOrEmpty(dateToRequest))
		            {
		                // Compared only when both dates parsed; equal start and end dates pass.
		                if (from > to)
		                {
							AndroidHUD.AndHUD.Shared.ShowError(this, "Start date cannot be after end date.", AndroidHUD.MaskType.Clear, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), async () => {
								AndroidHUD.AndHUD.Shared.Dismiss(this);
							}, async () => {
								AndroidHUD.AndHUD.Shared.Dismiss(this);
							});
		                    
							return;
		                }
		            }
					
					// Comparing the two emptiness flags is true exactly when one date parsed and
					// the other did not.
					if (string.IsNullOrEmpty(dateFromRequest) != string.IsNullOrEmpty(dateToRequest))
					{
						AndroidHUD.AndHUD.Shared.ShowError(this, "If a date is entered then both start and end dates must be entered.", AndroidHUD.MaskType.Clear, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), async () => {
							AndroidHUD.AndHUD.Shared.Dismiss(this);
						}, async () => {
							AndroidHUD.AndHUD.Shared.Dismiss(this);
						});
						
						return;
					}
					
                    // Modes are tried in the order uses, days, date range. The chosen mode zeroes
                    // or clears the other values so the request carries only its own. With the
                    // defaults, uses = 0 and days = 7 select days. With uses = 2 and days = 7, the
                    // uses mode wins and days = 0 is sent.
                    string option = string.Empty;

                    if (uses > 0)
                    {
                        // number of uses
                        option = "uses";
                        days = 0;

                        dateFromRequest = string.Empty;
                        dateToRequest = string.Empty;
                    }
                    else if (days > 0)
                    {
                        // days
                        option = "days";
                        uses = 0;

                        dateFromRequest = string.Empty;
                        dateToRequest = string.Empty;
                    }
                    else if (!string.IsNullOrEmpty(dateFromRequest) && !string.IsNullOrEmpty(dateToRequest))
                    {
                        // date range
                        option = "other";
                    }

                    // option stays empty when uses and days are both 0 or less and no complete
                    // date range parsed. For example, a cleared days field with uses holding
                    // non-numeric text ends up here.
                    if (!string.IsNullOrEmpty(option))
                    {
						// API: GENERATE QUICK SHARE CODE
                        this.ShareStudy(uses, days, dateFromRequest, dateToRequest, option);
                    }
                    else
                    {
						AndroidHUD.AndHUD.Shared.ShowError(this, "Invalid parameters have been provided. Please check parameters and try again.", AndroidHUD.MaskType.Clear, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), async () => {
							AndroidHUD.AndHUD.Shared.Dismiss(this);
						}, async () => {
							AndroidHUD.AndHUD.Shared.Dismiss(this);
						});
						
						return;
                    }
		        };
            }
            catch (Exception exc)
            {                
				// Because setup failed, the activity finishes after showing the HUD.
				AndroidHUD.AndHUD.Shared.ShowError(this, "Unable to display Quick Share screen. Please try again.", AndroidHUD.MaskType.Clear, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), async () => {
					AndroidHUD.AndHUD.Shared.Dismiss(this);
				}, async () => {
					AndroidHUD.AndHUD.Shared.Dismiss(this);
				});
				
				this.Finish();
            }
        }
		
		/// <summary>
		/// Returns true for every item, so any selection is reported as handled; only the home/up
		/// item has an action.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // if home is clicked, we'll navigate up
                case Android.Resource.Id.Home: 
                    
                    this.HideKeyboard();
					
                    this.Finish();
                    break;
            }
			
            return true;
        }

        private void ShowSetStartDate()
        {
            // The callback captures the field and writes the chosen date as dd/MM/yyyy, the exact
            // format the share handler parses.
            FlatEditText dateFrom = (FlatEditText)this.FindViewById(Resource.Id.quickShareDateFrom);

			// DatePickerDialog takes a zero-based month, hence Month - 1; the start picker opens
			// on today.
			DatePickerDialog dp = new DatePickerDialog(this, delegate(object sender, DatePickerDialog.DateSetEventArgs e)
            {
                dateFrom.Text = e.Date.ToString("dd/MM/yyyy");
            }, DateTime.Now.Year, DateTime.Now.Month - 1, DateTime.Now.Day);

            dp.Show();			
        }

        private void ShowSetEndDate()
        {
            FlatEditText dateTo = (FlatEditText)this.FindViewById(Resource.Id.quickShareDateTo);

			// The end picker opens on the current year and month, with the day taken from
			// tomorrow's date.
			DatePickerDialog dp = new DatePickerDialog(this, delegate(object sender, DatePickerDialog.DateSetEventArgs e)
            {
                dateTo.Text = e.Date.ToString("dd/MM/yyyy");
            }, DateTime.Now.Year, DateTime.Now.Month - 1, DateTime.Now.AddDays(1).Day);

            dp.Show();
        }
        		
		/// <summary>
		/// Shows a cancelable progress dialog, then runs the POST on a background task so the
		/// network call stays off the UI thread. Every UI change made from that task goes through
		/// RunOnUiThread.
		/// </summary>
		private void ShareStudy(int uses, int days, string dateFrom, string dateTo, string option)
        {
            pd = ProgressDialog.Show(this, "", "Submitting request", true, true);
			
			var task = Task.Factory.StartNew(() =>
            {
                try
                {
                    // A new RestClient is built for each share. The same client is passed through
                    // the dialogs to EmailQuickAccessCode for the user lookup.
                    var client = new RestClient(LanveBex.Library.Program.APIServer);
                    client.UserAgent = LanveBex.Library.Droid.Program.UserAgent(this);
					
					// AUTHORIZED METHOD
                    var request = new RestRequest(Method.POST) { Resource = "api/shares?id={id}&username={username}&type={type}&option={option}&uses={uses}&days={days}&dateFrom={dateFrom}&dateTo={dateTo}&client_id={clientId}" };
                    // Each {name} placeholder in the resource template is filled by one
                    // AddUrlSegment call. Values unused by the chosen mode are still sent, as 0
                    // for counts or an empty string for dates.
                    request.AddUrlSegment("clientId", LanveBex.Library.Droid.Program.AuthClientId);
                    request.AddUrlSegment("id", LanveBex.Library.Droid.Program.CurrentStudy.GUID.ToString());
                    request.AddUrlSegment("username", string.Empty);
                    request.AddUrlSegment("type", "1000");
                    request.AddUrlSegment("option", option);
                    request.AddUrlSegment("uses", uses.ToString());
                    request.AddUrlSegment("days", days.ToString());
                    request.AddUrlSegment("dateFrom", dateFrom);
                    request.AddUrlSegment("dateTo", dateTo);
                    request.AddHeader("X-Access-Token", LanveBex.Library.Program.OAuth2.AccessToken);
					
                    var response = client.Execute(request);
                    
                    // Both 200 and 204 count as success. The raw response body is taken as the
                    // code without any parsing.
                    if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.NoContent)
                    {
                        string quickAccessCode = response.Content;

                        // The code dialog is built back on the UI thread. Its OK button opens
                        // ShowDistributeOptions with the same client and code.
                        this.RunOnUiThread(() =>
                        {
                            AlertDialog.Builder alert = new AlertDialog.Builder(this);

                            TextView title = new TextView(this);
                            title.Text = "Quick Access Code";
                            title.SetPadding(10, 10, 10, 10);
                            title.Gravity = GravityFlags.Center;
                            title.TextSize = 23;

                            alert.SetCustomTitle(title);

                            TextView msg = new TextView(this);
                            msg.Text = string.Format("Send the access code / PIN below to your friend or family and they'll have instant access to your images on the go.\r\n\r\n{0}", quickAccessCode);
                            msg.SetPadding(10, 10, 10, 10);
                            msg.Gravity = GravityFlags.Center;
                            msg.TextSize = 18;

                            alert.SetView(msg);

                            alert.SetNegativeButton("OK", (senderAlert, args) =>
                            {
                                this.ShowDistributeOptions(client, quickAccessCode);
                            });

                            alert.Show();
                        });
                    }
                    else
                    {
                        // A non-success status shows a HUD error; the finally block still closes
                        // the progress dialog.
                        this.RunOnUiThread(() =>
                        {
							AndroidHUD.AndHUD.Shared.ShowError(this, "Unable to generate quick share code. Please try again.", AndroidHUD.MaskType.Clear, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), async () => {
								AndroidHUD.AndHUD.Shared.Dismiss(this);
							}, async () => {
								AndroidHUD.AndHUD.Shared.Dismiss(this);
							});
                        });
                    }
                }
                catch (Exception exc)
                {
					// Exceptions from building or executing the request land here instead of
					// escaping the background task unobserved.
					this.RunOnUiThread(() =>
					{
						AndroidHUD.AndHUD.Shared.ShowError(this, "Unable to generate quick share code.", AndroidHUD.MaskType.Clear, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), async () => {
							AndroidHUD.AndHUD.Shared.Dismiss(this);
						}, async () => {
							AndroidHUD.AndHUD.Shared.Dismiss(this);
						});
					});
                }
                finally
                {
                    // Runs for every outcome. It is posted after any success or error runnable
                    // from this task, so the progress dialog closes after those have been queued.
                    this.RunOnUiThread(() =>
                    {
						if (this.pd != null)
						{
							this.pd.Dismiss();
						}
                    });
                }
            });
        }

		/// <summary>
		/// Email leads to EmailQuickAccessCode, which finishes the activity. Copy opens a
		/// confirmation whose OK finishes it. OK here finishes it directly.
		/// </summary>
		private void ShowDistributeOptions(RestClient client, string quickAccessCode)
		{
			AlertDialog.Builder alert = new AlertDialog.Builder(this);

			TextView title = new TextView(this);
			title.Text = "Quick Access Code";
			title.SetPadding(10, 10, 10, 10);
			title.Gravity = GravityFlags.Center;
			title.TextSize = 23;

			alert.SetCustomTitle(title);

			TextView msg = new TextView(this);
			msg.Text = string.Format("How would you like to distribute the code ({0})?", quickAccessCode);
			msg.SetPadding(10, 10, 10, 10);
			msg.Gravity = GravityFlags.Center;
			msg.TextSize = 18;

			alert.SetView(msg);

			alert.SetNegativeButton("Email", (senderAlert, args) =>
			{
				this.EmailQuickAccessCode(client, quickAccessCode);
			});

			alert.SetNeutralButton("Copy", (senderAlert, args) =>
			{
				this.ShowCodeCopied(quickAccessCode);
			});

			alert.SetPositiveButton("OK", (senderAlert, args) =>
			{
				AndroidHUD.AndHUD.Shared.Dismiss(null);

				this.Finish();
			});

			alert.Show();
		}

		/// <summary>
		/// The clipboard is written only when this dialog's OK is pressed; the activity then
		/// finishes.
		/// </summary>
		private void ShowCodeCopied(string quickAccessCode)
		{
			AlertDialog.Builder alert = new AlertDialog.Builder(this);

			TextView title = new TextView(this);
			title.Text = "Quick Access Code";
			title.SetPadding(10, 10, 10, 10);
			title.Gravity = GravityFlags.Center;
			title.TextSize = 23;

			alert.SetCustomTitle(title);

			TextView msg = new TextView(this);
			msg.Text = "Quick Share code has been copied.";
			msg.SetPadding(10, 10, 10, 10);
			msg.Gravity = GravityFlags.Center;
			msg.TextSize = 18;

			alert.SetView(msg);

			alert.SetNegativeButton("OK", (senderAlert, args) =>
			{
				// Uses the older Android.Text.ClipboardManager, whose Text property sets the clip
				// as plain text.
				Android.Text.ClipboardManager clipboard = (Android.Text.ClipboardManager)this.GetSystemService(Context.ClipboardService);
				clipboard.Text = quickAccessCode;

				AndroidHUD.AndHUD.Shared.Dismiss(null);

				this.Finish();
			});

			alert.Show();
		}

		/// <summary>
		/// Fetches the signed-in user's record with the shared client, only to put a first name in
		/// the email body. If the call throws or returns another status, firstName stays empty and
		/// the email is still composed.
		/// </summary>
		private void EmailQuickAccessCode(RestClient client, string quickAccessCode)
		{
			string firstName = string.Empty;

			try
			{
				// AUTHORIZED METHOD
				var request = new RestRequest(Method.GET) { Resource = "api/users?client_id={clientId}" };
				request.AddUrlSegment("clientId", LanveBex.Library.Droid.Program.AuthClientId);
				request.AddHeader("X-Access-Token", LanveBex.Library.Program.OAuth2.AccessToken);

				var response = client.Execute(request);

				if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.NoContent)
				{
					// A null result from deserialising, for example from an empty 204 body, leaves
					// firstName empty.
					LanveBex.Library.Model.User user = JsonConvert.DeserializeObject<LanveBex.Library.Model.User>(response.Content);

					if (user != null)
					{
						firstName = user.FirstName;
					}
				}
			}
			catch (Exception)
			{
				// The error HUD is shown, but execution still continues to the email intent below.
				AndroidHUD.AndHUD.Shared.ShowError(this, "Unable to get user information.", AndroidHUD.MaskType.Clear, TimeSpan.FromSeconds(LanveBex.Library.Droid.Program.ShowErrorSeconds), () => {
					AndroidHUD.AndHUD.Shared.Dismiss(this);
				}, () => {
					AndroidHUD.AndHUD.Shared.Dismiss(this);
				});
			}

			Intent email = new Intent(Intent.ActionSend);
			// The message/rfc822 type limits the chooser to apps that handle email messages.
			email.SetType("message/rfc822");

			string body = string.Format("{0} would like to share their scan with you.\r\n\r\nPlease go to www.scanshare.example and enter the following code under Quick Share {1} to view their scan.", firstName, quickAccessCode);
			email.PutExtra(Intent.ExtraText, body);

			this.StartActivity(Intent.CreateChooser(email, "Email"));

			// Finish runs right after the chooser starts, so leaving the email app returns to the
			// previous screen rather than to Quick Share.
			this.Finish();
		}
    }
}
