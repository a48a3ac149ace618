using Android.Graphics;
using AndroidX.Fragment.App;

namespace CALDAVIO
{
    public class ScheduleDetailsFragment : Fragment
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

        public void AdvBannerReturn(AdvObject obj)
        {
        }

        public void AdvBannerFailed()
        {
        }
    }
}
