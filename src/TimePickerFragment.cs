using System;
using Android.App;
using Android.OS;
using AndroidX.Fragment.App;

namespace CALDAVIO
{
    /// <summary>
    /// The platform's 24-hour time picker as a dialog fragment, opened at the current time; the
    /// chosen time goes to the callback given to NewInstance.
    /// </summary>
    public class TimePickerFragment : AndroidX.Fragment.App.DialogFragment
    {
        public static readonly string TAG = "TimePickerFragment";
        Action<TimeSpan> timeSelectedHandler = delegate { };

        public static TimePickerFragment NewInstance(Action<TimeSpan> onTimeSelected)
        {
            return new TimePickerFragment { timeSelectedHandler = onTimeSelected };
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DateTime now = DateTime.Now;
            return new TimePickerDialog(Activity, (sender, e) => timeSelectedHandler(new TimeSpan(e.HourOfDay, e.Minute, 0)), now.Hour, now.Minute, true);
        }
    }
}
