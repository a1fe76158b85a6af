using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Priterex.Droid
{
    /// <summary>
    /// Help screen opened from the simulator: its layout lists the words of the language.
    /// </summary>
    [Activity(Label = "Ayuda", ScreenOrientation = ScreenOrientation.Landscape)]
    public class HelpActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_help);
        }
    }
}
