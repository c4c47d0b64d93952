/*
 * Extension methods that change which controller inputs trigger which actions in the first state
 * (States[0]) of a unit navigation graph; no other state is read or changed. HasAction is the
 * shared test for whether a transition carries an action id, and it treats a null entry as a free
 * input. MoveAllTo looks for an action on thirteen pressed/released input pairs and moves it onto
 * a chosen input. When nothing is found, the Replace methods create a new transition there and
 * displace the old one to the first free input from GetFreeInputByPriority. The two
 * UpdateNavigation methods chain these steps for each NavigationPreference, one for intermediate
 * graphs and one for plug-in graphs.
 */
using System;
using System.Collections.Generic;
using Dralavex.Pos.Interfaces.Unit.Graph;
using Dralavex.Pos.Interfaces.Unit.Graph.Intermediate;
using Dralavex.Pos.Interfaces.Unit.References;
using Dralavex.Pos.Interfaces.Unit.Graph.PlugIn;
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.Interfaces.Unit.NavigationChange;

namespace Dralavex.Pos.Interfaces.Unit.NavigationChange
{
    /// <summary>
    /// IntermediateGraph and PlugInGraph objects are passed to these extensions as Graph.Graph, so
    /// the same logic serves both graph kinds.
    /// </summary>
    public static class GraphHelperMethods
    {
        /// <summary>
        /// Removes all entries from the state TransitionMap that have this action assigned to them. 
        /// </summary>
        internal static void DeleteTransitionsWithActionId(this Graph.Graph graph, int actionId)
        {
            // Matching keys are collected first and removed in a second loop, so the map is not
            // changed while its Keys are being enumerated. Entries whose transition is null stay,
            // because HasAction returns false for null.
            List<IUnitInput> listOfStuffToDelete = new List<IUnitInput>();

            foreach (IUnitInput ui in graph.States[0].TransitionMap.Keys)
            {
                if (graph.States[0].TransitionMap[ui].HasAction(actionId))
                {
                    listOfStuffToDelete.Add(ui);
                }
            }

            foreach (IUnitInput ui in listOfStuffToDelete)
            {
                graph.States[0].TransitionMap.Remove(ui);
            }
        }

        /// <summary>
        /// Finds all inputs (dest) for a specific action in the state TransitionMap. Will not duplicate inputs. 
        /// </summary>
        internal static Dictionary<string, List<IUnitInput>> GetAllInputsWithAction(this Graph.Graph graph, int actionId)
        {
            // Matching inputs are grouped by FriendlyName, so inputs that share a name end up in
            // one list. The result is empty when no entry has the action, and UpdateNavigation
            // only tests its Count, which is the number of distinct names.
            Dictionary<string, List<IUnitInput>> inputsByName = new Dictionary<string, List<IUnitInput>>();

            foreach (IUnitInput ui in graph.States[0].TransitionMap.Keys)
            {
                if (graph.States[0].TransitionMap[ui].HasAction(actionId))
                {
                    if (!inputsByName.ContainsKey(ui.FriendlyName))
                    {
                        inputsByName.Add(ui.FriendlyName, new List<IUnitInput>());
                    }

                    inputsByName[ui.FriendlyName].Add(ui);
                }
            }

            return inputsByName;
        }

        /// <summary>
        /// Tests one pressed/released pair. If either entry carries the action, both inputs and
        /// both transitions are written to the ref arguments and both keys are removed, even if
        /// only one of them matched. On no match the ref arguments are left untouched, which is
        /// what lets MoveAllTo reuse the same variables across calls.
        /// </summary>
        private static bool CheckTransition(Graph.Graph graph, IUnitInput on, IUnitInput off, int actionId, ref Transition onTransition, ref Transition offTransition, ref IUnitInput onInput, ref IUnitInput offInput)
        {
            
            if (graph.States[0].TransitionMap[on].HasAction(actionId) || graph.States[0].TransitionMap[off].HasAction(actionId))
            {
                // store the input and transition pair for returning at end of function
                onInput = on;
                offInput = off;
                onTransition = graph.States[0].TransitionMap[on];
                offTransition = graph.States[0].TransitionMap[off];

                // remove the entries from the graph
                graph.States[0].TransitionMap.Remove(on);
                graph.States[0].TransitionMap.Remove(off);
                return true;
            }

            return false;
        }

