using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in's state is static: no two tests may drive it at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Trader.Tests
{
    static class TestSetup
    {
        /// <summary>
        /// Saves and prefs of a test run go to a fresh folder. Platform reads
        /// Application.persistentDataPath once, so this runs before any test.
        /// </summary>
        [ModuleInitializer]
        internal static void PointDataAtATempFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "trader-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("TRADER_DATA", dir);
        }
    }
}
