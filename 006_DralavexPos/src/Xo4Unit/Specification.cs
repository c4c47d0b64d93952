/*
 * Builds the Xo4Unit's system specification: a context graph with a resting state and eight
 * instrument states, each reached from resting by its instrument input and returning on
 * InstrumentsResting. GetSpecification builds it once and registers the Load, Enter and Exit
 * handlers. Per context and per instrument position, these handlers keep the plug-in index last
 * selected: Load fills every position with the default, Exit saves the current index and Enter
 * restores it. GetDefaultUserContextGraph clones that graph for a new user and adds intermediate
 * and plug-in graphs. VerifyContextGraph repairs a loaded graph that lacks the MX motor state.
 */
using System;
using System.Windows.Forms;
using Dralavex.Pos.Interfaces.Unit;
using Dralavex.Pos.Interfaces.Unit.Graph.Context;
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.Interfaces.Unit.Graph.Intermediate;
using Dralavex.Pos.Interfaces.Unit.References;
using Dralavex.Pos.Interfaces.Unit.Graph.PlugIn;

namespace Dralavex.Pos.Xo4Unit
{
    public class Specification
    {
        /// <summary>
        /// Each array has one slot per instrument position, indexed by position minus one. The
        /// arrays are static, so the remembered selections are shared by every context whose states
        /// raise these handlers.
        /// </summary>
        static int[] motorSelectedIndices = new int[Xo4Unit.MAX_INSTRUMENTS];
        static int[] motorMxSelectedIndices = new int[Xo4Unit.MAX_INSTRUMENTS];
        static int[] osseoMotorSelectedIndices = new int[Xo4Unit.MAX_INSTRUMENTS];
        static int[] scalerSelectedIndices = new int[Xo4Unit.MAX_INSTRUMENTS];
        static int[] lampSelectedIndices = new int[Xo4Unit.MAX_INSTRUMENTS];
        static int[] turbineSelectedIndices = new int[Xo4Unit.MAX_INSTRUMENTS];
        static int[] cameraSelectedIndices = new int[Xo4Unit.MAX_INSTRUMENTS];
        static int[] surgeSelectedIndices = new int[Xo4Unit.MAX_INSTRUMENTS];
        /// <summary>
        /// Shared unit reference: the context graph and every plug-in graph built here are tied to
        /// this one instance.
        /// </summary>
        static UnitReference unit = new UnitReference("XO 4 Unit", "1", new Xo4UnitInputSet());

        /// <summary>
        /// Called for each context as it loads. The name must be one of the nine given to AddState
        /// in GetSpecification, or this throws NotSupportedException. The resting context keeps no
        /// selection, so its name is only accepted.
        /// </summary>
        public static void OnContextLoad(ref Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextStateInfo csi)
        {
            if (csi.Name == "All instruments resting")
            {
            }
            else if (csi.Name == "Micro motor forward")
            {
                // Example: a default plug-in index of 2 makes every instrument position start on
                // index 2 in this context, whatever was stored there before.
                for (int i = 0; i < Xo4Unit.MAX_INSTRUMENTS; i++) motorSelectedIndices[i] = csi.IndexOfDefaultPlugIn;
            }
            else if (csi.Name == "Micro motor (MX) forward")
            {
                // The MX motor context has its own array, separate from the plain micro motor one.
                for (int i = 0; i < Xo4Unit.MAX_INSTRUMENTS; i++) motorMxSelectedIndices[i] = csi.IndexOfDefaultPlugIn;
            }
            else if (csi.Name == "Turbine forward")
            {
                for (int i = 0; i < Xo4Unit.MAX_INSTRUMENTS; i++) turbineSelectedIndices[i] = csi.IndexOfDefaultPlugIn;
            }
            else if (csi.Name == "Scaler forward")
            {
                for (int i = 0; i < Xo4Unit.MAX_INSTRUMENTS; i++) scalerSelectedIndices[i] = csi.IndexOfDefaultPlugIn;
            }
            else if (csi.Name == "Lamp forward")
            {
                for (int i = 0; i < Xo4Unit.MAX_INSTRUMENTS; i++) lampSelectedIndices[i] = csi.IndexOfDefaultPlugIn;
            }
            else if (csi.Name == "Camera forward")
            {
                for (int i = 0; i < Xo4Unit.MAX_INSTRUMENTS; i++) cameraSelectedIndices[i] = csi.IndexOfDefaultPlugIn;
            }
            else if (csi.Name == "Osseo motor forward")
            {
                for (int i = 0; i < Xo4Unit.MAX_INSTRUMENTS; i++) osseoMotorSelectedIndices[i] = csi.IndexOfDefaultPlugIn;
            }
            else if (csi.Name == "Surge forward")
            {
                for (int i = 0; i < Xo4Unit.MAX_INSTRUMENTS; i++) surgeSelectedIndices[i] = csi.IndexOfDefaultPlugIn;
            }
            else
                throw new NotSupportedException();

        }

