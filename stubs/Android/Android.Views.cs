// Stand-in for Mono.Android's Android.Views and Android.Views.InputMethods: View, ViewGroup, the layout inflater, Window and the soft keyboard.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags { NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, CenterVertical = 16, Center = 17, Top = 48, Bottom = 80, Start = 0x800003, End = 0x800005 }

    [Flags]
    public enum SoftInput { StateUnspecified = 0, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, AdjustResize = 16, AdjustPan = 32 }

    public enum WindowFeatures { NoTitle = 1 }

    [Flags]
    public enum WindowManagerFlags { KeepScreenOn = 0x80, Fullscreen = 0x400 }

    public interface IViewParent : IJavaObject { }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
    }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message) { }
        public InflateException(string message, System.Exception inner) : base(message, inner) { }
    }

    public class Window : Java.Lang.Object
    {
        internal Window() { }
        /// <summary>
        /// AddFlags, SetBackgroundDrawable and SetTitleColor change nothing here, and
        /// RequestFeature always returns true, while Android applies them to the window.
        /// </summary>
        public void AddFlags(WindowManagerFlags flags) { }
        public bool RequestFeature(WindowFeatures featureId) => true;
        public void SetBackgroundDrawable(Drawable drawable) { }
        public void SetTitleColor(Color textColor) { }
    }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;
        /// <summary>
        /// One token is shared by every view, attached or not; on Android WindowToken is null until
        /// the view is attached to a window.
        /// </summary>
        static readonly IBinder windowToken = new Token();
        internal ViewGroup ParentView;

        public View(Context context) { Context = context; }
        /// <summary>
        /// The attributes are ignored here, while Android's View reads its XML attributes in this
        /// constructor; LayoutInflater.Build sets the few it supports after construction.
        /// </summary>
        public View(Context context, IAttributeSet attrs) : this(context) { }

        public Context Context { get; }
        public int Id { get; set; } = NoId;
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public float Alpha { get; set; } = 1f;
        public Drawable Background { get; set; }
        public Drawable Foreground { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public bool HasOnClickListeners => click != null;
        public IBinder WindowToken => windowToken;

        // As setOnClickListener does, adding a handler makes the view clickable.
        EventHandler click;
        public event EventHandler Click { add { click += value; Clickable = true; } remove { click -= value; } }
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;

        public virtual bool PerformClick()
        {
            var h = click;
            if (h == null) return false;
            h(this, EventArgs.Empty);
            return true;
        }

        internal bool PerformLongClick()
        {
            var h = LongClick;
            if (h == null) return false;
            var e = new LongClickEventArgs(true);
            h(this, e);
            return e.Handled;
        }

        internal bool DispatchTouch()
        {
            var h = Touch;
            if (h == null) return false;
            var e = new TouchEventArgs(true);
            h(this, e);
            return e.Handled;
        }

        /// <summary>
        /// Moves no focus here: it only reports true for a visible, enabled view, where Android
        /// also requires the view to be focusable.
        /// </summary>
        public bool RequestFocus() => Visibility == ViewStates.Visible && Enabled;
        public void Invalidate() { }
        public void BuildDrawingCache(bool autoScale) { }
        public void DestroyDrawingCache() { }
        // Views are not rendered here: the cache is a blank bitmap the size of the screen.
        public Bitmap GetDrawingCache(bool autoScale) => Bitmap.CreateBitmap(1080, 1920, Bitmap.Config.Argb8888);
        /// <summary>
        /// Clears the background here instead of installing a ColorDrawable of that color, so
        /// Background reads null afterwards.
        /// </summary>
        public void SetBackgroundColor(Color color) => Background = null;
        public void SetBackgroundDrawable(Drawable background) => Background = background;
        public void SetBackgroundResource(int resid) => Background = Drawable.FromResource(resid);
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }

        public View FindViewById(int id)
        {
            if (id == NoId) return null;
            if (Id == id) return this;
            if (this is ViewGroup g)
                foreach (var c in g.Children)
                {
                    var v = c.FindViewById(id);
                    if (v != null) return v;
                }
            return null;
        }

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        sealed class Token : Java.Lang.Object, IBinder { }
    }

    public abstract class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal IReadOnlyList<View> Children => children;

        public void AddView(View child) => AddView(child, -1);
        public void AddView(View child, LayoutParams @params) { child.LayoutParameters = @params; AddView(child, -1); }

        public virtual void AddView(View child, int index)
        {
            if (child.ParentView != null) throw new Java.Lang.RuntimeException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.LayoutParameters ??= GenerateLayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            child.ParentView = this;
        }

        public virtual void RemoveView(View view)
        {
            if (children.Remove(view)) view.ParentView = null;
        }

        public virtual void RemoveAllViews()
        {
            foreach (var c in children) c.ParentView = null;
            children.Clear();
        }

        // The layout params a child of this group gets (as generateLayoutParams does).
        internal virtual LayoutParams GenerateLayoutParams(int width, int height) => new MarginLayoutParams(width, height);

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
        }
    }

    // Builds view trees from the app's layout XML (Resources/layout/<name>.xml, found through R.txt)
    // and Android's one-line item layouts.
    public class LayoutInflater : Java.Lang.Object
    {
        const string AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly Dictionary<string, Type> viewTypes = new Dictionary<string, Type>();

        LayoutInflater(Context context) { Context = context; }
        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            View view;
            if (resource == Android.Resource.Layout.SimpleListItem1 || resource == Android.Resource.Layout.SimpleSpinnerItem
                || resource == Android.Resource.Layout.SimpleSpinnerDropDownItem)
            {
                view = new TextView(Context) { Id = Android.Resource.Id.Text1 };
                view.LayoutParameters = root?.GenerateLayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                    ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            }
            else
            {
                string file = ResourceTable.FindFile("layout", resource)
                    ?? throw new Resources.NotFoundException("Resource ID #0x" + resource.ToString("x") + " (no layout " + (ResourceTable.Lookup(resource)?.Name ?? "in R.txt") + ")");
                var doc = XDocument.Load(file);
                try { view = Build(doc.Root, root); }
                catch (InflateException e) { throw new InflateException("Binary XML file " + System.IO.Path.GetFileName(file) + ": " + e.Message, e.InnerException); }
            }
            if (root != null && attachToRoot) { root.AddView(view); return root; }
            return view;
        }

        View Build(XElement e, ViewGroup parent)
        {
            string name = e.Name.LocalName == "view" ? (string)e.Attribute("class") : e.Name.LocalName;
            var attrs = new XmlAttributeSet(e);
            var view = Create(ResolveViewType(name), attrs);

            string v;
            if ((v = attrs.Get("id")) != null) view.Id = ResolveId(v);
            // Only these attributes and the layout sizes are applied here; others take effect only
            // if the view's constructor reads attrs. Any visibility but gone or invisible gives
            // Visible.
            if ((v = attrs.Get("visibility")) != null) view.Visibility = v == "gone" ? ViewStates.Gone : v == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            if ((v = attrs.Get("enabled")) != null) view.Enabled = v != "false";
            if (view is TextView tv)
            {
                if ((v = attrs.Get("text")) != null) tv.Text = ResourceTable.ResolveText(v);
                if ((v = attrs.Get("hint")) != null) tv.Hint = ResourceTable.ResolveText(v);
            }
            if (view is CompoundButton cb && (v = attrs.Get("checked")) != null) cb.Checked = v == "true";
            if (view is ImageView iv && (v = attrs.Get("src")) != null && v.StartsWith("@drawable/")) iv.SetImageResource(ResourceTable.GetId("drawable", v.Substring(10)));

            var metrics = Context?.Resources?.DisplayMetrics ?? new DisplayMetrics();
            int w = Size(attrs.Get("layout_width"), metrics), h = Size(attrs.Get("layout_height"), metrics);
            view.LayoutParameters = parent?.GenerateLayoutParams(w, h) ?? new ViewGroup.LayoutParams(w, h);

            foreach (var child in e.Elements())
            {
                if (child.Name.LocalName == "requestFocus") continue;
                if (!(view is ViewGroup group)) throw new InflateException("<" + name + "> is not a ViewGroup and cannot hold <" + child.Name.LocalName + ">");
                group.AddView(Build(child, group));
            }
            return view;
        }

        View Create(Type type, IAttributeSet attrs)
        {
            // Any exception thrown by the view's constructor is rethrown as is, with its stack,
            // instead of a TargetInvocationException, where Android wraps it in an
            // InflateException.
            try
            {
                // The (Context, IAttributeSet) constructor is tried first, but unlike Android,
                // which requires it, a view class with only a (Context) constructor is still
                // created.
                var c2 = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
                if (c2 != null) return (View)c2.Invoke(new object[] { Context, attrs });
                var c1 = type.GetConstructor(new[] { typeof(Context) })
                    ?? throw new InflateException("Error inflating class " + type.FullName + ": no (Context) or (Context, IAttributeSet) constructor");
                return (View)c1.Invoke(new object[] { Context });
            }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        // No dot: Android.Widget, Android.Views, Android.Webkit. Dotted: the .NET type of that full name
        // (any case) in the loaded assemblies, after mapping com.google.android.material. and com.facebook.
        internal static Type ResolveViewType(string name)
        {
            lock (viewTypes)
            {
                if (name != null && viewTypes.TryGetValue(name, out var cached)) return cached;
                Type t = null;
                if (string.IsNullOrEmpty(name)) { }
                else if (!name.Contains('.'))
                {
                    foreach (var ns in new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." })
                        t ??= typeof(View).Assembly.GetType(ns + name);
                }
                else
                {
                    string full = name;
                    if (full.StartsWith("com.google.android.material.", StringComparison.OrdinalIgnoreCase)) full = "Google.Android.Material." + full.Substring(28);
                    else if (full.StartsWith("com.facebook.", StringComparison.OrdinalIgnoreCase)) full = "Xamarin.Facebook." + full.Substring(13);
                    t = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                        .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException x) { return x.Types.Where(y => y != null).ToArray(); } })
                        .FirstOrDefault(x => typeof(View).IsAssignableFrom(x) && string.Equals(x.FullName, full, StringComparison.OrdinalIgnoreCase));
                }
                if (t == null || t.IsAbstract || !typeof(View).IsAssignableFrom(t)) throw new InflateException("Error inflating class " + name);
                return viewTypes[name] = t;
            }
        }

        static int ResolveId(string v)
        {
            int slash = v.IndexOf('/');
            string n = slash < 0 ? v : v.Substring(slash + 1);
            if (v.StartsWith("@android:id/"))
                return Android.Resource.Id.ByName.TryGetValue(n, out int android) ? android : View.NoId;
            int id = ResourceTable.GetId("id", n);
            return id != 0 ? id : View.NoId;
        }

        static int Size(string v, DisplayMetrics m)
        {
            // A missing layout_width or layout_height gives MatchParent here, while Android's
            // inflater throws for a view without them.
            if (v == null || v == "match_parent" || v == "fill_parent") return ViewGroup.LayoutParams.MatchParent;
            if (v == "wrap_content") return ViewGroup.LayoutParams.WrapContent;
            return (int)ResourceTable.ParseDimension(v, m);
        }

        // An element's attributes, as views are handed them at inflation.
        sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
        {
            readonly XAttribute[] attrs;
            internal XmlAttributeSet(XElement e) { attrs = e.Attributes().Where(a => !a.IsNamespaceDeclaration).ToArray(); }
            public int AttributeCount => attrs.Length;
            public string GetAttributeName(int index) => attrs[index].Name.LocalName;
            public string GetAttributeValue(int index) => attrs[index].Value;
            public string GetAttributeValue(string @namespace, string name) =>
                attrs.FirstOrDefault(a => a.Name.LocalName == name && (@namespace == null || a.Name.NamespaceName == @namespace))?.Value;
            /// <summary>
            /// Reads only android:-namespaced attributes, so app: and unprefixed attributes are
            /// never applied by Build.
            /// </summary>
            internal string Get(string name) => GetAttributeValue(AndroidNs, name);
        }
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    [Flags]
    public enum ShowFlags { Implicit = 1, Forced = 2 }

    public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }

    public class InputMethodManager : Java.Lang.Object
    {
        internal static readonly InputMethodManager Instance = new InputMethodManager();
        internal bool KeyboardShown;
        InputMethodManager() { }

        /// <summary>
        /// Only a shown/hidden flag is kept here; the token, view and flags are ignored and nothing
        /// is drawn, so Hide reports whether the flag was set.
        /// </summary>
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) { bool was = KeyboardShown; KeyboardShown = false; return was; }
        public bool ShowSoftInput(View view, ShowFlags flags) { KeyboardShown = true; return true; }
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => KeyboardShown = !KeyboardShown;
    }
}