        /// <param name="graph">The graph to modify</param>
        /// <param name="actionId">The action to search for</param>
        /// <param name="onDest">The input to put the action on</param>
        internal static bool MoveAllTo(this Graph.Graph graph, int actionId, IUnitInput onDest)
        {
            // The action is already in place, so nothing is moved and the pairs below are not
            // scanned.
            if (graph.States[0].TransitionMap[onDest].HasAction(actionId))
            {
                return true;
            }

            Transition onTransition = null;
            Transition offTransition = null;

            IUnitInput onInput = null;
            IUnitInput offInput = null;

            // Every pair is checked, not only the first hit. Each match removes that pair and
            // overwrites the ref variables, so afterwards they describe the last matching pair in
            // this order. Example: if the action is on Left/LeftReleased and onDest is A, both
            // Left entries are removed and onTransition is Left's former transition.
            CheckTransition(graph, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.A, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.AReleased, actionId, ref onTransition, ref offTransition, ref onInput, ref offInput);
            CheckTransition(graph, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.B, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.BReleased, actionId, ref onTransition, ref offTransition, ref onInput, ref offInput);
            CheckTransition(graph, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.Down, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.DownReleased, actionId, ref onTransition, ref offTransition, ref onInput, ref offInput);
            CheckTransition(graph, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.Left, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.LeftReleased, actionId, ref onTransition, ref offTransition, ref onInput, ref offInput);
            CheckTransition(graph, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.Right, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.RightReleased, actionId, ref onTransition, ref offTransition, ref onInput, ref offInput);
            CheckTransition(graph, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.North, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.NorthReleased, actionId, ref onTransition, ref offTransition, ref onInput, ref offInput);
            CheckTransition(graph, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.South, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.SouthReleased, actionId, ref onTransition, ref offTransition, ref onInput, ref offInput);
            CheckTransition(graph, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.West, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.WestReleased, actionId, ref onTransition, ref offTransition, ref onInput, ref offInput);
            CheckTransition(graph, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.East, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.EastReleased, actionId, ref onTransition, ref offTransition, ref onInput, ref offInput);
            CheckTransition(graph, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.JoystickNorth, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.JoystickNorthReleased, actionId, ref onTransition, ref offTransition, ref onInput, ref offInput);
            CheckTransition(graph, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.JoystickSouth, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.JoystickSouthReleased, actionId, ref onTransition, ref offTransition, ref onInput, ref offInput);
            CheckTransition(graph, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.JoystickEast, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.JoystickEastReleased, actionId, ref onTransition, ref offTransition, ref onInput, ref offInput);
            CheckTransition(graph, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.JoystickWest, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.JoystickWestReleased, actionId, ref onTransition, ref offTransition, ref onInput, ref offInput);

            // The pressed transition goes to onDest, and onDest's previous transition (possibly
            // null) goes to the pressed input just removed. The released input stays removed and
            // offTransition is not reinserted. In the example, A now carries the action and Left
            // carries what A had.
            if (onTransition != null)
            {
                Transition oldDestTransition = graph.States[0].TransitionMap[onDest];
                // set the pair
                graph.States[0].TransitionMap[onDest] = onTransition;
                graph.States[0].TransitionMap[onInput] = oldDestTransition;
            }

            // If the matching pair's pressed entry was null, onTransition stays null and no swap
            // happens. Yet true is still returned via offTransition, so callers skip their Replace
            // fallback.
            return onTransition != null || offTransition != null;
        }

