namespace Dralavex.Pos.Interfaces.Unit
{
    /// <summary>
    /// One input of a unit, e.g. a foot-control button or its release. See IUnitInputSet for the
    /// rules on Id and on pressed/released pairs. A press/release pair shares one FriendlyName.
    /// </summary>
    public interface IUnitInput
    {
        /// <summary>Unique and stable within the unit's input set.</summary>
        int Id { get; }

        string FriendlyName { get; }

        bool Released { get; }

        UnitInputType Type { get; }
    }
}
