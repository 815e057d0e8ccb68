/*
 * Binds a FilmBagsCollection to rows that are either a promotion row showing PromotionDetails or a
 * bag row showing the bag's name, a scan total and the organisation's logo. The caller assigns
 * items before the adapter is used. GetItemViewType and GetView share the same emptiness test on
 * PromotionDetails, so the list hands each row a recycled view of the right layout. Logos come
 * from the shared Program.OrganisationLogos lookup, keyed by the organisation's GUID.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using LanveBex.Library.Droid;
using LanveBex.Library.Droid.Model;

namespace LanveBex.Droid.Adapters
{
    /// <summary>
    /// Film bags list adapter.
    /// </summary>
    public class FilmBagsListAdapter : BaseAdapter
    {
        Activity context;
        /// <summary>
        /// Must be assigned before use; Count, GetItemViewType and GetView all read it without a
        /// null check.
        /// </summary>
        public FilmBagsCollection items;

        public FilmBagsListAdapter(Activity context)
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

        public override int ViewTypeCount
        {
            get
            {
                return 2;
            }
        }

        public override int GetItemViewType(int position)
        {
            // Type 1 means a promotion row and 0 a bag row. The branch in GetView uses the same
            // test, which keeps recycled layouts matched to their rows.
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
            FilmBag item = items[position];
            FrameLayout frame = null;

            if (!string.IsNullOrEmpty(item.PromotionDetails)) {
                frame = (convertView ?? context.LayoutInflater.Inflate(Resource.Layout.PromotionFilmBagRow, parent, false)) as FrameLayout;

                TextView detailsTextView = frame.FindViewById(Resource.Id.FilmBagRowDetails) as TextView;

                detailsTextView.SetText(item.PromotionDetails, TextView.BufferType.Normal);
            } else {
                // Bag rows use the FilmBagRow2 layout, which also holds the viewing text and the
                // logo image.
                frame = (convertView ?? context.LayoutInflater.Inflate(Resource.Layout.FilmBagRow2, parent, false)) as FrameLayout;

                TextView detailsTextView = frame.FindViewById(Resource.Id.FilmBagRowDetails) as TextView;
                TextView viewingTextView = frame.FindViewById(Resource.Id.FilmBagRowViewing) as TextView;
                ImageView imageView = frame.FindViewById(Resource.Id.ImageViewLogo) as ImageView;

                string totalMessage = string.Empty;

                // Any total other than exactly 1, including 0 or a negative count, takes the
                // plural form; for example 0 gives "You have a total of 0 scans."
                if (item.TotalExaminations > 1 || item.TotalExaminations < 1) {
                    totalMessage = string.Format("You have a total of {0} scans.", item.TotalExaminations);
                } else {
                    totalMessage = "You have a total of 1 scan.";
                }

                detailsTextView.SetText(item.Name, TextView.BufferType.Normal);
                viewingTextView.SetText(totalMessage, TextView.BufferType.Normal);

                // The logo is looked up by the organisation's GUID. Any exception from the lookup,
                // such as a null Organisation, is swallowed, and the row is shown without a logo.
                imageView.SetImageBitmap(null);
                // The bitmap is cleared first, so a recycled row whose bag has no logo, or whose
                // lookup throws, does not keep the logo of the bag it showed before.
                try {
                    if (Program.OrganisationLogos[item.Organisation.GUID] != null) {
                        imageView.SetImageBitmap(Program.OrganisationLogos[item.Organisation.GUID]);
                    }
                } catch (Exception) {
                }
            }

            return frame;
        }

        public FilmBag GetItemAtPosition(int position)
        {
            return items[position];
        }
    }
}