        internal static IUnitInput GetFreeInputByPriority(this Graph.Graph graph, IUnitInput[] exceptSet)
        {
            // An input counts as free when its entry is null. The order of these checks is the
            // priority: A, B, North, East, West, South, Left, Right, Down, then joystick North,
            // West, East, South. Released inputs are never offered.
            List<IUnitInput> listOfFreeInput = new List<IUnitInput>();

            if (graph.States[0].TransitionMap[Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.A] == null)
            {
                listOfFreeInput.Add(Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.A);
            }
            if (graph.States[0].TransitionMap[Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.B] == null)
            {
                listOfFreeInput.Add(Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.B);
            }
            if (graph.States[0].TransitionMap[Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.North] == null)
            {
                listOfFreeInput.Add(Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.North);
            }
            if (graph.States[0].TransitionMap[Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.East] == null)
            {
                listOfFreeInput.Add(Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.East);
            }
            if (graph.States[0].TransitionMap[Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.West] == null)
            {
                listOfFreeInput.Add(Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.West);
            }
            if (graph.States[0].TransitionMap[Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.South] == null)
            {
                listOfFreeInput.Add(Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.South);
            }
            if (graph.States[0].TransitionMap[Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.Left] == null)
            {
                listOfFreeInput.Add(Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.Left);
            }
            if (graph.States[0].TransitionMap[Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.Right] == null)
            {
                listOfFreeInput.Add(Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.Right);
            }
            if (graph.States[0].TransitionMap[Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.Down] == null)
            {
                listOfFreeInput.Add(Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.Down);
            }
            if (graph.States[0].TransitionMap[Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.JoystickNorth] == null)
            {
                listOfFreeInput.Add(Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.JoystickNorth);
            }
            if (graph.States[0].TransitionMap[Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.JoystickWest] == null)
            {
                listOfFreeInput.Add(Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.JoystickWest);
            }
            if (graph.States[0].TransitionMap[Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.JoystickEast] == null)
            {
                listOfFreeInput.Add(Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.JoystickEast);
            }
            if (graph.States[0].TransitionMap[Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.JoystickSouth] == null)
            {
                listOfFreeInput.Add(Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.JoystickSouth);
            }

            // remove inputs that are except
            foreach (IUnitInput input in exceptSet)
            {
                listOfFreeInput.Remove(input);
            }

            // return null if there is no input left
            if (listOfFreeInput.Count == 0)
            {
                // With no candidate left, the Replace methods overwrite dest instead of moving its
                // transition.
                return null;
            }

            // return first free input by priority
            return listOfFreeInput[0];
        }
    }
}

namespace Dralavex.Pos.Interfaces.Unit.NavigationChange
{
    /// <summary>
    /// The same placement logic for IntermediateGraph, whose transitions each hold a single
    /// IntermediateActionReference.
    /// </summary>
    public static class IntermediateGraphHelperMethods
    {
        /// <summary>
        /// Always puts actionId on dest as a new transition and returns true. An occupied dest
        /// first has its old transition moved to the first free input outside exceptSet; with none
        /// free, the old transition is discarded. No released input is touched.
        /// </summary>
        private static bool Replace(this IntermediateGraph ig, IUnitInput dest, int actionId, IUnitInput[] exceptSet)
        {
            if (ig.States[0].TransitionMap[dest] == null)
            {
                ig.States[0].TransitionMap[dest] = new IntermediateTransition(ig, ig.States[0]);
                ig.States[0].TransitionMap[dest].Action = new IntermediateActionReference(actionId);
            }
            else // move the action to another input
            {
                IUnitInput freeInput = GraphHelperMethods.GetFreeInputByPriority(ig, exceptSet);

                if (freeInput != null)
                {
                    // The old transition is copied before dest is overwritten; reversing these two
                    // lines would copy the new transition and lose the old one.
                    ig.States[0].TransitionMap[freeInput] = ig.States[0].TransitionMap[dest];
                    ig.States[0].TransitionMap[dest] = new IntermediateTransition(ig, ig.States[0]);
                    ig.States[0].TransitionMap[dest].Action = new IntermediateActionReference(actionId);

                }
                else // simply overwrite the action currently on dest
                {
                    ig.States[0].TransitionMap[dest] = new IntermediateTransition(ig, ig.States[0]);
                    ig.States[0].TransitionMap[dest].Action = new IntermediateActionReference(actionId);
                }
            }

            return true;
        }


