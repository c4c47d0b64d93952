/*
 * Displays a horizontal bar of 40x40 cells, one for each plug-in of the current context,
 * optionally followed by a separator and a second group of cells for displayable items. The owner
 * drives it in order: OnBeforeContextChanged clears everything, OnContextChanged builds and lays
 * out the plug-in cells, and OnSelectionChanged moves the selection. The secondary group has its
 * own set, clear, select and activate methods, which work by index. Each plug-in cell has a
 * context menu. Its handlers find the right-clicked cell through Cell.LastRightClickedCell,
 * confirm that this bar owns it, and pass its plug-in to the plug-in manager or the application.
 * ConfigurationBlocked suppresses the configure, remove and move commands.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.PlugInManager;
using Dralavex.Pos.PlugInManager.Core;
using Dralavex.Pos.UserInterface.Common;
using Dralavex.Pos.Application.Configuration;
using Dralavex.Pos.Application.Configurations;
using Dralavex.Pos.Application.Forms;
using Dralavex.Pos.Application.Localization;


namespace Dralavex.Pos.Application.Controls
{
    /// <summary>
	/// "ContextControl" is used to display an array of cells representing the available PlugIns for a specific context.
	/// </summary>
	public class ContextControl : Control
    {
        #region Variables

        /// <summary>
        /// ICON_WIDTH is the horizontal step between cell left edges. Cells are 40 pixels wide, so
        /// a 2-pixel gap separates neighbours.
        /// </summary>
        private const int ICON_WIDTH = 42;
        private const int ICON_TOP = 4;
        private const int SEPERATOR_HEIGHT = 40;
        private const int SEPERATOR_SPACE_LEFT = 2;
        /// <summary>
        /// After the last plug-in cell, the secondary group starts at ICON_WIDTH -
        /// SEPERATOR_SPACE_RIGHT = 8 pixels past the running left edge. The 2-pixel separator sits
        /// at +2, so 4 pixels of space remain before the first secondary cell.
        /// </summary>
        private const int SEPERATOR_SPACE_RIGHT = 34;

        /// <summary>
        /// Plug-in cells in display order. Positions match the plugIns array given to
        /// OnContextChanged and the index used by OnSelectionChanged.
        /// </summary>
        private Cell[] cells;
        // Back-up variable.
        private Cell[] secondaryCells;
        /// <summary>
        /// The separator is a child control only while the secondary group has cells. LayoutCells
        /// adds it or removes it accordingly.
        /// </summary>
        private Label seperator = new Label();
        private Color XoDarkGreen = Color.FromArgb(102, 145, 119);
        
        // Indicates if the command "Configure..." is valid.
        private bool configurationBlocked;

        private System.ComponentModel.Container components;

        #endregion Variables

        #region Construction

        public ContextControl()
		{
            //for transparent background. Must be accompanied by specific enabling of the transparency-effect in the parent container.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            InitializeComponent();

            // The separator colour follows the skin. Any skin other than Green or Grey makes the
            // constructor throw NotSupportedException.
            switch (Application.Instance.ApplicationConfiguration.Skin)
            {
                case Skin.Green: seperator.BackColor = XoDarkGreen; break;
                case Skin.Grey: seperator.BackColor = Color.Black; break;
                default: throw new NotSupportedException();
            }
            seperator.Size = new Size(2, SEPERATOR_HEIGHT);
            BackColor = Color.Transparent;
        }

        #endregion Construction

        #region Properties

        public bool ConfigurationBlocked
        {
            get { return configurationBlocked; }
            set { configurationBlocked = value; }
        }

        #endregion Properties
        #region Events

        /// <summary>
        /// Raised whenever a plug-in cell reports a change to IsSelected or IsActivated. Secondary
        /// cells are never subscribed, so they never raise it.
        /// </summary>
        public event EventHandler ContentStateChanged;

        #endregion Events

        #region Initialization

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion Initialization
        #region Methods

        /// <summary>
        /// Clears the secondary group first, then detaches, removes and disposes each plug-in cell.
        /// When cells existed, the field ends as an empty array rather than null.
        /// </summary>
        private void ClearMenu()
        {
            this.ClearSecondaryIconList();

            if (cells != null)
            {
                foreach (Cell cell in cells)
                {
                    this.Controls.Remove(cell);
                    cell.ICell = null;
                    cell.Dispose();
                }
                cells = new Cell[0];
            }
        }

        /// <summary>
        /// Centres the cells horizontally using integer division. Example: with Width 300 and 5
        /// plug-in cells, left = (300-210)/2 = 45, giving lefts 45, 87, 129, 171 and 213. With 2
        /// secondary cells as well, left = (300-294)/2 = 3, and the plug-in cells end with left at
        /// 213. The separator then goes at 215 and the secondary cells at 221 and 263.
        /// </summary>
        private void LayoutCells()
        {
            // no icons in the secondary array
            if (secondaryCells == null || secondaryCells.Length == 0)
            {
                int left = (this.Width - (cells.Length * ICON_WIDTH)) / 2;
                foreach (Cell cell in cells)
                {
                    cell.barStyle = true;
                    cell.Left = left;
                    cell.Top = ICON_TOP;
                    left += ICON_WIDTH;
                }
                // Removing the separator here makes it disappear once the secondary group is empty
                // or gone.
                this.Controls.Remove(this.seperator);
            }
            else
            {
                int left = (this.Width - (cells.Length + secondaryCells.Length) * ICON_WIDTH) / 2;
                foreach (Cell cell in cells)
                {
                    cell.barStyle = true;
                    cell.Left = left;
                    cell.Top = ICON_TOP;
                    left += ICON_WIDTH;
                }
                this.Controls.Add(this.seperator);
                seperator.Top = ICON_TOP;
                seperator.Left = left + SEPERATOR_SPACE_LEFT;
                // The running left edge only advances by 8 pixels here, not a full ICON_WIDTH. The
                // centring above still counts a full step per cell, so the group sits slightly
                // left of true centre.
                left += ICON_WIDTH - SEPERATOR_SPACE_RIGHT;
                foreach (Cell cell in secondaryCells)
                {
                    cell.barStyle = true;
                    cell.Left = left;
                    cell.Top = ICON_TOP;
                    left += ICON_WIDTH;
                }
            }

            // Invalidate followed by Update forces an immediate synchronous repaint instead of
            // waiting for the message queue.
            this.Invalidate();
            this.Update();
        }

        /// <summary>
        /// Builds one plain cell per item, in list order; each is added to Controls as it is
        /// created. An empty list yields an empty array, which LayoutCells treats the same as
        /// having no secondary group.
        /// </summary>
        public void SetSecondaryIconList(List<IDisplayable> list)
        {
            this.secondaryCells = new Cell[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                this.secondaryCells[i] = setupSecondaryCell(list[i]);
            }
            this.LayoutCells();
        }

        /// <summary>
        /// Each secondary cell is detached, removed and disposed before the field is nulled. The
        /// layout then re-centres the plug-in cells on their own.
        /// </summary>
        public void ClearSecondaryIconList()
        {
            if (secondaryCells == null) return;
            foreach (Cell cell in secondaryCells)
            {
                cell.ICell = null;
                this.Controls.Remove(cell);
                cell.Dispose();
            }
            this.secondaryCells = null;

            this.Controls.Remove(this.seperator);
            this.LayoutCells();
        }

        /// <summary>
        /// The index must lie within the secondary array. These select and activate methods only
        /// set a flag and repaint that one cell, and they do nothing when no secondary group
        /// exists.
        /// </summary>
        public void SelectCellInSecondaryIconList(int index)
        {
            if (secondaryCells == null) return;
            this.secondaryCells[index].IsSecondarySelected = true;
            this.secondaryCells[index].Invalidate();
            this.secondaryCells[index].Update();
        }

        public void DeselectCellInSecondaryIconList(int index)
        {
            if (secondaryCells != null)
            {
                this.secondaryCells[index].IsSecondarySelected = false;
                this.secondaryCells[index].Invalidate();
                this.secondaryCells[index].Update();
            }
        }

        public void ActivateCellInSecondaryIconList(int index)
        {
            if (secondaryCells == null) return;
            this.secondaryCells[index].IsSecondaryActivated = true;
            this.secondaryCells[index].Invalidate();
            this.secondaryCells[index].Update();
        }

        public void DeactivateCellInSecondaryIconList(int index)
        {
            if (secondaryCells != null)
            {
                this.secondaryCells[index].IsSecondaryActivated = false;
                this.secondaryCells[index].Invalidate();
                this.secondaryCells[index].Update();
            }
        }

        /// <summary>
        /// Secondary cells get no context menu and no event subscriptions. So they offer no plug-in
        /// commands and never trigger ContentStateChanged.
        /// </summary>
        private Cell setupSecondaryCell(IDisplayable displayable)
        {
            Cell cell = new Cell();
            cell.BackColor = Color.White;
            cell.Size = new Size(40, 40);
            cell.ICell = displayable;
            this.Controls.Add(cell);
            return cell;
        }

        /// <summary>
        /// Creates a 40x40 cell for the plug-in and adds it to Controls. It also builds the cell's
        /// context menu: a Configuration submenu (general options, input configuration), then
        /// Remove, Set default, Move right, Move left and Export.
        /// </summary>
        private Cell SetupCell(IPlugIn plugIn)
        {
            Cell cell = new Cell();
            cell.BackColor = Color.White;
            cell.Size = new Size(40, 40);
            cell.ICell = plugIn;
            this.Controls.Add(cell);

            cell.ContextMenu = new ContextMenu();
            MenuItem parent = new MenuItem(Strings.STR_CONFIGURATION);
            MenuItem configureAction = new MenuItem(Strings.STR_CFG_INPUT_PLUGIN, new EventHandler(HandleConfigureInputSimple));
            MenuItem configureOthers = new MenuItem(Strings.STR_CFG_GENERAL_PLUGIN, new EventHandler(HandleShowOptions));
            parent.MenuItems.AddRange(new MenuItem[] 
            {
                configureOthers,
                configureAction
            });
            
            // The general-options item is disabled when the plug-in reports no options. The
            // input-configuration item always stays enabled.
            if (!plugIn.HasOptions) configureOthers.Enabled = false;

            cell.ContextMenu.MenuItems.Add(parent);
            cell.ContextMenu.MenuItems.Add(new MenuItem(Strings.STR_REMOVE, new EventHandler(HandleRemoveCell)));
            cell.ContextMenu.MenuItems.Add(new MenuItem(Strings.STR_SET_DEFAULT, new EventHandler(HandleMakeDefault)));
            cell.ContextMenu.MenuItems.Add(new MenuItem(Strings.STR_MOVE_RIGHT, new EventHandler(HandleMoveRight)));
            cell.ContextMenu.MenuItems.Add(new MenuItem(Strings.STR_MOVE_LEFT, new EventHandler(HandleMoveLeft)));
            cell.ContextMenu.MenuItems.Add(new MenuItem(Strings.STR_EXPORT, new EventHandler(HandleExport)));

            cell.IsActivatedChanged += new EventHandler(cell_IsActivatedChanged);
            cell.IsSelectedChanged += new EventHandler(cell_IsSelectedChanged);
            
            return cell;
        }

        private void cell_IsSelectedChanged(object sender, EventArgs e)
        {
            if (ContentStateChanged != null) ContentStateChanged(this, EventArgs.Empty);
        }

        private void cell_IsActivatedChanged(object sender, EventArgs e)
        {
            if (ContentStateChanged != null) ContentStateChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// ClearMenu already nulls secondaryCells, so the second call here returns at once.
        /// </summary>
        internal void ClearAll()
        {
            ClearMenu();
            ClearSecondaryIconList();
        }

        /// <summary>
        /// The arguments are ignored. Any context change first empties both groups.
        /// </summary>
        internal void OnBeforeContextChanged(object sender, IPlugIn[] plugIns, int index, bool activated)
        {
            ClearAll();
        }

        /// <summary>
        /// A null plugIns array leaves the bar empty as cleared by OnBeforeContextChanged. An index
        /// that matches no position, such as -1, leaves every cell unselected.
        /// </summary>
        internal void OnContextChanged(object sender, IPlugIn[] plugIns,int index,bool activated)
        {
            if (plugIns != null)
            {
                // Show message if no plugs-ins are available. Hide if they are.
                if (plugIns.Length == 0)
                    Application.Instance.XoBar.ShowNoPlugInsMessage();
                else
                    Application.Instance.XoBar.HideNoPlugInsMessage();

                cells = new Cell[plugIns.Length];
                for (int i = 0; i < plugIns.Length; i++)
                {
                    cells[i] = this.SetupCell(plugIns[i]);
                    if (i == index)
                    {
                        cells[i].IsSelected = true;
                        // Activation is applied only to the cell at index, and only when that cell
                        // is also being selected.
                        if (activated) cells[i].IsActivated = true;
                    }
                }

                this.LayoutCells();
            }
        }

        /// <summary>
        /// Resets every plug-in cell, then marks the one at index. An index at or beyond
        /// cells.Length leaves none selected. A null cells array is reported through ErrorForm
        /// instead of being processed.
        /// </summary>
        internal void OnSelectionChanged(int index, bool activated)
        {
            if (cells != null)
            {
                foreach (Cell cell in cells)
                {
                    // The chained assignment clears both IsActivated and IsSelected.
                    cell.IsSelected = cell.IsActivated = false;
                    cell.Invalidate();
                    cell.Update();
                }
                if (index < cells.Length)
                {
                    cells[index].IsSelected = true;
                    if (activated) cells[index].IsActivated = true;
                    cells[index].Invalidate();
                    cells[index].Update();
                }
            }
            else
            {
                ErrorForm.Show(new NullReferenceException(), "Possible error", "\'cells\' array is null", true);
            }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

        /// <summary>
        /// Cell.LastRightClickedCell is accessed through the type, so it is shared by all bars.
        /// This lookup restricts the menu handlers to cells owned by this control and returns null
        /// for any other cell.
        /// </summary>
        private Cell LastClickedCell()
        {
            Cell cell = Cell.LastRightClickedCell;
            bool found = false;
            foreach (Cell c in this.cells)
            {
                if (c == cell)
                {
                    found = true;
                    break;
                }
            }
            if (found)
                return cell;
            return null;
        }

        /// <summary>
        /// Opens the plug-in's options dialog. Afterwards it replays Deactivated, Deselected,
        /// Selected and Activated, in that order, on every activated plug-in cell so the new
        /// options take effect. Any exception from these calls is shown in ErrorForm.
        /// </summary>
        private void HandleShowOptions(object sender,EventArgs e)
        {
            if (configurationBlocked) return;

            Cell cell = this.LastClickedCell();
            if (cell != null)
            {
                IPlugIn iPlugIn = cell.ICell as IPlugIn;
                try{
                    if (iPlugIn != null)
                    {
                        iPlugIn.ShowOptions();

                        // re-activating the active plug-in, so the changed options are shown
                        foreach (Cell activeCell in cells)
                        {
                            if (activeCell.IsActivated)
                            {
                                IPlugIn activePlugIn = activeCell.ICell as IPlugIn;
                                activePlugIn.Deactivated();
                                activePlugIn.Deselected();
                                activePlugIn.Selected();
                                activePlugIn.Activated();
                            }
                        }

                        // showing tip about that changes wont take affect before restart
                        if (Application.Instance.ApplicationConfiguration.ShowTipRememberToRestartToSaveChanges)
                        {
                            // ShowTip's return value becomes the new setting, so a false result
                            // stops this tip from appearing again.
                            Application.Instance.ApplicationConfiguration.ShowTipRememberToRestartToSaveChanges =
                                TipForm.ShowTip(
                                Strings.STR_TIP_RESTART_TO_SAVE_CHANGES_CAPTION,
                                Strings.STR_TIP_RESTART_TO_SAVE_CHANGES);
                        }
                    }
                }
                catch(Exception exc){
                    ErrorForm.Show(exc, "Error raised in 'ShowOptions()'", "An error has ocurred.", true);
                }
            }
        }

        private void HandleConfigureInput(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The controller's graph is cloned for the form, so cancelling leaves it untouched. On OK,
        /// the edited clone replaces it through SetGraph.
        /// </summary>
        private void HandleConfigureInputSimple(object sender, EventArgs e)
        {
            if (configurationBlocked) return;

            Cell cell = this.LastClickedCell();
            if (cell != null)
            {
                ConfigurePlugInForm form = new ConfigurePlugInForm();
                PlugInController c = PlugInManager.PlugInManager.SystemController.GetPlugInController(cell.ICell as IPlugIn);
                form.InputDevices = Application.Instance.UnitProfile.InputDevices;
                form.ReferenceToActionMap = c.ReferenceToActionMap;
                form.Actions = c.Actions;
                // form (updates) will modify graph data. So a clone is given to that GUI.
                form.Graph = (Interfaces.Unit.Graph.PlugIn.PlugInGraph)c.Graph.Clone();
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // Setting graph to PlugInController, so events can be registered.
                    c.SetGraph(form.Graph);

                    // showing tip about that changes wont take affect before restart
                    if (Application.Instance.ApplicationConfiguration.ShowTipRememberToRestartToSaveChanges)
                    {
                        Application.Instance.ApplicationConfiguration.ShowTipRememberToRestartToSaveChanges =
                            TipForm.ShowTip(
                            Strings.STR_TIP_RESTART_TO_SAVE_CHANGES_CAPTION,
                            Strings.STR_TIP_RESTART_TO_SAVE_CHANGES);
                    }
                }
            }
        }

        private void HandleExport(object sender, EventArgs e)
        {
            Cell cell = this.LastClickedCell();
            if (cell != null)
            {
                PlugInManager.PlugInManager.SystemController.Export(cell.ICell as IPlugIn);
            }
        }

        /// <summary>
        /// The plug-in is removed only after the user answers Yes to the warning prompt.
        /// </summary>
        private void HandleRemoveCell(object sender, EventArgs e)
        {
            if (configurationBlocked) return;

            Cell cell = this.LastClickedCell();
            // Last clicked cell found.
            if (cell != null)
            {
                string safetyQuery = Strings.STR_WARNING;
                if (MessageBox.Show(Strings.STR_MSG_REMOVE_PLUGIN, safetyQuery, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    Application.Instance.RemovePlugIn(cell.ICell as IPlugIn);
                }
            }
        }

        /// <summary>
        /// Unlike the configure, remove and move commands, Set default and Export are not
        /// suppressed by ConfigurationBlocked.
        /// </summary>
        private void HandleMakeDefault(object sender, EventArgs e)
        {
            Cell cell = this.LastClickedCell();
            if (cell != null)
            {
                PlugInManager.PlugInManager.SystemController.MakeDefaultInCurrentContext(cell.ICell as IPlugIn);
            }
        }

        private void HandleMoveRight(object sender, EventArgs e)
        {
            if (configurationBlocked) return;

            Cell cell = LastClickedCell();
            if (cell != null)
            {
                PlugInManager.PlugInManager.SystemController.MoveRightInCurrentContext(cell.ICell as IPlugIn);
            }
        }

        private void HandleMoveLeft(object sender, EventArgs e)
        {
            if (configurationBlocked) return;

            Cell cell = LastClickedCell();
            if (cell != null)
            {
                PlugInManager.PlugInManager.SystemController.MoveLeftInCurrentContext(cell.ICell as IPlugIn);
            }
        }

        #endregion Methods
    }
}
