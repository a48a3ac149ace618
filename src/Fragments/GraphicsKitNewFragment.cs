using Android.Graphics;
using static CALDAVIO.clsCommon;

namespace CALDAVIO.Fragments
{
    /// <summary>
    /// A new graphic of the graphics kit: a custom text over the background, with the logo; the
    /// background comes from the gallery or the server's strip.
    /// </summary>
    public class GraphicsKitNewFragment : GraphicFragment
    {
        string text = "";

        protected override Field[] Fields => new[]
        {
            new Field(Resource.Id.tv_custom_text, InputBoxFor.CustomText, "Custom Text", () => text, v => text = v),
        };

        protected override Bitmap Logo { get => SelectedLogo; set => SelectedLogo = value; }

        protected override void LoadAdverts() => new clsAdvBanner(this).callAdvBanner();

        protected override void LoadBackgrounds() => new clsBackground(this).callBackgroundList();
    }
}
