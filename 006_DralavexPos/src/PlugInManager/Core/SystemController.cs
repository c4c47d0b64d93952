using System;
using System.Collections;
using System.Windows.Forms;

using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.Interfaces.Unit;
using Dralavex.Pos.Interfaces.Unit.Graph;
using Dralavex.Pos.Interfaces.Unit.Graph.Context;
using Dralavex.Pos.Interfaces.Unit.Graph.PlugIn;
using Dralavex.Pos.Application.Library;
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.UserInterface.Common;

namespace Dralavex.Pos.PlugInManager.Core
{
    /// <summary>
    /// This object represents the instance tree (PlugIns) of the current system.
    /// </summary>
    public class SystemController
    {
        // Context event handler
        public static event PlaySoundEventHandler PlaySoundEvent;
        /// <summary>
        /// These events are static, so every SystemController instance raises through the same
        /// subscribers.
        /// </summary>
        public static event HandleContextChanged BeforeContextChangedEvent;
        public static event HandleContextChanged ContextChangedEvent;
        public static event HandleSelectionChanged SelectionChangedEvent;
        public static event HandleStateChanged StateChangedEvent;
        public static event HandleInputActivated InputActivatedEvent;

        internal static void PlaySound(string soundFile)
        {
            if (PlaySoundEvent != null)
            {
                PlaySoundEvent(soundFile);
            }
        }


        /// <summary>
        /// Forwards only events from the controller of the current state, and passes this object as
        /// sender in place of the ContextController.
        /// </summary>
        void HandleContextChangedEvent(object sender, IPlugIn[] plugIns, int index, bool selected)
        {
            if (ContextChangedEvent != null)
            {
                // The Hashtable indexer returns null for a missing key, so if the current state
                // has no controller the sender never matches and nothing is raised.
                if (sender == this.contextStateToControllerMap[currentState])
                {
                    ContextChangedEvent(this, plugIns, index, selected);
                }
            }
        }

        void HandleBeforeContextChangedEvent(object sender, IPlugIn[] plugIns, int index, bool selected)
        {
            if (BeforeContextChangedEvent != null)
            {
                if (sender == this.contextStateToControllerMap[currentState])
                {
                    BeforeContextChangedEvent(this, plugIns, index, selected);
                }
            }
        }

        void HandleSelectionChangedEvent(int index, bool selected)
        {
            if (SelectionChangedEvent != null)
            {
                SelectionChangedEvent(index, selected);
            }
        }

        /// <summary>
        /// A null current state, as after Unload, drops the event instead of throwing on the
        /// Hashtable lookup with a null key.
        /// </summary>
        void HandleStateChangedEvent(object sender, TransitionMap map)
        {
            if (this.currentState != null)
            {
                if (sender == this.contextStateToControllerMap[this.currentState])
                {
                    if (StateChangedEvent != null)
                    {
                        StateChangedEvent(this, map);
                    }
                }
            }
        }

        void HandleInputActivatedEvent(IUnitInput input)
        {
            if (InputActivatedEvent != null)
            {
                InputActivatedEvent(input);
            }
        }

        #region Private Variables
        /// <summary>
        /// Are we initializing?
        /// </summary>
        bool isInitializing = false;

        /// <summary>
        /// Holds unit specific information
        /// </summary>
        SystemSpecification specification = null;

        /// <summary>
        /// Collection of single instance plug-ins.
        /// </summary>
        private SingleInstancePlugInDataCollection singleInstancePlugInDataCollection;

        /// <summary>
        /// A graph of all the states
        /// </summary>
        private ContextGraph graph = null;

        /// <summary>
        /// Active state of the application
        /// </summary>
        private ContextState currentState = null;

        /// <summary>
        /// A hash table that coordinates states with controller objects
        /// </summary>
        private Hashtable contextStateToControllerMap = null;
        #endregion

        #region Public Properties

        public SingleInstancePlugInDataCollection SingleInstancePlugInDataCollection
        {
            get
            {
                return this.singleInstancePlugInDataCollection;
            }
        }

        /// <summary>
        /// Throws NullReferenceException before Initialize and after Unload, when currentState is
        /// null.
        /// </summary>
        public string CurrentContextState
        {
            get
            {
                return this.currentState.Name;
            }
        }

        #endregion


        #region Constructor
        public SystemController(SystemSpecification specification)
        {
            this.specification = specification;
        }

