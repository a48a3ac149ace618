// Stand-in for AndroidX.AppCompat (Xamarin.AndroidX.AppCompat): AppCompatActivity, AppCompatDialog and the
// AppCompat AlertDialog with its Builder (shown by the device like the framework dialogs).
using System;
using System.Collections.Generic;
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
        public AppCompatDialog(Context context, int theme) : base(context) { }
    }

    public class AlertDialog : AppCompatDialog
    {
        protected internal AlertDialog(Context context) : base(context) { }

        public void SetMessage(string message) => MessageText = message;
        public void SetView(View view) => ContentView = view;

        public class Builder : Java.Lang.Object
        {
            readonly Context context;
            string title, message;
            View view;
            bool cancelable = true;
            readonly List<DialogButton> buttons = new List<DialogButton>();

            public Builder(Context context) { this.context = context; }

            public Context Context => context;

            public Builder SetTitle(string title) { this.title = title; return this; }
            public Builder SetMessage(string message) { this.message = message; return this; }
            public Builder SetIcon(int iconId) => this;
            public Builder SetView(View view) { this.view = view; return this; }
            public Builder SetCancelable(bool cancelable) { this.cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { DialogButton.Set(buttons, text, DialogButton.Positive, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { DialogButton.Set(buttons, text, DialogButton.Negative, handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { DialogButton.Set(buttons, text, DialogButton.Neutral, handler); return this; }

            public AlertDialog Create()
            {
                var d = new AlertDialog(context) { TitleText = title, MessageText = message, ContentView = view, Cancelable = cancelable };
                d.Buttons.AddRange(buttons);
                return d;
            }

            public AlertDialog Show() { var d = Create(); d.Show(); return d; }
        }
    }
}