        public static void OnContextEnter(ref Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextStateInfo csi)
        {
            // Position 0 means no instrument is active. Returning here also skips
            // SelectedIsActivated and the name check, so an unknown name throws only while an
            // instrument is active. Any other position must lie between 1 and MAX_INSTRUMENTS.
            int instrument = Xo4Unit.LastActiveInstrumentPosition;
            if (instrument == 0) return;

            if (csi.Name == "All instruments resting")
            {
            }
            else if (csi.Name == "Micro motor forward")
            {
                // Example: with instrument 3 active, slot 2 is read. It holds the index Exit saved
                // when this context was last left with instrument 3, or the Load default if it
                // never was.
                csi.SelectedIndex = motorSelectedIndices[instrument-1];
            }
            else if (csi.Name == "Micro motor (MX) forward")
            {
                csi.SelectedIndex = motorMxSelectedIndices[instrument - 1];
            }
            else if (csi.Name == "Turbine forward")
            {
                csi.SelectedIndex = turbineSelectedIndices[instrument - 1];
            }
            else if (csi.Name == "Scaler forward")
            {
                csi.SelectedIndex = scalerSelectedIndices[instrument - 1];
            }
            else if (csi.Name == "Lamp forward")
            {
                csi.SelectedIndex = lampSelectedIndices[instrument - 1];
            }
            else if (csi.Name == "Camera forward")
            {
                csi.SelectedIndex = cameraSelectedIndices[instrument - 1];
            }
            else if (csi.Name == "Osseo motor forward")
            {
                csi.SelectedIndex = osseoMotorSelectedIndices[instrument - 1];
            }
            else if (csi.Name == "Surge forward")
            {
                csi.SelectedIndex = surgeSelectedIndices[instrument - 1];
            }
            else
                throw new NotSupportedException();
            // Reached for every accepted name, including the resting context, whose SelectedIndex
            // is left untouched.
            csi.SelectedIsActivated = true;
        }

        public static void OnContextExit(ref Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextStateInfo csi)
        {
            // Same guard as in Enter: with no active instrument, the current selection is not
            // saved.
            int instrument = Xo4Unit.LastActiveInstrumentPosition;
            if (instrument == 0) return;

            if (csi.Name == "All instruments resting")
            {
            }
            else if (csi.Name == "Micro motor forward")
            {
                // Saves the selection for the instrument that was active, so Enter can restore it
                // the next time that instrument brings this context forward.
                motorSelectedIndices[instrument-1] = csi.SelectedIndex;
            }
            else if (csi.Name == "Micro motor (MX) forward")
            {
                motorMxSelectedIndices[instrument-1] = csi.SelectedIndex;
            }
            else if (csi.Name == "Turbine forward")
            {
                turbineSelectedIndices[instrument-1] = csi.SelectedIndex;
            }
            else if (csi.Name == "Scaler forward")
            {
                scalerSelectedIndices[instrument-1] = csi.SelectedIndex;
            }
            else if (csi.Name == "Lamp forward")
            {
                lampSelectedIndices[instrument-1] = csi.SelectedIndex;
                System.Console.WriteLine();
            }
            else if (csi.Name == "Camera forward")
            {
                cameraSelectedIndices[instrument-1] = csi.SelectedIndex;
            }
            else if (csi.Name == "Osseo motor forward")
            {
                osseoMotorSelectedIndices[instrument-1] = csi.SelectedIndex;
            }
            else if (csi.Name == "Surge forward")
            {
                surgeSelectedIndices[instrument-1] = csi.SelectedIndex;
            }
            else
                throw new NotSupportedException();
        }

        /// <summary>
        /// Builds one state named default with three self-loop transitions, so the Down, Right and
        /// Left inputs run a built-in action and stay in the same state. The state also becomes the
        /// graph's initial state.
        /// </summary>
        static Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateState GetDefaultIntermediateState(Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateGraph root)
        {
            Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateState ims;

            ims = new Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateState(root, "default");
            // The negative numbers refer to built-in actions, as the trailing comments name them.
            ims.AddTransition(Xo4UnitInputSet.Down, ims).Action = new IntermediateActionReference(-2); // Gain Down
            ims.AddTransition(Xo4UnitInputSet.Right, ims).Action = new IntermediateActionReference(-3); // MSpeed Down
            ims.AddTransition(Xo4UnitInputSet.Left, ims).Action = new IntermediateActionReference(-4); // MSpeed Up

            root.InitialState = ims;
            return ims;
        }

