using Dralavex.Pos.Interfaces.Public;

namespace Dralavex.Pos.Interfaces.Unit.Graph
{
    /// <summary>The current state changed; map is its transition map, or null when there is none.</summary>
    public delegate void HandleStateChanged(object sender, TransitionMap map);

    /// <summary>The context changed; plugIns may be null.</summary>
    public delegate void HandleContextChanged(object sender, IPlugIn[] plugIns, int index, bool selected);

    public delegate void HandleSelectionChanged(int index, bool selected);

    public delegate void HandleInputActivated(IUnitInput input);

    /// <summary>Asks for a sound file to be played, e.g. "Click.wav".</summary>
    public delegate void PlaySoundEventHandler(string soundFile);
}
