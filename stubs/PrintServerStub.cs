// Stand-in for the PrintServer, not the real one: it only lets ClosePrintServer be run here.
// It listens on 127.0.0.1 at the port given as its one argument, prints the lines of each
// request up to FINE-FILE, and exits when the command is CloseServer.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace PrintServerStub
{
    internal static class PrintServerStub
    {
        public static void Main(string[] args)
        {
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("PrintServer stand-in listening on 127.0.0.1:" + args[0]);
            while (true)
            {
                string command = null;
                using (TcpClient client = listener.AcceptTcpClient())
                using (var reader = new StreamReader(client.GetStream(), Encoding.GetEncoding("Windows-1252")))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        Console.WriteLine("Received: " + line);
                        if (line == "FINE-FILE")
                            break;
                        if (command == null)
                            command = line;
                    }
                }
                if (command == "CloseServer")
                {
                    Console.WriteLine("Closing.");
                    listener.Stop();
                    return;
                }
            }
        }
    }
}
