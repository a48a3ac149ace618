using AndroidX.Fragment.App;

namespace CALDAVIO.Fragments
{
    public class GraphicsKitEdit : Fragment
    {
        public void AdvBannerReturn(AdvObject obj)
        {
        }

        public void AdvBannerFailed()
        {
        }
    }
}
