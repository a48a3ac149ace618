using AndroidX.Fragment.App;
using CALDAVIO.Helper;

namespace CALDAVIO.Fragments
{
    public class SearchImageDialogFragment : DialogFragment
    {
        public void ImageListReturn(ImageDBListResponseData objResponseData)
        {
        }

        public void ImageListFailed()
        {
        }
    }
}
