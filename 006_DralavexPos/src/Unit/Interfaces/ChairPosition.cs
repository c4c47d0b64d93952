namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// Chair stances a user can store and the two moves (kneeling, next rinse cycle) that are
    /// derived from them. Undefined is the default.
    /// </summary>
    public enum ChairPosition
    {
        Undefined = 0,
        EntryStance,
        Intermediate,
        KneelingStance,
        NextRinseCycle,
        RinseStance,
        WorkStance
    }
}
