using Android.Graphics;
using AndroidX.Fragment.App;

namespace CALDAVIO.Fragments
{
    public class PreviewFragment : Fragment
    {
        public Bitmap CaptureImage { get; set; }
    }
}
