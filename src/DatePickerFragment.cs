using System;
using Android.App;
using Android.OS;
using AndroidX.Fragment.App;

namespace CALDAVIO
{
    /// <summary>
    /// The platform's date picker as a dialog fragment, opened on today; the chosen date goes to
    /// the callback given to NewInstance.
    /// </summary>
    public class DatePickerFragment : AndroidX.Fragment.App.DialogFragment
    {
        public static readonly string TAG = "DatePickerFragment";
        Action<DateTime> dateSelectedHandler = delegate { };

        public static DatePickerFragment NewInstance(Action<DateTime> onDateSelected)
        {
            return new DatePickerFragment { dateSelectedHandler = onDateSelected };
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DateTime now = DateTime.Now;
            // The platform picker counts months from 0.
            return new DatePickerDialog(Activity, (sender, e) => dateSelectedHandler(e.Date), now.Year, now.Month - 1, now.Day);
        }
    }
}
