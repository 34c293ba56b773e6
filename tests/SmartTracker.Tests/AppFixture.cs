// The app started once per test run for the job tests, as stubs/AndroidHost starts it, with its data in a fresh temp folder.
using System;
using System.IO;
using SmartTracker.Host;
using Xunit;

namespace SmartTracker.Tests
{
    public class AppFixture
    {
        public AppFixture()
        {
            var root = Path.Combine(Path.GetTempPath(), "smarttracker-tests-" + Guid.NewGuid().ToString("N"));
            foreach (var (variable, folder) in new[] { ("SMARTTRACKER_DATA", "data"), ("XDG_DATA_HOME", "share"), ("XDG_CONFIG_HOME", "config") })
            {
                Directory.CreateDirectory(Path.Combine(root, folder));
                Environment.SetEnvironmentVariable(variable, Path.Combine(root, folder));
            }
            Device.Start();
        }
    }

    /// <summary>Job tests join this collection: they share the one started app and run one after another.</summary>
    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
