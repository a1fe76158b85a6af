// Stand-in for Android: the Android.Content, Android.Content.PM, Android.Content.Res and
// Android.Runtime types that the app calls. Resources are read from the app's Resources folder,
// copied beside the build output, by the names in the app's Resource class.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Content
{
    public abstract class Context
    {
        private static string packageName;
        private Resources resources;

        public Resources Resources => resources ??= new Resources(GetType().Assembly);

        /// <summary>
        /// The package that the app's manifest names.
        /// </summary>
        public string PackageName => packageName ??= (string)XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml")).Root.Attribute("package");
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000
    }

    public class Intent
    {
        private readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        internal readonly Type Component;

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        /// <summary>
        /// The stand-in keeps no task of its own to clear: each screen starts in front.
        /// </summary>
        public Intent SetFlags(ActivityFlags flags) => this;

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => extras.GetValueOrDefault(name);
    }

    public class DialogClickEventArgs : EventArgs
    {
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Landscape = 0
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        private static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        /// <summary>
        /// The app's Resource class, which ResourceDesignerAttribute names.
        /// </summary>
        private readonly Type designer;

        internal Resources(Assembly app)
        {
            designer = app.GetType(app.GetCustomAttribute<ResourceDesignerAttribute>().FullName);
        }

        /// <summary>
        /// Looks only in values/arrays.xml and throws InvalidOperationException when no array has
        /// that id's name, where Android searches every values file and throws
        /// Resources.NotFoundException.
        /// </summary>
        public string[] GetStringArray(int id) => Values("arrays").Elements("string-array")
            .Single(array => (string)array.Attribute("name") == Name("Array", id))
            .Elements("item").Select(item => item.Value).ToArray();

        /// <summary>
        /// The id of the resource of that type ("drawable", "id", …) and name; 0 when there is none.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage) =>
            (int?)designer.GetNestedType(char.ToUpper(defType[0]) + defType.Substring(1))?.GetField(name)?.GetValue(null) ?? 0;

        internal View Inflate(int layoutId) => Inflate(XDocument.Load(FilePath("layout", Name("Layout", layoutId) + ".xml")).Root);

        /// <summary>
        /// Null for an id that no drawable has. Its size is the PNG's, read from the IHDR chunk.
        /// </summary>
        internal Drawable GetDrawable(int id)
        {
            string name = Name("Drawable", id);
            // Android throws Resources.NotFoundException here instead of returning null.
            if (name == null)
                return null;
            byte[] png = File.ReadAllBytes(FilePath("drawable", name + ".png"));
            return new Drawable
            {
                Name = name,
                IntrinsicWidth = BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)),
                IntrinsicHeight = BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20))
            };
        }

        private View Inflate(XElement element)
        {
            // Only the id, text and src attributes are read, so android:visibility and the other
            // layout attributes are ignored and each view starts Visible; any other element, a
            // layout included, becomes a plain View.
            View view = element.Name.LocalName switch
            {
                "ImageView" => new ImageView(),
                "Spinner" => new Spinner(),
                "EditText" => new EditText(),
                "Button" => new Button(),
                "TextView" => new TextView(),
                _ => new View()
            };
            view.Resources = this;
            if (element.Attribute(android + "id") is XAttribute id)
            {
                view.IdName = id.Value.Substring(id.Value.IndexOf('/') + 1);
                view.Id = GetIdentifier(view.IdName, "id", null);
            }
            if (view is TextView textView && element.Attribute(android + "text") is XAttribute text)
                textView.Text = text.Value.StartsWith("@string/") ? StringNamed(text.Value.Substring(8)) : text.Value;
            if (view is ImageView imageView && element.Attribute(android + "src") is XAttribute src)
                imageView.SetImageResource(GetIdentifier(src.Value.Substring(src.Value.IndexOf('/') + 1), "drawable", null));
            foreach (XElement child in element.Elements())
                view.Children.Add(Inflate(child));
            return view;
        }

        private string StringNamed(string name) => Values("strings").Elements("string")
            .Single(text => (string)text.Attribute("name") == name).Value.Replace("\\n", "\n");

        private string Name(string type, int id) =>
            designer.GetNestedType(type).GetFields().FirstOrDefault(field => (int)field.GetValue(null) == id)?.Name;

        private static XElement Values(string file) => XDocument.Load(FilePath("values", file + ".xml")).Root;

        private static string FilePath(string folder, string file) => Path.Combine(AppContext.BaseDirectory, "Resources", folder, file);
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}
