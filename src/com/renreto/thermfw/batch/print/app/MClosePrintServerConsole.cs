/*
 * Console program that asks a running print server to shut down. It reads optional -host:, -port:
 * and -pathconfig: arguments, loads the print server configuration, and lets an explicit port
 * replace the configured one. It then opens a TCP connection to the host and port and sends a
 * close command encoded as Windows-1252, printing each step to the console. Failures while loading
 * the configuration or sending the command are printed and the program goes on; the outer catch
 * reports anything else.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Text;
using System.Net.Sockets;
using System.IO;
using com.renreto.thermfw.batch.Print;

namespace com.renreto.thermfw.batch.print.app
{
    /**
     * Program per la chiusuar del PrintServer.
     * 
     * Parametri da riga di comando:
     *    Host
     *    Port
     *    pathconfig
     */
    internal sealed class MClosePrintServerConsole
    {

        [STAThread]
        public static void Main(string[] args)
        {
            TcpClient tcpClient;
            string host;
            NetworkStream networkStream;
            StreamWriter sw;
            int port;
            PrintServerConfigManager configManager;
            string pathConfig;

            tcpClient = null;
            sw = null;
            // A timestamp-only line marks the start of the run, and the matching timestamped
            // "End." closes it.
            print("", true);
            print("=== " + My.MyProject.Application.Info.AssemblyName + " ===", false);

            try
            {
                print("> Arguments/Setting...", false);
                configManager = new PrintServerConfigManager();

                host = "localhost";
                // -1 means "no port given", so the port from the configuration is used.
                port = -1;
                pathConfig = null;

                // Per ogni parametro passato come riga di comando ..
                
                for(int i=0;i<args.Length;i++)
                {
                    // Matching is by case-sensitive prefix, arguments without a known prefix are
                    // ignored, and a repeated option keeps its last value, e.g. "-host:a -host:b"
                    // gives "b".
                    if (args[i].StartsWith("-host:"))
                    {
                        try
                        {
                            host = args[i].Substring("-host:".Length);
                        }
                        catch (Exception)
                        {
                            host = "localhost";
                        }

                    }
                    else if (args[i].StartsWith("-port:"))
                    {
                        try
                        {
                            // Text that is not a number, such as "-port:abc", throws here, and the
                            // catch puts back the -1 marker.
                            port = Conversions.ToInteger(args[i].Substring("-port:".Length));
                        }
                        catch (Exception)
                        {
                            port = -1;
                        }
                     }
                    else if (args[i].StartsWith("-pathconfig:"))
                    {
                        try
                        {
                            pathConfig = args[i].Substring("-pathconfig:".Length);
                        }
                        catch (Exception)
                        {
                            pathConfig = null;
                        }


                    }
                }

                print("> Load PrintServer Configuration...", false);
                // Configurazione
                try
                {
                    // Without -pathconfig the manager keeps whatever Path it already had.
                    if (pathConfig != null)
                        configManager.Path = pathConfig;
                    configManager.LoadPrintServerConfiguration();


                }
                catch (Exception ex)
                {
                    // The run goes on with whatever the manager holds after a failed load, so the
                    // port read below may not come from the file.
                    print("Problem(s) in " + pathConfig + "\r\n" + ex.Message + "\r\n", false);
                }

                // Only an explicit, parsable port overrides the configuration, loaded or not. It
                // is stored as text.
                if (port != -1)
                    configManager.GetServerConfiguration().Port = port.ToString();

                print(" Host " + host, false);
                print(" Port " + configManager.GetPort(), false);
                print(" XML  [" + configManager.Path + "]", false);

                print("> Stop server ...", false);
                try
                {
                    // Connecting happens here, so a refused or unreachable server throws at once
                    // and lands in the catch below.
                    tcpClient = new TcpClient(host, configManager.GetPort());
                    networkStream = tcpClient.GetStream();
                    sw = new StreamWriter(networkStream, Encoding.GetEncoding("Windows-1252"));

                    // WriteLine adds a final line break, so the server receives the command line
                    // followed by a "FINE-FILE" terminator line.
                    sw.WriteLine("CloseServer" + "\r\n" + "FINE-FILE");

                    // Flush pushes the buffered text to the socket now, because the finally block
                    // closes the client before the writer.
                    sw.Flush();


                }
                catch (Exception ex)
                {
                    print(ex.Message + "\r\n" + ex.StackTrace, false);
                }
                finally
                {
                    if (tcpClient != null)
                    {
                        if (tcpClient.Connected)
                            tcpClient.Close();
                    }

                    if (sw != null)
                        sw.Close();

                    print("End." + "\r\n", true);
                }

    } catch (Exception ex) {
                print("ERROR/EXCEPTION: " + ex.Message + "\r\n" + ex.StackTrace + "\r\n", true);
            }
}
        
        /// <summary>
        /// With ts set, the message is prefixed by the current long date and long time in brackets;
        /// otherwise it is written as is.
        /// </summary>
        private static void print(string msg, bool ts)
        {
            string dateString;
            if (!ts)
            {
                dateString = "";
            }
            else
            {
                dateString = "[" + DateAndTime.Now.ToLongDateString() + " - " + DateAndTime.Now.ToLongTimeString() + "] ";
            }
            Console.WriteLine(dateString + msg);

        }

         }
}
