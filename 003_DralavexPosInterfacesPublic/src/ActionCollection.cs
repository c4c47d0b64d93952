/*
 * Holds a plug-in's actions in an ArrayList and exposes them through ICollection, passing every
 * call straight to that list. Because it derives from MarshalByRefObject, code in another
 * application domain reaches it by reference rather than by copy.
 */
using System;
using System.Collections;

namespace Dralavex.Pos.Interfaces.Public
{
	/// <summary>
    /// Contains all <code>IAction</code>s of a plug in.
	/// </summary>
	public class ActionCollection : MarshalByRefObject, ICollection
	{
        /// <summary>
        /// Contains all <code>IAction</code>s.
        /// </summary>
        public ArrayList Content
        {
            // Returns the live list itself, so anything added through it bypasses the IAction type
            // of Add.
            get
            {
                return content;
            }
        }

        private ArrayList content = new ArrayList();

		public ActionCollection()
		{
		}

		public void Add(IAction action)
		{
			content.Add(action);
		}

        public void AddRange(IAction[] actions)
        {
            content.AddRange(actions);
        }

		public void Clear()
		{
			content.Clear();
		}

		/// <summary>
		/// The getter casts, so an item that is not an IAction, added through Content, throws
		/// InvalidCastException here.
		/// </summary>
		public IAction this[int index]
		{
			get
			{
				return (IAction)content[index];
			}
			set
			{
				content[index] = value;
			}
		}

        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        public int Count
        {
            get
            {
                return content.Count;
            }
        }

        public void CopyTo(Array array, int index)
        {
            content.CopyTo(array, index);
        }

        public object SyncRoot
        {
            get
            {
                return content.SyncRoot;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return content.GetEnumerator();
        }

        /// <summary>
        /// A null lease means the remoting lifetime never expires, so a remote proxy to the
        /// collection stays usable however long it is idle.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            return null;
        }
	}
}
