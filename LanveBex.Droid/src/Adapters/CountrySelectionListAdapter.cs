/*
 * Binds a list of CountryPhoneCode entries to the rows of a list view. A row is inflated from the
 * CountrySelectionPartial layout only when no recycled row is offered, and its name and
 * dialling-code text views are then filled in. The caller sets the public items list before the
 * adapter is queried, and GetItemAtPosition maps a chosen position back to its entry.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Widget;
using LanveBex.Library.Model;
using Android.Views;
using Android.Graphics;

namespace LanveBex.Droid.Adapters
{
    public class CountrySelectionListAdapter : BaseAdapter
    {
        Activity context;
        /// <summary>
        /// Must be assigned before the view asks for Count, which reads it with no null check.
        /// </summary>
        public List<CountryPhoneCode> items;
        public CountrySelectionListAdapter(Activity context)
            : base()
        {
            this.context = context;
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Returns the position itself, converted to a Java object, not the entry;
            // GetItemAtPosition returns the entry.
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        //Build a view for each item in the list
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            CountryPhoneCode item = items[position];
            View view = (convertView ?? context.LayoutInflater.Inflate(Resource.Layout.CountrySelectionPartial, parent, false)) as LinearLayout;

            TextView countryName = view.FindViewById(Resource.Id.countryName) as TextView;
            TextView countryCode = view.FindViewById(Resource.Id.countryCode) as TextView;
            // populate the items with the information.
            countryName.SetText(item.Name, TextView.BufferType.Normal);
            // A phone code of 44 is shown as "+44".
            countryCode.SetText(string.Format("+{0}", item.PhoneCode), TextView.BufferType.Normal);
            countryCode.SetTextColor(Color.Black);
            countryName.SetTextColor(Color.Black);
            return view;
        }

        public CountryPhoneCode GetItemAtPosition(int position)
        {
            return items[position];
        }
    }
}
