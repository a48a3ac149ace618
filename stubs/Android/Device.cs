// Stand-in for an Android phone: the text-mode device that runs the app as Android would. It creates the app's
// [Application], registers its [Service]s, starts the [Activity(MainLauncher = true)], hands the Firebase messaging
// service a token on the first run of a data folder, then takes commands (one a line) and prints what the user
// sees: toasts, outside intents, notifications and the screen. The console and the tests drive the same object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using AndroidX.ViewPager.Widget;
using Firebase.Messaging;
using Google.Android.Material.Snackbar;

namespace Android.StandIn
{
    public sealed class Device
    {
        // One activity of the stack and where it is in its lifecycle.
        sealed class Record
        {
            internal Activity Activity;
            internal bool Started, Resumed, EverResumed;
            internal Activity ResultTo;
            internal int RequestCode = -1;
            internal readonly List<(int Code, Result Result, Intent Data)> PendingResults = new List<(int, Result, Intent)>();
        }

        sealed class Transition
        {
            internal char Kind; // L launch, F finish, B to back
            internal Intent Intent;
            internal Activity Activity;
            internal int RequestCode;
        }

        // The camera or the gallery, opened for a result and waiting for `pick PATH` or `back`.
        sealed class PickRequest
        {
            internal Activity Caller;
            internal int RequestCode;
            internal bool Camera;
            internal Android.Net.Uri Output;
        }

        // The rows an adapter view shows, built from its adapter.
        sealed class Rows
        {
            internal IAdapter Adapter;
            internal int Count;
            internal bool Dirty;
            internal EventHandler Changed;
            internal readonly List<View> Views = new List<View>();
        }

        readonly List<Record> stack = new List<Record>();
        readonly Queue<Transition> transitions = new Queue<Transition>();
        readonly List<string> events = new List<string>();
        readonly HashSet<Notification> seenNotifications = new HashSet<Notification>();
        readonly ConditionalWeakTable<AdapterView, Rows> rows = new ConditionalWeakTable<AdapterView, Rows>();
        readonly List<Service> services = new List<Service>();
        MainLoop loop;
        bool transitionsPosted, background, started, closedReported, quit, buildingRows;
        PickRequest pick;
        Type launcher;

        public Device(string dataFolder)
        {
            DataFolder = Path.GetFullPath(dataFolder ?? throw new ArgumentNullException(nameof(dataFolder)));
            Directory.CreateDirectory(DataFolder);
        }

        // The phone's storage for this app: preferences, files, cache, pictures and the Firebase token.
        public string DataFolder { get; }

        // The activity on top of the stack (null when the app is closed).
        public Activity TopActivity => Top?.Activity;

        Record Top => stack.Count > 0 ? stack[stack.Count - 1] : null;

        // Nothing of the app is on screen: it is closed, in the background, or the camera or gallery covers it.
        bool OffScreen => Top == null || background || pick != null;

        // Starts the app as Android does and runs until idle. What came meanwhile (toasts, crashes...) is printed with
        // the next command's output; RunConsole begins by printing it with the screen.
        public void Start(Assembly app)
        {
            if (app == null) throw new ArgumentNullException(nameof(app));
            if (started) throw new InvalidOperationException("The device has already started an app.");
            started = true;
            loop = new MainLoop(Crash);
            ResetStandIns(app);
            WithLoop(() =>
            {
                Safe(() =>
                {
                    var appType = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null && typeof(Application).IsAssignableFrom(t));
                    var application = appType != null ? (Application)Activator.CreateInstance(appType, IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer) : new Application();
                    application.OnCreate();
                });
                foreach (var t in app.GetTypes().Where(t => !t.IsAbstract && typeof(Service).IsAssignableFrom(t) && t.GetCustomAttribute<ServiceAttribute>() != null))
                    Safe(() => services.Add((Service)Create(t)));
                launcher = app.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                if (launcher == null) Event("the app has no launcher activity");
                else LaunchApp();
                loop.RunUntilIdle(Work);

                var messaging = services.OfType<FirebaseMessagingService>().FirstOrDefault();
                string tokenFile = Path.Combine(DataFolder, "firebase_token");
                if (messaging != null && !File.Exists(tokenFile))
                {
                    // The token is made up locally and kept in the data folder, so OnNewToken runs
                    // only on the first run of a folder. Firebase on Android gets the token from
                    // its servers and can hand the app a new one later.
                    string token = NewToken();
                    File.WriteAllText(tokenFile, token);
                    OnWorker(() => messaging.OnNewToken(token));
                    loop.RunUntilIdle(Work);
                }
                return 0;
            });
        }

        // Runs one console command; returns what the console prints for it.
        public string Run(string command)
        {
            if (!started) throw new InvalidOperationException("Start the device first.");
            if (quit) return "";
            return WithLoop(() =>
            {
                loop.RunDue(Work);
                var output = new StringBuilder();
                try { Execute((command ?? "").Trim(), output); }
                catch (Exception e) { Crash(e); }
                if (quit) return output.ToString();
                loop.RunUntilIdle(Work);
                return Report(output);
            });
        }

        // The screen as it is now (after running until idle).
        public string Screen()
        {
            if (!started) throw new InvalidOperationException("Start the device first.");
            return WithLoop(() => { loop.RunUntilIdle(Work); return ScreenText(); });
        }

