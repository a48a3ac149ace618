/*
 * An activity base giving subclasses loader and network-check helpers that forward to clsCommon,
 * passing this activity where needed.
 */
using Android.App;

namespace CALDAVIO
{
    public class BaseActivity : Activity
    {
        public void ShowLoader(string message)
        {
            clsCommon.ShowLoader(this, message);
        }

        public void HideLoader()
        {
            clsCommon.HideLoader();
        }

        public bool ISInternetEnabled()
        {
            return clsCommon.IsNetworkAvailable(this);
        }
    }
}
