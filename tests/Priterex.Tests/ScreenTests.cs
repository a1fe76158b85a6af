/*
 * Each test builds its own ScreenTests, so the constructor sends console output into a fresh
 * StringWriter and Dispose puts the real console back. Helpers start a screen with an Intent
 * carrying the program as the "code" extra, pick a floor and time, and filter the captured "id:
 * value" lines by view id. Since a run plays over time, WaitFor pumps the host's UI loop until an
 * expected line shows up before the test checks anything.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Priterex.Droid;
using Xunit;

namespace Priterex.Tests
{
    /// <summary>
    /// Plays the screens as a person would, through the Android stand-in's host calls, and reads
    /// what they show from the lines it prints. The host is one UI loop, so these run one by one.
    /// </summary>
    public class ScreenTests : IDisposable
    {
        private readonly TextWriter console = Console.Out;
        private readonly StringWriter output = new StringWriter();

        public ScreenTests()
        {
            Console.SetOut(output);
        }

        public void Dispose() => Console.SetOut(console);

        private static void Start(Type screen, string code = null)
        {
            Host.StartActivity(new Intent(null, screen).PutExtra("code", code));
        }

        /// <summary>
        /// Picks the start floor and time, then clears what was shown so far.
        /// </summary>
        private void Choose(int floor, int hour, int minute)
        {
            // The spinner is 0-based, so floor 2 is item 1. The tap opens the time picker that
            // AnswerTime then answers.
            Host.Select("spinner21", floor - 1);
            Host.Tap("editTextTime");
            Assert.True(Host.AnswerTime(hour, minute));
            // Clearing here keeps the setup's own lines out of what the test checks.
            output.GetStringBuilder().Clear();
        }

        private string[] Shown() => output.ToString().Split(Environment.NewLine);

        /// <summary>
        /// Counts exact matches of a whole line, which WaitFor uses to tell repeated lines apart.
        /// </summary>
        private int Shown(string line) => Shown().Count(shown => shown == line);

        private string[] Lines(params string[] ids) => Shown().Where(line => ids.Any(id => line.StartsWith(id + ": "))).ToArray();

        /// <summary>
        /// What the view with that id showed, in order, without the "id: " before it.
        /// </summary>
        private string[] Values(string id) => Lines(id).Select(line => line.Substring(id.Length + 2)).ToArray();

        /// <summary>
        /// Runs the UI loop until that line has been shown that many times, for 20 seconds at most.
        /// </summary>
        private void WaitFor(string line, int times = 1)
        {
            // There are at most 200 waits of 100 ms, and the assert fails if the count is short or
            // goes past the one asked for.
            for (int i = 0; i < 200 && Shown(line) < times; i++)
                Host.Wait(TimeSpan.FromMilliseconds(100));
            Assert.Equal(times, Shown(line));
        }

        [Fact]
        public void PlaysProgramStepByStepThenRestoresFloorAndTime()
        {
            Start(typeof(SimulatorActivity), "inicio sube 2 baja 1 fin");
            Choose(2, 8, 0);

            Host.Tap("playBtn");
            WaitFor("playBtn: playBtn");

            // Starting at floor 2 and 08:00, each floor moved costs one minute, and the closing
            // fin opens the doors at 08:04. The run then restores 08:00 and Piso 2.
            Assert.Equal(new[]
            {
                "playBtn: pauseBtn",
                "spinner21: Piso 3", "editTextTime: 08:01", "textMessage: Subiendo",
                "spinner21: Piso 4", "editTextTime: 08:02",
                "spinner21: Piso 3", "editTextTime: 08:03", "textMessage: Bajando",
                "editTextTime: 08:04", "textMessage: Puertas abiertas",
                "textMessage:  ", "playBtn: playBtn", "editTextTime: 08:00", "spinner21: Piso 2"
            }, Lines("playBtn", "spinner21", "editTextTime", "textMessage"));
        }

        [Fact]
        public void TakesBranchesByPersonsAndTime()
        {
            Start(typeof(SimulatorActivity),
                "inicio si personas > 0 sube 1 fin si otro baja 1 fin otro repetir 2 sube 1 fin repetir "
                + "mientras hora < 08:05 pausa 1 fin mientras fin");
            Choose(2, 8, 0);

            Host.Tap("playBtn");
            WaitFor("playBtn: playBtn");
            // The first run takes otro, so personas > 0 is false. It goes baja to 1, then repetir
            // twice up to 3, and mientras pauses until 08:05. The closing pause gives 08:06, and
            // then the start is restored.
            Assert.Equal(new[] { "Piso 1", "Piso 2", "Piso 3", "Piso 2" }, Values("spinner21"));
            Assert.Equal("08:01 08:02 08:03 08:04 08:05 08:06 08:00", string.Join(" ", Values("editTextTime")));

            // After tapping button1122, the same program takes the si branch, so the floors run 3,
            // 4 and 5.
            Host.Tap("button1122");
            output.GetStringBuilder().Clear();
            Host.Tap("playBtn");
            WaitFor("playBtn: playBtn");
            Assert.Equal(new[] { "Piso 3", "Piso 4", "Piso 5", "Piso 2" }, Values("spinner21"));
        }

        [Fact]
        public void RunPastTopFloorShowsRunError()
        {
            Start(typeof(SimulatorActivity), "inicio sube 1 fin");
            Choose(7, 8, 0);

            Host.Tap("playBtn");
            WaitFor("playBtn: playBtn");

            Assert.Equal(new[] { "dialog: Error de ejecución: El ascensor no puede subir más allá del piso 7" }, Lines("dialog"));
            // The error stops the run before any floor is shown, and PressOk closes the dialog.
            Assert.Empty(Lines("spinner21"));
            Assert.True(Host.PressOk());
        }

        [Fact]
        public void CompileErrorShowsDialogAndDoesNotPlay()
        {
            Start(typeof(SimulatorActivity), "inicio salta 1 fin");
            Choose(1, 8, 0);

            Host.Tap("playBtn");

            Assert.Equal(new[] { "dialog: Error de compilación: 2: Error palabra desconocida" }, Lines("dialog"));
            // A compile error shows a dialog and the run never starts, so the play button is never
            // relabeled.
            Assert.Empty(Lines("playBtn"));
            Assert.True(Host.PressOk());
        }

        [Fact]
        public void PlayPressedAgainStopsRun()
        {
            Start(typeof(SimulatorActivity), "inicio sube 3 fin");
            Choose(1, 8, 0);

            Host.Tap("playBtn");
            WaitFor("spinner21: Piso 2");
            Host.Tap("playBtn");
            // The two-second wait gives any step still queued a chance to appear, so the check
            // proves no further floor was shown.
            Host.Wait(TimeSpan.FromSeconds(2));

            Assert.Equal(new[] { "Piso 2", "Piso 1" }, Values("spinner21"));
            Assert.Equal(new[] { "playBtn: pauseBtn", "editTextTime: 08:01", "playBtn: playBtn", "editTextTime: 08:00" },
                Lines("playBtn", "editTextTime"));
        }

        [Fact]
        public void HelpButtonOpensHelpAndBackButtonFinishes()
        {
            Start(typeof(SimulatorActivity), "inicio fin");

            Host.Tap("helpButton");
            // The help screen is pushed on top of the simulator.
            Assert.IsType<HelpActivity>(Host.Activities[^1]);
            Assert.Contains("repetir N … fin repetir", output.ToString());

            // Finishing the help screen leaves the simulator in front again.
            Host.Activities[^1].Finish();
            Activity simulator = Host.Activities[^1];
            Host.Tap("chatButtonLeftSide");
            Assert.DoesNotContain(simulator, Host.Activities);
        }

        [Fact]
        public void PreviewButtonsMoveOneStepAndOneMinute()
        {
            Start(typeof(SimulatorPreviewActivity));
            Choose(3, 8, 0);

            string[] buttons = { "arribaBtn", "pausaBtn", "abajoBtn" };
            for (int pressed = 1; pressed <= buttons.Length; pressed++)
            {
                Host.Tap(buttons[pressed - 1]);
                // Each press ends with a blank message, so waiting for the n-th blank line means
                // the n-th press has finished.
                WaitFor("textMessage:  ", pressed);
            }

            // Every press moves the time one minute. pausaBtn opens the door image, and it closes
            // only when the next button is pressed.
            Assert.Equal(new[]
            {
                "editTextTime: 08:01", "spinner21: Piso 4", "textMessage: Subiendo", "textMessage:  ",
                "editTextTime: 08:02", "imageView1314: l_4_open", "textMessage: Puertas abiertas", "textMessage:  ",
                "imageView1314: l_4_closed", "editTextTime: 08:03", "spinner21: Piso 3", "textMessage: Bajando", "textMessage:  "
            }, Lines("editTextTime", "spinner21", "textMessage", "imageView1314"));
        }
    }
}
