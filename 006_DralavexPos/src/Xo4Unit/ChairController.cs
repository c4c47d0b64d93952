/*
 * Turns chair requests into 16-bit commands on the unit's outgoing command queue. There are manual
 * up, down and stop commands, raw position commands that pack a 12-bit value with a chair or
 * backrest flag bit, and presets. A preset's height, angle, flush, lamp and lumbar options come
 * from the unit's user chair settings. Every preset request goes through GotoPosition, and
 * ChairTo(ChairPosition) sits in front of it to drop repeated entry or intermediate requests and
 * to release the emergency stop before a rinse cycle. The class tracks the current and previous
 * preset and a rinse flag that makes repeated rinse-cycle requests alternate.
 */
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.Xo4Unit.Layers;

namespace Dralavex.Pos.Xo4Unit
{
	public class ChairController : IChairController
	{		
		/// <summary>
		/// Owner unit: its comm layer queue receives every command, and its scan layer supplies
		/// input events and positions.
		/// </summary>
		private Xo4Unit unit;
		/// <summary>
		/// Values outside 0-4095 wrap: 4100 &amp; 0xFFF is 4, and -1 becomes 4095.
		/// </summary>
		private static readonly int CHAIR_BACKREST_MASK = 0xFFF;		// mask for when setting chair or backrest to position 0-4095
		private static readonly int CHAIR_POSITION_BIT = 0x1000;	// bit for setting position chair using position command
		private static readonly int BACKREST_POSITION_BIT = 0x2000;	// bit for setting backrest using position command

		/// <summary>
		/// Preset the last GotoPosition call aimed at; m_eOldPos holds the one before it, which
		/// kneeling stance returns to.
		/// </summary>
		private ChairPosition m_eCurrentChairPos;
		private ChairPosition m_eOldPos;
		private UnitInput lastInput;
		/// <summary>
		/// Holds the last preset sent through ChairTo(ChairPosition); manual moves and StopChair
		/// reset it so the same entry or intermediate preset can be sent again.
		/// </summary>
		int lastPositionCommand = -1;	// -1 == unset
		/// <summary>
		/// When true, the next NextRinseCycle request goes to rinse stance, and when false, to work
		/// stance; manual moves and other presets set it back to true.
		/// </summary>
		bool chairToRinse = true;

		public ChairController(Xo4Unit unit)
		{
			this.m_eCurrentChairPos = ChairPosition.Undefined;
			this.m_eOldPos = ChairPosition.Undefined;            
			this.unit = unit;
			// Input events reach this instance from construction on; nothing in this class
			// unsubscribes.
			this.unit.ScanLayer.OnInput += HandleOnInput;
		}

		void HandleOnInput(UnitInput input, bool released)
		{
			// Keeps only the latest input; the released flag is not looked at.
			lastInput = input;
		}

		// send xo4 position command
		private void ChairTo(int position, bool stopBackrest)
		{
			unchecked
			{
				// Example: position 100 gives (100 & 0xFFF) | 0x1000 = 0x1064 = 4196; the result
				// never exceeds 0x1FFF, so it fits in the ushort.
				ushort sPos = (ushort)((CHAIR_BACKREST_MASK & position) | CHAIR_POSITION_BIT);
				unit.CommLayer.OutgoingCommandsQueue.Enqueue(sPos);
			}
			
		}

