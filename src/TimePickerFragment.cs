using System;
using AndroidX.Fragment.App;

namespace CALDAVIO
{
    public class TimePickerFragment : DialogFragment
    {
        public static readonly string TAG = "TimePickerFragment";

        public static TimePickerFragment NewInstance(Action<TimeSpan> onTimeSelected)
        {
            return null;
        }
    }
}
