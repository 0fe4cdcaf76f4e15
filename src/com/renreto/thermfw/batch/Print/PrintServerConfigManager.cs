using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Xml;

namespace com.renreto.thermfw.batch.Print
{
    /// <summary>
    /// Loads the PrintServer's XML configuration. Until a load succeeds, the server configuration
    /// keeps its default port.
    /// </summary>
    internal sealed class PrintServerConfigManager
    {
        private readonly ServerConfiguration serverConfiguration = new ServerConfiguration();

        /// <summary>
        /// Path of the XML file; by default the file shipped in the program's own folder.
        /// </summary>
        public string Path { get; set; } =
            System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrintServerConfig.xml");

        /// <summary>
        /// Reads the file at Path. A missing or unreadable file throws.
        /// </summary>
        public void LoadPrintServerConfiguration()
        {
            XmlDocument document = new XmlDocument();
            document.Load(Path);
            serverConfiguration.Port = document.SelectSingleNode("/PrintServerConfig/Server/Port").InnerText;
        }

        public ServerConfiguration GetServerConfiguration()
        {
            return serverConfiguration;
        }

        public int GetPort()
        {
            return Conversions.ToInteger(serverConfiguration.Port);
        }
    }
}
