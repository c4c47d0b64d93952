namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// The unit's chair, as handed out by the unit's Chair property.
    /// </summary>
    public interface IChairController
    {
    }
}
