/*
 * Searches the server's image library for the typed name, shows the matches in a grid, then
 * downloads the tapped image and hands it back to the target fragment before closing. A search
 * starts only on the keyboard's Search action with a network. clsImageDbList then calls
 * ImageListReturn or ImageListFailed, and each of those hides the loader shown before the request.
 */
using System.Collections.Generic;
using System.Net;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using CALDAVIO.Helper;

namespace CALDAVIO.Fragments
{
    /// <summary>
    /// "Image Search": searches the server's image library by name; the picked image goes back to
    /// the target fragment as the "image" extra (its bytes) and the "link" extra (its file URL, whose
    /// name carries the team name), with the request code it was opened with.
    /// </summary>
    public class SearchImageDialogFragment : DialogFragment
    {
        EditText et_image_search;
        GridView gv_images;
        /// <summary>
        /// Replaced on every result. Grid positions index into it, so the adapter must be built
        /// from this same list.
        /// </summary>
        List<ImageDB> lstImages;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.search_image_dialog, container, false);
            et_image_search = view.FindViewById<EditText>(Resource.Id.et_image_search);
            gv_images = view.FindViewById<GridView>(Resource.Id.gv_images);

            et_image_search.EditorAction += (sender, args) =>
            {
                // Other editor actions, such as Done or Enter, do nothing.
                if (args.ActionId == Android.Views.InputMethods.ImeAction.Search)
                {
                    if (clsCommon.IsNetworkAvailable(Activity))
                    {
                        clsCommon.ShowLoader(Activity, "Processing...");
                        new clsImageDbList(this).callImageList(et_image_search.Text.Trim());
                    }
                    else
                    {
                        clsCommon.ShowAlert(Activity, clsMessage.Internet_Not_Available, clsMessage.CALDAVIO_head_popup);
                    }
                }
            };
            // A tap can only happen once ImageListReturn has given the grid items, so lstImages is
            // set by then. imageFileName is used directly as the download URL.
            gv_images.ItemClick += (sender, e) => SendImage(lstImages[e.Position].imageFileName);
            return view;
        }

        public void ImageListReturn(ImageDBListResponseData objResponseData)
        {
            clsCommon.HideLoader();
            // A null response or a null list becomes an empty list, so the grid clears and the
            // no-data alert shows.
            lstImages = objResponseData?.imageDB ?? new List<ImageDB>();
            gv_images.Adapter = new clsImageDbListAdapter(this, lstImages, objResponseData?.baseURL);
            if (lstImages.Count == 0)
                clsCommon.ShowAlert(Activity, clsMessage.NO_DATA, clsMessage.CALDAVIO_head_popup);
        }

        public void ImageListFailed()
        {
            clsCommon.HideLoader();
            clsCommon.ShowAlert(Activity, clsMessage.TimeOut_Alert, clsMessage.CALDAVIO_head_popup);
        }

        /// <summary>
        /// Both the success and failure paths hide the loader. On failure the dialog stays open, so
        /// another image can be tapped.
        /// </summary>
        async void SendImage(string link)
        {
            clsCommon.ShowLoader(Activity, "Processing...");
            try
            {
                byte[] bytes = await new WebClient().DownloadDataTaskAsync(new System.Uri(link));
                clsCommon.HideLoader();
                Intent intent = new Intent();
                intent.PutExtra("image", bytes);
                intent.PutExtra("link", link);
                // The result goes straight to the target's OnActivityResult, with the request code
                // the dialog was opened with, and only then is the dialog dismissed.
                TargetFragment.OnActivityResult(TargetRequestCode, (int)Android.App.Result.Ok, intent);
                Dismiss();
            }
            catch
            {
                clsCommon.HideLoader();
                clsCommon.ShowAlert(Activity, clsMessage.TimeOut_Alert, clsMessage.CALDAVIO_head_popup);
            }
        }
    }
}
