/*
 * Drives one loaded plug-in through a state graph. Each unit input is looked up in the current
 * state's transition map; the mapped actions are executed on press or released on release, and the
 * current state moves to the transition's target. Initialize loads the plug-in and builds or
 * receives the graph, then InitializeGraph resolves every action reference to an IAction, which
 * fills referenceToActionMap and the Actions list and resets the current state. Input depends on
 * that map being built. Load passes saved or default data to the plug-in while the working
 * directory is the plug-in's own; GetData, Remove and Unload release it.
 */
using System;
using Dralavex.Pos.PlugInManager;
using System.Collections;
using Dralavex.Pos.Interfaces.Unit.Graph.PlugIn;
using Dralavex.Pos.Interfaces.Unit;
using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.Interfaces.Unit.References;
using Dralavex.Pos.Interfaces.Unit.NavigationChange;
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.Interfaces.Unit.Graph;
using System.Diagnostics;
using Dralavex.Pos.UserInterface.Common;
using System.Collections.Generic;
using System.Windows.Forms;
using Dralavex.Pos.Application.Configurations;
using System.IO;

namespace Dralavex.Pos.PlugInManager.Core
{
    public class PlugInController
    {
        #region Event
        public event Interfaces.Unit.Graph.HandleStateChanged StateChangedEvent;
        /// <summary>
        /// currentState must already be set by InitializeGraph or ResetCurrentState, since its
        /// TransitionMap is what listeners receive.
        /// </summary>
        internal void RaiseStateChangedEvent()
        {
            if (StateChangedEvent != null)
            {
                StateChangedEvent(this, currentState.TransitionMap);
            }
        }
        #endregion
        #region Variables
        /// <summary>
        /// One deactivation action shared by all controllers; every controller keys it under id -1
        /// and appends it to its Actions list.
        /// </summary>
        static private DeactivateAction deactivateAction = new DeactivateAction();
        private PlugInGraph graph;
        private PlugInState currentState;
        private IPlugIn plugIn;
        /// <summary>
        /// Maps action reference ids to resolved actions. InitializeGraph clears and refills it,
        /// and Input reads it when a transition fires.
        /// </summary>
        Dictionary<int, IAction> referenceToActionMap = new Dictionary<int, IAction>();
        /// <summary>
        /// Holds the plug-in's own actions followed by deactivateAction, in that order.
        /// </summary>
        ArrayList actions = new ArrayList();
        /// <summary>
        /// Saved data for single-instance plug-ins, searched by Load for a matching reference name
        /// and version.
        /// </summary>
        private SingleInstancePlugInDataCollection singleInstanceDataCollection;
        #endregion
        #region Properties
        public IPlugIn PlugIn
        {
            get
            {
                return plugIn;
            }
        }

        /// <summary>
        /// Builds a new array on each call, so changing it leaves the controller's list alone.
        /// </summary>
        public IAction[] Actions
        {
            get
            {
                return (IAction[])actions.ToArray(typeof(IAction));
            }
        }

