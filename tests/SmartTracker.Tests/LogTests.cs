// Job: the log page and sending the log; rules: LogService's last line and its file.
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using Tracker.Common.Services.LogService;
using Xunit;
using Device = SmartTracker.Host.Device;
using static SmartTracker.Tests.TrackerTests;

namespace SmartTracker.Tests
{
    [Collection("App")]
    public class LogTests
    {
        static string Text(LogService log) => Encoding.UTF8.GetString(log.GetArrayBytesLog() ?? new byte[0]);

        [Fact]
        public void TheLogPageListsNewLinesAndSendsTheLogFileToTheGateway()
        {
            LogIn();
            Device.Tap("BtnNavigateToLog");
            Assert.True(Device.WaitFor("LogView", TimeSpan.FromSeconds(10)));
            var line = "Van parked at the depot " + Guid.NewGuid().ToString("N");
            App.LogService.Info(line);
            Assert.True(Eventually(() => Device.Screen().Contains(line)));
            var since = DateTime.UtcNow;

            Assert.Null(Device.Tap("BtnSendLog"));

            Assert.True(Eventually(() => Device.Screen().Contains("NotificationControl: Log file sent")));
            var file = (string)Frames("logFile", since).Single()["eventValue"];
            var uploaded = new HttpClient().GetStringAsync("http://test.devicehub.example/files/" + file).Result;
            Assert.Contains($"|INFO|AppLoger|{line}.", uploaded);
        }

        [Fact]
        public void ALoggedLineIsTheLastLineAndGoesToTheFile()
        {
            var log = new LogService();
            var line = "Tyre pressure checked " + Guid.NewGuid().ToString("N");

            log.Info(line);

            Assert.Equal(line, log.LastLogText);
            Assert.True(Eventually(() => Text(log).Contains($"|INFO|AppLoger|{line}.")));
        }

        [Fact]
        public void AfterARestartTheLogFileStartsAgainAtItsBeginning()
        {
            var log = new LogService();
            log.Info("before the restart");
            Assert.True(Eventually(() => Text(log).Contains("before the restart")));

            log.RestartLog();
            log.Error("after the restart");

            Assert.True(Eventually(() => Text(log).Contains("|ERROR|AppLoger|after the restart.")));
            var text = Text(log);
            Assert.DoesNotContain("before the restart", text);
            Assert.True(char.IsDigit(text[0]), "the file starts with a line, not with a gap");
        }
    }
}
