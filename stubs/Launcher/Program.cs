// Stands in for Android's part of running the app: it starts a screen from an Intent, as
// "am start -n …/.SimulatorActivity --es code …" does, and delivers the touches read one a line
// from standard input, while the stand-in's UI loop runs the screen. The screen is the console.
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Priterex.Droid;

if (args.Length == 0 || typeof(SimulatorActivity).Assembly.GetType("Priterex.Droid." + args[0]) is not Type screen)
{
    Console.WriteLine("Uso: Launcher SimulatorActivity PROGRAMA | SimulatorPreviewActivity");
    return 1;
}

var intent = new Intent(null, screen);
if (args.Length > 1)
    intent.PutExtra("code", File.ReadAllText(args[1]));
Host.StartActivity(intent);

while (Host.Activities.Count > 0)
{
    Task<string> next = Task.Run(Console.ReadLine);
    while (!next.IsCompleted && Host.Activities.Count > 0)
        Host.Wait(TimeSpan.FromMilliseconds(50));
    if (Host.Activities.Count == 0 || next.Result == null)
        break;

    string[] words = next.Result.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    bool done = words switch
    {
        ["tap", var id] => Host.Tap(id),
        ["select", var id, var position] when int.TryParse(position, out int item) => Host.Select(id, item),
        ["time", var hora] when TimeSpan.TryParseExact(hora, @"hh\:mm", CultureInfo.InvariantCulture, out TimeSpan picked) => Host.AnswerTime(picked.Hours, picked.Minutes),
        ["ok"] => Host.PressOk(),
        ["back"] => Back(),
        ["wait", var seconds] when double.TryParse(seconds, NumberStyles.Float, CultureInfo.InvariantCulture, out double wait) => Wait(wait),
        [] => true,
        _ => false
    };
    if (!done)
        Console.WriteLine("no se puede: " + next.Result);
}
return 0;

// Android's back key: closes the screen in front.
static bool Back()
{
    Host.Activities[^1].Finish();
    return true;
}

static bool Wait(double seconds)
{
    Host.Wait(TimeSpan.FromSeconds(seconds));
    return true;
}
