/*
 * Shows a list of countries read from the bundled CountryPhoneCode.xml asset, sorted by name, and
 * passes the tapped entry back to the screen that opened it. The opener must set the static
 * Context before starting this activity. An item click checks the exact runtime type of Context
 * and calls SetCountry on a SignUpMobileActivity or ConfirmMobileActivity, then closes this
 * screen.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Java.Util;
using LanveBex.Droid.Adapters;
using LanveBex.Library.Model;
using AndroidHUD;
using Android.Gms.Analytics;
using static Android.Gms.Analytics.HitBuilders;

namespace LanveBex.Droid
{
	[Activity(Label = "", ScreenOrientation=ScreenOrientation.Portrait, ConfigurationChanges=ConfigChanges.Orientation)]
	public class CountrySelectionActivity : Activity
	{
		/// <summary>
		/// Written by the launching screen just before StartActivity and read only on item click.
		/// Being static, it keeps whichever screen set it last.
		/// </summary>
		public static Activity Context { get; set; }

		CountrySelectionListAdapter listAdapter;
		Tracker tracker;

		protected override void OnStart ()
		{
			base.OnStart ();
		}

		protected override void OnStop()
		{
			base.OnStop ();

			Droid.Program.SetNullTracker (this.tracker);
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			try
			{
				SetContentView (Resource.Layout.CountrySelection);

				// Finish only schedules the close, so the rest of OnCreate still runs when the
				// client id is empty.
				if (string.IsNullOrEmpty (Library.Droid.Program.AuthClientId)) {
					Finish ();
				}

				ActionBar.SetDisplayHomeAsUpEnabled (true);

				GlobalApplication app = (GlobalApplication)this.Application;

				tracker = app.DefaultTracker;

				// Analytics errors are swallowed so they cannot stop the list from loading.
				try
				{
					tracker.SetScreenName("Country Selection");
					tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
				}
				catch(Exception ex)
				{

				}

                // A transparent drawable with zero bounds hides the action bar icon while the up
                // arrow stays visible.
                ColorDrawable back = new ColorDrawable(Resources.GetColor(Resource.Color.transparent));
				back.Bounds = new Rect(0, 0, 0, 0);

				ActionBar.SetIcon (back);

				this.Title = "Country";

				listAdapter = new CountrySelectionListAdapter (this);

				var listView = FindViewById<ListView> (Resource.Id.listView);

				listView.ItemClick += ListViewItemClick;


                CountryPhoneCodes codes = null;

                // A missing asset or bad XML throws to the outer catch, which shows the error and
                // closes the screen.
                using (Stream r = Assets.Open("CountryPhoneCode.xml"))
                {
                    XmlSerializer x = new XmlSerializer(typeof(Library.Model.CountryPhoneCodes));

                    codes = (CountryPhoneCodes)x.Deserialize(r);
                }

                // OrderBy is stable, so entries with equal names keep their file order.
                codes.PhoneCode = codes.PhoneCode.OrderBy(x => x.Name).ToArray();

				listAdapter.items = codes.PhoneCode.ToList();

				listView.Adapter = listAdapter;

			}
			catch(Exception ex)
			{
				AndHUD.Shared.ShowError (this, "Unable to display country list. Please try again.", MaskType.Clear, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), ()=>AndHUD.Shared.Dismiss(this), ()=>AndHUD.Shared.Dismiss(this));

				Finish();
			}
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{

			if(item.ItemId == Android.Resource.Id.Home)
			{
				Finish();
			}

			return true;
		}

		private void ListViewItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			try
			{
				// The position indexes the adapter's items, which is the name-sorted list.
				var selectedCountry = listAdapter.GetItemAtPosition (e.Position);

				if (Context != null) {
					// This is an exact type match, so a subclass of either activity matches
					// neither branch and the list stays open. A null Context also does nothing.
					if (Context.GetType () == typeof(SignUpMobileActivity)) {
						(Context as SignUpMobileActivity).SetCountry (selectedCountry);

						Finish ();
					} else if (Context.GetType () == typeof(ConfirmMobileActivity)) {
						(Context as ConfirmMobileActivity).SetCountry (selectedCountry);

						Finish ();
					}
				}
			}
			catch(Exception ex)
			{
				AndHUD.Shared.ShowError (this, "Unable to select country.", MaskType.Clear, TimeSpan.FromSeconds(Library.Droid.Program.ShowErrorSeconds), ()=>AndHUD.Shared.Dismiss(this), ()=>AndHUD.Shared.Dismiss(this));
			}
		}
	}
}
