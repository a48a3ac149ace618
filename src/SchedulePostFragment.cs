/*
 * Shows the scheduling screen for a prepared post and turns the user's choices into queued share
 * rows and wake-up alarms. OnCreateView inflates the layout and labels the 2, 4 and 6 hour
 * options. They are measured from now when the "captureFromCamera" argument is true, and from the
 * event in clsCommon.SelectedDateTime otherwise. It also wires a toggle that opens time and date
 * pickers for a custom moment. Pressing Finish starts a background thread that, for each chosen
 * option, computes a trigger time in Unix milliseconds. It inserts one tblShare row per enabled
 * network with that value as shareid, and sets an AlarmManager broadcast to Helper.AlarmReceiver
 * carrying the same shareid. Post text, image, tags, place and team data are read from clsCommon
 * state rather than from this fragment.
 */
using System;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using SQLite;

namespace CALDAVIO
{
    /// <summary>
    /// Fragment holding the scheduling controls; every piece of its behaviour is wired up inside
    /// OnCreateView, so the handlers close over local variables declared there as well as over the
    /// fields below.
    /// </summary>
    public class SchedulePostFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Back arrow; its click handler delegates to the host activity's back handling.
        /// </summary>
        private ImageView imgBack;

        private Android.Widget.Button btn_Finish;
        /// <summary>
        /// tv_two, tv_four and tv_six are the captions of the three fixed offsets, and tv_tick
        /// shows the custom time; its text equal to "Schedule" means no custom time has been
        /// chosen.
        /// </summary>
        TextView tv_PageTitle, tv_four, tv_two, tv_six, tv_tick;
        /// <summary>
        /// The toggles are read only when Finish is pressed; datetoggle additionally opens the
        /// pickers when it is switched on.
        /// </summary>
        ToggleButton datetoggle, two_hours, four_hours, six_hours, enable_share_now;

        /// <summary>
        /// Set once in OnCreate from the shared clsCommon.CurrentActiveFragment.
        /// </summary>
        PreparePostFragment objPreparePostFragment;

        /// <summary>
        /// Assembled by the picker callbacks as "day-month-year/hour:minute" without padding and
        /// written to the console.
        /// </summary>
        string setdate = "";
        /// <summary>
        /// Custom moment read by the Finish handler; after the time callback runs it has the form
        /// "dd/MM/yyyy HH:mm", which is the exact pattern the Finish handler parses.
        /// </summary>
        string schedule_date = "";

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The explicit cast throws InvalidCastException if the current active fragment is
            // another type, so this screen must be opened while a PreparePostFragment is
            // registered there; a null value passes through the cast.
            objPreparePostFragment = (PreparePostFragment)clsCommon.CurrentActiveFragment;
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            // Inflated with attachToRoot false; the fragment framework attaches the returned view
            // to the container.
            var view = inflater.Inflate(Resource.Layout.schedulepost, container, false);

            btn_Finish = (Button)view.FindViewById(Resource.Id.btnPublish);
            tv_PageTitle = (TextView)view.FindViewById(Resource.Id.tv_PageTitle);
            tv_four = (TextView)view.FindViewById(Resource.Id.fourhour);
            tv_two = (TextView)view.FindViewById(Resource.Id.twohour);
            tv_six = (TextView)view.FindViewById(Resource.Id.six_hour);
            tv_tick = (TextView)view.FindViewById(Resource.Id.tick);

            enable_share_now = (ToggleButton)view.FindViewById(Resource.Id.enable_share_now);
            datetoggle = (ToggleButton)view.FindViewById(Resource.Id.datetoggle);
            two_hours = (ToggleButton)view.FindViewById(Resource.Id.twohourtoggle);
            four_hours = (ToggleButton)view.FindViewById(Resource.Id.fourhourtoggle);
            six_hours = (ToggleButton)view.FindViewById(Resource.Id.sixhourtoggle);

            // The custom font is loaded from the app's assets and applied only to the Finish
            // button and the page title.
            Android.Graphics.Typeface font = Android.Graphics.Typeface.CreateFromAsset(Activity.Assets, "BPreplay.otf");
            btn_Finish.Typeface = font;
            tv_PageTitle.Typeface = font;

