// Job: the app's start, from the host's launch to the first page a new user acts on.
using System;
using System.Linq;
using System.Threading;
using SmartTracker.Host;
using Xunit;

namespace SmartTracker.Tests
{
    [Collection("App")]
    public class StartTests
    {
        [Fact]
        public void NewUserSeesSplashThenLogin()
        {
            var end = DateTime.UtcNow.AddSeconds(60);
            while (!Device.PagesShown.Contains("LoginView") && DateTime.UtcNow < end)
            {
                // Offline, the splash warns of no connection first; the user closes the warning.
                TrackerTests.CloseDialog();
                Thread.Sleep(200);
            }

            Assert.Equal("ExtendedSplashView", Device.PagesShown.First());
            Assert.Contains("LoginView", Device.PagesShown);
        }
    }
}
