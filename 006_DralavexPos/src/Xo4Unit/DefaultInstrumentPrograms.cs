/*
 * Builds the unit's built-in instrument programs as static arrays of PlugInGraph objects, one
 * array per instrument family, and fills each array the first time its public property is read.
 * Each Initialize...Programs method fills in settings objects and hands them to a Set...Graph
 * helper. That helper serializes the object into a PlugInInstanceReference and wraps it in a
 * one-state graph whose input transitions point at numbered or named actions. Treatments gather
 * several programs as steps and are serialized as one instance. The public
 * Initialize...IntermediateState methods build one self-looping state per family; every one except
 * the MotorMx builder reads the family property, which builds the array on demand.
 */
using System;
using Dralavex.Pos.Unit.Interfaces;
using MotorMxMode = Dralavex.Pos.Unit.Interfaces.MotorMxMode;

namespace Dralavex.Pos.Xo4Unit
{
    /// <summary>
    /// Static holder for the default program sets of seven instrument families: MotorMx, Motor,
    /// Turbine, Scaler, Lamp, OsseoMotor and Surge. Each family pairs a private array field, a
    /// public lazy property, a graph-building helper and an initializer, and most also have a
    /// public intermediate-state builder. Nothing in the class is per-instance, so every caller
    /// reads the same cached arrays and the same graph objects once they have been built.
    /// </summary>
    public class DefaultInstrumentPrograms
    {
        #region Serialization

        /// <summary>
        /// Turns a settings object into bytes so it can be stored on a PlugInInstanceReference.
        /// Every Set...Graph helper calls it twice per object, once for Defaults and once for Data.
        /// That gives two separate arrays written from the same object state at the moment of the
        /// call.
        /// </summary>
        private static byte[] SerializeToByteArray(object o)
        {
            var ms = new System.IO.MemoryStream();
            var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // BinaryFormatter writes the whole object graph reachable from o. For a program that
            // includes its ContraAngle and GearRatio objects, and for a treatment it includes the
            // programs added as steps.
            bf.Serialize(ms, o);
            return ms.GetBuffer();
        }

        #endregion

        #region MotorMxPrograms

        /// <summary>
        /// Cache for the MotorMx family. It stays null until MotorMxPrograms is first read. After
        /// that it holds six graphs: five single programs in slots 0 to 4 and the ENDO treatment in
        /// slot 5.
        /// </summary>
        private static Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph[] motorMxPrograms;

        /// <summary>
        /// Lazy accessor for the MotorMx graphs. The first read runs InitializeMotorMxPrograms.
        /// Later reads return the same array and the same graph objects, so a change a caller makes
        /// to a returned graph is visible to every other caller.
        /// </summary>
        public static Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph[] MotorMxPrograms
        {
            get
            {
                // The null test is the only trigger for building the array. The initializer
                // assigns the field before it fills the slots, so a second read after the first
                // returns the filled array instead of rebuilding it.
                if (motorMxPrograms == null)
                {
                    InitializeMotorMxPrograms();
                }
                return motorMxPrograms;
            }
        }

