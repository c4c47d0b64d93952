/*
 * Lets the user bind plug-in actions to the inputs of one or more input devices by dragging action
 * tiles onto input cells, then writes those bindings into the initial state of a plug-in graph.
 * The caller sets InputDevices, Actions, Graph and ReferenceToActionMap before the form loads.
 * OnLoad builds one configuration control per device and a tile per user-configurable action, then
 * fills the cells from the graph's existing transitions. Every tile and cell shares one
 * CellDragContext, through which a drop is resolved by id and checked in
 * ConfigurePlugInForm_OnIncommingDrag. The graph is changed only by ValidateForm, which the Ok
 * button runs before hiding the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.Interfaces.Unit;
using Dralavex.Pos.UserInterface.Common;
using Dralavex.Pos.Application.Localization;
using Dralavex.Pos.Interfaces.Unit.Graph.PlugIn;
using Dralavex.Pos.Interfaces.Unit.References;
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.Application.Controls;

namespace Dralavex.Pos.Application.Configuration
{
    public partial class ConfigurePlugInForm : Form
    {
        /// <summary>
        /// Device control currently shown in panel_inputDevice; the selection handler removes it
        /// before adding the newly chosen one.
        /// </summary>
        private InputDeviceConfigurationControl t_currentInputDeviceConfigurationControl;
        /// <summary>
        /// Parallel to t_inputDevices: the control at index i is built from the specification at
        /// index i, and the combo box items are added in the same order, so a selected index
        /// addresses both arrays.
        /// </summary>
        private InputDeviceConfigurationControl[] t_inputDeviceConfigurationControls;

        private InputDeviceSpecification[] t_inputDevices;

        /// <summary>
        /// Shared by every action tile and every device control, so a drop on a cell can look up
        /// the dragged item by id in its Cells.
        /// </summary>
        private CellDragContext m_dragContext;

        /// <summary>
        /// Maps each device cell to the unit input at the same index in its control's
        /// UnitInputCellPositions; the drag handler uses it to learn which input a drop targets.
        /// </summary>
        private Dictionary<Cell, IUnitInput> m_cellToInputMap = new Dictionary<Cell, IUnitInput>();

        private ActionInfoControl[] t_actionInfoControls;
        /// <summary>
        /// Every action offered by the caller; only those with AllowInUserConfiguration set become
        /// tiles.
        /// </summary>
        private IAction[] m_actions;

        #region Properties

        private PlugInGraph m_graph;
        /// <summary>
        /// Keyed by the Id of an action reference; OnLoad resolves the first reference of each
        /// existing transition through it.
        /// </summary>
        private Dictionary<Int32, IAction> m_referenceToActionMap;

        public Dictionary<Int32, IAction> ReferenceToActionMap
        {
            set { m_referenceToActionMap = value; }
            get { return m_referenceToActionMap; }
        }

        /// <summary>
        /// ValidateForm edits this graph's initial state in place, so the caller sees the changes
        /// through the same object.
        /// </summary>
        public PlugInGraph Graph
        {
            set { m_graph = value; }
            get { return m_graph; }
        }

        public IAction[] Actions
        {
            set { m_actions = value; }
            get { return m_actions; }
        }

        public InputDeviceSpecification[] InputDevices
        {
            set { t_inputDevices = value; }
            get { return t_inputDevices; }
        }

        #endregion

        #region Constructors

        public ConfigurePlugInForm()
        {
            m_dragContext = new CellDragContext();

            InitializeComponent();
        }

        #endregion
        #region Update

        /// <summary>
        /// Replaces the designer's fixed texts with localized strings; OnLoad calls it before
        /// building anything.
        /// </summary>
        private void UpdateUI()
        {
            this.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_CFG_PLUG_INS_CAPTION;
            okButton.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_BTN_OK;
            cancelButton.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_BTN_CANCEL;

            gbAvailableActions.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_CFG_PLUG_INS_GROUP_ACTIONS;
            gbInputDevices.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_CFG_GROUP_INPUT_DEVES;

            lbRightClickToClear.Text = Dralavex.Pos.Application.Localization.Strings.STR_RIGHT_CLICK_TO_CLEAR;
        }

        #endregion

        #region Loading

        protected override void OnLoad(EventArgs e)
        {
            UpdateUI();

            // InputDevices must be set before the form is shown; without it loading stops here
            // with an exception.
            if (t_inputDevices == null)
            {
                throw new NullReferenceException();
            }
            
            if (t_inputDevices != null)
            {
                t_inputDeviceConfigurationControls = new InputDeviceConfigurationControl[t_inputDevices.Length];

                for (int i = 0; i < t_inputDevices.Length; i++)
                {
                    t_inputDeviceConfigurationControls[i] = new InputDeviceConfigurationControl();
                    t_inputDeviceConfigurationControls[i].Image = t_inputDevices[i].Image;
                    t_inputDeviceConfigurationControls[i].CellDragContext = m_dragContext;
                    t_inputDeviceConfigurationControls[i].UnitInputCellPositions = t_inputDevices[i].UnitInputCellPositions;
                    t_inputDeviceConfigurationControls[i].Dock = DockStyle.Fill;
                    t_inputDeviceConfigurationControls[i].BackColor = Color.White;
                    t_inputDeviceConfigurationControls[i].InputClearedEvent += new EventHandler(ConfigurePlugInForm_InputClearedEvent);

                    // Cells[j] is taken to line up with UnitInputCellPositions[j], so this loop
                    // wires each cell's drop event and records which input that cell stands for.
                    for (int j = 0; j < t_inputDeviceConfigurationControls[i].UnitInputCellPositions.Length; j++)
                    {
                        t_inputDeviceConfigurationControls[i].Cells[j].OnIncommingDrag += new IncommingDragEventHandler(ConfigurePlugInForm_OnIncommingDrag);
                        m_cellToInputMap.Add(t_inputDeviceConfigurationControls[i].Cells[j], t_inputDeviceConfigurationControls[i].UnitInputCellPositions[j].Input);
                    }

                    // The specification itself is the combo item, so the text shown for it comes
                    // from its ToString.
                    this.cb_inputDevices.Items.Add(t_inputDevices[i]);
                }

                if (t_inputDevices.Length != 0)
                {
                    // Setting the index raises cb_inputDevices_SelectedIndexChanged, which swaps
                    // in control 0 and initializes it; with no devices the combo box stays empty
                    // and the panel blank.
                    this.cb_inputDevices.SelectedIndex = 0;
                    this.panel_inputDevice.Controls.Add(t_inputDeviceConfigurationControls[0]);
                    t_currentInputDeviceConfigurationControl = t_inputDeviceConfigurationControls[0];
                }
            }

            #region Actions

            if (m_actions != null)
            {
                List<IAction> allowedActions = new List<IAction>();

                for (int i = 0; i < m_actions.Length; i++)
                {
                    if (m_actions[i].AllowInUserConfiguration)
                    {
                        allowedActions.Add(m_actions[i]);
                    }
                }

                // The tile array is sized to the filtered list, not to Actions, so its indexes
                // follow allowedActions.
                t_actionInfoControls = new ActionInfoControl[allowedActions.Count];

                for (int i = 0; i < allowedActions.Count; i++)
                {
                    try
                    {
                        t_actionInfoControls[i] = new ActionInfoControl();
                        t_actionInfoControls[i].Action = allowedActions[i];
                        // Each tile gets the shared drag context so a drag that starts on it can
                        // be resolved when it lands on a cell.
                        t_actionInfoControls[i].CellDragContext = m_dragContext;
                        t_actionInfoControls[i].Dock = DockStyle.Top;
                        panel_availableActions.Controls.Add(t_actionInfoControls[i]);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }

                    
                }
            }

            #endregion

            try
            {
                // Loads current bindings: for each input, the transition leaving the initial state
                // is looked up, and if it has at least one action reference, the action for the
                // first reference's Id is shown in the matching cell. For example, a transition
                // whose first reference has Id 7 places ReferenceToActionMap[7] in the cell; later
                // references are not shown.
                PlugInState initialState = m_graph.InitialState;

                for (int i = 0; i < t_inputDevices.Length; i++)
                {
                    InputDeviceConfigurationControl control = t_inputDeviceConfigurationControls[i];

                    for (int j = 0; j < control.UnitInputCellPositions.Length; j++)
                    {
                        if (initialState.TransitionMap[control.UnitInputCellPositions[j].Input] != null)
                        {
                            PlugInTransition transition = initialState.TransitionMap[control.UnitInputCellPositions[j].Input];

                            if (transition.Actions.Count > 0 && m_referenceToActionMap[transition.Actions[0].Id] != null)
                            {
                                IAction action = m_referenceToActionMap[transition.Actions[0].Id];

                                // Every IAction is an IDisplayable, so it can be placed in a cell.
                                control.Cells[j].ICell = action;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // The base call comes last, so Load handlers see the controls already built and
            // filled.
            base.OnLoad(e);
        }

        /// <summary>
        /// Clears the cell that raised the event; the sender is cast to Cell, so InputClearedEvent
        /// must be raised with the cell as sender.
        /// </summary>
        private void ConfigurePlugInForm_InputClearedEvent(object sender, EventArgs e)
        {
            Cell cell = (Cell)sender;
            cell.Clear();
        }

        /// <summary>
        /// Every layout pass re-initializes all device controls, including those not currently
        /// placed in the panel.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            foreach (InputDeviceConfigurationControl c in t_inputDeviceConfigurationControls)
            {
                c.Initialize();
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Writes every cell back into the graph's initial state: a filled cell with no transition
        /// gets a new transition holding one reference; a filled cell with a transition has its
        /// actions replaced by that one reference; an emptied cell with a transition keeps it but
        /// with no actions, targeting the initial state; an empty cell with no transition is left
        /// alone.
        /// </summary>
        public void ValidateForm()
        {
            PlugInState initialState = m_graph.InitialState;

            for (int i = 0; i < t_inputDevices.Length; i++)
            {
                InputDeviceConfigurationControl control = t_inputDeviceConfigurationControls[i];

                for (int j = 0; j < control.UnitInputCellPositions.Length; j++)
                {
                    IUnitInput input = control.UnitInputCellPositions[j].Input;
                    PlugInTransition preTransition = m_graph.InitialState.TransitionMap[input];

                    if (control.Cells[j].ICell != null)
                    {
                        // The cast throws InvalidCastException if a cell holds anything other than
                        // an IAction.
                        IAction action = (IAction)control.Cells[j].ICell;

                        // Stores action.Id, the same key OnLoad looks up in ReferenceToActionMap,
                        // so a saved binding reloads into the same cell.
                        ActionReference actionReference = new ActionReference(m_graph.PlugIn, action.Id);
                        if (preTransition == null)
                        {
                            PlugInTransition postTransition = new PlugInTransition(m_graph, m_graph.InitialState);
                            postTransition.Actions.Add(actionReference);
                            m_graph.InitialState.TransitionMap[input] = postTransition;
                        }
                        else
                        {
                            // An existing transition keeps its target state and only has its
                            // action list replaced.
                            preTransition.Actions.Clear();
                            preTransition.Actions.Add(actionReference);
                        }
                    }
                    else
                    {
                        if (preTransition != null)
                        {
                            // OnLoad treats this transition as unbound next time, because it shows
                            // a cell only when the transition has at least one action.
                            preTransition.Actions.Clear();
                            preTransition.TargetState = m_graph.InitialState;
                        }
                    }
                }
            }
        }

        #endregion

        #region User Interface events

        /// <summary>
        /// Commits the bindings into Graph before reporting OK; Cancel skips ValidateForm, so the
        /// graph keeps its earlier state.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            ValidateForm();

            DialogResult = DialogResult.OK;
            this.Hide();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;

            this.Hide();
        }

        /// <summary>
        /// Decides whether a dragged item may land on a cell: incommingId indexes the shared drag
        /// context, and the input comes from m_cellToInputMap. Each check below only ever sets
        /// abort to true, so any single failed rule rejects the drop.
        /// </summary>
        private void ConfigurePlugInForm_OnIncommingDrag(Cell sender, Int32 incommingId, ref Boolean abort)
        {
            // Abort drag if there is no action for the id
            if (m_dragContext.Cells[incommingId] != null)
            {
                // requester
                IUnitInput input = m_cellToInputMap[sender];
                // arguement
                IAction action = (IAction)m_dragContext.Cells[incommingId];


                // For example, an AdcOnly action dropped on an Incremental input is rejected here,
                // and an IncOnly action on an Adc input by the next check.
                if(action.InputBindingRestriction == InputBindingRestriction.AdcOnly && input.Type != UnitInputType.Adc)
                {
                    abort = true;
                }

                if (action.InputBindingRestriction == InputBindingRestriction.IncOnly && input.Type != UnitInputType.Incremental)
                {
                    abort = true;
                }

                // The four joystick directions of Xo4UnitInputSet may not take any of the eight
                // listed reference names, matched by exact string comparison.
                bool isJostick = input == Xo4UnitInputSet.JoystickNorth ||input == Xo4UnitInputSet.JoystickEast
                    || input == Xo4UnitInputSet.JoystickWest || input == Xo4UnitInputSet.JoystickSouth;
                bool isChairOrBackrestAction = action.ReferenceName == "Dralavex.Pos.PlugIns.InstrumentPrograms.CommonActions.ChairDownAction" 
                    || action.ReferenceName == "Dralavex.Pos.PlugIns.InstrumentPrograms.CommonActions.ChairUpAction"
                    || action.ReferenceName == "Dralavex.Pos.PlugIns.InstrumentPrograms.CommonActions.ChairPosition1Action" 
                    || action.ReferenceName == "Dralavex.Pos.PlugIns.InstrumentPrograms.CommonActions.ChairPosition2Action" 
                    || action.ReferenceName == "Dralavex.Pos.PlugIns.InstrumentPrograms.CommonActions.ChairRinsePositionAction" 
                    || action.ReferenceName == "Dralavex.Pos.PlugIns.InstrumentPrograms.CommonActions.ChairLastPositionAction"
                    || action.ReferenceName == "Dralavex.Pos.PlugIns.InstrumentPrograms.CommonActions.BackrestDownAction" 
                    || action.ReferenceName == "Dralavex.Pos.PlugIns.InstrumentPrograms.CommonActions.BackrestUpAction";
                if (isJostick && isChairOrBackrestAction)
                {
                    abort = true;
                }
            }
            else
            {
                // Abort when no action available
                abort = true;
            }

            // Runs on the final value, so an abort that was already true on entry also shows the
            // message.
            if (abort)
            {
                MessageBox.Show(Dralavex.Pos.Application.Localization.Strings.STR_INPUT_BINDING_NOT_ALLOWED);
            }
        }

        #endregion

        /// <summary>
        /// Swaps the shown device control for the one at the selected index and initializes it; the
        /// index comes from a DropDownList and addresses t_inputDeviceConfigurationControls
        /// directly.
        /// </summary>
        private void cb_inputDevices_SelectedIndexChanged(object sender, EventArgs e)
        {
            Int32 selectedIndex = this.cb_inputDevices.SelectedIndex;

            this.panel_inputDevice.Controls.Remove(t_currentInputDeviceConfigurationControl);

            this.panel_inputDevice.Controls.Add(t_inputDeviceConfigurationControls[selectedIndex]);

            t_currentInputDeviceConfigurationControl = t_inputDeviceConfigurationControls[selectedIndex];
            t_inputDeviceConfigurationControls[selectedIndex].Initialize();
        }
    }
}
