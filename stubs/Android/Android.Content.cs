// Stand-in for Mono.Android's Android.Content, Android.Content.PM and Android.Content.Res: contexts, intents, stored preferences, packages, resources and assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1, NoHistory = 0x40000000, SingleTop = 0x20000000, NewTask = 0x10000000,
        ClearTop = 0x4000000, NoAnimation = 0x10000, ReorderToFront = 0x20000, ClearTask = 0x8000
    }

    public enum FileCreationMode { Private = 0, WorldReadable = 1, WorldWriteable = 2, Append = 0x8000 }

    public class Context : Java.Lang.Object
    {
        public const string AlarmService = "alarm";
        public const string ClipboardService = "clipboard";
        public const string ConnectivityService = "connectivity";
        public const string InputMethodService = "input_method";
        public const string LocationService = "location";
        public const string NotificationService = "notification";

        // The device's data folder (preferences, cache, pictures); the device may point it elsewhere.
        internal static string DataDirectory = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-device");
        // Set by the device: (caller, intent, requestCode or -1).
        internal static Action<Context, Intent, int> Launcher;
        static string packageName;

        public Context() { }

        public virtual Context ApplicationContext => Application.Context;
        public virtual AssetManager Assets => AssetManager.Instance;
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;
        public virtual PackageManager PackageManager => PackageManager.Instance;
        public virtual Resources Resources => Resources.Instance;
        public virtual Java.IO.File FilesDir => DataFolder("files");
        public virtual Java.IO.File CacheDir => DataFolder("cache");
        public virtual Java.IO.File ExternalCacheDir => DataFolder("external/cache");
        public virtual string PackageName => packageName ??= ReadPackageName();

        /// <summary>
        /// Every permission is reported as granted in this stub, whereas Android returns Denied for
        /// permissions the app has not declared or the user has not granted.
        /// </summary>
        public virtual Permission CheckSelfPermission(string permission) => Permission.Granted;
        public virtual Drawable GetDrawable(int id) => Drawable.FromResource(id);
        /// <summary>
        /// The mode argument is ignored in this stub; on Android, world-readable or world-writeable
        /// modes throw a SecurityException from API 24 on.
        /// </summary>
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case AlarmService: return AlarmManager.Instance;
                case ClipboardService: return ClipboardManager.Instance;
                case ConnectivityService: return Android.Net.ConnectivityManager.Instance;
                case InputMethodService: return Android.Views.InputMethods.InputMethodManager.Instance;
                case LocationService: return Android.Locations.LocationManager.Instance;
                case NotificationService: return NotificationManager.Instance;
                default: return null;
            }
        }

        /// <summary>
        /// Nothing is resolved here: with no Launcher set the call does nothing, and no
        /// ActivityNotFoundException is raised, unlike Android, which throws when no activity
        /// matches the intent.
        /// </summary>
        public virtual void StartActivity(Intent intent) => Launch(intent, -1);
        public virtual void StartActivity(System.Type type) => StartActivity(new Intent(this, type));

        internal void Launch(Intent intent, int requestCode) => Launcher?.Invoke(this, intent, requestCode);

        internal static Java.IO.File DataFolder(string sub)
        {
            string dir = System.IO.Path.Combine(DataDirectory, sub);
            Directory.CreateDirectory(dir);
            return new Java.IO.File(dir);
        }

        static string ReadPackageName()
        {
            foreach (var f in new[] { "AndroidManifest.xml", "Properties/AndroidManifest.xml" })
            {
                string p = System.IO.Path.Combine(ResourceTable.BaseDirectory, f);
                if (File.Exists(p)) { var pkg = (string)XDocument.Load(p).Root?.Attribute("package"); if (pkg != null) return pkg; }
            }
            // Without a manifest that gives a package attribute, this stub returns a fixed package
            // name, while Android always takes it from the installed app's manifest.
            return "com.soldarix.caldavio";
        }
    }

    public class ContextWrapper : Context
    {
        internal readonly Context BaseContext;
        public ContextWrapper() { }
        public ContextWrapper(Context @base) { BaseContext = @base; }
    }

    public interface IDialogInterface : IJavaObject
    {
        void Cancel();
        void Dismiss();
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver() { }
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public BroadcastReceiverAttribute() { }
    }

    public class ContentProvider : Java.Lang.Object
    {
        public ContentProvider() { }
    }

    public abstract class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new Impl();

        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            string path = uri?.LocalPath;
            if (path == null || !File.Exists(path)) throw new Java.IO.FileNotFoundException("No content provider: " + uri);
            return File.OpenRead(path);
        }

        sealed class Impl : ContentResolver { }
    }

    public class ClipData : Java.Lang.Object
    {
        ClipData() { }
        /// <summary>
        /// The label and text are dropped in this stub, so the returned ClipData carries no item,
        /// unlike Android, which stores both.
        /// </summary>
        public static ClipData NewPlainText(string label, string text) => new ClipData();
    }

    public class ClipboardManager : Java.Lang.Object
    {
        internal static readonly ClipboardManager Instance = new ClipboardManager();
        ClipboardManager() { }
        public ClipData PrimaryClip { get; set; }
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        // The activity (or receiver) class an explicit intent names.
        internal System.Type Component;

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        /// <summary>
        /// The packageContext argument is ignored in this stub; Android uses it to set the
        /// component's package.
        /// </summary>
        public Intent(Context packageContext, System.Type type) { Component = type; }

        public string Action { get; private set; }
        public string Type { get; private set; }
        public string Package { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public Android.Net.Uri Data { get; set; }
        public Bundle Extras { get; private set; }

        public static Intent CreateChooser(Intent target, string title)
        {
            var i = new Intent(ActionChooser);
            i.PutExtra(ExtraIntent, target);
            i.PutExtra(ExtraTitle, title);
            return i;
        }

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent SetType(string type) { Type = type; return this; }

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, string[] value) => Put(name, value);
        public Intent PutExtra(string name, IParcelable value) => Put(name, value);
        public Intent PutExtra(string name, byte[] value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);

        public string GetStringExtra(string name) => Extras?.Get(name) as string;
        public byte[] GetByteArrayExtra(string name) => Extras?.Get(name) as byte[];
        public bool GetBooleanExtra(string name, bool defaultValue) => Extras?.Get(name) is bool b ? b : defaultValue;
        public int GetIntExtra(string name, int defaultValue) => Extras?.Get(name) is int v ? v : defaultValue;

        Intent Put(string name, object value) { (Extras ??= new Bundle()).Set(name, value); return this; }

        internal Intent Copy()
        {
            var c = (Intent)MemberwiseClone();
            if (Extras != null) { c.Extras = new Bundle(); c.Extras.PutAll(Extras); }
            return c;
        }

        // Intent.filterEquals: action, data, type, package and component (not the extras).
        internal bool FilterEquals(Intent o) =>
            o != null && Action == o.Action && Type == o.Type && Package == o.Package && Component == o.Component && Data?.ToString() == o.Data?.ToString();

        public override string ToString() =>
            "Intent { " + string.Join(" ", new[] {
                Action == null ? null : "act=" + Action, Data == null ? null : "dat=" + Data, Type == null ? null : "typ=" + Type,
                Package == null ? null : "pkg=" + Package, Component == null ? null : "cmp=" + Component.FullName,
                Extras == null ? null : "(has extras)" }.Where(s => s != null)) + " }";
    }

    public interface ISharedPreferences : IJavaObject
    {
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        void Apply();
        ISharedPreferencesEditor Clear();
        bool Commit();
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
    }

    // One store per preferences name, kept as Android keeps it: DataDirectory/shared_prefs/<name>.xml.
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> all = new Dictionary<string, SharedPreferences>();
        readonly Dictionary<string, object> map = new Dictionary<string, object>();
        readonly string file;

        // The device drops the loaded stores when it starts (they are read again from their files).
        internal static void Reset() { lock (all) all.Clear(); }

        internal static SharedPreferences Get(string name)
        {
            lock (all)
            {
                string file = System.IO.Path.Combine(Context.DataDirectory, "shared_prefs", name + ".xml");
                if (!all.TryGetValue(file, out var p)) all[file] = p = new SharedPreferences(file);
                return p;
            }
        }

        SharedPreferences(string file)
        {
            this.file = file;
            if (!File.Exists(file)) return;
            // Only boolean and string entries are read here, so int, long, float and string-set
            // entries that Android would load are dropped, and they are missing from the file
            // after the next Save.
            foreach (var e in XDocument.Load(file).Root.Elements())
            {
                string key = (string)e.Attribute("name");
                if (e.Name.LocalName == "boolean") map[key] = (string)e.Attribute("value") == "true";
                else if (e.Name.LocalName == "string") map[key] = e.Value;
            }
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);
        /// <summary>
        /// A key stored with another type gives the default in this stub, whereas Android throws a
        /// ClassCastException; GetString behaves the same way.
        /// </summary>
        public bool GetBoolean(string key, bool defValue) { lock (map) return map.TryGetValue(key, out var v) && v is bool b ? b : defValue; }
        public string GetString(string key, string defValue) { lock (map) return map.TryGetValue(key, out var v) && v is string s ? s : defValue; }

        void Save(bool clear, Dictionary<string, object> changes)
        {
            lock (map)
            {
                if (clear) map.Clear();
                foreach (var c in changes) { if (c.Value == null) map.Remove(c.Key); else map[c.Key] = c.Value; }
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
                new XDocument(new XElement("map", map.Select(kv => kv.Value is bool b
                    ? new XElement("boolean", new XAttribute("name", kv.Key), new XAttribute("value", b ? "true" : "false"))
                    : new XElement("string", new XAttribute("name", kv.Key), kv.Value)))).Save(file);
            }
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            bool clear;
            internal Editor(SharedPreferences prefs) { this.prefs = prefs; }
            /// <summary>
            /// Apply writes the file at once in this stub, like Commit, whereas Android updates
            /// memory immediately and writes to disk in the background.
            /// </summary>
            public void Apply() => Commit();
            /// <summary>
            /// Commit always returns true in this stub; Android returns false when the write to
            /// disk fails.
            /// </summary>
            public bool Commit() { prefs.Save(clear, changes); clear = false; changes.Clear(); return true; }
            public ISharedPreferencesEditor Clear() { clear = true; return this; }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutString(string key, string value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor Remove(string key) { changes[key] = null; return this; }
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, KeyboardHidden = 0x20, Keyboard = 0x10, ScreenSize = 0x400, ScreenLayout = 0x100, UiMode = 0x200 }

    [Flags]
    public enum PackageInfoFlags { Activities = 0x1, Signatures = 0x40, MatchDefaultOnly = 0x10000 }

    public enum Permission { Denied = -1, Granted = 0 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

    public class PackageItemInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
    }

    public class ComponentInfo : PackageItemInfo { }

    public class ActivityInfo : ComponentInfo { }

    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; }
    }

    public class Signature : Java.Lang.Object
    {
        readonly byte[] bytes;
        public Signature(byte[] signature) { bytes = signature; }
        public byte[] ToByteArray() => (byte[])bytes.Clone();
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public IList<Signature> Signatures { get; set; }
    }

    public abstract class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new Impl();
        // Outside apps the device has (none until the device installs one).
        internal static readonly HashSet<string> Installed = new HashSet<string>();

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            bool own = packageName == Application.Context.PackageName;
            lock (Installed)
                if (!own && !Installed.Contains(packageName)) throw new NameNotFoundException(packageName);
            // The signature here is the UTF-8 bytes of the package name, not a signing
            // certificate, and it is filled in whatever the flags are; Android fills Signatures
            // only when the Signatures flag is passed.
            return new PackageInfo { PackageName = packageName, Signatures = new List<Signature> { new Signature(System.Text.Encoding.UTF8.GetBytes(packageName)) } };
        }

        /// <summary>
        /// Only the intent's package is checked here: action, data, type and flags are ignored, so
        /// every installed package matches an intent that has no package set, unlike Android, which
        /// resolves through intent filters.
        /// </summary>
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            lock (Installed)
                return Installed.Where(p => intent?.Package == null || intent.Package == p)
                    .Select(p => new ResolveInfo { ActivityInfo = new ActivityInfo { PackageName = p } }).ToList();
        }

        public class NameNotFoundException : Android.Util.AndroidException
        {
            public NameNotFoundException(string name) : base(name) { }
        }

        sealed class Impl : PackageManager { }
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();
        Resources() { }

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        public float GetDimension(int id)
        {
            string v = ResourceTable.Value("dimen", id)?.Value?.Trim() ?? throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            return ResourceTable.ParseDimension(v, DisplayMetrics);
        }

        public string GetString(int id) =>
            ResourceTable.ResolveText(ResourceTable.Value("string", id)?.Value) ?? throw new NotFoundException("String resource ID #0x" + id.ToString("x"));

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string name) : base(name) { }
        }
    }

    public class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Instance = new AssetManager();
        AssetManager() { }

        public Stream Open(string fileName) =>
            File.OpenRead(Find(fileName) ?? throw new Java.IO.FileNotFoundException(fileName));

        internal static string Find(string fileName)
        {
            string dir = System.IO.Path.Combine(ResourceTable.BaseDirectory, "Assets");
            string p = System.IO.Path.Combine(dir, fileName ?? "");
            if (File.Exists(p)) return p;
            return Directory.Exists(dir)
                ? Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories)
                    .FirstOrDefault(f => string.Equals(System.IO.Path.GetRelativePath(dir, f), fileName, StringComparison.OrdinalIgnoreCase))
                : null;
        }
    }

    // The app's resources as the build leaves them next to the app: R.txt (aapt's text symbols),
    // Resources/layout/*.xml, Resources/values/*.xml (and Resources/drawable*/ when copied).
    internal static class ResourceTable
    {
        static string baseDir;
        static Dictionary<int, (string Type, string Name)> byId;
        static Dictionary<string, int> byName;
        static Dictionary<string, XElement> values;
        static readonly object gate = new object();

        internal static string BaseDirectory
        {
            get => baseDir ?? AppContext.BaseDirectory;
            set { lock (gate) { baseDir = value; byId = null; byName = null; values = null; } }
        }

        static void LoadSymbols()
        {
            if (byId != null) return;
            var ids = new Dictionary<int, (string, string)>();
            var names = new Dictionary<string, int>();
            string r = System.IO.Path.Combine(BaseDirectory, "R.txt");
            if (File.Exists(r))
                foreach (var line in File.ReadLines(r))
                {
                    var p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (p.Length != 4 || p[0] != "int") continue;
                    string hex = p[3].StartsWith("0x") ? p[3].Substring(2) : p[3];
                    if (!int.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out int id)) continue;
                    ids[id] = (p[1], p[2]);
                    names[p[1] + "/" + p[2]] = id;
                }
            byName = names;
            byId = ids;
        }

        internal static (string Type, string Name)? Lookup(int id)
        {
            lock (gate) { LoadSymbols(); return byId.TryGetValue(id, out var e) ? e : null; }
        }

        internal static int GetId(string type, string name)
        {
            lock (gate) { LoadSymbols(); return byName.TryGetValue(type + "/" + name, out int id) || byName.TryGetValue(type + "/" + name.ToLowerInvariant(), out id) ? id : 0; }
        }

        // A file named <name>.* (any case) in Resources/<folder> or a qualified variant (drawable-hdpi...).
        internal static string FindFile(string folder, string name)
        {
            string res = System.IO.Path.Combine(BaseDirectory, "Resources");
            if (name == null || !Directory.Exists(res)) return null;
            return Directory.EnumerateDirectories(res)
                .Where(d => { string n = System.IO.Path.GetFileName(d); return n.Equals(folder, StringComparison.OrdinalIgnoreCase) || n.StartsWith(folder + "-", StringComparison.OrdinalIgnoreCase); })
                .OrderBy(d => d.Length)
                .SelectMany(d => Directory.EnumerateFiles(d))
                .FirstOrDefault(f => System.IO.Path.GetFileNameWithoutExtension(f).Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        internal static string FindFile(string folder, int id)
        {
            var e = Lookup(id);
            return e == null ? null : FindFile(folder, e.Value.Name);
        }

        // <string>, <string-array>/<array>, <dimen>, <color>... from Resources/values/*.xml, keyed by R.txt type and name.
        internal static XElement Value(string type, string name)
        {
            lock (gate)
            {
                if (values == null)
                {
                    values = new Dictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);
                    string dir = System.IO.Path.Combine(BaseDirectory, "Resources", "values");
                    if (Directory.Exists(dir))
                        foreach (var f in Directory.EnumerateFiles(dir, "*.xml"))
                            foreach (var e in XDocument.Load(f).Root?.Elements() ?? Enumerable.Empty<XElement>())
                            {
                                string n = (string)e.Attribute("name");
                                if (n == null) continue;
                                string t = e.Name.LocalName == "item" ? (string)e.Attribute("type") : e.Name.LocalName;
                                if (t == "string-array" || t == "integer-array") t = "array";
                                values[t + "/" + n] = e;
                            }
                }
                return values.TryGetValue(type + "/" + name, out var v) ? v : null;
            }
        }

        internal static XElement Value(string type, int id)
        {
            var e = Lookup(id);
            return e == null || e.Value.Type != type ? null : Value(type, e.Value.Name);
        }

        internal static IList<string> StringArray(int id) =>
            Value("array", id)?.Elements("item").Select(i => ResolveText(i.Value)).ToList();

        // Resolves "@string/name" and undoes aapt's escapes (\' \" \n \t and surrounding quotes).
        internal static string ResolveText(string raw)
        {
            if (raw == null) return null;
            if (raw.StartsWith("@string/")) return ResolveText(Value("string", raw.Substring(8))?.Value) ?? raw;
            if (raw.StartsWith("@android:string/")) return raw.Substring(16);
            string s = raw.Trim();
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') s = s.Substring(1, s.Length - 2);
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 'n' ? '\n' : c == 't' ? '\t' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        internal static float ParseDimension(string v, Android.Util.DisplayMetrics m)
        {
            if (v.StartsWith("@dimen/")) v = Value("dimen", v.Substring(7))?.Value?.Trim() ?? "0";
            string unit = new string(v.SkipWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            float.TryParse(v.Substring(0, v.Length - unit.Length), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float n);
            // The units in ComplexUnitType order; an unknown unit counts as px.
            int type = Array.IndexOf(new[] { "px", "dp", "sp", "pt", "in", "mm" }, unit == "dip" ? "dp" : unit);
            return Android.Util.TypedValue.ApplyDimension((Android.Util.ComplexUnitType)Math.Max(0, type), n, m);
        }
    }
}
