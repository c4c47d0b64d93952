using System;
using System.Collections;

namespace Dralavex.Utillities.LaunchMenu
{
    /// <summary>
    /// An entry of the launch menu. It either runs a handler, opens a URL, or holds sub-items that
    /// open in a cascading list (an entry may have both a handler and sub-items). The handler gets
    /// the LaunchItem itself as sender, after the item was marked selected among its siblings.
    /// </summary>
    public class LaunchItem
    {
        private string text;
        private EventHandler click;
        private string url;
        private LaunchItem parent;
        private ArrayList itemList = new ArrayList();
        private bool isSelected;

        public LaunchItem(string text, EventHandler click)
        {
            this.text = text;
            this.click = click;
        }

        public LaunchItem(string text, string url)
        {
            this.text = text;
            this.url = url;
        }

        public LaunchItem(string text, LaunchItem[] children)
            : this(text, (EventHandler)null, children)
        {
        }

        public LaunchItem(string text, EventHandler click, LaunchItem[] children)
        {
            this.text = text;
            this.click = click;
            foreach (LaunchItem child in children)
            {
                child.parent = this;
                itemList.Add(child);
            }
        }

        public string Text
        {
            get { return text; }
        }

        /// <summary>
        /// The item whose sub-list holds this one; null for a top-level item.
        /// </summary>
        public LaunchItem Parent
        {
            get { return parent; }
        }

        /// <summary>
        /// The sub-items, in order.
        /// </summary>
        public ArrayList ItemList
        {
            get { return itemList; }
        }

        /// <summary>
        /// True for the item clicked last among its siblings.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
        }

        /// <summary>
        /// Marks this item selected and its siblings not, then runs the handler or opens the URL. A
        /// URL that cannot be opened is ignored.
        /// </summary>
        internal void PerformClick()
        {
            if (parent != null)
            {
                foreach (LaunchItem sibling in parent.itemList)
                {
                    sibling.isSelected = false;
                }
            }
            isSelected = true;

            if (click != null)
            {
                click(this, EventArgs.Empty);
            }
            else if (url != null)
            {
                try
                {
                    System.Diagnostics.Process.Start(url);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