        /// <summary>
        /// Gives the same default state as GetDefaultIntermediateState, plus self-loops that pass
        /// the B, A and West inputs to the three given plug-ins. The caller must build those
        /// plug-in graphs first.
        /// </summary>
        static Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateState GetAllInstrumentsRestingIntermediateState(Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateGraph root, Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph usersPlugIn, Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph timingPlugIn, Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph xo4PlugIn)
        {
            Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateState ims;

            ims = new Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateState(root, "default");
            ims.AddTransition(Xo4UnitInputSet.Down, ims).Action = new IntermediateActionReference(-2); // Gain Down
            ims.AddTransition(Xo4UnitInputSet.Right, ims).Action = new IntermediateActionReference(-3); // MSpeed Down
            ims.AddTransition(Xo4UnitInputSet.Left, ims).Action = new IntermediateActionReference(-4); // MSpeed Up
            // Each of these actions starts a plug-in, and the action reference takes that plug-in
            // from its graph.
            ims.AddTransition(Xo4UnitInputSet.B, ims).Action = new IntermediateActionReference(xo4PlugIn.PlugIn);
            ims.AddTransition(Xo4UnitInputSet.A, ims).Action = new IntermediateActionReference(timingPlugIn.PlugIn);
            ims.AddTransition(Xo4UnitInputSet.West, ims).Action = new IntermediateActionReference(usersPlugIn.PlugIn);

            root.InitialState = ims;
            return ims;
        }

        public static UnitReference Unit
        {
            get
            {
                return unit;
            }
        }

        /// <summary>
        /// Cached result, which stays null until the first call to GetSpecification.
        /// </summary>
        static SystemSpecification specification = null;
        public static SystemSpecification GetSpecification()
        {
            // The graph is built only on the first call, and later calls return the same object,
            // so the handlers below are registered only once.
            if (specification == null)
            {

                Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet inputSet = new Dralavex.Pos.Unit.Interfaces.Xo4UnitInputSet();

                Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextGraph cg = new Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextGraph(unit);

                Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextState csDefault = cg.AddState("All instruments resting");
                Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextState csMotor = cg.AddState("Micro motor forward");
                Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextState csMotorMx = cg.AddState("Micro motor (MX) forward");
                Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextState csTurbine = cg.AddState("Turbine forward");
                Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextState csScaler = cg.AddState("Scaler forward");
                Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextState csLamp = cg.AddState("Lamp forward");
                Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextState csCamera = cg.AddState("Camera forward");
                Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextState csOsseoMotor = cg.AddState("Osseo motor forward");
                Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextState csSurge = cg.AddState("Surge forward");

                // The transitions form a star: an instrument context is entered only from resting
                // and leaves only to resting. There is no direct step from one instrument context
                // to another.
                csDefault.AddTransition(Xo4UnitInputSet.InstrumentMotorForward, csMotor);
                csDefault.AddTransition(Xo4UnitInputSet.InstrumentTurbineForward, csTurbine);
                csDefault.AddTransition(Xo4UnitInputSet.InstrumentScalerForward, csScaler);
                csDefault.AddTransition(Xo4UnitInputSet.InstrumentLampForward, csLamp);
                csDefault.AddTransition(Xo4UnitInputSet.InstrumentCameraForward, csCamera);
                csDefault.AddTransition(Xo4UnitInputSet.InstrumentOsseoMotorForward, csOsseoMotor);
                csDefault.AddTransition(Xo4UnitInputSet.InstrumentSurgeForward, csSurge);
                csDefault.AddTransition(Xo4UnitInputSet.InstrumentMotorMxForward, csMotorMx);

                csMotor.AddTransition(Xo4UnitInputSet.InstrumentsResting, csDefault);
                csTurbine.AddTransition(Xo4UnitInputSet.InstrumentsResting, csDefault);
                csScaler.AddTransition(Xo4UnitInputSet.InstrumentsResting, csDefault);
                csLamp.AddTransition(Xo4UnitInputSet.InstrumentsResting, csDefault);
                csCamera.AddTransition(Xo4UnitInputSet.InstrumentsResting, csDefault);
                csOsseoMotor.AddTransition(Xo4UnitInputSet.InstrumentsResting, csDefault);
                csSurge.AddTransition(Xo4UnitInputSet.InstrumentsResting, csDefault);
                csMotorMx.AddTransition(Xo4UnitInputSet.InstrumentsResting, csDefault);

                // Enter and Exit are assigned and so replace any earlier handler, while Load is
                // added alongside the existing handlers.
                Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextState.ContextEnter = OnContextEnter;
                Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextState.ContextExit = OnContextExit;
                Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextState.ContextLoad += OnContextLoad;

                specification = new SystemSpecification(inputSet, cg);
            }

            return specification;
        }

