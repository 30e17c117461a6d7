/*
 * Prepares, once for each test collection that uses it, what the adapters read from their host
 * before any test runs: a dataset folder under the new BoardPath, a BigQuery base URL in
 * BIGQUERY_URL, and the Salesforce address copied from the config section into the adapter
 * assembly's Settings. The Python server script is found by walking up from the test output folder
 * to the first one holding stubs/server.py, and the constructor returns only once the port accepts
 * a connection. Dispose kills the server if it is still running and deletes the folder with its
 * contents. StandInCollection shares one fixture across every class marked with its collection
 * name, and xUnit runs those classes one after another.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using BoardSharedStructures;
using Xunit;

namespace BoardAdapters.Tests
{
    /// <summary>
    /// Plays the host's start: a temporary Board folder as BoardPath, and the stand-in services on 8790
    /// </summary>
    public class StandInFixture : IDisposable
    {
        public const string Url = "http://127.0.0.1:8790/";
        private readonly Process _server;

        public StandInFixture()
        {
            BoardPath = Path.Combine(Path.GetTempPath(), "board-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            ServerSettings.Default.BoardPath = BoardPath;
            Directory.CreateDirectory(ServerFolders.DatasetPath);
            Environment.SetEnvironmentVariable("BIGQUERY_URL", Url + "bigquery/v2/");
            // App.config holds the Salesforce address, but Mono reads settings from the entry assembly's
            // config, which a test domain lacks: set it from there.
            var settings = typeof(AdaptersFactoryForServer).Assembly.GetType("BoardAdapters.Properties.Settings");
            var salesforce = (ClientSettingsSection)ConfigurationManager.GetSection("applicationSettings/" + settings.FullName);
            ((ApplicationSettingsBase)settings.GetProperty("Default").GetValue(null))["BoardAdapters_sforce_SforceService"] = salesforce.Settings.Get("BoardAdapters_sforce_SforceService").Value.ValueXml.InnerText;

            var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(folder.FullName, "stubs", "server.py")))
                folder = folder.Parent;
            StubsPath = Path.Combine(folder.FullName, "stubs");
            _server = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(StubsPath, "server.py") + "\" 8790") { UseShellExecute = false });
            // Makes up to 101 attempts, 100 ms apart. The filter stops catching at tries == 100,
            // so that failure propagates and setup fails after about ten seconds instead of
            // waiting forever.
            for (var tries = 0; ; tries++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", 8790))
                        break;
                }
                catch (SocketException) when (tries < 100)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public string BoardPath { get; }

        public string StubsPath { get; }

        public void Dispose()
        {
            if (!_server.HasExited)
                _server.Kill();
            Directory.Delete(BoardPath, true);
        }
    }

    [CollectionDefinition("stand-in")]
    public class StandInCollection : ICollectionFixture<StandInFixture>
    {
    }
}
