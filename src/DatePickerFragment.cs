using System;
using AndroidX.Fragment.App;

namespace CALDAVIO
{
    public class DatePickerFragment : DialogFragment
    {
        public static readonly string TAG = "DatePickerFragment";

        public static DatePickerFragment NewInstance(Action<DateTime> onDateSelected)
        {
            return null;
        }
    }
}
