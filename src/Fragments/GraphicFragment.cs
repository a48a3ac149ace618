using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;

namespace CALDAVIO.Fragments
{
    /// <summary>
    /// What the graphic screens of the home tiles share: a poster of text fields over the chosen
    /// background, with a logo and the admin advert. A field is edited in the app's input box, the
    /// logo (tap it) comes from the gallery, the background from the screen's picker or else from the
    /// gallery and the server's strip; then a preview, or the post screen with the captured poster.
    /// </summary>
    public abstract class GraphicFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// A text field of the poster: its view, the input box's kind and hint, and the value it edits.
        /// </summary>
        protected class Field
        {
            public readonly int ViewId;
            public readonly clsCommon.InputBoxFor Kind;
            public readonly string Hint;
            public readonly Func<string> Get;
            public readonly Action<string> Set;

            public Field(int viewId, clsCommon.InputBoxFor kind, string hint, Func<string> get, Action<string> set)
            {
                ViewId = viewId; Kind = kind; Hint = hint; Get = get; Set = set;
            }
        }

        protected LinearLayout ll_fields;
        LinearLayout ll_background;
        ImageView iv_logo, iv_advt;
        RecyclerView lv_background_list;
        Field[] fields;

        protected abstract Field[] Fields { get; }
        protected abstract Bitmap Logo { get; set; }
        /// <summary>new clsAdvBanner(this).callAdvBanner() for the screen's own type.</summary>
        protected abstract void LoadAdverts();
        /// <summary>The screen's background picker, or null for the gallery and the server's strip.</summary>
        protected virtual AndroidX.Fragment.App.Fragment BackgroundPicker() => null;
        /// <summary>new clsBackground(this).callBackgroundList() where the screen shows the strip.</summary>
        protected virtual void LoadBackgrounds() { }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            clsCommon.CurrentActiveFragment = this;
        }

        public override void OnResume()
        {
            base.OnResume();
            clsCommon.CurrentActiveFragment = this;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.graphic_layout, container, false);
            ll_background = view.FindViewById<LinearLayout>(Resource.Id.ll_background);
            ll_fields = view.FindViewById<LinearLayout>(Resource.Id.ll_fields);
            iv_logo = view.FindViewById<ImageView>(Resource.Id.iv_logo);
            iv_advt = view.FindViewById<ImageView>(Resource.Id.iv_advt);
            lv_background_list = view.FindViewById<RecyclerView>(Resource.Id.lv_background_list);

            if (clsCommon.SelectedBackground != null)
                ll_background.Background = new BitmapDrawable(Resources, clsCommon.SelectedBackground);
            if (Logo != null)
                iv_logo.SetImageBitmap(Logo);
            fields = Fields;
            foreach (Field field in fields)
            {
                TextView tv_field = new TextView(Activity) { Id = field.ViewId, Hint = field.Hint, Text = field.Get() };
                tv_field.Click += delegate { ShowInputBox(field, tv_field); };
                ll_fields.AddView(tv_field);
            }

            view.FindViewById<ImageView>(Resource.Id.imgBack).Click += delegate { Activity.OnBackPressed(); };
            iv_logo.Click += delegate { OpenGallery(clsCommon.ImageCaptureFor.Logo); };
            view.FindViewById<ImageView>(Resource.Id.iv_selected_background).Click += delegate
            {
                var picker = BackgroundPicker();
                if (picker == null)
                {
                    OpenGallery(clsCommon.ImageCaptureFor.Background);
                    return;
                }
                FragmentTransaction transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Id, picker);
                transaction.AddToBackStack(null);
                transaction.Commit();
            };
            view.FindViewById<Button>(Resource.Id.btn_Create).Click += delegate { Open(new PreviewFragment { CaptureImage = Capture() }); };
            view.FindViewById<Button>(Resource.Id.btn_share).Click += delegate { Open(new PreparePostFragment { CaptureImage = Capture() }); };

            LoadAdverts();
            LoadBackgrounds();
            return view;
        }

        /// <summary>
        /// Shows the fields' values again, after they changed outside the input box.
        /// </summary>
        protected void ShowFields()
        {
            foreach (Field field in fields)
                View.FindViewById<TextView>(field.ViewId).Text = field.Get();
            if (Logo != null)
                iv_logo.SetImageBitmap(Logo);
        }

        void ShowInputBox(Field field, TextView tv_field)
        {
            clsCommon.CurrentInputBoxFor = field.Kind;
            AskText(Activity, field.Hint, field.Get(), text =>
            {
                field.Set(text.ToUpper());
                tv_field.Text = field.Get();
            });
        }

        /// <summary>
        /// The app's input box: the text typed (trimmed; blank clears) goes to done when OK is tapped.
        /// </summary>
        internal static void AskText(Android.App.Activity activity, string hint, string text, Action<string> done)
        {
            View view = activity.LayoutInflater.Inflate(Resource.Layout.AlertInputBox, null);
            AndroidX.AppCompat.App.AlertDialog builder = new AndroidX.AppCompat.App.AlertDialog.Builder(activity).Create();
            builder.SetView(view);
            builder.SetCanceledOnTouchOutside(false);
            EditText editText = view.FindViewById<EditText>(Resource.Id.txt_AlertInputBox);
            editText.Hint = hint;
            editText.Text = text;
            view.FindViewById<TextView>(Resource.Id.tv_cap_title1).Text = clsMessage.CALDAVIO_head_popup;
            view.FindViewById<ImageButton>(Resource.Id.ibtn_Close).Click += delegate { builder.Dismiss(); };
            view.FindViewById<Button>(Resource.Id.btn_Ok_InputBox).Click += delegate
            {
                builder.Dismiss();
                done(editText.Text.Trim());
            };
            builder.Show();
        }

        void OpenGallery(clsCommon.ImageCaptureFor captureFor)
        {
            clsCommon.CurrentImageCaptureFor = captureFor;
            ChooseBackgroundFragment.OpenGallery(Activity);
        }

        /// <summary>
        /// A picture from the gallery or camera becomes the background or the logo, as the tap that
        /// asked for it; a cancelled pick (null) changes nothing.
        /// </summary>
        public void UpdateUI(Bitmap bitmap)
        {
            if (bitmap == null)
                return;
            if (clsCommon.CurrentImageCaptureFor == clsCommon.ImageCaptureFor.Background)
            {
                clsCommon.SelectedBackground = bitmap;
                ll_background.Background = new BitmapDrawable(Resources, bitmap);
            }
            else
            {
                Logo = bitmap;
                iv_logo.SetImageBitmap(bitmap);
            }
        }

        /// <summary>
        /// The poster as drawn, its empty fields left out.
        /// </summary>
        Bitmap Capture()
        {
            foreach (Field field in fields.Where(f => string.IsNullOrEmpty(f.Get())))
                View.FindViewById(field.ViewId).Visibility = ViewStates.Invisible;
            ll_background.BuildDrawingCache(true);
            Bitmap capture = ll_background.GetDrawingCache(true).Copy(Bitmap.Config.Rgb565, false);
            ll_background.DestroyDrawingCache();
            return capture;
        }

        void Open(AndroidX.Fragment.App.Fragment fragment)
        {
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.frameLayout, fragment);
            transaction.AddToBackStack(null);
            transaction.Commit();
        }

        public void AdvBannerReturn(AdvObject obj) => ShowAdvert(this, obj, iv_advt);

        /// <summary>
        /// The admin advert of position "1" (the top one), if the answer has one.
        /// </summary>
        internal static void ShowAdvert(AndroidX.Fragment.App.Fragment fragment, AdvObject obj, ImageView iv_advt)
        {
            AdvtPosition advert = obj?.advtPositions?.FirstOrDefault(a => a.position == "1");
            if (advert != null)
                Glide.With(fragment).Load(advert.image).Into(iv_advt);
        }

        public void AdvBannerFailed()
        {
        }

        public void BackgroundListReturn(FlyerResponseData objResponseData)
        {
            List<FlyerBackground> lstBackground = objResponseData.FlyerBackground;
            if (lstBackground == null)
                return;
            var adapter = new clsScheduleDetailsBackgroundAdapter(this, lstBackground);
            lv_background_list.SetLayoutManager(new LinearLayoutManager(Context, LinearLayoutManager.Horizontal, false));
            lv_background_list.SetAdapter(adapter);
            adapter.ItemClick += async (sender, position) =>
            {
                try
                {
                    byte[] bytes = await new WebClient().DownloadDataTaskAsync(new System.Uri(lstBackground[position].backgroundImage));
                    clsCommon.CurrentImageCaptureFor = clsCommon.ImageCaptureFor.Background;
                    UpdateUI(BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length));
                }
                catch
                {
                    clsCommon.ShowAlert(Activity, clsMessage.TimeOut_Alert, clsMessage.CALDAVIO_head_popup);
                }
            };
        }

        public void NoDataFound()
        {
            clsCommon.ShowAlert(Activity, clsMessage.NO_DATA, clsMessage.CALDAVIO_head_popup);
        }

        public void BackgroundListFailed()
        {
            clsCommon.ShowAlert(Activity, clsMessage.TimeOut_Alert, clsMessage.CALDAVIO_head_popup);
        }
    }
}
