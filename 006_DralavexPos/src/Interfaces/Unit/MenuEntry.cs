using System;

namespace Dralavex.Pos.Interfaces.Unit
{
    /// <summary>
    /// A launch-menu entry contributed by the unit: its text, its click handler and its section.
    /// </summary>
    public class MenuEntry
    {
        private string text;
        private EventHandler eventHandler;
        private MenuEntryLocation location;

        public MenuEntry(string text, EventHandler eventHandler, MenuEntryLocation location)
        {
            this.text = text;
            this.eventHandler = eventHandler;
            this.location = location;
        }

        public string Text
        {
            get { return text; }
        }

        public EventHandler EventHandler
        {
            get { return eventHandler; }
        }

        public MenuEntryLocation Location
        {
            get { return location; }
        }
    }
}
