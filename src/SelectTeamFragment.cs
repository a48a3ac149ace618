/*
 * Lets the user pick a home team, an away team, a date, and either a time or a free-text result,
 * then downloads both team badges and opens TemplateReadyFragment. OnCreateView starts the
 * league's team request through clsTeam and wires the click handlers. The team picker dialog
 * filters lstTeam locally; once a search is typed or sent, it switches to allListTeam, which
 * AllTeamListReturn refills from a name search. Choices go both into this fragment's fields and
 * into static clsCommon members. Go clears SelectedHomebadge, so the first GetImageBitmapFromUrl
 * call stores the home badge and chains to the away one.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Newtonsoft.Json;
using Android.Media;
using System.Net;
using Android.Text;

namespace CALDAVIO
{
    public class SelectTeamFragment : AndroidX.Fragment.App.Fragment
    {
        ImageView imgBack;
        Button btn_go;
        TextView tv_PageTitle, tv_chhose_the_coun, tv_Time, tv_Date, tv_AwayTeam, tv_HomeTeam;
        /// <summary>
        /// dateSelected holds the picked date as yyyy-MM-dd for SelectedDateTime. searchTeam holds
        /// the last text sent to the name search, so AllTeamListReturn can filter by it again.
        /// </summary>
        string dateSelected = "", searchTeam = "";
        /// <summary>
        /// When checked, tapping the time row asks for free text instead of opening a time picker.
        /// </summary>
        ToggleButton time_or_result;
        /// <summary>
        /// TeamListReturn fills this list with a blank Team at index 0, and the picker binds to it
        /// first. Typing in the picker can repoint it at the allListTeam list.
        /// </summary>
        public List<Team> lstTeam;
        /// <summary>
        /// Starts empty and is filled only by AllTeamListReturn. While it is empty, typing in the
        /// picker only filters lstTeam.
        /// </summary>
        public List<Team> allListTeam;
        RelativeLayout rl_Time, rl_Date, rl_AwayTeam, rl_HomeTeam;
        /// <summary>
        /// Indexes are positions in the list the picker searched at the moment of selection:
        /// allListTeam once a search was typed or sent, else lstTeam.
        /// </summary>
        public int HomeTeamSelectedIndex, AwayTeamSelectedIndex;
        /// <summary>
        /// Teams chosen in the picker. Go reads HomeTeamObj.image, and GetImageBitmapFromUrl reads
        /// AwayTeamObj.image.
        /// </summary>
        public Team HomeTeamObj, AwayTeamObj;
        /// <summary>
        /// Adapter of the most recently opened picker, kept in a field so AllTeamListReturn can
        /// load search results into it.
        /// </summary>
        Helper.ShowListSearchOptionAdapter showListSearchOptionAdapter;
        /// <summary>
        /// Sets clsCommon.CurrentActiveFragment on creation and again on every resume, so the
        /// static points back here after another fragment was shown in between.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            clsCommon.CurrentActiveFragment = this;
        }

        public override void OnResume()
        {
            clsCommon.CurrentActiveFragment = this;
            base.OnResume();
        }

        /// <summary>
        /// Builds the view and wires every handler. Each picker tap reads lstTeam and allListTeam
        /// as they are at that moment, not as they were when the view was built.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            // Inflate the layout for this fragment
            View view = inflater.Inflate(Resource.Layout.fragmentSelectTeam, container, false);

            btn_go = view.FindViewById<Button>(Resource.Id.btn_go);
            rl_Time = view.FindViewById<RelativeLayout>(Resource.Id.rl_Time);
            rl_Date = view.FindViewById<RelativeLayout>(Resource.Id.rl_Date);
            rl_AwayTeam = view.FindViewById<RelativeLayout>(Resource.Id.rl_AwayTeam);
            rl_HomeTeam = view.FindViewById<RelativeLayout>(Resource.Id.rl_HomeTeam);
            imgBack = view.FindViewById<ImageView>(Resource.Id.imgBack);
            tv_chhose_the_coun = view.FindViewById<TextView>(Resource.Id.tv_chhose_the_coun);
            tv_PageTitle = view.FindViewById<TextView>(Resource.Id.tv_PageTitle);
            tv_Time = view.FindViewById<TextView>(Resource.Id.tv_Time);
            tv_Date = view.FindViewById<TextView>(Resource.Id.tv_Date);
            tv_AwayTeam = view.FindViewById<TextView>(Resource.Id.tv_AwayTeam);
            tv_HomeTeam = view.FindViewById<TextView>(Resource.Id.tv_HomeTeam);
            time_or_result = view.FindViewById<ToggleButton>(Resource.Id.time_or_result);

            // One typeface from assets is applied to the button and text views. tv_PageTitle keeps
            // its layout font and shows game, country and league joined by ": ".
            var tf = Typeface.CreateFromAsset(Activity.Assets, "BPreplay.otf");
            btn_go.Typeface = tf;
            tv_PageTitle.Text = clsCommon.SelectedGame + ": " + clsCommon.SelectedCountry + ": " + clsCommon.SelectedLeague;
            tv_chhose_the_coun.Typeface = tf;
            tv_Time.Typeface = tf;
            tv_Date.Typeface = tf;
            tv_AwayTeam.Typeface = tf;
            tv_HomeTeam.Typeface = tf;

            // Both lists start empty, so the row handlers can build name lists before any reply
            // arrives.
            lstTeam = new List<Team>();
            allListTeam = new List<Team>();

            // Without a network, only an alert is shown and the lists stay empty. The loader shown
            // here is hidden in TeamListReturn, TeamListFailed or NoDataFound.
            if (clsCommon.IsNetworkAvailable(Activity))
            {
                clsCommon.ShowLoader(Activity, "Processing...");
                var objSelectTeam = new clsTeam(this);
                objSelectTeam.callTeamList();
                objSelectTeam = null;
            }
            else
            {
                clsCommon.ShowAlert(Activity, clsMessage.Internet_Not_Available, clsMessage.CALDAVIO_head_popup);
            }


            // The toggle decides the mode. When checked, the row asks for a result through
            // ShowInputBoxAlert in CustomText mode; otherwise it opens a time picker.
            rl_Time.Click += delegate
            {
                if (time_or_result.Checked)
                {
                    clsCommon.CurrentInputBoxFor = clsCommon.InputBoxFor.CustomText;
                    ShowInputBoxAlert("Result");
                }
                else
                {
                    // Opens at 00:00 in 24-hour mode, and OnTimeSet receives the choice.
                    TimePickerDialog picker = new TimePickerDialog(Activity, OnTimeSet, 00, 00, true);
                    picker.Show();
                }

            };
            // Switching mode clears the shown value, so Go's empty check forces a fresh entry in
            // the new mode. clsCommon.SelectedTime keeps its old value until a new one replaces
            // it.
            time_or_result.Click += delegate
            {
                tv_Time.Text = "";
            };
            rl_Date.Click += delegate
            {
                // DateTime.Month runs from 1 to 12, but DatePickerDialog takes a zero-based month,
                // hence Month - 1. The picker opens on today.
                DatePickerDialog picker = new DatePickerDialog(Activity, OnDateSet, DateTime.Now.Year, DateTime.Now.Month - 1, DateTime.Now.Day);
                picker.Show();
            };
            // Name lists are rebuilt on each tap. The dialog binds its adapter to lstTeam directly
            // and uses these lists only to check that stringListAll is non-empty before switching
            // to the full list.
            rl_HomeTeam.Click += delegate
            {
                List<string> stringList = new List<string>();
                foreach (var team in lstTeam)
                {
                    stringList.Add(team.name);
                }

                List<string> stringListAll = new List<string>();
                foreach (var team in allListTeam)
                {
                    stringListAll.Add(team.name);
                }
                this.ShowListSearchOptionDialog(this, stringList, stringListAll, "hint", tv_HomeTeam, clsCommon.SELECT_HOME_TEAM);
            };
            // Same as the home row, except the choice goes to tv_AwayTeam and the away fields.
            rl_AwayTeam.Click += delegate
            {
                List<string> stringList = new List<string>();
                foreach (var team in lstTeam)
                {
                    stringList.Add(team.name);
                }

                List<string> stringListAll = new List<string>();
                foreach (var team in allListTeam)
                {
                    stringListAll.Add(team.name);
                }
                this.ShowListSearchOptionDialog(this, stringList, stringListAll, "hint", tv_AwayTeam, clsCommon.SELECT_AWAY_TEAM);
            };
            imgBack.Click += delegate
            {
                Activity.OnBackPressed();
            };
            // Checks run in the order home team, away team, date, time. The first empty one shows
            // its alert and nothing else happens. Only the text views are checked, so HomeTeamObj
            // and AwayTeamObj must already have been set by the picker.
            btn_go.Click += delegate
            {
                if (!string.IsNullOrEmpty(tv_HomeTeam.Text))
                {
                    if (!string.IsNullOrEmpty(tv_AwayTeam.Text))
                    {
                        if (!string.IsNullOrEmpty(tv_Date.Text))
                        {
                            if (!string.IsNullOrEmpty(tv_Time.Text))
                            {
                                try
                                {
                                    clsCommon.ShowLoader(Activity, "Processing...");
                                    // SelectedHomebadge must be null here, because
                                    // GetImageBitmapFromUrl treats the bitmap it gets while this
                                    // is null as the home badge.
                                    clsCommon.SelectedHomebadge = null;
                                    clsCommon.SelectedAwaybadge = null;
                                    clsCommon.CustomText = "";
                                    clsCommon.SelectedLogo = null;
                                    // Joins the yyyy-MM-dd date and the time with a space, for
                                    // example the date followed by " 09:05". In result mode, the
                                    // uppercased result text takes the place of the time.
                                    clsCommon.SelectedDateTime = dateSelected + " " + clsCommon.SelectedTime;
                                    // Starts the badge chain. The loader shown above is hidden
                                    // once the away badge is stored, or when the download method
                                    // fails outside its download step.
                                    GetImageBitmapFromUrl(HomeTeamObj.image);
                                }
                                catch { }
                            }
                            else
                            {
                                clsCommon.ShowAlert(Activity, clsMessage.Enter_Time, clsMessage.CALDAVIO_head_popup);
                            }
                        }
                        else
                        {
                            clsCommon.ShowAlert(Activity, clsMessage.Enter_Date, clsMessage.CALDAVIO_head_popup);
                        }
                    }
                    else
                    {
                        clsCommon.ShowAlert(Activity, clsMessage.Select_AwayTeam, clsMessage.CALDAVIO_head_popup);
                    }

                }
                else
                {
                    clsCommon.ShowAlert(Activity, clsMessage.Select_HomeTeam, clsMessage.CALDAVIO_head_popup);
                }

            };

            // Logs one screen event, chosen by account state in this order: paid and premier, paid
            // only, signed in with a non-empty user id, and otherwise guest.
            var clsLog = new Helper.clsLog();
            if (clsCommon.GetString("isPaid").Equals("true"))
            {
                if (clsCommon.GetString("isPremier").Equals("true"))
                {
                    clsLog.callLogAsync("select_team_premier_android", Activity);
                    clsLog = null;
                }
                else
                {
                    clsLog.callLogAsync("select_team_pro_android", Activity);
                    clsLog = null;
                }
            }
            else if (clsCommon.GetString(clsCommon.UserIDString) != null && clsCommon.GetString(clsCommon.UserIDString) != "")
            {
                clsLog.callLogAsync("select_team_free_android", Activity);
                clsLog = null;
            }
            else
            {
                clsLog.callLogAsync("select_team_guest_android", Activity);
                clsLog = null;
            }
            return view;
        }
        /// <summary>
        /// Declared async void, so callers cannot await it and its errors stay inside. Each call
        /// downloads one image and then acts on clsCommon.SelectedHomebadge. While that is null,
        /// the result becomes the home badge and the method calls itself for AwayTeamObj.image.
        /// Otherwise the result becomes the away badge, the loader is hidden, and the container is
        /// replaced by TemplateReadyFragment on the back stack.
        /// </summary>
        async void GetImageBitmapFromUrl(string url)
        {
            try
            {
                Bitmap imageBitmap = null;
                using WebClient wc = new WebClient();
                byte[] imgBytes = null;
                try
                {
                    // A null or malformed URL makes the Uri constructor throw, which lands in the
                    // catch below just like a failed download.
                    imgBytes = await wc.DownloadDataTaskAsync(new System.Uri(url));
                    // DecodeByteArray returns null for bytes that are not an image, and the ??
                    // then falls back to default_logo.
                    imageBitmap = Android.Graphics.BitmapFactory.DecodeByteArray(imgBytes, 0, imgBytes.Length) ?? BitmapFactory.DecodeResource(this.Resources, Resource.Drawable.default_logo);
                }
                catch
                {
                    // Printed for every download or decode failure, not only cancellation.
                    Console.WriteLine("Task Canceled!");
                    imageBitmap = BitmapFactory.DecodeResource(this.Resources, Resource.Drawable.default_logo);
                }

                // Trace: Go sets SelectedHomebadge to null, so the first call stores the home
                // bitmap and starts a second call for the away image. In the second call
                // SelectedHomebadge is set, so the away branch runs.
                if (clsCommon.SelectedHomebadge == null)
                {
                    clsCommon.SelectedHomebadge = imageBitmap;
                    GetImageBitmapFromUrl(AwayTeamObj.image);
                }
                else
                {
                    clsCommon.HideLoader();
                    clsCommon.SelectedAwaybadge = imageBitmap;
                    try
                    {
                        // Adding to the back stack lets back return to this screen. A failing
                        // transaction is ignored, with the loader already hidden.
                        AndroidX.Fragment.App.FragmentTransaction transaction = this.FragmentManager.BeginTransaction();
                        transaction.Replace(Resource.Id.container, new TemplateReadyFragment());
                        transaction.AddToBackStack(null);
                        transaction.Commit();
                    }
                    catch { }
                }
            }
            catch
            {
                // Errors outside the download step, such as reading image from a null AwayTeamObj,
                // end here and only hide the loader.
                clsCommon.HideLoader();
            }
        }
        void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // The yyyy-MM-dd form feeds SelectedDateTime; the other strings are for display.
            dateSelected = e.Date.ToString("yyyy-MM-dd");
            string da = e.Date.ToString("dddd d");
            string month = e.Date.ToString(" MMMM");
            string monthYear = e.Date.ToString(" MMMM yyyy");
            int day = Convert.ToInt32(e.Date.ToString("dd"));
            // Suffix table indexed by day of month, 1 to 31; index 0 is never read. Example: day
            // 22 gives "nd", so tv_Date reads 22nd followed by month and year, and SelectedDate
            // gets the weekday, then 22ND, then the month.
            string[] strDate = { "th", "st", "nd", "rd", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "st", "nd", "rd", "th", "th", "th", "th", "th", "th", "th", "st" };

            string date = day + strDate[day] + monthYear;
            tv_Date.Text = date;
            clsCommon.SelectedDate = da + strDate[day].ToUpper() + month;
        }
        void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Zero-pads hour and minute, so 9 and 5 become 09:05. The same value goes to
            // SelectedTime and the time row.
            string time = e.HourOfDay.ToString().PadLeft(2, '0') + ":" + e.Minute.ToString().PadLeft(2, '0');
            clsCommon.SelectedTime = time;
            tv_Time.Text = time;
        }

        /// <summary>
        /// Failure handler for the first team request: hides the loader and shows the time-out
        /// alert.
        /// </summary>
        public void TeamListFailed()
        {
            clsCommon.HideLoader();
            clsCommon.ShowAlert(Activity, clsMessage.TimeOut_Alert, clsMessage.CALDAVIO_head_popup);
        }
        /// <summary>
        /// Empty-result handler. The message points the user to the picker's search, which calls
        /// callAllTeamListApi.
        /// </summary>
        public void NoDataFound()
        {
            clsCommon.HideLoader();
            clsCommon.ShowAlert(Activity, "Simply select Home Team and Away Team and use the Search option to choose the teams you want.", clsMessage.CALDAVIO_head_popup);
        }

        /// <summary>
        /// Inserts a blank Team at index 0, so every server team moves up one place: the reply's
        /// first team ends up at lstTeam[1], and the picker's selected indexes count the blank
        /// entry.
        /// </summary>
        public void TeamListReturn(TeamResponseData objResponseData)
        {
            if (objResponseData.teams != null)
            {
                clsCommon.HideLoader();
                lstTeam = objResponseData.teams;
                lstTeam.Insert(0, new Team());
            }

        }
        /// <summary>
        /// Saves the typed text in searchTeam so AllTeamListReturn can apply it as the filter. The
        /// loader shown here is hidden in AllTeamListReturn.
        /// </summary>
        public void callAllTeamListApi(string teamName)
        {
            searchTeam = teamName;
            clsCommon.ShowLoader(Activity, "Processing...");
            var objSelectTeam = new clsTeam(this);
            objSelectTeam.callAllTeamList(teamName);
            objSelectTeam = null;
        }

        /// <summary>
        /// Builds the team picker: a titleless dialog that closes on an outside touch, with a
        /// search box above a RecyclerView. isAll is created fresh for each dialog and records
        /// whether this picker has switched to allListTeam; the item click uses it to choose which
        /// list the picked name is matched against.
        /// </summary>
        public void ShowListSearchOptionDialog(AndroidX.Fragment.App.Fragment fragment, List<string> nameList, List<string> nameListAll, string hintText, TextView textView, int type)
        {
            View DialogView = fragment.Activity.LayoutInflater.Inflate(Resource.Layout.show_search_option_dialog, null);
            AndroidX.AppCompat.App.AlertDialog builder = new AndroidX.AppCompat.App.AlertDialog.Builder(fragment.Activity).Create();
            builder.Window.RequestFeature(WindowFeatures.NoTitle);
            builder.SetView(DialogView);
            builder.SetCanceledOnTouchOutside(true);

            EditText et_option_search = DialogView.FindViewById<EditText>(Resource.Id.et_option_search);
            AndroidX.RecyclerView.Widget.RecyclerView rv_options_dialog_list = DialogView.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.rv_options_dialog_list);

            AndroidX.RecyclerView.Widget.LinearLayoutManager layoutManager = new AndroidX.RecyclerView.Widget.LinearLayoutManager(fragment.Activity);
            rv_options_dialog_list.SetLayoutManager(layoutManager);

            AndroidX.RecyclerView.Widget.DividerItemDecoration dividerItemDecoration = new AndroidX.RecyclerView.Widget.DividerItemDecoration(fragment.Context, layoutManager.Orientation);
            rv_options_dialog_list.AddItemDecoration(dividerItemDecoration);
            // Kept in a field so AllTeamListReturn can update the open picker. It starts on the
            // fragment's current lstTeam.
            showListSearchOptionAdapter = new Helper.ShowListSearchOptionAdapter(fragment, ((SelectTeamFragment)fragment).lstTeam);
            bool isAll = false;
            showListSearchOptionAdapter.ItemClick += (sender, position) =>
            {
                // position refers to the adapter's _items, not to lstTeam, which is why the name
                // is matched back against the searched list to get a list index.
                textView.Text = (showListSearchOptionAdapter._items[position].name);
                // Indexes below are looked up in the list the picker searched, as isAll says.
                List<Team> searched = isAll ? ((SelectTeamFragment)fragment).allListTeam : ((SelectTeamFragment)fragment).lstTeam;
                if (type == clsCommon.SELECT_AWAY_TEAM)
                {
                    clsCommon.SelectedAwayTeam = showListSearchOptionAdapter._items[position].name;
                    // The adapter entry is stored first. The loop below replaces it with the
                    // matching entry from the searched list whenever a name matches.
                    AwayTeamObj = showListSearchOptionAdapter._items[position];
                    // Matches by name; with duplicate names the last match wins.
                    for (int i = 0; i < searched.Count; i++)
                    {
                        if (searched[i].name == showListSearchOptionAdapter._items[position].name)
                        {
                            ((SelectTeamFragment)fragment).AwayTeamSelectedIndex = i;
                            if (isAll)
                            {
                                ((SelectTeamFragment)fragment).AwayTeamObj = ((SelectTeamFragment)fragment).allListTeam[i];
                            }
                            else
                            {
                                ((SelectTeamFragment)fragment).AwayTeamObj = ((SelectTeamFragment)fragment).lstTeam[i];
                            }
                        }
                    }
                }
                else if (type == clsCommon.SELECT_HOME_TEAM)
                {
                    // Works like the away branch, but writes the name, index and object to the
                    // home fields.
                    clsCommon.SelectedHomeTeam = showListSearchOptionAdapter._items[position].name;
                    HomeTeamObj = showListSearchOptionAdapter._items[position];
                    for (int i = 0; i < searched.Count; i++)
                    {
                        if (searched[i].name == showListSearchOptionAdapter._items[position].name)
                        {
                            ((SelectTeamFragment)fragment).HomeTeamSelectedIndex = i;
                            if (isAll)
                            {
                                ((SelectTeamFragment)fragment).HomeTeamObj = ((SelectTeamFragment)fragment).allListTeam[i];
                            }
                            else
                            {
                                ((SelectTeamFragment)fragment).HomeTeamObj = ((SelectTeamFragment)fragment).lstTeam[i];
                            }
                        }
                    }                    
                }

                // The picker closes after every choice.
                builder.Dismiss();
            };
            rv_options_dialog_list.SetAdapter(showListSearchOptionAdapter);
            // Once text is typed and allListTeam has entries, this picker switches to the full
            // list: isAll stays true from then on, and the fragment's lstTeam is pointed at the
            // same list as allListTeam, so later pickers also start from it.
            et_option_search.AfterTextChanged += (s, e) =>
            {
                if (e.Editable.Length() > 0 && nameListAll.Count > 0)
                {
                    isAll = true;
                    nameList = nameListAll;
                    ((SelectTeamFragment)fragment).lstTeam = ((SelectTeamFragment)fragment).allListTeam;
                    showListSearchOptionAdapter.setSearchData(((SelectTeamFragment)fragment).allListTeam);

                    showListSearchOptionAdapter.NotifyDataSetChanged();
                    showListSearchOptionAdapter.Filter.InvokeFilter(e.Editable);
                }
                else
                {
                    // With an empty box, or with no full list yet, only the current data is
                    // filtered; clearing the box passes an empty filter text.
                    showListSearchOptionAdapter.Filter.InvokeFilter(e.Editable);
                }

            };
            // The keyboard's search action with text sets isAll and asks the server by name, and
            // AllTeamListReturn later loads the reply into the latest picker. With no text, it
            // only filters.
            et_option_search.EditorAction += (s, e) =>
            {
                if (e.ActionId == Android.Views.InputMethods.ImeAction.Search)
                {
                    if (et_option_search.Text.Length > 0)
                    {
                        isAll = true;
                        callAllTeamListApi(et_option_search.Text);
                    }
                    else
                    {
                        showListSearchOptionAdapter.Filter.InvokeFilter(et_option_search.Text);
                    }
                }
            };
            builder.Show();
        }

        public void AllTeamListReturn(TeamResponseData objResponseData)
        {
            // The loader is hidden before the null check, so it also goes away when the reply has
            // no team list.
            clsCommon.HideLoader();
            // As on the first load, a reply with no team list leaves the lists as they were.
            if (objResponseData.teams == null)
                return;
            allListTeam = objResponseData.teams;
            // As in TeamListReturn, a blank Team, here with an empty name, goes first, so indexes
            // into allListTeam count it too.
            var team = new Team();
            team.name = "";
            allListTeam.Insert(0, team);
            // Loads the new list into the latest picker's adapter and filters it again with the
            // text that started the search.
            showListSearchOptionAdapter.setSearchData(allListTeam);
            showListSearchOptionAdapter.NotifyDataSetChanged();
            showListSearchOptionAdapter.Filter.InvokeFilter(searchTeam);
        }

        /// <summary>
        /// Free-text dialog that closes only with the cross or a save with non-empty text; touching
        /// outside does nothing. In CustomText mode the text is uppercased, shown in tv_Time, and
        /// stored as both CustomText and SelectedTime, so Go accepts it in place of a time. Any
        /// exception while building the dialog is swallowed and no dialog appears.
        /// </summary>
        private void ShowInputBoxAlert(string hintText)
        {
            try
            {
                View DialogView = Activity.LayoutInflater.Inflate(Resource.Layout.InpoutBox, null);
                AndroidX.AppCompat.App.AlertDialog builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity).Create();
                builder.Window.RequestFeature(WindowFeatures.NoTitle);
                builder.Window.SetTitleColor(Color.Red);
                builder.SetView(DialogView);
                builder.SetCanceledOnTouchOutside(false);

                EditText et_input = DialogView.FindViewById<EditText>(Resource.Id.et_input);
                et_input.Hint = hintText;

                TextView alert_text = DialogView.FindViewById<TextView>(Resource.Id.tv_header_inputbox);
                alert_text.Text = clsMessage.CALDAVIO_head_popup;

                ImageButton imgbtnCross = DialogView.FindViewById<ImageButton>(Resource.Id.imgbtnCross);
                imgbtnCross.Click += delegate
                {
                    clsCommon.HideKeyboard(et_input, Activity);
                    builder.Dismiss();
                };
                Button btnSave = DialogView.FindViewById<Button>(Resource.Id.btnSave);
                btnSave.Click += delegate
                {
                    if (!string.IsNullOrEmpty(et_input.Text))
                    {
                        clsCommon.HideKeyboard(et_input, Activity);
                        builder.Dismiss();
                        if (clsCommon.CurrentInputBoxFor == clsCommon.InputBoxFor.CustomText)
                        {
                            clsCommon.CustomText = et_input.Text.ToUpper();
                            tv_Time.Text = et_input.Text.ToUpper();
                            clsCommon.SelectedTime = et_input.Text.ToUpper();
                        }
                    }
                    else
                    {
                        clsCommon.ShowAlert(Activity, clsMessage.Enter_Text, clsMessage.CALDAVIO_head_popup);
                    }
                };
                clsCommon.ShowKeyboard(et_input, Activity);
                builder.Show();
            }
            catch { }
        }
    }
}
