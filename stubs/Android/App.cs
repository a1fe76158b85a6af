// Stand-in for Android: the Android.App types that the app calls, done plainly. Nothing is drawn;
// the screen is the console (see Host).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Activity : Context
    {
        private View content;

        public Intent Intent { get; set; }
        /// <summary>
        /// Gives a new FragmentManager on each read, where Android returns the one manager that
        /// belongs to the activity.
        /// </summary>
        public FragmentManager FragmentManager => new FragmentManager(this);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        internal void Create() => OnCreate(null);

        public void SetContentView(int layoutResID) => content = Resources.Inflate(layoutResID);

        public View FindViewById(int id) => content?.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        /// <summary>
        /// As on Android, the new screen starts once the UI loop is free, in front of this one.
        /// </summary>
        public void StartActivity(Intent intent) => Host.Post(() => Host.Launch(intent));

        public void Finish() => Host.Finish(this);
    }

    public class FragmentManager
    {
        internal readonly Activity Activity;

        internal FragmentManager(Activity activity)
        {
            Activity = activity;
        }
    }

    public class DialogFragment
    {
        public Activity Activity { get; private set; }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog();

        /// <summary>
        /// Shows the dialog at once and ignores the tag, whereas Android commits a fragment
        /// transaction, so the dialog appears later and can be found again by that tag.
        /// </summary>
        public void Show(FragmentManager manager, string tag)
        {
            Activity = manager.Activity;
            OnCreateDialog(null).Show();
        }
    }

    public class Dialog
    {
        /// <summary>
        /// The dialogs open now, the newest last; the host answers them.
        /// </summary>
        internal static readonly List<Dialog> Showing = new List<Dialog>();

        private string title;
        protected string message;

        public void SetTitle(string title) => this.title = title;

        public void Show()
        {
            Showing.Add(this);
            Console.WriteLine($"dialog: {title}: {message}");
        }

        internal void Dismiss() => Showing.Remove(this);
    }

    public class AlertDialog : Dialog
    {
        private EventHandler<DialogClickEventArgs> positive;

        public void SetMessage(string message) => this.message = message;

        internal void PressPositive()
        {
            Dismiss();
            positive?.Invoke(this, new DialogClickEventArgs());
        }

        public class Builder
        {
            private readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context)
            {
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.positive = handler;
                return this;
            }

            /// <summary>
            /// Returns the same dialog on each call, where Android's Builder makes a new
            /// AlertDialog each time.
            /// </summary>
            public AlertDialog Create() => dialog;
        }
    }

    public class TimePickerDialog : Dialog
    {
        private readonly EventHandler<TimeSetEventArgs> callBack;

        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView)
        {
            this.callBack = callBack;
            SetTitle("TimePicker");
            message = $"{hourOfDay:00}:{minute:00}";
        }

        internal void Answer(int hourOfDay, int minute)
        {
            Dismiss();
            callBack(this, new TimeSetEventArgs { HourOfDay = hourOfDay, Minute = minute });
        }

        public class TimeSetEventArgs : EventArgs
        {
            public int HourOfDay { get; internal set; }
            public int Minute { get; internal set; }
        }
    }
}
