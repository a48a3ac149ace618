using System.Collections.Generic;
using System.IO;
using System.Net;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;

namespace CALDAVIO.Fragments
{
    /// <summary>
    /// "Show all backgrounds": the server's backgrounds, or a picture from the gallery. The chosen
    /// image goes back to the target fragment as the "image" extra (encoded bytes) with the request
    /// code it was opened with. While open it is the active fragment, so the gallery's answer comes
    /// here; it hands that role back to the target when it closes.
    /// </summary>
    public class ChooseBackgroundFragment : DialogFragment
    {
        RecyclerView rv_backgrounds;
        List<FlyerBackground> lstBackground;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            clsCommon.CurrentActiveFragment = this;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.choose_background_dialog, container, false);
            rv_backgrounds = view.FindViewById<RecyclerView>(Resource.Id.rv_backgrounds);
            view.FindViewById<Button>(Resource.Id.btn_photo_library).Click += delegate { OpenGallery(Activity); };

            if (clsCommon.IsNetworkAvailable(Activity))
            {
                clsCommon.ShowLoader(Activity, "Processing...");
                new clsBackground(this).callBackgroundList();
            }
            else
            {
                clsCommon.ShowAlert(Activity, clsMessage.Internet_Not_Available, clsMessage.CALDAVIO_head_popup);
            }
            return view;
        }

        /// <summary>
        /// The gallery, whose answer (request code 6) NavigationDrawerActivity hands to the active
        /// fragment's UpdateUI.
        /// </summary>
        internal static void OpenGallery(Android.App.Activity activity)
        {
            var imageIntent = new Intent(Intent.ActionPick, MediaStore.Images.Media.ExternalContentUri);
            imageIntent.SetType("image/*");
            activity.StartActivityForResult(Intent.CreateChooser(imageIntent, "Select photo"), 6);
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            if (clsCommon.CurrentActiveFragment == this)
                clsCommon.CurrentActiveFragment = TargetFragment;
        }

        public void BackgroundListReturn(FlyerResponseData objResponseData)
        {
            clsCommon.HideLoader();
            if (objResponseData.FlyerBackground != null)
            {
                lstBackground = objResponseData.FlyerBackground;
                var adapter = new clsScheduleDetailsBackgroundAdapter(this, lstBackground);
                rv_backgrounds.SetLayoutManager(new LinearLayoutManager(Context));
                rv_backgrounds.SetAdapter(adapter);
                adapter.ItemClick += (sender, position) => SendBackground(lstBackground[position].backgroundImage);
            }
        }

        public void NoDataFound()
        {
            clsCommon.HideLoader();
            clsCommon.ShowAlert(Activity, clsMessage.NO_DATA, clsMessage.CALDAVIO_head_popup);
        }

        public void BackgroundListFailed()
        {
            clsCommon.HideLoader();
            clsCommon.ShowAlert(Activity, clsMessage.TimeOut_Alert, clsMessage.CALDAVIO_head_popup);
        }

        /// <summary>
        /// The gallery's answer; a cancelled pick (null) leaves the dialog open.
        /// </summary>
        public void UpdateUI(Bitmap bitmap)
        {
            if (bitmap == null)
                return;
            var stream = new MemoryStream();
            bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
            SendImage(stream.ToArray());
        }

        async void SendBackground(string url)
        {
            clsCommon.ShowLoader(Activity, "Processing...");
            try
            {
                byte[] bytes = await new WebClient().DownloadDataTaskAsync(new System.Uri(url));
                clsCommon.HideLoader();
                SendImage(bytes);
            }
            catch
            {
                clsCommon.HideLoader();
                clsCommon.ShowAlert(Activity, clsMessage.TimeOut_Alert, clsMessage.CALDAVIO_head_popup);
            }
        }

        protected virtual void SendImage(byte[] image)
        {
            Intent intent = new Intent();
            intent.PutExtra("image", image);
            TargetFragment.OnActivityResult(TargetRequestCode, (int)Android.App.Result.Ok, intent);
            Dismiss();
        }
    }
}
