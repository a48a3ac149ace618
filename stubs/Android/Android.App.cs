// Stand-in for Mono.Android's Android.App: Activity, Application, Service, dialogs, notifications, alarms and the manifest attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    public enum AlarmType { RtcWakeup = 0, Rtc = 1, ElapsedRealtimeWakeup = 2, ElapsedRealtime = 3 }

    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000, NoCreate = 0x20000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x8000000, Immutable = 0x4000000 }

    [Flags]
    public enum NotificationFlags { AutoCancel = 0x10, OngoingEvent = 0x2 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public ActivityAttribute() { }
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    // The device creates the Application subclass that carries it.
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public ApplicationAttribute() { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public ServiceAttribute() { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { }
    }

    public class Activity : ContextThemeWrapper
    {
        // Set by the device: called when an activity finishes.
        internal static Action<Activity> Finisher;
        // Set by the device: called when an activity sends its task to the background.
        internal static Action<Activity> TaskToBack;
        Intent intent;
        Window window;
        FrameLayout content;
        FragmentManager fragmentManager;
        internal bool Finished;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal (string[] Permissions, int RequestCode)? PendingPermissionRequest;

        public Activity() { }

        public Intent Intent { get => intent ??= new Intent(); set => intent = value; }
        public Window Window => window ??= new Window();
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public FragmentManager FragmentManager => fragmentManager ??= new FragmentManager();
        // The frame that holds the content view (android.R.id.content).
        internal FrameLayout ContentParent => content ??= new FrameLayout(this) { Id = Android.Resource.Id.Content };

        public void SetContentView(int layoutResID) { ContentParent.RemoveAllViews(); LayoutInflater.Inflate(layoutResID, ContentParent, true); }
        public void SetContentView(View view) { ContentParent.RemoveAllViews(); ContentParent.AddView(view); }
        public View FindViewById(int id) => content?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public void Finish() { if (Finished) return; Finished = true; Finisher?.Invoke(this); }
        /// <summary>
        /// Always returns true and ignores nonRoot in this stub; Android returns false, without
        /// moving the task, when nonRoot is false and the activity is not the root of its task.
        /// </summary>
        public bool MoveTaskToBack(bool nonRoot) { TaskToBack?.Invoke(this); return true; }
        public void RunOnUiThread(Action action) => MainThread.Run(action);
        public void StartActivityForResult(Intent intent, int requestCode) => Launch(intent, requestCode);
        public void SetResult(Result resultCode) => SetResult(resultCode, null);
        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
        public void RequestPermissions(string[] permissions, int requestCode) => PendingPermissionRequest = (permissions, requestCode);

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnBackPressed() => Finish();
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        // Lifecycle entry points for the device (the callbacks themselves are protected).
        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        internal void PerformStart() => OnStart();
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    public class Application : ContextWrapper
    {
        static Context current;
        public Application() { current = this; }
        // The constructor Xamarin calls for an app's [Application] subclass.
        protected Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : this() { }
        public static Context Context => current ?? new Application();
        public virtual void OnCreate() { }
    }

    public class Service : ContextWrapper
    {
        public Service() { }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly List<string> BackStack = new List<string>();
        internal FragmentManager() { }
        public int BackStackEntryCount => BackStack.Count;
        /// <summary>
        /// Pops at once in this stub; Android's popBackStack only enqueues the pop, which runs
        /// later on the main thread.
        /// </summary>
        public void PopBackStack() { if (BackStack.Count > 0) BackStack.RemoveAt(BackStack.Count - 1); }
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        // Dialogs now on screen, oldest first (the device shows them).
        internal static readonly List<Dialog> Open = new List<Dialog>();
        internal string TitleText, MessageText;
        internal View ContentView;
        internal readonly List<DialogButton> Buttons = new List<DialogButton>();
        internal bool Cancelable = true, CanceledOnTouchOutside = true;
        Window window;

        public Dialog(Context context) { Context = context; }

        public Context Context { get; }
        public Window Window => window ??= new Window();
        public bool IsShowing { get; private set; }

        public void Show() { if (IsShowing) return; IsShowing = true; lock (Open) Open.Add(this); }
        public void Dismiss() { if (!IsShowing) return; IsShowing = false; lock (Open) Open.Remove(this); }
        public event EventHandler CancelEvent;
        public void Cancel() { CancelEvent?.Invoke(this, EventArgs.Empty); Dismiss(); }
        public void SetCancelable(bool flag) => Cancelable = flag;
        public void SetCanceledOnTouchOutside(bool cancel) => CanceledOnTouchOutside = cancel;
        public void SetTitle(string title) => TitleText = title;
        public void SetContentView(View view) => ContentView = view;

        // A tap on one of the dialog's buttons: its handler runs, then the dialog closes.
        internal void ClickButton(DialogButton button)
        {
            button.Handler?.Invoke(this, new DialogClickEventArgs(button.Which));
            Dismiss();
        }
    }

    internal sealed class DialogButton
    {
        internal const int Positive = -1, Negative = -2, Neutral = -3;
        internal DialogButton(string text, int which, EventHandler<DialogClickEventArgs> handler) { Text = text; Which = which; Handler = handler; }
        internal readonly string Text;
        internal readonly int Which;
        internal readonly EventHandler<DialogClickEventArgs> Handler;
    }

    // What an AlertDialog.Builder (this one or AppCompat's) has been told, and the dialog it then creates.
    internal sealed class AlertParams
    {
        internal readonly Context Context;
        internal string Title, Message;
        internal View View;
        internal bool Cancelable = true;
        readonly List<DialogButton> buttons = new List<DialogButton>();

        internal AlertParams(Context context) { Context = context; }

        internal void SetButton(string text, int which, EventHandler<DialogClickEventArgs> handler)
        {
            buttons.RemoveAll(b => b.Which == which);
            buttons.Add(new DialogButton(text, which, handler));
        }

        internal T Create<T>(T d) where T : Dialog
        {
            d.TitleText = Title; d.MessageText = Message; d.ContentView = View; d.Cancelable = Cancelable;
            d.Buttons.AddRange(buttons);
            return d;
        }
    }

    public class AlertDialog : Dialog
    {
        protected internal AlertDialog(Context context) : base(context) { }
        public void SetMessage(string message) => MessageText = message;
        public void SetView(View view) => ContentView = view;

        public class Builder : Java.Lang.Object
        {
            readonly AlertParams p;

            public Builder(Context context) { p = new AlertParams(context); }

            public Builder SetTitle(string title) { p.Title = title; return this; }
            public Builder SetMessage(string message) { p.Message = message; return this; }
            /// <summary>
            /// The icon is ignored in this stub; Android's builder shows it beside the dialog
            /// title.
            /// </summary>
            public Builder SetIcon(int iconId) => this;
            public Builder SetView(View view) { p.View = view; return this; }
            public Builder SetCancelable(bool cancelable) { p.Cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { p.SetButton(text, DialogButton.Positive, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { p.SetButton(text, DialogButton.Negative, handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { p.SetButton(text, DialogButton.Neutral, handler); return this; }

            public AlertDialog Create() => p.Create(new AlertDialog(p.Context));

            public AlertDialog Show() { var d = Create(); d.Show(); return d; }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
    }

    public class DatePickerDialog : AlertDialog
    {
        readonly EventHandler<DateSetEventArgs> callBack;
        internal int Year, Month, Day;

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            this.callBack = callBack; Year = year; Month = monthOfYear; Day = dayOfMonth;
        }

        // The user picks a date (month from 0) and taps OK.
        internal void SetDate(int year, int monthOfYear, int dayOfMonth)
        {
            Year = year; Month = monthOfYear; Day = dayOfMonth;
            callBack?.Invoke(this, new DateSetEventArgs(year, monthOfYear, dayOfMonth));
            Dismiss();
        }

        public class DateSetEventArgs : EventArgs
        {
            internal DateSetEventArgs(int year, int monthOfYear, int dayOfMonth) { Date = new DateTime(year, monthOfYear + 1, dayOfMonth); }
            public DateTime Date { get; }
        }
    }

    public class TimePickerDialog : AlertDialog
    {
        readonly EventHandler<TimeSetEventArgs> callBack;
        internal int Hour, Minute;

        /// <summary>
        /// is24HourView is ignored in this stub; on Android it chooses between a 24-hour clock and
        /// an AM/PM clock.
        /// </summary>
        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            this.callBack = callBack; Hour = hourOfDay; Minute = minute;
        }

        internal void SetTime(int hourOfDay, int minute)
        {
            Hour = hourOfDay; Minute = minute;
            callBack?.Invoke(this, new TimeSetEventArgs(hourOfDay, minute));
            Dismiss();
        }

        public class TimeSetEventArgs : EventArgs
        {
            internal TimeSetEventArgs(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        static readonly List<PendingIntent> all = new List<PendingIntent>();
        internal readonly bool Broadcast;
        internal readonly int RequestCode;
        internal readonly Context Context;
        internal Intent Intent;

        PendingIntent(Context context, bool broadcast, int requestCode, Intent intent) { Context = context; Broadcast = broadcast; RequestCode = requestCode; Intent = intent; }

        // The device forgets all pending intents when it starts.
        internal static void Reset() { lock (all) all.Clear(); }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get(context, false, requestCode, intent, flags);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get(context, true, requestCode, intent, flags);

        // As on Android, an equal pending intent (same kind, request code and Intent.filterEquals) is reused.
        static PendingIntent Get(Context context, bool broadcast, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            lock (all)
            {
                var old = all.FirstOrDefault(p => p.Broadcast == broadcast && p.RequestCode == requestCode && p.Intent.FilterEquals(intent));
                if (old != null && (flags & PendingIntentFlags.CancelCurrent) != 0) { all.Remove(old); old = null; }
                if (old != null)
                {
                    if ((flags & PendingIntentFlags.UpdateCurrent) != 0) old.Intent = intent.Copy();
                    return old;
                }
                if ((flags & PendingIntentFlags.NoCreate) != 0) return null;
                var p = new PendingIntent(context, broadcast, requestCode, intent.Copy());
                all.Add(p);
                return p;
            }
        }

        // Runs it: a broadcast reaches a new instance of the receiver class the intent names; an activity intent is started.
        internal void Send()
        {
            if (!Broadcast) { (Context ?? Application.Context).Launch(Intent.Copy(), -1); return; }
            if (Intent.Component != null && Activator.CreateInstance(Intent.Component) is BroadcastReceiver r)
                r.OnReceive(Application.Context, Intent.Copy());
        }
    }

    public class AlarmManager : Java.Lang.Object
    {
        internal static readonly AlarmManager Instance = new AlarmManager();
        // Alarms set and not yet delivered (the device delivers them).
        internal static readonly List<(AlarmType Type, long TriggerAtMillis, PendingIntent Operation)> Alarms = new List<(AlarmType, long, PendingIntent)>();
        AlarmManager() { }

        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            lock (Alarms) { Alarms.RemoveAll(a => a.Operation == operation); Alarms.Add((type, triggerAtMillis, operation)); }
        }
    }

    public class Notification : Java.Lang.Object
    {
        public const string ExtraTitle = "android.title";
        public const string ExtraText = "android.text";
        public Notification() { }
        public PendingIntent ContentIntent { get; set; }
        public Bundle Extras { get; set; } = new Bundle();
        public NotificationFlags Flags { get; set; }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// This stub drops id, name and importance, and the light, vibration and badge setters
        /// below do nothing. Android's channel keeps all of these and applies them once the channel
        /// is created.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance) { }
        public string Description { get; set; }
        public int LightColor { get; set; }
        public void EnableLights(bool lights) { }
        public void EnableVibration(bool vibration) { }
        public void SetShowBadge(bool showBadge) { }
        public void SetVibrationPattern(long[] vibrationPattern) { }
    }

    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Instance = new NotificationManager();
        // Posted notifications, in order (a repeated id replaces the earlier one).
        internal static readonly List<(int Id, Notification Notification)> Posted = new List<(int, Notification)>();
        NotificationManager() { }

        /// <summary>
        /// Does nothing in this stub; Android registers the channel with the system so that
        /// notifications can be posted to it.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel) { }

        public void Notify(int id, Notification notification)
        {
            lock (Posted) { Posted.RemoveAll(p => p.Id == id); Posted.Add((id, notification)); }
        }
    }
}
