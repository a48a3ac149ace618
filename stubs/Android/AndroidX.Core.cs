// Stand-in for AndroidX.Core (Xamarin.AndroidX.Core): ComponentActivity, NotificationCompat, NotificationManagerCompat,
// ContextCompat, FileProvider, GravityCompat.
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace AndroidX.Core
{
    // `using AndroidX.Core;` appears in the app without any type of it being used.
    public static class NamespacePlaceholder { }
}

namespace AndroidX.Core.App
{
    public class ComponentActivity : Android.App.Activity
    {
        public ComponentActivity() { }
    }

    public class NotificationCompat : Java.Lang.Object
    {
        public const int DefaultAll = -1;
        public const int DefaultSound = 1;
        public const int DefaultLights = 4;

        public class Builder : Java.Lang.Object
        {
            internal string ContentTitle { get; private set; }
            internal string ContentText { get; private set; }
            internal PendingIntent ContentIntent { get; private set; }
            internal bool AutoCancel { get; private set; }

            public Builder(Context context, string channelId) { }

            public Builder SetAutoCancel(bool autoCancel) { AutoCancel = autoCancel; return this; }
            public Builder SetContentIntent(PendingIntent intent) { ContentIntent = intent; return this; }
            public Builder SetContentText(string text) { ContentText = text; return this; }
            public Builder SetContentTitle(string title) { ContentTitle = title; return this; }
            /// <summary>
            /// From here down, the setters ignore their argument, as the constructor ignores the
            /// channel id; the real builder copies each onto the built notification.
            /// </summary>
            public Builder SetDefaults(int defaults) => this;
            public Builder SetLargeIcon(Bitmap icon) => this;
            public Builder SetNumber(int number) => this;
            public Builder SetSmallIcon(int icon) => this;

            public Notification Build()
            {
                var n = new Notification
                {
                    ContentIntent = ContentIntent,
                    Flags = AutoCancel ? NotificationFlags.AutoCancel : 0,
                };
                n.Extras.PutString(Notification.ExtraTitle, ContentTitle);
                n.Extras.PutString(Notification.ExtraText, ContentText);
                return n;
            }
        }
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        readonly Context context;
        NotificationManagerCompat(Context context) { this.context = context; }

        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat(context);

        public void Notify(int id, Notification notification)
        {
            var manager = context.GetSystemService(Context.NotificationService) as NotificationManager;
            manager.Notify(id, notification);
        }
    }
}

namespace AndroidX.Core.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        public static Drawable GetDrawable(Context context, int id) => context.GetDrawable(id);
    }

    public class FileProvider : ContentProvider
    {
        // content://<authority>/root/<absolute path>, as a FileProvider declared with <root-path name="root" path="."/> gives.
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            // The real FileProvider reads its paths from the manifest and throws
            // IllegalArgumentException for a file outside them; this stub builds the URI for any
            // file.
            return Android.Net.Uri.Parse("content://" + authority + "/root" + file.AbsolutePath);
        }
    }
}

namespace AndroidX.Core.View
{
    public class GravityCompat : Java.Lang.Object
    {
        public const int Start = 0x00800003;
        public const int End = 0x00800005;
    }
}
