namespace Dralavex.Pos.Interfaces.Unit
{
    /// <summary>
    /// The launch-menu section an entry goes to. UNIT_WINDOW and HELP_WINDOW are the unit's names
    /// for WindowsMenu and HelpMenu.
    /// </summary>
    public enum MenuEntryLocation
    {
        ActionMenu,
        ConfigurationMenu,
        WindowsMenu,
        HelpMenu,
        UNIT_WINDOW = WindowsMenu,
        HELP_WINDOW = HelpMenu
    }
}
