/*
 * Lets the rest of the program use the communication layer with no link. Connect builds a 200-byte
 * starting packet with five preset instrument values, points the standalone form's instrument
 * callbacks at the scan layer's handlers, and shows the form. The traffic counters always report
 * zero. The three queues are plain fields created with the object.
 */
namespace Dralavex.Pos.Xo4Unit.Layers
{
    public class StandaloneCommLayer : AbstractCommLayer
    {
        /// <summary>
        /// Backing field for Instance; it stays null until the getter first runs.
        /// </summary>
        private static StandaloneCommLayer instance;
        private short mode;

        public static StandaloneCommLayer Instance
        {
            get
            {
                // Created on first access.
                if (instance == null)
                    instance = new StandaloneCommLayer();
                return instance;
            }
        }

        /// <summary>
        /// Each of the five counters below returns 0 whatever has happened, so callers never see
        /// traffic or errors from this layer.
        /// </summary>
        public override ulong Corrections
        {
            get
            {
                return 0;
            }
        }
        public override ulong Errors
        {
            get
            {
                return 0;
            }
        }
        public override ulong PacketsKeepAlive
        {
            get
            {
                return 0;
            }
        }
        public override ulong PacketsSent
        {
            get
            {
                return 0;
            }
        }
        public override ulong PacketsReceived
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// The queue getters return fields set at construction, so each call hands back the same
        /// queue object for the life of the layer.
        /// </summary>
        public override SynchronizedQueue OutgoingCommandsQueue
        {
            get
            {
                return outgoingCommandsQueue;
            }
        }

        public override SynchronizedQueue OutgoingProgramQueue
        {
            get
            {
                return outgoingProgramQueue;
            }
        }

        public override EventQueue IncommingPacketsQueue
        {
            get
            {
                return incommingPacketsQueue;
            }
        }

        private EventQueue incommingPacketsQueue = new EventQueue();

        private SynchronizedQueue outgoingCommandsQueue = new SynchronizedQueue();

        private SynchronizedQueue outgoingProgramQueue = new SynchronizedQueue();

        public StandaloneCommLayer()
            : base()
        {
            
        }

        #region implemented abstract members of AbstractCommLayer
        /// <summary>
        /// Ignores settings and always reports success, replacing whatever packet the caller passed
        /// in.
        /// </summary>
        public override bool Connect(ConnectionSettings settings, ref Xo4UnitPacket initialPacket)
        {
            initialPacket = new Xo4UnitPacket(new byte[200]);
            // Only these five positions get values; every other byte of the new packet stays 0.
            initialPacket.Bytes[(int)UnitPacketPosition.INSTRUMENT_1] = 1;
            initialPacket.Bytes[(int)UnitPacketPosition.INSTRUMENT_2] = 10;
            initialPacket.Bytes[(int)UnitPacketPosition.INSTRUMENT_3] = 9;
            initialPacket.Bytes[(int)UnitPacketPosition.INSTRUMENT_4] = 4;
            initialPacket.Bytes[(int)UnitPacketPosition.INSTRUMENT_5] = 6;
            // Plain assignment replaces any delegate set earlier, and both are wired before Show
            // so form events reach the scan layer from the start.
            StandaloneForm.Instance.OnInstrumentForward = new StandaloneForm.StandaloneOnInstrumentForward(StandaloneScanLayer.Instance.StandaloneOnInstrumentForward);
            StandaloneForm.Instance.OnInstrumentChanged = new StandaloneForm.StandaloneOnInstrumentChanged(StandaloneScanLayer.Instance.StandaloneOnInstrumentChanged);
            StandaloneForm.Instance.Show();
            return true;
        }

        /// <summary>
        /// Does nothing; the form shown by Connect stays open.
        /// </summary>
        public override void Disconnect()
        {
        }
        #endregion

        /// <summary>
        /// Mode only stores the value; nothing in this class reads it.
        /// </summary>
        public override short Mode
        {
            get
            {
                return mode;
            }
            set
            {
                this.mode = value;
            }
        }
    }
}
