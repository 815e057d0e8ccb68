// Stand-in for Android.Widget and Android.Text: text fields with their input filters, buttons,
// check boxes, images, layouts, lists whose rows come from the app's adapters, and toasts.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        string text;

        /// <summary>
        /// Context and duration are ignored, and Show only writes the text to the log instead of
        /// displaying it.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast { text = text };
        }

        public void Show()
        {
            Phone.Log("toast: " + text);
        }
    }

    public class TextView : View
    {
        string text = string.Empty;
        IInputFilter[] filters = new IInputFilter[0];

        public TextView(Context context) : base(context)
        {
        }

        public enum BufferType
        {
            Normal = 0
        }

        public string Text
        {
            get { return text; }
            set
            {
                var result = value ?? string.Empty;
                foreach (var filter in filters) result = filter.Filter(result);
                text = result;
            }
        }

        public string Hint { get; set; }
        public InputTypes InputType { get; set; }
        public GravityFlags Gravity { get; set; }
        public float TextSize { get; set; }

        public void SetText(string value, BufferType type) { Text = value; }
        public void SetTextColor(Android.Graphics.Color color) { }
        public void SetFilters(IInputFilter[] value) { filters = value; }
        public void SetSelectAllOnFocus(bool value) { }
        public void SetWidth(int pixels) { }

        public override IEnumerable<string> Texts()
        {
            if (Clickable && Id != 0) return new[] { Phone.ResourceName("Id", Id) + ": [" + Text + "]" };
            return string.IsNullOrEmpty(Text) ? new string[0] : new[] { Text };
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        /// <summary>A field shows its id, so the user knows what to type into.</summary>
        public override IEnumerable<string> Texts()
        {
            return new[] { Phone.ResourceName("Id", Id) + ": " + Text };
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

    }

    public class CompoundButton : Button
    {
        bool isChecked;

        public CompoundButton(Context context) : base(context)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                var handler = CheckedChange;
                if (handler != null) handler(this, new CheckedChangeEventArgs(value));
            }
        }

        public override bool PerformClick()
        {
            Checked = !Checked;
            return base.PerformClick();
        }

        public override IEnumerable<string> Texts()
        {
            return new[] { Phone.ResourceName("Id", Id) + ": " + (Checked ? "[x] " : "[ ] ") + Text };
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; private set; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public Android.Graphics.Bitmap Bitmap { get; private set; }

        public void SetImageBitmap(Android.Graphics.Bitmap bitmap) { Bitmap = bitmap; }
        /// <summary>
        /// Clears the bitmap instead of loading the resource, so the view then contributes no text;
        /// Android displays the drawable.
        /// </summary>
        public void SetImageResource(int resId) { Bitmap = null; }

        public override IEnumerable<string> Texts()
        {
            return Bitmap == null ? new string[0] : new[] { "(image " + Bitmap.Width + "x" + Bitmap.Height + ")" };
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }
    }

    public interface IListAdapter
    {
        int Count { get; }
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual int ViewTypeCount { get { return 1; } }
        public virtual int GetItemViewType(int position) { return 0; }
    }

    public class ArrayAdapter<T> : BaseAdapter
    {
        readonly Context context;
        readonly int resource;
        readonly T[] items;

        public ArrayAdapter(Context context, int textViewResourceId, T[] objects)
        {
            this.context = context;
            resource = textViewResourceId;
            items = objects;
        }

        public override int Count { get { return items.Length; } }
        public override Java.Lang.Object GetItem(int position) { return Java.Lang.Object.Wrap(items[position]); }
        public override long GetItemId(int position) { return position; }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // The root of the inflated layout must be a TextView, or this cast throws; Android's
            // ArrayAdapter likewise requires a TextView when no field id is given.
            var view = (TextView)(convertView ?? new LayoutInflater(context).Inflate(resource, parent, false));
            view.Text = Convert.ToString(items[position]);
            return view;
        }
    }

    public enum ChoiceMode
    {
        None = 0,
        Single = 1,
        Multiple = 2
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context)
        {
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(View view, int position)
            {
                View = view;
                Position = position;
            }

            public View View { get; private set; }
            public int Position { get; private set; }
        }
    }

    /// <summary>
    /// A list whose rows are built by calling the adapter for every position, between its header
    /// and footer views; item positions count the headers, as on Android.
    /// </summary>
    public class ListView : AdapterView
    {
        readonly List<View> headers = new List<View>();
        readonly List<View> footers = new List<View>();
        List<View> rows = new List<View>();
        IListAdapter adapter;

        public ListView(Context context) : base(context)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public ChoiceMode ChoiceMode { get; set; }
        public int HeaderViewsCount { get { return headers.Count; } }
        public int FooterViewsCount { get { return footers.Count; } }

        public void AddHeaderView(View view) { headers.Add(view); }
        public void AddFooterView(View view) { footers.Add(view); }
        /// <summary>
        /// Does nothing here; Android records the position as checked for the choice mode.
        /// </summary>
        public void SetItemChecked(int position, bool value) { }

        public IListAdapter Adapter
        {
            get { return adapter; }
            set
            {
                // Every row is built here, once, with a null convertView; Android builds rows
                // lazily as they come into view, and in this stub later adapter changes are not
                // seen until Adapter is set again.
                adapter = value;
                var built = new List<View>();
                for (int i = 0; value != null && i < value.Count; i++) built.Add(value.GetView(i, null, this));
                rows = built;
            }
        }

        /// <summary>Rows as the user sees them, keyed by the position a tap on them reports.</summary>
        public IEnumerable<KeyValuePair<int, View>> Rows
        {
            get { return rows.Select((r, i) => new KeyValuePair<int, View>(i + headers.Count, r)); }
        }

        /// <summary>
        /// Takes only a position, unlike Android's performItemClick(view, position, id); the view
        /// passed to handlers is looked up by that position across headers, rows and footers, and
        /// is null when the position is out of range.
        /// </summary>
        public bool PerformItemClick(int position)
        {
            var handler = ItemClick;
            if (handler == null) return false;
            var all = headers.Concat(rows).Concat(footers).ToList();
            handler(this, new ItemClickEventArgs(position >= 0 && position < all.Count ? all[position] : null, position));
            return true;
        }

        public override View FindViewById(int id)
        {
            return Id == id ? this : rows.Select(r => r.FindViewById(id)).FirstOrDefault(v => v != null);
        }

        public override IEnumerable<string> Texts()
        {
            var rows = Rows.Select(r => "[" + r.Key + "] " + string.Join(" / ", r.Value.Texts()));
            return Id == 0 ? rows : new[] { Phone.ResourceName("Id", Id) + ":" }.Concat(rows);
        }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 1,
        ClassPhone = 3,
        Phone = 3,
        TextVariationEmailAddress = 32,
        TextVariationWebEmailAddress = 208,
        TextFlagCapSentences = 16384,
        TextFlagNoSuggestions = 524288
    }

    public interface IInputFilter
    {
        string Filter(string text);
    }

    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        readonly int max;

        public InputFilterLengthFilter(int max)
        {
            this.max = max;
        }

        public string Filter(string text)
        {
            return text.Length > max ? text.Substring(0, max) : text;
        }
    }

    public class ClipboardManager : Java.Lang.Object
    {
        public string Text
        {
            get { return Phone.Clipboard; }
            set
            {
                Phone.Clipboard = value;
                Phone.Log("clipboard: " + value);
            }
        }
    }
}
