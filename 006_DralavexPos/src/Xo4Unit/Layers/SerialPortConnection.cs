/*
 * Opens a serial port, or one found by DetectPort when the name is "AUTO", and moves raw bytes for
 * the protocol layers at 115200 baud, 8 data bits, no parity, one stop bit and no flow control.
 * Open has to succeed before Read or Write, since both use the stream it creates. Unlike the TCP
 * transport, stream exceptions in Read and Write are not caught here.
 */
using System;
using Dralavex.Utillities;
using Dralavex.Utillities.SerialCommunication;


namespace Dralavex.Pos.Xo4Unit.Layers
{
    public class SerialPortConnection : PhysicalConnection
    {
        private string port;
        private string actualPort;
        private SerialStream stream;

        const uint BAUDRATE = 115200;

        public SerialPortConnection(string port)
        {
            this.port = port;
        }

        public override bool Open()
        {
            if (port == "AUTO")
            {
                // The detected name is kept in actualPort; port stays "AUTO", and ToString shows
                // that.
                actualPort = DetectPort.Scan();
                if (actualPort == null)
                    return false;
            }
            else
            {
                actualPort = this.port;
            }

            // retryCount is tested before it is decremented, so opening is tried four times in
            // all, one right after the other, before Open returns false.
            for (int retryCount = 3; ; )
            {
                try
                {
                    // The \\.\ device prefix lets Windows open port names above COM9 as well.
                    stream = new SerialStream(@"\\.\" + actualPort);
                    break;
                }
                catch (Exception)
                {
                    if (retryCount-- == 0)
                        return false;

                }
            }

            stream.SetPortSettings(BAUDRATE, SerialStream.FlowControl.None, SerialStream.Parity.None, 8, SerialStream.StopBits.One);

            // Flushes the stream once the settings are applied, before Open reports success.
            stream.Flush();
            return true;
        }
        public override void Close()
        {
            if (stream != null)
            {
                if (stream != null)
                    stream.Close();
                stream.Dispose();
                // Nulling the stream makes a second Close do nothing.
                stream = null;
            }
        }
        public override bool Read(byte[] buffer, int offset, int count)
        {
            // Loops until count bytes arrive. A read that returns 0 means the port is gone, so the
            // request cannot be completed.
            while (count > 0)
            {
                int read = stream.Read(buffer, offset, count);
                if (read == 0)
                    return false;
                offset += read;
                count -= read;
            }
            return true;
        }
        public override bool Write(byte[] buffer, int offset, int count)
        {
            stream.Write(buffer, offset, count);
            // Always reports success; a failed write shows up only as an exception from the
            // stream.
            return true;
        }

        public override string ToString()
        {
            return string.Format("serial port ({0})", port);
        }

    }
}
