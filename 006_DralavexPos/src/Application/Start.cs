using System;

namespace Dralavex.Pos.Application
{
    /// <summary>
    /// Start options, read while the application and the unit are set up.
    /// </summary>
    public static class Start
    {
        /// <summary>
        /// Loads the unit without connecting to it (standalone layers, no connection window).
        /// </summary>
        public static bool StandaloneMode { get; set; }

        /// <summary>
        /// Skips the check for the unit's minimum firmware version.
        /// </summary>
        public static bool IgnoreFirmwareVersion { get; set; }

        /// <summary>
        /// The program's entry point: "-standalone" runs without a unit, "-ignorefirmwareversion"
        /// skips the firmware check.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            StandaloneMode = Array.IndexOf(args, "-standalone") >= 0;
            IgnoreFirmwareVersion = Array.IndexOf(args, "-ignorefirmwareversion") >= 0;
            new Application(args);
        }
    }
}
