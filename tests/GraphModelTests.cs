/*
 * Checks the graph model through small hand-built graphs and the shipped specification. Each test
 * builds an intermediate or plug-in graph with one state and files actions under inputs. It then
 * runs UpdateNavigation with a preference and a chosen input and reads back the transition map,
 * where an input without a transition reads as null. The clone test checks which parts of a
 * plug-in transition are copied, dropped or shared. The last test writes a bare descriptor to a
 * temporary folder and reads it back through PlugInDescriptor.
 */
using System;
using System.Drawing;
using System.IO;
using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.Interfaces.Unit;
using Dralavex.Pos.Interfaces.Unit.Graph.Context;
using Dralavex.Pos.Interfaces.Unit.Graph.Intermediate;
using Dralavex.Pos.Interfaces.Unit.Graph.PlugIn;
using Dralavex.Pos.Interfaces.Unit.NavigationChange;
using Dralavex.Pos.Interfaces.Unit.References;
using Dralavex.Pos.PlugInManager.PlugInDescriptor;
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.Xo4Unit;
using Xunit;

namespace Dralavex.Tests
{
    /// <summary>
    /// The graph model's rules, run through the unit specification and the navigation helpers.
    /// </summary>
    public class GraphModelTests
    {
        [Fact]
        public void SpecificationGraphStartsRestingAndLeavesUnusedInputsNull()
        {
            // The context graph comes from the global specification, so the counts and names
            // asserted here follow what that specification builds: nine contexts, starting in the
            // resting one.
            ContextGraph cg = Specification.GetSpecification().ContextGraph;

            Assert.Equal(9, cg.States.Count);
            Assert.Equal("All instruments resting", cg.InitialState.Name);
            foreach (ContextState cs in cg.States)
            {
                Assert.NotNull(cs.IntermediateGraph);
            }
            // Indexing the transition map by input gives the transition or null: from the resting
            // state the motor-forward input leads to the motor-forward context, while A has no
            // transition.
            Assert.Equal("Micro motor forward", cg.InitialState.TransitionMap[Xo4UnitInputSet.InstrumentMotorForward].TargetState.Name);
            Assert.Null(cg.InitialState.TransitionMap[Xo4UnitInputSet.A]);
        }

        [Fact]
        public void UpDownMovesActivateToTheChosenInputAndItsReleaseFindsIt()
        {
            IntermediateGraph ig = new IntermediateGraph(Specification.Unit);
            IntermediateState s = new IntermediateState(ig, "default");
            ig.AddState(s);
            ig.InitialState = s;
            // -2 is the action id the asserts below expect to be moved off A onto the chosen
            // input.
            s.AddTransition(Xo4UnitInputSet.A, s).Action = new IntermediateActionReference(-2);
            s.AddTransition(Xo4UnitInputSet.Left, s).Action = new IntermediateActionReference(-4);
            s.AddTransition(Xo4UnitInputSet.Right, s).Action = new IntermediateActionReference(-3);

            // Simplified with Down as the chosen input: the transition on A that carries action -2
            // should end up under Down, and A should be emptied.
            ig.UpdateNavigation(NavigationPreference.Simplified, Xo4UnitInputSet.Down);

            Assert.Single(ig.States);
            Assert.Equal(-2, s.TransitionMap[Xo4UnitInputSet.Down].Action.ActionId);
            // Assert.Same shows that the press and its release share one transition object rather
            // than holding two copies.
            Assert.Same(s.TransitionMap[Xo4UnitInputSet.Down], s.TransitionMap[Xo4UnitInputSet.DownReleased]);
            Assert.Null(s.TransitionMap[Xo4UnitInputSet.A]);
            // FindAll counts map slots, not distinct transitions, so the transition filed under
            // both Down and DownReleased counts twice toward the three.
            Assert.Equal(3, Array.FindAll(s.TransitionMap.Values, t => t != null).Length);
        }

        [Fact]
        public void UpDownPutsActivateOnTheChosenInputWhenNoInputHoldsIt()
        {
            IntermediateGraph ig = new IntermediateGraph(Specification.Unit);
            IntermediateState s = new IntermediateState(ig, "default");
            ig.AddState(s);
            ig.InitialState = s;
            s.AddTransition(Xo4UnitInputSet.Left, s).Action = new IntermediateActionReference(-4);
            s.AddTransition(Xo4UnitInputSet.Right, s).Action = new IntermediateActionReference(-3);

            // No input holds -2 before the update, so the update has to add it; with B chosen it
            // lands on BReleased and Down stays empty.
            ig.UpdateNavigation(NavigationPreference.Simplified, Xo4UnitInputSet.B);

            Assert.True(s.TransitionMap[Xo4UnitInputSet.BReleased].HasAction(-2));
            Assert.Null(s.TransitionMap[Xo4UnitInputSet.Down]);
        }

