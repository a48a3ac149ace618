/*
 * Inflates the kit screen, wires Back to the activity and wires its two buttons to a new kit
 * graphic or to the edit screen. Each screen is pushed onto the back stack through Open, so Back
 * returns here.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace CALDAVIO.Fragments
{
    /// <summary>
    /// The Graphics Kit tile's screen: opens a new kit graphic or the kit's edit screen.
    /// </summary>
    public class GraphicsKitFragment : AndroidX.Fragment.App.Fragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.graphics_kit, container, false);
            view.FindViewById<ImageView>(Resource.Id.imgBack).Click += delegate { Activity.OnBackPressed(); };
            view.FindViewById<Button>(Resource.Id.btn_kit_new).Click += delegate { Open(new GraphicsKitNewFragment()); };
            view.FindViewById<Button>(Resource.Id.btn_kit_edit).Click += delegate { Open(new GraphicsKitEdit()); };
            return view;
        }

        void Open(AndroidX.Fragment.App.Fragment fragment)
        {
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            // Id is the id of the container this fragment was placed in, so the new screen takes
            // this one's place in that same container.
            transaction.Replace(Id, fragment);
            transaction.AddToBackStack(null);
            transaction.Commit();
        }
    }
}
