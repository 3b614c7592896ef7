/*
 * Reports whether a local agent answers a one-line PING with PONG over TCP on Constants.AgentPort.
 */
using System.IO;
using System.Net.Sockets;

namespace FunctionCore
{
    public static class ServiceInterface
    {
        public static bool Ping()
        {
            try
            {
                using (TcpClient client = new TcpClient("localhost", Constants.AgentPort) { ReceiveTimeout = 5000 })
                using (StreamReader reader = new StreamReader(client.GetStream()))
                using (StreamWriter writer = new StreamWriter(client.GetStream()))
                {
                    writer.WriteLine("PING");
                    // StreamWriter buffers, so without Flush the request stays unsent while
                    // ReadLine waits out the 5000 ms timeout.
                    writer.Flush();
                    return reader.ReadLine() == "PONG";
                }
            }
            catch { return false; }
        }
    }
}
