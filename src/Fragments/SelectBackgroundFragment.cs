using Android.Graphics;

namespace CALDAVIO.Fragments
{
    /// <summary>
    /// The background picker of the graphic screens: the server's backgrounds or a gallery picture,
    /// as "Show all backgrounds" offers them; the choice becomes clsCommon.SelectedBackground and the
    /// graphic screen comes back.
    /// </summary>
    public class SelectBackgroundFragment : ChooseBackgroundFragment
    {
        protected override void SendImage(byte[] image)
        {
            clsCommon.SelectedBackground = BitmapFactory.DecodeByteArray(image, 0, image.Length);
            FragmentManager.PopBackStack();
        }
    }
}