            // Two calendars built from the current moment; cal may be moved to the event time
            // below, and ScheduleCal is updated by the picker callbacks.
            Java.Util.Calendar cal = Java.Util.Calendar.GetInstance(Java.Util.Locale.English);
            Java.Util.Calendar ScheduleCal = Java.Util.Calendar.GetInstance(Java.Util.Locale.English);

            cal.Set(Java.Util.CalendarField.HourOfDay, cal.Get(Java.Util.CalendarField.HourOfDay));
            cal.Set(Java.Util.CalendarField.Minute, cal.Get(Java.Util.CalendarField.Minute));
            cal.Set(Java.Util.CalendarField.Second, cal.Get(Java.Util.CalendarField.Second));
            System.Console.Write("SelectedDateTime=" + clsCommon.SelectedDateTime);
            // Arguments must be set when the fragment is created, since GetBoolean is called on it
            // directly; a missing "captureFromCamera" key counts as false, which selects the
            // event-relative mode.
            if (Arguments.GetBoolean("captureFromCamera", false)==true)
            {
                tv_two.Text = "2 hours from now";
                tv_four.Text = "4 hours from now";
                tv_six.Text = "6 hours from now";
            }
            else
            {
                tv_two.Text = "2 hours before event";
                tv_four.Text = "4 hours before event";
                tv_six.Text = "6 hours before event";
                // clsCommon.SelectedDateTime is expected as "yyyy-MM-dd HH:mm", the same pattern
                // ParseExact uses in the Finish handler; splitting on the space keeps the date,
                // and splitting that on '-' yields year, month and day in that order.
                string[] split = clsCommon.SelectedDateTime.Split(' ')[0].Split('-');
                // clsCommon.SelectedTime is expected as "HH:mm"; index 0 is the hour and index 1
                // the minute, and int.Parse throws FormatException on any other shape.
                string[] arrSelectedTime = clsCommon.SelectedTime.Split(':');
                // Java calendar months are zero-based, so a parsed month of 3 is stored as 2.
                cal.Set(Java.Util.CalendarField.Month, int.Parse(split[1]) - 1);
                cal.Set(Java.Util.CalendarField.Year, int.Parse(split[0]));
                cal.Set(Java.Util.CalendarField.DayOfMonth, int.Parse(split[2]));
                cal.Set(Java.Util.CalendarField.HourOfDay, int.Parse(arrSelectedTime[0]));
                cal.Set(Java.Util.CalendarField.Minute, int.Parse(arrSelectedTime[1]));
                cal.Set(Java.Util.CalendarField.Second, cal.Get(Java.Util.CalendarField.Second));
            }
            // Switching the toggle on opens both pickers; switching it off only resets the
            // caption, which is enough for the Finish handler to skip the custom-time branch.
            datetoggle.Click += delegate
            {
                if (datetoggle.Checked == true)
                {
                    // Today, in the date callback's form, unless the date picker is answered.
                    string selectedDate = DateTime.Now.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

                    // The time picker is shown first and the date picker second, so the date
                    // picker appears on top and is answered first. The time callback reads
                    // selectedDate when it runs, so a cancelled date keeps today's.
                    TimePickerFragment timePicker = TimePickerFragment.NewInstance(
                        delegate (TimeSpan time)
                        {
                            // The minute is zero-padded for display so that 9:05 shows as "9:05"
                            // rather than "9:5"; the hour is left unpadded in the caption.
                            string minute = "";
                            if (time.Minutes.ToString().Length == 1)
                            {
                                minute = "0" + time.Minutes.ToString();
                            }
                            else
                            {
                                minute = time.Minutes.ToString();
                            }
                            // Writing tv_tick is what marks a custom time as chosen, because the
                            // Finish handler compares this text with "Schedule".
                            tv_tick.Text = selectedDate + " " + time.Hours.ToString() + ":" + minute;
                            Console.WriteLine("Time=" + time.ToString());
                            // setdate was reset by the date callback; here "/hour:minute" is
                            // appended unpadded, so 9:05 adds "/9:5".
                            setdate = setdate + "/" + time.Hours.ToString() + ":" + time.Minutes.ToString();
                            // Both hour and minute are padded to two digits so the string matches
                            // "dd/MM/yyyy HH:mm"; for example 9:05 becomes "09:05" after the date
                            // part.
                            schedule_date = selectedDate + " " + time.Hours.ToString().PadLeft(2, '0') + ":" + time.Minutes.ToString().PadLeft(2, '0');
                            Console.Write("setdate=" + setdate);
                            // ScheduleCal mirrors the picked time field by field; the seconds are
                            // copied from cal.
                            ScheduleCal.Set(Java.Util.CalendarField.HourOfDay, time.Hours);
                            ScheduleCal.Set(Java.Util.CalendarField.Minute, time.Minutes);
                            ScheduleCal.Set(Java.Util.CalendarField.Second, cal.Get(Java.Util.CalendarField.Second));
                        });

                        timePicker.Show(FragmentManager, TimePickerFragment.TAG);

                    // The date callback stores the day and month zero-padded, so that the later
                    // time callback produces a string with the fixed two-digit layout that the
                    // Finish handler parses.
                    DatePickerFragment datePicker = DatePickerFragment.NewInstance(delegate (DateTime date)
                    {
                        Console.WriteLine("getDate");
                            // Assigning the captured local changes what the pending time callback
                            // will use, turning today's default into the picked day, for example
                            // day 5 of month 3 as "05/03/" followed by the year.
                            selectedDate = date.Day.ToString().PadLeft(2, '0') + "/" + date.Month.ToString().PadLeft(2, '0') + "/" + date.Year.ToString();
                        // Resets setdate to the unpadded "day-month-year" form; the time callback
                        // then appends to it.
                        setdate = date.Day.ToString() + "-" + date.Month.ToString() + "-" + date.Year.ToString();
                            // This dash form is only interim: the time callback overwrites
                            // schedule_date with the slash form that the Finish handler parses.
                            schedule_date = date.Day.ToString().PadLeft(2, '0') + "-" + date.Month.ToString().PadLeft(2, '0') + "-" + date.Year.ToString();
                        // As with cal, the month is shifted to Java's zero-based numbering.
                        ScheduleCal.Set(Java.Util.CalendarField.Month, date.Month - 1);
                        ScheduleCal.Set(Java.Util.CalendarField.Year, date.Year);
                        ScheduleCal.Set(Java.Util.CalendarField.DayOfMonth, date.Day);
                    });

                    datePicker.Show(FragmentManager, DatePickerFragment.TAG);
                }
                else
                {
                    // Restoring the exact word "Schedule" is required, since that literal is what
                    // the Finish handler and the final option check compare against.
                    tv_tick.Text = "Schedule";
                }
            };