        #endregion
        #region Public Methods
        /// <summary>
        /// Initializes the system controller.
        /// </summary>
        public bool Initialize(ContextGraph contextGraph, SingleInstancePlugInDataCollection singleInstancePlugInDataCollection)
        {
            this.singleInstancePlugInDataCollection = singleInstancePlugInDataCollection;

            // The lock is held for the whole build so Input and the plug-in operations cannot run
            // against a half-filled map. It is released on both the failure return and the success
            // return, and when the build throws.
            System.Threading.Monitor.Enter(this);
            // While this is true, Input discards user input instead of queuing it.
            this.isInitializing = true;
            this.graph = contextGraph;

            try
            {
                #region Build a hash table between states and their respective controllers.
                this.contextStateToControllerMap= new Hashtable(graph.States.Count);
                // The initial state is checked before any controller is built, so this throw leaves
                // the map empty.
                if (this.graph.InitialState == null)
                {
                    throw new StateMachineException();
                }
                // The current state is set before the loop, so the events raised below find the
                // initial state's controller as the current sender and get forwarded.
                this.currentState = this.graph.InitialState;

                foreach (ContextState state in this.graph.States)
                {
                    ContextController contextController = new ContextController(state, this.SingleInstancePlugInDataCollection);

                    // Each handler checks the sender against the current state's controller, so all
                    // controllers can stay subscribed and only the active one reaches listeners.
                    contextController.ContextChangedEvent += new HandleContextChanged(HandleContextChangedEvent);
                    contextController.BeforeContextChangedEvent += new HandleContextChanged(HandleBeforeContextChangedEvent);
                    contextController.SelectionChangedEvent += new HandleSelectionChanged(HandleSelectionChangedEvent);
                    contextController.StateChangedEvent += new HandleStateChanged(HandleStateChangedEvent);
                    this.contextStateToControllerMap.Add(state, contextController);
                }
                #endregion
            }
            catch
            {
                // A build that throws accepts input again and releases the lock before the
                // exception goes on to the caller.
                this.isInitializing = false;
                System.Threading.Monitor.Exit(this);
                throw;
            }


            // A failure while raising the first events is only logged, and the method returns
            // false instead of throwing.
            try
            {
                // We have to fire these two events before we enter the first state, because the first context is not actually entered on a transition.(i.e. we ent in HandleInputLocally below.)
                ((ContextController)this.contextStateToControllerMap[this.currentState]).RaiseContextChangedEvent();
                ((ContextController)this.contextStateToControllerMap[this.currentState]).RaiseStateChangedEvent();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("ex:");
                System.Console.WriteLine(ex.Message);
                System.Threading.Monitor.Exit(this);
                return (false);
            }
            finally
            {
                // This runs on both the success and the failure path, so input is accepted again
                // either way.
                this.isInitializing = false;
            }

            System.Threading.Monitor.Exit(this);
            return (true);
        }

        /// <summary>
        /// Unloads the system controller from memory.
        /// Also unloads the Gui. (I.E. Other End of Initialized)
        /// </summary>
        public void Unload()
        {
            // Listeners get a null plug-in array and a null transition map first, so they can
            // clear their display before the controllers unload.
            System.Threading.Monitor.Enter(this);

            if (ContextChangedEvent != null)
            {
                ContextChangedEvent(this, null, 0, false);
            }

            if (StateChangedEvent != null)
            {
                StateChangedEvent(this, null);
            }


            foreach (ContextController contextController in this.contextStateToControllerMap.Values)
            {
                contextController.Unload();
            }

            // After this the current-context operations, Input included, must not be used until
            // Initialize runs again.
            this.graph = null;
            this.contextStateToControllerMap = null;
            this.currentState = null;

            System.Threading.Monitor.Exit(this);
        }

        /// <summary>
        /// Gets the current data of this object, so it may be inserted into the application login file.
        /// </summary>
        public ContextGraph GetData()
        {
            // The graph's states are rebuilt from the controllers, so the result reflects plug-ins
            // added, removed or moved since loading. State order follows Hashtable enumeration,
            // not the original order.
            System.Threading.Monitor.Enter(this);

            #region Update Context Graph Information
            // Clear the graph
            this.graph.States.Clear();

            // Update data
            foreach (ContextController c in this.contextStateToControllerMap.Values)
            {
                this.graph.States.Add(c.GetData());
            }
            #endregion
            System.Threading.Monitor.Exit(this);
            return (this.graph);
        }

        /// <summary>
        /// Passes the input on to the gui thread; ignored while initializing.
        /// </summary>
        public void Input(IUnitInput input)
        {
            // Checked before taking the lock. Input that arrives during Initialize is dropped, not
            // delayed.
            if (this.isInitializing)
            {
                return;
            }

            // Invoke is synchronous; the lock is taken on the GUI thread by the handler, so a GUI
            // thread waiting for the lock never leaves this caller waiting for the GUI thread.
            // Calling this from the GUI thread runs the handler inline.
            PlugInManager.GuiThreadForm.Invoke(new HandleInputLocallyDlg(HandleInputLocally), new object[] { input });
        }