        /// <summary>
        /// Creates the six MotorMx defaults in slot order. Each block fills in a MotorMxProgram and
        /// passes it to SetMotorMxProgramGraph with instance index slot + 1; for example, slot 2
        /// gets index 3. The last slot holds the ENDO treatment, whose only step is the S1 program.
        /// </summary>
        private static void InitializeMotorMxPrograms()
        {
            // The size must match the number of Set...Graph calls below. Slots 0 to 5 are written
            // one by one, and the Motor intermediate-state layout reads fixed slot numbers of the
            // parallel Motor array in the same way.
            motorMxPrograms = new Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph[6];

            // default programs ----------------------------------------------------------------------------

            var motorMxProgram1 = new MotorMxProgram();
            {
                // Name and UnitName are both set, and here they hold the same text. In the Motor
                // family the two differ in case ("Prep max" against "PREP MAX"), so they are
                // separate fields and should not be merged.
                motorMxProgram1.Name = "PREP MAX";
                motorMxProgram1.UnitName = "PREP MAX";
                motorMxProgram1.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("CavityMax.PNG");
                // The speed window is 20000 at the bottom, and all three maximum levels share the
                // 40000 ceiling. The level settings are therefore identical in practice for this
                // program.
                motorMxProgram1.MinimumSpeed = 20000;
                motorMxProgram1.MaximumSpeedLevel1 = 40000;
                motorMxProgram1.MaximumSpeedLevel2 = 40000;
                motorMxProgram1.MaximumSpeedLevel3 = 40000;
                // The activation curve differs by program. PREP MAX uses Test, PREP MIN uses
                // Linear, PREP PED uses SwissParabolic, and S1 uses Steep.
                motorMxProgram1.ActivationCurve = ActivationCurve.Test;
                motorMxProgram1.SprayWaterLevel1 = 60;
                motorMxProgram1.SprayWaterLevel2 = 60;
                motorMxProgram1.SprayWaterLevel3 = 60;
                motorMxProgram1.SprayAir = 60;
                motorMxProgram1.SprayDisabled = false;

                motorMxProgram1.ChipBlowDisabled = false;
                motorMxProgram1.TorqueLimited = false;
                // Torque holds 65535 here while TorqueLimited is false. Only the programs that set
                // TorqueLimited to true use small torque values such as 0.62 or 0.87.
                motorMxProgram1.Torque = 65535;
                // The ContraAngle has to be assigned before its members are set. The next lines
                // write through motorMxProgram1.ContraAngle, and writing a member of a null
                // ContraAngle would throw a NullReferenceException.
                motorMxProgram1.ContraAngle = new ContraAngle();
                // GearRatio is built from two doubles. This program uses (1.0, 5.0) for the drive
                // and (1.0, 1.0) for the head; the single-speed programs further down use (1.0,
                // 1.0) for both.
                motorMxProgram1.ContraAngle.GearRatio = new GearRatio(1.0, 5.0);
                motorMxProgram1.ContraAngle.Name = "WA-99 A";
                motorMxProgram1.ContraAngle.HeadGearRatio = new GearRatio(1.0, 1.0);
                motorMxProgram1.ContraAngle.Manufacturer = "W&H";
                motorMxProgram1.ContraAngle.Efficiency = 92;
                // The MotorMx programs choose a start-up mode through DefaultMode; the Motor
                // family has no such field. S1 is the program in this family that starts in Torque
                // mode.
                motorMxProgram1.DefaultMode = MotorMxMode.Speed;
                motorMxProgram1.DefaultChipOn = true;
                // The start-up defaults name a speed level and two spray levels. DefaultSprayLevel
                // and DefaultSpraySelect are separate values, and PROPHY and S1 give them
                // different levels.
                motorMxProgram1.DefaultSpeedLevel = SpeedLevel.Max;
                motorMxProgram1.DefaultSprayLevel = SprayLevel.Level1;
                motorMxProgram1.DefaultSpraySelect = SprayLevel.Level1;
                // FourStatesDisabled is set to true on all six MotorMx programs.
                motorMxProgram1.FourStatesDisabled = true;
                // PREP MAX is the program marked as the default of this family. The other single
                // programs set IsDefault to false, and S1 leaves it unset.
                motorMxProgram1.IsDefault = true;
            }
            // The ref argument lets the helper write the new PlugInGraph straight into slot 0 of
            // the array. The program is serialized inside that call, so property changes made to
            // motorMxProgram1 after this line would not reach the stored bytes.
            SetMotorMxProgramGraph(ref motorMxPrograms[0], motorMxProgram1, 1);


            // PREP MIN repeats the PREP MAX layout with a lower speed window (10000 to 20000), a
            // Linear curve and spray water at 50.
            var motorMxProgram2 = new MotorMxProgram();
            {
                motorMxProgram2.Name = "PREP MIN";
                motorMxProgram2.UnitName = "PREP MIN";
                motorMxProgram2.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("CavityMin.PNG");
                motorMxProgram2.MinimumSpeed = 10000;
                motorMxProgram2.MaximumSpeedLevel1 = 20000;
                motorMxProgram2.MaximumSpeedLevel2 = 20000;
                motorMxProgram2.MaximumSpeedLevel3 = 20000;
                motorMxProgram2.ActivationCurve = ActivationCurve.Linear;
                motorMxProgram2.SprayWaterLevel1 = 50;
                motorMxProgram2.SprayWaterLevel2 = 50;
                motorMxProgram2.SprayWaterLevel3 = 50;
                motorMxProgram2.SprayAir = 60;
                motorMxProgram2.SprayDisabled = false;

                motorMxProgram2.ChipBlowDisabled = false;
                motorMxProgram2.TorqueLimited = false;
                motorMxProgram2.Torque = 65535;
                motorMxProgram2.ContraAngle = new ContraAngle();
                motorMxProgram2.ContraAngle.GearRatio = new GearRatio(1.0, 5.0);
                motorMxProgram2.ContraAngle.Name = "WA-99 A";
                motorMxProgram2.ContraAngle.HeadGearRatio = new GearRatio(1.0, 1.0);
                motorMxProgram2.ContraAngle.Manufacturer = "W&H";
                motorMxProgram2.ContraAngle.Efficiency = 92;
                motorMxProgram1.DefaultMode = MotorMxMode.Speed;
                motorMxProgram2.DefaultChipOn = true;
                motorMxProgram2.DefaultSpeedLevel = SpeedLevel.Max;
                motorMxProgram2.DefaultSprayLevel = SprayLevel.Level1;
                motorMxProgram2.DefaultSpraySelect = SprayLevel.Level1;
                motorMxProgram2.FourStatesDisabled = true;
                motorMxProgram2.IsDefault = false;
            }
            // Stored in slot 1 with instance index 2.
            SetMotorMxProgramGraph(ref motorMxPrograms[1], motorMxProgram2, 2);


            // PREP PED runs slowly (400 to 4000) on a 1:1 handpiece with a lower efficiency figure
            // of 81. Chip blow is disabled here.
            var motorMxProgram3 = new MotorMxProgram();
            {
                motorMxProgram3.Name = "PREP PED";
                motorMxProgram3.UnitName = "PREP PED";
                motorMxProgram3.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("CavityPedio.PNG");
                motorMxProgram3.MinimumSpeed = 400;
                motorMxProgram3.MaximumSpeedLevel1 = 4000;
                motorMxProgram3.MaximumSpeedLevel2 = 4000;
                motorMxProgram3.MaximumSpeedLevel3 = 4000;
                motorMxProgram3.ActivationCurve = ActivationCurve.SwissParabolic;
                motorMxProgram3.SprayWaterLevel1 = 40;
                motorMxProgram3.SprayWaterLevel2 = 40;
                motorMxProgram3.SprayWaterLevel3 = 40;
                motorMxProgram3.SprayAir = 60;
                motorMxProgram3.SprayDisabled = false;

                // ChipBlowDisabled is true and DefaultChipOn is false, so the start-up chip
                // setting agrees with the disabled feature. PROPHY and S1 use the same pair.
                motorMxProgram3.ChipBlowDisabled = true;
                motorMxProgram3.TorqueLimited = false;
                motorMxProgram3.Torque = 65535;
                motorMxProgram3.ContraAngle = new ContraAngle();
                motorMxProgram3.ContraAngle.GearRatio = new GearRatio(1.0, 1.0);
                motorMxProgram3.ContraAngle.Name = "NSK Ti-MAX 25L";
                motorMxProgram3.ContraAngle.HeadGearRatio = new GearRatio(1.0, 1.0);
                motorMxProgram3.ContraAngle.Manufacturer = "NSK";
                motorMxProgram3.ContraAngle.Efficiency = 81;
                motorMxProgram3.DefaultMode = MotorMxMode.Speed;
                motorMxProgram3.DefaultChipOn = false;
                motorMxProgram3.DefaultSpeedLevel = SpeedLevel.Max;
                motorMxProgram3.DefaultSprayLevel = SprayLevel.Level1;
                motorMxProgram3.DefaultSpraySelect = SprayLevel.Level1;
                motorMxProgram3.FourStatesDisabled = true;
                motorMxProgram3.IsDefault = false;
            }
            // Stored in slot 2 with instance index 3.
            SetMotorMxProgramGraph(ref motorMxPrograms[2], motorMxProgram3, 3);

            // EXCAV shares the 4000 ceiling of PREP PED, but starts at 500, uses a Linear curve
            // and turns on torque limiting.
            var motorMxProgram4 = new MotorMxProgram();
            {
                motorMxProgram4.Name = "EXCAV";
                motorMxProgram4.UnitName = "EXCAV";
                motorMxProgram4.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("CavityExcav.PNG");
                motorMxProgram4.MinimumSpeed = 500;
                motorMxProgram4.MaximumSpeedLevel1 = 4000;
                motorMxProgram4.MaximumSpeedLevel2 = 4000;
                motorMxProgram4.MaximumSpeedLevel3 = 4000;
                motorMxProgram4.ActivationCurve = ActivationCurve.Linear;
                motorMxProgram4.SprayWaterLevel1 = 40;
                motorMxProgram4.SprayWaterLevel2 = 40;
                motorMxProgram4.SprayWaterLevel3 = 40;
                motorMxProgram4.SprayAir = 60;
                motorMxProgram4.SprayDisabled = false;

                motorMxProgram4.ChipBlowDisabled = false;
                // This is the first MotorMx program with TorqueLimited set to true. Its Torque is
                // set to a small value, 0.62, instead of 65535.
                motorMxProgram4.TorqueLimited = true;
                motorMxProgram4.Torque = 0.62;
                motorMxProgram4.ContraAngle = new ContraAngle();
                motorMxProgram4.ContraAngle.GearRatio = new GearRatio(1.0, 1.0);
                motorMxProgram4.ContraAngle.Name = "NSK Ti-MAX 25L";
                motorMxProgram4.ContraAngle.HeadGearRatio = new GearRatio(1.0, 1.0);
                motorMxProgram4.ContraAngle.Manufacturer = "NSK";
                motorMxProgram4.ContraAngle.Efficiency = 81;
                motorMxProgram4.DefaultMode = MotorMxMode.Speed;
                motorMxProgram4.DefaultChipOn = true;
                motorMxProgram4.DefaultSpeedLevel = SpeedLevel.Max;
                motorMxProgram4.DefaultSprayLevel = SprayLevel.Level1;
                motorMxProgram4.DefaultSpraySelect = SprayLevel.Level1;
                motorMxProgram4.FourStatesDisabled = true;
                motorMxProgram4.IsDefault = false;
            }
            // Stored in slot 3 with instance index 4.
            SetMotorMxProgramGraph(ref motorMxPrograms[3], motorMxProgram4, 4);

            // PROPHY runs from 500 to 3500 with both spray and chip blow switched off.
            var motorMxProgram5 = new MotorMxProgram();
            {
                motorMxProgram5.Name = "PROPHY";
                motorMxProgram5.UnitName = "PROPHY";
                motorMxProgram5.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("ProphylaxisProph.PNG");
                motorMxProgram5.MinimumSpeed = 500;
                motorMxProgram5.MaximumSpeedLevel1 = 3500;
                motorMxProgram5.MaximumSpeedLevel2 = 3500;
                motorMxProgram5.MaximumSpeedLevel3 = 3500;
                motorMxProgram5.ActivationCurve = ActivationCurve.Linear;
                // Every water level and the air value are 0, and SprayDisabled is true. No spray
                // setting remains active for this program.
                motorMxProgram5.SprayWaterLevel1 = 0;
                motorMxProgram5.SprayWaterLevel2 = 0;
                motorMxProgram5.SprayWaterLevel3 = 0;
                motorMxProgram5.SprayAir = 0;
                motorMxProgram5.SprayDisabled = true;

                motorMxProgram5.ChipBlowDisabled = true;
                motorMxProgram5.TorqueLimited = false;
                motorMxProgram5.Torque = 65535;
                motorMxProgram5.ContraAngle = new ContraAngle();
                motorMxProgram5.ContraAngle.GearRatio = new GearRatio(1.0, 1.0);
                motorMxProgram5.ContraAngle.Name = "NSK Ti-MAX 25L";
                motorMxProgram5.ContraAngle.HeadGearRatio = new GearRatio(1.0, 1.0);
                motorMxProgram5.ContraAngle.Manufacturer = "NSK";
                motorMxProgram5.ContraAngle.Efficiency = 81;
                motorMxProgram5.DefaultMode = MotorMxMode.Speed;
                motorMxProgram5.DefaultChipOn = false;
                motorMxProgram5.DefaultSpeedLevel = SpeedLevel.Max;
                motorMxProgram5.DefaultSprayLevel = SprayLevel.Level1;
                // The default spray selection is Level4, while DefaultSprayLevel stays at Level1.
                // S1 uses the same split.
                motorMxProgram5.DefaultSpraySelect = SprayLevel.Level4;
                motorMxProgram5.FourStatesDisabled = true;
                motorMxProgram5.IsDefault = false;
            }
            // Stored in slot 4 with instance index 5.
            SetMotorMxProgramGraph(ref motorMxPrograms[4], motorMxProgram5, 5);

            // The S1 program below is this treatment's only step.
            var treatment = new MotorMxTreatment("Endo");
            // The treatment carries its own UnitName, Image and Name. It is constructed with
            // "Endo" and then given the name "ENDO".
            treatment.UnitName = "ENDO";
            treatment.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("RootPrepEndo.PNG");
            treatment.Name = "ENDO";
            var motorMxProgram6 = new MotorMxProgram();
            {
                motorMxProgram6.Name = "S1";
                motorMxProgram6.UnitName = "S1";
                motorMxProgram6.LongName = "S1";
                // MinimumSpeed and every MaximumSpeedLevel are 1500, so S1 runs at a single fixed
                // speed.
                motorMxProgram6.MinimumSpeed = 1500;
                motorMxProgram6.MaximumSpeedLevel1 = 1500;
                motorMxProgram6.MaximumSpeedLevel2 = 1500;
                motorMxProgram6.MaximumSpeedLevel3 = 1500;
                motorMxProgram6.ActivationCurve = ActivationCurve.Steep;
                motorMxProgram6.SprayWaterLevel1 = 0;
                motorMxProgram6.SprayWaterLevel2 = 0;
                motorMxProgram6.SprayWaterLevel3 = 0;
                motorMxProgram6.SprayAir = 0;
                motorMxProgram6.SprayDisabled = true;

                motorMxProgram6.ChipBlowDisabled = true;
                // Torque limiting is on with a Torque of 0.87, and DefaultMode below is Torque.
                motorMxProgram6.TorqueLimited = true;
                motorMxProgram6.Torque = 0.87;
                motorMxProgram6.ContraAngle = new ContraAngle();
                // The drive ratio is (6.0, 1.0), the only MotorMx ratio with the larger number
                // first. HeadGearRatio uses the parameterless GearRatio constructor rather than
                // explicit values.
                motorMxProgram6.ContraAngle.GearRatio = new GearRatio(6.0, 1.0);
                motorMxProgram6.ContraAngle.Name = "Sirona T16L";
                motorMxProgram6.ContraAngle.HeadGearRatio = new GearRatio();
                motorMxProgram6.ContraAngle.Manufacturer = "Sirona";
                motorMxProgram6.ContraAngle.Efficiency = 67;
                // DrillName is set only on S1 in this family.
                motorMxProgram6.DrillName = "S1";
                // S1 is the MotorMx program that starts in Torque mode; the other five start in
                // Speed mode.
                motorMxProgram6.DefaultMode = MotorMxMode.Torque;
                motorMxProgram6.DefaultChipOn = false;
                motorMxProgram6.DefaultSpeedLevel = SpeedLevel.Max;
                motorMxProgram6.DefaultSprayLevel = SprayLevel.Level1;
                motorMxProgram6.DefaultSpraySelect = SprayLevel.Level4;
                motorMxProgram6.FourStatesDisabled = true;
            }

            // Program six reaches the unit only as the treatment's step; the treatment takes the
            // last slot with instance index 6.
            treatment.AddStep(motorMxProgram6);
            // The ENDO treatment is written to slot 5. Because AddStep ran first, the serialized
            // treatment already contains S1.
            SetMotorMxTreatmentGraph(ref motorMxPrograms[5], treatment, 6);
        }