            string teama = "";
            string teamb = "";
            string league = "";
            string sportslogo = "";
            // Stored in the fromupdate column as the text "True" or "False", taken from the same
            // argument that selects the mode.
            string fromupdate = Arguments.GetBoolean("captureFromCamera", false).ToString();

                // Team and league values come from shared clsCommon state set before this screen;
                // the Finish thread blanks these captured locals whenever the fragment is in
                // camera mode.
                teama = clsCommon.SelectedHomeTeam;
                teamb = clsCommon.SelectedAwayTeam;
                league = clsCommon.SelectedLeague;
                // Without a logo the column gets an empty string; otherwise the bitmap is
                // converted to a string by clsCommon.BitMapToString.
                if (clsCommon.SelectedSportsLogo != null)
                {
                    sportslogo = clsCommon.BitMapToString(clsCommon.SelectedSportsLogo);
                }
            imgBack = (ImageView)view.FindViewById(Resource.Id.imgBack);
            imgBack.Click += delegate
            {
                Activity.OnBackPressed();
            };
            // Each checked option is handled independently, so several can be chosen together,
            // each producing its own rows and its own alarm.
            btn_Finish.Click += delegate
            {
                // The try block covers starting the thread, the option check and the navigation on
                // the UI thread; code inside the thread body runs outside this catch.
                try
                {
                    // The database inserts and alarm setup run on a separate thread; the UI code
                    // after Start does not wait for it, so the success toast and navigation happen
                    // while the thread may still be running.
                    System.Threading.Thread thread = new System.Threading.Thread(() => {
                        // One Intent object is shared by every option; its "shareid" extra is
                        // replaced before each GetBroadcast call.
                        Intent myintent = new Intent(Activity, typeof(Helper.AlarmReceiver));
                        if (two_hours.Checked)
                        {
                            long timeshare2 = 0;
                            DateTime scheduleTime2 = DateTime.Now;


                            // In camera mode the post goes out two hours after now and the team
                            // fields are blanked. Otherwise it goes out two hours before the
                            // event; for an event at 18:30 the trigger is 16:30 that day.
                            if (Arguments.GetBoolean("captureFromCamera", false) == true)
                            {
                                scheduleTime2 = DateTime.Now.AddHours(2);
                                teama = "";
                                teamb = "";
                                league = "";
                                sportslogo = "";
                            }
                            else
                            {
                                // ParseExact throws FormatException unless SelectedDateTime
                                // matches "yyyy-MM-dd HH:mm" exactly.
                                scheduleTime2 = DateTime.ParseExact(clsCommon.SelectedDateTime, "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture).AddHours(-2);
                            }
                            using (var connection = new SQLiteConnection(clsCommon.DataBasePath))
                            {
                                // Converting to UTC and subtracting the epoch gives Unix
                                // milliseconds, the unit AlarmManager uses for RTC alarms; a
                                // moment one minute after the epoch in UTC yields 60000.
                                TimeSpan t2 = scheduleTime2.ToUniversalTime() - new DateTime(1970, 1, 1);
                                timeshare2 = (long)t2.TotalMilliseconds;
                                // The millisecond value is narrowed to int for use as the
                                // PendingIntent request code.
                                int pendingId2 = (int)timeshare2;
                                // Facebook rows have type 'f' and also store fbtype from the
                                // "page" setting; the other two inserts have no fbtype column.
                                if (clsCommon.GetFacebookPostCheck().Equals("1"))
                                {
                                    connection.Execute("insert into tblShare (ShareText,ShareImage,ShareTime,tags,place,type,shareid,fbtype,teamA,teamB,league,sportslogo,fromupdate) values(?,?,?,?,?,'f',?,?,?,?,?,?,?)", clsCommon.GetString("scheduletext"), clsCommon.GetString("scheduleFile"), clsCommon.ConvertdateTime_MMDDYYYY(scheduleTime2), clsCommon.GetString("tag_id"), clsCommon.GetString("location_id"), timeshare2.ToString(), clsCommon.GetString("page"), teama, teamb, league, sportslogo, fromupdate);
                                }
                                if (clsCommon.GetTwitterPostCheck().Equals("1"))
                                {
                                    connection.Execute("insert into tblShare (ShareText,ShareImage,ShareTime,tags,place,type,shareid,teamA,teamB,league,sportslogo,fromupdate) values(?,?,?,?,?,'t',?,?,?,?,?,?)", clsCommon.GetString("scheduletext"), clsCommon.GetString("scheduleFile"), clsCommon.ConvertdateTime_MMDDYYYY(scheduleTime2), clsCommon.GetString("tag_id"), clsCommon.GetString("location_id"), timeshare2.ToString(), teama, teamb, league, sportslogo, fromupdate);
                                }
                                // An Instagram row is written only when a schedule file is
                                // present; with no image this network is skipped while the others
                                // still get rows.
                                if (clsCommon.GetInstaPostCheck().Equals("1"))
                                {
                                    if (string.IsNullOrEmpty(clsCommon.GetString("scheduleFile"))) { }
                                    else { 
                                    connection.Execute("insert into tblShare (ShareText,ShareImage,ShareTime,tags,place,type,shareid,teamA,teamB,league,sportslogo,fromupdate) values(?,?,?,?,?,'i',?,?,?,?,?,?)", clsCommon.GetString("scheduletext"), clsCommon.GetString("scheduleFile"), clsCommon.ConvertdateTime_MMDDYYYY(scheduleTime2), clsCommon.GetString("tag_id"), clsCommon.GetString("location_id"), timeshare2.ToString(), teama, teamb, league, sportslogo, fromupdate);
                                        }
                                    
                                }
                                // Every row written for this option carries the same shareid, so
                                // the extra lets the receiver find all of them when the alarm
                                // fires.
                                myintent.PutExtra("shareid", timeshare2 + "");
                                PendingIntent pintent2 = PendingIntent.GetBroadcast(Activity, pendingId2, myintent, 0);
                                AlarmManager alarm2 = (AlarmManager)Activity.GetSystemService(Context.AlarmService);
                                // RtcWakeup triggers at the given wall-clock time and wakes the
                                // device if it is asleep.
                                alarm2.Set(AlarmType.RtcWakeup, timeshare2, pintent2);
                            }
                        }

                        // Same steps as the two-hour option, with a four-hour offset: for an event
                        // at 18:30 the trigger is 14:30, and in camera mode it is four hours after
                        // now.
                        if (four_hours.Checked)
                        {
                            long timeshare4 = 0;
                            using (var connection = new SQLiteConnection(clsCommon.DataBasePath))
                            {
                                DateTime scheduleTime4 = DateTime.Now;
                                if (Arguments.GetBoolean("captureFromCamera", false) == true)
                                {
                                    scheduleTime4 = DateTime.Now.AddHours(4);
                                    teama = "";
                                    teamb = "";
                                    league = "";
                                    sportslogo = "";
                                }
                                else
                                {
                                    scheduleTime4 = DateTime.ParseExact(clsCommon.SelectedDateTime, "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture).AddHours(-4);
                                }
                                TimeSpan t4 = scheduleTime4.ToUniversalTime() - new DateTime(1970, 1, 1);
                                timeshare4 = (long)t4.TotalMilliseconds;
                                int pendingId4 = (int)timeshare4;
                                if (clsCommon.GetFacebookPostCheck().Equals("1"))
                                {
                                    connection.Execute("insert into tblShare (ShareText,ShareImage,ShareTime,tags,place,type,shareid,fbtype,teamA,teamB,league,sportslogo,fromupdate) values(?,?,?,?,?,'f',?,?,?,?,?,?,?)", clsCommon.GetString("scheduletext"), clsCommon.GetString("scheduleFile"), clsCommon.ConvertdateTime_MMDDYYYY(scheduleTime4), clsCommon.GetString("tag_id"), clsCommon.GetString("location_id"), timeshare4.ToString(), clsCommon.GetString("page"), teama, teamb, league, sportslogo, fromupdate);
                                }
                                if (clsCommon.GetTwitterPostCheck().Equals("1"))
                                {
                                    connection.Execute("insert into tblShare (ShareText,ShareImage,ShareTime,tags,place,type,shareid,teamA,teamB,league,sportslogo,fromupdate) values(?,?,?,?,?,'t',?,?,?,?,?,?)", clsCommon.GetString("scheduletext"), clsCommon.GetString("scheduleFile"), clsCommon.ConvertdateTime_MMDDYYYY(scheduleTime4), clsCommon.GetString("tag_id"), clsCommon.GetString("location_id"), timeshare4.ToString(), teama, teamb, league, sportslogo, fromupdate);
                                }
                                if (clsCommon.GetInstaPostCheck().Equals("1"))
                                {
                                    if (string.IsNullOrEmpty(clsCommon.GetString("scheduleFile"))) { }
                                    else { 
                                    connection.Execute("insert into tblShare (ShareText,ShareImage,ShareTime,tags,place,type,shareid,teamA,teamB,league,sportslogo,fromupdate) values(?,?,?,?,?,'i',?,?,?,?,?,?)", clsCommon.GetString("scheduletext"), clsCommon.GetString("scheduleFile"), clsCommon.ConvertdateTime_MMDDYYYY(scheduleTime4), clsCommon.GetString("tag_id"), clsCommon.GetString("location_id"), timeshare4.ToString(), teama, teamb, league, sportslogo, fromupdate);
                                        }
                                    
                                }
                                myintent.PutExtra("shareid", timeshare4 + "");
                                PendingIntent pintent4 = PendingIntent.GetBroadcast(Activity, pendingId4, myintent, 0);
                                AlarmManager alarm4 = (AlarmManager)Activity.GetSystemService(Context.AlarmService);
                                alarm4.Set(AlarmType.RtcWakeup, timeshare4, pintent4);
                            }
                        }

                        // Same steps again with a six-hour offset: for an event at 18:30 the
                        // trigger is 12:30, and in camera mode it is six hours after now.
                        if (six_hours.Checked)
                        {
                            long timeshare6 = 0;
                            using (var connection = new SQLiteConnection(clsCommon.DataBasePath))
                            {
                                // The default value is always replaced by one of the two branches
                                // below.
                                DateTime scheduleTime6 = new DateTime();
                                if (Arguments.GetBoolean("captureFromCamera", false) == true)
                                {
                                    scheduleTime6 = DateTime.Now.AddHours(6);
                                    teama = "";
                                    teamb = "";
                                    league = "";
                                    sportslogo = "";
                                }
                                else
                                {
                                    scheduleTime6 = DateTime.ParseExact(clsCommon.SelectedDateTime, "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture).AddHours(-6);
                                }
                                TimeSpan t6 = scheduleTime6.ToUniversalTime() - new DateTime(1970, 1, 1);
                                timeshare6 = (long)t6.TotalMilliseconds;
                                int pendingId6 = (int)timeshare6;
                                if (clsCommon.GetFacebookPostCheck().Equals("1"))
                                {
                                    connection.Execute("insert into tblShare (ShareText,ShareImage,ShareTime,tags,place,type,shareid,fbtype,teamA,teamB,league,sportslogo,fromupdate) values(?,?,?,?,?,'f',?,?,?,?,?,?,?)", clsCommon.GetString("scheduletext"), clsCommon.GetString("scheduleFile"), clsCommon.ConvertdateTime_MMDDYYYY(scheduleTime6), clsCommon.GetString("tag_id"), clsCommon.GetString("location_id"), timeshare6.ToString(), clsCommon.GetString("page"), teama, teamb, league, sportslogo, fromupdate);
                                }
                                if (clsCommon.GetTwitterPostCheck().Equals("1"))
                                {
                                    connection.Execute("insert into tblShare (ShareText,ShareImage,ShareTime,tags,place,type,shareid,teamA,teamB,league,sportslogo,fromupdate) values(?,?,?,?,?,'t',?,?,?,?,?,?)", clsCommon.GetString("scheduletext"), clsCommon.GetString("scheduleFile"), clsCommon.ConvertdateTime_MMDDYYYY(scheduleTime6), clsCommon.GetString("tag_id"), clsCommon.GetString("location_id"), timeshare6.ToString(), teama, teamb, league, sportslogo, fromupdate);
                                }
                                if (clsCommon.GetInstaPostCheck().Equals("1"))
                                {
                                    if (string.IsNullOrEmpty(clsCommon.GetString("scheduleFile"))) { }
                                    else {
                                        connection.Execute("insert into tblShare (ShareText,ShareImage,ShareTime,tags,place,type,shareid,teamA,teamB,league,sportslogo,fromupdate) values(?,?,?,?,?,'i',?,?,?,?,?,?)", clsCommon.GetString("scheduletext"), clsCommon.GetString("scheduleFile"), clsCommon.ConvertdateTime_MMDDYYYY(scheduleTime6), clsCommon.GetString("tag_id"), clsCommon.GetString("location_id"), timeshare6.ToString(), teama, teamb, league, sportslogo, fromupdate);
                                    }
                                }
                                myintent.PutExtra("shareid", timeshare6 + "");
                                PendingIntent pintent6 = PendingIntent.GetBroadcast(Activity, pendingId6, myintent, 0);
                                AlarmManager alarm6 = (AlarmManager)Activity.GetSystemService(Context.AlarmService);
                                alarm6.Set(AlarmType.RtcWakeup, timeshare6, pintent6);

                            }
                        }
                        // Any caption other than "Schedule" means the time picker has been
                        // answered, so schedule_date holds the slash form.
                        if (tv_tick.Text.ToString() != "Schedule")
                        {
                            // The picked moment is read as local time before the same epoch
                            // conversion as the fixed offsets; for example "05/03/" followed by
                            // the year and " 09:05" parses to 9:05 local on that day.
                            DateTime UserTime1 = DateTime.ParseExact(schedule_date, "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                            TimeSpan t1 = UserTime1.ToUniversalTime() - new DateTime(1970, 1, 1);
                            long timeshare = (long)t1.TotalMilliseconds;
                            int pendingId1 = (int)timeshare;
                            // Here the mode flag only decides whether the team fields are blanked,
                            // because the time comes from the pickers in both modes.
                            if (Arguments.GetBoolean("captureFromCamera", false) == true)
                            {
                                teama = "";
                                teamb = "";
                                league = "";
                                sportslogo = "";
                            }
                            using (var connection = new SQLiteConnection(clsCommon.DataBasePath))
                            {
                                if(clsCommon.GetFacebookPostCheck().Equals("1"))
                                {
                                    connection.Execute("insert into tblShare (ShareText,ShareImage,ShareTime,tags,place,type,shareid,fbtype,teamA,teamB,league,sportslogo,fromupdate) values(?,?,?,?,?,'f',?,?,?,?,?,?,?)", clsCommon.GetString("scheduletext"), clsCommon.GetString("scheduleFile"), clsCommon.ConvertdateTime_MMDDYYYY(UserTime1), clsCommon.GetString("tag_id"), clsCommon.GetString("location_id"), timeshare.ToString(), clsCommon.GetString("page"), teama, teamb, league, sportslogo, fromupdate);
                                }
                                if (clsCommon.GetTwitterPostCheck().Equals("1"))
                                {
                                    connection.Execute("insert into tblShare (ShareText,ShareImage,ShareTime,tags,place,type,shareid,teamA,teamB,league,sportslogo,fromupdate) values(?,?,?,?,?,'t',?,?,?,?,?,?)", clsCommon.GetString("scheduletext"), clsCommon.GetString("scheduleFile"), clsCommon.ConvertdateTime_MMDDYYYY(UserTime1), clsCommon.GetString("tag_id"), clsCommon.GetString("location_id"), timeshare.ToString(), teama, teamb, league, sportslogo, fromupdate);
                                }
                                if (clsCommon.GetInstaPostCheck().Equals("1"))
                                {
                                    if (string.IsNullOrEmpty(clsCommon.GetString("scheduleFile"))) { }
                                    else { 
                                    connection.Execute("insert into tblShare (ShareText,ShareImage,ShareTime,tags,place,type,shareid,teamA,teamB,league,sportslogo,fromupdate) values(?,?,?,?,?,'i',?,?,?,?,?,?)", clsCommon.GetString("scheduletext"), clsCommon.GetString("scheduleFile"), clsCommon.ConvertdateTime_MMDDYYYY(UserTime1), clsCommon.GetString("tag_id"), clsCommon.GetString("location_id"), timeshare.ToString(), teama, teamb, league, sportslogo, fromupdate);
                                        }
                                    
                                }
                                myintent.PutExtra("shareid", timeshare + "");
                                PendingIntent pintent1 = PendingIntent.GetBroadcast(Activity, pendingId1, myintent, 0);
                                AlarmManager alarm1 = (AlarmManager)Activity.GetSystemService(Context.AlarmService);
                                alarm1.Set(AlarmType.RtcWakeup, timeshare, pintent1);
                            }

                        }
                        // Share now uses the current moment as its trigger; AlarmManager delivers
                        // an alarm whose time is not in the future right away.
                        if (enable_share_now.Checked)
                        {
                            if (Arguments.GetBoolean("captureFromCamera", false) == true)
                            {
                                teama = "";
                                teamb = "";
                                league = "";
                                sportslogo = "";
                            }
                            using (var connection = new SQLiteConnection(clsCommon.DataBasePath))
                            {
                                // The shareid is derived from the current clock, so pressing
                                // Finish again later produces a different shareid and a separate
                                // set of rows.
                                DateTime scheduleTimeNow = DateTime.Now;
                                TimeSpan tNow = scheduleTimeNow.ToUniversalTime() - new DateTime(1970, 1, 1);
                                long  timeshareNow = (long)tNow.TotalMilliseconds;
                                int pendingIdNow = (int)timeshareNow;
                                if (clsCommon.GetFacebookPostCheck().Equals("1"))
                                {
                                    connection.Execute("insert into tblShare (ShareText,ShareImage,ShareTime,tags,place,type,shareid,fbtype,teamA,teamB,league,sportslogo,fromupdate) values(?,?,?,?,?,'f',?,?,?,?,?,?,?)", clsCommon.GetString("scheduletext"), clsCommon.GetString("scheduleFile"), clsCommon.ConvertdateTime_MMDDYYYY(scheduleTimeNow), clsCommon.GetString("tag_id"), clsCommon.GetString("location_id"), timeshareNow.ToString(), clsCommon.GetString("page"), teama, teamb, league, sportslogo, fromupdate);
                                }
                                if (clsCommon.GetTwitterPostCheck().Equals("1"))
                                {
                                    connection.Execute("insert into tblShare (ShareText,ShareImage,ShareTime,tags,place,type,shareid,teamA,teamB,league,sportslogo,fromupdate) values(?,?,?,?,?,'t',?,?,?,?,?,?)", clsCommon.GetString("scheduletext"), clsCommon.GetString("scheduleFile"), clsCommon.ConvertdateTime_MMDDYYYY(scheduleTimeNow), clsCommon.GetString("tag_id"), clsCommon.GetString("location_id"), timeshareNow.ToString(), teama, teamb, league, sportslogo, fromupdate);
                                }
                                if (clsCommon.GetInstaPostCheck().Equals("1"))
                                {
                                    if (string.IsNullOrEmpty(clsCommon.GetString("scheduleFile"))) { }
                                    else { 
                                    connection.Execute("insert into tblShare (ShareText,ShareImage,ShareTime,tags,place,type,shareid,teamA,teamB,league,sportslogo,fromupdate) values(?,?,?,?,?,'i',?,?,?,?,?,?)", clsCommon.GetString("scheduletext"), clsCommon.GetString("scheduleFile"), clsCommon.ConvertdateTime_MMDDYYYY(scheduleTimeNow), clsCommon.GetString("tag_id"), clsCommon.GetString("location_id"), timeshareNow.ToString(), teama, teamb, league, sportslogo, fromupdate);
                                        }
                                    
                                }
                                myintent.PutExtra("shareid", timeshareNow + "");
                                PendingIntent pintentNow = PendingIntent.GetBroadcast(Activity, pendingIdNow, myintent, 0);
                                AlarmManager alarmNow = (AlarmManager)Activity.GetSystemService(Context.AlarmService);
                                alarmNow.Set(AlarmType.RtcWakeup, timeshareNow, pintentNow);
                            }
                        }
                    });
                    thread.Start();
                    // This repeats the five checks the thread uses; when at least one holds, the
                    // app reports success and moves on, and otherwise only a prompt is shown.
                    if (enable_share_now.Checked || six_hours.Checked || four_hours.Checked || two_hours.Checked || tv_tick.Text.ToString() != "Schedule")
                    {
                        Toast.MakeText(Activity, clsMessage.Schedule_Success, ToastLength.Long).Show();
                        // The home screen replaces content_frame and is added to the back stack,
                        // so pressing back returns to this screen.
                        AndroidX.Fragment.App.FragmentTransaction transaction = this.FragmentManager.BeginTransaction();
                        transaction.Replace(Resource.Id.content_frame, new HomeFragment());
                        transaction.AddToBackStack(null);
                        transaction.Commit();
                    }
                    else
                        Toast.MakeText(Activity, "Please choose at least one option" , ToastLength.Long).Show();
                }
                catch (Exception ex) { Toast.MakeText(Activity, ex.Message, ToastLength.Long).Show(); }
            };

            // The visit is logged under the key "ScheduleTemplete" with the current Context before
            // the view is returned.
            Helper.clsLog log = new Helper.clsLog();
            log.callLogAsync("ScheduleTemplete", Context);
            log = null;
            // Return the view
            return view;
        }
    }
}
