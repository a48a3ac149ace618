/*
 * Shows a list of upcoming matches using clsMyScheduleAdapter. The five entries are built in place
 * in OnCreateView, each with the same two teams and league but different day, month and time
 * strings. No data is loaded from elsewhere, and the list is rebuilt every time the view is
 * created.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using Android.Content;

namespace CALDAVIO
{
    public class ScheduleListFragment : AndroidX.Fragment.App.Fragment
    {
        ListView list_schedule;
        List<clsSchedule> lstclsSchedule;
        ImageView imgBack;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.schedule_more_layout, container, false);
            list_schedule = (ListView)view.FindViewById(Resource.Id.list_schedule);
            Typeface font = Typeface.CreateFromAsset(Activity.Assets, "BPreplay.otf");

            // A fresh list is made on each view creation, so returning to this screen does not add
            // duplicate rows.
            lstclsSchedule = new List<clsSchedule>();
            // The schedule variable is reassigned to a new clsSchedule before each block. Reusing
            // the same object would add five references to one entry, and every row would show the
            // last values set.
            clsSchedule schedule = new clsSchedule();
            schedule.team1_name = "Manchester UTD";
            schedule.team2_name = "Chelsea";
            // Day and month are kept as separate display strings such as "10" and "OCT" rather
            // than as a date value, and time is a 24-hour "HH:mm" string.
            schedule.game_date = "10";
            schedule.game_time = "10:00";
            schedule.game_month = "OCT";
            schedule.league_name = "Barclays premier league";
            schedule.league_image = "";
            lstclsSchedule.Add(schedule);

            schedule = new clsSchedule();
            schedule.team1_name = "Manchester UTD";
            schedule.team2_name = "Chelsea";
            schedule.game_date = "10";
            schedule.game_time = "21:30";
            schedule.game_month = "JAN";
            schedule.league_name = "Barclays premier league";
            schedule.league_image = "";
            lstclsSchedule.Add(schedule);

            schedule = new clsSchedule();
            schedule.team1_name = "Manchester UTD";
            schedule.team2_name = "Chelsea";
            schedule.game_date = "07";
            schedule.game_time = "14:50";
            schedule.game_month = "FEB";
            schedule.league_name = "Barclays premier league";
            schedule.league_image = "";
            lstclsSchedule.Add(schedule);

            schedule = new clsSchedule();
            schedule.team1_name = "Manchester UTD";
            schedule.team2_name = "Chelsea";
            schedule.game_date = "21";
            schedule.game_time = "08:30";
            schedule.game_month = "MAR";
            schedule.league_name = "Barclays premier league";
            schedule.league_image = "";
            lstclsSchedule.Add(schedule);

            schedule = new clsSchedule();
            schedule.team1_name = "Manchester UTD";
            schedule.team2_name = "Chelsea";
            schedule.game_date = "15";
            schedule.game_time = "21:00";
            schedule.game_month = "JUN";
            schedule.league_name = "Barclays premier league";
            schedule.league_image = "";
            lstclsSchedule.Add(schedule);

            // The adapter gets the fragment and the finished list, so every entry must be added
            // before this point.
            list_schedule.Adapter = new clsMyScheduleAdapter(this, lstclsSchedule);

            // Tapping a row does nothing, since the handler body is empty.
            list_schedule.ItemClick += (sender, e) =>
            {
            };
            return view;
        }
    }
}
