// Stand-in for Mono.Android's smaller namespaces: Android (Manifest, Resource), Android.Util, Android.Text, Android.Net, Android.Provider, Android.Locations, Android.Preferences, and placeholders for Android.Nfc, Android.Telephony, Android.Security.Keystore, Android.Media.Session.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;

namespace Android
{
    public sealed class Manifest : Java.Lang.Object
    {
        public sealed class Permission : Java.Lang.Object
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string Camera = "android.permission.CAMERA";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    // Android's own resources (android.R). The layouts inflate to a single TextView with id Text1.
    public sealed class Resource
    {
        public sealed class Id
        {
            public const int Content = 0x01020002;
            public const int Text1 = 0x01020014;
            // The ids by their name in layouts (@android:id/text1) and device commands.
            internal static readonly Dictionary<string, int> ByName = new Dictionary<string, int> { ["content"] = Content, ["text1"] = Text1 };
        }

        public sealed class Layout
        {
            public const int SimpleListItem1 = 0x01090003;
            public const int SimpleSpinnerItem = 0x01090008;
            public const int SimpleSpinnerDropDownItem = 0x01090009;
        }
    }
}

namespace Android.Util
{
    [Flags]
    public enum Base64Flags { Default = 0, NoPadding = 1, NoWrap = 2, Crlf = 4, UrlSafe = 8 }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

    public interface IAttributeSet : IJavaObject
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
        string GetAttributeValue(string @namespace, string name);
    }

    public class AndroidException : Java.Lang.Exception
    {
        public AndroidException(string name) : base(name) { }
    }

    // The screen the app runs on: 1080 x 1920 at 480 dpi (density 3).
    public class DisplayMetrics : Java.Lang.Object
    {
        public DisplayMetrics() { }
        public float Density { get; set; } = 3f;
        public float ScaledDensity { get; set; } = 3f;
        public float Xdpi { get; set; } = 480f;
    }

    public class TypedValue : Java.Lang.Object
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip: return value * metrics.Density;
                case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
                case ComplexUnitType.Pt: return value * metrics.Xdpi / 72f;
                case ComplexUnitType.In: return value * metrics.Xdpi;
                case ComplexUnitType.Mm: return value * metrics.Xdpi / 25.4f;
                default: return value;
            }
        }
    }

    // android.util.Base64: Default wraps lines at 76 characters with "\n" and ends with "\n".
    public class Base64 : Java.Lang.Object
    {
        public static string EncodeToString(byte[] input, Base64Flags flags)
        {
            string s = Convert.ToBase64String(input);
            if ((flags & Base64Flags.UrlSafe) != 0) s = s.Replace('+', '-').Replace('/', '_');
            if ((flags & Base64Flags.NoPadding) != 0) s = s.TrimEnd('=');
            if ((flags & Base64Flags.NoWrap) != 0) return s;
            string nl = (flags & Base64Flags.Crlf) != 0 ? "\r\n" : "\n";
            var sb = new System.Text.StringBuilder();
            // Android's decoder rejects '-' and '_' under Default flags. This one ignores the
            // flags, strips whitespace and padding, and takes either alphabet.
            for (int i = 0; i < s.Length; i += 76) sb.Append(s, i, Math.Min(76, s.Length - i)).Append(nl);
            return sb.ToString();
        }

        public static byte[] Decode(string str, Base64Flags flags)
        {
            string s = new string((str ?? "").Where(c => !char.IsWhiteSpace(c)).ToArray()).TrimEnd('=').Replace('-', '+').Replace('_', '/');
            try { return Convert.FromBase64String(s + new string('=', (4 - s.Length % 4) % 4)); }
            catch (FormatException) { throw new Java.Lang.IllegalArgumentException("bad base-64"); }
        }
    }

    public class Log : Java.Lang.Object
    {
        // Log lines go to standard error when ANDROID_LOG is set (standard output is the device's screen).
        internal static bool Echo = System.Environment.GetEnvironmentVariable("ANDROID_LOG") != null;
        public static int Debug(string tag, string msg)
        {
            // Android's Log.d returns the number of bytes written; this stub always returns 0 and
            // writes nothing unless Echo is set.
            if (Echo) Console.Error.WriteLine("D/" + tag + ": " + msg);
            return 0;
        }
    }

    public class SparseBooleanArray : Java.Lang.Object
    {
        public SparseBooleanArray() { }
    }
}

