/*
 * Keeps PlugInController objects in an ArrayList behind typed Add, Insert, Remove and indexer
 * members, while exposing the untyped ICollection and IEnumerable interfaces. Each member forwards
 * directly to the list. Order is therefore insertion order, duplicates and null are accepted, and
 * bad indexes raise ArrayList's ArgumentOutOfRangeException.
 */
using System;
using System.Collections;
using Dralavex.Pos.PlugInManager;

namespace Dralavex.Pos.PlugInManager.Core
{
    public class PlugInControllerCollection : ICollection
    {
        ArrayList content = new ArrayList();

        #region Constructors
        public PlugInControllerCollection() { }
        #endregion

        #region Add
        public void Add(PlugInController pic)
        {
            content.Add(pic);
        }

        /// <summary>
        /// A null array throws ArgumentNullException; null elements inside it are added as they
        /// are.
        /// </summary>
        public void AddRange(PlugInController[] pics)
        {
            content.AddRange(pics);
        }
        #endregion

        #region Remove
        /// <summary>
        /// Removes only the first entry equal to pic and does nothing when it isn't present.
        /// </summary>
        public void Remove(PlugInController pic)
        {
            content.Remove(pic);
        }
        #endregion

        #region Insert
        public void Insert(int index, PlugInController pic)
        {
            content.Insert(index, pic);
        }
        #endregion

        #region RemoveAt
        public void RemoveAt(int index)
        {
            content.RemoveAt(index);
        }
        #endregion

        #region this[int index]
        public PlugInController this[int index]
        {
            get
            {
                return (PlugInController)content[index];
            }
            set
            {
                content[index] = value;
            }
        }
        #endregion

        #region IndexOf
        /// <summary>
        /// Returns -1 when the controller isn't in the collection.
        /// </summary>
        public int IndexOf(PlugInController pic)
        {
            return content.IndexOf(pic);
        }
        #endregion

        #region ToArray()
        /// <summary>
        /// Builds a new typed array, so changes to it leave the collection alone.
        /// </summary>
        public PlugInController[] ToArray()
        {
            return (PlugInController[])content.ToArray(typeof(PlugInController));
        }
        #endregion

        #region ICollection implementation

        #region IsSynchronized
        /// <summary>
        /// Reports false for this plain ArrayList, so callers sharing it across threads must lock
        /// SyncRoot themselves.
        /// </summary>
        public bool IsSynchronized
        {
            get
            {
                return content.IsSynchronized;
            }
        }
        #endregion

        #region Count
        public int Count
        {
            get
            {
                return content.Count;
            }
        }
        #endregion

        #region CopyTo
        public void CopyTo(Array array, int index)
        {
            content.CopyTo(array, index);
        }
        #endregion

        #region SyncRoot
        public object SyncRoot
        {
            get
            {
                return content.SyncRoot;
            }
        }
        #endregion

        #endregion

        #region IEnumerable implementation

        #region GetEnumerator
        /// <summary>
        /// Yields untyped objects. Adding or removing items during enumeration makes the enumerator
        /// throw InvalidOperationException.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return content.GetEnumerator();
        }
        #endregion

        #endregion

    }
}