        delegate void HandleInputLocallyDlg(IUnitInput input);

        /// <summary>
        /// This runs without the lock and applies to every context, not only the current one.
        /// </summary>
        public void UpdateNavigationPreference(NavigationPreference np, Xo4UnitInput defaultActivateDeactivateInput)
        {
            foreach (ContextController cc in this.contextStateToControllerMap.Values)
            {
                cc.UpdateNavigationPreference(np, defaultActivateDeactivateInput);
            }
        }

        #region Context Events
        public void HandleBeforeActiveInstrumentPositionChangedEvent()
        {
        }
        #endregion

        #endregion

        #region Private Methods


        /// <summary>
        /// Handles an input within the state machine.
        /// </summary>
        private void HandleInputLocally(IUnitInput input)
        {
            System.Threading.Monitor.Enter(this);
            // Any failure, including a missing controller, is shown in ErrorForm and not passed to
            // the caller, so one bad input does not stop the input loop.
            try
            {
                // Check to see if the input is handled by another state, if so, navigate to it.
                ContextTransition transition = this.currentState.TransitionMap[input];
                // A null transition means the current state keeps the input. A non-null transition
                // consumes it, and the local controller never sees it.
                if (transition == null)    // Not handled, so check to the local state.
                {
                    ContextController localController = (ContextController)this.contextStateToControllerMap[this.currentState];

                    if (localController != null)
                    {
                        localController.Input(input);
                    }
                    else
                    {
                        throw new NullReferenceException(string.Format("No context controller found for context '{0}'", this.currentState.Name));
                    }
                }
                else
                {
                    ((ContextController)this.contextStateToControllerMap[this.currentState]).ExitContext();

                    // The old context is exited while it is still current and the new one is
                    // entered after the switch. Because the event handlers filter on the current
                    // state, exit events come from the old controller and enter events from the
                    // new one.
                    this.currentState = transition.TargetState;

                    ((ContextController)this.contextStateToControllerMap[this.currentState]).EnterContext();
                }

                // This is raised both for locally handled input and for input that caused a
                // transition, but not when an exception was thrown above.
                if (InputActivatedEvent!=null)
                {
                    InputActivatedEvent(input);
                }
            }
            catch (Exception ex)
            {
                ErrorForm.Show(ex, false);
            }
            System.Threading.Monitor.Exit(this);
        }

        /// <summary>
        /// Imports an externally held plugin. (Usually for single instance plugins.)
        /// </summary>
        public PlugInGraph Import(ExportedPlugInData epd)
        {
            System.Threading.Monitor.Enter(this);
            PlugInGraph retval = null;

            // A missing controller gives a null result instead of an error.
            ContextController controller = (ContextController)this.contextStateToControllerMap[this.currentState];

            if (controller != null)
            {
                retval = controller.Import(epd);
            }

            System.Threading.Monitor.Exit(this);

            return (retval);
        }