        [Fact]
        public void TreatmentUpDownClearsOtherStepsAndDeactivatesOnRelease()
        {
            PlugInInstanceReference pi = new PlugInInstanceReference("Dralavex.Pos.PlugIns.InstrumentPrograms.MotorTreatment", 0, 0);
            PlugInGraph pig = new PlugInGraph(Specification.Unit, pi);
            pig.InitialState = pig.AddState("AUTO");
            // Three actions of one plug-in instance sit on three inputs; after the update -21
            // should be on DownReleased, and the transitions on B and East should be gone.
            pig.InitialState.AddTransition(Xo4UnitInputSet.B, new ActionReference(pi, -1));
            pig.InitialState.AddTransition(Xo4UnitInputSet.East, new ActionReference(pi, -22));
            pig.InitialState.AddTransition(Xo4UnitInputSet.A, new ActionReference(pi, -21));

            // Removing B and East must leave their keys: moving -21 reads every press/release pair.
            pig.UpdateNavigation(NavigationPreference.List, Xo4UnitInputSet.Down);

            PlugInTransition t = pig.InitialState.TransitionMap[Xo4UnitInputSet.DownReleased];
            Assert.Equal(-21, t.Actions[0].Id);
            // FireOnRelease marks that the moved transition acts when Down is let go, which
            // matches its DownReleased slot.
            Assert.True(t.FireOnRelease);
            Assert.Null(pig.InitialState.TransitionMap[Xo4UnitInputSet.B]);
            Assert.Null(pig.InitialState.TransitionMap[Xo4UnitInputSet.East]);
        }

        [Fact]
        public void CloneIsDeepDropsContainersAndKeepsLookupsAndReferences()
        {
            PlugInInstanceReference pi = new PlugInInstanceReference("P", 0, 1);
            PlugInGraph pig = new PlugInGraph(Specification.Unit, pi);
            pig.InitialState = pig.AddState("AUTO");
            pig.InitialState.AddTransition(Xo4UnitInputSet.A, new ActionReference(pi, 7));
            PlugInTransition t = pig.InitialState.TransitionMap[Xo4UnitInputSet.A];
            // The container holds a live action that is not serializable, and the clone must leave
            // it behind.
            t.Container = new LiveAction();

            // Clone returns object, so the result is cast back to PlugInGraph.
            PlugInGraph clone = (PlugInGraph)pig.Clone();

            // The transition was added under A, yet the clone is read through AReleased, so that
            // slot must hold a transition carrying action 7.
            PlugInTransition ct = clone.InitialState.TransitionMap[Xo4UnitInputSet.AReleased];
            Assert.Equal(7, ct.Actions[0].Id);
            Assert.Null(ct.Container);
            // The target must be the clone's own state, not the original's; otherwise the cloned
            // graph would point back into the source graph.
            Assert.Same(clone.InitialState, ct.TargetState);
            // Clearing the clone's action list while the original still holds one action shows
            // that the two lists are separate copies.
            ct.Actions.Clear();
            Assert.Single(t.Actions);
            // The clone keeps a reference that matches the same plug-in instance, while a
            // reference that differs only in its last constructor argument does not match.
            Assert.True(clone.PlugIn.ReferencesSamePlugIn(pi));
            Assert.False(new PlugInInstanceReference("P", 0, 2).ReferencesSamePlugIn(pi));
        }

        [Fact]
        public void ADescriptorWithoutRestrictionsIsAllowedInNoContext()
        {
            // A fresh folder per run keeps repeated or parallel runs from reading each other's
            // descriptor.
            string folder = Path.Combine(Path.GetTempPath(), "GraphModelTests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "free.pos.xml");
            // The descriptor holds only a unique name and a version, with no context restrictions.
            File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<plug-in-descriptor>\n  <unique-name>Free.FreePlugIn</unique-name>\n  <version>1</version>\n</plug-in-descriptor>\n");
            try
            {
                PlugInDescriptor descriptor = PlugInDescriptor.ReadDescriptor(folder, file);

                // With no restrictions listed, the descriptor is expected to refuse even the
                // resting context.
                Assert.False(descriptor.IsAllowedInContext("All instruments resting"));
            }
            finally
            {
                // Deleting in finally removes the folder even when ReadDescriptor throws or the
                // assert fails.
                Directory.Delete(folder, true);
            }
        }

        /// <summary>A live, non-serializable action as plug-ins bind to transitions.</summary>
        private class LiveAction : IAction
        {
            /// <summary>
            /// Only Id and the fixed names matter to the clone test; the events are never raised,
            /// and the execute and release methods do nothing.
            /// </summary>
            public event EventHandler NameChanged;
            public event EventHandler ImageChanged;
            public event EventHandler DescriptionChanged;
            public int Id { get { return 7; } }
            public string ReferenceName { get { return "Live"; } }
            public bool AllowInUserConfiguration { get { return true; } }
            public InputBindingRestriction InputBindingRestriction { get { return InputBindingRestriction.None; } }
            public string Name { get { return "Live"; } }
            public Image Image { get { return null; } }
            public bool ImageStrikedOut { get { return false; } }
            public WrappedImage ImageBytes { get { return null; } }
            public string Description { get { return null; } }
            public void ExecuteContinuous(int value) { }
            public void Execute() { }
            public void Release() { }
        }
    }
}
