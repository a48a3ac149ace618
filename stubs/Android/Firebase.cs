// Stand-in for Firebase Cloud Messaging (Xamarin.Firebase.Messaging): FirebaseMessagingService and RemoteMessage.
// The device creates the app's service, gives it a token once and delivers pushed messages to it.
using System;
using System.Collections.Generic;
using Android.App;

namespace Firebase
{
    // `using Firebase;` appears in the app without any type of it being used.
    public static class NamespacePlaceholder { }
}

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Service
    {
        public FirebaseMessagingService() { }

        public virtual void OnMessageReceived(RemoteMessage message) { }
        public virtual void OnNewToken(string token) { }
    }

    public class RemoteMessage : Java.Lang.Object
    {
        readonly Notification notification;

        // A message as the device delivers it: a notification part (title, body; absent when both are null) and data.
        public RemoteMessage(string from, string title, string body, IDictionary<string, string> data)
        {
            From = from;
            Data = data ?? new Dictionary<string, string>();
            if (title != null || body != null) notification = new Notification(title, body);
        }

        public string From { get; }
        public IDictionary<string, string> Data { get; }

        public Notification GetNotification() => notification;

        public class Notification : Java.Lang.Object
        {
            internal Notification(string title, string body) { Title = title; Body = body; }

            public string Title { get; }
            public string Body { get; }
        }
    }
}
