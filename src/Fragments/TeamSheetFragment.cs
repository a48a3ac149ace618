using Android.Graphics;
using AndroidX.Fragment.App;
using CALDAVIO.Helper;

namespace CALDAVIO.Fragments
{
    public class TeamSheetFragment : Fragment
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

        public void GetTeamSheetReturn(clsGetTeamSheet.GetTeamSheetResponseData objResponseData)
        {
        }

        public void GetTeamSheetFailed()
        {
        }
    }
}
