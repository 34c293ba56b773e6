// Stands in for the phone's launcher and touch screen: starts the app and reads screen, tap NAME [ROW], type NAME TEXT, swipe NAME left|right, back, open, location LAT LON [SPEED], activity NAME, battery LEVEL charging|discharging, push msg TEXT, push command N and quit on standard input.
using System;
using System.Globalization;
using System.Linq;
using Android;
using Plugin.Battery;
using Plugin.Battery.Abstractions;
using SmartTracker.Host;

Device.Start();
const string commands = "commands: screen | tap NAME [ROW] | type NAME TEXT | swipe NAME left|right | back | open | location LAT LON [SPEED] | activity NAME | battery LEVEL charging|discharging | push msg TEXT | push command N | quit";
Console.WriteLine(commands);
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    var result = words.Length == 0 ? null : words[0] switch
    {
        "screen" or "tap" or "type" or "swipe" or "back" when !Device.InFront => "app: in the background (open brings it back)",
        "screen" => Device.Screen(),
        "tap" when words.Length > 1 => Device.Tap(words[1], words.Length > 2 && int.TryParse(words[2], out var row) ? row : (int?)null),
        "type" when words.Length > 1 => Device.Type(words[1], words.Length > 2 ? words[2] : ""),
        "swipe" when words.Length > 2 && words[2] is "left" or "right" => Device.Swipe(words[1], words[2] == "left" ? Xamarin.Forms.SwipeDirection.Left : Xamarin.Forms.SwipeDirection.Right),
        "back" => Device.Back(),
        "open" => Device.Open(),
        "location" when words.Length > 2 => Location(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)),
        "activity" when words.Length > 1 => Activity(words[1]),
        "battery" when words.Length > 2 && int.TryParse(words[1], out var level) && words[2] is "charging" or "discharging" => Battery(level, words[2] == "charging"),
        "push" when words.Length > 2 && (words[1] == "msg" || words[1] == "command") => Push(words[1], words[2]),
        "quit" => "quit",
        _ => commands
    };
    if (result == "quit")
    {
        Device.Close();
        break;
    }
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

// The battery's level and whether the charger is plugged, as the device reports them to Plugin.Battery.
static string Battery(int level, bool charging) => Device.OnMain(() =>
{
    ((BatteryImplementation)CrossBattery.Current).Change(level, charging ? BatteryStatus.Charging : BatteryStatus.Discharging, charging ? PowerSource.Ac : PowerSource.Battery);
    return (string)null;
});

// A push notification from the messaging service, as GCM delivers it: the text of a message or the number of a command; gives the notifications shown.
static string Push(string kind, string value) => Device.OnMain(() =>
{
    AndroidDevice.SendBroadcast(new Android.Content.Intent(Gcm.Client.Constants.INTENT_FROM_GCM_MESSAGE)
        .PutExtra(kind == "msg" ? "msg" : SmartTracker.Common.DefaultInfo.PushCommandTypeParemeter, value));
    var shown = string.Join(Environment.NewLine, AndroidDevice.Notifications.Select(n => $"notification {n.Key}: {n.Value.Text}"));
    return shown.Length > 0 ? shown : null;
});
