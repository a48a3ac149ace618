using Android.Content;
using SQLite;

namespace CALDAVIO.Helper
{
    /// <summary>
    /// A scheduled post's alarm: posts each tblShare row stored under the alarm's "shareid" to its
    /// network, as "Share now" does.
    /// </summary>
    [BroadcastReceiver]
    public class AlarmReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            using (var connection = new SQLiteConnection(CALDAVIO.clsCommon.DataBasePath))
            {
                foreach (var share in connection.Query<ScheduledShare>("select ShareText, ShareImage, type from tblShare where shareid = ?", intent.GetStringExtra("shareid")))
                    PreparePostFragment.Post(context, share.type, share.ShareText, share.ShareImage);
            }
        }

        public class ScheduledShare
        {
            public string ShareText { get; set; }
            public string ShareImage { get; set; }
            public string type { get; set; }
        }
    }
}
