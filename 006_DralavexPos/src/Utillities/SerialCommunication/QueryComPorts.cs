using System.IO.Ports;

namespace Dralavex.Utillities.SerialCommunication
{
    /// <summary>
    /// Lists the serial ports of the machine: "COM1"… on Windows, device paths such as
    /// "/dev/ttyS0" on Linux.
    /// </summary>
    public static class QueryComPorts
    {
        public static string[] Get()
        {
            return SerialPort.GetPortNames();
        }
    }
}
