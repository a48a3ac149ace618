/*
 * Copies saved post text to the clipboard, then shares a saved post image with an installed
 * Facebook app through a send intent. OnCreate does the clipboard step first and then calls
 * PostOnFacebook. PostOnFacebook turns the stored bitmap string into a media-store image with
 * getImageUri and pins the intent to the first matching Facebook package. When no such package
 * answers the intent, or any step throws, a toast is shown instead of starting an activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Widget;

namespace CALDAVIO.Activities
{
    [Activity(Label = "FacebookPostActivity")]
    public class FacebookPostActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Console.WriteLine("FacebookPostActivity");
            ClipboardManager clipboard = (ClipboardManager)GetSystemService(ClipboardService);
            ClipData clip = ClipData.NewPlainText("Copied Text", clsCommon.GetString("facebookPostText"));
            // The post text is on the clipboard before the share starts, so it is already there
            // when the target app opens.
            clipboard.PrimaryClip = clip;

            Toast.MakeText(ApplicationContext, clsMessage.Hashtag_Clipboard_Copy, ToastLength.Long).Show();

            PostOnFacebook();
        }

        public void PostOnFacebook()
        {
            try
            {
                var uri = getImageUri(clsCommon.StringToBitMap(clsCommon.GetString("facebookPostFile")));

                Intent share = new Intent(Intent.ActionSend);
                share.SetType("text/plain");

                share.PutExtra(Intent.ExtraSubject, "Check out Social Sports Manager[https://play.google.com/store/apps/details?id=" + Application.Context.PackageName + "] ");

                if (uri != null)
                {
                    share.PutExtra(Intent.ExtraStream, uri);
                    share.AddFlags(ActivityFlags.GrantReadUriPermission);
                    share.SetType("image/*");
                }

                bool found = false;

                // Only activities able to take the intent's final type are listed, so this query
                // must come after the type change above.
                var resInfo = Application.Context.PackageManager.QueryIntentActivities(share, PackageInfoFlags.MatchDefaultOnly);

                foreach (var info in resInfo)
                {
                    // Package names are lower-cased and prefix-matched. The first match in the
                    // query's order pins the intent to that package, so no chooser appears.
                    if (info.ActivityInfo.PackageName.ToLower().StartsWith("com.facebook.katana") || info.ActivityInfo.PackageName.ToLower().StartsWith("com.facebook.lite"))
                    {
                        share.SetPackage(info.ActivityInfo.PackageName);
                        found = true;
                        break;
                    }
                }
                if (found == true)
                    StartActivity(share);
                else
                    Toast.MakeText(this, "Facebook App not Installed", ToastLength.Long).Show();
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }

        }

        /// <summary>
        /// Writes the bitmap to the shared image store under a fixed title and description, adding
        /// one gallery entry per call. Returns null when the insert gives back no path.
        /// </summary>
        public Android.Net.Uri getImageUri(Bitmap inImage)
        {
            string path = MediaStore.Images.Media.InsertImage(Application.Context.ContentResolver, inImage, "CALDAVIO", "CALDAVIO");
            return path == null ? null : Android.Net.Uri.Parse(path);
        }
    }
}
