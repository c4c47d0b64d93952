/*
 * Runs one navigation context of plug-ins. It builds a PlugInController for each plug-in graph of
 * a ContextState and keeps them in an ordered list, together with a selected index and a flag
 * saying whether that selection is activated. Unit input goes straight to the activated plug-in;
 * when none is activated, it is routed through the context's intermediate graph, whose transitions
 * ConfigureIntermediateState binds to shortcut, activate, next and previous containers. Every
 * Selected, Deselected, Activated and Deactivated callback runs with the controller's working
 * directory set, and the old directory is restored afterwards. The constructor calls Initialize,
 * while EnterContext and ExitContext bracket each visit to the context.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.Interfaces.Unit;
using Dralavex.Pos.Application.Localization;
using Dralavex.Pos.Application.Configurations;
using Dralavex.Pos.Application.Library;
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.Interfaces.Unit.References;
using Dralavex.Pos.Interfaces.Unit.Graph;
using Dralavex.Pos.Interfaces.Unit.Graph.Intermediate;
using Dralavex.Pos.Interfaces.Unit.Graph.Context;
using Dralavex.Pos.Interfaces.Unit.Graph.PlugIn;
using Dralavex.Pos.Interfaces.Unit.NavigationChange;
using Dralavex.Pos.PlugInManager.PlugInDescriptor;
using Dralavex.Pos.UserInterface.Common;
using System.Collections.Generic;

namespace Dralavex.Pos.PlugInManager.Core
{
	/// <summary>
	/// Holds the plug-in list, selection and intermediate navigation state of a single context, and
	/// raises events so views can follow changes to the list, the selection and the active
	/// transition map.
	/// </summary>
	public class ContextController
	{
		#region Events
		/// <summary>
		/// Raised before the plug-in list or its order changes, with the current plug-ins,
		/// selection and activated flag. GetData raises it with a null list, index 0 and false.
		/// </summary>
		public event HandleContextChanged BeforeContextChangedEvent;
		/// <summary>
		/// Raised after the plug-in list, its order or the selection set changes, with the same
		/// arguments as the before event.
		/// </summary>
		public event HandleContextChanged ContextChangedEvent;
		/// <summary>
		/// Carries the selected index and whether that plug-in is activated.
		/// </summary>
		public event HandleSelectionChanged SelectionChangedEvent;
		/// <summary>
		/// Carries the transition map that applies now: the intermediate state's map while no
		/// plug-in is activated, otherwise the one forwarded from the selected controller.
		/// </summary>
		public event HandleStateChanged StateChangedEvent;
		public event HandleInputActivated InputActivatedEvent;

		private void HandleContextChangedEvent(object sender, IPlugIn[] plugIns, int index, bool selected)
		{
			if (ContextChangedEvent != null)
			{
				ContextChangedEvent(this, plugIns, index, selected);
			}
		}

		/// <summary>
		/// Every controller created here subscribes this handler. A change is forwarded only when
		/// the sender is the selected, activated controller and the context has an intermediate
		/// state, so a non-selected plug-in changing state raises nothing.
		/// </summary>
		private void HandleStateChangedEvent(object sender, TransitionMap map)
		{
            if (intermediateCurrentState != null && StateChangedEvent != null &&
                selectedIndex >= 0 && selectedIndex < this.plugInControllers.Count &&
                this.plugInControllers[selectedIndex] == sender  &&
                selectedIsActivated)
            {
                StateChangedEvent(this, map);
            }
		}

		private void HandleSelectionChangedEvent(int index, bool selected)
		{
			if (SelectionChangedEvent != null)
			{
				SelectionChangedEvent(index, selected);
			}
		}

		private void HandleInputActivatedEvent(IUnitInput input)
		{
            if (InputActivatedEvent != null)
            {
                InputActivatedEvent(input);
            }
		}
		#endregion

		#region Fields
        /// <summary>
        /// The state this controller was built from. Initialize prunes plug-ins that fail to load
        /// from it, and GetData refills its plug-in list and intermediate graph.
        /// </summary>
        ContextState state;
		/// <summary>
		/// Handed to every PlugInController this class creates.
		/// </summary>
		SingleInstancePlugInDataCollection singleInstanceDataCollection;
		Hashtable idToActionMap = new Hashtable();
		ActivateAction activatePlugInAction;
		NextPlugInAction nextPlugInAction;
		PreviousPlugInAction previousPlugInAction;
		/// <summary>
		/// Maps each shortcut action reference to the controller it resolved to. It is cleared and
		/// rebuilt by ConfigureIntermediateState.
		/// </summary>
		Hashtable actionReferenceToPlugInControllerMap = new Hashtable();
		IntermediateGraph intermediateGraph;
		/// <summary>
		/// Null when the context has no intermediate graph. It is reset to the initial state by
		/// ConfigureIntermediateState and by Input when a plug-in hands control back, and advanced
		/// by released inputs.
		/// </summary>
		IntermediateState intermediateCurrentState;
        /// <summary>
        /// Order matters: next and previous navigation, MoveLeft and MoveRight, and selectedIndex
        /// all refer to positions in this list.
        /// </summary>
        PlugInControllerCollection plugInControllers;
        /// <summary>
        /// Position in plugInControllers of the selected plug-in; it is 0 on a new controller.
        /// </summary>
        int selectedIndex;
        /// <summary>
        /// True means input goes to the selected plug-in; false means input drives the intermediate
        /// graph.
        /// </summary>
        bool selectedIsActivated;
		#endregion

		public string Name
		{
			get
			{
				return state.Name;
			}
		}

		public PlugInController[] PlugInControllers
		{
			get
			{
				return this.plugInControllers.ToArray();
			}
		}

        /// <summary>
        /// Builds a new array in list order on every call, so its indices line up with
        /// selectedIndex.
        /// </summary>
        public IPlugIn[] PlugIns
        {
            get
            {
                IPlugIn[] plugIns = new IPlugIn[plugInControllers.Count];
                for (int i = 0; i < plugInControllers.Count; i++)
                {
                    plugIns[i] = plugInControllers[i].PlugIn;
                }

                return plugIns;
            }
        }

		public IntermediateGraph IntermediateGraph
		{
			get
			{
				return intermediateGraph;
			}

			// Assigning a graph rebuilds all transition containers and restarts navigation at that
			// graph's initial state.
			set
			{
                intermediateGraph = value;
				ConfigureIntermediateState();
			}
		}

		public int SelectedIndex
		{
			get
			{
				return selectedIndex;
			}

			// Any out-of-range value falls back to 0. For example, 5 with three controllers gives
			// 0. Setting this calls no plug-in callback and raises no event.
			set
			{
                if ((value < 0) || (value >= this.plugInControllers.Count))
                {
                    selectedIndex = 0;
                }
                else
                {
                    selectedIndex = value;
                }
			}
		}

        #region Internal event raisers

        /// <summary>
        /// Passes the current plug-in array, selection and activated flag to listeners.
        /// </summary>
        internal void RaiseBeforeContextChangedEvent()
        {
            if (BeforeContextChangedEvent != null)
            {
                BeforeContextChangedEvent(this, this.PlugIns, this.selectedIndex, selectedIsActivated);
            }
        }

        internal void RaiseContextChangedEvent()
        {
            if (ContextChangedEvent != null)
            {
                ContextChangedEvent(this, this.PlugIns, this.selectedIndex, selectedIsActivated);
            }
		}

		/// <summary>
		/// When a plug-in is activated, that controller first raises its own state change, so
		/// listeners get its map before the selection notification.
		/// </summary>
		internal void RaiseSelectionChangedEvent()
		{
            if (this.selectedIsActivated)
            {
                this.plugInControllers[selectedIndex].RaiseStateChangedEvent();
            }
			if (SelectionChangedEvent != null)
			{
				SelectionChangedEvent(this.selectedIndex, selectedIsActivated);
			}
        }

        /// <summary>
        /// Picks the map source from the activated flag. With no plug-in activated the intermediate
        /// map is sent; otherwise the selected controller raises its own change, and only if the
        /// index is in range.
        /// </summary>
        internal void RaiseStateChangedEvent()
        {
            if (this.selectedIsActivated == false)
            {
                // Want to raise state changed on intermediate state
                if (intermediateCurrentState != null && StateChangedEvent != null)
                {
                    StateChangedEvent(this, intermediateCurrentState.TransitionMap);
                }
            }
            else
            {
                if (selectedIndex >= 0 && selectedIndex < this.plugInControllers.Count)
                {
                    this.plugInControllers[selectedIndex].RaiseStateChangedEvent();
                }
            }
        }

        #endregion

        /// <summary>
        /// Initialize runs here, so construction throws IncompleteGraphException when the state or
        /// its graphs are incomplete.
        /// </summary>
        public ContextController(ContextState state, SingleInstancePlugInDataCollection singleInstanceDataCollection)
		{
            this.state = state;
			this.singleInstanceDataCollection = singleInstanceDataCollection;
            Initialize();
		}

        /// <summary>
        /// Checks the graph before anything is built. The state and its transition map must exist.
        /// Intermediate checks run only when the intermediate graph has at least one state, so a
        /// missing or empty intermediate graph passes. There, an initial state is required, and
        /// every non-null transition must name a target state.
        /// </summary>
        private void CheckForValidity()
        {
            if (state == null)
            {
                throw new IncompleteGraphException("ContextController: State is null");
            }

            if (state.TransitionMap == null)
            {
                throw new IncompleteGraphException("ContextController: Transition map is null");
            }

            if ((state.IntermediateGraph != null)
                && (state.IntermediateGraph.States.Count > 0))
            {
                if (state.IntermediateGraph.InitialState == null)
                {
                    throw new IncompleteGraphException("ContextController: Intermediate graph initial state is null");
                }

                if (state.IntermediateGraph.States == null)
                {
                    throw new IncompleteGraphException("ContextController: Intermediate states is null");
                }

                if (state.IntermediateGraph.States.Count == 0)
                {
                    throw new IncompleteGraphException("ContextController: No intermediate states defined");
                }

                foreach (IntermediateState s in state.IntermediateGraph.States)
                {
                    // Null slots in a transition map are allowed; they mean the input has no
                    // transition.
                    foreach (IntermediateTransition transition in s.TransitionMap.Values)
                    {
                        if (transition != null)
                        {
                            if (transition.TargetState == null)
                            {
                                throw new IncompleteGraphException("ContextController: Intermediate transition targetstate is null");
                            }
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Builds a fresh controller list from the state's plug-in graphs. Each controller is
		/// initialised, registered, loaded and subscribed. A graph whose plug-in is not found is
		/// reported and dropped from the state, while any other exception from a controller
		/// propagates. Afterwards the default plug-in is selected, intermediate containers are
		/// bound, and the optional ContextLoad hook may override the selection.
		/// </summary>
		public void Initialize()
		{
            CheckForValidity();
            activatePlugInAction = new ActivateAction();
            previousPlugInAction = new PreviousPlugInAction();
            nextPlugInAction = new NextPlugInAction();
            plugInControllers = new PlugInControllerCollection();
            PlugInController defaultController = null;
			// Failing graphs are only collected during the loop, because removing them from
			// state.PlugIns while enumerating it would make the enumerator throw.
			ArrayList removedPlugInGraphs = new ArrayList();
            foreach (PlugInGraph g in state.PlugIns)
            {
                try
                {
                    PlugInController plugInController = new PlugInController(this.singleInstanceDataCollection);
                    plugInController.Initialize(g);

                    // Take note to default plug-in
                    if (g.IsDefault)
                    {
                        // When several graphs are marked default, the last one seen wins.
                        defaultController = plugInController;
                    }

                    // The controller is registered before Load and before it joins the list.
                    PlugInRegistry.Instance.Insert(plugInController);
                    plugInController.Load();
                    plugInController.StateChangedEvent += new HandleStateChanged(HandleStateChangedEvent );
                    this.plugInControllers.Add(plugInController);
                }
                catch (PlugInNotFoundException)
                {
                    string caption = Strings.STR_FAILED_TO_LOAD_PLUG_IN;
                    string description = string.Format(Strings.STR_FAILED_TO_LOAD_PLUG_IN_MSG, g.PlugIn.Name);

                    WarningForm.Show(caption, description);

					removedPlugInGraphs.Add(g);
                    continue;
                }
			}

			// Remove faulty plug-in graphs
			foreach (PlugInGraph p in removedPlugInGraphs)
			{
				state.PlugIns.Remove(p);
			}

            // Take note to index of default plug-in
            if (defaultController != null)
            {
                // Without a default graph, selectedIndex keeps its current value, which is 0 on a
                // fresh controller.
                selectedIndex = plugInControllers.IndexOf(defaultController);
            }

            // Configure intermediate graph
            this.intermediateGraph = state.IntermediateGraph;
            // On a fresh controller the activated flag is still false here, so this also raises a
            // state change for the initial intermediate state. During construction no handler can
            // be attached yet.
            ConfigureIntermediateState();

            // Toggle activeFlag to true if there are any plug-ins in context
            if (this.plugInControllers.Count > 0)
            {
                // A context with no loaded plug-in stays in intermediate navigation.
                this.selectedIsActivated = true;;
            }

            // Was this context resumed?
            if (ContextState.ContextLoad != null)
            {
                // The hook receives the computed selection and flag by reference. Whatever it
                // writes back becomes the new selectedIndex and activated flag.
                ContextStateInfo contextStateInfo = new ContextStateInfo();
                contextStateInfo.SelectedIndex = selectedIndex;
                contextStateInfo.NextState = null;
                contextStateInfo.SelectedIsActivated = selectedIsActivated;
                contextStateInfo.Name = Name;
                contextStateInfo.IndexOfDefaultPlugIn = IndexOfDefaultPlugIn;
                ContextState.ContextLoad(ref contextStateInfo);
                selectedIndex = contextStateInfo.SelectedIndex;
                selectedIsActivated = contextStateInfo.SelectedIsActivated;
            }
        }

		/// <summary>
		/// Rebuilds the shortcut map and the transition containers from scratch and resets
		/// navigation to the initial state; call it again whenever the graph or its transitions
		/// change. A context without an intermediate graph has no intermediate state.
		/// </summary>
		private void ConfigureIntermediateState()
		{
            // Clearing first lets this run repeatedly, since Hashtable.Add throws on a key that is
            // already present.
            actionReferenceToPlugInControllerMap.Clear();
            if (intermediateGraph == null)
            {
                this.intermediateCurrentState = null;
                return;
            }
            // Every rebuild restarts navigation at the initial state, even if the user was deeper
            // in the graph.
            this.intermediateCurrentState = intermediateGraph.InitialState;

            foreach (IntermediateState s in intermediateGraph.States)
            {
                foreach (IntermediateTransition t in s.TransitionMap.Values)
                {
                    if (t != null)
                    {
                        if (t.Action != null)
                        {
                            if (t.Action.IsShortCut == true)
                            {
                                bool match = false;
                                // The first controller whose graph references the same plug-in
                                // wins. With two instances of one plug-in, the shortcut binds to
                                // the earlier one in the list.
                                foreach (PlugInController c in plugInControllers)
                                {
                                    if (t.Action.PlugInReference.ReferencesSamePlugIn(c.Graph.PlugIn))
                                    {
                                        actionReferenceToPlugInControllerMap.Add(t.Action, c);
                                        t.Container = new ShortCutAction(c);
                                        match = true;
                                        break;
                                    }
                                }

                                // Couldn't find the short-cut's plugin
                                if (match == false)
                                {
                                    string caption = Strings.STR_WARNING;
                                    string description = string.Format("Could not find short-cut '{0}' version '{1}'.  The short-cut will not be available.", t.Action.PlugInReference.Name, t.Action.PlugInReference.Version);

                                    WarningForm.Show(caption, description);
                                    MessageBox.Show(description);
                                }
                            }
                            else //otherwise it's not a special shortcut action
                            {
                                // Only the three navigation ids get a container; any other id
                                // leaves the transition's Container as it was.
                                switch (t.Action.ActionId)
                                {
                                    case -2: // activate plug-in
                                        t.Container = new ActivateAction();
                                        break;
                                    case -3: // next plug-in
                                        t.Container = new NextPlugInAction();
                                        break;
                                    case -4: // previous plug-in
                                        t.Container = new PreviousPlugInAction();
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }

                }
            }

            // While no plug-in is activated, listeners receive the rebuilt initial map at once.
            if (this.selectedIsActivated == false)
            {
                RaiseStateChangedEvent();
            }
        }

		/// <summary>
		/// Drops every transition container first, then unloads each controller and removes it
		/// through RemovePlugIn. changingUser is true, so shortcut transitions stay in the
		/// intermediate graph. A copy is iterated because RemovePlugIn shrinks plugInControllers.
		/// </summary>
		public void Unload()
		{
            // Release state memory references
            if (intermediateGraph != null)
            {
                foreach (IntermediateState s in intermediateGraph.States)
                {
                    foreach (IntermediateTransition t in s.TransitionMap.Values)
                    {
                        if (t != null)
                        {
                            t.Container = null;
                        }
                    }
                }
            }

            // Unload plug-ins
            PlugInController[] copy = this.plugInControllers.ToArray();
            for (int i = 0; i < copy.Length; i++)
            {
                copy[i].Unload();
                RemovePlugIn(copy[i].PlugIn, false, true);
            }
		}

        /// <summary>
        /// Rewrites the state from live data. The plug-in list is cleared, the before event fires,
        /// and then each controller's graph is added in current list order, so the saved order
        /// follows MoveLeft and MoveRight. The intermediate graph is stored back as well, and the
        /// same state object is returned.
        /// </summary>
        public ContextState GetData()
        {
            state.PlugIns.Clear();

            // Raise event, before
            if (BeforeContextChangedEvent != null)
            {
                BeforeContextChangedEvent(this, null, 0, false);
            }
            
            // Get data

            state.IntermediateGraph = this.intermediateGraph;

            foreach (PlugInController c in this.plugInControllers)
            {
                state.PlugIns.Add(c.GetData());
            }

            return state;
        }

        /// <summary>
        /// Returns the position of the first controller marked default, or 0 when none is marked or
        /// the list is empty.
        /// </summary>
        private int IndexOfDefaultPlugIn
        {
            get
            {
                for (int i = 0; i < this.plugInControllers.Count; i++)
                {
                    if (this.plugInControllers[i].Graph.IsDefault)
                    {
                        return i;
                    }
                }

                return 0;
            }
        }

		/// <summary>
		/// Marks the selection activated first, so BeforeContextChangedEvent reports true. With a
		/// ContextEnter hook, the hook decides the index and flag; the flag is then selected and
		/// activated only if plug-ins exist. Without a hook, a non-empty context selects and
		/// activates the current index. In both cases the context and state change events fire
		/// last.
		/// </summary>
		public void EnterContext()
		{
            this.selectedIsActivated = true;
            RaiseBeforeContextChangedEvent();

            // This state was resumed,
            if (ContextState.ContextEnter != null)
            {
                ContextStateInfo contextStateInfo = new ContextStateInfo();
                contextStateInfo.Name = state.Name;
                contextStateInfo.NextState = null;
                contextStateInfo.SelectedIndex = selectedIndex;
                contextStateInfo.SelectedIsActivated = selectedIsActivated;
                contextStateInfo.IndexOfDefaultPlugIn = IndexOfDefaultPlugIn;

                if (ContextState.ContextEnter != null)
                {
                    ContextState.ContextEnter(ref contextStateInfo);
                }

                // The range test checks the index held before the hook ran. The hook's value is
                // adopted whenever that previous index was valid, and is not checked itself.
                if (selectedIndex >= 0 && selectedIndex < this.plugInControllers.Count)
                {
                    selectedIndex = contextStateInfo.SelectedIndex;
                }
                else
                {
                    Console.WriteLine("Warning: selected index out of bounds (EnterContext())");
                }
                // A context without plug-ins has nothing to activate, so its own map is shown.
                selectedIsActivated = contextStateInfo.SelectedIsActivated && this.plugInControllers.Count > 0;

                Select(selectedIndex);

                if (selectedIsActivated == true)
                {
                    Activate(selectedIndex);
                }
            }
            else if (this.plugInControllers.Count > 0)
            {
                // Entering marked the selection active, so it is activated as well.
                Select(selectedIndex);
                Activate(selectedIndex);
            }

            RaiseContextChangedEvent();
            RaiseStateChangedEvent();
        }

		/// <summary>
		/// Lets the optional ContextExit hook rewrite the selection and flag for resuming later.
		/// Then, if a plug-in is activated, its controller state is reset, Deactivated is called
		/// and the flag is cleared. Deselected is not called on exit.
		/// </summary>
		public void ExitContext()
		{
            if (ContextState.ContextExit != null)
            {
                ContextStateInfo contextStateInfo = new ContextStateInfo();
                contextStateInfo.Name = state.Name;
                contextStateInfo.NextState = null;
                contextStateInfo.SelectedIndex = selectedIndex;
                contextStateInfo.SelectedIsActivated = selectedIsActivated;
                contextStateInfo.IndexOfDefaultPlugIn = IndexOfDefaultPlugIn;

                if (ContextState.ContextExit != null)
                {
                    ContextState.ContextExit(ref contextStateInfo);
                }

                if (selectedIndex >= 0 && selectedIndex < this.plugInControllers.Count)
                {
                    selectedIndex = contextStateInfo.SelectedIndex;
                }

                // Select upon resume
                selectedIsActivated = contextStateInfo.SelectedIsActivated;
            }

            // The activated flag may come from the hook, so the list is also checked for at least
            // one controller before indexing.
            if (selectedIsActivated == true && this.plugInControllers.Count > 0 && this.plugInControllers[selectedIndex] != null)
            {
                this.plugInControllers[selectedIndex].ResetCurrentState();
                Deactivate(selectedIndex);
                selectedIsActivated = false;
            }
        }

        /// <summary>
        /// Routes one input. While a plug-in is activated, the input goes to its controller.
        /// Otherwise only released inputs count, and they are looked up in the current intermediate
        /// state's transition map. A matching transition runs its action (shortcut, activate, next
        /// or previous) and then moves to its target state.
        /// </summary>
        public void Input(IUnitInput input)
        {
            if (this.selectedIsActivated == true)
            {
                if (this.plugInControllers.Count == 0)
                {
                    return;
                }

                PlugInController selectedController = plugInControllers[selectedIndex];
                if (selectedController != null)
                {
                    // A true result means the plug-in gives control back. Navigation restarts at
                    // the intermediate initial state, and the state and selection events announce
                    // the switch.
                    if (selectedController.Input (input)) 
                    {
                        this.selectedIsActivated = false;
                        this.intermediateCurrentState = intermediateGraph != null ? intermediateGraph.InitialState : null;
                        RaiseStateChangedEvent();
                        RaiseSelectionChangedEvent();
                    }
                }
            }
            else
            {
                // Presses are ignored in intermediate navigation; only the release of an input
                // acts.
                if (input.Released == true)
                {
                    // The transition is looked up by the input itself; a null entry, or no
                    // intermediate state at all, means the button has no meaning in this state and
                    // plays the error sound.
                    IntermediateTransition t = intermediateCurrentState != null ? intermediateCurrentState.TransitionMap[input] : null;
                    if (t != null && t.Action != null)
                    {
                        if (t.Action.IsShortCut == true)
                        {
                            // The shortcut's container was bound to its controller by
                            // ConfigureIntermediateState. The current plug-in is deselected, and
                            // the target becomes selected and activated directly, from any
                            // position in the list.
                            Deselect(selectedIndex);

                            PlugInController targetPlugInController = ((ShortCutAction)t.Container).PlugInController;
                            this.selectedIsActivated = true;
                            selectedIndex = plugInControllers.IndexOf(targetPlugInController);
                            Select(selectedIndex);
                            Activate(selectedIndex);
                            plugInControllers[selectedIndex].RaiseStateChangedEvent();
                            if (input.Released == true)
                            {
                                SystemController.PlaySound("Click.wav");
                            }
                            RaiseSelectionChangedEvent();
                        }
                        else
                        {
                            switch (t.Action.ActionId)
                            {
                                case -2: // activate plug-in
                                    // Activates the current selection in place, without moving it;
                                    // an empty list makes this a no-op.
                                    if (this.plugInControllers.Count > 0)
                                    {
                                        if (input.Released == true)
                                        {
                                            SystemController.PlaySound("Click.wav");
                                        }
                                        this.selectedIsActivated = true;
                                        Activate(selectedIndex);
                                        this.plugInControllers[selectedIndex].RaiseStateChangedEvent();
                                        RaiseSelectionChangedEvent();
                                    }
                                    break;
                                case -3: // next plug-in
                                    {
                                        if (this.plugInControllers.Count > 0)
                                        {
                                            Deselect(selectedIndex);
                                            // Wraps around. With three plug-ins, index 2 becomes
                                            // 3, which equals Count, so it resets to 0.
                                            if (++this.selectedIndex == this.plugInControllers.Count)
                                            {
                                                selectedIndex = 0;
                                            }
                                            Select(selectedIndex);
                                            if (input.Released == true)
                                            {
                                                SystemController.PlaySound("Click.wav");
                                            }
                                            // These events fire before the transition's target
                                            // state is adopted below, so the map they carry
                                            // belongs to the state the input came from.
                                            RaiseStateChangedEvent();
                                            RaiseSelectionChangedEvent();
                                        }
                                    }
                                    break;
                                case -4: // previous plug-in
                                    {
                                        if (this.plugInControllers.Count > 0)
                                        {
                                            Deselect(selectedIndex);
                                            // Wraps the other way. From index 0 the decrement
                                            // gives -1, so it becomes Count - 1, which is 2 with
                                            // three plug-ins.
                                            if (--this.selectedIndex < 0)
                                            {
                                                selectedIndex = this.plugInControllers.Count - 1;
                                            }
                                            Select(selectedIndex);
                                            if (input.Released == true)
                                            {
                                                SystemController.PlaySound("Click.wav");
                                            }
                                            RaiseStateChangedEvent();
                                            RaiseSelectionChangedEvent();
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }

                        // A transition without a target keeps the current intermediate state, so
                        // its action can repeat from the same place.
                        if (t.TargetState != null)
                        {
                            this.intermediateCurrentState = t.TargetState;
                        }
                    }
                    else
                    {
                        // A released input with no transition, or no intermediate state at all,
                        // only plays the error sound.
                        SystemController.PlaySound("Wrong.wav");
                    }
                }
            }
        }

		/// <summary>
		/// Pushes a new navigation preference into each controller's graph and into the
		/// intermediate graph. It then rebinds all intermediate containers, because the transitions
		/// may have moved; this also returns navigation to the initial state.
		/// </summary>
		public void UpdateNavigationPreference(NavigationPreference np, Xo4UnitInput defaultActivateDeactivateInput)
		{
			// Update plugintController's graphs
			foreach (PlugInController c in plugInControllers)
			{
				c.UpdateNavigationPreference(np, defaultActivateDeactivateInput);
			}

			// Update context intermediate
            if (intermediateGraph != null)
            {
                IntermediateGraphHelperMethods.UpdateNavigation(intermediateGraph, np, defaultActivateDeactivateInput);
            }

			// Reconfigure intermediate state
			ConfigureIntermediateState();
		}

        /// <summary>
        /// Creates, registers, loads and appends a controller for a new plug-in instance, then
        /// returns its graph. When the list was empty before, the new plug-in becomes the default.
        /// The new plug-in is not selected. If the plug-in cannot be found, a warning is shown and
        /// null is returned.
        /// </summary>
        public PlugInGraph AddPlugIn(PlugInDescriptor.PlugInDescriptor plugIn, UnitReference unit)
		{
            try
            {
                RaiseBeforeContextChangedEvent();
				PlugInController plugInController = new PlugInController(singleInstanceDataCollection);
				plugInController.Initialize(plugIn, unit);
				PlugInRegistry.Instance.Insert(plugInController);
				plugInController.Load();

				if (plugInController != null)
                {
                    plugInControllers.Add(plugInController);
                    plugInController.StateChangedEvent += new HandleStateChanged(HandleStateChangedEvent);

                    // A count of 1 right after Add means this is the only plug-in in the context.
                    if (plugInControllers.Count == 1)
                    {
                        MakeDefault(plugInController.PlugIn);
                    }

                }

                RaiseContextChangedEvent();

                return plugInController.Graph;
            }
            catch (PlugInNotFoundException)
            {
                string caption = "Failed to load plug-in";
                string description = "The plug-in, " + plugIn.Name + ", could not load.";
                WarningForm.Show(caption, description);

                return null;
            }
		}

        /// <summary>
        /// Swaps the plug-in with its left neighbour, or moves it from the front to the end, and
        /// shifts selectedIndex so the same plug-in stays selected. The before event fires even
        /// when nothing moves. Example with [A,B,C]: MoveLeft(B) gives [B,A,C], and a selection of
        /// 1 becomes 0. MoveLeft(A) gives [B,C,A], and a selection of 0 becomes 2.
        /// </summary>
        public void MoveLeft(IPlugIn plugIn)
        {
            RaiseBeforeContextChangedEvent();

            if (plugInControllers.Count <= 1)
            {
                return;
            }

            PlugInController c = null;
            foreach (PlugInController p in plugInControllers)
            {
                if (p.PlugIn == plugIn)
                {
                    c = p;
                    break;
                }
            }

            if (c != null)
            {
                int index = plugInControllers.IndexOf(c);

                // If first in list, move to last in list
                if (index == 0)
                {
                    this.plugInControllers.RemoveAt(0);
                    this.plugInControllers.Add(c);

                    if (selectedIndex == 0)
                    {
                        // The wrapped plug-in was selected and now sits last. Otherwise every
                        // other plug-in shifted one place left, so the index drops by one.
                        selectedIndex = plugInControllers.Count - 1;
                    }
                    else
                    {
                        selectedIndex--;
                    }
                }
                else
                {
                    this.plugInControllers.RemoveAt(index);
                    this.plugInControllers.Insert(index - 1, c);
                    if (selectedIndex == index)
                    {
                        selectedIndex = index - 1;
                    }
                    else if (selectedIndex == (index - 1))
                    {
                        selectedIndex = index;
                    }
                }

                RaiseContextChangedEvent();
            }
        }

        /// <summary>
        /// Mirror of MoveLeft: the plug-in swaps with its right neighbour, or wraps from the end to
        /// the front. Example with [A,B,C]: MoveRight(C) gives [C,A,B], and a selection of 2
        /// becomes 0 while 0 becomes 1. MoveRight(A) gives [B,A,C], and a selection of 0 becomes 1.
        /// </summary>
        public void MoveRight(IPlugIn plugIn)
        {
            RaiseBeforeContextChangedEvent();

            if (plugInControllers.Count <= 1)
            {
                return;
            }

            PlugInController c = null;
            foreach (PlugInController p in plugInControllers)
            {
                if (p.PlugIn == plugIn)
                {
                    c = p;
                    break;
                }
            }

            if (c != null)
            {
                int index = plugInControllers.IndexOf(c);

                // If last in list, move to first in list
                if (index == plugInControllers.Count - 1)
                {
                    this.plugInControllers.RemoveAt(index);
                    this.plugInControllers.Insert(0, c);

                    if (selectedIndex == index)
                    {
                        selectedIndex = 0;
                    }
                    else
                    {
                        selectedIndex++;
                    }
                }
                else
                {
                    this.plugInControllers.RemoveAt(index);
                    this.plugInControllers.Insert(index + 1, c);
                    if (selectedIndex == index)
                    {
                        selectedIndex = index + 1;
                    }
                    else if (selectedIndex == (index + 1))
                    {
                        selectedIndex = index;
                    }
                }
                RaiseContextChangedEvent();
            }
        }

		/// <summary>
		/// Adds a plug-in instance from exported data. The plug-in must be installed and allowed in
		/// this context by name; otherwise a message is shown and null is returned. The new
		/// controller gets the current user's navigation preference and is appended. Unlike
		/// AddPlugIn, the before event fires only after the controller has been added.
		/// </summary>
		public PlugInGraph Import(ExportedPlugInData epd)
		{
			//Check if plug-in is available
			PlugInDescriptor.PlugInDescriptor pd = null;
			foreach (PlugInDescriptor.PlugInDescriptor p in PlugInManager.Loader.AvailablePlugIns)
			{
				if (epd.PlugInGraph.PlugIn.Name == p.ReferenceName)
				{
					// An exported version of 0 matches any installed version. Any other value must
					// match exactly; for example, 3 matches only a descriptor with version 3.
					if (epd.PlugInGraph.PlugIn.Version == 0 || epd.PlugInGraph.PlugIn.Version == p.Version)
					{
						pd = p;
						break;
					}
				}
			}

			if (pd == null)
			{
				MessageBox.Show(string.Format("The file contains data for a plug-in ({0}) that is not installed", epd.PlugInGraph.PlugIn.Name));

				return null;
			}

			if (pd.IsAllowedInContext(state.Name) == false)
			{
				MessageBox.Show(string.Format("The file contains data for a plug-in ({0}) that is not allowed in the current context", epd.PlugInGraph.PlugIn.Name));
				return null;
			}

			PlugInController plugInController = new PlugInController(singleInstanceDataCollection);
			plugInController.Initialize(epd.PlugInGraph);
			PlugInRegistry.Instance.Insert(plugInController);
			plugInController.Load();
            // Makes the imported graph follow the current user's navigation settings rather than
            // those saved in the file.
            plugInController.UpdateNavigationPreference(UserManager.Instance.CurrentUser.NavigationPreference, UserManager.Instance.CurrentUser.DefaultActivationDeactiationInput);
			plugInController.StateChangedEvent += new HandleStateChanged(HandleStateChangedEvent);
			plugInControllers.Add(plugInController);

			RaiseBeforeContextChangedEvent();
			RaiseContextChangedEvent();

			if (plugInController.Graph == null)
			{
				MessageBox.Show("Error ...");
			}

			return plugInController.Graph;
		}

		/// <summary>
		/// Returns null when the dialog is cancelled or the file cannot be loaded, showing a
		/// message only in the second case.
		/// </summary>
		public PlugInGraph ImportFromFile()
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Title = "Import";
			ofd.Filter = "XO Smart Link plug-in data (*.slpd)|*.slpd|All files (*.*)|*.*";
			if (ofd.ShowDialog() == DialogResult.OK)
			{
                ExportedPlugInData epd = ExportedPlugInData.Load(ofd.FileName);
                if (epd != null)
                {
                    return Import(epd);
                }
                else
                {
                    MessageBox.Show("Failed to open file");
                    return null;
                }
			}

			return null;
		}

		/// <summary>
		/// Writes one plug-in's data to a user-chosen file. The controller is torn down and rebuilt
		/// from its own graph at the same list position. Intermediate shortcuts that pointed at it
		/// are rebound to the new controller. If the plug-in was selected, it is deactivated and
		/// deselected first. Nothing happens when the dialog is cancelled.
		/// </summary>
		public void Export(IPlugIn plugIn)
		{
			PlugInController plugInController = GetPlugInController(plugIn);
			SaveFileDialog sfd = new SaveFileDialog();
			sfd.Title = Strings.STR_EXPORT;
			sfd.Filter = string.Format("XO Smart Link plug-in data (*.{0})|*.{0}|All files (*.*)|*.*", ExportedPlugInData.Extension);
			sfd.FileName = string.Format("{0}.{1}", plugInController.PlugIn.Name, ExportedPlugInData.Extension);

			if (sfd.ShowDialog() == DialogResult.OK)
			{
				// Deselect upon deletion
				if (selectedIndex == plugInControllers.IndexOf(plugInController))
				{
					if (selectedIsActivated == true)
					{
						Deactivate(selectedIndex);
					}
					Deselect(selectedIndex);
				}

				// Temporility remove plug-in controller to obtain graph
                int controllerIndex = plugInControllers.IndexOf(plugInController);
				string resourceName = plugIn.Name;
				Image image = plugIn.Image;
				string resourceDescription = plugIn.Description;
				// The graph and the name, image and description used for saving are all captured
				// before the controller is removed.
				PlugInGraph plugInGraph = plugInController.GetData();
                List<IntermediateTransition> intermediateShortcuts = new List<IntermediateTransition>();
                // The shortcuts in every intermediate state that point to this plug-in are
                // collected; their transitions get a new container once the controller is rebuilt.
                foreach (IntermediateState s in intermediateGraph != null ? intermediateGraph.States : new List<IntermediateState>())
                {
                    foreach (IntermediateTransition t in s.TransitionMap.Content)
                    {
                        if (t != null)
                        {
                            if (t.Action != null)
                            {
                                if ((t.Action.IsShortCut == true)
                                    && (plugInController.Graph.PlugIn.ReferencesSamePlugIn(t.Action.PlugInReference) ) )
                                {
                                    intermediateShortcuts.Add(t);
                                }
                            }
                        }
                    }
                }
				// changingUser is true, so the shortcut transitions stay in the intermediate graph
				// and only need their containers replaced.
				RemovePlugIn(plugIn, false, true);

				// Add back the plugIncontroller
				plugInController = new PlugInController(singleInstanceDataCollection);
				plugInController.Initialize(plugInGraph);
				PlugInRegistry.Instance.Insert(plugInController);
				plugInController.Load();
				plugInController.StateChangedEvent += new HandleStateChanged(HandleStateChangedEvent);
				plugInControllers.Insert(controllerIndex, plugInController);

                // Add back intermediate shortcuts
                foreach (IntermediateTransition it in intermediateShortcuts)
                {
                    it.Container = new ShortCutAction(plugInController);
                }

				ExportedPlugInData.Save(sfd.FileName, resourceName, image, resourceDescription, plugInGraph);

				RaiseBeforeContextChangedEvent();
				RaiseContextChangedEvent();
			}
		}

        /// <summary>
        /// Removes a controller and updates the selection. With changingUser false, every shortcut
        /// transition for this plug-in is also deleted from the intermediate graph. If the removed
        /// plug-in was selected, the selection goes to 0 and is deactivated. Otherwise
        /// selectedIndex is re-found for the previously selected controller. When changeDefault is
        /// set and the default was removed, the first remaining plug-in becomes default.
        /// </summary>
        public void RemovePlugIn(IPlugIn plugIn, bool changeDefault, bool changingUser)
        {
            PlugInController plugInController = GetPlugInController(plugIn);
            // The selected controller is captured before removal, so the index can be recomputed
            // once the list shifts.
            PlugInController selectedController = plugInControllers[selectedIndex];
            if (plugInController != null)
            {
                // Remove intermediate references

				if (changingUser == false && intermediateGraph != null)
				{
					foreach (IntermediateState s in intermediateGraph.States)
					{
						for (int i = 0; i < s.TransitionMap.Content.Length; i++)
						{
							IntermediateTransition t = (IntermediateTransition)s.TransitionMap.Content[i];
							if (t != null && t.Action != null)
							{
								if (t.Action.IsShortCut)
								{
									if (t.Action.PlugInReference.ReferencesSamePlugIn(plugInController.Graph.PlugIn) == true)
									{
										t.Container = null;
										t.Action = null;
										// Slot i of Content is turned back into its input through
										// the graph's UnitInputSet, so the map entry for that
										// button is cleared.
										s.TransitionMap[intermediateGraph.UnitInputSet.Get(i)] = null;
									}
								}
							}
						}
					}
				}

                // Control is the only on in the context
                if ((plugInControllers.Count == 0)
                    && (plugInControllers[0] == plugInController))
                {
                    // Make sure index is zero
                    selectedIndex = 0;

                    // Toggle activeFlag (to false)
                    selectedIsActivated = false;

                    PlugInRegistry.Instance.Remove(plugInControllers[0]);
                    plugInController.Remove();
                    this.plugInControllers.Remove(plugInController);

                    RaiseStateChangedEvent();
                    RaiseSelectionChangedEvent();
                }
                // Control is the selected plug-in
                else if (selectedController == plugInController)
                {
                    // Set selectedIndex to zero
                    selectedIndex = 0;

                    // Toggle selectedIsActivated (to false)
                    selectedIsActivated = false;

                    plugInController.Remove();
                    this.plugInControllers.Remove(plugInController);

                    // If removing the default plug-in and other plug-ins exists in context
                    if (changeDefault
                        && plugInController.Graph.IsDefault
                        && plugInControllers.Count > 0)
                    {
                        this.MakeDefault(plugInControllers[0].PlugIn);
                    }

                    RaiseStateChangedEvent();
                    RaiseSelectionChangedEvent();
                }
                else
                {
                    plugInController.Remove();
                    this.plugInControllers.Remove(plugInController);

                    // If removing the default plug-in and other controllers exists in context
                    if (changeDefault
                        && plugInController.Graph.IsDefault
                        && plugInControllers.Count > 0)
                    {
                        this.MakeDefault(plugInControllers[0].PlugIn);
                    }

                    // Example with [A,B,C] and C selected at 2: removing A shifts C to 1, so
                    // selectedIndex becomes 1.
                    selectedIndex = plugInControllers.IndexOf(selectedController);
                }

                PlugInRegistry.Instance.Remove(plugInController);

                RaiseBeforeContextChangedEvent();
                RaiseContextChangedEvent();
				RaiseStateChangedEvent();
            }
        }

        /// <summary>
        /// Sets IsDefault on the matching controller's graph and clears it on all others, telling
        /// each plug-in through DefaultChanged. An exception from one plug-in is shown, and the
        /// loop continues with the rest. For a plug-in not in this context, nothing changes.
        /// </summary>
        public void MakeDefault(IPlugIn plugIn)
        {
            PlugInController defaultPlugInController = GetPlugInController(plugIn);

            if (defaultPlugInController != null)
            {
                foreach (PlugInController c in plugInControllers)
                {
                    try
                    {
                        if (defaultPlugInController == c)
                        {
                            c.Graph.IsDefault = true;
                            c.PlugIn.DefaultChanged(true);
                        }
                        else
                        {
                            c.Graph.IsDefault = false;
                            c.PlugIn.DefaultChanged(false);
                        }
                    }
                    catch (Exception exception)
                    {
                        string caption = "An error ocurred in '" + this.Name + "' plug-in";
                        string description = "The plug-in threw an exception when 'DefaultChanged()' was invoked";
                        ErrorForm.Show(exception, caption, description, true);
                    }
                }
            }
        }

        /// <summary>
        /// Calls Deactivated on the controller at selectedIndex. An exception from the plug-in is
        /// shown in an error form and not rethrown.
        /// </summary>
        private void Deactivate(int index)
        {
            if (plugInControllers[selectedIndex] != null)
            {
				// The path returned here is restored as the process current directory in finally,
				// even when the plug-in throws.
				string currentPath = plugInControllers[selectedIndex].SetWorkingDirectory();
                try
                {
                    plugInControllers[selectedIndex].PlugIn.Deactivated();
                }
                catch (Exception exception)
                {
                    string caption = "An error ocurred in '" + this.Name + "' plug-in";
                    string description = "The plug-in threw an exception when 'Deactivated()' was invoked";
                    ErrorForm.Show(exception, caption, description, true);
                }
				finally 
				{
					Directory.SetCurrentDirectory(currentPath);
				}
            }
        }

        /// <summary>
        /// Calls Activated on the selected controller, with its working directory set and restored.
        /// An out-of-range selection returns without calling anything.
        /// </summary>
        private void Activate(int index)
        {
            if (selectedIndex < 0 || selectedIndex >= this.plugInControllers.Count)
            {
                return;
            }

            if (plugInControllers[selectedIndex] != null)
            {
                string currentPath = plugInControllers[selectedIndex].SetWorkingDirectory();
                try
                {
                    plugInControllers[selectedIndex].PlugIn.Activated();
                }
                catch (Exception exception)
                {
                    string caption = "An error ocurred in '" + this.Name + "' plug-in";
                    string description = "The plug-in threw an exception when 'Activated()' was invoked";
                    ErrorForm.Show(exception, caption, description, true);
                }
				finally 
				{
					Directory.SetCurrentDirectory(currentPath);
				}
            }
        }

        /// <summary>
        /// Calls Selected on the controller at selectedIndex, and only when that index is in range.
        /// Exceptions are shown, not rethrown, and the directory is restored.
        /// </summary>
        private void Select(int index)
        {
            if (selectedIndex >= 0 && selectedIndex < this.plugInControllers.Count
				&& plugInControllers.Count > 0 && plugInControllers[selectedIndex] != null)
            {
				string currentPath = plugInControllers[selectedIndex].SetWorkingDirectory();
                try
                {
                    plugInControllers[selectedIndex].PlugIn.Selected();
                }
                catch (Exception exception)
                {
                    string caption = "An error ocurred in '" + this.Name + "' plug-in";
                    string description = "The plug-in threw an exception when 'Selected()' was invoked";
                    ErrorForm.Show(exception, caption, description, true);
                }
				finally 
				{
					Directory.SetCurrentDirectory(currentPath);
				}
            }
        }

        /// <summary>
        /// Calls Deselected on the controller at selectedIndex, with the same directory handling
        /// and error reporting as the other callbacks.
        /// </summary>
        private void Deselect(int index)
        {
            if (plugInControllers[selectedIndex] != null)
            {
				string currentPath = plugInControllers[selectedIndex].SetWorkingDirectory();
                try
                {
                    plugInControllers[selectedIndex].PlugIn.Deselected();
                }
                catch (Exception exception)
                {
                    string caption = "An error ocurred in '" + this.Name + "' plug-in";
                    string description = "The plug-in threw an exception when 'Deselected()' was invoked";
                    ErrorForm.Show(exception, caption, description, true);
                }
				finally 
				{
					Directory.SetCurrentDirectory(currentPath);
				}
            }
        }

        /// <summary>
        /// Matches by reference to the plug-in instance and returns null when the plug-in is not in
        /// this context.
        /// </summary>
        public PlugInController GetPlugInController(IPlugIn plugIn)
        {
            foreach (PlugInController c in this.plugInControllers)
            {
                if (c.PlugIn == plugIn)
                {
                    return c;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first input, in this fixed order, that has no transition in the intermediate
        /// graph's first state. For example, with East and North taken it returns West. It returns
        /// null when there is no intermediate graph or every listed input is in use.
        /// </summary>
        private IUnitInput GetFreeInput()
        {
            IUnitInput[] inputs = new IUnitInput[]
                                      {
                                          Xo4UnitInputSet.East,
                                          Xo4UnitInputSet.North,
                                          Xo4UnitInputSet.West,
                                          Xo4UnitInputSet.A,
                                          Xo4UnitInputSet.B,
                                          Xo4UnitInputSet.Left,
                                          Xo4UnitInputSet.Right,
                                          Xo4UnitInputSet.South,
                                          Xo4UnitInputSet.Down,
                                          Xo4UnitInputSet.JoystickNorth,
                                          Xo4UnitInputSet.JoystickEast,
                                          Xo4UnitInputSet.JoystickWest,
                                          Xo4UnitInputSet.JoystickSouth
                                      };

            if (intermediateGraph == null)
            {
                return null;
            }

            foreach (IUnitInput i in inputs)
            {
                if (intermediateGraph.States[0].TransitionMap[i] == null)
                {
                    return i;
                }
            }

            return null;
        }


        /// <summary>
        /// Adds a shortcut to a plug-in instance on a free input of the first intermediate state,
        /// returning false when no input is free. The new transition's container is bound
        /// afterwards by ConfigureIntermediateState.
        /// </summary>
        public bool CreateShortCut(PlugInInstanceReference pr)
        {
            // Find a free input
            IUnitInput i = GetFreeInput();

            if (i == null)
            {
                return false;
            }

            // Set the intermediate graph to have a transition back to the next plug-in action
            IntermediateTransition t = new IntermediateTransition(intermediateGraph, intermediateGraph.States[0]);
            t.Action = new IntermediateActionReference(pr);

            intermediateGraph.States[0].TransitionMap[i] = t;

            // Rebinding finds the plug-in's controller for the new shortcut, or warns when none
            // matches. It also sends navigation back to the initial state.
            ConfigureIntermediateState();

            return true;
        }
    }
}
