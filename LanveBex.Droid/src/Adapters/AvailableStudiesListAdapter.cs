/*
 * Binds a list of Study records to rows that each show a description, a date, a block of patient
 * details and a check box for selecting the study. The caller assigns the public items list before
 * the adapter is used, and GetView reads it by position. Ticking a row's box writes the Selected
 * flag back into the matching Study in that list, so the caller can read the choice from items
 * afterwards.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using LanveBex.Library.Droid.Conversion;
using LanveBex.Library.Droid.Model;

namespace LanveBex.Droid.Adapters
{
    /// <summary>
    /// Available studies list adapter.
    /// </summary>
    public class AvailableStudiesListAdapter : BaseAdapter
    {
        Activity context;
        /// <summary>
        /// Must be set before the list asks for Count or a view, because Count and GetView
        /// dereference it directly and would throw on null.
        /// </summary>
        public List<Study> items;

        public AvailableStudiesListAdapter(Activity context)
            : base()
        {
            this.context = context;
        }

        public void AddData()
        {
        }

        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        /// <summary>
        /// Returns the position itself, not the Study; callers that need the record use
        /// GetItemAtPosition instead.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Study item = items[position];
            // A recycled row is reused as it is, and a new one is inflated without attaching it,
            // because the list adds it to the parent itself.
            LinearLayout frame = (convertView ?? context.LayoutInflater.Inflate(Resource.Layout.AvailableStudyRow, parent, false)) as LinearLayout;
            TextView detailsTextView = frame.FindViewById(Resource.Id.StudyDetailsRow) as TextView;
            TextView dateTextView = frame.FindViewById(Resource.Id.StudyDateRow) as TextView;
            TextView dateDetailsTextView = frame.FindViewById(Resource.Id.StudyDateDetailsRow) as TextView;
            CheckBox selectedTextView = frame.FindViewById<CheckBox>(Resource.Id.StudySelectRow);
            detailsTextView.SetText(item.StudyDescription, TextView.BufferType.Normal);
            // Prints the day as two digits, the abbreviated month name and the four-digit year, in
            // the current culture.
            dateTextView.SetText(item.StudyDateAsDatetime.ToString("dd MMM yyyy"), TextView.BufferType.Normal);
            dateDetailsTextView.SetText(string.Format(
            "Name: {0}\r\nMRN: {1}\r\nAccession No: {2}\r\nReferrer: {3}",
            new PersonName(item.PatientsName).FormattedName,
            item.PatientId,
            item.AccessionNumber,
            new PersonName(item.ReferringPhysiciansName).FormattedName
            ), TextView.BufferType.Normal);

            dateTextView.SetTextColor(Color.Black);
            detailsTextView.SetTextColor(Color.Black);
            dateDetailsTextView.SetTextColor(Color.Black);
            // The check box is given a gray background so it shows against the row.
            selectedTextView.SetBackgroundColor(Color.Gray);

            // The box shows the bound Study's Selected flag, and ticking or unticking it writes
            // into the Study the row is bound to now, as a recycled row is bound to another one.
            selectedTextView.Tag = position;
            selectedTextView.Checked = item.Selected;
            // The handler is attached only when the row is first inflated, so a recycled row does
            // not gather a second handler. Tag is set before Checked, so the event that setting
            // Checked can raise writes the Study's own value back into that same Study.
            if (convertView == null)
            {
                selectedTextView.CheckedChange += (sender, e) => {
                    items[int.Parse(selectedTextView.Tag.ToString())].Selected = e.IsChecked;
                };
            }

            return frame;
        }

        public Study GetItemAtPosition(int position)
        {
            return items[position];
        }
    }
}
