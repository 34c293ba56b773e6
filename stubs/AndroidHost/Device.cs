// Stands in for the phone the app runs on, for the host and the tests: starts the app once on its own main thread, prints each page shown, reads and touches the screen.
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android;
using SmartTracker.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SmartTracker.Host
{
    public static class Device
    {
        static readonly object gate = new object();
        static readonly List<string> history = new List<string>();
        static Page[] shown = new Page[0];
        static AlertArguments[] alerts = new AlertArguments[0];
        static volatile string[] showing = new string[0];
        static Thread mainThread;
        static bool wasInFront = true;

        /// <summary>Where "page: NAME" goes as each page is shown.</summary>
        public static TextWriter Output { get; set; } = Console.Out;

        public static Android.App.Activity Activity { get; private set; }

        /// <summary>Whether the app's activity is in front, not paused.</summary>
        public static bool InFront => Activity != null && AndroidDevice.InFront(Activity);

        /// <summary>Every page shown since the start, in order.</summary>
        public static IReadOnlyList<string> PagesShown
        {
            get { lock (history) return history.ToArray(); }
        }

        /// <summary>The pages on the screen now, outermost first.</summary>
        public static IReadOnlyList<string> Showing => showing;

        /// <summary>
        /// As the phone does on a launcher tap: creates TrackerApp, launches MainActivity, then runs the
        /// main thread's queue for good. The app starts once per process; later calls return at once.
        /// </summary>
        public static void Start()
        {
            lock (gate)
            {
                if (mainThread != null)
                    return;
                Exception failure = null;
                var started = new ManualResetEventSlim();
                mainThread = new Thread(() =>
                {
                    try
                    {
                        new TrackerApp().OnCreate();
                        Activity = AndroidDevice.Launch<MainActivity>();
                    }
                    catch (Exception e)
                    {
                        failure = e;
                    }
                    started.Set();
                    while (failure == null)
                    {
                        AndroidDevice.RunMainThreadQueue(50);
                        Report();
                    }
                }) { IsBackground = true, Name = "main" };
                mainThread.Start();
                started.Wait();
                if (failure != null)
                    throw new InvalidOperationException("The app did not start.", failure);
            }
        }

        /// <summary>Waits until the page is on the screen; false when the time runs out.</summary>
        public static bool WaitFor(string page, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (!showing.Contains(page))
            {
                if (DateTime.UtcNow > end)
                    return false;
                Thread.Sleep(100);
            }
            return true;
        }

        /// <summary>The pages shown and, under each, its named elements with their text and its list rows.</summary>
        public static string Screen() => OnMain(() =>
        {
            var text = new StringBuilder();
            foreach (var page in shown)
            {
                text.AppendLine("page: " + page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : " \"" + page.Title + "\""));
                foreach (var (name, element) in Named(page))
                {
                    text.AppendLine($"  {name}: {Text(element)}");
                    if (element is ListView list)
                    {
                        var row = 0;
                        foreach (var cell in ((ITemplatedItemsView<Cell>)list).TemplatedItems)
                            text.AppendLine($"  {name} {row++}: {Text(cell)}");
                    }
                }
            }
            foreach (var alert in AndroidDevice.Alerts)
                text.AppendLine(Describe(alert));
            return text.ToString();
        });

        /// <summary>A touch on the named element (a list's row when given) or tab title; gives what went wrong, or null.</summary>
        public static string Tap(string name, int? row = null) => OnMain(() =>
        {
            var alert = AndroidDevice.Alerts.LastOrDefault();
            if (alert != null)
            {
                if (name != alert.Accept && name != alert.Cancel)
                    return $"the dialog has no {name} button";
                AndroidDevice.AnswerAlert(name == alert.Accept);
                return null;
            }
            var element = Find(name);
            switch (element)
            {
                case null:
                    // A tab's title in a tabbed page's bar.
                    var tab = shown.OfType<TabbedPage>().SelectMany(t => t.Children.Select(c => (Bar: t, Page: c))).FirstOrDefault(x => x.Page.Title == name);
                    if (tab.Bar == null)
                        return $"no {name} on the screen";
                    tab.Bar.CurrentPage = tab.Page;
                    return null;
                case ListView list when row != null:
                    list.NotifyRowTapped(row.Value, null);
                    return null;
                case MenuItem item:
                    ((IMenuItemController)item).Activate();
                    return null;
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    return null;
                case Picker picker when row != null:
                    picker.SelectedIndex = row.Value;
                    return null;
            }
            if (Descendants(element).OfType<Switch>().FirstOrDefault() is Switch inner)
            {
                inner.IsToggled = !inner.IsToggled;
                return null;
            }
            var button = element as Button;
            if (button == null && Nearest<TapGestureRecognizer>(element, g => true) is (View view, TapGestureRecognizer tap))
            {
                typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(tap, new object[] { view });
                return null;
            }
            button = button ?? Descendants(element).OfType<Button>().FirstOrDefault();
            if (button == null || !button.IsEnabled)
                return button == null ? $"{name} does not take a touch" : $"{name} is disabled";
            ((IButtonController)button).SendClicked();
            return null;
        });

        /// <summary>Types into the named text field, replacing its text; gives what went wrong, or null.</summary>
        public static string Type(string name, string text) => OnMain(() =>
        {
            if (!(Find(name) is InputView input))
                return $"no text field {name} on the screen";
            input.Text = text;
            return null;
        });

        public static string Back() => OnMain(() =>
        {
            if (AndroidDevice.Alerts.Count > 0)
                AndroidDevice.AnswerAlert(false);
            else
                AndroidDevice.Back(Activity);
            return (string)null;
        });

        /// <summary>The launcher icon: the activity, moved to the background by back or the home button, comes back in front.</summary>
        public static string Open() => OnMain(() =>
        {
            AndroidDevice.Foreground(Activity);
            return (string)null;
        });

        /// <summary>The app closed as the process ends: its activity is paused and stopped first.</summary>
        public static void Close() => OnMain(() =>
        {
            AndroidDevice.Background(Activity);
            return 0;
        });

        /// <summary>A swipe on the named element, taken by it or the nearest element holding it with a swipe that way; gives what went wrong, or null.</summary>
        public static string Swipe(string name, SwipeDirection direction) => OnMain(() =>
        {
            var element = Find(name);
            if (element == null)
                return $"no {name} on the screen";
            if (!(Nearest<SwipeGestureRecognizer>(element, s => s.Direction.HasFlag(direction)) is (View view, SwipeGestureRecognizer swipe)))
                return $"{name} does not take a swipe";
            swipe.SendSwiped(view, direction);
            return null;
        });

        /// <summary>The element, or the nearest one holding it, with a gesture of the kind that takes the touch; its view and gesture, or null.</summary>
        static (View View, T Gesture)? Nearest<T>(Element element, Func<T, bool> takes) where T : GestureRecognizer
        {
            for (var e = element; e != null; e = e.Parent)
                if ((e as View)?.GestureRecognizers.OfType<T>().FirstOrDefault(takes) is T gesture)
                    return ((View)e, gesture);
            return null;
        }

        public static T OnMain<T>(Func<T> func) => Xamarin.Forms.Device.InvokeOnMainThreadAsync(func).GetAwaiter().GetResult();

        /// <summary>Prints the pages that have come on the screen since the last turn of the queue.</summary>
        static void Report()
        {
            var now = AndroidDevice.ShownPages.Where(p => !(p is NavigationPage)).ToArray();
            foreach (var page in now.Except(shown))
            {
                lock (history)
                    history.Add(page.GetType().Name);
                Output.WriteLine("page: " + page.GetType().Name);
            }
            shown = now;
            showing = now.Select(p => p.GetType().Name).ToArray();
            if (InFront != wasInFront)
            {
                wasInFront = InFront;
                Output.WriteLine(wasInFront ? "app: in front" : "app: in the background");
            }
            foreach (var alert in AndroidDevice.Alerts.Except(alerts))
                Output.WriteLine(Describe(alert));
            alerts = AndroidDevice.Alerts.ToArray();
        }

        static string Describe(AlertArguments alert) =>
            $"dialog: {alert.Title}: {alert.Message} [{string.Join("] [", new[] { alert.Accept, alert.Cancel }.Where(b => b != null))}]";

        static Element Find(string name) => shown.Reverse().SelectMany(Named).FirstOrDefault(n => n.Name == name).Element;

        /// <summary>The visible elements with an x:Name (or an AutomationId) in the page, not in the pages it holds.</summary>
        static List<(string Name, Element Element)> Named(Page page)
        {
            var names = new Dictionary<object, string>();
            var found = new List<(string, Element)>();
            void Walk(Element element)
            {
                foreach (var field in element.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                    if (field.IsDefined(typeof(GeneratedCodeAttribute)) && field.GetValue(element) is Element named)
                        names[named] = field.Name;
                var name = names.TryGetValue(element, out var n) ? n : element.AutomationId;
                if (!string.IsNullOrEmpty(name) && element != page)
                    found.Add((name, element));
                if (!(element is ListView))
                    foreach (var child in Visible(element))
                        Walk(child);
            }
            Walk(page);
            found.AddRange(page.ToolbarItems.Select(t => (names.TryGetValue(t, out var n) ? n : t.AutomationId ?? t.Text, (Element)t)));
            return found;
        }

        static IEnumerable<Element> Visible(Element element) =>
            ((IElementController)element).LogicalChildren.Where(c => !(c is Page) && (c as VisualElement)?.IsVisible != false);

        static IEnumerable<Element> Descendants(Element element) => Visible(element).SelectMany(c => new[] { c }.Concat(Descendants(c)));

        static string Text(Element element)
        {
            switch (element)
            {
                case Label label:
                    return label.FormattedText?.ToString() ?? label.Text;
                case Button button:
                    return button.Text;
                case Entry entry when string.IsNullOrEmpty(entry.Text):
                    return $"[{entry.Placeholder}]";
                case Entry entry when entry.IsPassword:
                    return new string('*', entry.Text.Length);
                case InputView input:
                    return input.Text;
                case Switch toggle:
                    return toggle.IsToggled ? "on" : "off";
                case Image image:
                    return (image.Source as FileImageSource)?.File ?? (image.Source as UriImageSource)?.Uri?.ToString();
                case Picker picker:
                    return picker.SelectedItem?.ToString();
                case MenuItem item:
                    return item.Text;
                case TextCell cell:
                    return cell.Text + (string.IsNullOrEmpty(cell.Detail) ? "" : " | " + cell.Detail);
                case ViewCell cell:
                    return cell.View == null ? "" : Text(cell.View);
                case ListView _:
                    return "";
            }
            return string.Join(" | ", Visible(element).Select(Text).Where(t => !string.IsNullOrEmpty(t)));
        }
    }
}