        /// <summary>
        /// LeftRight leaves the graph unchanged. UpDown places action ids -2, -4 and -3 on the
        /// default input, Left and Right respectively. Any other preference throws
        /// NotSupportedException.
        /// </summary>
        public static bool UpdateNavigation(this IntermediateGraph ig, NavigationPreference nv, Dralavex.Pos.Unit.Interfaces.Xo4UnitInput defaultActivateDeactivateInput)
        {
            switch (nv)
            {
                case NavigationPreference.LeftRight:
                    return true;
                case NavigationPreference.UpDown:
                    
                    // Each step first tries to move an existing transition with the action, and
                    // only when none is found does Replace create one. Each except set names the
                    // other two target inputs, so a displaced transition cannot land on an input
                    // another step fills.
                    if (!ig.MoveAllTo(-2, defaultActivateDeactivateInput)) // we want backwards
                    {
                        ig.Replace(defaultActivateDeactivateInput, -2, new IUnitInput[] { Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.Left, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.Right });
                    }
                    if (!ig.MoveAllTo(-4, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.Left)) // we want left
                    {
                        ig.Replace(Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.Left, -4, new IUnitInput[] { defaultActivateDeactivateInput, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.Right });
                    }
                    if (!ig.MoveAllTo(-3, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.Right)) // right
                    {
                        ig.Replace(Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.Right, -3, new IUnitInput[] { Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.Left, defaultActivateDeactivateInput });
                    }
                    

                    return true;
                default:
                    throw new NotSupportedException();
            }
        }
    }
}

namespace Dralavex.Pos.Interfaces.Unit.NavigationChange
{
    /// <summary>
    /// The plug-in graph counterpart, whose transitions are PlugInTransition objects holding
    /// ActionReference values bound to the graph's PlugIn.
    /// </summary>
    public static class PlugInGraphHelperMethods
    {
        /// <summary>
        /// Same rule as the intermediate Replace: a new transition goes on dest, and the old one
        /// moves to the first free input outside exceptSet or is discarded; always returns true.
        /// </summary>
        private static bool Replace(this PlugInGraph pig, IUnitInput dest, int actionId, IUnitInput[] exceptSet)
        {
            if (pig.States[0].TransitionMap[dest] == null)
            {
                pig.States[0].TransitionMap[dest] = new PlugInTransition(pig, pig.States[0], new ActionReference(pig.PlugIn, actionId));
            }
            else // move the action to another input
            {
                IUnitInput freeInput = GraphHelperMethods.GetFreeInputByPriority(pig, exceptSet);

                if (freeInput != null)
                {
                    pig.States[0].TransitionMap[freeInput] = pig.States[0].TransitionMap[dest];
                    pig.States[0].TransitionMap[dest] = new PlugInTransition(pig, pig.States[0], new ActionReference(pig.PlugIn, actionId));

                }
                else // simply overwrite the action currently on dest
                {
                    pig.States[0].TransitionMap[dest] = new PlugInTransition(pig, pig.States[0], new ActionReference(pig.PlugIn, actionId));
                }
            }

            return true;
        }

