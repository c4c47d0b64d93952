namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// The unit's instruments and their programs, as handed out by the unit's InstrumentSetup
    /// property.
    /// </summary>
    public interface IInstrumentSetupController
    {
    }
}
