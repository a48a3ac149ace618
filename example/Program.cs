// The start: does the host's part (the backend's address, the device's data folder) and hands the app to the
// text-mode device, which then reads commands from standard input.
using System;
using System.IO;
using Android.StandIn;

namespace CALDAVIO.Example
{
    static class Program
    {
        static void Main()
        {
            string api = Environment.GetEnvironmentVariable("CALDAVIO_API") ?? "http://127.0.0.1:5080";
            clsCommon.Base_URL = api + "/v3/";
            clsCommon.Base_URL_ForAdsImg = api;
            clsCommon.Twitter_API_URL = api + "/";
            var device = new Device(Path.Combine(AppContext.BaseDirectory, "device"));
            device.Start(typeof(clsCommon).Assembly);
            device.RunConsole(Console.In, Console.Out);
        }
    }
}