        // Prints what came since the last command and the screen, then reads commands, one a line, until quit or
        // the end of the input, writing what each prints.
        public void RunConsole(TextReader input, TextWriter output)
        {
            if (!started) throw new InvalidOperationException("Start the device first.");
            output.Write(WithLoop(() => { loop.RunUntilIdle(Work); return Report(null); }));
            output.Flush();
            string line;
            while (!quit && (line = input.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                output.Write(Run(line));
                output.Flush();
            }
        }

        // Runs the body on the main loop's thread. The app's own Console output is its log (logcat on a phone), not
        // the screen: it goes to standard error when ANDROID_LOG is set, else nowhere.
        T WithLoop<T>(Func<T> body)
        {
            var previous = SynchronizationContext.Current;
            var screen = Console.Out;
            SynchronizationContext.SetSynchronizationContext(loop);
            Console.SetOut(Android.Util.Log.Echo ? Console.Error : TextWriter.Null);
            loop.Owner = Thread.CurrentThread;
            try { return body(); }
            finally
            {
                Console.SetOut(screen);
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        // A new device: none of the last one's dialogs, toasts, notifications, alarms, apps or stores.
        void ResetStandIns(Assembly app)
        {
            string appDir = Path.GetDirectoryName(app.Location);
            if (!string.IsNullOrEmpty(appDir) && File.Exists(Path.Combine(appDir, "R.txt")) && !File.Exists(Path.Combine(AppContext.BaseDirectory, "R.txt")))
                ResourceTable.BaseDirectory = appDir;
            Context.DataDirectory = DataFolder;
            SharedPreferences.Reset();
            PendingIntent.Reset();
            lock (Dialog.Open) Dialog.Open.Clear();
            lock (Toast.Shown) Toast.Shown.Clear();
            lock (NotificationManager.Posted) NotificationManager.Posted.Clear();
            lock (AlarmManager.Alarms) AlarmManager.Alarms.Clear();
            Android.Locations.LocationManager.Instance.Listeners.Clear();
            Android.Locations.Geocoder.Place = null;
            lock (PackageManager.Installed) PackageManager.Installed.Clear();
            BaseTransientBottomBar.Showing.Clear();
            InputMethodManager.Instance.KeyboardShown = false;
            ClipboardManager.Instance.PrimaryClip = null;
            Xamarin.Facebook.Login.LoginManager.Instance.Reset();

            MainThread.Context = loop;
            MainThread.Schedule = (action, delay) => loop.Schedule(action, delay);
            Context.Launcher = OnLaunch;
            Activity.Finisher = a => Enqueue(new Transition { Kind = 'F', Activity = a });
            Activity.TaskToBack = a => Enqueue(new Transition { Kind = 'B', Activity = a });
            Xamarin.Facebook.Login.LoginManager.LoginScreen = a =>
                OnLaunch(a, new Intent(a, typeof(SignInActivity)).PutExtra(SignInActivity.KindExtra, SignInActivity.Facebook), Xamarin.Facebook.Login.LoginManager.LoginRequestCode);
        }

        static string NewToken()
        {
            string Part(int bytes) => Base64.EncodeToString(RandomNumberGenerator.GetBytes(bytes), Base64Flags.UrlSafe | Base64Flags.NoPadding | Base64Flags.NoWrap);
            return Part(16) + ":APA91b" + Part(100);
        }

        static object Create(Type type)
        {
            try { return Activator.CreateInstance(type); }
            catch (TargetInvocationException e) when (e.InnerException != null) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        // ---- crashes and events ----

        void Crash(Exception e)
        {
            while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null) e = e.InnerException;
            var text = new StringBuilder("CRASH: " + e.GetType().FullName + ": " + e.Message);
            foreach (var frame in (e.StackTrace ?? "").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).Take(3))
                text.Append("\n  " + frame);
            lock (events) events.Add(text.ToString());
            if (Android.Util.Log.Echo) Console.Error.WriteLine("CRASH: " + e);
        }

        void Safe(Action action)
        {
            // An exception from app code is caught, printed as a CRASH line, and the app keeps
            // running, unlike Android, which ends the app's process on an uncaught exception on
            // the main thread.
            try { action(); }
            catch (Exception e) { Crash(e); }
        }

        // Runs service code on a worker thread (as Firebase does) and waits for it.
        void OnWorker(Action action)
        {
            Exception error = null;
            // The caller joins the worker, so a push or a new token holds up the main loop until
            // the app's handler returns. Firebase on Android runs these on its own thread without
            // blocking the main thread.
            var thread = new Thread(() => { try { action(); } catch (Exception e) { error = e; } });
            thread.Start();
            thread.Join();
            if (error != null) Crash(error);
        }

        void Event(string text) { lock (events) events.Add(text); }

        void CollectEvents()
        {
            lock (Toast.Shown)
            {
                foreach (var t in Toast.Shown) Event("toast: " + t.Text);
                Toast.Shown.Clear();
            }
            lock (NotificationManager.Posted)
                for (int i = 0; i < NotificationManager.Posted.Count; i++)
                {
                    var n = NotificationManager.Posted[i].Notification;
                    if (seenNotifications.Add(n)) Event("notification " + i + ": " + DescribeNotification(n));
                }
        }

        string Report(StringBuilder output)
        {
            CollectEvents();
            if (started && stack.Count == 0 && !closedReported && launcher != null) { closedReported = true; Event("the app is closed"); }
            var sb = new StringBuilder();
            lock (events)
            {
                foreach (var e in events) sb.Append(e).Append('\n');
                events.Clear();
            }
            if (output != null) sb.Append(output);
            sb.Append(ScreenText());
            return sb.ToString();
        }

        // ---- the main loop's device step ----

        bool Work()
        {
            CollectEvents();
            bool did = false;
            foreach (var r in stack.ToList())
            {
                var request = r.Activity.PendingPermissionRequest;
                if (request == null) continue;
                r.Activity.PendingPermissionRequest = null;
                var perms = request.Value.Permissions ?? new string[0];
                // Every requested permission is granted at once with no prompt. Android shows the
                // user a permission dialog, and the answer can be a denial.
                Safe(() => r.Activity.OnRequestPermissionsResult(request.Value.RequestCode, perms, perms.Select(_ => Permission.Granted).ToArray()));
                did = true;
            }
            // A dialog fragment whose dialog the user closed is dismissed, as DialogFragment.onDismiss does.
            if (Top != null && Top.Resumed)
                ForFragments(Top.Activity, f =>
                {
                    if (f is DialogFragment df && df.IsAdded && df.Dialog != null && !df.Dialog.IsShowing) { df.Dismiss(); did = true; }
                });
            foreach (var d in OpenDialogs()) did |= PreparePicker(d);
            foreach (var root in WindowRoots()) did |= Layout(root);
            return did;
        }

        // Date and time pickers get a field to type in and OK/Cancel buttons.
        bool PreparePicker(Dialog d)
        {
            if (d.ContentView != null || !(d is DatePickerDialog || d is TimePickerDialog)) return false;
            // Android's date and time pickers show a calendar and a clock. Here each dialog gets
            // one text field holding the current value instead: Year 2025, Month 2, Day 31 shows
            // as 2025-03-31, because Month is zero-based as on Android.
            var box = new LinearLayout(d.Context);
            var field = new EditText(d.Context);
            box.AddView(field);
            d.ContentView = box;
            if (d is DatePickerDialog dp)
            {
                field.Id = DeviceIds.Get("date");
                field.Hint = "yyyy-MM-dd";
                field.Text = $"{dp.Year:D4}-{dp.Month + 1:D2}-{dp.Day:D2}";
                d.Buttons.Add(new DialogButton("OK", DialogButton.Positive, (s, e) =>
                {
                    if (!DateTime.TryParseExact(field.Text.Trim(), new[] { "yyyy-MM-dd", "yyyy-M-d" }, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var date))
                        throw new FormatException("date: type it as yyyy-MM-dd, e.g. 2025-03-31");
                    dp.SetDate(date.Year, date.Month - 1, date.Day);
                }));
            }
            else if (d is TimePickerDialog tp)
            {
                field.Id = DeviceIds.Get("time");
                field.Hint = "HH:mm";
                field.Text = $"{tp.Hour:D2}:{tp.Minute:D2}";
                d.Buttons.Add(new DialogButton("OK", DialogButton.Positive, (s, e) =>
                {
                    var p = field.Text.Trim().Split(':');
                    if (p.Length != 2 || !int.TryParse(p[0], out int h) || !int.TryParse(p[1], out int m) || h < 0 || h > 23 || m < 0 || m > 59)
                        throw new FormatException("time: type it as HH:mm, e.g. 14:30");
                    tp.SetTime(h, m);
                }));
            }
            d.Buttons.Add(new DialogButton("Cancel", DialogButton.Negative, null));
            return true;
        }

        // Builds the rows of the adapter views on screen from their adapters (as a layout pass would).
        bool Layout(View root)
        {
            bool did = false;
            foreach (var v in ShownViews(root).ToList())
                if (v is AdapterView av && !(v is RecyclerView)) did |= LayoutRows(av);
            return did;
        }

        bool LayoutRows(AdapterView view)
        {
            var adapter = view.RawAdapter;
            rows.TryGetValue(view, out var state);
            int count = adapter == null ? 0 : adapter.Count;
            if (state != null && state.Adapter == adapter && !state.Dirty && state.Count == count) return false;
            var old = state != null && state.Adapter == adapter ? state.Views.ToList() : new List<View>();
            if (state == null) { state = new Rows(); rows.Add(view, state); }
            if (state.Adapter != adapter)
            {
                if (state.Adapter is BaseAdapter oldAdapter && state.Changed != null) oldAdapter.DataSetChanged -= state.Changed;
                state.Adapter = adapter;
                var s = state;
                state.Changed = (o, e) => { if (!buildingRows) s.Dirty = true; };
                if (adapter is BaseAdapter ba) ba.DataSetChanged += state.Changed;
            }
            state.Dirty = false;
            state.Count = count;
            state.Views.Clear();
            view.RemoveAllViews();
            buildingRows = true;
            try
            {
                // Every row is built at once, however many there are. Android's ListView and
                // GridView create only the rows that fit on screen and recycle the rest. The old
                // row at the same index is passed as convertView here, whatever its view type.
                for (int i = 0; i < count; i++) AddRow(view, adapter, state, i < old.Count ? old[i] : null, i);
            }
            finally { buildingRows = false; }
            return true;
        }

        // A spinner's rows are its drop-down list; a list's rows come from GetView (given the old row to reuse).
        void AddRow(AdapterView view, IAdapter adapter, Rows state, View convert, int position)
        {
            View row = null;
            // A spinner shows the drop-down view of every item inline. Android's Spinner shows
            // GetView for the selected item only, and shows the drop-down views only while its
            // popup is open.
            Safe(() => row = view is AbsSpinner && adapter is ISpinnerAdapter sa
                ? sa.GetDropDownView(position, convert, view) : adapter.GetView(position, convert, view));
            if (row == null) row = new View(view.Context);
            row.ParentView?.RemoveView(row);
            view.AddView(row);
            state.Views.Add(row);
        }

        int RowIndex(AdapterView view, View row) => rows.TryGetValue(view, out var s) ? s.Views.IndexOf(row) : -1;

        // ---- activities ----

        void Enqueue(Transition t)
        {
            lock (transitions)
            {
                transitions.Enqueue(t);
                if (transitionsPosted) return;
                transitionsPosted = true;
            }
            loop.Schedule(ApplyTransitions, 0);
        }

        void LaunchApp()
        {
            closedReported = false;
            var intent = new Intent(Application.Context, launcher).SetAction("android.intent.action.MAIN").AddFlags(ActivityFlags.NewTask);
            OnLaunch(Application.Context, intent, -1);
        }

        // Context.StartActivity(ForResult) lands here: app activities are launched on the main loop; the camera, the
        // gallery and the sign-in pages are the device's; any other intent is an outside app's.
        void OnLaunch(Context caller, Intent intent, int requestCode)
        {
            if (intent == null) throw new Java.Lang.IllegalArgumentException("intent is null");
            var activity = caller as Activity;
            if (IsActivity(intent.Component))
            {
                Enqueue(new Transition { Kind = 'L', Intent = intent, Activity = activity, RequestCode = requestCode });
                return;
            }
            var target = intent.Action == Intent.ActionChooser && intent.Extras?.Get(Intent.ExtraIntent) is Intent inner ? inner : intent;
            if (target.Action == Xamarin.Auth.Authenticator.UIAction)
            {
                var signIn = target.Copy();
                signIn.Component = typeof(SignInActivity);
                signIn.PutExtra(SignInActivity.KindExtra, SignInActivity.Twitter);
                Enqueue(new Transition { Kind = 'L', Intent = signIn, Activity = activity, RequestCode = requestCode });
                return;
            }
            bool camera = target.Action == Android.Provider.MediaStore.ActionImageCapture;
            bool gallery = target.Action == Intent.ActionPick || target.Action == "android.intent.action.GET_CONTENT";
            if ((camera || gallery) && activity != null && requestCode >= 0)
            {
                pick = new PickRequest { Caller = activity, RequestCode = requestCode, Camera = camera, Output = target.Extras?.Get(Android.Provider.MediaStore.ExtraOutput) as Android.Net.Uri };
                Event("outside: " + (camera ? "the camera opens" : "the gallery opens") + " for a picture (pick PATH, or back)");
                Enqueue(new Transition { Kind = 'P' });
                return;
            }
            // An outside intent with no package set is never refused here, only printed; Android
            // throws ActivityNotFoundException whenever no installed app resolves an intent. A
            // market: link is treated as aimed at a fixed store package, so it fails until install
            // adds that package.
            string package = target.Package ?? (target.Data?.ToString().StartsWith("market:") == true ? "com.android.vending" : null);
            if (package != null && package != Application.Context.PackageName)
                lock (PackageManager.Installed)
                    if (!PackageManager.Installed.Contains(package))
                        throw new ActivityNotFoundException("No Activity found to handle " + intent);
            Event("outside: " + DescribeIntent(intent));
        }

        bool IsActivity(Type type) =>
            type != null && !type.IsAbstract && typeof(Activity).IsAssignableFrom(type)
            && (type.GetCustomAttribute<ActivityAttribute>() != null || type.Assembly == typeof(Device).Assembly);

        void ApplyTransitions()
        {
            while (true)
            {
                Transition t;
                lock (transitions)
                {
                    if (transitions.Count == 0) { transitionsPosted = false; break; }
                    t = transitions.Dequeue();
                }
                Safe(() =>
                {
                    switch (t.Kind)
                    {
                        case 'L': DoLaunch(t); break;
                        case 'F': DoFinish(t.Activity); break;
                        case 'B': background = true; if (Top != null) Stop(Top); break;
                        case 'P': if (Top != null) Stop(Top); break;
                    }
                });
            }
            if (!OffScreen) Resume(Top);
        }

        void DoLaunch(Transition t)
        {
            var intent = t.Intent;
            var type = intent.Component;
            // Only NEW_TASK together with CLEAR_TASK, and CLEAR_TOP, change the stack. Other
            // flags, such as SINGLE_TOP, and launch modes from ActivityAttribute have no effect,
            // so a new instance is always created and OnNewIntent is not called here, unlike
            // Android.
            if ((intent.Flags & (ActivityFlags.NewTask | ActivityFlags.ClearTask)) == (ActivityFlags.NewTask | ActivityFlags.ClearTask))
            {
                foreach (var r in stack.ToList().AsEnumerable().Reverse()) DoFinish(r.Activity, false);
            }
            else if ((intent.Flags & ActivityFlags.ClearTop) != 0)
            {
                int index = stack.FindLastIndex(r => r.Activity.GetType() == type);
                if (index >= 0) foreach (var r in stack.Skip(index).Reverse().ToList()) DoFinish(r.Activity, false);
            }
            background = false;
            closedReported = false;
            var previous = Top;
            if (previous != null) Pause(previous);
            var activity = (Activity)Create(type);
            activity.Intent = intent;
            var caller = t.RequestCode >= 0 ? t.Activity : null;
            var record = new Record { Activity = activity, ResultTo = caller, RequestCode = caller != null ? t.RequestCode : -1 };
            stack.Add(record);
            // PerformCreate gets a null bundle on every launch, since this device neither saves
            // nor restores instance state. Android passes the saved state when it recreates an
            // activity after a configuration change or a process death.
            Safe(() => activity.PerformCreate(null));
            if (stack.Contains(record) && !activity.Finished && pick == null)
            {
                Start(record);
                Resume(record);
            }
            if (previous != null && previous != Top) Stop(previous);
        }

        void DoFinish(Activity activity, bool deliverResult = true)
        {
            var record = stack.FirstOrDefault(r => r.Activity == activity);
            if (record == null) return;
            activity.Finished = true;
            Stop(record);
            DestroyFragments(activity);
            Safe(activity.PerformDestroy);
            stack.Remove(record);
            lock (Dialog.Open)
                foreach (var d in Dialog.Open.Where(d => d.Context == activity).ToList()) Safe(d.Dismiss);
            if (deliverResult && record.ResultTo != null)
                stack.FirstOrDefault(r => r.Activity == record.ResultTo)?.PendingResults.Add((record.RequestCode, activity.ResultCode, activity.ResultData));
        }

        void Start(Record r)
        {
            if (r.Started) return;
            r.Started = true;
            Safe(r.Activity.PerformStart);
            if (r.EverResumed) ForFragments(r.Activity, f => { if (f.View != null) f.OnStart(); });
        }

        void Resume(Record r)
        {
            Start(r);
            while (r.PendingResults.Count > 0)
            {
                var result = r.PendingResults[0];
                r.PendingResults.RemoveAt(0);
                Safe(() => r.Activity.PerformActivityResult(result.Code, result.Result, result.Data));
            }
            if (r.Resumed || !stack.Contains(r)) return;
            r.Resumed = true;
            Safe(r.Activity.PerformResume);
            if (r.EverResumed) ForFragments(r.Activity, f => { if (f.View != null && !f.IsResumed) { f.IsResumed = true; f.OnResume(); } });
            r.EverResumed = true;
        }

        void Pause(Record r)
        {
            if (!r.Resumed) return;
            r.Resumed = false;
            ForFragments(r.Activity, f => { if (f.IsResumed) { f.IsResumed = false; f.OnPause(); } });
            Safe(r.Activity.PerformPause);
        }

        void Stop(Record r)
        {
            Pause(r);
            if (!r.Started) return;
            r.Started = false;
            ForFragments(r.Activity, f => { if (f.View != null) f.OnStop(); });
            Safe(r.Activity.PerformStop);
        }

        void ForFragments(Activity a, Action<Fragment> action)
        {
            if (!(a is FragmentActivity fa)) return;
            void Walk(AndroidX.Fragment.App.FragmentManager fm)
            {
                foreach (var f in fm.Fragments)
                {
                    Safe(() => action(f));
                    Walk(f.ChildFragmentManager);
                }
            }
            Walk(fa.SupportFragmentManager);
        }

        void DestroyFragments(Activity a)
        {
            if (!(a is FragmentActivity fa)) return;
            var fm = fa.SupportFragmentManager;
            foreach (var f in fm.Fragments.AsEnumerable().Reverse()) Safe(() => fm.RemoveFragment(f, false));
        }

        // ---- windows and views ----

        bool Owned(Dialog d)
        {
            var top = TopActivity;
            return d.Context == top || !(d.Context is Activity);
        }

        // The dialogs shown over the top activity, oldest first.
        List<Dialog> OpenDialogs()
        {
            if (OffScreen) return new List<Dialog>();
            lock (Dialog.Open) return Dialog.Open.Where(d => d.IsShowing && Owned(d)).ToList();
        }

        IEnumerable<View> WindowRoots()
        {
            if (OffScreen) yield break;
            foreach (var v in Top.Activity.ContentParent.Children.ToList()) yield return v;
            foreach (var d in OpenDialogs()) if (d.ContentView != null) yield return d.ContentView;
        }

        // The children a user sees: gone and invisible views are left out, a closed drawer's content too,
        // and an adapter view shows its rows (with their positions).
        IEnumerable<(View View, int Row)> ShownChildren(View v)
        {
            if (!(v is ViewGroup g)) yield break;
            if (v is AdapterView av && !(v is RecyclerView))
            {
                if (rows.TryGetValue(av, out var s))
                    for (int i = 0; i < s.Views.Count; i++) if (Shown(s.Views[i])) yield return (s.Views[i], i);
                yield break;
            }
            var children = g.Children.ToList();
            if (v is DrawerLayout dl && !DrawerOpen(dl)) children = children.Take(1).ToList();
            for (int i = 0; i < children.Count; i++)
                if (Shown(children[i])) yield return (children[i], v is RecyclerView ? i : -1);
        }

        static bool Shown(View v) => v != null && v.Visibility == ViewStates.Visible;

        static bool DrawerOpen(DrawerLayout dl) =>
            new[] { AndroidX.Core.View.GravityCompat.Start, AndroidX.Core.View.GravityCompat.End, 3, 5 }.Any(dl.IsDrawerOpen);

        IEnumerable<View> ShownViews(View root)
        {
            if (!Shown(root)) yield break;
            yield return root;
            foreach (var c in ShownChildren(root))
                foreach (var v in ShownViews(c.View)) yield return v;
        }

        // The window that takes the user's touches: the topmost dialog, else the activity.
        (Dialog Dialog, List<View> Roots) TopWindow()
        {
            var dialogs = OpenDialogs();
            if (dialogs.Count > 0)
            {
                var d = dialogs[dialogs.Count - 1];
                return (d, d.ContentView != null ? new List<View> { d.ContentView } : new List<View>());
            }
            if (OffScreen) return (null, new List<View>());
            return (null, Top.Activity.ContentParent.Children.ToList());
        }

        static int IdOf(string name)
        {
            if (Android.Resource.Id.ByName.TryGetValue(name, out int android)) return android;
            int id = DeviceIds.Find(name);
            return id != 0 ? id : ResourceTable.GetId("id", name);
        }

        static string IdName(int id)
        {
            if (id == View.NoId || id == 0) return null;
            string android = Android.Resource.Id.ByName.FirstOrDefault(p => p.Value == id).Key;
            if (android != null) return android;
            var e = ResourceTable.Lookup(id);
            if (e != null && e.Value.Type == "id") return e.Value.Name;
            return DeviceIds.Name(id) ?? "0x" + id.ToString("x");
        }

        // Finds the N-th shown view with that id ("name#N") or text ("\"Text\"#N") in the top window.
        View Find(string spec, out string error)
        {
            error = null;
            int n = 0;
            int hash = spec.LastIndexOf('#');
            if (hash > 0 && int.TryParse(spec.Substring(hash + 1), out int parsed)) { n = parsed; spec = spec.Substring(0, hash); }
            var window = TopWindow();
            var views = window.Roots.SelectMany(ShownViews).ToList();
            List<View> matches;
            if (spec.Length >= 2 && spec[0] == '"' && spec[spec.Length - 1] == '"')
            {
                matches = WithText(views, v => (v as TextView)?.Text, spec.Substring(1, spec.Length - 2));
            }
            else
            {
                int id = IdOf(spec);
                if (id == 0) { error = "no id " + spec + " in the app's resources"; return null; }
                matches = views.Where(v => v.Id == id).ToList();
            }
            if (n < matches.Count) return matches[n];
            error = (matches.Count == 0 ? "no " + spec + " on screen" : "only " + matches.Count + " of " + spec + " on screen")
                + (window.Dialog != null ? " (a dialog is open: " + window.Dialog.GetType().Name + ")" : "");
            return null;
        }

        // The items with exactly that text, else those with it ignoring case and surrounding spaces.
        static List<T> WithText<T>(List<T> items, Func<T, string> textOf, string text)
        {
            var exact = items.Where(i => textOf(i) == text).ToList();
            return exact.Count > 0 ? exact : items.Where(i => string.Equals(textOf(i)?.Trim(), text.Trim(), StringComparison.OrdinalIgnoreCase)).ToList();
        }

        // ---- commands ----

        void Execute(string line, StringBuilder output)
        {
            if (line.Length == 0) return;
            int sp = line.IndexOf(' ');
            string verb = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant();
            string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            void Say(string s) => output.Append(s).Append('\n');
            switch (verb)
            {
                case "screen": return;
                case "quit": quit = true; Say("bye"); return;
                case "wait":
                    if (!long.TryParse(rest, out long ms) || ms < 0) { Say("wait: give milliseconds, e.g. wait 2000"); return; }
                    loop.RunFor(ms, Work);
                    return;
                case "tap": Tap(rest, Say); return;
                case "type": TypeText(rest, Say); return;
                case "key": Key(rest, Say); return;
                case "item": Item(rest, Say); return;
                case "refresh": Refresh(rest, Say); return;
                case "drag": Drag(rest, Say); return;
                case "location": Locate(rest, Say); return;
                case "back": Back(Say); return;
                case "pick": Pick(rest, Say); return;
                case "push": Push(rest, Say); return;
                case "notifications": ListNotifications(Say); return;
                case "open": OpenNotification(rest, Say); return;
                case "alarms": ListAlarms(Say); return;
                case "fire": FireAlarm(rest, Say); return;
                case "install":
                    if (rest.Length == 0) { Say("install: give a package name"); return; }
                    lock (PackageManager.Installed) PackageManager.Installed.Add(rest);
                    Say("installed " + rest);
                    return;
                case "launch":
                    if (launcher == null) { Say("launch: the app has no launcher activity"); return; }
                    if (stack.Count == 0) LaunchApp();
                    else if (background) { background = false; Enqueue(new Transition { Kind = 'N' }); }
                    else Say("launch: the app is already on screen");
                    return;
                default:
                    Say("unknown command: " + verb + " (screen, tap, type, key, item, refresh, back, pick, push, notifications, open, alarms, fire, install, launch, wait, quit)");
                    return;
            }
        }

        bool OnScreen(Action<string> say, string verb)
        {
            if (Top == null) { say(verb + ": the app is closed"); return false; }
            if (background) { say(verb + ": the app is in the background"); return false; }
            if (pick != null) { say(verb + ": the " + (pick.Camera ? "camera" : "gallery") + " is open (pick PATH, or back)"); return false; }
            return true;
        }

        void Tap(string spec, Action<string> say)
        {
            if (spec.Length == 0) { say("tap: give an id or \"text\""); return; }
            if (!OnScreen(say, "tap")) return;
            var window = TopWindow();
            if (spec.StartsWith("\"") && !spec.Contains("\"#"))
            {
                string text = spec.Trim('"');
                if (window.Dialog != null)
                {
                    var button = WithText(window.Dialog.Buttons, b => b.Text, text).FirstOrDefault();
                    if (button != null) { window.Dialog.ClickButton(button); return; }
                }
                else
                {
                    var bar = BaseTransientBottomBar.Showing.OfType<Snackbar>().LastOrDefault(b => b.ActionText != null && string.Equals(b.ActionText, text, StringComparison.OrdinalIgnoreCase));
                    if (bar != null) { bar.PerformAction(); return; }
                }
            }
            var view = Find(spec, out string error);
            if (view == null) { say("tap: " + error); return; }
            string result = TapView(view);
            if (result != null) say("tap: " + result);
        }

        // A touch on the view: the first view from it up that takes touches handles it (its touch listener,
        // then its click), and a row of a list gives the list an item click.
        string TapView(View view)
        {
            for (var v = view; v != null; v = v.ParentView)
            {
                bool clickable = v.Clickable || (!v.HasOnClickListeners && (v is Button || v is EditText || v is ImageButton || v is AbsSpinner));
                if (v.Enabled && v.DispatchTouch()) return null;
                if (clickable)
                {
                    if (!v.Enabled) return "the view is disabled";
                    // A tap on a text field without a click listener does nothing here. On Android
                    // the field takes focus and the soft keyboard comes up.
                    if (v is EditText && !v.HasOnClickListeners) return null;
                    v.PerformClick();
                    return null;
                }
                if (v.ParentView is AdapterView av && !(av is RecyclerView))
                {
                    int row = RowIndex(av, v);
                    if (row >= 0) return ActivateRow(av, v, row) ? null : "nothing handles a tap on that row";
                }
            }
            return "nothing handles a tap there";
        }

        // A row chosen by the user: a spinner selects it, a list or grid gets an item click (false when nobody listens).
        static bool ActivateRow(AdapterView view, View row, int position)
        {
            if (!(view is AbsSpinner)) return view.PerformItemClick(row, position);
            view.SelectItem(position, row, false);
            return true;
        }

        // "type ID[#N] TEXT": ID then the rest of the line (quotes around TEXT are taken off).
        static bool SplitTarget(string rest, out string target, out string text)
        {
            target = text = null;
            rest = rest.Trim();
            if (rest.Length == 0) return false;
            int end;
            if (rest[0] == '"')
            {
                end = rest.IndexOf('"', 1);
                if (end < 0) return false;
                end++;
                while (end < rest.Length && rest[end] != ' ') end++;
            }
            else
            {
                end = rest.IndexOf(' ');
                if (end < 0) end = rest.Length;
            }
            target = rest.Substring(0, end);
            text = rest.Substring(end).Trim();
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"') text = text.Substring(1, text.Length - 2);
            return true;
        }

        void TypeText(string rest, Action<string> say)
        {
            if (!SplitTarget(rest, out string target, out string text)) { say("type: give an id and the text"); return; }
            if (!OnScreen(say, "type")) return;
            var view = Find(target, out string error);
            if (view == null) { say("type: " + error); return; }
            if (!(view is EditText field)) { say("type: " + target + " is a " + view.GetType().Name + ", not a text field"); return; }
            if (!field.Enabled) { say("type: " + target + " is disabled"); return; }
            // The whole text replaces the field's content in one assignment, where typing on an
            // Android keyboard inserts it one character at a time. A typed backslash-n becomes a
            // line break, e.g. a\nb gives two lines.
            field.Text = text.Replace("\\n", "\n");
        }

        // "key ID [search|done|go|next|send]": the keyboard's action key on that field.
        void Key(string rest, Action<string> say)
        {
            var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) { say("key: give an id and an action (search, done, go, next, send)"); return; }
            if (!OnScreen(say, "key")) return;
            var view = Find(parts[0], out string error);
            if (view == null) { say("key: " + error); return; }
            if (!(view is TextView field)) { say("key: " + parts[0] + " is not a text field"); return; }
            string name = parts.Length > 1 ? parts[1] : "search";
            if (!Enum.TryParse(name, true, out ImeAction action)) { say("key: unknown action " + name); return; }
            if (!field.PerformEditorAction(action)) say("key: nothing handles " + action + " on " + parts[0]);
        }

        void Item(string rest, Action<string> say)
        {
            var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2 || !int.TryParse(parts[1], out int position)) { say("item: give a list id and a position, e.g. item left_drawer 3"); return; }
            if (!OnScreen(say, "item")) return;
            var view = Find(parts[0], out string error);
            if (view == null) { say("item: " + error); return; }
            if (view is RecyclerView rv)
            {
                var holders = rv.holders;
                if (position < 0 || position >= holders.Count) { say("item: " + parts[0] + " has " + holders.Count + " rows"); return; }
                string r = TapView(holders[position].ItemView);
                if (r != null) say("item: " + r);
                return;
            }
            if (!(view is AdapterView av)) { say("item: " + parts[0] + " is not a list"); return; }
            rows.TryGetValue(av, out var state);
            int count = state?.Views.Count ?? 0;
            if (position < 0 || position >= count) { say("item: " + parts[0] + " has " + count + " rows"); return; }
            if (!av.Enabled) { say("item: " + parts[0] + " is disabled"); return; }
            if (!ActivateRow(av, state.Views[position], position)) say("item: nothing handles an item click on " + parts[0]);
        }

