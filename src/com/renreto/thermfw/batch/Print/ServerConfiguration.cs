namespace com.renreto.thermfw.batch.Print
{
    /// <summary>
    /// Configurazione del PrintServer. The port is kept as text, as in the XML file.
    /// </summary>
    internal sealed class ServerConfiguration
    {
        public string Port { get; set; } = "9100";
    }
}
