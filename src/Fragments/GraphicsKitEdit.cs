using Android.OS;
using Android.Views;
using Android.Widget;

namespace CALDAVIO.Fragments
{
    /// <summary>
    /// The graphics kit's edit screen. The code shows no more of it than its admin advert, so that
    /// is all it holds: the title and the advert.
    /// </summary>
    public class GraphicsKitEdit : AndroidX.Fragment.App.Fragment
    {
        ImageView iv_advt;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            LinearLayout view = new LinearLayout(Activity);
            view.AddView(new TextView(Activity) { Text = "Edit Graphic" });
            iv_advt = new ImageView(Activity) { Id = Resource.Id.iv_advt };
            view.AddView(iv_advt);
            new clsAdvBanner(this).callAdvBanner();
            return view;
        }

        public void AdvBannerReturn(AdvObject obj) => GraphicFragment.ShowAdvert(this, obj, iv_advt);

        public void AdvBannerFailed()
        {
        }
    }
}