namespace Android.Text
{
    public interface IEditable : Java.Lang.ICharSequence { }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }

    // The text of an EditText as its watchers see it.
    internal sealed class Editable : Java.Lang.String, IEditable
    {
        internal Editable(string text) : base(text) { }
    }
}

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object, IParcelable
    {
        // content:// URIs that stand for a local file (pictures put in the media store, FileProvider files).
        static readonly Dictionary<string, string> contentFiles = new Dictionary<string, string>();
        readonly string text;
        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new StringUri(uriString ?? throw new Java.Lang.RuntimeException("uriString is null"));
        public static Uri FromFile(Java.IO.File file) => Parse(new System.Uri(file.AbsolutePath).AbsoluteUri);

        // A content URI that resolves to a local file (for FileProvider-like stand-ins).
        internal static Uri ForFile(string contentUri, string localPath)
        {
            lock (contentFiles) contentFiles[contentUri] = localPath;
            return Parse(contentUri);
        }

        public string Path => System.Uri.TryCreate(text, UriKind.Absolute, out var u) && !u.IsFile
            ? System.Uri.UnescapeDataString(u.AbsolutePath)
            : LocalPath ?? text;

        // The file this URI reads from, or null.
        internal string LocalPath
        {
            get
            {
                lock (contentFiles) if (contentFiles.TryGetValue(text, out var p)) return p;
                if (System.Uri.TryCreate(text, UriKind.Absolute, out var u))
                {
                    if (u.IsFile) return u.LocalPath;
                    // A FileProvider <root-path name="root"> URI: content://<authority>/root/<absolute path>.
                    string p = System.Uri.UnescapeDataString(u.AbsolutePath);
                    return u.Scheme == "content" && p.StartsWith("/root/") ? p.Substring(5) : null;
                }
                return System.IO.Path.IsPathRooted(text) ? text : null;
            }
        }

        public override string ToString() => text;
        public override bool Equals(object obj) => obj is Uri o && o.text == text;
        public override int GetHashCode() => text.GetHashCode();

        sealed class StringUri : Uri { internal StringUri(string text) : base(text) { } }
    }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo() { }
        /// <summary>
        /// Always true, unlike Android, which reports the real state of the active network.
        /// </summary>
        public bool IsConnected => true;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        internal static readonly ConnectivityManager Instance = new ConnectivityManager();
        ConnectivityManager() { }
        public NetworkInfo ActiveNetworkInfo { get; } = new NetworkInfo();
    }
}

namespace Android.Provider
{
    public sealed class MediaStore : Java.Lang.Object
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public sealed class Images : Java.Lang.Object
        {
            public sealed class Media : Java.Lang.Object
            {
                static int next;
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");

                // Saves a JPEG under the device's Pictures folder; returns its content URI as text.
                public static string InsertImage(ContentResolver cr, Bitmap source, string title, string description)
                {
                    string dir = Context.DataFolder("external/Pictures").AbsolutePath;
                    int n = System.Threading.Interlocked.Increment(ref next);
                    string file = System.IO.Path.Combine(dir, (title ?? "image") + "_" + DateTime.Now.Ticks + "_" + n + ".jpg");
                    using (var s = File.Create(file)) source.Compress(Bitmap.CompressFormat.Jpeg, 100, s);
                    return Android.Net.Uri.ForFile(ExternalContentUri + "/" + n, file).ToString();
                }
            }
        }
    }
}

namespace Android.Locations
{
    public enum Accuracy { NoRequirement = 0, Fine = 1, Coarse = 2 }

    public enum Power { NoRequirement = 0, Low = 1, Medium = 2, High = 3 }

    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

    public interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public class Location : Java.Lang.Object
    {
        /// <summary>
        /// The provider argument is dropped; Android's Location keeps it and also carries time,
        /// accuracy and other fields that are absent here.
        /// </summary>
        public Location(string provider) { }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class Address : Java.Lang.Object
    {
        internal readonly List<string> Lines = new List<string>();
        public string GetAddressLine(int index) => index >= 0 && index < Lines.Count ? Lines[index] : null;
    }

    public class Criteria : Java.Lang.Object
    {
        public Criteria() { }
        public Accuracy Accuracy { get; set; }
        public Power PowerRequirement { get; set; }
    }

    // Knows the one place the device was told of (its location command): the address at that fix.
    public class Geocoder : Java.Lang.Object
    {
        internal static (double Latitude, double Longitude, string Line)? Place;

        public Geocoder(Context context) { }

        /// <summary>
        /// maxResults is ignored; the list holds at most one address, and only when both
        /// coordinates equal the stored place exactly.
        /// </summary>
        public IList<Address> GetFromLocation(double latitude, double longitude, int maxResults)
        {
            var list = new List<Address>();
            var place = Place;
            if (place != null && place.Value.Latitude == latitude && place.Value.Longitude == longitude)
            {
                var address = new Address();
                address.Lines.Add(place.Value.Line);
                list.Add(address);
            }
            return list;
        }
    }

    // The device has a network provider; it gets a fix only when the device is told one (its location command).
    public class LocationManager : Java.Lang.Object
    {
        internal static readonly LocationManager Instance = new LocationManager();
        internal readonly List<ILocationListener> Listeners = new List<ILocationListener>();
        LocationManager() { }

        /// <summary>
        /// The criteria and enabledOnly are ignored; "network" comes back every time, whereas
        /// Android picks among its enabled providers.
        /// </summary>
        public string GetBestProvider(Criteria criteria, bool enabledOnly) => "network";
        /// <summary>
        /// minTime and minDistance are ignored; adding the same listener twice keeps a single
        /// entry.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener) { if (!Listeners.Contains(listener)) Listeners.Add(listener); }
        public void RemoveUpdates(ILocationListener listener) => Listeners.Remove(listener);
    }
}

namespace Android.Preferences
{
    public class PreferenceManager : Java.Lang.Object
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) =>
            context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
    }
}

namespace Android.Nfc
{
    public sealed class NfcAdapter : Java.Lang.Object { NfcAdapter() { } }
}

namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object { TelephonyManager() { } }
}

namespace Android.Security.Keystore
{
    public abstract class KeyProperties : Java.Lang.Object { }
}

namespace Android.Media.Session
{
    public sealed class MediaSession : Java.Lang.Object { MediaSession() { } }
}