        /// <summary>
        /// Imports an externally held plugin
        /// </summary>
        public PlugInGraph ImportFromFile()
        {
            System.Threading.Monitor.Enter(this);
            PlugInGraph retval = null;

            ContextController controller = (ContextController)this.contextStateToControllerMap[this.currentState];

            if (controller != null)
            {
                retval = controller.ImportFromFile();
            }

            // A failure to create the short-cut only shows a message box. The imported plug-in
            // graph is still returned.
            try
            {
                if (retval != null)
                {
                    // The short-cut is created while this lock is held. Monitor locks are
                    // reentrant, so nested calls back into this instance on the same thread do not
                    // block.
                    PlugInManager.SystemController.GetCurrentContext().CreateShortCut(retval.PlugIn);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Exception: " + ex.GetType().ToString());
                System.Console.WriteLine("Message: " + ex.Message);
                System.Console.WriteLine(ex.StackTrace);

                MessageBox.Show("Failed to add short-cut");
            }

            System.Threading.Monitor.Exit(this);

            return (retval);
        }
        /// <summary>
        /// Exports a plugIn located in the current state.
        /// </summary>
        public void Export(IPlugIn plugIn)
        {
            System.Threading.Monitor.Enter(this);

            ContextController controller = (ContextController)this.contextStateToControllerMap[this.currentState];

            if (controller != null)
            {
                controller.Export(plugIn);
            }

            System.Threading.Monitor.Exit(this);
        }

        /// <summary>
        /// Marks the indicated PlugIn as the default in the current context.
        /// </summary>
        public void MakeDefaultInCurrentContext(IPlugIn plugIn)
        {
            System.Threading.Monitor.Enter(this);

            ContextController controller = (ContextController)this.contextStateToControllerMap[this.currentState];

            if (controller != null)
            {
                controller.MakeDefault(plugIn);
            }

            System.Threading.Monitor.Exit(this);
        }

        /// <summary>
        /// Adds the plugIn to the indicated context.
        /// </summary>
        public void AddPlugInToSpecificState(string context, PlugInDescriptor.PlugInDescriptor plugIn, PlugInGraph plugInGraph)
        {
            System.Threading.Monitor.Enter(this);

            // The named context is looked up in the graph, so it does not have to be the current
            // state.
            ContextState state = this.graph.FindState(context);

            if (state == null)
            {
                // The lock is released before each message box, so other threads are not blocked
                // while the dialog is open.
                System.Threading.Monitor.Exit(this);
                MessageBox.Show(string.Format("Could not find context '{0}'", context));
                return;
            }

            ContextController controller = (ContextController)this.contextStateToControllerMap[state];

            if (controller == null)
            {
                System.Threading.Monitor.Exit(this);
                MessageBox.Show(string.Format("Could not find context controller associated with state '{0}'", context));
                return;
            }

            if (controller != null)
            {
                // The unit comes from the specification passed to the constructor, not from the
                // graph given to Initialize.
                controller.AddPlugIn(plugIn, this.specification.ContextGraph.Unit);
            }

            System.Threading.Monitor.Exit(this);
        }

        /// <summary>
        /// Adds the plugIn to the current context.
        /// </summary>
        public PlugInGraph AddPlugInToCurrentContext(PlugInDescriptor.PlugInDescriptor plugIn)
        {
            System.Threading.Monitor.Enter(this);

            ContextController controller = (ContextController)this.contextStateToControllerMap[this.currentState];
            PlugInGraph plugInGraph = null;
            if (controller != null)
            {
                plugInGraph = controller.AddPlugIn(plugIn, this.specification.ContextGraph.Unit);
            }

            System.Threading.Monitor.Exit(this);

            return (plugInGraph);
        }

        /// <summary>
        /// Removes the plugIn from the current context.
        /// </summary>
        public void RemovePlugInFromCurrentContext(IPlugIn plugIn)
        {
            System.Threading.Monitor.Enter(this);

            ContextController controller = (ContextController)this.contextStateToControllerMap[this.currentState];

            if (controller != null)
            {
                // The remove flags passed here are fixed for removals made through the current
                // context.
                controller.RemovePlugIn(plugIn, true, false);
            }

            System.Threading.Monitor.Exit(this);
        }

        /// <summary>
        /// Moves the plugIn to the right within the current context.
        /// </summary>
        public void MoveRightInCurrentContext(IPlugIn plugIn)
        {
            System.Threading.Monitor.Enter(this);

            ContextController controller = (ContextController)this.contextStateToControllerMap[this.currentState];

            if (controller != null)
            {
                controller.MoveRight(plugIn);
            }

            System.Threading.Monitor.Exit(this);
        }

        /// <summary>
        /// Moves the plugIn to the left within the current context.
        /// </summary>
        public void MoveLeftInCurrentContext(IPlugIn plugIn)
        {
            System.Threading.Monitor.Enter(this);

            ContextController controller = (ContextController)this.contextStateToControllerMap[this.currentState];

            if (controller != null)
            {
                controller.MoveLeft(plugIn);
            }

            System.Threading.Monitor.Exit(this);
        }

        /// <summary>
        /// Gets the current context controller
        /// </summary>
        public ContextController GetCurrentContext()
        {
            // No lock is taken here. The result can be null if the current state has no
            // controller, and the lookup throws once Unload has cleared the map.
            return((ContextController)this.contextStateToControllerMap[this.currentState]);
        }

        /// <summary>
        /// Gets the controller of the indicated plugIn in the current context
        /// </summary>
        public PlugInController GetPlugInController(IPlugIn plugIn)
        {
            System.Threading.Monitor.Enter(this);
            ContextController controller = (ContextController)this.contextStateToControllerMap[this.currentState];

            if (controller != null)
            {
                // The lock is released before asking the controller, so that lookup runs
                // unsynchronized.
                System.Threading.Monitor.Exit(this);
                return (controller.GetPlugInController(plugIn));
            }
            else
            {
                System.Threading.Monitor.Exit(this);
                return (null);
            }
        }
        #endregion
    }
}
