using Android.Content;

namespace CALDAVIO.Helper
{
    public class clsLog
    {
        public void callLogAsync(string eventName, Context context)
        {
        }
    }
}
