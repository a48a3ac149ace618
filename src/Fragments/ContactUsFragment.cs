/*
 * Shows a contact screen whose rows launch outside apps. The web, Facebook, Twitter and Instagram
 * rows open a URL held in clsCommon through openLink. The email row builds a send intent in
 * send_email, and the back image hands control back to the host activity.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using static Android.Views.ViewGroup;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using CALDAVIO.Helper;
using Java.Lang;
using Android.Content;
using Android.Net;

namespace CALDAVIO.Fragments
{
    public class ContactUsFragment : AndroidX.Fragment.App.Fragment
    {
        ImageView imgBack;
        RelativeLayout email_layout, web_layout, facebook_layout, twitter_layout, instagram_layout;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Records this fragment in the shared static clsCommon.CurrentActiveFragment as soon
            // as it is created, before any view exists.
            clsCommon.CurrentActiveFragment = this;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflates without attaching, because the fragment manager adds the returned view to
            // the container itself.
            View view = inflater.Inflate(Resource.Layout.fragment_contact_us, container, false);
            imgBack = (ImageView)view.FindViewById(Resource.Id.imgBack);
            email_layout = (RelativeLayout)view.FindViewById(Resource.Id.email_layout);
            web_layout = (RelativeLayout)view.FindViewById(Resource.Id.web_layout);
            facebook_layout = (RelativeLayout)view.FindViewById(Resource.Id.facebook_layout);
            twitter_layout = (RelativeLayout)view.FindViewById(Resource.Id.twitter_layout);
            instagram_layout = (RelativeLayout)view.FindViewById(Resource.Id.instagram_layout);
            string ContactUsDescription = "Please contact us if you have any questions, issues or suggestions.";

            // Leaves back navigation to the host activity, so its own back handling applies.
            imgBack.Click += delegate
            { Activity.OnBackPressed(); };

            web_layout.Click += delegate
            { openLink(clsCommon.WebAddress); };

            facebook_layout.Click += delegate
            { openLink(clsCommon.Facebook_Url); };

            twitter_layout.Click += delegate
            { openLink(clsCommon.Twitter_Url); };

            instagram_layout.Click += delegate
            { openLink(clsCommon.Instagram_Url); };

            email_layout.Click += delegate
            { send_email(); };

            return view;
        }

        private void openLink(string url)
        {
            // An ACTION_VIEW intent with the parsed URI lets Android choose an installed app that
            // handles that URI, such as a browser.
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
            StartActivity(intent);
        }

        private void send_email()
        {
            var email = new Intent(Android.Content.Intent.ActionSend);
            email.PutExtra(Intent.ExtraSubject, "Support");
            // ExtraEmail expects a string array, even for a single recipient.
            email.PutExtra(Intent.ExtraEmail, new string[]{ clsCommon.Contact_Email});
            // The message/rfc822 MIME type narrows the chooser toward mail apps rather than every
            // app accepting ACTION_SEND.
            email.SetType("message/rfc822");
            StartActivity(email);
        }
    }
}
