/*
 * Routes discrete press and release input from an action to callbacks that subclasses register.
 * Each callback fires on press, on release, or only on a release that follows a press. Execute and
 * Release walk the registered list in order and pass each entry the input, and ActionInvokedInfo
 * keeps each callback's state between calls. The constructors store a numeric id and set
 * ReferenceName from the runtime type, so a subclass gets its own namespace and class name.
 */
using System;
using System.Collections;
using System.Drawing;

namespace Dralavex.Pos.Interfaces.Public
{
    /// <summary>
    /// When does the action need to fire? On execution, release or both?
    /// </summary>
    public enum ActionFireEvent
    {
        /// <summary>
        /// Fires only on a release that follows a press; a release with no press before it is
        /// ignored.
        /// </summary>
        ExecuteRelease,
        ReleaseOnly,
        ExecuteOnly
    };

    public delegate void ActionInvokedDelegate();

    /// <summary>
    /// Pairs one registered callback with its fire rule and remembers whether a press has been
    /// seen, so each registration tracks its own press and release.
    /// </summary>
    class ActionInvokedInfo
    {
        private ActionInvokedDelegate actionInvokedDelegate;
        private ActionFireEvent fireEvent;
        private bool executeReceived = false;
        private InputBindingRestriction inputBindingRestriction;
        public InputBindingRestriction InputBindingRestriction
        {
            get { return inputBindingRestriction; }
        }


        internal ActionInvokedDelegate ActionInvokedDelegate
        {
            get { return actionInvokedDelegate; }
        }

        internal ActionFireEvent FireEvent
        {
            get { return fireEvent; }
        }

        internal ActionInvokedInfo(
            ActionInvokedDelegate dlg,
            ActionFireEvent evt)
        {
            actionInvokedDelegate = dlg;
            fireEvent = evt;
        }

        /// <summary>
        /// Trace for ExecuteRelease: a press sets executeReceived to true, and a second press
        /// leaves it true without firing. The next release fires once and clears the flag. A
        /// release with nothing pending sets the flag to false and does not fire.
        /// </summary>
        internal void Input(bool release)
        {
            switch (fireEvent)
            {
                case ActionFireEvent.ExecuteOnly:  // Not running release
                    if (!release)
                    {
                        actionInvokedDelegate();
                    }
                    break;
                case ActionFireEvent.ReleaseOnly:
                    if (release)
                    {
                        actionInvokedDelegate();
                    }
                    break;
                case ActionFireEvent.ExecuteRelease:
                    if (executeReceived)
                    {
                        if (release)
                        {
                            actionInvokedDelegate();
                            executeReceived = false;
                        }
                    }
                    else
                    {
                        // Only reached while no press is pending, so a press arms the callback and
                        // a release leaves it disarmed.
                        executeReceived = !release;
                    }

                    break;
                default:
                    break;
            }
        }
    }

	/// <summary>
    /// Contains the basic implementation of an action.
	/// </summary>
	[Serializable()]
	public abstract class ActionBase : DisplayableBase, IAction
    {
        private int id;
        private string referenceName;
        private InputBindingRestriction inputBindingRestriction;

        private bool allowInUserConfiguration = true;

        /// <summary>
        /// Holds ActionInvokedInfo entries in registration order; registering the same delegate
        /// twice adds two entries, and it then fires once for each entry.
        /// </summary>
        ArrayList actionDelegates = new ArrayList();

        protected void RegisterActionDelegate(ActionInvokedDelegate dlg, ActionFireEvent evt)
        {
            ActionInvokedInfo actionInvokedInfo = new ActionInvokedInfo(dlg, evt);

            actionDelegates.Add(actionInvokedInfo);
        }

        /// <summary>
        /// Walks backwards so that RemoveAt does not shift entries not yet visited; it removes
        /// every entry for the delegate, and does nothing if there is none.
        /// </summary>
        protected void UnregisterActionDelegate(ActionInvokedDelegate dlg)
        {
            for (int i = this.actionDelegates.Count - 1; i >= 0; i--)
            {
                ActionInvokedInfo actionInvokedInfo = (ActionInvokedInfo)this.actionDelegates[i];
                // Delegate equality compares target and method, so a new delegate built from the
                // same method on the same object still matches.
                if (actionInvokedInfo.ActionInvokedDelegate == dlg)
                {
                    this.actionDelegates.RemoveAt(i);
                }
            }
        }

        #region accessors

        /// <summary>
        /// Indicates that this action has continuous value to be used with continuous inputs.
        /// </summary>
        public virtual void ExecuteContinuous(Int32 value)
        { }

        /// <summary>
        /// Indicates that this action is fired (by a discrete input).
        /// </summary>
        public virtual void Execute()
        {
            // Count is read again on every pass, so an entry that a callback adds during this loop
            // is also given the press.
            for (Int32 i = 0; i < actionDelegates.Count; i++)
            {
                ((ActionInvokedInfo)actionDelegates[i]).Input(false);
            }
        }

        /// <summary>
        /// Indicates that this action is released (by a discrete input).
        /// </summary>
        public virtual void Release()
        {
            // Same walk as Execute, but each entry receives a release, which is what completes an
            // ExecuteRelease pair.
            for (Int32 i = 0; i < actionDelegates.Count; i++)
            {
                ((ActionInvokedInfo)actionDelegates[i]).Input(true);
            }
        }

        /// <summary>
        /// Restricts this action to a specific input type.
        /// </summary>
        public InputBindingRestriction InputBindingRestriction
        {
            get { return inputBindingRestriction; }
            set { inputBindingRestriction = value; }
        }

        /// <summary>
        /// Indicates whether this action is allowed to be configured by the user.
        /// </summary>
        public bool AllowInUserConfiguration
        {
            get { return allowInUserConfiguration; }
            set { allowInUserConfiguration = value; }
        }

        /// <summary>
        /// A unique number that is designed the action. Normally it's defined as 
        /// const int outside the Action class.
        /// </summary>
        public Int32 Id
        {
            get { return id; }
        }

        /// <summary>
        /// A unique string that identifies the action.
        /// </summary>
        public string ReferenceName
        {
            get
            {
                return referenceName;
            }
            set
            {
                referenceName = value;
            }
        }

        /// <summary>
        /// Sets <see>ReferenceName</see> with the namespace and 
        /// classname of this action.
        /// </summary>
        private void SetReferenceName()
        {
            Type t = this.GetType();
            // Uses the runtime type, so an action class Demo in namespace X.Y gets the name
            // "X.Y.Demo" even though this base sets it.
            ReferenceName = t.Namespace + "." + t.Name;
        }
        #endregion

        #region constructors
		/// <summary>
		/// Passes "unknown" as the display name because this overload takes none.
		/// </summary>
		protected ActionBase(Int32 id) : base("unknown")
		{
			this.id = id;
            SetReferenceName();
		}

		/// <summary>
		/// The order of these two steps does not matter, since SetReferenceName does not read id.
		/// </summary>
		protected ActionBase(Int32 id, string name) : base(name)
		{
            SetReferenceName();
			this.id = id;
		}

		protected ActionBase(Int32 id, string name, Image image) : base(name, image)
		{
            SetReferenceName();
			this.id = id;
		}

		protected ActionBase(Int32 id, string name, Image image, string description) : base(name, image, description)
		{
            SetReferenceName();
            this.id = id;
		}
        #endregion
	}
}
