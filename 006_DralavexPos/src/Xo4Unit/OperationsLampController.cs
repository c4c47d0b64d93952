/*
 * Drives an Xo4Unit's operations lamp by putting ushort commands on the unit's comm layer outgoing
 * queue; no method here waits for or reads a reply. Stepping the intensity goes through the unit's
 * user settings: the stored level is advanced first and then mapped to a numeric level, so the
 * saved setting and the sent command always agree.
 */
using System;


namespace Dralavex.Pos.Xo4Unit
{
    public class OperationsLampController : Dralavex.Pos.Unit.Interfaces.IOperationsLampController
    {
        Xo4Unit unit;
        public OperationsLampController(Xo4Unit unit)
        {
            this.unit = unit;
        }

        #region IOperationsLampController Members

        public void OperationsLampTurnOff()
        {
            unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)Layers.UnitCommand.OperationsLampOff);
        }

        /// <summary>
        /// Cycles Light to Medium to MediumHigh and back to Light. For example, a stored Medium
        /// becomes MediumHigh, which then sends OperationsLampLevel3. A stored value outside these
        /// three matches no case, so the setting stays as it was and no command is sent.
        /// </summary>
        public void OperationsLampNextLevel()
        {
            switch (unit.UserSettings.OperationsLampIntensityLevel)
            {
                case Dralavex.Pos.Unit.Interfaces.OperationsLampIntensityLevels.Light:
                    unit.UserSettings.OperationsLampIntensityLevel = Dralavex.Pos.Unit.Interfaces.OperationsLampIntensityLevels.Medium;
                    break;
                case Dralavex.Pos.Unit.Interfaces.OperationsLampIntensityLevels.Medium:
                    unit.UserSettings.OperationsLampIntensityLevel = Dralavex.Pos.Unit.Interfaces.OperationsLampIntensityLevels.MediumHigh;
                    break;
                case Dralavex.Pos.Unit.Interfaces.OperationsLampIntensityLevels.MediumHigh:
                    unit.UserSettings.OperationsLampIntensityLevel = Dralavex.Pos.Unit.Interfaces.OperationsLampIntensityLevels.Light;
                    break;
            }

            setOperationsLampIntensityToUserSettingsValue();
        }

        /// <summary>
        /// Maps the stored level to 1, 2 or 3 for OperationsLampTurnOn; only those three values are
        /// ever passed, so the range check there never throws from this path.
        /// </summary>
        private void setOperationsLampIntensityToUserSettingsValue()
        {
            switch (unit.UserSettings.OperationsLampIntensityLevel)
            {
                case Dralavex.Pos.Unit.Interfaces.OperationsLampIntensityLevels.Light:
                    OperationsLampTurnOn(1);
                    break;
                case Dralavex.Pos.Unit.Interfaces.OperationsLampIntensityLevels.Medium:
                    OperationsLampTurnOn(2);
                    break;
                case Dralavex.Pos.Unit.Interfaces.OperationsLampIntensityLevels.MediumHigh:
                    OperationsLampTurnOn(3);
                    break;
            }
        }

        public void OperationsLampTurnOn(int level)
        {
            // Levels outside 1 to 3 throw before anything is queued, which is why the switch below
            // needs no default case.
            if (level < 1 || level > 3) throw new System.IndexOutOfRangeException("Operations lamp level out of range");

            switch (level)
            {
                case 1:
                    unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)Layers.UnitCommand.OperationsLampLevel1);
                    break;
                case 2:
                    unit.commLayer.OutgoingCommandsQueue.Enqueue((ushort)Layers.UnitCommand.OperationsLampLevel2);
                    break;
                case 3:
                    unit.commLayer.OutgoingCommandsQueue.Enqueue((ushort)Layers.UnitCommand.OperationsLampLevel3);
                    break;
            }
        }

        /// <summary>
        /// Unlike OperationsLampNextLevel, this neither reads nor changes the stored user setting.
        /// </summary>
        public void OperationsLampOnLastLevel()
        {
            unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)Layers.UnitCommand.OperationsLampLastLevel);
        }

        public void OperationsLampContiniousTriggerOn()
        {
            unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)Layers.UnitCommand.OperationsLampSwitchOn);
        }

        public void OperationsLampContiniousTriggerOff()
        {
            unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)Layers.UnitCommand.OperationsLampSwitchOff);
        }

        #endregion


    }
}
