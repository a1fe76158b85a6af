// Stand-in for Android: the Android.Views and Android.OS types that the app calls. A view is
// measured and drawn nowhere; each change that a person would see is one line on the console.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.Res;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    /// <summary>
    /// Any layout element: it holds the views declared inside it.
    /// </summary>
    public class View
    {
        internal readonly List<View> Children = new List<View>();
        internal int Id = -1;
        internal string IdName;
        internal Resources Resources;

        private ViewStates visibility;
        private float x;
        private float y;

        public event EventHandler Click;

        public int MeasuredWidth => 0;
        public int MeasuredHeight => 0;

        public ViewStates Visibility
        {
            get => visibility;
            set
            {
                if (visibility != value)
                    Print(visibility = value);
            }
        }

        public float GetX() => x;
        public float GetY() => y;
        public void SetX(float x) => this.x = x;
        public void SetY(float y) => this.y = y;

        /// <summary>
        /// Runs the action on the UI loop once it is free.
        /// </summary>
        public bool Post(Action action)
        {
            Host.Post(action);
            return true;
        }

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public View FindViewById(int id)
        {
            if (Id == id)
                return this;
            foreach (View child in Children)
            {
                View found = child.FindViewById(id);
                if (found != null)
                    return found;
            }
            return null;
        }

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        internal void Print(object value) => Console.WriteLine($"{IdName ?? GetType().Name}: {value}");
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}
