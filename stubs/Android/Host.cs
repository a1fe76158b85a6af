// Stand-in for Android: what Android itself does for the user, as calls that a host (the launcher
// in stubs/Launcher, a test) makes. It keeps the screens that are started, runs the UI loop that
// stands for Android's main thread, and delivers touches. The screen is the console.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// Each call runs on the caller's thread as the UI thread, then runs what is ready in the UI
    /// loop (posts and the continuations of an await begun there) before it returns.
    /// </summary>
    public static class Host
    {
        private class UiLoop : SynchronizationContext
        {
            internal readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();

            public override void Post(SendOrPostCallback d, object state) => Queue.Add(() => d(state));
        }

        private static readonly UiLoop loop = new UiLoop();
        private static readonly List<Activity> activities = new List<Activity>();

        /// <summary>
        /// The screens started and not finished, the one in front last.
        /// </summary>
        public static IReadOnlyList<Activity> Activities => activities;

        /// <summary>
        /// Starts the screen that the intent names, as a tap on its icon or "am start" does.
        /// </summary>
        public static Activity StartActivity(Intent intent) => Run(() => Launch(intent));

        /// <summary>
        /// Taps the view with that id on the screen in front; false when it has no such view or the
        /// view is not visible.
        /// </summary>
        public static bool Tap(string id) => Run(() =>
        {
            View view = Find(id);
            if (view == null || view.Visibility != ViewStates.Visible)
                return false;
            view.PerformClick();
            return true;
        });

        /// <summary>
        /// Picks the item at that position in the spinner with that id.
        /// </summary>
        public static bool Select(string id, int position) => Run(() =>
        {
            if (!(Find(id) is Spinner spinner) || position < 0 || position >= spinner.Adapter.Count)
                return false;
            spinner.SetSelection(position);
            return true;
        });

        /// <summary>
        /// Picks that time on the time picker that is open.
        /// </summary>
        public static bool AnswerTime(int hourOfDay, int minute) => Run(() =>
        {
            TimePickerDialog picker = Dialog.Showing.OfType<TimePickerDialog>().LastOrDefault();
            picker?.Answer(hourOfDay, minute);
            return picker != null;
        });

        /// <summary>
        /// Presses OK on the alert that is open.
        /// </summary>
        public static bool PressOk() => Run(() =>
        {
            AlertDialog alert = Dialog.Showing.OfType<AlertDialog>().LastOrDefault();
            alert?.PressPositive();
            return alert != null;
        });

        /// <summary>
        /// Runs the UI loop for that long.
        /// </summary>
        public static void Wait(TimeSpan time) => Run(() => true, time);

        internal static void Post(Action action) => loop.Queue.Add(action);

        internal static Activity Launch(Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            activities.Add(activity);
            Console.WriteLine("start: " + intent.Component.Name);
            activity.Create();
            return activity;
        }

        internal static void Finish(Activity activity)
        {
            if (activities.Remove(activity))
                Console.WriteLine("finish: " + activity.GetType().Name);
        }

        private static View Find(string id)
        {
            Activity front = activities.LastOrDefault();
            return front?.FindViewById(front.Resources.GetIdentifier(id, "id", front.PackageName));
        }

        private static T Run<T>(Func<T> action, TimeSpan time = default)
        {
            SynchronizationContext caller = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(loop);
            try
            {
                T result = action();
                DateTime end = DateTime.UtcNow + time;
                while (loop.Queue.TryTake(out Action next, (int)Math.Max(0, (end - DateTime.UtcNow).TotalMilliseconds)))
                    next();
                return result;
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(caller);
            }
        }
    }
}
