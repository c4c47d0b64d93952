/*
 * Connects to the unit over TCP and moves raw bytes for the protocol layers through the
 * PhysicalConnection interface. Open makes the socket, connects it and keeps its stream, so Read
 * and Write need a successful Open first. Read loops until the whole request has arrived. Both
 * Read and Write turn an IOException, which includes a 500 ms timeout, into a false return.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Net;

namespace Dralavex.Pos.Xo4Unit.Layers
{
    public class EthernetConnection : PhysicalConnection
    {
        private IPAddress address;
        private int port;
        TcpClient client = null;
        Stream stream = null;

        public EthernetConnection(IPAddress address, int port)
        {
            this.address = address;
            this.port = port;
        }

        public override bool Open()
        {
            Console.WriteLine("Connecting to {0}:{1}", address.ToString(), port);

            // Binding to IPAddress.Any with port 0 lets the system pick the local address and a
            // free local port.
            client = new TcpClient(new IPEndPoint(IPAddress.Any, 0));
            try
            {
                client.Connect(new IPEndPoint(address, port));
                // With a receive timeout set, a blocked stream Read throws IOException after 500
                // ms, and Read below turns that into false.
                client.ReceiveTimeout = 500;
                client.SendTimeout = 500;
                stream = client.GetStream();
                return true;
            }
            catch (Exception)
            {
                Console.WriteLine("Error opening tcp/ip address");
                return false;
            }
        }

        public override void Close()
        {
            if (client != null)
                client.Close();
        }

        public override bool Read(byte[] buffer, int offset, int count)
        {
            try
            {
                while (count > 0)
                {
                    int read = stream.Read(buffer, offset, count);
                    // A read of zero bytes means the remote side closed the connection, so the
                    // requested count can no longer arrive.
                    if (read == 0)
                        return false;
                    offset += read;
                    count -= read;
                }
            }
            catch (IOException ex)
            {
                Console.WriteLine("IO exception: " + ex.Message);
                return false;
            }
            return true;
        }

        public override bool Write(byte[] buffer, int offset, int count)
        {
            try
            {
                stream.Write(buffer, offset, count);
                return true;
            }
            catch (IOException ex)
            {
                Console.WriteLine("IO exception: " + ex.Message);
                return false;
            }
        }

        public override string ToString()
        {
            return string.Format("ethernet ({0}:{1})", address, port);
        }
    }
}
