using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace CALDAVIO.Fragments
{
    /// <summary>
    /// Shows the captured poster over the template screen that opened it; Back closes it. It does
    /// not become clsCommon.CurrentActiveFragment, so picked images still go to that screen.
    /// </summary>
    public class PreviewFragment : Fragment
    {
        public Bitmap CaptureImage { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            ImageView iv_preview = new ImageView(Activity);
            iv_preview.SetImageBitmap(CaptureImage);
            return iv_preview;
        }
    }
}
