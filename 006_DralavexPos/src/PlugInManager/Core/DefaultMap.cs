/*
 * Applies a plug-in descriptor's default activations to a graph, binding unit inputs to plug-in
 * actions in the graph's initial state. SetDefaultConfiguration picks the first descriptor entry
 * whose Unit equals the requested unit name and hands it to PopulateGraph. PopulateGraph writes
 * one transition per resolvable activation into graph.InitialState.TransitionMap. Unresolved names
 * are collected and shown together in one message box instead of stopping the load.
 * graph.InitialState must already be set, since transitions are written straight into it and no
 * other state is touched.
 */
using System.Collections;
using System.Text;
using System.Windows.Forms;
using Dralavex.Pos.Interfaces.Unit.Graph.PlugIn;
using Dralavex.Pos.Interfaces.Unit;
using Dralavex.Pos.PlugInManager.PlugInDescriptor;
using Dralavex.Pos.Interfaces.Public;

namespace Dralavex.Pos.PlugInManager.Core
{
    public class DefaultMap
    {
        #region Methods

        #region PopulateGraph
        /// <summary>
        /// Each activation is resolved by name. The input comes from inputSet.Get. The action is
        /// either the reserved name "deactivate" or the first plug-in action whose ReferenceName
        /// matches. The map is assigned by index, so a later activation for the same input replaces
        /// an earlier one.
        /// </summary>
        private static void PopulateGraph(PlugIn plugIn, PlugInGraph graph, IUnitInputSet inputSet, Dralavex.Pos.PlugInManager.PlugInDescriptor.DefaultActivations activations)
        {
            ArrayList errors = new ArrayList();
            foreach (DefaultActivations.Activation activation in activations.Activations)
            {
                IUnitInput input = inputSet.Get(activation.InputName);
                Interfaces.Unit.References.ActionReference action = null;

                if (activation.ActionName == "deactivate")
                {
                    // Id -1 is the deactivation id that PlugInController.InitializeTransition and
                    // Input look for.
                    action = new Interfaces.Unit.References.ActionReference(graph.PlugIn, -1);
                }
                else
                {
                    foreach (IAction actionLoop in plugIn.Actions)
                    {
                        if (actionLoop.ReferenceName == activation.ActionName)
                        {
                            action = new Interfaces.Unit.References.ActionReference(graph.PlugIn, actionLoop.Id);
                            break;
                        }
                    }
                }

                if (input != null && action != null)
                {
                    graph.InitialState.TransitionMap[input] = new PlugInTransition(graph, graph.InitialState, action);
                }
                else
                {
                    // An unknown input is reported by its own name, an unknown action by the
                    // action's name.
                    errors.Add(input == null ? activation.InputName : activation.ActionName);
                }
            }

            if (errors.Count != 0)
            {
                StringBuilder errorMessage = new StringBuilder();
                errorMessage.AppendFormat("Error setting default action-to-input mapping for plug-in '{0}'. The following inputs or actions were not found:", plugIn.Name);
                errorMessage.AppendLine();
                foreach (string error in errors)
                {
                    errorMessage.AppendLine("\t" + error);
                }
                // The mapping keeps whatever entries did resolve, and SetDefaultConfiguration
                // still returns true after this message.
                MessageBox.Show(errorMessage.ToString(), "Error loading plug-in");
            }
        }
        #endregion
        #region SetDefaultConfiguration
        /// <summary>
        /// Returns false when the plug-in isn't the PlugIn wrapper type or no default activation
        /// names this unit. Callers then show a "no default configuration" message.
        /// </summary>
        public static bool SetDefaultConfiguration(IPlugIn _plugIn, Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph graph, string unitName, IUnitInputSet inputSet)
        {
            PlugIn plugIn = _plugIn as PlugIn;
            if (plugIn == null)
            {
                return false;
            }
            PlugInDescriptor.PlugInDescriptor plugInDescriptor = plugIn.PlugInDescription;

            for (int i = 0; i < plugInDescriptor.DefaultActivations.Length; i++)
            {
                // Unit names must match exactly, with case-sensitive ordinal string equality; only
                // the first match is applied.
                if (plugInDescriptor.DefaultActivations[i].Unit == unitName)
                {
                    PopulateGraph(plugIn, graph, inputSet, plugInDescriptor.DefaultActivations[i]);
                    return true;
                }

            }
            return false;
        }
        #endregion

        #endregion
    }
}