        /// <summary>
        /// Wraps one MotorMx program as a plug-in graph. It builds the instance reference, stores
        /// the serialized program as both Defaults and Data, creates the graph for
        /// Specification.Unit, and gives it one initial state "default". In that state Down, A,
        /// Left, Right and B lead to action numbers on the same instance.
        /// </summary>
        private static void SetMotorMxProgramGraph(ref Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph pig,
            Dralavex.Pos.Unit.Interfaces.MotorMxProgram program, int i)
        {
            // The type name string picks the plug-in that owns the data. The second argument is 0
            // in every call in this class, and the third carries the caller's index; MotorMx slot
            // 0 passes 1.
            var pi = new Dralavex.Pos.Interfaces.Unit.References.PlugInInstanceReference
                ("Dralavex.Pos.PlugIns.InstrumentPrograms.MotorMxProgram", 0, i);
            // Defaults and Data come from the same program but from two separate serialize calls,
            // so the two arrays do not share storage.
            pi.Defaults = SerializeToByteArray(program);
            pi.Data = SerializeToByteArray(program);
            // The graph is bound to pi, so the ActionReference objects below refer to the same
            // instance that holds the serialized data.
            pig = new Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph(Specification.Unit, pi);
            // initial on - ready
            var state = pig.AddState("default");
            // The new state becomes the graph's starting point. AddState alone does not set it.
            pig.InitialState = state;
            // Down leads to action -1. Every single-program helper and treatment helper here binds
            // Down to -1, except the OsseoMotor treatment helper, which has no Down transition.
            state.AddTransition(Xo4UnitInputSet.Down, new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, -1));
            // The ActionReference objects pair pi with an action number. Only the ones passed to
            // AddTransition below are attached to the state.
            var ra = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 1);
            var la = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 2);
            var fwa = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 5);
            var ba = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 6);
            var bla = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 9);
            var fla = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 10);
            var fra = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 7);
            var bra = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 8);
            var aa = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 11);
            var omi = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 12);
            // Input to action mapping for this family: A goes to 11, Left to 2, Right to 1 and B
            // to 6. Left and Right lead to different actions here, while the Turbine helper sends
            // both to action 1.
            state.AddTransition(Xo4UnitInputSet.A, aa);
            state.AddTransition(Xo4UnitInputSet.Left, la);
            state.AddTransition(Xo4UnitInputSet.Right, ra);
            state.AddTransition(Xo4UnitInputSet.B, ba);
        }

        /// <summary>
        /// Wraps the ENDO treatment the same way as a single program, under the MotorMxTreatment
        /// type name. The serialized treatment includes its steps, so AddStep must run before this
        /// call.
        /// </summary>
        private static void SetMotorMxTreatmentGraph(ref Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph pig,
            Dralavex.Pos.Unit.Interfaces.MotorMxTreatment treatment, int i)
        {
            var pi = new Dralavex.Pos.Interfaces.Unit.References.PlugInInstanceReference
                ("Dralavex.Pos.PlugIns.InstrumentPrograms.MotorMxTreatment", 0, i);
            // This captures the treatment together with the steps added so far. A step added after
            // this line would not be stored in Defaults or Data.
            pi.Defaults = SerializeToByteArray(treatment);
            pi.Data = SerializeToByteArray(treatment);
            pig = new Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph(Specification.Unit, pi);
            // initial on - ready
            var state = pig.AddState("default");
            pig.InitialState = state;
            // Down leads to -1, as in the single-program helper.
            state.AddTransition(Xo4UnitInputSet.Down, new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, -1));
            var ra = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 1);
            var la = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 2);
            var fwa = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 5);
            var ba = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 6);
            var bla = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 9);
            var fla = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 10);
            var fra = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 7);
            var bra = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 8);
            var omi = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 11);
            // The treatment state binds only Left (action 2) and Right (action 1) besides Down. A
            // and B have no transitions here, unlike in SetMotorMxProgramGraph.
            state.AddTransition(Xo4UnitInputSet.Left, la);
            state.AddTransition(Xo4UnitInputSet.Right, ra);
        }

        #endregion

        #region MotorPrograms

        /// <summary>
        /// Cache for the Motor family. It stays null until MotorPrograms is first read, then holds
        /// six graphs laid out like the MotorMx array: five programs in slots 0 to 4 and the ENDO
        /// treatment in slot 5.
        /// </summary>
        private static Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph[] motorPrograms;

        /// <summary>
        /// Lazy accessor. InitializeMotorIntermediateState reads fixed slots from it, so the first
        /// call to that method also builds the Motor programs.
        /// </summary>
        public static Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph[] MotorPrograms
        {
            get
            {
                if (motorPrograms == null)
                {
                    InitializeMotorPrograms();
                }
                return motorPrograms;
            }
        }

        /// <summary>
        /// Builds the MotorMx intermediate state on the given root graph. It creates one state
        /// "default", adds Down, Right and Left self-transitions with the numbered actions -2, -3
        /// and -4, makes the state the root's initial state and returns it. No input here selects a
        /// MotorMx program graph.
        /// </summary>
        public static Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateState 
            InitializeMotorMxIntermediateState(Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateGraph root)
        {
            var state = new Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateState(root, "default");
            // AddTransition(input, state) adds a transition that loops back to the same state, and
            // its Action is set on the returned transition. The state does not change; only the
            // action fires.
            state.AddTransition(Xo4UnitInputSet.Down, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(-2);
            state.AddTransition(Xo4UnitInputSet.Right, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(-3);
            state.AddTransition(Xo4UnitInputSet.Left, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(-4);
            // The root's InitialState is replaced, so a call made later on the same root would
            // override this state.
            root.InitialState = state; 
            return state;
        }

        /// <summary>
        /// Builds the Motor intermediate state. Besides the Down, Right and Left self-transitions
        /// to -2, -3 and -4, it maps six inputs to the plug-ins of the six Motor graphs, so a
        /// button press selects a program.
        /// </summary>
        public static Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateState 
            InitializeMotorIntermediateState(Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateGraph root)
        {
            var state = new Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateState(root, "default");
            state.AddTransition(Xo4UnitInputSet.Down, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(-2);
            state.AddTransition(Xo4UnitInputSet.Right, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(-3);
            state.AddTransition(Xo4UnitInputSet.Left, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(-4);
            // The slot order is B to slot 0 (Prep max), A to slot 1 (Prep min), South to slot 2
            // (PREP PED), North to slot 3 (EXCAV), West to slot 4 (PROPHY) and East to slot 5 (the
            // ENDO treatment). Reordering the array would reassign these buttons.
            state.AddTransition(Xo4UnitInputSet.B, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(MotorPrograms[0].PlugIn);
            state.AddTransition(Xo4UnitInputSet.A, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(MotorPrograms[1].PlugIn);
            state.AddTransition(Xo4UnitInputSet.West, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(MotorPrograms[4].PlugIn);
            state.AddTransition(Xo4UnitInputSet.East, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(MotorPrograms[5].PlugIn);
            state.AddTransition(Xo4UnitInputSet.North, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(MotorPrograms[3].PlugIn);
            state.AddTransition(Xo4UnitInputSet.South, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(MotorPrograms[2].PlugIn);

            // Makes the completed state the root's starting state and returns it, so the caller
            // can add to it.
            root.InitialState = state; 
            return state;
        }

        /// <summary>
        /// Same graph layout as SetMotorMxProgramGraph, under the MotorProgram type name. Down goes
        /// to -1, A to 11, Left to 2, Right to 1 and B to 6.
        /// </summary>
        private static void SetMotorProgramGraph(ref Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph pig,
            Dralavex.Pos.Unit.Interfaces.MotorProgram program, int i)
        {
            var pi = new Dralavex.Pos.Interfaces.Unit.References.PlugInInstanceReference
                ("Dralavex.Pos.PlugIns.InstrumentPrograms.MotorProgram", 0, i); 
            pi.Defaults = SerializeToByteArray(program); 
            pi.Data = SerializeToByteArray(program);
            pig = new Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph(Specification.Unit, pi);
            var state = pig.AddState("default");
            pig.InitialState = state;
            state.AddTransition(Xo4UnitInputSet.Down, new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, -1));
            var ra = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 1);
            var la = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 2);
            var fwa = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 5);
            var ba = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 6);
            var bla = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 9);
            var fla = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 10);
            var fra = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 7);
            var bra = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 8);
            var aa = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 11);
            var omi = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 12);
            state.AddTransition(Xo4UnitInputSet.A, aa);
            state.AddTransition(Xo4UnitInputSet.Left, la);
            state.AddTransition(Xo4UnitInputSet.Right, ra);
            state.AddTransition(Xo4UnitInputSet.B, ba);
        }

        /// <summary>
        /// Same layout as SetMotorMxTreatmentGraph, under the MotorTreatment type name. Down goes
        /// to -1, Left to 2 and Right to 1, and the treatment's steps are serialized with it.
        /// </summary>
        private static void SetMotorTreatmentGraph(ref Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph pig,
            Dralavex.Pos.Unit.Interfaces.MotorTreatment treatment, int i)
        {
            var pi = new Dralavex.Pos.Interfaces.Unit.References.PlugInInstanceReference
                ("Dralavex.Pos.PlugIns.InstrumentPrograms.MotorTreatment", 0, i);
            pi.Defaults = SerializeToByteArray(treatment);
            pi.Data = SerializeToByteArray(treatment);
            pig = new Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph(Specification.Unit, pi);
            var state = pig.AddState("default");
            pig.InitialState = state;
            state.AddTransition(Xo4UnitInputSet.Down, new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, -1));
            var ra = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 1);
            var la = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 2);
            var fwa = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 5);
            var ba = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 6);
            var bla = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 9);
            var fla = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 10);
            var fra = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 7);
            var bra = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 8);
            var omi = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 11);
            state.AddTransition(Xo4UnitInputSet.Left, la);
            state.AddTransition(Xo4UnitInputSet.Right, ra);
        }

        /// <summary>
        /// Creates the six Motor defaults. The values follow the MotorMx set, but these programs
        /// carry AutoStopDisabled and DefaultAutoStopOn and have no DefaultMode. Indices again run
        /// from 1 to 6 for slots 0 to 5.
        /// </summary>
        private static void InitializeMotorPrograms()
        {
            motorPrograms = new Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph[6];
            var motorProgram1 = new MotorProgram();
            {
                motorProgram1.Name = "Prep max";
                motorProgram1.UnitName = "PREP MAX";
                motorProgram1.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("CavityMax.PNG");
                motorProgram1.MinimumSpeed = 20000;
                motorProgram1.MaximumSpeedLevel1 = 40000;
                motorProgram1.MaximumSpeedLevel2 = 40000;
                motorProgram1.MaximumSpeedLevel3 = 40000;
                motorProgram1.ActivationCurve = ActivationCurve.Test;
                motorProgram1.SprayWaterLevel1 = 60;
                motorProgram1.SprayWaterLevel2 = 60;
                motorProgram1.SprayWaterLevel3 = 60;
                motorProgram1.SprayAir = 60;
                motorProgram1.SprayDisabled = false;

                motorProgram1.ChipBlowDisabled = false;
                motorProgram1.TorqueLimited = false;
                motorProgram1.Torque = 65535;
                motorProgram1.ContraAngle = new ContraAngle();
                motorProgram1.ContraAngle.GearRatio = new GearRatio(1.0, 5.0);
                motorProgram1.ContraAngle.Name = "WA-99 A";
                motorProgram1.ContraAngle.HeadGearRatio = new GearRatio(1.0, 1.0);
                motorProgram1.ContraAngle.Manufacturer = "W&H";
                motorProgram1.ContraAngle.Efficiency = 92;
                // Auto stop is disabled and off by default on the five single programs. Only S1
                // turns it on.
                motorProgram1.AutoStopDisabled = true;
                motorProgram1.DefaultAutoStopOn = false;
                motorProgram1.DefaultChipOn = true;
                motorProgram1.DefaultSpeedLevel = SpeedLevel.Max;
                motorProgram1.DefaultSprayLevel = SprayLevel.Level1;
                motorProgram1.DefaultSpraySelect = SprayLevel.Level1;
                motorProgram1.FourStatesDisabled = true;
                motorProgram1.IsDefault = true;
            }
            // Stored in slot 0 with instance index 1. The Motor intermediate state binds this slot
            // to B.
            SetMotorProgramGraph(ref motorPrograms[0], motorProgram1, 1);

            var motorProgram2 = new MotorProgram();
            {
                motorProgram2.Name = "Prep min";
                motorProgram2.UnitName = "PREP MIN";
                motorProgram2.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("CavityMin.PNG");
                motorProgram2.MinimumSpeed = 10000;
                motorProgram2.MaximumSpeedLevel1 = 20000;
                motorProgram2.MaximumSpeedLevel2 = 20000;
                motorProgram2.MaximumSpeedLevel3 = 20000;
                motorProgram2.ActivationCurve = ActivationCurve.Linear;
                motorProgram2.SprayWaterLevel1 = 50;
                motorProgram2.SprayWaterLevel2 = 50;
                motorProgram2.SprayWaterLevel3 = 50;
                motorProgram2.SprayAir = 60;
                motorProgram2.SprayDisabled = false;

                motorProgram2.ChipBlowDisabled = false;
                motorProgram2.TorqueLimited = false;
                motorProgram2.Torque = 65535;
                motorProgram2.ContraAngle = new ContraAngle();
                motorProgram2.ContraAngle.GearRatio = new GearRatio(1.0, 5.0);
                motorProgram2.ContraAngle.Name = "WA-99 A";
                motorProgram2.ContraAngle.HeadGearRatio = new GearRatio(1.0, 1.0);
                motorProgram2.ContraAngle.Manufacturer = "W&H";
                motorProgram2.ContraAngle.Efficiency = 92;
                motorProgram2.AutoStopDisabled = true;
                motorProgram2.DefaultAutoStopOn = false;
                motorProgram2.DefaultChipOn = true;
                motorProgram2.DefaultSpeedLevel = SpeedLevel.Max;
                motorProgram2.DefaultSprayLevel = SprayLevel.Level1;
                motorProgram2.DefaultSpraySelect = SprayLevel.Level1;
                motorProgram2.FourStatesDisabled = true;
                motorProgram2.IsDefault = false;

            }
            // Stored in slot 1 with instance index 2; the A input in the Motor intermediate state
            // selects it.
            SetMotorProgramGraph(ref motorPrograms[1], motorProgram2, 2);

            var motorProgram3 = new MotorProgram();
            {
                motorProgram3.Name = "PREP PED";
                motorProgram3.UnitName = "PREP PED";
                motorProgram3.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("CavityPedio.PNG");
                motorProgram3.MinimumSpeed = 400;
                motorProgram3.MaximumSpeedLevel1 = 4000;
                motorProgram3.MaximumSpeedLevel2 = 4000;
                motorProgram3.MaximumSpeedLevel3 = 4000;
                motorProgram3.ActivationCurve = ActivationCurve.SwissParabolic;
                motorProgram3.SprayWaterLevel1 = 40;
                motorProgram3.SprayWaterLevel2 = 40;
                motorProgram3.SprayWaterLevel3 = 40;
                motorProgram3.SprayAir = 60;
                motorProgram3.SprayDisabled = false;

                motorProgram3.ChipBlowDisabled = true;
                motorProgram3.TorqueLimited = false;
                motorProgram3.Torque = 65535;
                motorProgram3.ContraAngle = new ContraAngle();
                motorProgram3.ContraAngle.GearRatio = new GearRatio(1.0, 1.0);
                motorProgram3.ContraAngle.Name = "NSK Ti-MAX 25L";
                motorProgram3.ContraAngle.HeadGearRatio = new GearRatio(1.0, 1.0);
                motorProgram3.ContraAngle.Manufacturer = "NSK";
                motorProgram3.ContraAngle.Efficiency = 81;
                motorProgram3.AutoStopDisabled = true;
                motorProgram3.DefaultAutoStopOn = false;
                motorProgram3.DefaultChipOn = false;
                motorProgram3.DefaultSpeedLevel = SpeedLevel.Max;
                motorProgram3.DefaultSprayLevel = SprayLevel.Level1;
                motorProgram3.DefaultSpraySelect = SprayLevel.Level1;
                motorProgram3.FourStatesDisabled = true;
                motorProgram3.IsDefault = false;

            }
            // Stored in slot 2 with instance index 3; South selects it.
            SetMotorProgramGraph(ref motorPrograms[2], motorProgram3, 3);

            var motorProgram4 = new MotorProgram();
            {
                motorProgram4.Name = "EXCAV";
                motorProgram4.UnitName = "EXCAV";
                motorProgram4.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("CavityExcav.PNG");
                motorProgram4.MinimumSpeed = 500;
                motorProgram4.MaximumSpeedLevel1 = 4000;
                motorProgram4.MaximumSpeedLevel2 = 4000;
                motorProgram4.MaximumSpeedLevel3 = 4000;
                motorProgram4.ActivationCurve = ActivationCurve.Linear;
                motorProgram4.SprayWaterLevel1 = 40;
                motorProgram4.SprayWaterLevel2 = 40;
                motorProgram4.SprayWaterLevel3 = 40;
                motorProgram4.SprayAir = 60;
                motorProgram4.SprayDisabled = false;

                motorProgram4.ChipBlowDisabled = false;
                // EXCAV is torque limited with Torque 0.62, as in the MotorMx set.
                motorProgram4.TorqueLimited = true;
                motorProgram4.Torque = 0.62;
                motorProgram4.ContraAngle = new ContraAngle();
                motorProgram4.ContraAngle.GearRatio = new GearRatio(1.0, 1.0);
                motorProgram4.ContraAngle.Name = "NSK Ti-MAX 25L";
                motorProgram4.ContraAngle.HeadGearRatio = new GearRatio(1.0, 1.0);
                motorProgram4.ContraAngle.Manufacturer = "NSK";
                motorProgram4.ContraAngle.Efficiency = 81;
                motorProgram4.AutoStopDisabled = true;
                motorProgram4.DefaultAutoStopOn = false;
                motorProgram4.DefaultChipOn = true;
                motorProgram4.DefaultSpeedLevel = SpeedLevel.Max;
                motorProgram4.DefaultSprayLevel = SprayLevel.Level1;
                motorProgram4.DefaultSpraySelect = SprayLevel.Level1;
                motorProgram4.FourStatesDisabled = true;
                motorProgram4.IsDefault = false;

            }
            // Stored in slot 3 with instance index 4; North selects it.
            SetMotorProgramGraph(ref motorPrograms[3], motorProgram4, 4);

            var motorProgram5 = new MotorProgram();
            {
                motorProgram5.Name = "PROPHY";
                motorProgram5.UnitName = "PROPHY";
                motorProgram5.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("ProphylaxisProph.PNG");

                motorProgram5.MinimumSpeed = 500;
                motorProgram5.MaximumSpeedLevel1 = 3500;
                motorProgram5.MaximumSpeedLevel2 = 3500;
                motorProgram5.MaximumSpeedLevel3 = 3500;
                motorProgram5.ActivationCurve = ActivationCurve.Linear;
                motorProgram5.SprayWaterLevel1 = 0;
                motorProgram5.SprayWaterLevel2 = 0;
                motorProgram5.SprayWaterLevel3 = 0;
                motorProgram5.SprayAir = 0;
                // Spray is disabled and all water and air levels are 0. ChipBlowDisabled follows
                // on the next lines.
                motorProgram5.SprayDisabled = true;

                motorProgram5.ChipBlowDisabled = true;
                motorProgram5.TorqueLimited = false;
                motorProgram5.Torque = 65535;
                motorProgram5.ContraAngle = new ContraAngle();
                motorProgram5.ContraAngle.GearRatio = new GearRatio(1.0, 1.0);
                motorProgram5.ContraAngle.Name = "NSK Ti-MAX 25L";
                motorProgram5.ContraAngle.HeadGearRatio = new GearRatio(1.0, 1.0);
                motorProgram5.ContraAngle.Manufacturer = "NSK";
                motorProgram5.ContraAngle.Efficiency = 81;
                motorProgram5.AutoStopDisabled = true;
                motorProgram5.DefaultAutoStopOn = false;
                motorProgram5.DefaultChipOn = false;
                motorProgram5.DefaultSpeedLevel = SpeedLevel.Max;
                motorProgram5.DefaultSprayLevel = SprayLevel.Level1;
                motorProgram5.DefaultSpraySelect = SprayLevel.Level4;
                motorProgram5.FourStatesDisabled = true;
                motorProgram5.IsDefault = false;

            }
            // Stored in slot 4 with instance index 5; West selects it.
            SetMotorProgramGraph(ref motorPrograms[4], motorProgram5, 5);

            // The Motor ENDO treatment takes S1 as its only step and goes into slot 5.
            var treatment = new MotorTreatment("Endo");
            treatment.UnitName = "ENDO";
            treatment.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("RootPrepEndo.PNG");
            treatment.Name = "ENDO";

            var motorProgram6 = new MotorProgram();
            {
                motorProgram6.Name = "S1";
                motorProgram6.UnitName = "S1";
                motorProgram6.LongName = "S1";
                motorProgram6.MinimumSpeed = 1500;
                motorProgram6.MaximumSpeedLevel1 = 1500;
                motorProgram6.MaximumSpeedLevel2 = 1500;
                motorProgram6.MaximumSpeedLevel3 = 1500;
                motorProgram6.ActivationCurve = ActivationCurve.Steep;
                motorProgram6.SprayWaterLevel1 = 0;
                motorProgram6.SprayWaterLevel2 = 0;
                motorProgram6.SprayWaterLevel3 = 0;
                motorProgram6.SprayAir = 0;
                motorProgram6.SprayDisabled = true;

                motorProgram6.ChipBlowDisabled = true;
                motorProgram6.TorqueLimited = true;
                // Torque limiting at 0.87 on a (6.0, 1.0) drive ratio with a parameterless
                // HeadGearRatio, as in the MotorMx S1.
                motorProgram6.Torque = 0.87;
                motorProgram6.ContraAngle = new ContraAngle();
                motorProgram6.ContraAngle.GearRatio = new GearRatio(6.0, 1.0);
                motorProgram6.ContraAngle.Name = "Sirona T16L";
                motorProgram6.ContraAngle.HeadGearRatio = new GearRatio();
                motorProgram6.ContraAngle.Manufacturer = "Sirona";
                motorProgram6.ContraAngle.Efficiency = 67;
                motorProgram6.DrillName = "S1";
                // S1 is the Motor program whose auto stop is available (AutoStopDisabled false)
                // and switched on by default (DefaultAutoStopOn true).
                motorProgram6.AutoStopDisabled = false;
                motorProgram6.DefaultAutoStopOn = true;
                motorProgram6.DefaultChipOn = false;
                motorProgram6.DefaultSpeedLevel = SpeedLevel.Max;
                motorProgram6.DefaultSprayLevel = SprayLevel.Level1;
                motorProgram6.DefaultSpraySelect = SprayLevel.Level4;
                motorProgram6.FourStatesDisabled = true;
            }

            // The step is added before the treatment is serialized in SetMotorTreatmentGraph.
            // Swapping these two lines would store a treatment without S1.
            treatment.AddStep(motorProgram6);
            // Slot 5 with instance index 6; East in the Motor intermediate state selects it.
            SetMotorTreatmentGraph(ref motorPrograms[5], treatment, 6);
        }

        #endregion

        #region TurbinePrograms

        /// <summary>
        /// Cache for the Turbine family: two graphs, MAX in slot 0 and PEDIO in slot 1.
        /// </summary>
        private static Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph[] turbinePrograms;

        /// <summary>
        /// Lazy accessor; the first read runs InitializeTurbinePrograms.
        /// </summary>
        public static Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph[] TurbinePrograms
        {
            get
            {
                if (turbinePrograms == null)
                {
                    InitializeTurbinePrograms();
                }
                return turbinePrograms;
            }
        }

        /// <summary>
        /// Wraps one TurbineProgram under the TurbineProgram type name. Its action numbers differ
        /// from the motor helpers: Down goes to -1, Left and Right both go to action 1, A goes to 7
        /// and B goes to 6.
        /// </summary>
        private static void SetTurbineProgramGraph(ref Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph pig,
            Dralavex.Pos.Unit.Interfaces.TurbineProgram program, int i)
        {
            var pi = new Dralavex.Pos.Interfaces.Unit.References.PlugInInstanceReference
                ("Dralavex.Pos.PlugIns.InstrumentPrograms.TurbineProgram", 0, i);
            pi.Defaults = SerializeToByteArray(program);
            pi.Data = SerializeToByteArray(program);
            pig = new Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph(Specification.Unit, pi);
            // initial on - ready
            var state = pig.AddState("default");
            pig.InitialState = state;
            state.AddTransition(Xo4UnitInputSet.Down, new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, -1));
            var ra = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 1);
            var la = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 2);
            var fwa = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 3);
            var ba = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 4);
            var bla = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 5);
            var fla = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 6);
            var fra = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 7);
            state.AddTransition(Xo4UnitInputSet.A, fra);
            // Left and Right are both bound to ra (action 1), so the two inputs have the same
            // effect on a turbine program.
            state.AddTransition(Xo4UnitInputSet.Left, ra);
            state.AddTransition(Xo4UnitInputSet.Right, ra);
            state.AddTransition(Xo4UnitInputSet.B, fla);
        }

        /// <summary>
        /// Builds the Turbine intermediate state: Down, Right and Left fire -2, -3 and -4, A
        /// selects TurbinePrograms[0] (MAX) and B selects TurbinePrograms[1] (PEDIO). Reading
        /// TurbinePrograms builds the array if it does not exist yet.
        /// </summary>
        public static Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateState 
            InitializeTurbineIntermediateState(Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateGraph root)
        {
            var state = new Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateState(root, "default");
            state.AddTransition(Xo4UnitInputSet.Down, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(-2);
            state.AddTransition(Xo4UnitInputSet.Right, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(-3);
            state.AddTransition(Xo4UnitInputSet.Left, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(-4);
            state.AddTransition(Xo4UnitInputSet.B, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(TurbinePrograms[1].PlugIn);
            state.AddTransition(Xo4UnitInputSet.A, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(TurbinePrograms[0].PlugIn);

            root.InitialState = state; 
            return state;
        }

        /// <summary>
        /// Creates the two Turbine defaults and stores them in slots 0 and 1 with indices 1 and 2.
        /// These programs set no ContraAngle or torque fields; they have speed levels, spray levels
        /// and chip settings.
        /// </summary>
        private static void InitializeTurbinePrograms()
        {
            turbinePrograms = new Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph[2];
            var turbineProgram1 = new TurbineProgram();
            {
                turbineProgram1.Name = "MAX";
                turbineProgram1.UnitName = "MAX";
                turbineProgram1.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("CavityMax.PNG");
                // The turbine speed values are small (100 for MAX, 60 for PEDIO), and the minimum
                // equals the maximum. Assigning level 3 before level 1 does not change the result,
                // because every field gets the same value.
                turbineProgram1.MaximumSpeedLevel3 = 100;
                turbineProgram1.MaximumSpeedLevel2 = 100;
                turbineProgram1.MaximumSpeedLevel1 = 100;
                turbineProgram1.MinimumSpeed = 100;
                // Both turbine programs use the Steep activation curve.
                turbineProgram1.ActivationCurve = ActivationCurve.Steep;
                turbineProgram1.SprayWaterLevel3 = 60;
                turbineProgram1.SprayWaterLevel2 = 60;
                turbineProgram1.SprayWaterLevel1 = 60;
                turbineProgram1.SprayAir = 60;

                turbineProgram1.ChipBlowDisabled = false;
                turbineProgram1.DefaultChipOn = true;
                turbineProgram1.DefaultSpeedLevel = SpeedLevel.Max;
                turbineProgram1.DefaultSprayLevel = SprayLevel.Level1;
                turbineProgram1.DefaultSpraySelect = SprayLevel.Level1;
                // MAX is marked as the turbine default; PEDIO sets IsDefault to false.
                turbineProgram1.IsDefault = true;
            }
            // Stored in slot 0 with index 1; the A input in the Turbine intermediate state selects
            // it.
            SetTurbineProgramGraph(ref turbinePrograms[0], turbineProgram1, 1);

            var turbineProgram2 = new TurbineProgram();
            {
                turbineProgram2.Name = "PEDIO";
                turbineProgram2.UnitName = "PEDIO";
                turbineProgram2.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("CavityPedio.PNG");
                turbineProgram2.MaximumSpeedLevel3 = 60;
                turbineProgram2.MaximumSpeedLevel2 = 60;
                turbineProgram2.MaximumSpeedLevel1 = 60;
                turbineProgram2.MinimumSpeed = 60;
                turbineProgram2.ActivationCurve = ActivationCurve.Steep;
                turbineProgram2.SprayWaterLevel3 = 40;
                turbineProgram2.SprayWaterLevel2 = 40;
                turbineProgram2.SprayWaterLevel1 = 40;
                // PEDIO uses 40 for every water level and for air, while MAX uses 60.
                turbineProgram2.SprayAir = 40;

                turbineProgram2.ChipBlowDisabled = false;
                turbineProgram2.DefaultChipOn = true;
                turbineProgram2.DefaultSpeedLevel = SpeedLevel.Max;
                turbineProgram2.DefaultSprayLevel = SprayLevel.Level1;
                turbineProgram2.DefaultSpraySelect = SprayLevel.Level1;
                turbineProgram2.IsDefault = false;
            }
            // Stored in slot 1 with index 2; B selects it.
            SetTurbineProgramGraph(ref turbinePrograms[1], turbineProgram2, 2);
        }

        #endregion

        #region ScalerPrograms

        /// <summary>
        /// Cache for the Scaler family, six graphs: NORM, GROSS, 0-6MM, 6-13, ENDO and RETRO in
        /// slots 0 to 5.
        /// </summary>
        private static Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph[] scalerPrograms;

        /// <summary>
        /// Lazy accessor; the first read runs InitializeScalerPrograms.
        /// </summary>
        public static Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph[] ScalerPrograms
        {
            get
            {
                if (scalerPrograms == null)
                {
                    InitializeScalerPrograms();
                }
                return scalerPrograms;
            }
        }

        /// <summary>
        /// Wraps one ScalerProgram. Unlike the other helpers, it names actions by their full type
        /// name strings rather than by number. Down still goes to the numbered action -1.
        /// </summary>
        private static void SetScalerProgramGraph(ref Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph pig,
            Dralavex.Pos.Unit.Interfaces.ScalerProgram program, int i)
        {
            var pi = new Dralavex.Pos.Interfaces.Unit.References.PlugInInstanceReference
                ("Dralavex.Pos.PlugIns.InstrumentPrograms.ScalerProgram", 0, i);
            pi.Defaults = SerializeToByteArray(program);
            pi.Data = SerializeToByteArray(program);
            pig = new Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph(Specification.Unit, pi);
            // initial on - ready
            var state = pig.AddState("default");
            pig.InitialState = state;
            state.AddTransition(Xo4UnitInputSet.Down, new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, -1));
            // The ActionReference overload that takes a string points at a named action class on
            // the same instance. The string must match that name exactly to refer to the same
            // action.
            var scp = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, "Dralavex.Pos.PlugIns.InstrumentPrograms.ScalerProgram.Actions.StartScalerAction");
            var imp = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, "Dralavex.Pos.PlugIns.InstrumentPrograms.ScalerProgram.Actions.IncreaseMaximumPowerAction");
            var dmp = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, "Dralavex.Pos.PlugIns.InstrumentPrograms.ScalerProgram.Actions.DecreaseMaximumPowerAction");
            var iil = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, "Dralavex.Pos.PlugIns.InstrumentPrograms.ScalerProgram.Actions.IncreaseIrrigationLevelAction");
            var dil = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, "Dralavex.Pos.PlugIns.InstrumentPrograms.ScalerProgram.Actions.DecreaseIrrigationLevelAction");
            var isp = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, "Dralavex.Pos.PlugIns.InstrumentPrograms.ScalerProgram.Actions.IrrigationOnOffAction");
            // A goes to the irrigation on/off action, and Left and Right both go to the start
            // action. The power and irrigation up/down references are built, but no input is bound
            // to them in this state.
            state.AddTransition(Xo4UnitInputSet.A, isp);
            state.AddTransition(Xo4UnitInputSet.Left, scp);
            state.AddTransition(Xo4UnitInputSet.Right, scp);
        }

        /// <summary>
        /// Builds the Scaler intermediate state. Down, Right and Left fire -2, -3 and -4. A selects
        /// slot 0 (NORM), West slot 1 (GROSS), B slot 2 (0-6MM), East slot 3 (6-13), North slot 4
        /// (ENDO) and South slot 5 (RETRO).
        /// </summary>
        public static Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateState 
            InitializeScalerIntermediateState(Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateGraph root)
        {
            var state = new Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateState(root, "default");
            state.AddTransition(Xo4UnitInputSet.Down, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(-2);
            state.AddTransition(Xo4UnitInputSet.Right, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(-3);
            state.AddTransition(Xo4UnitInputSet.Left, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(-4);
            state.AddTransition(Xo4UnitInputSet.B, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(ScalerPrograms[2].PlugIn);
            state.AddTransition(Xo4UnitInputSet.A, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(ScalerPrograms[0].PlugIn);
            state.AddTransition(Xo4UnitInputSet.West, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(ScalerPrograms[1].PlugIn);
            state.AddTransition(Xo4UnitInputSet.East, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(ScalerPrograms[3].PlugIn);
            state.AddTransition(Xo4UnitInputSet.North, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(ScalerPrograms[4].PlugIn);
            state.AddTransition(Xo4UnitInputSet.South, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(ScalerPrograms[5].PlugIn);
            root.InitialState = state; 
            return state;
        }

        /// <summary>
        /// Creates the six Scaler defaults in slot order with instance indices 1 to 6. These
        /// programs use power levels and irrigation levels instead of speed and spray water levels.
        /// </summary>
        private static void InitializeScalerPrograms()
        {
            scalerPrograms = new Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph[6];
            var scalerProgram1 = new ScalerProgram();
            {
                scalerProgram1.Name = "NORM";
                scalerProgram1.UnitName = "NORMAL";
                scalerProgram1.LongName = "NORMAL";
                scalerProgram1.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("ScalerNorm.PNG");
                // The power window is MinimumPower 30 and a maximum of 70 on all three levels.
                // Later programs use other windows, from 10 to 30 for 6-13 up to 50 to 100 for
                // GROSS.
                scalerProgram1.MaximumPowerLevel3 = 70;
                scalerProgram1.MaximumPowerLevel2 = 70;
                scalerProgram1.MaximumPowerLevel1 = 70;
                scalerProgram1.MinimumPower = 30;
                scalerProgram1.ActivationCurve = ActivationCurve.Linear;
                scalerProgram1.IrrigationLevel3 = 40;
                scalerProgram1.IrrigationLevel2 = 40;
                scalerProgram1.IrrigationLevel1 = 40;
                // UsePeristalticPump is false here and true only for the 0-6MM and 6-13 programs.
                scalerProgram1.UsePeristalticPump = false;
                // NORM is marked as the scaler default; the other five set IsDefault to false.
                scalerProgram1.IsDefault = true;
                scalerProgram1.DefaultSpeedLevel = SpeedLevel.Max;
                scalerProgram1.DefaultSprayLevel = SprayLevel.Level1;
                scalerProgram1.DefaultSpraySelect = SprayLevel.Level1;
                scalerProgram1.SprayDisabled = false;
            }
            // Stored in slot 0 with index 1; the A input selects it.
            SetScalerProgramGraph(ref scalerPrograms[0], scalerProgram1, 1);

            var scalerProgram2 = new ScalerProgram();
            {
                scalerProgram2.Name = "GROSS";
                scalerProgram2.UnitName = "GROSS";
                scalerProgram2.LongName = "GROSS";
                scalerProgram2.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("ScalerGross.PNG");
                scalerProgram2.MaximumPowerLevel3 = 100;
                scalerProgram2.MaximumPowerLevel2 = 100;
                scalerProgram2.MaximumPowerLevel1 = 100;
                scalerProgram2.MinimumPower = 50;
                scalerProgram2.ActivationCurve = ActivationCurve.Linear;
                scalerProgram2.IrrigationLevel3 = 60;
                scalerProgram2.IrrigationLevel2 = 60;
                scalerProgram2.IrrigationLevel1 = 60;
                scalerProgram2.UsePeristalticPump = false;
                scalerProgram2.IsDefault = false;
                scalerProgram2.DefaultSpeedLevel = SpeedLevel.Max;
                scalerProgram2.DefaultSprayLevel = SprayLevel.Level1;
                scalerProgram2.DefaultSpraySelect = SprayLevel.Level1;
                scalerProgram2.SprayDisabled = false;
            }
            // Stored in slot 1 with index 2; West selects it.
            SetScalerProgramGraph(ref scalerPrograms[1], scalerProgram2, 2);

            var scalerProgram3 = new ScalerProgram();
            {
                scalerProgram3.Name = "0-6MM";
                scalerProgram3.UnitName = "0-6 MM";
                scalerProgram3.LongName = "0-6 MM";
                scalerProgram3.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("Scaler0-6.PNG");
                scalerProgram3.MaximumPowerLevel3 = 50;
                scalerProgram3.MaximumPowerLevel2 = 50;
                scalerProgram3.MaximumPowerLevel1 = 50;
                scalerProgram3.MinimumPower = 20;
                scalerProgram3.ActivationCurve = ActivationCurve.Linear;
                scalerProgram3.IrrigationLevel3 = 40;
                scalerProgram3.IrrigationLevel2 = 40;
                scalerProgram3.IrrigationLevel1 = 40;
                // This program and 6-13 set UsePeristalticPump to true, in contrast to the other
                // four scaler programs.
                scalerProgram3.UsePeristalticPump = true;
                scalerProgram3.IsDefault = false;
                scalerProgram3.DefaultSpeedLevel = SpeedLevel.Max;
                scalerProgram3.DefaultSprayLevel = SprayLevel.Level1;
                scalerProgram3.DefaultSpraySelect = SprayLevel.Level1;
                scalerProgram3.SprayDisabled = false;
            }
            // Stored in slot 2 with index 3; B selects it.
            SetScalerProgramGraph(ref scalerPrograms[2], scalerProgram3, 3);

            var scalerProgram4 = new ScalerProgram();
            {
                scalerProgram4.Name = "6-13";
                scalerProgram4.UnitName = "6-13 MM";
                scalerProgram4.LongName = "6-13 MM";
                scalerProgram4.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("Scaler6-13.PNG");
                scalerProgram4.MaximumPowerLevel3 = 30;
                scalerProgram4.MaximumPowerLevel2 = 30;
                scalerProgram4.MaximumPowerLevel1 = 30;
                scalerProgram4.MinimumPower = 10;
                scalerProgram4.ActivationCurve = ActivationCurve.Linear;
                scalerProgram4.IrrigationLevel3 = 40;
                scalerProgram4.IrrigationLevel2 = 40;
                scalerProgram4.IrrigationLevel1 = 40;
                scalerProgram4.UsePeristalticPump = true;
                scalerProgram4.IsDefault = false;
                scalerProgram4.DefaultSpeedLevel = SpeedLevel.Max;
                scalerProgram4.DefaultSprayLevel = SprayLevel.Level1;
                scalerProgram4.DefaultSpraySelect = SprayLevel.Level1;
                scalerProgram4.SprayDisabled = false;
            }
            // Stored in slot 3 with index 4; East selects it.
            SetScalerProgramGraph(ref scalerPrograms[3], scalerProgram4, 4);

            var scalerProgram5 = new ScalerProgram();
            {
                scalerProgram5.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("ScalerEndo.PNG");
                scalerProgram5.Name = "ENDO";
                scalerProgram5.UnitName = "ENDO";
                scalerProgram5.LongName = "ENDO";
                scalerProgram5.MaximumPowerLevel3 = 50;
                scalerProgram5.MaximumPowerLevel2 = 50;
                scalerProgram5.MaximumPowerLevel1 = 50;
                scalerProgram5.MinimumPower = 10;
                scalerProgram5.ActivationCurve = ActivationCurve.Linear;
                // ENDO is the scaler program whose irrigation differs per level: 20 at level 1, 40
                // at level 2 and 60 at level 3. The other programs use one value for all three
                // levels.
                scalerProgram5.IrrigationLevel3 = 60;
                scalerProgram5.IrrigationLevel2 = 40;
                scalerProgram5.IrrigationLevel1 = 20;
                scalerProgram5.UsePeristalticPump = false;
                scalerProgram5.IsDefault = false;
                scalerProgram5.DefaultSpeedLevel = SpeedLevel.Max;
                scalerProgram5.DefaultSprayLevel = SprayLevel.Level1;
                // SprayDisabled is true on ENDO alone, paired with a default spray selection of
                // Level4.
                scalerProgram5.DefaultSpraySelect = SprayLevel.Level4;
                scalerProgram5.SprayDisabled = true;
            }
            // Stored in slot 4 with index 5; North selects it.
            SetScalerProgramGraph(ref scalerPrograms[4], scalerProgram5, 5);

            var scalerProgram6 = new ScalerProgram();
            {
                scalerProgram6.Image =
                    Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("ScalerRetro.png");
                scalerProgram6.Name = "RETRO";
                scalerProgram6.UnitName = "RETRO";
                scalerProgram6.LongName = "RETRO";
                scalerProgram6.MaximumPowerLevel3 = 50;
                scalerProgram6.MaximumPowerLevel2 = 50;
                scalerProgram6.MaximumPowerLevel1 = 50;
                scalerProgram6.MinimumPower = 10;
                scalerProgram6.ActivationCurve = ActivationCurve.Linear;
                scalerProgram6.IrrigationLevel3 = 40;
                scalerProgram6.IrrigationLevel2 = 40;
                scalerProgram6.IrrigationLevel1 = 40;
                scalerProgram6.UsePeristalticPump = false;
                scalerProgram6.IsDefault = false;
                scalerProgram6.DefaultSpeedLevel = SpeedLevel.Max;
                scalerProgram6.DefaultSprayLevel = SprayLevel.Level1;
                scalerProgram6.DefaultSpraySelect = SprayLevel.Level1;
                scalerProgram6.SprayDisabled = false;
            }
            // Stored in slot 5 with index 6; South selects it.
            SetScalerProgramGraph(ref scalerPrograms[5], scalerProgram6, 6);        
        }

        #endregion

        #region LampPrograms

        /// <summary>
        /// Cache for the Lamp family: four timed programs of 10, 20, 40 and 60 seconds in slots 0
        /// to 3.
        /// </summary>
        private static Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph[] lampPrograms;

        /// <summary>
        /// Lazy accessor; the first read runs InitializeLampPrograms.
        /// </summary>
        public static Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph[] LampPrograms
        {
            get
            {
                if (lampPrograms == null)
                {
                    InitializeLampPrograms();
                }
                return lampPrograms;
            }
        }

        /// <summary>
        /// Wraps one LampProgram. The graph binds only Down (-1) and Left and Right, both to action
        /// 1. No A or B transitions are added.
        /// </summary>
        private static void SetLampProgramGraph(ref Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph pig,
            Dralavex.Pos.Unit.Interfaces.LampProgram program, int i)
        {
            var pi = new Dralavex.Pos.Interfaces.Unit.References.PlugInInstanceReference
                ("Dralavex.Pos.PlugIns.InstrumentPrograms.LampProgram", 0, i);
            pi.Defaults = SerializeToByteArray(program);
            pi.Data = SerializeToByteArray(program);
            pig = new Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph(Specification.Unit, pi);
            // initial on - ready
            var state = pig.AddState("default");
            pig.InitialState = state;
            state.AddTransition(Xo4UnitInputSet.Down, new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, -1));
            var ra = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 1);
            state.AddTransition(Xo4UnitInputSet.Left, ra);
            state.AddTransition(Xo4UnitInputSet.Right, ra);
        }

        /// <summary>
        /// Builds the Lamp intermediate state: Down, Right and Left fire -2, -3 and -4, A selects
        /// slot 0 (10 S), West slot 1 (20 S), B slot 2 (40 S) and East slot 3 (60 S).
        /// </summary>
        public static Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateState 
            InitializeLampIntermediateState(Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateGraph root)
        {
            var state = new Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateState(root, "default");
            state.AddTransition(Xo4UnitInputSet.Down, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(-2);
            state.AddTransition(Xo4UnitInputSet.Right, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(-3);
            state.AddTransition(Xo4UnitInputSet.Left, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(-4);
            state.AddTransition(Xo4UnitInputSet.B, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(LampPrograms[2].PlugIn);
            state.AddTransition(Xo4UnitInputSet.A, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(LampPrograms[0].PlugIn);
            state.AddTransition(Xo4UnitInputSet.West, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(LampPrograms[1].PlugIn);
            state.AddTransition(Xo4UnitInputSet.East, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(LampPrograms[3].PlugIn);
            root.InitialState = state; 
            return state;
        }

        /// <summary>
        /// Creates the four lamp programs, which differ only in name and ExposureTime. They are
        /// stored in slots 0 to 3 with indices 1 to 4, and the first one is the default.
        /// </summary>
        private static void InitializeLampPrograms()
        {
            lampPrograms = new Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph[4];
            var lampProgram1 = new LampProgram();
            {
                lampProgram1.Name = "10 S";
                lampProgram1.UnitName = "10 S";
                // ExposureTime is a plain number that matches the name, 10 for "10 S".
                // SoftstartTime is set to 0, and DisableSoftstart is then called on the program
                // itself.
                lampProgram1.ExposureTime = 10;
                lampProgram1.SoftstartTime = 0;
                lampProgram1.DisableSoftstart();
                lampProgram1.IsDefault = true;
            }
            // Stored in slot 0 with index 1; the A input selects it.
            SetLampProgramGraph(ref lampPrograms[0], lampProgram1, 1);

            var lampProgram2 = new LampProgram();
            {
                lampProgram2.Name = "20 S";
                lampProgram2.UnitName = "20 S";
                lampProgram2.ExposureTime = 20;
                lampProgram2.SoftstartTime = 0;
                lampProgram2.DisableSoftstart();
                lampProgram2.IsDefault = false;
            }
            // Stored in slot 1 with index 2; West selects it.
            SetLampProgramGraph(ref lampPrograms[1], lampProgram2, 2);

            var lampProgram3 = new LampProgram();
            {
                lampProgram3.Name = "40 S";
                lampProgram3.UnitName = "40 S";
                lampProgram3.ExposureTime = 40;
                lampProgram3.SoftstartTime = 0;
                lampProgram3.DisableSoftstart();
                lampProgram3.IsDefault = false;
            }
            // Stored in slot 2 with index 3; B selects it.
            SetLampProgramGraph(ref lampPrograms[2], lampProgram3, 3);

            var lampProgram4 = new LampProgram();
            {
                lampProgram4.Name = "60 S";
                lampProgram4.UnitName = "60 S";
                lampProgram4.ExposureTime = 60;
                lampProgram4.SoftstartTime = 0;
                lampProgram4.DisableSoftstart();
                lampProgram4.IsDefault = false;
            }
            // Stored in slot 3 with index 4; East selects it.
            SetLampProgramGraph(ref lampPrograms[3], lampProgram4, 4);
        }

        #endregion

        #region OsseoMotorPrograms

        /// <summary>
        /// Cache for the OsseoMotor family. Slot 0 holds the cover screw program, slot 1 jaw
        /// surgery, slot 2 NiTi Safe and slot 3 the three-step treatment.
        /// </summary>
        private static Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph[] osseoMotorPrograms;

        /// <summary>
        /// Lazy accessor; the first read runs InitializeOsseoMotorPrograms.
        /// </summary>
        public static Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph[] OsseoMotorPrograms
        {
            get
            {
                if (osseoMotorPrograms == null)
                {
                    InitializeOsseoMotorPrograms();
                }
                return osseoMotorPrograms;
            }
        }

        /// <summary>
        /// Wraps one OsseoMotorProgram. Down goes to -1, A to 11, Left to 2, Right to 1 and B to
        /// 12, where the motor helpers send B to 6.
        /// </summary>
        private static void SetOsseoMotorProgramGraph(ref Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph pig,
            OsseoMotorProgram program, int i)
        {
            var pi = new Dralavex.Pos.Interfaces.Unit.References.PlugInInstanceReference
                ("Dralavex.Pos.PlugIns.InstrumentPrograms.OsseoMotorProgram", 0, i);
            pi.Defaults = SerializeToByteArray(program);
            pi.Data = SerializeToByteArray(program);
            pig = new Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph(Specification.Unit, pi);
            // initial on - ready
            var state = pig.AddState("default");
            pig.InitialState = state;
            state.AddTransition(Xo4UnitInputSet.Down, new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, -1));
            var ra = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 1);
            var la = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 2);
            var fwa = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 9);
            var ba = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 10);
            var bla = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 7);
            var fla = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 8);
            var aa = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 11);
            var ba1 = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 12);
            state.AddTransition(Xo4UnitInputSet.A, aa); 
            state.AddTransition(Xo4UnitInputSet.Left, la);
            state.AddTransition(Xo4UnitInputSet.Right, ra);
            // B is bound to ba1 (action 12), not to ba (action 10).
            state.AddTransition(Xo4UnitInputSet.B, ba1);
        }

        /// <summary>
        /// Wraps the OsseoMotor treatment. It builds the instance reference and the action
        /// references before the graph, then binds Right to 1, Left to 2, B to 12 and A to 11. This
        /// graph adds no Down transition.
        /// </summary>
        private static void SetOsseoMotorTreatmentGraph(ref Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph pig,
            OsseoMotorTreatment treatment, int i)
        {
            var pi = new Dralavex.Pos.Interfaces.Unit.References.PlugInInstanceReference
                ("Dralavex.Pos.PlugIns.InstrumentPrograms.OsseoMotorTreatment", 0, i);
            // The treatment is serialized together with the three steps added in
            // InitializeOsseoMotorPrograms, so those AddStep calls must come before this helper
            // runs.
            pi.Defaults = SerializeToByteArray(treatment);
            pi.Data = SerializeToByteArray(treatment);
            var fra = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 201);
            var ra = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 1);
            var la = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 2);
            var ba = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 12);
            var aa = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 11);
            // The ActionReferences were made from pi before this line. They stay valid for this
            // graph because it is built on the same pi.
            pig = new Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph(Specification.Unit, pi);
            // initial on - ready
            var state = pig.AddState("default");
            pig.InitialState = state;
            state.AddTransition(Xo4UnitInputSet.Right, ra);
            state.AddTransition(Xo4UnitInputSet.Left, la);
            state.AddTransition(Xo4UnitInputSet.B, ba);
            state.AddTransition(Xo4UnitInputSet.A, aa);
        }

        /// <summary>
        /// Builds the OsseoMotor intermediate state: Down, Right and Left fire -2, -3 and -4, West
        /// selects slot 0 (cover screw), B slot 1 (jaw surgery), East slot 2 (NiTi Safe) and A slot
        /// 3 (the treatment).
        /// </summary>
        public static Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateState 
            InitializeOsseoMotorIntermediateState(Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateGraph root)
        {
            var state = new Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateState(root, "default");
            state.AddTransition(Xo4UnitInputSet.Down, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(-2);
            state.AddTransition(Xo4UnitInputSet.Right, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(-3);
            state.AddTransition(Xo4UnitInputSet.Left, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(-4);
            state.AddTransition(Xo4UnitInputSet.B, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(OsseoMotorPrograms[1].PlugIn);
            state.AddTransition(Xo4UnitInputSet.A, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(OsseoMotorPrograms[3].PlugIn);
            state.AddTransition(Xo4UnitInputSet.West, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(OsseoMotorPrograms[0].PlugIn);
            state.AddTransition(Xo4UnitInputSet.East, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(OsseoMotorPrograms[2].PlugIn);
            root.InitialState = state; 
            return state;
        }

        /// <summary>
        /// Builds one treatment from three drilling and tapping programs, plus three single
        /// programs, and stores the four graphs. Unlike the motor, scaler and lamp families, the
        /// instance indices here equal the slot numbers, 0 to 3.
        /// </summary>
        private static void InitializeOsseoMotorPrograms()
        {
            osseoMotorPrograms = new Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph[4];
            // The treatment is constructed with a name and given a UnitName and an Image. Its Name
            // is not set afterwards.
            var treatment = new OsseoMotorTreatment("Straumann");
            treatment.UnitName = "STRAUM";
            treatment.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("impl_straumann.png");


            // First treatment step. Its speed is fixed at 40000, because the minimum and all three
            // maximum levels are equal.
            var osseoProgram1 = new OsseoMotorProgram();
            {
                osseoProgram1.Name = "Pre drill";
                osseoProgram1.LongName = "Preliminary Drilling";
                osseoProgram1.UnitName = "P. DRILL";
                osseoProgram1.DrillName = "Pi-lot";

                osseoProgram1.ActivationCurve = ActivationCurve.Steep;
                // The same Torque value is used by steps 1 to 3 and by the jaw surgery program.
                // The cover screw program uses a lower value and NiTi Safe uses 5.
                osseoProgram1.Torque = 2.848101265822785;

                osseoProgram1.SprayDisabled = false;
                // The osseo programs default to spray Level5. Cover screw and NiTi Safe select
                // Level4 by default instead.
                osseoProgram1.DefaultSprayLevel = SprayLevel.Level5;
                osseoProgram1.DefaultSpraySelect = SprayLevel.Level5;
                osseoProgram1.MaximumSpeedLevel1 = 40000;
                osseoProgram1.MaximumSpeedLevel2 = 40000;
                osseoProgram1.MaximumSpeedLevel3 = 40000;
                osseoProgram1.MinimumSpeed = 40000;
                osseoProgram1.SprayWaterLevel1 = 50;
                osseoProgram1.SprayWaterLevel2 = 50;
                osseoProgram1.SprayWaterLevel3 = 50;
                osseoProgram1.SprayDisabled = false;
                osseoProgram1.ContraAngle = new ContraAngle();
                osseoProgram1.ContraAngle.Manufacturer = "Sirona";
                osseoProgram1.ContraAngle.Name = "Sirona Implant";
                // The drive ratio is GearRatio(20, 1) with integer arguments, shared by every
                // osseo program except NiTi Safe, which uses (1, 1).
                osseoProgram1.ContraAngle.GearRatio = new GearRatio(20, 1);
                osseoProgram1.ContraAngle.HeadGearRatio = new GearRatio(1,1);
                osseoProgram1.ContraAngle.HeadName = "";
                osseoProgram1.ContraAngle.Efficiency = 79;
                osseoProgram1.TorqueLimited = true;
                // This step is marked IsDefault, and so is the cover screw program, so this family
                // holds two programs with IsDefault set to true.
                osseoProgram1.IsDefault = true;

            }

            // Second step, the final drill. Its speed is fixed at 16000, with the same handpiece
            // and torque as the first step.
            var osseoProgram2 = new OsseoMotorProgram();
            {
                osseoProgram2.Name = "Final drill";
                osseoProgram2.LongName = "Final drilling";
                osseoProgram2.UnitName = "F. DRILL";
                osseoProgram2.DrillName = "Pi-lot";
                osseoProgram2.ActivationCurve = ActivationCurve.Steep;
                osseoProgram2.Torque = 2.848101265822785;
                osseoProgram2.DefaultSprayLevel = SprayLevel.Level5;
                osseoProgram2.DefaultSpraySelect = SprayLevel.Level5;
                osseoProgram2.MaximumSpeedLevel1 = 16000;
                osseoProgram2.MaximumSpeedLevel2 = 16000;
                osseoProgram2.MaximumSpeedLevel3 = 16000;
                osseoProgram2.MinimumSpeed = 16000;
                osseoProgram2.ContraAngle = new ContraAngle();
                osseoProgram2.ContraAngle.Manufacturer = "Sirona";
                osseoProgram2.ContraAngle.Name = "Sirona Implant";
                osseoProgram2.ContraAngle.GearRatio = new GearRatio(20, 1);
                osseoProgram2.ContraAngle.HeadGearRatio = new GearRatio(1,1);
                osseoProgram2.ContraAngle.Efficiency = 79;
                osseoProgram2.TorqueLimited = true;
                osseoProgram2.SprayWaterLevel1 = 50;
                osseoProgram2.SprayWaterLevel2 = 50;
                osseoProgram2.SprayWaterLevel3 = 50;
                osseoProgram2.SprayDisabled = false;
                osseoProgram2.IsDefault = false;

            }

            // Third step, tapping, at a fixed 300. The lowest speed among the treatment steps.
            var osseoProgram3 = new OsseoMotorProgram();
            {
                osseoProgram3.Name = "Tap";
                osseoProgram3.UnitName = "TAP";
                osseoProgram3.LongName = "Tap in/out";
                osseoProgram3.DrillName = "";
                osseoProgram3.Torque = 2.848101265822785;
                osseoProgram3.DefaultSprayLevel = SprayLevel.Level5;
                osseoProgram3.DefaultSpraySelect = SprayLevel.Level5;
                osseoProgram3.ActivationCurve = ActivationCurve.Steep;
                osseoProgram3.ContraAngle = new ContraAngle();
                osseoProgram3.ContraAngle.Manufacturer = "Sirona";
                osseoProgram3.ContraAngle.Name = "Sirona Implant";
                osseoProgram3.ContraAngle.GearRatio = new GearRatio(20, 1);
                osseoProgram3.ContraAngle.HeadGearRatio = new GearRatio(1,1);
                osseoProgram3.ContraAngle.Efficiency = 79;
                osseoProgram3.TorqueLimited = true;
                osseoProgram3.MaximumSpeedLevel1 = 300;
                osseoProgram3.MaximumSpeedLevel2 = 300;
                osseoProgram3.MaximumSpeedLevel3 = 300;
                osseoProgram3.MinimumSpeed = 300;
                osseoProgram3.SprayWaterLevel1 = 50;
                osseoProgram3.SprayWaterLevel2 = 50;
                osseoProgram3.SprayWaterLevel3 = 50;
                osseoProgram3.SprayDisabled = false;
                osseoProgram3.IsDefault = false;

            }


            // The steps are added in order: pre drill, final drill, tap. They are serialized in
            // this order when SetOsseoMotorTreatmentGraph runs.
            treatment.AddStep(osseoProgram1);
            treatment.AddStep(osseoProgram2);
            treatment.AddStep(osseoProgram3);

            // Cover screw stands alone and is not a treatment step. Its speed is fixed at 500 and
            // its torque limit is lower than the drilling steps.
            var osseoProgram4 = new OsseoMotorProgram();
            {
                osseoProgram4.IsDefault = true;
                osseoProgram4.Name = "Cover screw";
                osseoProgram4.UnitName = "C. SCREW";
                osseoProgram4.LongName = "Cover screw";
                osseoProgram4.ActivationCurve = ActivationCurve.Steep;
                osseoProgram4.MaximumSpeedLevel1 = 500;
                osseoProgram4.MaximumSpeedLevel2 = 500;
                osseoProgram4.MaximumSpeedLevel3 = 500;
                osseoProgram4.MinimumSpeed = 500;
                osseoProgram4.SprayWaterLevel1 = 50;
                osseoProgram4.SprayWaterLevel2 = 50;
                osseoProgram4.SprayWaterLevel3 = 50;
                osseoProgram4.ContraAngle = new ContraAngle();
                osseoProgram4.ContraAngle.GearRatio = new GearRatio(20,1);
                osseoProgram4.ContraAngle.Name = "Sirona Implant";
                osseoProgram4.ContraAngle.HeadGearRatio = new GearRatio(1,1);
                osseoProgram4.ContraAngle.Manufacturer = "Sirona";
                osseoProgram4.ContraAngle.Efficiency = 79;
                // A lower torque limit than the drilling steps, with TorqueLimited set to true on
                // the next line.
                osseoProgram4.Torque = 1.5822784810126582;
                osseoProgram4.TorqueLimited = true;
                osseoProgram4.DefaultSpeedLevel = SpeedLevel.Max;
                osseoProgram4.DefaultSprayLevel = SprayLevel.Level5;
                osseoProgram4.DefaultSpraySelect = SprayLevel.Level4;
            }

            // Jaw surgery is the osseo program with a real speed range: 10000 up to 40000 on every
            // level, on a Linear curve.
            var osseoProgram5 = new OsseoMotorProgram();
            {
                osseoProgram5.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("jaw.png");
                osseoProgram5.Name = "Jaw Surg.";
                osseoProgram5.UnitName = "JAW SURG";
                osseoProgram5.LongName = "Jaw Surgery";
                osseoProgram5.ActivationCurve = ActivationCurve.Linear;
                osseoProgram5.DefaultSprayLevel = SprayLevel.Level5;
                osseoProgram5.DefaultSpraySelect = SprayLevel.Level5;
                osseoProgram5.ContraAngle = new ContraAngle();
                osseoProgram5.ContraAngle.Manufacturer = "Sirona";
                osseoProgram5.ContraAngle.Name = "Sirona Implant";
                osseoProgram5.ContraAngle.GearRatio = new GearRatio(20,1);
                osseoProgram5.ContraAngle.HeadGearRatio = new GearRatio(1,1);
                osseoProgram5.ContraAngle.Efficiency = 79;
                osseoProgram5.DrillName = "";
                osseoProgram5.Torque = 2.848101265822785;
                osseoProgram5.TorqueLimited = true;
                osseoProgram5.MinimumSpeed = 10000;
                osseoProgram5.MaximumSpeedLevel1 = 40000;
                osseoProgram5.MaximumSpeedLevel2 = 40000;
                osseoProgram5.MaximumSpeedLevel3 = 40000;
                osseoProgram5.SprayWaterLevel1 = 50;
                osseoProgram5.SprayWaterLevel2 = 50;
                osseoProgram5.SprayWaterLevel3 = 50;
            }

            // NiTi Safe drives a 1:1 handpiece with Efficiency 100, a fixed speed of 500 and
            // torque 5. Its NiTiSafe settings are switched on further down.
            var osseoProgram6 = new OsseoMotorProgram();
            {
                osseoProgram6.Name = "NiTi Safe";
                osseoProgram6.UnitName = "NITISAFE";
                osseoProgram6.LongName = "NiTiSafe";
                osseoProgram6.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("NitiEndo.png");
                osseoProgram6.ActivationCurve = ActivationCurve.Linear;
                osseoProgram6.DefaultSprayLevel = SprayLevel.Level5;
                osseoProgram6.DefaultSpraySelect = SprayLevel.Level4;
                osseoProgram6.SprayDisabled = false;
                osseoProgram6.ContraAngle = new ContraAngle();
                osseoProgram6.ContraAngle.Manufacturer = "";
                osseoProgram6.ContraAngle.Name = "";
                osseoProgram6.ContraAngle.GearRatio = new GearRatio(1, 1);
                osseoProgram6.ContraAngle.HeadGearRatio = new GearRatio(1, 1);
                osseoProgram6.ContraAngle.Efficiency = 100;
                osseoProgram6.DrillName = "F2";
                osseoProgram6.Torque = 5;
                osseoProgram6.TorqueLimited = true;
                osseoProgram6.MinimumSpeed = 500;
                osseoProgram6.MaximumSpeedLevel1 = 500;
                osseoProgram6.MaximumSpeedLevel2 = 500;
                osseoProgram6.MaximumSpeedLevel3 = 500;
                osseoProgram6.SprayWaterLevel1 = 50;
                osseoProgram6.SprayWaterLevel2 = 50;
                osseoProgram6.SprayWaterLevel3 = 50;
                // NiTiSafeEnabled and NiTiSafeMode are set only on this program.
                osseoProgram6.NiTiSafeEnabled = true;
                osseoProgram6.NiTiSafeMode = NitiSafeMode.Safe;

            }

            // Slots 0 to 2 receive the single programs with indices equal to their slot numbers;
            // for example, osseoProgram5 goes to slot 1 with index 1.
            SetOsseoMotorProgramGraph(ref osseoMotorPrograms[0], osseoProgram4,0);
            SetOsseoMotorProgramGraph(ref osseoMotorPrograms[1], osseoProgram5, 1);
            SetOsseoMotorProgramGraph(ref osseoMotorPrograms[2], osseoProgram6, 2);
            // The treatment goes last, into slot 3 with index 3, after all three AddStep calls, so
            // its serialized data holds all three steps.
            SetOsseoMotorTreatmentGraph(ref osseoMotorPrograms[3], treatment, 3);
        }

        #endregion

        #region SurgePrograms

        /// <summary>
        /// Cache for the Surge family, three graphs: STANDBY in slot 0, CUT in slot 1 and COAG in
        /// slot 2.
        /// </summary>
        private static Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph[] surgePrograms;

        /// <summary>
        /// Builds the Surge intermediate state. Down, Right and Left fire -2, -3 and -4, all four
        /// directions North, East, South and West select slot 0 (STANDBY), A selects slot 1 (CUT)
        /// and B selects slot 2 (COAG).
        /// </summary>
        public static Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateState 
            InitializeSurgeIntermediateState(Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateGraph root)
        {
            var state = new Dralavex.Pos.Interfaces.Unit.Graph.Intermediate.IntermediateState(root, "default");
            state.AddTransition(Xo4UnitInputSet.Down, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(-2);
            state.AddTransition(Xo4UnitInputSet.Right, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(-3);
            state.AddTransition(Xo4UnitInputSet.Left, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(-4);
            // The four direction inputs share SurgePrograms[0].PlugIn, so each of them selects
            // STANDBY.
            state.AddTransition(Xo4UnitInputSet.North, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(SurgePrograms[0].PlugIn);
            state.AddTransition(Xo4UnitInputSet.East, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(SurgePrograms[0].PlugIn);
            state.AddTransition(Xo4UnitInputSet.South, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(SurgePrograms[0].PlugIn);
            state.AddTransition(Xo4UnitInputSet.West, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(SurgePrograms[0].PlugIn);
            state.AddTransition(Xo4UnitInputSet.A, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(SurgePrograms[1].PlugIn);
            state.AddTransition(Xo4UnitInputSet.B, state).Action =
                new Dralavex.Pos.Interfaces.Unit.References.IntermediateActionReference(SurgePrograms[2].PlugIn);
            root.InitialState = state; 
            return state;
        }

        /// <summary>
        /// Lazy accessor. It is declared after InitializeSurgeIntermediateState, but the order of
        /// declaration has no effect in C#.
        /// </summary>
        public static Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph[] SurgePrograms
        {
            get
            {
                if (surgePrograms == null)
                {
                    InitializeSurgePrograms();
                }
                return surgePrograms;
            }
        }

        /// <summary>
        /// Wraps one SurgeProgram. Down goes to -1, and Left and Right both go to action 1. The
        /// action reference is made before the graph from the same pi.
        /// </summary>
        private static void SetSurgeProgramGraph(ref Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph pig,
            Dralavex.Pos.Unit.Interfaces.SurgeProgram program, int i)
        {
            var pi = new Dralavex.Pos.Interfaces.Unit.References.PlugInInstanceReference
                ("Dralavex.Pos.PlugIns.InstrumentPrograms.SurgeProgram", 0, i);
            pi.Defaults = SerializeToByteArray(program);
            pi.Data = SerializeToByteArray(program);

            var fra = new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, 1);
            pig = new Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph(Specification.Unit, pi);
            var state = pig.AddState("default");
            pig.InitialState = state;
            state.AddTransition(Xo4UnitInputSet.Down, new Dralavex.Pos.Interfaces.Unit.References.ActionReference(pi, -1));
            state.AddTransition(Xo4UnitInputSet.Left, fra);
            state.AddTransition(Xo4UnitInputSet.Right, fra);
        }

        /// <summary>
        /// Creates the three surge programs, which differ in Mode and image and all use the
        /// FootPedal activation method, then stores them with indices equal to their slots, 0 to 2.
        /// </summary>
        private static void InitializeSurgePrograms()
        {
            surgePrograms = new Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph[3];
            var surgeProgram1 = new SurgeProgram();
            {
                surgeProgram1.Name = "STANDBY";
                surgeProgram1.UnitName = "STANDBY";
                surgeProgram1.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("Standby2.PNG");
                // STANDBY uses SurgeModes.Off and does not set IsDefault.
                surgeProgram1.Mode = SurgeProgram.SurgeModes.Off;
                surgeProgram1.ActivationMethod = SurgeProgram.ActivationMethods.FootPedal;
            }

            var surgeProgram2 = new SurgeProgram();
            {
                surgeProgram2.Name = "CUT";
                surgeProgram2.UnitName = "CUT";
                surgeProgram2.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("Cut.PNG");
                // CUT is the surge program marked as the default.
                surgeProgram2.IsDefault = true;
                surgeProgram2.Mode = SurgeProgram.SurgeModes.Cut;
                surgeProgram2.ActivationMethod = SurgeProgram.ActivationMethods.FootPedal;
            }

            var surgeProgram3 = new SurgeProgram();
            {
                surgeProgram3.Name = "COAG";
                surgeProgram3.UnitName = "COAG";
                surgeProgram3.Image = Dralavex.Pos.Application.UI.EmbeddedGraphics.GetImage("Coag.PNG");
                surgeProgram3.Mode = SurgeProgram.SurgeModes.Coag;
                surgeProgram3.ActivationMethod = SurgeProgram.ActivationMethods.FootPedal;
            }

            // The graphs are written after all three programs are configured, so every property
            // set above is included in the serialized data.
            SetSurgeProgramGraph(ref surgePrograms[0], surgeProgram1, 0);
            SetSurgeProgramGraph(ref surgePrograms[1], surgeProgram2, 1);
            SetSurgeProgramGraph(ref surgePrograms[2], surgeProgram3, 2);
        }

        #endregion
    }
}
