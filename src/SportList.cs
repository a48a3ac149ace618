/*
 * Holds the data shapes for leagues, sports and schedule entries, a request class that searches
 * sports by name, and three list adapters that fill row views. clsSport posts the search form
 * asynchronously, decodes the reply as UTF-8 text in its completion handler and reports back to
 * the owning SelectSportsFragment through SportListReturn, NoDataFound or SportListFailed. Each
 * adapter reads only the list handed to its constructor: Count follows that list's size, and
 * GetItem and GetItemId both return the row position. The league adapter also passes taps on a
 * row's favourite icon back to its SelectLeagueFragment, along with that row's position.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Widget;
using AndroidX.Fragment.App;
using Bumptech.Glide;
using Bumptech.Glide.Request;
using Newtonsoft.Json;
using System.Net;
using System.Collections.Specialized;

namespace CALDAVIO
{
    /// <summary>
    /// One league row. isFav and image drive how clsSelectLeagueAdapter draws the row.
    /// </summary>
    public class League
    {
        public string name { get; set; }
        public string image { get; set; }
        public string leagueId { get; set; }
        public string CountryId { get; set; }
        public string sportsId { get; set; }
        /// <summary>
        /// The league adapter treats 0 as not a favourite; any other value shows the clicked
        /// favourite icon.
        /// </summary>
        public int isFav { get; set; }
        public string userId { get; set; }
        public Android.Graphics.Bitmap backgroundImage_bitmap { get; set; }
    }

    /// <summary>
    /// Sends a sport search for one SelectSportsFragment and reports every outcome, including
    /// thrown exceptions, back through that fragment's methods.
    /// </summary>
    public class clsSport
    {
        public clsSport(SelectSportsFragment obj)
        {
            objViewController = obj;
        }

        public void callSportList(string name)
        {
            try
            {
                // The endpoint is relative to clsCommon.Base_URL.
                Uri mWebUri = new Uri(clsCommon.Base_URL + "searchSportsByName");
                NameValueCollection myParameters = new NameValueCollection();
                myParameters["name"] = name;
                // An offset of 0 and a limit of 1000 ask for the first 1000 matches in one page.
                myParameters["offset"] = "0";
                myParameters["limit"] = "1000";
                myParameters["apikey"] = clsCommon.APIKEY;
                var webClient = new WebClient();
                // The key is sent twice, as a form field and as a request header.
                webClient.Headers["apikey"] = clsCommon.APIKEY;
                // Sends the fields form-url-encoded and returns at once; the reply is handled
                // later in GetSportListCompletedMethod.
                webClient.UploadValuesAsync(mWebUri, "POST", myParameters);
                webClient.UploadValuesCompleted += GetSportListCompletedMethod;
                webClient = null;
            }
            catch (Exception ex)
            {
                // Only errors thrown while building or starting the request land here, not errors
                // from the reply.
                objViewController.SportListFailed();
            }
        }

        /// <summary>
        /// Runs when the POST finishes and turns the raw bytes into one of three callbacks on the
        /// fragment.
        /// </summary>
        void GetSportListCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            try
            {
                // Reading e.Result throws when the request failed or was cancelled; the catch
                // below reports that as SportListFailed.
                var result = e.Result;
                if (e.Result != null)
                {
                    var response = Encoding.UTF8.GetString(result);
                    // This is an exact text match, so an empty array written as "[ ]" skips
                    // NoDataFound and goes to the deserializer instead.
                    if (response != "[]")
                    {
                        // The reply must be a JSON object with a sportlist array; any parse error
                        // falls to the catch and becomes SportListFailed.
                        var data = JsonConvert.DeserializeObject<SportResponseData>(response);
                        result = null;
                        objViewController.SportListReturn(data);
                    }
                    else
                        objViewController.NoDataFound();
                }
                else
                    objViewController.SportListFailed();
            }
            catch (Exception ex)
            {
                objViewController.SportListFailed();
            }
        }

        SelectSportsFragment objViewController;
    }

    /// <summary>
    /// Shape of the search reply that GetSportListCompletedMethod deserializes.
    /// </summary>
    public class SportResponseData
    {
        public List<Sport> sportlist { get; set; }
    }

    public class Sport
    {
        public string name { get; set; }
        public string backgroundimage { get; set; }
        public string image { get; set; }
        public string sportsId { get; set; }
    }

    /// <summary>
    /// Fills country rows from a list of CountryDetails, showing each name and flag image.
    /// </summary>
    public class clsSelectCountryAdapter : BaseAdapter
    {
        public clsSelectCountryAdapter(Fragment context, List<CountryDetails> values)
        {
            this.context = context;
            this.values = values;
        }
        public override int Count
        {
            get { return values.Count; }
        }

        /// <summary>
        /// Returns the position, not the CountryDetails entry.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            try
            {
                // Reuses the recycled view when one is given, otherwise inflates a new row; the
                // cast needs the row layout's root to be a RelativeLayout.
                RelativeLayout convertview = (RelativeLayout)(convertView ?? context.Activity.LayoutInflater.Inflate(Resource.Layout.clsSeelctCountryRow, parent, false));

                convertview.FindViewById<TextView>(Resource.Id.txtCountryName).Text = values[position].Country;
                // A null or empty image shows the local cellBg2 drawable and makes no network
                // call.
                if (string.IsNullOrEmpty(values[position].image))
                    convertview.FindViewById<ImageView>(Resource.Id.imgCountry).SetImageResource(Resource.Drawable.cellBg2);
                else
                {
                    RequestOptions requestOptions = new RequestOptions();
                    // CenterInside scales the image down to fit inside the view without cropping
                    // it.
                    requestOptions.CenterInside();
                    Glide.With(context.Activity).Load(values[position].image).Apply(requestOptions)
                        .Transition(Bumptech.Glide.Load.Resource.Drawable.DrawableTransitionOptions.WithCrossFade())
                        .Error(Resource.Drawable.cellBg2)  // If some exception occured in loading
                        .Placeholder(Resource.Drawable.icon_menu) // While image loading from above url 
                        .Into(convertview.FindViewById<ImageView>(Resource.Id.imgCountry));
                }
                return convertview;
            }
            catch (Exception ex)
            {
                // Any failure while binding returns null instead of a row view.
                return null;
            }
        }


        Fragment context;
        List<CountryDetails> values;
    }

    /// <summary>
    /// Fills league rows with a name, an image and a favourite toggle whose taps go to
    /// SelectLeagueFragment.OnFavClick.
    /// </summary>
    public class clsSelectLeagueAdapter : BaseAdapter
    {
        public clsSelectLeagueAdapter(Fragment context, List<League> values, SelectLeagueFragment obj)
        {
            this.context = context;
            this.values = values;
            this.objSelectLeagueFragment = obj;
        }
        public override int Count
        {
            get { return values.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            try
            {
                LinearLayout convertview = (LinearLayout)(convertView ?? context.Activity.LayoutInflater.Inflate(Resource.Layout.clsSelectLeagueRow, parent, false));
                ImageView ivFav = convertview.FindViewById<ImageView>(Resource.Id.ivFav);
                // Removing the handler before adding it leaves exactly one handler on a recycled
                // view; otherwise each rebind would add another and one tap would call OnFavClick
                // several times.
                ivFav.Click -= FavIcon_Click;
                ivFav.Click += FavIcon_Click;
                // The tag is reset on every bind so a recycled icon reports its current row: a
                // view first drawn for row 2 and reused for row 9 sends 9.
                ivFav.Tag = position;
                ivFav.SetImageResource(values[position].isFav == 0 ? Resource.Drawable.favourite_icon : Resource.Drawable.favourite_icon_click);
                convertview.FindViewById<TextView>(Resource.Id.txtLeagueName).Text = values[position].name;

                if (string.IsNullOrEmpty(values[position].image))
                    convertview.FindViewById<ImageView>(Resource.Id.imgCountry).SetImageResource(Resource.Drawable.cellBg2);
                else
                {
                    // Turning off both the disk cache and the memory cache makes Glide download
                    // the image again every time the row is bound.
                    Glide.With(context.Activity).Load(values[position].image).Apply(RequestOptions.DiskCacheStrategyOf(Bumptech.Glide.Load.Engine.DiskCacheStrategy.None)).Apply(RequestOptions.SkipMemoryCacheOf(true))
                        .Transition(Bumptech.Glide.Load.Resource.Drawable.DrawableTransitionOptions.WithCrossFade())
                        .Error(Resource.Drawable.cellBg2)  // If some exception occured in loading
                        .Placeholder(Resource.Drawable.icon_menu) // While image loading from above url 
                        .Into(convertview.FindViewById<ImageView>(Resource.Id.imgCountry));
                }
                return convertview;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        private void FavIcon_Click(object sender, EventArgs e)
        {
            ImageView favIcon = (ImageView)sender;
            // Converts the boxed tag set in GetView back into the row position.
            objSelectLeagueFragment.OnFavClick(Convert.ToInt32(favIcon.Tag));
        }


        Fragment context;
        List<League> values;
        SelectLeagueFragment objSelectLeagueFragment;
    }

    /// <summary>
    /// Fills schedule rows with team, league, date, month and time text; unlike the other adapters
    /// it has no try/catch, so a binding error propagates.
    /// </summary>
    public class clsMyScheduleAdapter : BaseAdapter
    {
        public clsMyScheduleAdapter(Fragment context, List<clsSchedule> values)
        {
            this.context = context;
            this.values = values;
        }
        public override int Count
        {
            get { return values.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            // The cast needs the root of clsMyScheduleRow to be a RelativeLayout.
            RelativeLayout convertview = (RelativeLayout)(convertView ?? context.Activity.LayoutInflater.Inflate(Resource.Layout.clsMyScheduleRow, parent, false));
            convertview.FindViewById<TextView>(Resource.Id.txtTeam1).Text = values[position].team1_name;
            convertview.FindViewById<TextView>(Resource.Id.txtTeam2).Text = values[position].team2_name;
            convertview.FindViewById<TextView>(Resource.Id.txtLeagueName).Text = values[position].league_name;
            convertview.FindViewById<TextView>(Resource.Id.txtDate).Text = values[position].game_date;
            convertview.FindViewById<TextView>(Resource.Id.txtMonth).Text = values[position].game_month;
            convertview.FindViewById<TextView>(Resource.Id.txtTime).Text = values[position].game_time;
            return convertview;
        }


        Fragment context;
        List<clsSchedule> values;
    }

    /// <summary>
    /// Schedule entry whose date, month and time are kept as strings and shown exactly as stored.
    /// </summary>
    public class clsSchedule
    {
        public string league_name { get; set; }
        public string league_image { get; set; }
        public string team1_name { get; set; }
        public string team2_name { get; set; }
        public string game_date { get; set; }
        public string game_month { get; set; }
        public string game_time { get; set; }
    }
}