        // drag ID FROM TO: a list row dragged from one position to another, as far as the list lets it go.
        void Drag(string rest, Action<string> say)
        {
            var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3 || !int.TryParse(parts[1], out int from) || !int.TryParse(parts[2], out int to)) { say("drag: give a list id and two positions, e.g. drag rv_team_sheet 7 9"); return; }
            if (!OnScreen(say, "drag")) return;
            var view = Find(parts[0], out string error);
            if (view == null) { say("drag: " + error); return; }
            if (!(view is RecyclerView rv) || rv.touchHelper == null) { say("drag: " + parts[0] + " has no draggable rows"); return; }
            if (from < 0 || from >= rv.holders.Count || to < 0 || to >= rv.holders.Count) { say("drag: " + parts[0] + " has " + rv.holders.Count + " rows"); return; }
            int at = rv.touchHelper.Drag(rv, from, to);
            say("drag: row " + from + " moved to " + at);
        }

        // location LAT LON ADDRESS: the device gets that fix, and its geocoder knows the address there.
        void Locate(string rest, Action<string> say)
        {
            var parts = rest.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            var invariant = System.Globalization.CultureInfo.InvariantCulture;
            if (parts.Length != 3 || !double.TryParse(parts[0], System.Globalization.NumberStyles.Float, invariant, out double lat)
                || !double.TryParse(parts[1], System.Globalization.NumberStyles.Float, invariant, out double lon))
            { say("location: give latitude, longitude and the address, e.g. location 53.8 -1.55 Elland Road, Leeds"); return; }
            Android.Locations.Geocoder.Place = (lat, lon, parts[2]);
            var fix = new Android.Locations.Location("network") { Latitude = lat, Longitude = lon };
            foreach (var listener in Android.Locations.LocationManager.Instance.Listeners.ToList()) Safe(() => listener.OnLocationChanged(fix));
        }

        void Refresh(string rest, Action<string> say)
        {
            if (!OnScreen(say, "refresh")) return;
            var view = Find(rest, out string error);
            if (view == null) { say("refresh: " + error); return; }
            if (view is SwipeRefreshLayout s) s.PerformRefresh();
            else if (view is PullToRefresharp.Android.Widget.ListView l) l.PerformRefresh();
            else if (view is PullToRefresharp.Android.Widget.GridView g) g.PerformRefresh();
            else say("refresh: " + rest + " cannot be pulled to refresh");
        }

        void Back(Action<string> say)
        {
            if (Top != null && !background && pick != null) { Answer(Result.Canceled, null); return; }
            if (!OnScreen(say, "back")) return;
            var dialogs = OpenDialogs();
            if (dialogs.Count > 0)
            {
                var d = dialogs[dialogs.Count - 1];
                if (d.Cancelable) d.Cancel();
                else say("back: the " + d.GetType().Name + " cannot be cancelled");
                return;
            }
            var drawer = Top.Activity.ContentParent.Children.SelectMany(ShownViews).OfType<DrawerLayout>().FirstOrDefault(DrawerOpen);
            if (drawer != null) { drawer.CloseDrawers(); return; }
            Top.Activity.OnBackPressed();
        }

        void Pick(string path, Action<string> say)
        {
            if (pick == null) { say("pick: neither the camera nor the gallery is open"); return; }
            path = path.Trim().Trim('"');
            if (!File.Exists(path)) { say("pick: no file " + path); return; }
            path = Path.GetFullPath(path);
            if (pick.Camera)
            {
                // With no EXTRA_OUTPUT uri nothing is saved and the result carries no data. An
                // Android camera app in that case returns a small thumbnail bitmap in the "data"
                // extra.
                string target = pick.Output?.LocalPath;
                if (target != null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(path, target, true);
                }
                Answer(Result.Ok, null);
            }
            else
            {
                var uri = Android.Net.Uri.ForFile("content://media/external/images/media/" + Math.Abs(path.GetHashCode()), path);
                Answer(Result.Ok, new Intent().SetData(uri));
            }
        }

        void Answer(Result result, Intent data)
        {
            var request = pick;
            pick = null;
            stack.FirstOrDefault(r => r.Activity == request.Caller)?.PendingResults.Add((request.RequestCode, result, data));
            Enqueue(new Transition { Kind = 'N' });
        }

        void Push(string rest, Action<string> say)
        {
            var messaging = services.OfType<FirebaseMessagingService>().FirstOrDefault();
            if (messaging == null) { say("push: the app has no messaging service"); return; }
            string title = null, body = null;
            var data = new Dictionary<string, string>();
            foreach (var pair in Words(rest))
            {
                int eq = pair.IndexOf('=');
                if (eq <= 0) { say("push: give KEY=VALUE pairs, e.g. push title=Hello body=\"Match today\""); return; }
                string key = pair.Substring(0, eq), value = pair.Substring(eq + 1);
                if (key == "title") title = value;
                else if (key == "body") body = value;
                else data[key] = value;
            }
            // OnMessageReceived is called for every push, title and body included. With Firebase
            // on Android, a message that carries a notification while the app is in the background
            // is shown in the system tray and does not reach OnMessageReceived.
            OnWorker(() => messaging.OnMessageReceived(new RemoteMessage("device", title, body, data)));
        }

        // Splits on spaces, keeping "quoted parts" (the quotes are taken off).
        static List<string> Words(string text)
        {
            var words = new List<string>();
            var current = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in text)
            {
                if (c == '"') { quoted = !quoted; any = true; continue; }
                if (c == ' ' && !quoted) { if (any) words.Add(current.ToString()); current.Clear(); any = false; continue; }
                current.Append(c);
                any = true;
            }
            if (any) words.Add(current.ToString());
            return words;
        }

        void ListNotifications(Action<string> say)
        {
            lock (NotificationManager.Posted)
            {
                if (NotificationManager.Posted.Count == 0) { say("no notifications"); return; }
                for (int i = 0; i < NotificationManager.Posted.Count; i++)
                    say("notification " + i + ": " + DescribeNotification(NotificationManager.Posted[i].Notification));
            }
        }

        void OpenNotification(string rest, Action<string> say)
        {
            Notification n;
            lock (NotificationManager.Posted)
            {
                if (!int.TryParse(rest, out int i) || i < 0 || i >= NotificationManager.Posted.Count) { say("open: give a notification number (see notifications)"); return; }
                var entry = NotificationManager.Posted[i];
                n = entry.Notification;
                if ((n.Flags & NotificationFlags.AutoCancel) != 0) NotificationManager.Posted.RemoveAt(i);
            }
            if (n.ContentIntent == null) { say("open: the notification does nothing"); return; }
            n.ContentIntent.Send();
        }

        void ListAlarms(Action<string> say)
        {
            lock (AlarmManager.Alarms)
            {
                if (AlarmManager.Alarms.Count == 0) { say("no alarms"); return; }
                for (int i = 0; i < AlarmManager.Alarms.Count; i++)
                {
                    var a = AlarmManager.Alarms[i];
                    string when = a.Type == AlarmType.Rtc || a.Type == AlarmType.RtcWakeup
                        ? DateTimeOffset.FromUnixTimeMilliseconds(a.TriggerAtMillis).LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss")
                        : a.TriggerAtMillis + " ms after boot";
                    say("alarm " + i + ": " + a.Type + " at " + when + " -> " + DescribeIntent(a.Operation.Intent));
                }
            }
        }

        void FireAlarm(string rest, Action<string> say)
        {
            PendingIntent operation;
            lock (AlarmManager.Alarms)
            {
                if (!int.TryParse(rest, out int i) || i < 0 || i >= AlarmManager.Alarms.Count) { say("fire: give an alarm number (see alarms)"); return; }
                operation = AlarmManager.Alarms[i].Operation;
                AlarmManager.Alarms.RemoveAt(i);
            }
            say("alarm " + rest + " delivered: " + DescribeIntent(operation.Intent));
            operation.Send();
        }

        // ---- printing ----

        static string Quote(string s) => "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "\\n") + "\"";

        static string DescribeNotification(Notification n) =>
            Quote(n.Extras?.GetString(Notification.ExtraTitle)) + " " + Quote(n.Extras?.GetString(Notification.ExtraText));

        static string DescribeIntent(Intent i)
        {
            if (i == null) return "(none)";
            if (i.Action == Intent.ActionChooser && i.Extras?.Get(Intent.ExtraIntent) is Intent target)
                return "chooser " + Quote(i.Extras.GetString(Intent.ExtraTitle)) + ": " + DescribeIntent(target);
            var parts = new List<string>();
            if (i.Action != null) parts.Add(i.Action.StartsWith("android.intent.action.") ? i.Action.Substring(22) : i.Action);
            if (i.Data != null) parts.Add(i.Data.ToString());
            if (i.Type != null) parts.Add("type=" + i.Type);
            if (i.Package != null) parts.Add("package=" + i.Package);
            if (i.Component != null) parts.Add("component=" + i.Component.FullName);
            if (i.Extras != null)
                foreach (var e in i.Extras.Entries)
                {
                    string key = e.Key.StartsWith("android.intent.extra.") ? e.Key.Substring(21).ToLowerInvariant() : e.Key;
                    string value = e.Value switch
                    {
                        null => "null",
                        string s => Quote(s),
                        string[] a => "[" + string.Join(", ", a.Select(Quote)) + "]",
                        byte[] b => "(" + b.Length + " bytes)",
                        Intent inner => "{" + DescribeIntent(inner) + "}",
                        var o => o.ToString(),
                    };
                    parts.Add(key + "=" + value);
                }
            return string.Join(" ", parts);
        }

        string ScreenText()
        {
            var sb = new StringBuilder();
            if (Top == null) return sb.Append("screen: the app is closed").Append(launcher != null ? " (launch starts it)\n" : "\n").ToString();
            if (background) return sb.Append("screen: the app is in the background (launch brings it back)\n").ToString();
            if (pick != null) return sb.Append("screen: the " + (pick.Camera ? "camera" : "gallery") + " is open (pick PATH, or back)\n").ToString();
            var activity = Top.Activity;
            sb.Append("activity: ").Append(activity.GetType().Name).Append('\n');
            if (activity is FragmentActivity fa)
            {
                var fm = fa.SupportFragmentManager;
                string Names(AndroidX.Fragment.App.FragmentManager m) => string.Join(", ", m.Fragments.Select(f =>
                    f.GetType().Name + (f.ChildFragmentManager.Fragments.Count > 0 ? " (" + Names(f.ChildFragmentManager) + ")" : "")));
                if (fm.Fragments.Count > 0 || fm.BackStackEntryCount > 0)
                    sb.Append("fragments: ").Append(fm.Fragments.Count > 0 ? Names(fm) : "none")
                      .Append(fm.BackStackEntryCount > 0 ? " (back stack " + fm.BackStackEntryCount + ")" : "").Append('\n');
            }
            var dialogs = OpenDialogs();
            foreach (var d in dialogs)
            {
                sb.Append("dialog: ").Append(d.GetType().Name);
                if (!string.IsNullOrEmpty(d.TitleText)) sb.Append(" title ").Append(Quote(d.TitleText));
                if (!string.IsNullOrEmpty(d.MessageText)) sb.Append(" message ").Append(Quote(d.MessageText));
                foreach (var b in d.Buttons) sb.Append(" [").Append(b.Text).Append(']');
                sb.Append('\n');
            }
            foreach (var bar in BaseTransientBottomBar.Showing.OfType<Snackbar>())
                sb.Append("snackbar: ").Append(Quote(bar.Text)).Append(bar.ActionText != null ? " [" + bar.ActionText + "]" : "").Append('\n');
            var content = activity.ContentParent.Children.ToList();
            if (content.Count == 0) sb.Append("(no content)\n");
            foreach (var v in content) Print(v, 0, -1, sb);
            for (int i = 0; i < dialogs.Count; i++)
                if (dialogs[i].ContentView != null)
                {
                    sb.Append("dialog ").Append(dialogs[i].GetType().Name).Append(":\n");
                    Print(dialogs[i].ContentView, 1, -1, sb);
                }
            return sb.ToString();
        }

        void Print(View v, int depth, int row, StringBuilder sb)
        {
            if (!Shown(v)) return;
            sb.Append(' ', depth * 2);
            if (row >= 0) sb.Append('#').Append(row).Append(' ');
            sb.Append(Describe(v)).Append('\n');
            foreach (var c in ShownChildren(v)) Print(c.View, depth + 1, c.Row, sb);
        }

        string Describe(View v)
        {
            var parts = new List<string> { v.GetType().Name };
            string id = IdName(v.Id);
            if (id != null) parts.Add(id);
            if (v is TextView tv)
            {
                if (!string.IsNullOrEmpty(tv.Text)) parts.Add(Quote(tv.Text));
                if (!string.IsNullOrEmpty(tv.Hint)) parts.Add("[" + tv.Hint + "]");
            }
            if (v is CompoundButton cb) parts.Add(cb.Checked ? "(on)" : "(off)");
            if (v is ImageView iv)
            {
                string image = DescribeImage(iv);
                if (image != null) parts.Add("(" + image + ")");
            }
            if (v.Background is Android.Graphics.Drawables.BitmapDrawable bd && bd.Bitmap != null) parts.Add("(background " + bd.Bitmap.Width + "x" + bd.Bitmap.Height + ")");
            if (v is Android.Webkit.WebView wv) parts.Add("(" + DescribePage(wv) + ")");
            if (v is AbsSpinner sp) parts.Add("(selected " + sp.SelectedItemPosition + ")");
            if (v is ViewPager vp && vp.Adapter != null) parts.Add("(page " + (vp.CurrentItem + 1) + " of " + vp.Adapter.Count + ")");
            if (v is SwipeRefreshLayout srl && srl.Refreshing) parts.Add("(refreshing)");
            if (!v.Enabled) parts.Add("(disabled)");
            return string.Join(" ", parts);
        }

        static string DescribeImage(ImageView iv)
        {
            var request = Bumptech.Glide.Glide.RequestFor(iv);
            string bitmap = iv.ImageBitmap != null ? "bitmap " + iv.ImageBitmap.Width + "x" + iv.ImageBitmap.Height : null;
            if (request != null) return request.Url + (bitmap != null ? ", " + bitmap : ", loading");
            if (bitmap != null) return bitmap;
            if (iv.ImageResource != 0) return "drawable/" + (ResourceTable.Lookup(iv.ImageResource)?.Name ?? "0x" + iv.ImageResource.ToString("x"));
            if (iv.ImageUri != null) return iv.ImageUri.ToString();
            return null;
        }

        static string DescribePage(Android.Webkit.WebView wv)
        {
            string html = wv.LoadedData;
            string url = wv.LoadedUrl;
            if (html == null && url != null && url.StartsWith("file:///android_asset/"))
            {
                string file = AssetManager.Find(Uri.UnescapeDataString(url.Substring(22)));
                if (file != null) html = File.ReadAllText(file);
            }
            if (html == null) return url ?? "blank";
            string text = System.Text.RegularExpressions.Regex.Replace(html, "<(script|style)[^>]*>.*?</\\1>|<[^>]+>", " ", System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            text = System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(text, "\\s+", " ")).Trim();
            if (text.Length > 100) text = text.Substring(0, 100) + "...";
            return (url != null ? url + " " : "") + Quote(text);
        }
    }

    // Ids of the views the device makes itself (date and time fields, the sign-in pages), by name.
    internal static class DeviceIds
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        internal static int Get(string name)
        {
            lock (ids)
            {
                if (ids.TryGetValue(name, out int id)) return id;
                id = 0x7e000001 + ids.Count;
                ids[name] = id;
                names[id] = name;
                return id;
            }
        }

        internal static int Find(string name) { lock (ids) return ids.TryGetValue(name, out int id) ? id : 0; }

        internal static string Name(int id) { lock (ids) return names.TryGetValue(id, out var n) ? n : null; }
    }
}
