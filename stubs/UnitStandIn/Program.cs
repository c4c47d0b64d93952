// Stand-in for the treatment unit: console front end of UnitStandIn (port or "serial" on the command
// line, state changes and a lost link typed on stdin).
using System;

namespace Stubs
{
    public static class Program
    {
        private const string Usage =
            "commands: pedal NAME down|up (foot control, or RightJoystickForward/Right/Left/Back), " +
            "forward POSITION (0 = all back), instrument POSITION CODE, " +
            "firmware VERSION, serial NUMBER, silent, resume, quit";

        /// <summary>
        /// UnitStandIn.exe [port] - listens on 127.0.0.1; without a port a free one is taken and shown.
        /// UnitStandIn.exe serial - serves a new pty instead and shows its path (the serial port).
        /// </summary>
        public static int Main(string[] args)
        {
            bool serial = args.Length > 0 && args[0] == "serial";
            int port = args.Length > 0 && !serial ? int.Parse(args[0]) : 0;
            using (UnitStandIn unit = new UnitStandIn(port))
            {
                if (serial)
                {
                    Console.WriteLine("unit: serial port {0}", unit.StartSerial());
                }
                else
                {
                    unit.Start();
                    Console.WriteLine("unit: listening on 127.0.0.1:{0}", unit.Port);
                }
                Console.WriteLine(Usage);

                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 0)
                        continue;
                    try
                    {
                        switch (words[0].ToLowerInvariant())
                        {
                            case "pedal": unit.SetPedal(words[1], words[2] == "down"); break;
                            case "forward": unit.SetForward(int.Parse(words[1])); break;
                            case "instrument": unit.SetInstrument(int.Parse(words[1]), byte.Parse(words[2])); break;
                            case "firmware": unit.SetFirmwareVersion(int.Parse(words[1])); break;
                            case "serial": unit.SetSerialNumber(int.Parse(words[1])); break;
                            case "silent": unit.FallSilent(); break;
                            case "resume": unit.Resume(); break;
                            case "quit": return 0;
                            default: Console.WriteLine(Usage); break;
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("unit: " + e.Message);
                    }
                }
            }
            return 0;
        }
    }
}
