namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// The unit's nurse call light.
    /// </summary>
    public interface INurseCallController
    {
        /// <summary>Calls for ms milliseconds; ignored while a call runs.</summary>
        void MakeNurseCall(int ms);

        void BeginNurseCall();

        void EndNurseCall();
    }
}
