using Android.Graphics;
using AndroidX.Fragment.App;

namespace CALDAVIO.Fragments
{
    public class ChooseBackgroundFragment : DialogFragment
    {
        public void UpdateUI(Bitmap bitmap)
        {
        }

        public void BackgroundListReturn(FlyerResponseData objResponseData)
        {
        }

        public void NoDataFound()
        {
        }

        public void BackgroundListFailed()
        {
        }
    }
}
