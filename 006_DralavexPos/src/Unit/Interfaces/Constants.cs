using System;
using System.Collections.Generic;

namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// Program memory layout per instrument: user programs in slots 1..MAX_PROGRAMS, treatment step
    /// i in slot TREATMENT_START_INDEX + 1 + i. Slot numbers are sent as one byte.
    /// </summary>
    public static class Constants
    {
        public const int MAX_PROGRAMS = 10;
        public const int TREATMENT_MAX_STEPS = 10;
        public const int TREATMENT_START_INDEX = MAX_PROGRAMS;
        public const int MAX_PROGRAM_TREATMENT_STEPS = MAX_PROGRAMS + TREATMENT_MAX_STEPS;
    }

    /// <summary>
    /// Rounds a speed in rpm for display.
    /// </summary>
    public static class SpeedConstants
    {
        /// <summary>
        /// Keeps two significant digits, e.g. 1234 gives 1200 and 255 gives 260.
        /// </summary>
        public static int Speed(int speed)
        {
            int step = 1;
            while (Math.Abs(speed) / step >= 100)
            {
                step *= 10;
            }
            return (int)Math.Round((double)speed / step, MidpointRounding.AwayFromZero) * step;
        }
    }

    /// <summary>
    /// Torque levels (Ncm) shown in the instrument windows, and the unit's "not limited" value.
    /// </summary>
    public static class TorqueConstants
    {
        /// <summary>Torque level the unit reports when the torque is not limited.</summary>
        public const int MaxTorque = 65535;

        /// <summary>0.1 to 4.9 Ncm in steps of 0.1, then 5 to 80 Ncm in steps of 5.</summary>
        public static readonly double[] LEVELS = CreateLevels();

        private static double[] CreateLevels()
        {
            List<double> levels = new List<double>();
            for (int i = 1; i < 50; i++)
            {
                levels.Add(i / 10.0);
            }
            for (int i = 5; i <= 80; i += 5)
            {
                levels.Add(i);
            }
            return levels.ToArray();
        }

        /// <summary>
        /// Index of the level nearest to the torque; below or above the table gives the first or
        /// the last level.
        /// </summary>
        public static int LevelPointer(double torque)
        {
            int pointer = 0;
            for (int i = 1; i < LEVELS.Length; i++)
            {
                if (Math.Abs(LEVELS[i] - torque) < Math.Abs(LEVELS[pointer] - torque))
                {
                    pointer = i;
                }
            }
            return pointer;
        }
    }
}
