using Android.App;

namespace Priterex.Models
{
    /// <summary>
    /// A screen that NewPlayer plays a program on: the player tells it each change through these
    /// members.
    /// </summary>
    public abstract class NewPlayerController : Activity
    {
        public abstract void OnPlaybackFinished();
        public abstract void setFloor(string floor);
        public abstract void SetMensaje(string msj);
        public abstract void setTime(string time);
        public abstract void ShowError(string message);
        public abstract void handlePause(bool isPause);
    }
}
