/*
 * Copies saved post text to the clipboard and hands a saved post image to the Instagram app, or
 * opens Instagram's store listing when that app is missing. OnCreate places the text stored under
 * "instaPostText" and then calls insta_share. insta_share converts the stored image string to a
 * bitmap, writes it to the media store through getImageUri, and sends it with a fixed image/jpeg
 * type. Only the store-listing path finishes the activity; a failed send is just logged.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Widget;
using AndroidX.AppCompat.App;

namespace CALDAVIO.Activities
{
    [Activity(Label = "InstaPostActivity")]
    public class InstaPostActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Console.WriteLine("InstaPostActivity");

            ClipboardManager clipboard = (ClipboardManager)GetSystemService(ClipboardService);
            ClipData clip = ClipData.NewPlainText("Copied Text", clsCommon.GetString("instaPostText"));
            clipboard.PrimaryClip = clip;

            Toast.MakeText(ApplicationContext, clsMessage.Hashtag_Clipboard_Copy, ToastLength.Long).Show();

            insta_share();
        }

        public void insta_share()
        {
            Console.WriteLine("insta_share");

            // Decodes the bitmap saved under "instaPostFile" and inserts it into the shared media
            // store. Each share adds one more "CALDAVIO" image to the gallery.
            var uri = getImageUri(clsCommon.StringToBitMap(clsCommon.GetString("instaPostFile")));

            // isAppInstalled picks the branch after the media-store insert above, so the gallery
            // entry is added whether or not the app is present.
            if (clsCommon.isAppInstalled("com.instagram.android"))
            {
                Intent intent = new Intent();
                intent.SetAction(Intent.ActionSend);
                // Pinning the package sends the intent straight to that app without a chooser. If
                // the app cannot take it, StartActivity throws and the catch below only logs the
                // message.
                intent.SetPackage("com.instagram.android");

                try
                {
                    Console.WriteLine("insta_share Image ===>" + uri?.ToString());

                    intent.PutExtra(Intent.ExtraText, "Check out Social Sports Manager[https://play.google.com/store/apps/details?id=" + Application.Context.PackageName + "] ");

                    intent.PutExtra(Intent.ExtraStream, uri);
                    intent.SetType("image/jpeg");
                    StartActivity(intent);
                }
                catch (Exception e)
                {
                    Console.WriteLine("insta_share exception ===>" + e.Message);
                }
            }
            else
            {
                Intent intent = new Intent(Intent.ActionView);
                intent.AddFlags(ActivityFlags.NewTask);
                // The market scheme opens the store app. If no activity handles it,
                // ActivityNotFoundException leads to a web link for the same listing.
                intent.SetData(Android.Net.Uri.Parse("market://details?id=com.instagram.android"));
                try
                {
                    StartActivity(intent);
                }
                catch (Android.Content.ActivityNotFoundException ex)
                {
                    StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=com.instagram.android")));
                }
                // Only this branch closes the activity, once a store intent has been started.
                Finish();
            }
        }

        public Android.Net.Uri getImageUri(Bitmap inImage)
        {
            // InsertImage returns null when the insert fails, and so does this method then.
            string path = MediaStore.Images.Media.InsertImage(Application.Context.ContentResolver, inImage, "CALDAVIO", "CALDAVIO");
            return path == null ? null : Android.Net.Uri.Parse(path);
        }
    }
}
