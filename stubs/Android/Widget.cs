// Stand-in for Android: the Android.Widget, Android.Graphics and Android.Graphics.Drawables types
// that the app calls. Images are drawn nowhere: an ImageView shows its drawable's name on the
// console, and its matrix is the identity.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        private string text = "";

        public string Text
        {
            get => text;
            set
            {
                if (text != value)
                    Print(text = value);
            }
        }
    }

    public class EditText : TextView
    {
    }

    public class Button : TextView
    {
    }

    public class ImageView : View
    {
        public Drawable Drawable { get; private set; }

        public Matrix ImageMatrix => new Matrix();

        public void SetImageResource(int resId)
        {
            Drawable drawable = Resources.GetDrawable(resId);
            if (drawable?.Name != Drawable?.Name)
                Print(drawable?.Name);
            Drawable = drawable;
        }
    }

    public class AdapterView : View
    {
        public class ItemSelectedEventArgs : EventArgs
        {
        }
    }

    public class Spinner : AdapterView
    {
        public ArrayAdapter Adapter { get; set; }

        public int SelectedItemPosition { get; private set; }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        /// <summary>
        /// Raises ItemSelected when the position changes.
        /// </summary>
        public void SetSelection(int position)
        {
            if (position == SelectedItemPosition)
                return;
            SelectedItemPosition = position;
            Print(Adapter.GetItem(position));
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs());
        }
    }

    public class ArrayAdapter
    {
        private readonly string[] objects;

        public ArrayAdapter(Context context, int textViewResourceId, string[] objects)
        {
            this.objects = objects;
        }

        public int Count => objects.Length;

        public string GetItem(int position) => objects[position];

        /// <summary>
        /// Only says how the open list is drawn, and nothing is drawn here.
        /// </summary>
        public void SetDropDownViewResource(int resource)
        {
        }
    }
}

namespace Android.Graphics
{
    public class Matrix
    {
        public const int MscaleX = 0;
        public const int MscaleY = 4;

        /// <summary>
        /// The identity: nothing is scaled or moved.
        /// </summary>
        public void GetValues(float[] values)
        {
            Array.Clear(values);
            values[MscaleX] = values[MscaleY] = values[8] = 1;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
        internal string Name;

        public int IntrinsicWidth { get; internal set; }
        public int IntrinsicHeight { get; internal set; }
    }
}
