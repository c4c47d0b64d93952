/*
 * Defines what the host calls on an action: its identity and configuration flags, and three input
 * entry points. ExecuteContinuous takes a continuous value, while Execute and Release take a
 * discrete press and release.
 */
namespace Dralavex.Pos.Interfaces.Public
{
    /// <summary>
    /// Factors that impact input bindings.
    /// </summary>
    public enum InputBindingRestriction
    {
        None,
        ContinuousInputsOnly,
        DiscreteInputsOnly,
        /// <summary>
        /// AdcOnly and IncOnly share their underlying values with the two names above, so either
        /// name compares equal to its partner.
        /// </summary>
        AdcOnly = ContinuousInputsOnly,
        IncOnly = DiscreteInputsOnly
    }

    /// <summary>
    /// Interface to cast to use on PosService.
    /// </summary>
    public interface IAction : IDisplayable
    {
        int Id { get; }
        string ReferenceName { get; }
        bool AllowInUserConfiguration { get; }
        InputBindingRestriction InputBindingRestriction { get; }
        void ExecuteContinuous(int value);
        void Execute();
        void Release();
    }
}
