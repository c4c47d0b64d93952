using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit.Layers
{
    /// <summary>
    /// Chair motion is always false and chair positions are always 0. Instrument events arrive only
    /// through the two internal methods below.
    /// </summary>
    public class StandaloneScanLayer : AbstractScanLayer
    {
        private static StandaloneScanLayer instance;
        /// <summary>
        /// Singleton
        /// </summary>
        public static StandaloneScanLayer Instance
        {
            get
            {
                // Created on first access and never replaced.
                if (instance == null)
                {
                    instance = new StandaloneScanLayer();
                }
                return instance;
            }
        }

        public override bool BackrestMoving
        {
            get
            {
                return false;
            }
        }

        internal override short BackrestPosition
        {
            get
            {
                return 0;
            }
        }

        public override bool ChairMoving
        {
            get
            {
                return false;
            }
        }

        internal override short ChairPosition
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Forward to scan layer and then up to unit layer
        /// </summary>
        /// <param name="state">instrument status</param>
        /// <param name="position">handpiece position</param>
        internal void StandaloneOnInstrumentForward(InstrumentState state, int position)
        {
            // State and position pass through unchanged, with the position 1 to 5 as sent by the
            // caller.
            RaiseOnInstrumentStateChanged(state, position);
        }

        /// <summary>
        /// Forward to scan layer and then up to unit layer
        /// </summary>
        /// <param name="position">handpiece position</param>
        /// <param name="type">instrument type</param>
        internal void StandaloneOnInstrumentChanged(int position, Instrument type)
        {
            RaiseOnInstrumentChanged(position, type);
        }
    }
}
