/*
 * Binds a SeriesCollection to list rows that show each series' description, number, modality,
 * image count and a thumbnail. When a series has no cached thumbnail, the row shows a placeholder
 * while the image is fetched over HTTP using the access code given at construction. The decoded
 * bitmap is stored on the series, so later binds of that row reuse it. The image view's Tag holds
 * the position it is bound to, and a finished download is drawn only if the tag still matches,
 * because a recycled row may by then show another series.
 */
using System;
using Android.App;
using Android.Widget;
using Android.Views;
using LanveBex;
using LanveBex.Library.Droid.Model;
using Android.Graphics;
using LanveBex.Library.Droid;
using System.Threading.Tasks;
using Uri = System.Uri;
using LanveBex.Library.Model;

namespace LanveBex.Droid.Adapters
{
    public class SeriesListAdapter : BaseAdapter
    {
        Activity context;
        /// <summary>
        /// Assigned by the caller; Count, GetView and GetItemAtPosition read it directly.
        /// </summary>
        public SeriesCollection items;
        string accessCode;
        public SeriesListAdapter(Activity context, string accessCode)
            : base()
        {
            this.context = context;
            this.accessCode = accessCode;
        }

        public void AddData()
        {
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        //Build a view for each item in the list
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Library.Droid.Model.Series item = items[position];
            View view = (convertView ?? context.LayoutInflater.Inflate(Resource.Layout.SeriesListPartial, parent, false)) as FrameLayout;

            TextView seriesDescription = view.FindViewById(Resource.Id.seriesDescription) as TextView;
            TextView seriesNumberAndModality = view.FindViewById(Resource.Id.seriesNumberAndModality) as TextView;
            ImageView thumbnailImage = view.FindViewById(Resource.Id.seriesThumbnail) as ImageView;

            // populate the items with the information.
            seriesDescription.SetText(string.Format("{0} - ({1})", item.SeriesDescription, item.SeriesNumber), TextView.BufferType.Normal);
            // For modality CT with 120 instances this gives two lines, "Modality: CT" and "No of
            // Images: 120".
            seriesNumberAndModality.SetText(string.Format("Modality: {0}\r\nNo of Images: {1}", item.Modality, item.NumberOfSeriesRelatedInstances), TextView.BufferType.Normal);

            // The row remembers the position it is bound to, so a download for an earlier one
            // does not show in it once it is recycled.
            thumbnailImage.Tag = position;

            // set the thumb to no pic
            if (item.Thumbnail == null)
            {
                thumbnailImage.SetImageResource(Resource.Drawable.ic_broken_image);
                // Not awaited, so the method returns at its first await and the row goes back with
                // the placeholder. Every bind of a row whose thumbnail is still null starts
                // another download.
                BeginDownloadingThumbnail(item, position, thumbnailImage);
            }
            else
            {
                thumbnailImage.SetImageBitmap(item.Thumbnail);
            }
            return view;
        }

        public Library.Droid.Model.Series GetItemAtPosition(int position)
        {
            return items[position];
        }

        private async void BeginDownloadingThumbnail(Library.Droid.Model.Series item, int position, ImageView image)
        {
            byte[] bytes = null;
            try
            {
                if (item.Thumbnail == null || item.HasThumbnail == false)
                {
                    bytes = await GetThumbnailData(item);
                    if (bytes != null)
                    {
                        // Decodes with an 82 by 82 pixel target and caches the result on the
                        // series.
                        item.Thumbnail = Program.DecodeSampledBitmapFromByteArray(bytes, 0, bytes.Length, 82, 82);
                        // Compares the row's current tag with the position this download was
                        // started for, so a row recycled to another series keeps its own image.
                        if (image.Tag.ToString() == position.ToString())
                        {
                            image.SetImageBitmap(item.Thumbnail);
                            image.RefreshDrawableState();
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        private async Task<byte[]> GetThumbnailData(Library.Droid.Model.Series item)
        {
            byte[] data = null;
            try
            {
                using (GzipWebClient wc = new GzipWebClient())
                {
                    data = await wc.DownloadDataTaskAsync(new Uri(item.GetThumbnailUrl(this.accessCode)));
                    // Set only when the download finished without throwing.
                    item.HasThumbnail = true;
                }
            }
            catch (Exception) { }
            // Null if building the URL or downloading threw, and the caller then leaves the
            // placeholder in place.
            return data;
        }
    }
}
