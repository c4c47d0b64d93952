/*
 * Defines the connection contract that InstrumentSetup and PositionController rely on: a Mode
 * word, two synchronized outgoing queues for commands and program requests, an incoming packet
 * queue and packet counters. Connect fills the initial packet from which InstrumentSetup reads the
 * inserted instruments.
 */
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.UserInterface.Common;


namespace Dralavex.Pos.Xo4Unit.Layers
{
    using System;

    public abstract class AbstractCommLayer
    {
        protected AbstractCommLayer() { }
        /// <summary>
        /// InstrumentSetup.EnterActiveMode writes the activation and reverse flags here before
        /// queuing SetProgram.
        /// </summary>
        public abstract short Mode { get;  set; }
        public abstract ulong Errors { get; }
        public abstract ulong PacketsReceived { get; }
        public abstract ulong Corrections { get; }
        public abstract ulong PacketsSent { get; }
        public abstract ulong PacketsKeepAlive { get; }
        public abstract EventQueue IncommingPacketsQueue { get;  }
        /// <summary>
        /// Receives 16-bit command words; ProgramRequest objects go to OutgoingProgramQueue
        /// instead.
        /// </summary>
        public abstract SynchronizedQueue OutgoingCommandsQueue { get; }
        public abstract SynchronizedQueue OutgoingProgramQueue { get; }
        public abstract void Disconnect();

        /// <summary>
        /// The ref packet lets a successful connection hand back the unit's first state.
        /// </summary>
        public abstract bool Connect(ConnectionSettings settings, ref Xo4UnitPacket initialPacket);

        public event EventHandler<ConnectionEventArgs> ConnectionEvent;

        public class ConnectionEventArgs : EventArgs {
            public ConnectionEvent Event { get; private set; }
            public ConnectionEventArgs(ConnectionEvent @event) {
                Event = @event;
            }
        }

        /// <summary>
        /// Subclasses call this to notify subscribers; without subscribers it does nothing.
        /// </summary>
        protected void RaiseConnectionEvent(ConnectionEvent @event)
        {
            if (this.ConnectionEvent != null)
                this.ConnectionEvent(this, new ConnectionEventArgs(@event));
        }
    }
}
