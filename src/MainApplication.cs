using System;
using Android.App;
using Android.Runtime;
using SQLite;

namespace CALDAVIO
{
    /// <summary>
    /// Runs once when the app's process starts: sets the database path and creates the table of
    /// scheduled posts that SchedulePostFragment fills and AlarmReceiver reads.
    /// </summary>
    [Application]
    public class MainApplication : Application
    {
        public MainApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            clsCommon.DataBasePath = System.IO.Path.Combine(FilesDir.AbsolutePath, "CALDAVIO.db3");
            using (var connection = new SQLiteConnection(clsCommon.DataBasePath))
            {
                connection.Execute("create table if not exists tblShare (id integer primary key autoincrement, ShareText text, ShareImage text, ShareTime text, tags text, place text, type text, shareid text, fbtype text, teamA text, teamB text, league text, sportslogo text, fromupdate text)");
            }
        }
    }
}
