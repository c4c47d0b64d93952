/*
 * Typed ICollection of PlugInDescriptor objects over an ArrayList. The loader fills one while
 * scanning and exposes it as its list of available plug-ins, and each member forwards to the inner
 * list, with casts on read.
 */
using System;
using System.Collections;

namespace Dralavex.Pos.PlugInManager.PlugInDescriptor
{
    public class PlugInDescriptorCollection : ICollection
    {
        #region Fields

        ArrayList content = new ArrayList();

        #endregion

        #region Constructor

        public PlugInDescriptorCollection()
        {
        }

        #endregion

        #region Methods & Properties

        public void Add( PlugInDescriptor pid )
        {
            content.Add( pid );
        }

        public void AddRange( PlugInDescriptor[] pids )
        {
            content.AddRange( pids );
        }

        public void Remove( PlugInDescriptor pid )
        {
            content.Remove( pid );
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when index is negative or not below Count.
        /// </summary>
        public void RemoveAt( int index )
        {
            content.RemoveAt( index );
        }

        public PlugInDescriptor this[int index]
        {
            get { return ( PlugInDescriptor )content[index]; }
            set { content[index] = value; }
        }

        /// <summary>
        /// Throws InvalidCastException if any stored element cannot be stored in an array of the
        /// given type.
        /// </summary>
        public Array ToArray( Type type )
        {
            return content.ToArray( type );
        }

        /// <summary>
        /// Returns a new array, so later changes to the collection do not show in it.
        /// </summary>
        public PlugInDescriptor[] ToArray()
        {
            return ( PlugInDescriptor[] )content.ToArray( typeof( PlugInDescriptor ) );
        }

        #endregion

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
