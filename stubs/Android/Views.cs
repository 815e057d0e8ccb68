// Stand-in for Android.Views and Android.Views.InputMethods: the view tree, layouts read from the
// app's Resources/layout/*.axml, menus, keys and the input method manager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Host;
using Android.Widget;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum GravityFlags
    {
        Center = 17,
        Start = 8388611
    }

    public enum WindowFeatures
    {
        Progress = 2
    }

    public enum Keycode
    {
        Enter = 66
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1
    }

    public enum ShowAsAction
    {
        Never = 0,
        IfRoom = 1,
        Always = 2
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; private set; }
        public Keycode KeyCode { get; private set; }
    }

    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
            Enabled = true;
        }

        public Context Context { get; private set; }
        /// <summary>
        /// Defaults to 0 here; on Android a view's id starts as NO_ID, which is -1.
        /// </summary>
        public int Id { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; }
        public bool Activated { get; set; }
        public ViewGroup Parent { get; internal set; }
        /// <summary>
        /// Always null here; on Android a view attached to a window returns that window's token.
        /// </summary>
        public IBinder WindowToken { get { return null; } }

        public event EventHandler Click;

        /// <summary>
        /// Here this is true only while a Click handler is attached; on Android, clickability is a
        /// flag of its own.
        /// </summary>
        protected bool Clickable { get { return Click != null; } }
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<KeyEventArgs> KeyPress;

        public virtual View FindViewById(int id)
        {
            return Id == id ? this : null;
        }

        public T FindViewById<T>(int id) where T : View
        {
            return FindViewById(id) as T;
        }

        static View focused;

        /// <summary>
        /// A tap: a text field that has no focus takes it (as on a touch screen, without a click);
        /// anything else is clicked.
        /// </summary>
        public virtual bool PerformClick()
        {
            // Unlike Android, whose performClick just runs the click listener, here an unfocused
            // text field takes focus and raises FocusChange, and no Click is raised.
            if (this is EditText && focused != this)
            {
                var old = focused;
                focused = this;
                if (old != null && old.FocusChange != null) old.FocusChange(old, new FocusChangeEventArgs(false));
                if (FocusChange != null) FocusChange(this, new FocusChangeEventArgs(true));
                return true;
            }
            var click = Click;
            if (click != null) click(this, EventArgs.Empty);
            return click != null;
        }

        public void SetBackgroundColor(Android.Graphics.Color color) { }
        public void SetPadding(int left, int top, int right, int bottom) { }
        public void RefreshDrawableState() { }

        /// <summary>What the user reads in this view and the views inside it.</summary>
        public virtual IEnumerable<string> Texts()
        {
            return new string[0];
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                HasFocus = hasFocus;
            }

            public bool HasFocus { get; private set; }
        }

        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(KeyEvent e)
            {
                Event = e;
            }

            public KeyEvent Event { get; private set; }
            public Keycode KeyCode { get { return Event.KeyCode; } }
            public bool Handled { get; set; }
        }
    }

    public interface IBinder
    {
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount { get { return children.Count; } }
        public View GetChildAt(int index) { return children[index]; }

        public virtual void AddView(View child)
        {
            // There is no check for a child that already has a parent; Android throws
            // IllegalStateException in that case.
            child.Parent = this;
            children.Add(child);
        }

        public void RemoveView(View child)
        {
            children.Remove(child);
        }

        public void RemoveAllViews()
        {
            children.Clear();
        }

        public override View FindViewById(int id)
        {
            if (Id == id) return this;
            foreach (var child in children.ToList())
            {
                var found = child.FindViewById(id);
                if (found != null) return found;
            }
            return null;
        }

        public override IEnumerable<string> Texts()
        {
            return children.ToList().Where(c => c.Visibility == ViewStates.Visible).SelectMany(c => c.Texts());
        }
    }

    /// <summary>
    /// Builds views from the app's layout files: one object per element, with its id and text.
    /// </summary>
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        readonly Context context;

        public LayoutInflater(Context context)
        {
            this.context = context;
        }

        public View Inflate(int resource, ViewGroup root)
        {
            // Android's two-argument inflate attaches the view to a non-null root and returns the
            // root; this stub never attaches and returns the new view.
            return Inflate(resource, root, false);
        }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var name = Phone.ResourceName("Layout", resource);
            var file = Phone.AppFile("Resources", "layout", name + ".axml");
            if (name == null || !File.Exists(file)) throw new InvalidOperationException("No layout for resource " + resource);
            var view = Create(XDocument.Load(file).Root);
            if (root != null && attachToRoot) root.AddView(view);
            return view;
        }

        View Create(XElement element)
        {
            var type = ViewType(element.Name.LocalName);
            var view = (View)Activator.CreateInstance(type, context);
            var id = (string)element.Attribute(android + "id");
            if (id != null) view.Id = Phone.ResourceId("Id", id.Substring(id.IndexOf('/') + 1));
            var text = view as TextView;
            if (text != null)
            {
                // The raw attribute is used, so a @string reference is not resolved as it is on
                // Android; all other attributes are ignored.
                text.Text = (string)element.Attribute(android + "text");
            }
            var group = view as ViewGroup;
            if (group != null)
            {
                foreach (var child in element.Elements()) group.AddView(Create(child));
            }
            return view;
        }

        static Type ViewType(string name)
        {
            var candidates = typeof(View).Assembly.GetTypes().Concat(Phone.AppAssembly.GetTypes()).Where(t => typeof(View).IsAssignableFrom(t));
            var type = name.Contains('.')
                ? candidates.FirstOrDefault(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase))
                : candidates.FirstOrDefault(t => t.Name == name && (t.Namespace == "Android.Widget" || t.Namespace == "Android.Views" || t.Namespace == "Android.Webkit"));
            if (type == null) throw new InvalidOperationException("Unknown view " + name);
            return type;
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        string Title { get; }
        bool IsVisible { get; }
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetVisible(bool visible);
        void SetShowAsAction(ShowAsAction actionEnum);
    }

    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        int Size();
        IMenuItem GetItem(int index);
    }

    /// <summary>An options menu and its items.</summary>
    public class Menu : IMenu
    {
        readonly List<MenuItem> items = new List<MenuItem>();

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            // groupId and order are ignored, so items stay in the order they were added, unlike
            // Android, which sorts them by order.
            var item = new MenuItem(itemId, title);
            items.Add(item);
            return item;
        }

        public int Size() { return items.Count; }
        public IMenuItem GetItem(int index) { return items[index]; }
        public IEnumerable<IMenuItem> Items { get { return items; } }
    }

    public class MenuItem : IMenuItem
    {
        public MenuItem(int itemId, string title)
        {
            ItemId = itemId;
            Title = title;
            IsVisible = true;
        }

        public int ItemId { get; private set; }
        public string Title { get; private set; }
        public bool IsVisible { get; private set; }
        public IMenuItem SetIcon(int iconRes) { return this; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public void SetShowAsAction(ShowAsAction actionEnum) { }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1
    }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            // Ignores both arguments and reports true; there is no keyboard to hide.
            return true;
        }
    }
}
