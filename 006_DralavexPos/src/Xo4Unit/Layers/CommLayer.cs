/*
 * Runs the link to the unit over a serial or Ethernet line with fixed 157-byte packets: 0xFA start
 * byte, 0x80 type byte, payload from byte 2, sequence number at byte 153, a big-endian CRC-16 over
 * bytes 1 to 153 in bytes 154 and 155, and 0xFE at the end. Connect opens the line, starts a
 * sender, a listener and a timeout thread, and probes with a ping. The sender sends one queued
 * program or command packet at a time and keep-alives while it waits. The listener checks and
 * queues every incoming packet and acknowledges the one whose sequence number comes back. The
 * timeout thread treats silence as connection loss and runs reconnection, and all three threads
 * share the flags and wait handles below.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using Dralavex.Pos.Application.Localization;
using Dralavex.Pos.Interfaces.Unit;
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.Xo4Unit.UI;

namespace Dralavex.Pos.Xo4Unit.Layers
{

	public class CommLayer : AbstractCommLayer
	{
		private static readonly int PACKET_SIZE = 157;
		private static readonly byte PACKET_START_BYTE = 0xFA;
		private static readonly byte PACKET_END_BYTE = 0xFE;

		/// <summary>
		/// Receives every packet that passes the listener's CRC and end-byte checks; its
		/// EventEnabled flag is off while probing and reconnecting.
		/// </summary>
		private EventQueue incommingPacketsQueue = new EventQueue();
		private EventQueue notProcessedIncommingPacketsQueue = new EventQueue();
		private SynchronizedQueue outgoingCommandsQueue = new SynchronizedQueue();
		private SynchronizedQueue outgoingProgramQueue = new SynchronizedQueue();
		/// <summary>
		/// Holds the last numbered packet until it is acknowledged, so a retransmission resends the
		/// same payload.
		/// </summary>
		private byte[] outgoingBuffer = new byte[PACKET_SIZE];
		private byte[] keepAlivePacket = new byte[PACKET_SIZE];

		private Thread listenerThread;
		private Thread senderThread;
		private Thread timeoutThread;

		private Crc16 listenerThreadCrc;
		private Crc16 senderThreadCrc;

		private AutoResetEvent packetReceivedEvent = new AutoResetEvent(false);
		private AutoResetEvent packetAcknowledgedEvent = new AutoResetEvent(false);
		private AutoResetEvent packetTransferFailedEvent = new AutoResetEvent(false);

		/// <summary>
		/// Shared by sender and listener: readyToSend is false from a send until the listener sees
		/// its sequence number, retransmitPacket asks the sender to resend, and responseExpected
		/// marks that an acknowledgement is awaited.
		/// </summary>
		private bool readyToSend = true;
		private bool retransmitPacket = false;
		private bool responseExpected = false;
		private int invalidSeqNoPacketCount = 0;

		/// <summary>
		/// waitingSeqNumber is the value the listener must find in byte 153 to acknowledge the
		/// packet in flight.
		/// </summary>
		private byte currentSeqNumber = 0;
		private byte waitingSeqNumber = 0;

		private short mode = 0;

		private bool connectionEstablished = false;
		/// <summary>
		/// Silence counts as connection loss only after a probe or reconnect attempt has been
		/// acknowledged.
		/// </summary>
		private bool actOnTimeOut = false;

		private ulong errors = 0;
		private ulong corrections = 0;
		private ulong packetsReceived = 0;
		private ulong packetsSent = 0;
		private ulong packetsKeepAlive = 0;
		private int currentPacketCorrections = 0;

		private ConnectionSettings settings;
		private PhysicalConnection connection;

		private int keepAliveIgnoreCount = 0;

		public override short Mode
		{
			get { return mode; }
			set { mode = value; }
		}

		public override ulong Errors
		{
			get { return errors; }
		}

		public override ulong PacketsReceived
		{
			get { return packetsReceived; }
		}

		public override ulong Corrections
		{
			get { return corrections; }
		}

		public override ulong PacketsSent
		{
			get { return packetsSent; }
		}

		public override ulong PacketsKeepAlive
		{
			get { return packetsKeepAlive; }
		}

		public override EventQueue IncommingPacketsQueue
		{
			get { return incommingPacketsQueue; }
		}

		public override SynchronizedQueue OutgoingCommandsQueue
		{
			get { return outgoingCommandsQueue; }
		}

		public override SynchronizedQueue OutgoingProgramQueue
		{
			get { return outgoingProgramQueue; }
		}

		public CommLayer()
		{

		}

		public override void Disconnect()
		{
			CloseConnection(false);
			incommingPacketsQueue.EventEnabled = false;
			incommingPacketsQueue.Clear();
		}

		/// <summary>
		/// Enqueues command 0x0000 for the sender and waits up to 4 seconds for an acknowledgement
		/// or for the listener to report too many wrong sequence numbers. On acknowledgement the
		/// first packet dequeued becomes the initial packet, the others are dropped, queue events
		/// go on and timeouts are armed. Failure or timeout returns false with a null packet.
		/// </summary>
		private bool ProbeConnection(ref Xo4UnitPacket initialPacket)
		{
			outgoingCommandsQueue.Enqueue((ushort) 0x0000);

			WaitHandle[] handles = { packetAcknowledgedEvent, packetTransferFailedEvent };

			try
			{
				int result = WaitHandle.WaitAny(handles, 4000, true);
				switch (result)
				{
					// packet received and acknowledged
					case 0:
						initialPacket = (Xo4UnitPacket)incommingPacketsQueue.Dequeue();
						incommingPacketsQueue.Clear();
						incommingPacketsQueue.EventEnabled = true;
						actOnTimeOut = true;
						return true;

					// invalid response
					case 1:
						initialPacket = null;
						return false;

					// timeout
					case WaitHandle.WaitTimeout:
						initialPacket = null;
						return false;

					default:
						throw new ConnectionException("Connect(): unknown WaitAny() call result");
				}
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Returns false after closing the line when the probe gets no acknowledgement, and false
		/// when opening throws a ConnectionException; an unknown connection type throws
		/// NotSupportedException. The settings are kept because the threads read their intervals
		/// and limits from them.
		/// </summary>
		public override bool Connect(ConnectionSettings settings, ref Xo4UnitPacket initialPacket)
		{
			this.settings = settings;
			// A live line is closed first, so its threads never use the new connection before
			// it is opened and the old one is not left open.
			if (connectionEstablished)
			{
				CloseConnection(false);
			}
			switch (settings.ConnectionType)
			{
				case ConnectionType.Serial:
					connection = new SerialPortConnection(settings.ConnectionString);
					break;

				case ConnectionType.Ethernet:
					connection = new EthernetConnection(settings.EthernetAddress, settings.EthernetPort);
					break;

				default:
					throw new NotSupportedException();
			}

			Console.WriteLine("Establishing connection {0}, settings:", connection);
			Console.WriteLine(settings);
			try
			{
				// The threads are started once per opened line.
				if (!connectionEstablished)
				{
					OpenConnection(connection);
				}

				if (!ProbeConnection(ref initialPacket))
				{
					CloseConnection(false);
					return false;
				}

				return true;
			}
			catch (ConnectionException)
			{
				return false;
			}
		}

		/// <summary>
		/// Flags, wait handles and the incoming queue are cleared before opening, so nothing from
		/// an earlier line is taken as a reply; the method either returns true or throws.
		/// </summary>
		private bool OpenConnection(PhysicalConnection connection)
		{
			ResetState();

			if (!connection.Open())
			{
				throw new ConnectionException("Failed to open connection");
			}

			listenerThread = new Thread(ListenerThread);
			senderThread = new Thread(SenderThread);
			timeoutThread = new Thread(TimeoutThread);

			senderThread.Start();
			listenerThread.Start();
			timeoutThread.Start();

			connectionEstablished = true;
			return true;
		}

		/// <summary>
		/// With closeOnTimeOut true the timeout thread is left running, because it is then the
		/// caller and cannot abort and join itself.
		/// </summary>
		private void CloseConnection(bool closeOnTimeOut)
		{
			if (listenerThread != null)
			{
				listenerThread.Abort();
				listenerThread.Join();
				listenerThread = null;
			}

			if (senderThread != null)
			{
				senderThread.Abort();
				senderThread.Join();
				senderThread = null;
			}

			if (timeoutThread != null && !closeOnTimeOut)
			{
				timeoutThread.Abort();
				timeoutThread.Join();
				timeoutThread = null;
			}

			connection.Close();
			connectionEstablished = false;
		}

		private void ResetState()
		{
			readyToSend = true;
			retransmitPacket = false;
			responseExpected = false;
			invalidSeqNoPacketCount = 0;

			packetAcknowledgedEvent.Reset();
			packetReceivedEvent.Reset();
			packetTransferFailedEvent.Reset();

			incommingPacketsQueue.Clear();
			incommingPacketsQueue.EventEnabled = false;
		}

		/// <summary>
		/// Zeroes bytes 2 to 155, keeping the start byte, the 0x80 type byte and the end byte that
		/// the sender thread writes once.
		/// </summary>
		private void ClearBuffer(ref byte[] buffer)
		{
			for (int i = 2; i < 156; i++)
			{
				buffer[i] = 0;
			}
		}

		/// <summary>
		/// Lays one program-queue request out as byte 2 = 0x04, byte 3 = instrument code, byte 4 =
		/// program number, with a ProgramRequest's encoded program from byte 5. For example,
		/// ClearProgramRequest(Instrument.Laser, 3) gives 04 0A 03. Any other request type gives
		/// instrument code 0 and program 0.
		/// </summary>
		private void FormatProgramBuffer(ref byte[] buffer)
		{
			object request = outgoingProgramQueue.Dequeue();
			Instrument instrument = 0;
			int programNumber = 0;

			if (request is ClearProgramRequest)
			{
				ClearProgramRequest clear = (ClearProgramRequest)request;
				instrument = clear.Instrument;
				programNumber = clear.ProgramNumber;
			}
			else if (request is ProgramRequest)
			{
				ProgramRequest prog = (ProgramRequest)request;
				instrument = prog.Instrument;
				programNumber = prog.ProgramNumber;

				try
				{
					prog.Program.Encode(prog.CurrentValueSet, ref buffer, 5);
				}
				catch (AppDomainUnloadedException)
				{
					// this must be a left the app situation, Encode() throws because CurrentValueSet is not available any more, so do not write this program
					ClearBuffer(ref buffer);
					// The sender still sends this all-zero payload, with byte 2 = 0 instead of
					// 0x04.
					return;
				}
			}

			buffer[2] = 0x04;

			byte instrumentCode;
			switch (instrument)
			{
				case Instrument.Chair:          instrumentCode = 1; break;
				case Instrument.OPLamp:         instrumentCode = 2; break;
				case Instrument.OPTable:        instrumentCode = 3; break;
				case Instrument.Cassette:       instrumentCode = 4; break;
				case Instrument.CardioGauge:    instrumentCode = 5; break;
				case Instrument.PersonalMemory: instrumentCode = 9; break;
				case Instrument.Laser:          instrumentCode = 10; break;
				default:                        instrumentCode = 0; break;
			}

			buffer[3] = instrumentCode;

			// Only the low eight bits are kept, so program 260 would go out as 4.
			buffer[4] = (byte)programNumber;
		}

		/// <summary>
		/// Writes the mode to byte 2 and then queued 16-bit commands high byte first from byte 3.
		/// The limit of 53 allows 25 commands per packet, and any more stay queued for the next
		/// packet. For example, 0x0072 lands as 00 72 in bytes 3 and 4.
		/// </summary>
		private void FormatCommandBuffer(ref byte[] buffer)
		{
			buffer[2] = (byte)mode;

			int i = 3;

			while (outgoingCommandsQueue.Count > 0 && i < 53)
			{
				ushort command = (ushort)outgoingCommandsQueue.Dequeue();

				outgoingBuffer[i++] = (byte)((command & 0xFF00) >> 8);
				outgoingBuffer[i++] = (byte)(command & 0x00FF);
			}
		}

		/// <summary>
		/// Sends only on every KeepAliveSkipCount-th call, and SendPacket resets the count after
		/// each numbered packet. Keep-alives carry sequence byte 0, which NextSequenceNumber never
		/// produces.
		/// </summary>
		private void SendKeepAlive()
		{
			if (++keepAliveIgnoreCount < settings.KeepAliveSkipCount)
				return;
			keepAliveIgnoreCount = 0;
			keepAlivePacket[2] = (byte) mode;
			senderThreadCrc.Reset();
			ushort crc = senderThreadCrc.ComputeCrcUsingTable(keepAlivePacket, 1, 153);
			keepAlivePacket[154] = (byte)((crc & 0xFF00) >> 8);
			keepAlivePacket[155] = (byte)(crc & 0x00FF);
			connection.Write(keepAlivePacket, 0, keepAlivePacket.Length);
			++packetsSent;
			++packetsKeepAlive;
		}

		/// <summary>
		/// Wraps past 255 to 1, never 0: 255 increments to 0, which is then replaced by 1.
		/// </summary>
		private byte NextSequenceNumber()
		{
			currentSeqNumber++;

			if (currentSeqNumber == 0)
			{
				currentSeqNumber = 1;
			}

			return currentSeqNumber;
		}

		/// <summary>
		/// Stamps a fresh sequence number, records it as the one awaited, and writes the CRC over
		/// bytes 1 to 153 high byte first. Both reply events are reset so a leftover signal is not
		/// taken as this packet's answer. A retransmission therefore carries a new number, and a
		/// late reply to the old one counts as a wrong number.
		/// </summary>
		private bool SendPacket(ref byte[] buffer)
		{
			buffer[153] = waitingSeqNumber = NextSequenceNumber();

			senderThreadCrc.Reset();
			ushort crc = senderThreadCrc.ComputeCrcUsingTable(buffer, 1, 153);
			buffer[154] = (byte)((crc & 0xFF00) >> 8);
			buffer[155] = (byte)(crc & 0x00FF);

			invalidSeqNoPacketCount = 0;
			keepAliveIgnoreCount = 0;

			// The reply is expected before the write, since the listener may read it before
			// Write returns.
			responseExpected = true;
			packetAcknowledgedEvent.Reset();
			packetTransferFailedEvent.Reset();

			connection.Write(buffer, 0, buffer.Length);
			packetsSent++;

			return true;
		}

		/// <summary>
		/// When no packet arrives within MsBeforeCommLoss and timeouts are armed, the link counts
		/// as lost. Without auto-reconnect the line is closed, a warning shown and the process
		/// exits with code 1. Otherwise ConnectionLost is raised and the loop sends RESET once and
		/// then PINGs, waiting up to 4 seconds for an acknowledgement, repeated wrong sequence
		/// numbers, or the reconnect form's abort, which exits the process.
		/// </summary>
		private void TimeoutThread()
		{
			Thread.CurrentThread.CurrentCulture = Application.Application.Instance.ApplicationConfiguration.CurrentCulture;
			Thread.CurrentThread.CurrentUICulture = Application.Application.Instance.ApplicationConfiguration.CurrentCulture;

			while (true)
            {
                if (!packetReceivedEvent.WaitOne(settings.MsBeforeCommLoss, true))
				{
					if (actOnTimeOut)
					{
						Console.ForegroundColor = ConsoleColor.Red;
						Console.WriteLine("Timeout waiting for packet response, dropping connection ...");
						Console.WriteLine("Total corrections: " + corrections);
						Console.WriteLine("Corrections for current outgoing packet: " + currentPacketCorrections);
						Console.ForegroundColor = ConsoleColor.Gray;

						if (!Application.Application.Instance.ApplicationConfiguration.AutoReconnectEnabled)
						{
							String title = Strings.STR_WARNING;
							String text = Strings.STR_FORCED_SHUTDOWN;
							CloseConnection(true);
							MessageBox.Show(text, title);
							Environment.Exit(1);
						}

						actOnTimeOut = false;
						incommingPacketsQueue.EventEnabled = false;

						RaiseConnectionEvent(Dralavex.Pos.Xo4Unit.Layers.ConnectionEvent.ConnectionLost);

						bool firstTry = true;

						while (true)
						{
							packetAcknowledgedEvent.Reset();
							packetTransferFailedEvent.Reset();

							if (firstTry)
							{
								outgoingCommandsQueue.Enqueue((ushort) 0x0072); // RESET command
								firstTry = false;
							}
							else
							{
								outgoingCommandsQueue.Enqueue((ushort) 0x0000); // PING command
							}

							WaitHandle[] handles = { packetAcknowledgedEvent, packetTransferFailedEvent, ReconnectForm.UserAbortEvent };
							int result = WaitHandle.WaitAny(handles, 4000, false);
							bool acknowledged = false;

							switch (result)
							{
								// packet received and acknowledged
								case 0:
									actOnTimeOut = true; // connection established, set flag for next time
									acknowledged = true;
									break;

								// invalid response
								case 1:
									break;

								// user abort
								case 2:
									MessageBox.Show("Shutting down ...");
									Environment.Exit(0);
									break;

								// timeout
								case WaitHandle.WaitTimeout:
									break;

								default:
									throw new ConnectionException("Reconnect(): unknown WaitAny() call result");
							}

							// An acknowledgement only raises ConnectionReady; the loop ends after
							// the laid-back check below, and otherwise ConnectionLost is raised
							// again and a PING is sent.
							if (acknowledged)
							{
								RaiseConnectionEvent(Dralavex.Pos.Xo4Unit.Layers.ConnectionEvent.ConnectionReady);
								Console.WriteLine("Connection ready, waiting for all instruments to be laid back.");

								// now wait for all instruments to be laid back
								// if this doesn't happen while receiving the next few packets, we raise a connection lost event
								bool instrumentsLaidBack = false;
								// Normal operation resumes only once a received packet shows no
								// active instrument; another wait of 4 seconds without a packet
								// counts as a new loss.
								while (!instrumentsLaidBack)
								{
									byte active = ((Xo4UnitPacket) incommingPacketsQueue.Dequeue()).Get8(UnitPacketPosition.ACTIVE_INSTRUMENT);

									if (active == (byte) Instrument.None)
									{
										Console.WriteLine("All instruments laid back, re-establishing connection ...");
										incommingPacketsQueue.Clear();
										incommingPacketsQueue.EventEnabled = true;
										RaiseConnectionEvent(Dralavex.Pos.Xo4Unit.Layers.ConnectionEvent.ConnectionReestablished);
										instrumentsLaidBack = true;
										break;
									}

									if (!packetReceivedEvent.WaitOne(4000))
									{
										break;
									}
								}

								if (instrumentsLaidBack)
								{
									// now ready to resume normal operation
									break;
								}

								RaiseConnectionEvent(Dralavex.Pos.Xo4Unit.Layers.ConnectionEvent.ConnectionLost);
								Console.WriteLine("Connection lost");
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Frames both buffers once, then every MsBetweenPackets sends a queued program before
		/// queued commands when free, else a keep-alive. While an acknowledgement is awaited, it
		/// resends the buffer if the listener asked and sends keep-alives otherwise.
		/// </summary>
		private void SenderThread()
		{
			Thread.CurrentThread.Name = "sender thread";

			senderThreadCrc = new Crc16();
			senderThreadCrc.Reflect = false;
			senderThreadCrc.ReflectCrc = false;

			keepAlivePacket[0] = PACKET_START_BYTE;
			keepAlivePacket[1] = 0x80;
			keepAlivePacket[156] = PACKET_END_BYTE;

			outgoingBuffer[0] = PACKET_START_BYTE;
			outgoingBuffer[1] = 0x80;
			outgoingBuffer[156] = PACKET_END_BYTE;

			// A failed send or program is logged and sending goes on; only an abort ends the thread.
			while (true)
			try
			{
				while (true)
				{
					Thread.Sleep(settings.MsBetweenPackets);

					if (readyToSend)
					{
						currentPacketCorrections = 0;
						if (outgoingProgramQueue.Count > 0)
						{
							readyToSend = false;
							ClearBuffer(ref outgoingBuffer);
							FormatProgramBuffer(ref outgoingBuffer);
							SendPacket(ref outgoingBuffer);
						}
						else if (outgoingCommandsQueue.Count > 0)
						{
							readyToSend = false;
							ClearBuffer(ref outgoingBuffer);
							FormatCommandBuffer(ref outgoingBuffer);
							SendPacket(ref outgoingBuffer);
						}
						else
						{
							SendKeepAlive();
						}
					}
					else if (retransmitPacket)
					{
						// Cleared first, so one request from the listener yields one resend.
						retransmitPacket = false;
						SendPacket(ref outgoingBuffer);
						currentPacketCorrections++;
						corrections++;
						Console.WriteLine("Retransmitting - corrections: {0}", corrections);

					}
					else
					{
						currentPacketCorrections = 0;
						SendKeepAlive();
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("Sender thread exception: " + e.Message);
				Console.WriteLine(e.StackTrace);
				// A packet that never went out awaits no reply; the next one may be sent.
				readyToSend = !responseExpected;
			}
		}

		/// <summary>
		/// Hunts for 0xFA followed by 0x80, then reads 152 payload bytes into 2 to 153, two CRC
		/// bytes and the end byte. Every packet counts as received before any check. A packet with
		/// a matching CRC over bytes 1 to 153 and a 0xFE end byte is signalled and queued, and
		/// errors counts the rest. Any exception is logged and rethrown, ending the thread.
		/// </summary>
		private void ListenerThread()
		{
			Thread.CurrentThread.Name = "listener thread";

			listenerThreadCrc = new Crc16();
			listenerThreadCrc.Reflect = false;
			listenerThreadCrc.ReflectCrc = false;

			try
			{
				byte b = 0;
				byte[] buffer;

				while (true)
				{
					// Sync: Wait for start byte; a line that is closed fails at once, so the next
					// try waits a packet interval instead of spinning.
					if (!connection.ReadByte(out b))
					{
						Thread.Sleep(settings.MsBetweenPackets);
						continue;
					}

					if (b != PACKET_START_BYTE)
					{
						continue;
					}

					buffer = new byte[PACKET_SIZE];
					buffer[0] = PACKET_START_BYTE;

					// Sync: Wait for SIO packet type
					connection.ReadByte(out b);

					// A wrong second byte sends the loop back to hunting, so that byte itself is
					// never checked as a new start.
					if (b != 0x80)
					{
						continue;
					}

					buffer[1] = 0x80;

					// Sequence found, read in the rest of the packet
					connection.Read(buffer, 2, 152);

					// We read the received packet's CRC
					byte[] crcBuffer = new byte[2];
					connection.Read(crcBuffer, 0, 2);

					ushort packetCrc = (ushort)((crcBuffer[0] << 8) | crcBuffer[1]);

					packetsReceived++;

					// We then have to compute a CRC from that data too:
					listenerThreadCrc.Reset();
					ushort crc = listenerThreadCrc.ComputeCrcUsingTable(buffer, 1, 153);

					// And compare it with the one received
					bool validCrc = (packetCrc == crc);

					connection.ReadByte(out b);

					// We continue without side effects if all conditions are met
					if (b == PACKET_END_BYTE && validCrc)
					{
						packetReceivedEvent.Set();
						incommingPacketsQueue.Enqueue(new Xo4UnitPacket(buffer));

						if (responseExpected)
						{
							if (buffer[153] == waitingSeqNumber)
							{
								responseExpected = false;
								// No error, allow sending the next packet
								readyToSend = true;

								packetAcknowledgedEvent.Set();

							}
							else
							{
								// Replies with other sequence numbers are tolerated up to
								// MaxInvalidSeqNoPacketsAllowed. With a limit of 2, the third
								// makes the sender retransmit and fails a waiting probe or
								// reconnect attempt.
								if (++invalidSeqNoPacketCount > settings.MaxInvalidSeqNoPacketsAllowed)
								{
									retransmitPacket = true;
									packetTransferFailedEvent.Set();
								}
							}
						}
					}
					else
					{
						errors++;
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.GetType().ToString());
				Console.WriteLine("Listener thread: " + e.Message);
				Console.WriteLine(e.StackTrace);
				throw e;
			}
		}
	}

}
