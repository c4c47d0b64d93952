/*
 * Typed ICollection of PlugIn objects backed by an ArrayList; every member forwards to that list,
 * and the indexer casts on read.
 */
using System;
using System.Collections;

using Dralavex.Pos.PlugInManager.PlugInDescriptor;

namespace Dralavex.Pos.PlugInManager
{
    public class PlugInCollection : ICollection
    {
        #region Fields

        private ArrayList content = new ArrayList();

        #endregion

        #region Constructor

        public PlugInCollection()
        {
        }

        #endregion

        #region Methods & Properties

        public void Add( PlugIn pi )
        {
            content.Add( pi );
        }

        public void Remove( PlugIn pi )
        {
            // Removes the first equal entry only and does nothing when it is absent.
            content.Remove( pi );
        }

        public PlugIn this[int index]
        {
            get { return (PlugIn)content[index]; }
            set { content[index] = value; }
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// Always false: the list has no locking, so callers sharing it across threads must lock on
        /// SyncRoot themselves.
        /// </summary>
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

        /// <summary>
        /// The ArrayList enumerator throws InvalidOperationException if the collection is changed
        /// during enumeration.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return content.GetEnumerator();
        }

        #endregion
    }
}
