using System;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Dralavex.Utillities.SerialCommunication
{
    /// <summary>
    /// A serial port as a stream. Reads block until at least one byte has arrived. A device node
    /// that takes no serial-line settings (a pty, as Mono's SerialPort cannot open one) is read and
    /// written as a plain file.
    /// </summary>
    public class SerialStream : Stream
    {
        private const string DEVICE_PREFIX = @"\\.\";

        /// <summary>
        /// The values are those of System.IO.Ports.Handshake.
        /// </summary>
        public enum FlowControl
        {
            None = 0
        }

        /// <summary>
        /// The values are those of System.IO.Ports.Parity.
        /// </summary>
        public enum Parity
        {
            None = 0
        }

        /// <summary>
        /// The values are those of System.IO.Ports.StopBits.
        /// </summary>
        public enum StopBits
        {
            One = 1
        }

        private const int TCIFLUSH = 0;

        private SerialPort port;
        private Stream reader;
        private Stream writer;
        private volatile bool disposed;

        /// <summary>
        /// Opens the port; the name may carry the Win32 device prefix, as in "\\.\COM3". Throws when
        /// the port cannot be opened.
        /// </summary>
        public SerialStream(string portName)
        {
            if (portName.StartsWith(DEVICE_PREFIX))
            {
                portName = portName.Substring(DEVICE_PREFIX.Length);
            }
            try
            {
                port = new SerialPort(portName);
                port.Open();
                reader = writer = port.BaseStream;
            }
            catch (IOException)
            {
                // One stream per direction: the caller reads and writes from two threads.
                port = null;
                reader = new FileStream(portName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
                writer = new FileStream(portName, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            }
        }

        public void SetPortSettings(uint baudRate, FlowControl flowControl, Parity parity, int dataBits, StopBits stopBits)
        {
            if (port == null)
                return;
            port.BaudRate = (int)baudRate;
            port.Handshake = (Handshake)flowControl;
            port.Parity = (System.IO.Ports.Parity)parity;
            port.DataBits = dataBits;
            port.StopBits = (System.IO.Ports.StopBits)stopBits;
        }

        /// <summary>
        /// Starts filling the whole buffer in the background. The result's AsyncWaitHandle is
        /// signalled when the buffer is full, or when the read failed because the port was closed.
        /// </summary>
        public IAsyncResult BeginRead(byte[] buffer)
        {
            return Task.Factory.StartNew(() =>
            {
                int offset = 0;
                while (offset < buffer.Length)
                {
                    offset += Read(buffer, offset, buffer.Length - offset);
                }
            }, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Ends pending reads by closing the port.
        /// </summary>
        public void CancelAll()
        {
            Close();
        }

        public override bool CanRead
        {
            get { return reader.CanRead; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return writer.CanWrite; }
        }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Discards the input received so far, so the next read sees only fresh data.
        /// </summary>
        public override void Flush()
        {
            if (port != null)
                port.DiscardInBuffer();
            else
                tcflush((int)((FileStream)reader).SafeFileHandle.DangerousGetHandle(), TCIFLUSH);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (port == null)
            {
                // Closing a file does not end a read that waits on it: wait for input in short steps
                // until the stream is closed, so that a closed stream takes no more input. A wait
                // that a signal interrupts (-1) is waited again.
                PollFd input = new PollFd { Fd = (int)((FileStream)reader).SafeFileHandle.DangerousGetHandle(), Events = POLLIN };
                while (!disposed && poll(ref input, (UIntPtr)1, 100) <= 0)
                {
                }
            }
            return reader.Read(buffer, offset, count);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            writer.Write(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        [DllImport("libc")]
        private static extern int tcflush(int fd, int queueSelector);

        private const short POLLIN = 1;

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int Fd;
            public short Events;
            public short Revents;
        }

        [DllImport("libc")]
        private static extern int poll(ref PollFd fds, UIntPtr count, int timeout);

        /// <summary>
        /// May be called more than once (DetectPort closes and then disposes); only the first call
        /// closes the port.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                disposed = true;
                if (port != null)
                    port.Close();
                else
                {
                    reader.Dispose();
                    writer.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
