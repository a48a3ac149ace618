// Stand-in for Mono.Android's Android.OS: Bundle, Handler, Build, Environment and the binder/parcel interfaces.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.Runtime;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Base = 1, Kitkat = 19, Lollipop = 21, M = 23, N = 24, NMr1 = 25, O = 26, OMr1 = 27, P = 28, Q = 29, R = 30, S = 31, Tiramisu = 33
    }

    public class Build : Java.Lang.Object
    {
        public class VERSION : Java.Lang.Object
        {
            /// <summary>
            /// Fixed at Q here, whatever the host; Android reports the running device's API level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }

    public interface IBinder : IJavaObject { }

    public interface IParcelable : IJavaObject { }

    public sealed class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> map = new Dictionary<string, object>();
        public Bundle() { }

        public bool GetBoolean(string key, bool defaultValue) => Get(key) is bool b ? b : defaultValue;
        public string GetString(string key) => Get(key) as string;
        public int GetInt(string key, int defaultValue) => Get(key) is int v ? v : defaultValue;
        public void PutString(string key, string value) => Set(key, value);
        public void PutBoolean(string key, bool value) => Set(key, value);
        public void PutInt(string key, int value) => Set(key, value);

        internal object Get(string key) { lock (map) return key != null && map.TryGetValue(key, out var v) ? v : null; }
        internal void Set(string key, object value) { lock (map) map[key] = value; }
        internal void PutAll(Bundle other) { foreach (var kv in other.Entries) Set(kv.Key, kv.Value); }
        internal IEnumerable<KeyValuePair<string, object>> Entries { get { lock (map) return new List<KeyValuePair<string, object>>(map); } }
    }

    public class Environment : Java.Lang.Object
    {
        public static string DirectoryDcim => "DCIM";
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => Android.Content.Context.DataFolder("external/" + type);
    }

    public class Handler : Java.Lang.Object
    {
        readonly SynchronizationContext context;
        /// <summary>
        /// Android's Handler binds to the calling thread's Looper, but this one takes the device's
        /// main-loop context, or else the current SynchronizationContext.
        /// </summary>
        public Handler() { context = MainThread.Context ?? SynchronizationContext.Current; }

        public bool PostDelayed(Action action, long delayMillis)
        {
            if (MainThread.Schedule != null) { MainThread.Schedule(action, delayMillis); return true; }
            // With neither context, the action runs on a thread-pool thread after the delay, and
            // PostDelayed returns true in every case.
            Task.Delay(TimeSpan.FromMilliseconds(Math.Max(0, delayMillis))).ContinueWith(_ =>
            {
                if (context != null) context.Post(_ => action(), null); else action();
            });
            return true;
        }
    }

    // The app's main thread as the device runs it: the device sets Context (its main loop's
    // SynchronizationContext) and may take over delayed posts through Schedule.
    internal static class MainThread
    {
        internal static SynchronizationContext Context;
        internal static Action<Action, long> Schedule;

        internal static void Run(Action action)
        {
            if (Context == null || SynchronizationContext.Current == Context) action();
            else Context.Post(_ => action(), null);
        }

        // Runs the action later on the main loop (dropped when there is no main loop: no device, no layout).
        internal static void Post(Action action) => (Context ?? SynchronizationContext.Current)?.Post(_ => action(), null);
    }
}