		// send xo4 position command
		private void BackrestTo(int position, bool stopChair)
		{
			unchecked
			{
				// Same packing with the backrest bit: angle 100 gives 0x2064 = 8292.
				ushort sPos = (ushort)((CHAIR_BACKREST_MASK & position) | BACKREST_POSITION_BIT);
				unit.CommLayer.OutgoingCommandsQueue.Enqueue(sPos);
			}

		}
		// CMD 0xB8 move chair up or increase backrest angle
		public void ChairUp()
		{
			// Any manual movement re-arms the rinse toggle, so the next rinse-cycle request goes
			// to rinse stance.
			chairToRinse = true;
			unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.ChairUp);
		}
		//CMD 0xB9 move chair down or decrease backrest angle
		public void ChairDown()
		{
			chairToRinse = true;
			unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.ChairDown);
		}
		//CMD 0xBC stop all movement
		public void Stop()
		{
			// ChairStop and BackrestStop both route here, so stopping either axis sends the same
			// stop command.
			unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.ChairStop);
		}
		public void ChairStop()
		{
			Stop();
		}
		// CMD 0xB6 move backrest up
		public void BackrestUp()
		{
			chairToRinse = true;
			unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.BackrestUp);
		}
		// CMD 0xB7 move backrest down
		public void BackrestDown()
		{
			chairToRinse = true;
			unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.BackrestDown);
		}
		//CMD 0xBC stop all movement
		public void BackrestStop()
		{
			Stop();
		}



		/// <summary>
		/// Sends set or clear for automatic flush and for lamp according to the given preset's
		/// settings, so both are always sent. The lumbar emptying command is sent only when that
		/// setting is on, and it returns true in exactly that case; GotoPosition passes the value
		/// back to its caller.
		/// </summary>
		private bool setChairAutoFeatures(ChairPosition position)
		{
			// Auto Flush
			if (Xo4Unit.Instance.UserSettings.ChairSettings.GetAutoFlush(position))
			{
				unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.SetAutomaticFlush);
			}
			else
			{
				unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.ClearAutomaticFlush);
			}

			// Auto lamp
			if (Xo4Unit.Instance.UserSettings.ChairSettings.GetAutoTurnOnLamp(position))
			{
				unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.SetAutomaticLamp);
			}
			else
			{
				unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.ClearAutomaticLamp);
			}

			bool returnValue = false;

			// Auto Empty Lumbar
			if (Xo4Unit.Instance.UserSettings.ChairSettings.GetEmptyLumbar(position))
			{
				unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.EmptyLumbar);
				// Return true if initializing chair instead of going to a known position
				returnValue = true;
			}

			return returnValue;
		}
		// sends a Chair and/or Backrest position command 
		public bool GotoPosition(ChairPosition position)
		{
			bool returnValue = false;
			// Queued before anything else, so running motion is halted before the auto-feature and
			// position commands that follow.
			unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.StopChair);	// stop first
			ChairPosition posToGo = position;
			if (position == ChairPosition.KneelingStance)
			{
				chairToRinse = true;
				// Auto features follow the previous preset when one is known, otherwise the
				// kneeling settings.
				if (this.m_eOldPos != ChairPosition.Undefined)	
				{
					returnValue = setChairAutoFeatures(this.m_eOldPos);
				}
				else
				{
					returnValue = setChairAutoFeatures(ChairPosition.KneelingStance);
				}

				// Take out lower arms
				unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.ChairToKneelingStance);
				// Kneeling is not recorded as the current preset: with current Work and old Entry,
				// a kneeling request leaves current Entry and old Work.
				posToGo = this.m_eOldPos;
			}
			else if (position == ChairPosition.NextRinseCycle)
			{
				// The first request while the flag is set goes to rinse stance and clears it; the
				// next goes to work stance and sets it again.
				if (chairToRinse)
				{
					returnValue = setChairAutoFeatures(ChairPosition.RinseStance);
					chairToRinse = false;
					
					ChairTo(Xo4Unit.Instance.UserSettings.ChairSettings.GetHeight(ChairPosition.RinseStance), false);
					BackrestTo(Xo4Unit.Instance.UserSettings.ChairSettings.GetAngle(ChairPosition.RinseStance), false);
					unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.RinseActivationOn);

					posToGo = ChairPosition.RinseStance;
				}
				else
				{
					returnValue = setChairAutoFeatures(ChairPosition.WorkStance);
					chairToRinse = true;
										
					ChairTo(Xo4Unit.Instance.UserSettings.ChairSettings.GetHeight(ChairPosition.WorkStance), false);
					BackrestTo(Xo4Unit.Instance.UserSettings.ChairSettings.GetAngle(ChairPosition.WorkStance), false);
					unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.RinseActivationOn);

					posToGo = ChairPosition.WorkStance;
				}
			}
			else if (Xo4Unit.Instance.UserSettings.ChairSettings.IsInitialized(position))
			{
				returnValue = setChairAutoFeatures(position);
				
				ChairTo(Xo4Unit.Instance.UserSettings.ChairSettings.GetHeight(position), false);
				BackrestTo(Xo4Unit.Instance.UserSettings.ChairSettings.GetAngle(position), false);
				unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.RinseActivationOn);
				chairToRinse = true;
			}

			// keep track of where we are
			this.m_eOldPos = this.m_eCurrentChairPos;
			this.m_eCurrentChairPos = posToGo;

			return returnValue;
		}

		public short GetCurrentChairPosition()
		{
			return unit.ScanLayer.ChairPosition;
		}

		public short GetCurrentBackrestPosition()
		{
			return unit.ScanLayer.BackrestPosition;
		}

		// sends a Chair and/or Backrest position command 
		public bool ChairTo(ChairPosition eChairPos)
		{
			bool returnValue = false;
			switch (eChairPos)
			{
				case ChairPosition.EntryStance:
				case ChairPosition.Intermediate:
					// Entry and intermediate are dropped when they repeat the last preset sent,
					// until a manual move or StopChair resets lastPositionCommand to -1.
					if (lastPositionCommand != (int)eChairPos)
					{
						returnValue = GotoPosition(eChairPos);
						lastPositionCommand = (int)eChairPos;
					}
					break;
				case ChairPosition.NextRinseCycle:
					// The emergency stop is released first, and rinse requests are never
					// debounced, so each call advances the rinse toggle.
					RemoveEmergencyChairStop();
					returnValue = GotoPosition(eChairPos);
					lastPositionCommand = (int)eChairPos;
					break;
				default:
					returnValue = GotoPosition(eChairPos);
					lastPositionCommand = (int)eChairPos;
					break;
			}
			return returnValue;
		}

		public void StopChair()
		{
			lastPositionCommand = -1;
			Stop();
		}

		// set the emergency chair stop released, according to the last chair button pressed
		private void RemoveEmergencyChairStop()
		{
			// Picks one release command from the unit's last pressed button; buttons not listed
			// send nothing.
			switch (unit.m_eButtonPressed)
			{
				case UnitInput.RearDown:
					unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.DisableChairStopkNorth);
					break;
				case UnitInput.Transport:
					unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.DisableChairStopSouth);
					break;
				case UnitInput.BackrestUp:
					unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.DisableChairStopEast);
					break;
				case UnitInput.LeftArmInside:
					unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.DisableChairStopWest);
					break;
				case UnitInput.LeftArmOutside:
					unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.DisableChairStopLeft);
					break;
				case UnitInput.RearReset:
					unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.DisableChairStopRight);
					break;
				case UnitInput.Headrest:
					unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.DisableChairStopDown);
					break;
				case UnitInput.LowerArmLeftUp:
					unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.DisableChairStopA);
					break;
				case UnitInput.LowerArmRightUp:
					unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.DisableChairStopB);
					break;
				case UnitInput.LowerArmRightDown:
					unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.DisableChairStopJoystickNorth);
					break;
				case UnitInput.LeftLumbarExtend:
					unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.DisableChairStopJoystickSouth);
					break;
				case UnitInput.BackrestDown:
					unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.DisableChairStopJoystickEast);
					break;
				case UnitInput.FrontDown:
					unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.DisableChairStopJoystickWest);
					break;
				default:
					break;
			}
		}

		// Begin/End manual chair movement

		public void BeginMovingChairUp()
		{
			// Each Begin and End call resets lastPositionCommand, so a following entry or
			// intermediate request is sent even if it matches the last one.
			lastPositionCommand = -1;
			ChairUp();
		}
		public void EndMovingChairUp()
		{
			lastPositionCommand = -1;
			Stop();
		}
		public void BeginMovingChairDown()
		{
			lastPositionCommand = -1;
			ChairDown();
		}
		public void EndMovingChairDown()
		{
			lastPositionCommand = -1;
			Stop();
		}
		public void BeginMovingBackrestUp()
		{
			lastPositionCommand = -1;
			BackrestUp();
		}
		public void EndMovingBackrestUp()
		{
			lastPositionCommand = -1;
			Stop();
		}
		public void BeginMovingBackrestDown()
		{
			lastPositionCommand = -1;
			BackrestDown();
		}
		public void EndMovingBackrestDown()
		{
			lastPositionCommand = -1;
			Stop();
		}
	}
}
