using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// A user's settings of the unit, stored with the user as bytes (Serialize/Deserialize).
    /// </summary>
    [Serializable]
    public class UserSettings : ICloneable
    {
        private ChairSettings chairSettings = new ChairSettings();

        public ChairSettings ChairSettings
        {
            get { return chairSettings; }
        }

        public OperationsLampIntensityLevels OperationsLampIntensityLevel { get; set; }

        /// <summary>A deep copy.</summary>
        public object Clone()
        {
            return Deserialize(Serialize());
        }

        public byte[] Serialize()
        {
            MemoryStream ms = new MemoryStream();
            new BinaryFormatter().Serialize(ms, this);
            return ms.ToArray();
        }

        /// <summary>
        /// Throws SerializationException for unreadable data and InvalidCastException for data
        /// holding another type.
        /// </summary>
        public static UserSettings Deserialize(byte[] data)
        {
            return (UserSettings)new BinaryFormatter().Deserialize(new MemoryStream(data));
        }
    }

    /// <summary>
    /// The stored chair stances: height, backrest angle and the features switched with each
    /// stance. A stance that was never stored is not initialized.
    /// </summary>
    [Serializable]
    public class ChairSettings
    {
        private const int POSITIONS = (int)ChairPosition.WorkStance + 1;

        private bool[] initialized = new bool[POSITIONS];
        private int[] heights = new int[POSITIONS];
        private int[] angles = new int[POSITIONS];
        private bool[] autoFlush = new bool[POSITIONS];
        private bool[] autoTurnOnLamp = new bool[POSITIONS];
        private bool[] emptyLumbar = new bool[POSITIONS];

        public bool IsInitialized(ChairPosition position)
        {
            return initialized[(int)position];
        }

        public int GetHeight(ChairPosition position)
        {
            return heights[(int)position];
        }

        public int GetAngle(ChairPosition position)
        {
            return angles[(int)position];
        }

        public bool GetAutoFlush(ChairPosition position)
        {
            return autoFlush[(int)position];
        }

        public bool GetAutoTurnOnLamp(ChairPosition position)
        {
            return autoTurnOnLamp[(int)position];
        }

        public bool GetEmptyLumbar(ChairPosition position)
        {
            return emptyLumbar[(int)position];
        }
    }
}
