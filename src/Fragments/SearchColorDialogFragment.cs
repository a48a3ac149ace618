using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using CALDAVIO.Helper;

namespace CALDAVIO.Fragments
{
    /// <summary>
    /// The default colour's palette: a swatch a colour; the chosen one goes back to the target
    /// fragment as the "color" extra ("#RRGGBB") with the request code it was opened with.
    /// </summary>
    public class SearchColorDialogFragment : DialogFragment
    {
        static readonly string[] Palette = { CALDAVIO.clsCommon.SET_DEFAULT_COLOR, "#e53935", "#fb8c00", "#43a047", "#1e88e5", "#8e24aa", "#000000", "#ffffff" };

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.search_color_dialog, container, false);
            GridView gv_colors = view.FindViewById<GridView>(Resource.Id.gv_colors);
            gv_colors.Adapter = new clsColorListAdapter(this, Palette.Select(c => new clsColor { colorHexCode = c }).ToList());
            gv_colors.ItemClick += (sender, e) =>
            {
                Intent intent = new Intent();
                intent.PutExtra("color", Palette[e.Position]);
                TargetFragment.OnActivityResult(TargetRequestCode, (int)Android.App.Result.Ok, intent);
                Dismiss();
            };
            return view;
        }
    }
}
