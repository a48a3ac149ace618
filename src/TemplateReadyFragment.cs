using Android.Graphics;
using AndroidX.Fragment.App;

namespace CALDAVIO
{
    public class TemplateReadyFragment : Fragment
    {
        public bool IsPreviewOpen()
        {
            return false;
        }

        public void HidePreview()
        {
        }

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
