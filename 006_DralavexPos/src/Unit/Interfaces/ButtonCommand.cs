namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// Command words queued for the instrument buttons. The values are the unit's command words
    /// (see Layers.UnitCommand); the auto-mode words are those Xo4Unit sends for the same settings.
    /// </summary>
    public enum ButtonCommand
    {
        /// <summary>Carries no command; the packet still takes the new mode byte.</summary>
        SetProgram = 0x00,
        DisableAutoForward = 0x90,
        EnableAutoForward = 0x91,
        DisableAutoReverse = 0x92,
        EnableAutoReverse = 0x93,
        ChipBlow = 0xA8,
        ClearProgramMemory = 0xD0
    }
}