        public PlugInGraph Graph
        {
            get
            {
                return graph;
            }
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy; each InitializeGraph clears and refills
        /// it.
        /// </summary>
        public Dictionary<int, IAction> ReferenceToActionMap
        {
            get
            {
                return referenceToActionMap;
            }
        }

        public PlugInState CurrentState
        {
            get
            {
                return currentState;
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Initialize must run before Load, Input or Unload, because plugIn and graph are only set
        /// there.
        /// </summary>
        public PlugInController(SingleInstancePlugInDataCollection singleInstanceDataCollection)
        {
            this.singleInstanceDataCollection = singleInstanceDataCollection;
        }
        #endregion
        #region Mehods
        #region Load
        /// <summary>
        /// Loads the plug-in using its own PlugInController.
        /// </summary>
        public void Load()
        {
            // The plug-in's directory is current only while loading; the finally block restores
            // the previous one even when loading throws.
            string currentDirectory = SetWorkingDirectory();
            try
            {
                PlugIn plugInWrapper = (PlugIn)plugIn;
                if (plugInWrapper.PlugInDescription.IsSingleInstance) // single instance
                {
                    // For later instances of a single-instance plug-in no Load call is made here
                    // at all.
                    if (plugInWrapper.Instances == 1) // first instance loaded
                    {
                        // try to find this plug-in's data in the single instance data collection
                        byte[] savedData = null;
                        foreach (SingleInstancePlugInData data in singleInstanceDataCollection)
                        {
                            // Without a match, savedData stays null. With several matches, the last
                            // one found is used.
                            if (data.PlugInReferenceName == plugInWrapper.ReferenceName &&
                                data.PlugInVersion == plugInWrapper.Version)
                            {
                                savedData = data.Data;
                            }
                        }
                        // savedData may still be null here when the collection held no entry for
                        // this reference name and version.
                        plugIn.Load(GetHashCode(), savedData);
                    }
                }
                else // multiple instances
                {
                    byte[] data;
                    // Data stored by GetData takes priority over the graph's Defaults.
                    if (graph.PlugIn.Data != null)
                    {
                        data = graph.PlugIn.Data;
                    }
                    else
                    {
                        data = graph.PlugIn.Defaults;
                    }

                    plugIn.Load(GetHashCode(), data);
                }
            }
            catch (Exception ex)
            {
                // Load errors are shown and swallowed, so the caller isn't told that loading
                // failed.
                ErrorForm.Show(ex, true);
            }
            finally
            {
                Directory.SetCurrentDirectory(currentDirectory);
            }
        }
        #endregion

        #region Initialize(graph)
        /// <summary>
        /// Reuses a stored graph. The descriptor defaults are applied at most once, because the
        /// flag is cleared after the attempt whether or not a mapping was found.
        /// </summary>
        public void Initialize(PlugInGraph graph)
        {
            // A null result from the loader becomes PlugInNotFoundException before graph is
            // replaced.
            plugIn = Dralavex.Pos.PlugInManager.PlugInManager.Loader.Load(graph.PlugIn);
            if (plugIn == null)
            {
                throw new PlugInNotFoundException();
            }

            this.graph = graph;

            // initialize from descriptor if graph.InitializeFromDescriptor is set
            if (graph.InitializeFromDescriptor)
            {
                if (!Core.DefaultMap.SetDefaultConfiguration(plugIn, graph, graph.Unit.Name, graph.Unit.UnitInputSet))
                {
                    string message = "No default configuration could be found for this plug-in / unit. You should configure the inputs for this plug-in.";
                    string title = "No default configuration found";
                    MessageBox.Show(message, title, MessageBoxButtons.OK);
                }
                graph.InitializeFromDescriptor = false;
            }

            InitializeGraph();
        }
        #endregion
        #region Initialize(descriptor, unit)
        /// <summary>
        /// Builds a new graph with one state named "AUTO" as its initial state, fills it from the
        /// descriptor defaults, then applies the current user's navigation preference.
        /// </summary>
        public void Initialize(PlugInDescriptor.PlugInDescriptor description, Dralavex.Pos.Interfaces.Unit.References.UnitReference unit)
        {
            plugIn = Dralavex.Pos.PlugInManager.PlugInManager.Loader.Load(description);
            if (plugIn == null)
            {
                throw new PlugInNotFoundException();
            }

            graph = new PlugInGraph(unit, new PlugInInstanceReference(description.ReferenceName, description.Version));

            // add the default state to the state collection
            graph.States.Add(new PlugInState(graph, "AUTO"));
            graph.InitialState = graph.States[0];

            // set the default configuration, if none found show error
            if (!DefaultMap.SetDefaultConfiguration(plugIn, graph, unit.Name, unit.UnitInputSet))
            {
                string message = "No default configuration could be found for this plug-in / unit. You should configure the inputs for this plug-in.";
                string title = "No default configuration found";
                MessageBox.Show(message, title, MessageBoxButtons.OK);
            }

            // InitializeGraph runs before UpdateNavigation so the action map and current state
            // exist, and again afterwards so that changes made to the graph are resolved too.
            InitializeGraph();

            PlugInGraphHelperMethods.UpdateNavigation(graph, UserManager.Instance.CurrentUser.NavigationPreference, UserManager.Instance.CurrentUser.DefaultActivationDeactiationInput);
            InitializeGraph();
        }
        #endregion

        /// <summary>
        /// Unlike the descriptor overload of Initialize, this also raises StateChangedEvent so
        /// listeners receive the rebuilt map.
        /// </summary>
        public void UpdateNavigationPreference(NavigationPreference np, Xo4UnitInput defaultActivationDeactiationInput)
        {
            InitializeGraph();
            PlugInGraphHelperMethods.UpdateNavigation(graph, np, defaultActivationDeactiationInput);
            InitializeGraph();
            RaiseStateChangedEvent();
        }
        #region SetGraph
        /// <summary>
        /// Swaps the graph without reloading the plug-in. References are resolved against the
        /// already loaded plugIn, and the state resets to the new graph's initial state.
        /// </summary>
        public void SetGraph(PlugInGraph graph)
        {
            this.graph = graph;
            InitializeGraph();
            RaiseStateChangedEvent();
        }
        #endregion

        #region ResetCurrentState
        /// <summary>
        /// Leaves the action map untouched; Input calls this when a deactivation is released.
        /// </summary>
        public void ResetCurrentState()
        {
            currentState = graph.InitialState;
        }
        #endregion

        #region InitializeTransition
        /// <summary>
        /// Id -1 resolves to the shared deactivateAction. Other ids are matched against the
        /// plug-in's actions by Id, or, when UsingId is false, by ReferenceName against UniqueName.
        /// Unresolved references are reported and removed from the transition.
        /// </summary>
        private void InitializeTransition(PlugInTransition transition)
        {
            if (transition == null)
            {
                return;
            }

            // Removals wait until after the loop, because transition.Actions is being enumerated
            // while it is checked.
            List<Dralavex.Pos.Interfaces.Unit.References.ActionReference> temporaryRemovalList = new List<Dralavex.Pos.Interfaces.Unit.References.ActionReference>();

            foreach (Dralavex.Pos.Interfaces.Unit.References.ActionReference actionReference in transition.Actions)
            {
                // look in base actions
                if (actionReference.Id == -1)
                {
                    transition.Container = deactivateAction;
                    // When an id appears in several transitions, the first action added for it
                    // stays in the map.
                    if (!referenceToActionMap.ContainsKey(actionReference.Id))
                    {
                        referenceToActionMap.Add(actionReference.Id, deactivateAction);
                    }
                }
                // look in plugin actions
                else
                {
                    IAction action = null;
                    foreach (IAction plugInAction in plugIn.Actions.Content)
                    {
                        if (actionReference.UsingId)
                        {
                            if (plugInAction.Id == actionReference.Id)
                            {
                                action = plugInAction;
                                break;
                            }
                        }
                        else
                        {
                            if (plugInAction.ReferenceName == actionReference.UniqueName)
                            {
                                action = plugInAction;
                                // The reference is rewritten to use the found Id, so later
                                // initializations match by Id and no longer use the name.
                                actionReference.Id = action.Id;
                                actionReference.UsingId = true;
                                break;
                            }
                        }
                    }
                    if (action == null)
                    {
                        MessageBox.Show(string.Format("Cannot find action '{0}' in plug-in '{1}'. The action reference will be deleted.", actionReference.Id, plugIn.Name));
                        temporaryRemovalList.Add(actionReference);
                    }
                    else
                    {
                        // With several references, Container is overwritten each time and ends up
                        // as the last resolved action.
                        transition.Container = action;
                        if (!referenceToActionMap.ContainsKey(actionReference.Id))
                        {
                            referenceToActionMap.Add(actionReference.Id, action);
                        }
                    }
                }
            }

            foreach (Dralavex.Pos.Interfaces.Unit.References.ActionReference actionReference in temporaryRemovalList)
            {
                transition.Actions.Remove(actionReference);
            }
        }
        #endregion

        #region InitializeGraph
        /// <summary>
        /// Per controller, so one plug-in's intermediate-treatment mode leaves the others alone.
        /// </summary>
        private bool bTreatmentIntermediate = false;
        /// <summary>
        /// Rebuilds the action list and id map from scratch, then resolves every transition of
        /// every state; null transitions are skipped. Calling it discards whatever state the
        /// controller was in.
        /// </summary>
        private void InitializeGraph()
        {
            referenceToActionMap.Clear();
            actions.Clear();

            foreach (IAction action in this.plugIn.Actions)
            {
                actions.Add(action);
            }

            // deactivateAction always comes last, after the plug-in's own actions.
            actions.Add(deactivateAction);

            foreach (PlugInState state in graph.States)
            {
                foreach (PlugInTransition transition in state.TransitionMap.Values)
                {
                    InitializeTransition(transition);
                }
            }

            currentState = graph.InitialState;
        }
        #endregion

        #region CheckForValidity
        /// <summary>
        /// Checks in order: the graph, its States, that States is non-empty, and InitialState.
        /// Then, for each state, it checks for a non-null TransitionMap and a target for each
        /// non-null transition in DefaultTransitionMap and TransitionMap. The first failure throws;
        /// a missing target in TransitionMap throws a plain Exception rather than
        /// IncompleteGraphException.
        /// </summary>
        private void CheckForValidity()
        {
            if (graph == null)
            {
                throw new IncompleteGraphException("PlugInController: graph object is null");
            }

            if (graph.States == null)
            {
                throw new IncompleteGraphException("PlugInController: graph.States object is null");
            }

            if (graph.States.Count == 0)
            {
                throw new IncompleteGraphException("PlugInController: graph.States is empty");
            }

            if (graph.InitialState == null)
            {
                throw new IncompleteGraphException("PlugInController: InitialState is null");
            }

            foreach (PlugInState state in graph.States)
            {
                if (state.TransitionMap == null)
                {
                    throw new IncompleteGraphException("PlugInController: graph.state[?].TransitionMap object is null");
                }

                if (state.DefaultTransitionMap != null)
                {
                    foreach (PlugInTransition transition in state.DefaultTransitionMap.Values)
                    {
                        if (transition != null)
                        {
                            if (transition.TargetState == null)
                            {
                                throw new IncompleteGraphException("PlugInController: TargetState of default transition is null");
                            }
                        }
                    }
                }

                foreach (PlugInTransition transition in state.TransitionMap.Values)
                {
                    if (transition != null)
                    {
                        if (transition.TargetState == null)
                        {
                            throw new Exception("PlugInController: TargetState of transition is null");
                        }
                    }
                }
            }

            if (graph.InitialState == null)
            {
                throw new Exception("InitialState cannot be null");
            }
        }
        #endregion

        #region GetData
        /// <summary>
        /// Set once GetData has unloaded the plug-in, so Remove doesn't unload it a second time.
        /// </summary>
        private bool unloadedByGetData = false;
        /// <summary>
        /// The plug-in's data comes from unloading it, so the plug-in is no longer loaded
        /// afterwards. The data is stored on graph.PlugIn, where Load picks it up for
        /// multi-instance plug-ins.
        /// </summary>
        public PlugInGraph GetData()
        {
            // retrieve data from the plug-in
            graph.PlugIn.Data = Dralavex.Pos.PlugInManager.PlugInManager.Loader.Unload(plugIn);
            unloadedByGetData = true;
            return graph;
        }
        #endregion

        #region Remove
        /// <summary>
        /// Removes the plug-in but does NOT retrieve data.
        /// </summary>
        public void Remove()
        {
            if (!unloadedByGetData)
            {
                Dralavex.Pos.PlugInManager.PlugInManager.Loader.Unload(plugIn);
            }
        }
        #endregion

        #region Unload
        /// <summary>
        /// Clears Container on every non-null transition. States and action references stay in
        /// place, so InitializeGraph can resolve them again.
        /// </summary>
        public void Unload()
        {
            foreach (PlugInState state in graph.States)
            {
                foreach (PlugInTransition transition in state.TransitionMap.Values)
                {
                    if (transition != null)
                    {
                        transition.Container = null;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Handles one press or release of a unit input against the current state. Returns true
        /// only when a deactivation reference fired on release.
        /// </summary>
        public bool Input(IUnitInput input)
        {
            bool bReleaseDeactivation = false;
            PlugInState stateIntermediate = null;
            PlugInTransition transition = currentState.TransitionMap[input];
            // A null transition means the input does nothing in this state; no event is raised.
            if (transition != null)
            {
                // Releases are ignored unless the transition fires on release; presses always go
                // through.
                if (transition.FireOnRelease == false && input.Released == true)
                {
                    return false;
                }
                foreach (Dralavex.Pos.Interfaces.Unit.References.ActionReference actionReference in transition.Actions)
                {
                    // Id -21 switches the controller into intermediate mode. On release it also
                    // releases that action and finds the state named "Intermediate", keeping the
                    // last one with that name.
                    if (actionReference.Id == -21)
                    {
                        bTreatmentIntermediate = true;
                        IAction actionIntermediate = referenceToActionMap[actionReference.Id];
                        if (input.Released == true)
                        {
                            foreach (PlugInState pluginState in graph.States)
                            {
                                if (pluginState.Name == "Intermediate")
                                {
                                    stateIntermediate = pluginState;
                                }
                            }
                            Trace.Assert(stateIntermediate != null);
                            actionIntermediate.Release();
                        }
                    }
                    else if (actionReference.Id == -1)
                    {
                        // Deactivation acts only on release: it notifies the plug-in, leaves
                        // intermediate mode and returns to the initial state. The state change
                        // below then keeps it there, since outside intermediate mode only presses
                        // move.
                        if (input.Released == true)
                        {
                            bReleaseDeactivation = true;
                            this.PlugIn.Deactivated();
                            bTreatmentIntermediate = false;
                            ResetCurrentState();
                        }
                    }
                    else
                    {
                        // Ordinary actions run Execute on press and Release on release. Exceptions
                        // are shown and swallowed, so the remaining references in the transition
                        // still run.
                        IAction action = referenceToActionMap[actionReference.Id];
                        if (action != null)
                        {
                            try
                            {
                                if (input.Released)
                                {
                                    action.Release();
                                }
                                else
                                {
                                    action.Execute();
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorForm.Show(ex, true);
                            }
                        }
                        else
                        {
                            throw new PlugInNotFoundException();
                        }
                    }
                }
                // In intermediate mode, a found Intermediate state wins; otherwise a release moves
                // to the target and ends the mode, while a press stays put. Outside intermediate
                // mode, a press with target S moves to S, and its release leaves the state at S.
                if (bTreatmentIntermediate)
                {
                    if (stateIntermediate != null)
                    {
                        this.currentState = stateIntermediate;
                    }
                    else if (input.Released == true && transition.TargetState != null)
                    {
                        bTreatmentIntermediate = false;
                        this.currentState = transition.TargetState;
                    }
                }
                else if (input.Released == false && transition.TargetState != null)
                {
                    this.currentState = transition.TargetState;
                }
                // play sound if this is an activation
                if (!input.Released)
                {
                    SystemController.PlaySound("Click.wav");
                }
                RaiseStateChangedEvent();
            }
            return bReleaseDeactivation;
        }        
        #region Set Working Directory
        /// <summary>
        /// Returns the previous working directory so the caller can restore it, as Load does in its
        /// finally block.
        /// </summary>
        public string SetWorkingDirectory()
        {
            PlugIn plugInWrapper = (PlugIn)plugIn;
            string currentDirectory = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(plugInWrapper.PlugInDescription.Directory);
            return currentDirectory;
        }
        #endregion
        #endregion
    }
}
