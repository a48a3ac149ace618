using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.StandIn;
using CALDAVIO.Server;
using Microsoft.AspNetCore.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CALDAVIO.Tests
{
    // The app as the start runs it: the backend in-process on a free loopback port, the app pointed at it,
    // and a device with a fresh data folder, driven by console commands.
    public sealed class App : IDisposable
    {
        readonly WebApplication server;
        public readonly BackendState State;
        public readonly Device Device;

        public App()
        {
            server = Backend.Create(new[] { "--urls", "http://127.0.0.1:0" });
            server.StartAsync().Wait();
            State = Backend.StateOf(server);
            string url = Backend.UrlOf(server);
            NewProcess();
            Plugin.InAppBilling.InAppBillingImplementation.ResetForTest(); // a new device: no purchase
            clsCommon.Base_URL = url + "/v3/";
            clsCommon.Base_URL_ForAdsImg = url;
            clsCommon.Twitter_API_URL = url + "/";
            Device = new Device(Directory.CreateTempSubdirectory("caldavio-").FullName);
            Device.Start(typeof(clsCommon).Assembly);
        }

        // The app's static fields as the process started, put back for each app, as in a new process.
        static readonly (FieldInfo Field, object Value)[] Started = typeof(clsCommon).Assembly.GetTypes()
            .Where(t => !t.ContainsGenericParameters).SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();

        static void NewProcess()
        {
            foreach (var (field, value) in Started) field.SetValue(null, value);
        }

        // The main screen as a guest or as a user the server holds, the follow-us dialog answered.
        public static App Home(bool logIn = false)
        {
            var app = new App();
            if (logIn) { app.AddUser(); app.LogIn(); } else app.Run("tap btnSkip");
            app.Run("tap \"Cancel\"");
            return app;
        }

        public string Run(params string[] commands)
        {
            string output = "";
            foreach (string command in commands)
            {
                output = Device.Run(command);
                // A command the device cannot carry out is answered "verb: why" (drag alone reports its move so, screen the app's state).
                string verb = command.Split(' ')[0] + ": ";
                string refusal = output.Split('\n').FirstOrDefault(line => line.StartsWith("unknown command") || line.StartsWith(verb) && verb != "screen: " && !line.StartsWith("drag: row "));
                Assert.True(refusal == null, command + " -> " + refusal);
            }
            return output;
        }

        // A user the server already holds, and the login screen reached from the landing screen.
        public UserRecord AddUser(string name = "bob", string password = "secret123")
        {
            var user = new UserRecord { UserId = State.Users.Count + 1, Username = name, Email = name + "@example.com", Password = password };
            lock (State.Sync) State.Users.Add(user);
            return user;
        }

        public string LogIn(string name = "bob", string password = "secret123") =>
            Run("tap btn_login", "type et_username " + name, "type et_password " + password, "tap btn_login");

        // A picture file of that size, for the device's pick.
        public string Photo(int width = 64, int height = 48)
        {
            string photo = Path.Combine(Device.DataFolder, "photo.png");
            using (var file = File.Create(photo)) Android.Graphics.Bitmap.CreateBitmap(width, height, Android.Graphics.Bitmap.Config.Argb8888).Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, file);
            return photo;
        }

        // Disposing releases the server's file watchers, which the machine allows only a few of.
        public void Dispose() { server.StopAsync().Wait(); server.DisposeAsync().AsTask().Wait(); }
    }
}