        /// <summary>
        /// The context graph a new user starts from (the build stores it in DefaultUsers\Default.posuser.cfg):
        /// the specification's graph with a navigation state in every context and, of the plug-ins laid
        /// out for the resting state, the Timing plug-in, the only one shipped with the program.
        /// </summary>
        public static Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextGraph GetDefaultUserContextGraph()
        {
            // The graph is cloned so the additions below go to the copy and leave the cached
            // specification graph unchanged.
            Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextGraph cg = (Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextGraph)GetSpecification().ContextGraph.Clone();
            foreach (Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextState cs in cg.States)
            {
                Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateState ims = GetDefaultIntermediateState(cs.IntermediateGraph);
                cs.IntermediateGraph.AddState(ims);
                // Only the resting context gets a plug-in: the Timing graph is added to its
                // plug-ins, and the A input on its default state is bound to that plug-in.
                if (cs.Name == "All instruments resting")
                {
                    PlugInGraph timingPlugIn = GetTimingPlugInGraph(unit);
                    cs.PlugIns.Add(timingPlugIn);
                    ims.AddTransition(Xo4UnitInputSet.A, ims).Action = new IntermediateActionReference(timingPlugIn.PlugIn);
                }
            }
            return cg;
        }

        static Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph GetTimingPlugInGraph(Dralavex.Pos.Interfaces.Unit.References.UnitReference unit)
        {
            // The plug-in is named by its type name string. Its graph has a single default state
            // as its initial state and is set to initialize from the descriptor.
            PlugInInstanceReference pi = new PlugInInstanceReference("Dralavex.Pos.PlugIns.Timing.TimingPlugIn", 0, 0);

            PlugInGraph res = new PlugInGraph(unit, pi);
            res.InitialState = res.AddState("default");
            res.InitializeFromDescriptor = true;

            return res;
        }
        /// <summary>
        /// Same shape as GetTimingPlugInGraph; the only difference is the plug-in type it names.
        /// </summary>
        static Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph GetXo4UnitPlugInGraph(Dralavex.Pos.Interfaces.Unit.References.UnitReference unit)
        {
            PlugInInstanceReference pi = new PlugInInstanceReference("Dralavex.Pos.PlugIns.Xo4UnitPlugIn", 0, 0);
            PlugInGraph res = new PlugInGraph(unit, pi);
            res.InitialState = res.AddState("default");
            res.InitializeFromDescriptor = true;

            return res;
        }
        static Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph GetUsersPlugInGraph(Dralavex.Pos.Interfaces.Unit.References.UnitReference unit)
        {
            PlugInInstanceReference pi = new PlugInInstanceReference("Dralavex.Pos.PlugIns.Users", 0, 0);
            PlugInGraph res = new PlugInGraph(unit, pi);
            res.InitialState = res.AddState("default");
            res.InitializeFromDescriptor = true;

            return res;
        }


        /// <summary>
        /// Checks a loaded graph and changes it in place. If several states share the resting name,
        /// the last one found is used.
        /// </summary>
        public static void VerifyContextGraph(Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextGraph cg)
        {
            // Verify states
            Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextState csAllResting = null;
            bool motorMxFound = false;

            foreach (Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextState cs in cg.States)
            {
                if (cs.Name == "All instruments resting")
                    csAllResting = cs;
                else if (cs.Name == "Micro motor (MX) forward")
                    motorMxFound = true;
            }


            // Without a resting state nothing can be repaired, so only a message is shown and the
            // graph is left as it is.
            if (csAllResting == null)
            {
                MessageBox.Show("Invalid context graph");

                return;
            }

            // Adds the MX motor context with the same two transitions GetSpecification gives it,
            // plus an intermediate state from DefaultInstrumentPrograms, so a graph lacking it
            // matches the current specification.
            if (!motorMxFound)
            {
                MessageBox.Show("Motor (MX) state added");
                Dralavex.Pos.Interfaces.Unit.Graph.Context.ContextState csNew = cg.AddState("Micro motor (MX) forward");
                csAllResting.AddTransition(Xo4UnitInputSet.InstrumentMotorMxForward, csNew);
                csNew.AddTransition(Xo4UnitInputSet.InstrumentsResting, csAllResting);
                csNew.IntermediateGraph.AddState(DefaultInstrumentPrograms.InitializeMotorMxIntermediateState(csNew.IntermediateGraph));
            }
        }
    }

}
