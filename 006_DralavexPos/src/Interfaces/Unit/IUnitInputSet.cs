namespace Dralavex.Pos.Interfaces.Unit
{
    /// <summary>
    /// The complete, fixed set of inputs a unit can raise. Every transition map of a graph for the
    /// unit has one slot per input of this set. The contract an implementation keeps:
    /// <list type="bullet">
    /// <item><c>Count</c> is the number of inputs; <c>Get(int)</c> takes an index 0..Count-1, always
    /// in the same order (TransitionMap.Content uses the same index).</item>
    /// <item>Every input the unit raises, pressed and released, is in the set, each with its own
    /// <c>IUnitInput.Id</c>; the Ids are unique and stable, because maps match inputs by Id (maps and
    /// their inputs are serialized and cloned).</item>
    /// <item><c>Get(string)</c> finds an input by the name plug-in descriptors use for it and
    /// returns null for an unknown name.</item>
    /// <item><c>GetPressed</c> returns, for a released input, the pressed input of the same button
    /// (matched by Id, the argument may be a deserialized copy), and any other input unchanged. A
    /// released input shares the transition stored under its pressed input.</item>
    /// <item>The implementation is [Serializable] (it is stored in the user's graphs).</item>
    /// </list>
    /// </summary>
    public interface IUnitInputSet
    {
        int Count { get; }

        IUnitInput Get(int index);

        IUnitInput Get(string name);

        IUnitInput GetPressed(IUnitInput input);
    }
}
