using Android.OS;
using Android.Views;
using Android.Widget;

namespace CALDAVIO.Fragments
{
    /// <summary>
    /// The Club Shops tile's screen. Nothing in the code says what it shows, so it is the plainest
    /// screen: its title.
    /// </summary>
    public class ClubShopsFragment : AndroidX.Fragment.App.Fragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return new TextView(Activity) { Text = "Club Shops" };
        }
    }
}
