/*
 * Keeps an ordered list of AppDomainInfo objects in an ArrayList and exposes typed add, remove,
 * index and enumeration members over it, together with count, copy and sync-root members that
 * forward straight to that list.
 */
using System;
using System.Collections;

namespace Dralavex.Pos.PlugInManager
{
    public class AppDomainInfoCollection
    {
        /// <summary>
        /// Backing store; holds entries in insertion order and accepts null and duplicate entries.
        /// </summary>
        private ArrayList content = new ArrayList();

        public AppDomainInfoCollection()
        {
        }

        public void Add( AppDomainInfo adi )
        {
            content.Add( adi );
        }

        public void AddRange( AppDomainInfo[] range )
        {
            content.AddRange( range );
        }

        public void Remove( AppDomainInfo adi )
        {
            // Removes only the first entry equal to adi and does nothing when none matches.
            content.Remove( adi );
        }

        public void Clear()
        {
            content.Clear();
        }

        public AppDomainInfo this[int index]
        {
            get { return (AppDomainInfo)content[index]; }
            set { content[index] = value; }
        }

        #region ICollection Members

        public bool IsSynchronized
        {
            get { return false; }
        }

        public int Count
        {
            get { return content.Count; }
        }

        public void CopyTo( Array array, int index )
        {
            content.CopyTo( array, index );
        }

        public object SyncRoot
        {
            get { return content.SyncRoot; }
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return content.GetEnumerator();
        }

        #endregion
    }
}
