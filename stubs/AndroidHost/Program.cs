// Stands in for the phone's launcher and touch screen: starts the app and reads screen, tap NAME [ROW], type NAME TEXT, back, location LAT LON [SPEED], activity NAME, push msg TEXT, push command N and quit on standard input.
using System;
using System.Globalization;
using System.Linq;
using Android;
using SmartTracker.Host;

Device.Start();
Console.WriteLine("commands: screen | tap NAME [ROW] | type NAME TEXT | back | location LAT LON [SPEED] | activity NAME | push msg TEXT | push command N | quit");
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    var result = words.Length == 0 ? null : words[0] switch
    {
        "screen" => Device.Screen(),
        "tap" when words.Length > 1 => Device.Tap(words[1], words.Length > 2 && int.TryParse(words[2], out var row) ? row : (int?)null),
        "type" when words.Length > 1 => Device.Type(words[1], words.Length > 2 ? words[2] : ""),
        "back" => Device.Back(),
        "location" when words.Length > 2 => Location(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)),
        "activity" when words.Length > 1 => Activity(words[1]),
        "push" when words.Length > 2 && (words[1] == "msg" || words[1] == "command") => Push(words[1], words[2]),
        "quit" => "quit",
        _ => "commands: screen | tap NAME [ROW] | type NAME TEXT | back | location LAT LON [SPEED] | activity NAME | push msg TEXT | push command N | quit"
    };
    if (result == "quit")
        break;
    if (result != null)
        Console.WriteLine(result.TrimEnd());
}

// The device's sensors: a fix (speed in m/s) and a detected activity, named as DetectedActivity names it.
static string Location(string[] words)
{
    double Number(int i) => i < words.Length ? double.Parse(words[i], CultureInfo.InvariantCulture) : 0;
    try
    {
        AndroidDevice.ReportLocation(Number(1), Number(2), (float)Number(3));
        return null;
    }
    catch (FormatException)
    {
        return "location LAT LON [SPEED]: numbers, with a point";
    }
}

static string Activity(string name)
{
    try
    {
        AndroidDevice.ReportActivity(name);
        return null;
    }
    catch (ArgumentException e)
    {
        return e.Message + " (InVehicle, OnBicycle, OnFoot, Still, Unknown, Tilting, Walking, Running)";
    }
}

// A push notification from the messaging service, as GCM delivers it: the text of a message or the number of a command; gives the notifications shown.
static string Push(string kind, string value) => Device.OnMain(() =>
{
    AndroidDevice.SendBroadcast(new Android.Content.Intent(Gcm.Client.Constants.INTENT_FROM_GCM_MESSAGE)
        .PutExtra(kind == "msg" ? "msg" : SmartTracker.Common.DefaultInfo.PushCommandTypeParemeter, value));
    var shown = string.Join(Environment.NewLine, AndroidDevice.Notifications.Select(n => $"notification {n.Key}: {n.Value.Text}"));
    return shown.Length > 0 ? shown : null;
});
