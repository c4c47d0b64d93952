/*
 * Lets the user bind actions to the inputs of one or more input devices, then writes those
 * bindings into the initial state of an intermediate graph. The caller must set InputDevices,
 * Graph and AvailablePlugIns before the form loads. OnLoad builds one action control per action
 * (activate, next plug-in, previous plug-in, then one shortcut per plug-in) and one configuration
 * control per device, and fills the device cells from the graph's existing initial-state
 * transitions. All of these controls share one CellDragContext. Ok calls ValidateForm, which
 * overwrites the graph's initial-state transitions from the cells; Cancel hides the form without
 * touching the graph.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dralavex.Pos.Application.Localization;
using Dralavex.Pos.PlugInManager.Core;
using Dralavex.Pos.UserInterface.Common;
using Dralavex.Pos.Interfaces.Unit;
using Dralavex.Pos.Interfaces.Unit.Graph.Intermediate;
using Dralavex.Pos.Interfaces.Unit.References;
using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.Application.Controls;

namespace Dralavex.Pos.Application.Configuration.Simple
{
    public partial class ConfigureShortCutsForm : Form
    {
        /// <summary>
        /// Created in OnLoad and subscribed to every device control's InputClearedEvent; the
        /// handler casts the sender to Cell.
        /// </summary>
        private EventHandler clearInputHandler;

        /// <summary>
        /// Filled in OnLoad with one entry per device cell; Dictionary.Add throws if the same Cell
        /// object appears twice.
        /// </summary>
        private Dictionary<Cell, IUnitInput> cellToInputMap = new Dictionary<Cell, IUnitInput>();
        /// <summary>
        /// Fixed layout: 0 activate, 1 next plug-in, 2 previous plug-in, and 3 + i for plug-in i.
        /// </summary>
        private ActionInfoControl[] actionInfoControls;

        /// <summary>
        /// The device control now shown in panel_inputDevice; stays null when there are no devices.
        /// </summary>
        private InputDeviceConfigurationControl currentInputDeviceConfigurationControl;
        /// <summary>
        /// Same order as inputDevices and as the combo box items, so one index selects all three.
        /// </summary>
        private InputDeviceConfigurationControl[] inputDeviceConfigurationControls;

        /// <summary>
        /// One instance handed to every action control and every device control.
        /// </summary>
        private CellDragContext dragContext;

        // needed input
        private InputDeviceSpecification[] inputDevices;
        /// <summary>
        /// Its InitialState is read in OnLoad and modified in place by ValidateForm.
        /// </summary>
        private IntermediateGraph graph;
        private PlugInController[] availablePlugIns;

        public InputDeviceSpecification[] InputDevices
        {
            get { return inputDevices; }
            set { inputDevices = value; }
        }

        public IntermediateGraph Graph
        {
            get { return graph; }
            set { graph = value; }
        }

        public PlugInController[] AvailablePlugIns
        {
            get { return availablePlugIns; }
            set { availablePlugIns = value; }
        }

        public ConfigureShortCutsForm()
        {
            // Created before InitializeComponent so it exists before any control is built.
            dragContext = new CellDragContext();
            InitializeComponent();
        }

        /// <summary>
        /// Replaces the designer's fixed texts with localized strings.
        /// </summary>
        private void UpdateUI()
        {
            this.Text = Strings.STR_FORM_CFG_SHORT_CUTS_CAPTION;
            okButton.Text = Strings.STR_FORM_BTN_OK;
            cancelButton.Text = Strings.STR_FORM_BTN_CANCEL;
            gbAvailablePlugins.Text = Strings.STR_FORM_CFG_SHORT_CUTS_GROUP_PLUG_INS;
            gbInputDevices.Text = Strings.STR_FORM_CFG_GROUP_INPUT_DEVES;
            lb_rightClickToClear.Text = Strings.STR_RIGHT_CLICK_TO_CLEAR;


        }

        /// <summary>
        /// Throws NullReferenceException if AvailablePlugIns, InputDevices or Graph is null; each
        /// is checked only where the step that needs it begins.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            clearInputHandler = new EventHandler(ConfigureShortCutsForm_ClearInputHandler);
            UpdateUI();

            // With two plug-ins, for example, the array has 3 + 2 = 5 entries, and the plug-ins
            // sit at indexes 3 and 4.
            actionInfoControls = new ActionInfoControl[3 + availablePlugIns.Length];
            actionInfoControls[0] = new ActionInfoControl();
            actionInfoControls[0].Action = new ActivateAction();

            actionInfoControls[0].Dock = DockStyle.Top;
            actionInfoControls[0].CellDragContext = this.dragContext;
            panel_availableActions.Controls.Add(actionInfoControls[0]);

            actionInfoControls[1] = new ActionInfoControl();
            actionInfoControls[1].Action = new NextPlugInAction();
            actionInfoControls[1].CellDragContext = this.dragContext;
            actionInfoControls[1].Dock = DockStyle.Top;
            panel_availableActions.Controls.Add(actionInfoControls[1]);

            actionInfoControls[2] = new ActionInfoControl();
            actionInfoControls[2].Action = new PreviousPlugInAction();
            actionInfoControls[2].CellDragContext = this.dragContext;
            actionInfoControls[2].Dock = DockStyle.Top;
            panel_availableActions.Controls.Add(actionInfoControls[2]);

            for (int i = 0; i < availablePlugIns.Length; i++)
            {
                actionInfoControls[3 + i] = new ActionInfoControl();
                actionInfoControls[3 + i].Action = new ShortCutAction(availablePlugIns[i]);
                actionInfoControls[3 + i].CellDragContext = this.dragContext;
                actionInfoControls[3 + i].Dock = DockStyle.Top;
                panel_availableActions.Controls.Add(actionInfoControls[3 + i]);
            }

            // Throwing here means the null test below always passes.
            if (inputDevices == null)
                throw new NullReferenceException();

            if (inputDevices != null)
            {
                inputDeviceConfigurationControls = new InputDeviceConfigurationControl[inputDevices.Length];

                for (int i = 0; i < inputDevices.Length; i++)
                {
                    inputDeviceConfigurationControls[i] = new InputDeviceConfigurationControl();
                    inputDeviceConfigurationControls[i].CellDragContext = this.dragContext;
                    inputDeviceConfigurationControls[i].Image = inputDevices[i].Image;
                    inputDeviceConfigurationControls[i].UnitInputCellPositions = inputDevices[i].UnitInputCellPositions;
                    inputDeviceConfigurationControls[i].Dock = DockStyle.Fill;
                    inputDeviceConfigurationControls[i].BackColor = Color.White;
                    inputDeviceConfigurationControls[i].InputClearedEvent += clearInputHandler;
                    // Pairs Cells[j] with UnitInputCellPositions[j] by index, so each control
                    // needs at least as many cells as positions.
                    for (int j = 0; j < inputDeviceConfigurationControls[i].UnitInputCellPositions.Length; j++)
                    {
                        cellToInputMap.Add(inputDeviceConfigurationControls[i].Cells[j],
                            inputDeviceConfigurationControls[i].UnitInputCellPositions[j].Input);
                    }

                    cb_inputDevices.Items.Add(inputDevices[i]);
                }
                // Setting SelectedIndex raises cb_inputDevices_SelectedIndexChanged, which already
                // shows control 0; the next two lines place it again.
                if (inputDevices.Length > 0)
                {
                    cb_inputDevices.SelectedIndex = 0;
                    panel_inputDevice.Controls.Add(inputDeviceConfigurationControls[0]);
                    this.currentInputDeviceConfigurationControl = inputDeviceConfigurationControls[0];
                }
            }

            // Checked only after the device controls are built, so a null graph fails after those
            // controls already exist.
            if (graph == null)
                throw new NullReferenceException();

            // Restores saved bindings into the cells. A shortcut is matched against the available
            // plug-ins by plug-in reference, and if several match, the last one wins. Any other
            // action is mapped by id: -2 activate, -3 next, -4 previous. A shortcut with no
            // matching plug-in, or any other id, leaves the cell empty.
            IntermediateState state = graph.InitialState;
            for (int i = 0; i < inputDevices.Length; i++)
            {
                InputDeviceConfigurationControl controlInputDevice = inputDeviceConfigurationControls[i];
                for (int j = 0; j < controlInputDevice.UnitInputCellPositions.Length; j++)
                {
                    // A null transition means the input has no binding, and its cell stays empty.
                    if (state.TransitionMap[controlInputDevice.UnitInputCellPositions[j].Input] != null)
                    {
                        IntermediateTransition transition = state.TransitionMap[controlInputDevice.UnitInputCellPositions[j].Input];
                        if (transition.Action.IsShortCut)
                        {
                            foreach (PlugInController plugIn in availablePlugIns)
                            {
                                if (plugIn.Graph.PlugIn.ReferencesSamePlugIn(transition.Action.PlugInReference))
                                {
                                    controlInputDevice.Cells[j].ICell = new ShortCutAction(plugIn);

                                }
                            }
                        }
                        else
                        {
                            switch (transition.Action.ActionId)
                            {
                                case -2:
                                    controlInputDevice.Cells[j].ICell = new ActivateAction();
                                    break;
                                case -3:
                                    controlInputDevice.Cells[j].ICell = new NextPlugInAction();
                                    break;
                                case -4:
                                    controlInputDevice.Cells[j].ICell = new PreviousPlugInAction();
                                    break;
                            }
                        }
                    }
                }
            }
            // Called last, so Load event handlers see a fully populated form.
            base.OnLoad(e);
        }

        /// <summary>
        /// Only works when the sender is a Cell.
        /// </summary>
        void ConfigureShortCutsForm_ClearInputHandler(object sender, EventArgs e)
        {
            ((Cell)sender).Clear();
        }
        /// <summary>
        /// Calls Initialize on every device control, shown or not, on each layout pass. This needs
        /// inputDeviceConfigurationControls to be built already.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            foreach (InputDeviceConfigurationControl control in inputDeviceConfigurationControls)
            {
                control.Initialize();
            }
        }

        /// <summary>
        /// Swaps the shown device control for the one at the selected index and calls Initialize on
        /// it.
        /// </summary>
        private void cb_inputDevices_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = cb_inputDevices.SelectedIndex;
            panel_inputDevice.Controls.Remove(currentInputDeviceConfigurationControl);
            panel_inputDevice.Controls.Add(inputDeviceConfigurationControls[index]);
            currentInputDeviceConfigurationControl = inputDeviceConfigurationControls[index];
            inputDeviceConfigurationControls[index].Initialize();
        }

        /// <summary>
        /// Writes one transition per device cell into the graph's initial state. Each transition
        /// starts from the initial state; a shortcut cell refers to its plug-in, and any other cell
        /// refers to its IAction Id. For example, a cell holding NextPlugInAction stores a
        /// reference built from that action's Id. An empty cell sets the entry to null and removes
        /// the binding. Inputs that appear on no device control are left unchanged.
        /// </summary>
        public void ValidateForm()
        {
            IntermediateState state = graph.InitialState;
            for (int i = 0; i < inputDevices.Length; i++)
            {
                InputDeviceConfigurationControl controlInputDevice = inputDeviceConfigurationControls[i];
                for (int j = 0; j < controlInputDevice.UnitInputCellPositions.Length; j++)
                {
                    if (controlInputDevice.Cells[j].ICell != null)
                    {
                        IntermediateTransition transition =
                            new IntermediateTransition(graph, graph.InitialState);
                        if (controlInputDevice.Cells[j].ICell is ShortCutAction)
                        {
                            transition.Action = new IntermediateActionReference(
                                ((ShortCutAction)controlInputDevice.Cells[j].ICell).PlugInController.Graph.PlugIn);
                        }
                        else
                        {
                            // A cell whose content is neither a ShortCutAction nor an IAction
                            // makes this cast throw InvalidCastException.
                            transition.Action = new IntermediateActionReference(
                                ((IAction)controlInputDevice.Cells[j].ICell).Id);

                        }
                        graph.InitialState.TransitionMap[controlInputDevice.UnitInputCellPositions[j].Input] = transition;
                    }
                    else
                    {
                        graph.InitialState.TransitionMap[controlInputDevice.UnitInputCellPositions[j].Input] = null;
                    }
                }
            }

        }

        /// <summary>
        /// Commits the cells to the graph before setting DialogResult.OK and hiding the form.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            ValidateForm();
            DialogResult = DialogResult.OK;
            Hide();
        }

        /// <summary>
        /// The graph is left as it was because ValidateForm is not called.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Hide();
        }
    }
}
