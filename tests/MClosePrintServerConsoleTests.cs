/*
 * Runs the close-server console and PrintServerConfigManager against loopback listeners on free
 * ports. Each console test opens listeners with Listen and writes a temporary XML config holding
 * one listener's port with WriteConfig. It then runs MClosePrintServerConsole.Main and reads the
 * lines that arrived through Receive. The configuration tests load the manager directly and check
 * the port it reports.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using com.renreto.thermfw.batch.Print;
using com.renreto.thermfw.batch.print.app;
using Xunit;

namespace ClosePrintServer.Tests
{
    public class MClosePrintServerConsoleTests
    {
        [Fact]
        public void MainSendsCloseServerToTheConfiguredPort()
        {
            TcpListener server = Listen();
            // Main runs synchronously, and the connection it makes waits in the listener's
            // backlog, so Receive can read it afterwards.
            MClosePrintServerConsole.Main(new[] { "-pathconfig:" + WriteConfig(PortOf(server)) });

            Assert.Equal(new[] { "CloseServer", "FINE-FILE" }, Receive(server));
        }

        [Fact]
        public void PortOptionOverridesTheConfiguredPortUnlessUnparsable()
        {
            TcpListener configured = Listen();
            TcpListener given = Listen();
            string config = WriteConfig(PortOf(configured));

            MClosePrintServerConsole.Main(new[] { "-pathconfig:" + config, "-port:" + PortOf(given) });
            Assert.Equal("CloseServer", Receive(given)[0]);
            // No pending connection on the configured listener shows the -port value took its
            // place.
            Assert.False(configured.Pending());

            // abc is not a number, so the configured port must receive the command instead.
            MClosePrintServerConsole.Main(new[] { "-pathconfig:" + config, "-port:abc" });
            Assert.Equal("CloseServer", Receive(configured)[0]);

            // The given port is used even when the configuration cannot be loaded.
            TcpListener withoutConfig = Listen();
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            MClosePrintServerConsole.Main(new[] { "-pathconfig:" + missing, "-port:" + PortOf(withoutConfig) });
            Assert.Equal("CloseServer", Receive(withoutConfig)[0]);
        }

        [Fact]
        public void ShippedConfigurationIsFoundFromAnyFolder()
        {
            string current = Environment.CurrentDirectory;
            // With the working folder moved, the load can only succeed because the default Path is
            // built from the program's base directory.
            Environment.CurrentDirectory = Path.GetTempPath();
            try
            {
                var manager = new PrintServerConfigManager();
                manager.LoadPrintServerConfiguration();
                Assert.Equal(9100, manager.GetPort());
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
        }

        [Fact]
        public void MissingConfigurationThrowsAndKeepsTheDefaultPort()
        {
            var manager = new PrintServerConfigManager();
            manager.Path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

            Assert.ThrowsAny<Exception>(() => manager.LoadPrintServerConfiguration());
            // Port is assigned only after the document loads, so a failed load leaves the default
            // 9100.
            Assert.Equal(9100, manager.GetPort());
        }

        private static TcpListener Listen()
        {
            // Port 0 lets the system pick a free port, which PortOf reads back.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            return listener;
        }

        private static int PortOf(TcpListener listener)
        {
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        private static string WriteConfig(int port)
        {
            string path = Path.GetTempFileName();
            // This minimal document matches the /PrintServerConfig/Server/Port path the manager
            // selects.
            File.WriteAllText(path, "<PrintServerConfig><Server><Port>" + port + "</Port></Server></PrintServerConfig>");
            return path;
        }

        private static string[] Receive(TcpListener listener)
        {
            // Main connects before it returns: no pending connection means the job broke.
            Assert.True(listener.Pending());
            using (TcpClient client = listener.AcceptTcpClient())
            using (var reader = new StreamReader(client.GetStream(), Encoding.GetEncoding("Windows-1252")))
            {
                // Stopping after the single accept frees the port, while the accepted client stays
                // readable.
                listener.Stop();
                // Both line endings are split on and empty entries dropped, so a close request
                // yields exactly CloseServer and FINE-FILE.
                return reader.ReadToEnd().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            }
        }
    }
}