        /// <summary>
        /// For LeftRight, treatment plug-ins that have -21 get -1 on the default input, -23 on West
        /// and -22 on East. Treatment plug-ins without -21 are left unchanged, and other plug-ins
        /// get -1 on the default input. For UpDown, treatment plug-ins lose entries with -1, -22 or
        /// -23 and get -21 on the default input; others get -1 there.
        /// </summary>
        public static bool UpdateNavigation(this PlugInGraph pig, NavigationPreference nv, Dralavex.Pos.Unit.Interfaces.Xo4UnitInput defaultActivateDeactivateInput)
        {
            switch (nv)
            {
                // up, down, left, right
                case NavigationPreference.LeftRight:
                    if (pig.IsTreatment())
                    {
                        if (pig.GetAllInputsWithAction(-21).Count > 0) // we have at least one treatment head
                        {
                            // set activate/deactivate as default
                            pig.Replace(defaultActivateDeactivateInput, -1, new IUnitInput[] { });

                            // delete all TH actions
                            pig.DeleteTransitionsWithActionId(-21);
                            pig.DeleteTransitionsWithActionId(-22);
                            pig.DeleteTransitionsWithActionId(-23);

                            // move all to activate/deactivate preferrably
                            if (!pig.MoveAllTo(-1, defaultActivateDeactivateInput))
                            {
                                pig.Replace(defaultActivateDeactivateInput, -1, new IUnitInput[] { Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.East, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.West });
                            }
                            if (!pig.MoveAllTo(-23, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.West)) // we want left
                            {
                                pig.Replace(Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.West, -23, new IUnitInput[] { defaultActivateDeactivateInput, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.East });
                            }
                            if (!pig.MoveAllTo(-22, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.East)) // right
                            {
                                pig.Replace(Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.East, -22, new IUnitInput[] { defaultActivateDeactivateInput, Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet.West });
                            }
                        }

                        return true;
                    }
                    
                    // Only non-treatment plug-ins reach this point, because the treatment branch
                    // above always returns.
                    if (!pig.MoveAllTo(-1, defaultActivateDeactivateInput)) // regular activate/deactivate
                    {
                        pig.Replace(defaultActivateDeactivateInput, -1, new IUnitInput[] { });
                    }

                    return true;
                case NavigationPreference.UpDown:
                    if (pig.IsTreatment())
                    {
                        // delete all the other actions
                        pig.DeleteTransitionsWithActionId(-1);
                        pig.DeleteTransitionsWithActionId(-22);
                        pig.DeleteTransitionsWithActionId(-23);

                        // move the treatment head action to our chosen input
                        if (!pig.MoveAllTo(-21, defaultActivateDeactivateInput)) 
                        {
                            pig.Replace(defaultActivateDeactivateInput, -21, new IUnitInput[] { });
                        }
                    }
                    else
                    {
                        // move the activate/deactivate action to our chosen input
                        if (!pig.MoveAllTo(-1, defaultActivateDeactivateInput)) 
                        {
                            pig.Replace(defaultActivateDeactivateInput, -1, new IUnitInput[] { });
                        }
                    }

                    return true;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Compares the plug-in name exactly and case-sensitively against three fixed names. Any
        /// other name returns false.
        /// </summary>
        public static bool IsTreatment(this PlugInGraph pig)
        {
            if (pig.PlugIn.Name == "Dralavex.Pos.PlugIns.InstrumentPrograms.MotorTreatment" || pig.PlugIn.Name == "Dralavex.Pos.PlugIns.InstrumentPrograms.MotorMxTreatment" || pig.PlugIn.Name == "Dralavex.Pos.PlugIns.InstrumentPrograms.OsseoMotorTreatment")
            {
                return true;
            }
            return false;
        }
    }
}

namespace Dralavex.Pos.Interfaces.Unit.NavigationChange
{
    public static class PlugInTransitionHelperMethods
    {
        /// <summary>
        /// A null entry yields false, so the other helpers can call this on any map entry. A
        /// PlugInTransition matches if any of its ActionReferences has the id, and an
        /// IntermediateTransition compares its single Action. Any other Transition type throws
        /// NotSupportedException.
        /// </summary>
        public static bool HasAction(this Transition transition, int actionId)
        {
            if (transition == null)
            {
                return false;
            }
            if (transition is PlugInTransition)
            {
                foreach (ActionReference action in ((PlugInTransition)transition).Actions)
                {
                    if (action.Id == actionId)
                    {
                        return true;
                    }
                }
            }
            else if (transition is IntermediateTransition)
            {
                if (((IntermediateTransition)transition).Action.ActionId == actionId)
                {
                    return true;
                }
            }
            else
            {
                throw new NotSupportedException();
            }
            return false;
        }
    }
}
