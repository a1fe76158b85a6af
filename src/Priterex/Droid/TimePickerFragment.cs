using System;
using Android.App;
using Android.OS;

namespace Priterex.Droid
{
    /// <summary>
    /// Time picker that opens at the time given and hands the picked time, on the same date, to
    /// the action given.
    /// </summary>
    public class TimePickerFragment : DialogFragment
    {
        public static readonly string TAG = "TimePickerFragment";

        Action<DateTime> timeSelectedHandler;
        DateTime time;

        public static TimePickerFragment NewInstance(Action<DateTime> onTimeSelected, DateTime time)
        {
            return new TimePickerFragment { timeSelectedHandler = onTimeSelected, time = time };
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return new TimePickerDialog(Activity, (sender, e) =>
                timeSelectedHandler(time.Date.AddHours(e.HourOfDay).AddMinutes(e.Minute)),
                time.Hour, time.Minute, true);
        }
    }
}
