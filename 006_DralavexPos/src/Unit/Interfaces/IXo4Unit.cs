namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// What plug-ins reach of the treatment unit (exposed as service XO_CARE_XO_4_UNIT_CONTROLLER).
    /// </summary>
    public interface IXo4Unit
    {
        INurseCallController NurseCall { get; }

        /// <summary>Plays unit sound 1 to 6.</summary>
        void PlaySound(int sound);
    }
}
