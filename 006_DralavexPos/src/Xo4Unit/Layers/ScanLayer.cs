/*
 * Turns status packets from CommLayer's incoming queue into input, instrument, parameter and OP
 * lamp events on the base class. ScanPacket, subscribed in the constructor, takes each packet,
 * stores it in a ten-slot ring and, once the ring is full, runs each scanner with the slot of the
 * packet received just before it. The scanners compare the two packets field by field and raise an
 * event only where a value changed. The speeder scan keeps its own activation state between
 * packets. Chair and backrest positions are read from the newest packet in the ring.
 */
using System;
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit.Layers
{
    public class ScanLayer : AbstractScanLayer
    {
        CommLayer commLayer;

        /// <summary>
        /// Counts the packets received; ScanPacket uses it to skip scanning until every ring slot
        /// has been filled once.
        /// </summary>
        int count;

        /// <summary>
        /// Ring of the last 10 packets, with lastPacket as the slot of the newest. Slots are null
        /// until 10 packets have arrived, and the scanners index into them without null checks.
        /// </summary>
        Xo4UnitPacket[] previousPackets = new Xo4UnitPacket[10];

        public ScanLayer(CommLayer commLayer)
        {
            this.commLayer = commLayer;
            this.commLayer.IncommingPacketsQueue.ElementInsertedEvent += new EventHandler(ScanPacket);
        }

        int lastPacket;
        /// <summary>
        /// Remembers which speeder direction was pressed, so that the release reports the same
        /// input.
        /// </summary>
        UnitInput lastSpeederActivation;
        bool speederActivated;
        /// <summary>
        /// Raises at most one press and one release per packet, the first match in the order 8, 4,
        /// 2, 16, 32, 64, 128. Bit 1 is never mapped.
        /// </summary>
        void ScanFootControl(Xo4UnitPacket packet, int index)
        {
            byte newFootStatus = packet.Get8(UnitPacketPosition.FC_JOYSTICK_STATUS);
            byte oldFootStatus = previousPackets[index].Get8(UnitPacketPosition.FC_JOYSTICK_STATUS);
            if (newFootStatus == oldFootStatus)
                return;

            // Computes (new ^ old) & new, which gives only newly set bits, the presses, so a held
            // button is not pressed again when another bit changes.
            byte pressedFoot = (byte)((newFootStatus ^ oldFootStatus) & newFootStatus);
            // Example: old 0x08 and new 0x14 give presses 0x14. DownLeft (4) comes before
            // DownForward (16) in the order, so DownForward is not reported for this packet.
            if ((pressedFoot & 8) != 0)
                RaiseOnInput(UnitInput.DownRight, false);
            else if ((pressedFoot & 4) != 0)
                RaiseOnInput(UnitInput.DownLeft, false);
            else if ((pressedFoot & 2) != 0)
                RaiseOnInput(UnitInput.DownBack, false);
            else if ((pressedFoot & 16) != 0)
                RaiseOnInput(UnitInput.DownForward, false);
            else if ((pressedFoot & 32) != 0)
                RaiseOnInput(UnitInput.OnEscape, false);
            else if ((pressedFoot & 64) != 0)
                RaiseOnInput(UnitInput.Previous, false);
            else if ((pressedFoot & 128) != 0)
                RaiseOnInput(UnitInput.Next, false);

            // The changed bits masked with the old status keep only bits that went from set to
            // clear, which are the releases. RaiseOnInput gets true here, where presses pass
            // false. In the example above this is 0x08, so DownRight is released.
            int releasedFoot = (packet.Get8(UnitPacketPosition.FC_JOYSTICK_STATUS) ^ previousPackets[index].Get8(UnitPacketPosition.FC_JOYSTICK_STATUS)) & (previousPackets[index].Get8(UnitPacketPosition.FC_JOYSTICK_STATUS));
            if ((releasedFoot & 8) != 0)
                RaiseOnInput(UnitInput.DownRight, true);
            else if ((releasedFoot & 4) != 0)
                RaiseOnInput(UnitInput.DownLeft, true);
            else if ((releasedFoot & 2) != 0)
                RaiseOnInput(UnitInput.DownBack, true);
            else if ((releasedFoot & 16) != 0)
                RaiseOnInput(UnitInput.DownForward, true);
            else if ((releasedFoot & 32) != 0)
                RaiseOnInput(UnitInput.OnEscape, true);
            else if ((releasedFoot & 64) != 0)
                RaiseOnInput(UnitInput.Previous, true);
            else if ((releasedFoot & 128) != 0)
                RaiseOnInput(UnitInput.Next, true);

        }

        /// <summary>
        /// Uses the same press and release detection as ScanFootControl on the base joystick byte,
        /// in the order 4, 8, 16, 2, and ignores all other bits.
        /// </summary>
        void ScanJoystick(Xo4UnitPacket packet, int index)
        {
            byte newJoystickStatus = packet.Get8(UnitPacketPosition.BASE_JOYSTICK_STATUS);
            byte oldJoystickStatus = previousPackets[index].Get8(UnitPacketPosition.BASE_JOYSTICK_STATUS);
            if (newJoystickStatus == oldJoystickStatus)
                return;

            int pressedJoystick = (packet.Get8(UnitPacketPosition.BASE_JOYSTICK_STATUS) ^ previousPackets[index].Get8(UnitPacketPosition.BASE_JOYSTICK_STATUS)) & packet.Get8(UnitPacketPosition.BASE_JOYSTICK_STATUS);
            if ((pressedJoystick & 4) != 0)
                RaiseOnInput(UnitInput.RightJoystickRight, false);
            else if ((pressedJoystick & 8) != 0)
                RaiseOnInput(UnitInput.RightJoystickLeft, false);
            else if ((pressedJoystick & 16) != 0)
                RaiseOnInput(UnitInput.RightJoystickBack, false);
            else if ((pressedJoystick & 2) != 0)
                RaiseOnInput(UnitInput.RightJoystickForward, false);

            int releasedJoystick = (packet.Get8(UnitPacketPosition.BASE_JOYSTICK_STATUS) ^ previousPackets[index].Get8(UnitPacketPosition.BASE_JOYSTICK_STATUS)) & (previousPackets[index].Get8(UnitPacketPosition.BASE_JOYSTICK_STATUS));
            if ((releasedJoystick & 4) != 0)
                RaiseOnInput(UnitInput.RightJoystickRight, true);
            else if ((releasedJoystick & 8) != 0)
                RaiseOnInput(UnitInput.RightJoystickLeft, true);
            else if ((releasedJoystick & 16) != 0)
                RaiseOnInput(UnitInput.RightJoystickBack, true);
            else if ((releasedJoystick & 2) != 0)
                RaiseOnInput(UnitInput.RightJoystickForward, true);
        }
        /// <summary>
        /// Positions from 482 to 542 inclusive form a dead band. Leaving it raises one press and
        /// entering it again raises the matching release. Example: 600 raises SpeederUp pressed,
        /// further values above 542 raise nothing, and 500 raises SpeederUp released. Only the
        /// current packet is read; index is not needed here.
        /// </summary>
        void ScanSpeeder(Xo4UnitPacket packet, int index)
        {
            int speeder = packet.Get16(UnitPacketPosition.FC_SPEEDER_POSITION);
            if (speeder > 542 || speeder < 482)
            {
                // A jump from below 482 straight to above 542 raises nothing new, because
                // speederActivated is already set, and the later release still reports the first
                // direction.
                if (!speederActivated)
                {
                    speederActivated = true;
                    if (speeder < 482)
                    {
                        RaiseOnInput(UnitInput.SpeederDown, false);
                        lastSpeederActivation = UnitInput.SpeederDown;
                    }
                    else if (speeder > 542)
                    {
                        RaiseOnInput(UnitInput.SpeederUp, false);
                        lastSpeederActivation = UnitInput.SpeederUp;
                    }
                }
            }
            else
            {
                if (speederActivated)
                {
                    speederActivated = false;
                    RaiseOnInput(lastSpeederActivation, true);
                }
            }

        }

        void RaiseOnInstrumentStateChanged(Xo4UnitPacket packet)
        {
            // The low five bits hold one bit per instrument position 1 to 5; the set bit gives the position.
            byte forwardShaftsMask = (byte)(packet.Get8(UnitPacketPosition.INSTRUMENTS_FORWARD) & 0x1f);
            byte activeInstrumentBits = packet.Get8(UnitPacketPosition.ACTIVE_INSTRUMENT);
            InstrumentState s;
            // Values 7, 8 and anything above 10 fall through to Running.
            switch (activeInstrumentBits)
            {
                case 0: s = InstrumentState.Idle; break;
                case 1: s = InstrumentState.Touch1; break;
                case 2: s = InstrumentState.Error; break;
                case 3: s = InstrumentState.AskingForProgram; break;
                case 4: s = InstrumentState.Touch2; break;
                case 5: s = InstrumentState.Touch3; break;
                case 6: s = InstrumentState.UpdatingParameters; break;
                case 9: s = InstrumentState.NetworkError; break;
                case 10: s = InstrumentState.UpdatingProgram; break;
                default: s = InstrumentState.Running; break;
            }
            System.Console.WriteLine("-> " + s);
            // IndexOf returns -1 when no bit or more than one bit is set, which makes the position
            // 0. Mask 0x04 gives index 2 and position 3.
            RaiseOnInstrumentStateChanged(s, Array.IndexOf(new byte[] { 1, 2, 4, 8, 16 }, forwardShaftsMask) + 1);
        }

        /// <summary>
        /// Diffs the new packet against the previous one. It reports state changes, instrument slot
        /// changes, the primary feedback value, and a full InstrumentData snapshot when any setting
        /// changed.
        /// </summary>
        void ScanInstrumentState(Xo4UnitPacket packet, int index)
        {
            if (packet.Get8(UnitPacketPosition.ACTIVE_INSTRUMENT) != previousPackets[index].Get8(UnitPacketPosition.ACTIVE_INSTRUMENT))
            {
                // Any change of the active byte first reports Idle with position 0, so listeners
                // always see Idle between two other states. A zero byte stops after that.
                if (packet.Get8(UnitPacketPosition.ACTIVE_INSTRUMENT) == 0)
                {
                    RaiseOnInstrumentStateChanged(InstrumentState.Idle, 0);
                }
                else
                {
                    RaiseOnInstrumentStateChanged(InstrumentState.Idle, 0);
                    RaiseOnInstrumentStateChanged(packet);
                }
            }
            else if (packet.Get8(UnitPacketPosition.INSTRUMENTS_FORWARD) != previousPackets[index].Get8(UnitPacketPosition.INSTRUMENTS_FORWARD))
            {
                // A change of the forward shaft alone, with the same active byte, is reported the
                // same way: Idle first, then the decoded state with the new position.
                RaiseOnInstrumentStateChanged(InstrumentState.Idle, 0);
                RaiseOnInstrumentStateChanged(packet);
            }

            // Each of the five slot bytes is checked on its own, so several slots can report in
            // one packet.
            if (packet.Get8(UnitPacketPosition.INSTRUMENT_1) != previousPackets[index].Get8(UnitPacketPosition.INSTRUMENT_1))
            {
                RaiseOnInstrumentChanged(1, packet.InstrumentAtPosition(1));
            }
            if (packet.Get8(UnitPacketPosition.INSTRUMENT_2) != previousPackets[index].Get8(UnitPacketPosition.INSTRUMENT_2))
            {
                RaiseOnInstrumentChanged(2, packet.InstrumentAtPosition(2));
            }
            if (packet.Get8(UnitPacketPosition.INSTRUMENT_3) != previousPackets[index].Get8(UnitPacketPosition.INSTRUMENT_3))
            {
                RaiseOnInstrumentChanged(3, packet.InstrumentAtPosition(3));
            }
            if (packet.Get8(UnitPacketPosition.INSTRUMENT_4) != previousPackets[index].Get8(UnitPacketPosition.INSTRUMENT_4))
            {
                RaiseOnInstrumentChanged(4, packet.InstrumentAtPosition(4));
            }
            if (packet.Get8(UnitPacketPosition.INSTRUMENT_5) != previousPackets[index].Get8(UnitPacketPosition.INSTRUMENT_5))
            {
                RaiseOnInstrumentChanged(5, packet.InstrumentAtPosition(5));
            }
            int param1 = packet.Get16(UnitPacketPosition.FEEDBACK_PARAM1);
            int param1old = previousPackets[index].Get16(UnitPacketPosition.FEEDBACK_PARAM1);
            // Reported on any change at all, with no threshold.
            if (param1 != param1old)
            {
                RaiseOnInstrumentPrimaryParameterChanged(param1);
            }

            // A change in air, water, max, min or any of the 30 bytes from DATA leads to one
            // InstrumentData report. The else-if chain only stops comparing once a field differs.
            bool parametersChanged = false;
            if (packet.Get8(UnitPacketPosition.AIR_FLOW) != previousPackets[index].Get8(UnitPacketPosition.AIR_FLOW))
            {
                parametersChanged = true;
            }
            else if (packet.Get8(UnitPacketPosition.WATER_FLOW) != previousPackets[index].Get8(UnitPacketPosition.WATER_FLOW))
            {
                parametersChanged = true;
            }
            else if (packet.Get16(UnitPacketPosition.MAX_PRIMARY_PARAM) != previousPackets[index].Get16(UnitPacketPosition.MAX_PRIMARY_PARAM))
            {
                parametersChanged = true;
            }
            else if (packet.Get16(UnitPacketPosition.MIN_PRIMARY_PARAM) != previousPackets[index].Get16(UnitPacketPosition.MIN_PRIMARY_PARAM))
            {
                parametersChanged = true;
            }

            for (int i = 0; i < 30; i++)
            {
                if (packet.Bytes[(int)UnitPacketPosition.DATA + i] != previousPackets[index].Bytes[(int)UnitPacketPosition.DATA + i])
                {
                    parametersChanged = true;
                    break;
                }
            }

            if (parametersChanged)
            {
                InstrumentData data = new InstrumentData();
                // Torque and the activation curve are read at the raw offsets 95 and 99 rather
                // than at named positions.
                data.TorqueLevel = packet.Get16(95);
                data.CurrentAirLevel = packet.Get8(UnitPacketPosition.AIR_FLOW);
                data.CurrentWaterLevel = packet.Get8(UnitPacketPosition.WATER_FLOW);
                data.CurrentMaxSpeedLevel = packet.Get16(UnitPacketPosition.MAX_PRIMARY_PARAM);
                data.CurrentMinSpeedLevel = packet.Get16(UnitPacketPosition.MIN_PRIMARY_PARAM);
                // Curve values above 3 match no case and leave ActivationCurve at whatever
                // InstrumentData starts with.
                switch (packet.Get16(99))
                {
                    case 0: data.ActivationCurve = ActivationCurve.NotSet; break;
                    case 1: data.ActivationCurve = ActivationCurve.Exponential; break;
                    case 2: data.ActivationCurve = ActivationCurve.Linear; break;
                    case 3: data.ActivationCurve = ActivationCurve.Square; break;
                }
                RaiseOnInstrumentDataChanged(data);
            }
        }

        bool chairMoving;
        public override bool ChairMoving { get { return chairMoving; } }
        bool backrestMoving;
        public override bool BackrestMoving { get { return backrestMoving; } }
        /// <summary>
        /// Both positions come from the newest packet that ScanPacket stored.
        /// </summary>
        internal override short ChairPosition
        {
            get
            {
                return previousPackets[lastPacket].ChairPosition;
            }
        }
        internal override short BackrestPosition
        {
            get
            {
                return previousPackets[lastPacket].BackrestPosition;
            }
        }
        /// <summary>
        /// The chair or backrest counts as moving while its position differs from one of the last
        /// 10 packets.
        /// </summary>
        void ScanChairPosition(Xo4UnitPacket packet)
        {

            bool newChairMoving = false;
            bool newBackRestMoving = false;
            short position = packet.ChairPosition;
            foreach (Xo4UnitPacket p in previousPackets)
            {
                if (position != p.ChairPosition)
                {
                    newChairMoving = true;
                    break;
                }
            }

            position = packet.BackrestPosition;
            foreach (Xo4UnitPacket p in previousPackets)
            {
                if (position != p.BackrestPosition)
                {
                    newBackRestMoving = true;
                    break;
                }
            }

            // The event fires only when either flag flips, not on every packet while the chair
            // keeps moving.
            bool changed = false;
            if (newChairMoving != chairMoving || newBackRestMoving != backrestMoving)
                changed = true;
            chairMoving = newChairMoving;
            backrestMoving = newBackRestMoving;
            if (changed)
                RaiseOnChairStateChanged(chairMoving, backrestMoving);
        }

        void ScanOpLamp(Xo4UnitPacket packet, int index)
        {
            const int OP_LAMP_POSITION = 12;
            // Only the low two bits are compared, so changes in the other bits of byte 12 raise
            // nothing.
            if ((packet.Get8(OP_LAMP_POSITION) & 3) != (previousPackets[index].Get8(OP_LAMP_POSITION) & 3))
            {
                OPLampLux wanted;
                switch (packet.Get8(OP_LAMP_POSITION) & 3)
                {
                    case 0: wanted = OPLampLux.Off; break;
                    case 1: wanted = OPLampLux.Level1; break;
                    case 2: wanted = OPLampLux.Level2; break;
                    case 3: wanted = OPLampLux.Level3; break;
                    // Masking with 3 limits the value to 0–3, so the four cases cover every value
                    // and this branch is not reached.
                    default: throw new NotSupportedException();
                }
                System.Console.WriteLine("OP lamp changed to: " + wanted);
                RaiseOnOPLampLuxChanged(wanted);
            }
        }

        void ScanPacket(object sender, EventArgs e)
        {
            // This runs on the EventQueue worker thread, once for each packet enqueued, oldest
            // first.
            Xo4UnitPacket packet = (Xo4UnitPacket)commLayer.IncommingPacketsQueue.Dequeue();

            int index;
            // index keeps the slot of the packet received just before this one, which the scanners
            // compare against.
            index = lastPacket;
            // Advances the ring with wrap-around, so slot 9 is followed by slot 0 and the oldest
            // packet is overwritten.
            if (++lastPacket == 10)
                lastPacket = 0;

            previousPackets[lastPacket] = packet;

            // Packets 1 to 10 only fill the ring. The 10th lands in slot 0, which is the last
            // empty slot. Scanning starts with packet 11, when count is already 10.
            if (count++ < 10)
            {
                return;
            }

            // This order sets the order of events for one packet: inputs first, then instrument
            // state and data, then the OP lamp.
            ScanFootControl(packet, index);
            ScanJoystick(packet, index);
            ScanSpeeder(packet, index);
            ScanInstrumentState(packet, index);
            ScanOpLamp(packet, index);
        }
    }
}
