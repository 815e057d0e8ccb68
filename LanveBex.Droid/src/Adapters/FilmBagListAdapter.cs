/*
 * Binds a list of Study records to two kinds of rows: a promotion row showing only
 * PromotionDetails, and a study row showing the description, date and patient details with an
 * image count. The caller assigns items before use. GetItemViewType and GetView use the same
 * emptiness test on PromotionDetails, so each recycled row the list passes back has the layout
 * that the branch expects.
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
    /// Film bag list adapter.
    /// </summary>
    public class FilmBagListAdapter : BaseAdapter
    {
        Activity context;
        /// <summary>
        /// Must be assigned before use; Count, GetItemViewType and GetView all index it without a
        /// null check.
        /// </summary>
        public List<Study> items;

        public FilmBagListAdapter(Activity context)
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
        /// Two view types, so the list keeps separate recycling pools for the promotion and study
        /// layouts.
        /// </summary>
        public override int ViewTypeCount
        {
            get
            {
                return 2;
            }
        }

        public override int GetItemViewType(int position)
        {
            // Type 1 is a study with non-empty PromotionDetails and type 0 any other. This must
            // agree with the test in GetView, or a row from one layout would be recycled into the
            // other and the cast or the FindViewById lookups would yield null.
            return string.IsNullOrEmpty(items[position].PromotionDetails) ? 0 : 1;
        }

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
            FrameLayout frame = null;

            if (!string.IsNullOrEmpty(item.PromotionDetails)) {
                // Promotion rows inflate their own layout; only the single details text is filled
                // in.
                frame = (convertView ?? context.LayoutInflater.Inflate(Resource.Layout.PromotionFilmBagRow, parent, false)) as FrameLayout;

                TextView detailsTextView = frame.FindViewById(Resource.Id.FilmBagRowDetails) as TextView;

                detailsTextView.SetText(item.PromotionDetails, TextView.BufferType.Normal);
            } else {
                frame = (convertView ?? context.LayoutInflater.Inflate(Resource.Layout.FilmBagRow, parent, false)) as FrameLayout;

                TextView detailsTextView = frame.FindViewById(Resource.Id.StudyDetailsRow) as TextView;
                TextView dateTextView = frame.FindViewById(Resource.Id.StudyDateRow) as TextView;
                TextView dateDetailsTextView = frame.FindViewById(Resource.Id.StudyDateDetailsRow) as TextView;

                detailsTextView.SetText(item.StudyDescription, TextView.BufferType.Normal);
                dateTextView.SetText(item.StudyDateAsDatetime.ToString("dd MMM yyyy"), TextView.BufferType.Normal);

                // The detail block is five lines joined with CR LF, with the related-instance
                // count shown as Total Images.
                dateDetailsTextView.SetText(string.Format(
            "Name: {0}\r\nMRN: {1}\r\nAccession No: {2}\r\nTotal Images: {3}\r\nReferrer: {4}",
            new PersonName(item.PatientsName).FormattedName,
            item.PatientId,
            item.AccessionNumber,
            item.NumberOfStudyRelatedInstances,
            new PersonName(item.ReferringPhysiciansName).FormattedName), TextView.BufferType.Normal);

                dateTextView.SetTextColor(Color.Black);
                detailsTextView.SetTextColor(Color.Black);
                dateDetailsTextView.SetTextColor(Color.Black);
            }

            // Comes back as null if the recycled or inflated view is not a FrameLayout, since the
            // cast uses as.
            return frame;
        }

        public Study GetItemAtPosition(int position)
        {
            return items[position];
        }
    }
}
