namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// The unit's operations lamp.
    /// </summary>
    public interface IOperationsLampController
    {
        void OperationsLampTurnOff();

        /// <summary>Steps the user's stored intensity and switches the lamp to it.</summary>
        void OperationsLampNextLevel();

        /// <summary>Level 1 to 3.</summary>
        void OperationsLampTurnOn(int level);

        void OperationsLampOnLastLevel();

        void OperationsLampContiniousTriggerOn();

        void OperationsLampContiniousTriggerOff();
    }
}
