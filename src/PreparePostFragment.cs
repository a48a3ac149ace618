using Android.Graphics;
using AndroidX.Fragment.App;

namespace CALDAVIO
{
    public class PreparePostFragment : Fragment
    {
        public Bitmap CaptureImage { get; set; }

        public void UpdateUI(Bitmap bitmap)
        {
        }
    }
}
