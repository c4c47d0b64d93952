namespace Dralavex.Pos.Interfaces.Unit.Graph.Context
{
    /// <summary>
    /// What a context controller tells the unit's context handlers, and what it takes back from
    /// them (SelectedIndex, SelectedIsActivated).
    /// </summary>
    public struct ContextStateInfo
    {
        public string Name;
        public ContextState NextState;
        public int SelectedIndex;
        public bool SelectedIsActivated;
        public int IndexOfDefaultPlugIn;
    }
}
