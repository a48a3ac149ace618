// Stand-in for AndroidX.AppCompat (Xamarin.AndroidX.AppCompat): AppCompatActivity, AppCompatDialog and the
// AppCompat AlertDialog with its Builder (shown by the device like the framework dialogs).
using System;
using Android.App;
using Android.Content;
using Android.Views;
using AndroidX.Fragment.App;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : FragmentActivity
    {
        public AppCompatActivity() { }
    }

    public class AppCompatDialog : Dialog
    {
        public AppCompatDialog(Context context) : base(context) { }
    }

    public class AlertDialog : AppCompatDialog
    {
        protected internal AlertDialog(Context context) : base(context) { }

        public void SetMessage(string message) => MessageText = message;
        public void SetView(View view) => ContentView = view;

        public class Builder : Java.Lang.Object
        {
            readonly AlertParams p;

            public Builder(Context context) { p = new AlertParams(context); }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { p.SetButton(text, DialogButton.Positive, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { p.SetButton(text, DialogButton.Negative, handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { p.SetButton(text, DialogButton.Neutral, handler); return this; }

            public AlertDialog Create() => p.Create(new AlertDialog(p.Context));
        }
    }
}
