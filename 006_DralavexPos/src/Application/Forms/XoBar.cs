/*
 * Runs a borderless, always-on-top strip as a desktop application bar, built on the AppBar base
 * and sized to the full working width of a configured screen. The constructor reads configuration
 * to choose Floating or Docked style, builds the child controls, and leaves edge selection and
 * registration to the Load handler. When the context control reports a content change, the bar
 * reappears; in Floating style a timer then hides it and unregisters it after the configured
 * delay. The context menu opens dialogs that change the current context of the plug-in system
 * controller, and the IXoBar members forward secondary icon list calls to the context control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Dralavex.Pos.Application.Configuration.PluginManager;

using Dralavex.Pos.Services.Gui.Interface;
using Dralavex.Pos.Application.Configuration;
using Dralavex.Pos.Application.Configuration.Simple;

using Dralavex.Pos.Interfaces.Unit;
using Dralavex.Pos.Interfaces.Unit.Graph;
using Dralavex.Pos.Interfaces.Unit.Graph.Intermediate;
using Dralavex.Pos.Interfaces.Unit.Graph.PlugIn;

using Dralavex.Pos.Interfaces.Public;


using Dralavex.Pos.UserInterface.Common;

using Dralavex.Pos.PlugInManager;
using Dralavex.Pos.PlugInManager.PlugInDescriptor;
using Dralavex.Pos.Application.UI;
using Dralavex.Pos.Services.UserManagement.Interface;
using Dralavex.Pos.Services.PlugInManager.Interface;
using Dralavex.Pos.Application.Controls;
using Dralavex.Pos.Application.Localization;

using Dralavex.Utillities.ApplicationBar;
using Dralavex.Pos.Application.Library;

namespace Dralavex.Pos.Application.Forms
{
    /// <summary>
    /// Implements IXoBar mostly by forwarding to the ContextControl and InformationBox children
    /// created in SetupControls.
    /// </summary>
    public class XoBar : AppBar, IXoBar
    {
        // This enum is the style the XoBar can have.
        public enum XoBarStyle { Docked, Floating };

        /// <summary>
        /// Raised at most once, from the first OnLayout that runs while a handler is attached;
        /// layouts before any handler exists do not use up the single call.
        /// </summary>
        public event EventHandler Ready;

        // We want the height to be constant, as we will have to
        // edit the image, if we want another height
        public static readonly int HEIGHT = 50;

        // user interface elements:
        private ContextControl contextControl;
        /// <summary>
        /// Its click is forwarded straight to LaunchMenuManager.Instance, so the bar holds no
        /// launch menu logic itself.
        /// </summary>
        private PictureBox launchButton;
        PictureBox rightSideImage;
        private InformationBox infoBox;
        private Label messageLabel;
        private Label labelProductName;
        private Label labelVersion;

        /// <summary>
        /// Hide countdown: its Interval is set from configuration each time content changes, and
        /// each tick hides and unregisters the bar.
        /// </summary>
        private Timer timer;
        private Button addButton;

        /// <summary>
        /// Set in the constructor from HideXoBarWhenInactive through the field rather than the
        /// property, so construction does not force the bar visible.
        /// </summary>
        private XoBarStyle style;

        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Guards Ready so it fires once even though OnLayout runs many times.
        /// </summary>
        private bool onReadyCalled = false;

        /// <summary>
        /// Write-only passthrough to the information box, which exists from construction because
        /// SetupControls runs in the constructor.
        /// </summary>
        public string RoomName { set { infoBox.Room = value; } }

        public string UserName { set { infoBox.User = value; } }

        public XoBarStyle Style
        {
            get 
            { 
                return style;
            }

            set
            {
                // Setting Docked makes the bar visible at once and stops a running hide countdown.
                // Setting Floating does not hide it; only the timer hides it.
                style = value;
                if (style == XoBarStyle.Docked)
                {
                    timer.Stop();
                    this.Visible = true;
                }
            }
        }

        public ContextControl ContextControl { get { return contextControl; } }

        /// <summary>
        /// Passthrough to the context control's own flag; the bar keeps no copy of this state.
        /// </summary>
        public bool BlockConfiguration { get { return contextControl.ConfigurationBlocked; } set { contextControl.ConfigurationBlocked =value; } }

        /// <summary>
        /// Enables the timer with whatever Interval it last had, which is the Windows Forms default
        /// of 100 ms until a content change has set it; the tick hides the bar whatever the style
        /// is.
        /// </summary>
        public void XoBarHideTimerStart()
        {
            timer.Enabled = true;
        }

        /// <summary>
        /// All messages share one label, so showing one replaces the text of any other.
        /// </summary>
        public void ShowConnectionReadyMessage()
        {
            messageLabel.Text = "Connection ready, rest all unit instruments to re-establish connection";
            messageLabel.Visible = true;
        }

        /// <summary>
        /// Each Hide method only clears visibility, so calling any of them hides whichever message
        /// is showing at the time.
        /// </summary>
        public void HideConnectionReadyMessage()
        {
            messageLabel.Visible = false;
        }

        public void ShowDisconnectedMessage()
        {
            messageLabel.Text = Strings.STR_DISCONNECTED1;
            messageLabel.Visible = true;
        }

        public void HideDisconnectedMessage()
        {
            messageLabel.Visible = false;
        }

        public void ShowNoPlugInsMessage()
        {
            messageLabel.Text = Strings.STR_NO_PLUGINS1;
            messageLabel.Visible = true;
        }
        
        public void HideNoPlugInsMessage()
        {
            messageLabel.Visible = false;
        }
        
        

        /// <summary>
        /// The timer must exist before anything can call the Style setter, and Width must be set
        /// before SetupControls, because that method centres the message label from this.Width.
        /// </summary>
        public XoBar()
        {
            this.BackgroundImage = EmbeddedGraphics.GetSkinImage("xobar_bottom_fill.png");

            this.Text = "XO SL BAR";
            
            timer = new Timer();
            timer.Tick += new EventHandler(timer_Tick);

            this.FormBorderStyle = FormBorderStyle.None;
            this.TopMost = true;
            this.ShowInTaskbar = false;

            if (Application.Instance.ApplicationConfiguration.HideXoBarWhenInactive)
            {
                style = XoBarStyle.Floating;
            }
            else
            {
                style = XoBarStyle.Docked;
            }

            // ScreenIndex comes from configuration and indexes Screen.AllScreens; AppBar takes the
            // first screen for an index of no attached screen.
            ScreenIndex = Application.Instance.ApplicationConfiguration.ScreenIndex;

            // Only the width follows the chosen screen's working area; the height stays at HEIGHT
            // whatever the screen size.
            Width = Screen.AllScreens[ScreenIndex].WorkingArea.Width;
            IdealSize = new Size(Width, HEIGHT);
            Size = new Size(Width, HEIGHT);

            // Docking edge and AppBar registration wait for Load rather than running here in the
            // constructor.
            this.Load += new EventHandler(XoBar_Load);

            SetupControls();
        }


        /// <summary>
        /// The dialog lists the loader's available plug-ins. A descriptor is added to the current
        /// context and exported data is imported; any other selection throws NotSupportedException
        /// out of the menu handler. A failure while creating the shortcut is caught and reported,
        /// but the plug-in stays added. If no graph comes back, no shortcut is made, yet the
        /// restart tip is still offered.
        /// </summary>
        private void HandleAddPlugIn(object sender, EventArgs e)
        {
            AddPlugInForm addPlugInForm = new AddPlugInForm();
                
            addPlugInForm.AvailablePlugIns = Dralavex.Pos.PlugInManager.PlugInManager.Loader.AvailablePlugIns.ToArray();

            if (addPlugInForm.ShowDialog() == DialogResult.OK)
            {
                object selected = addPlugInForm.Selected;

                PlugInGraph plugInGraph = null;

                if (selected is PlugInDescriptor)
                {
                    plugInGraph = Dralavex.Pos.PlugInManager.PlugInManager.SystemController.AddPlugInToCurrentContext(selected as PlugInDescriptor);

                }
                else if (selected is ExportedPlugInData)
                {
                    plugInGraph = Dralavex.Pos.PlugInManager.PlugInManager.SystemController.Import(selected as ExportedPlugInData);
                }
                else
                {
                    throw new NotSupportedException();
                }

                try
                {
                    if (plugInGraph != null)
                    {
                        Dralavex.Pos.PlugInManager.PlugInManager.SystemController.GetCurrentContext().CreateShortCut(plugInGraph.PlugIn);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Exception: " + ex.GetType().ToString());
                    Console.WriteLine("Message: " + ex.Message);
                    Console.WriteLine(ex.StackTrace);

                    MessageBox.Show("Failed to add short-cut");
                }

                if (Application.Instance.ApplicationConfiguration.ShowTipRememberToRestartToSaveChanges)
                {
                    // The flag takes ShowTip's return value, so what the tip form returns decides
                    // whether the tip is offered again next time.
                    Application.Instance.ApplicationConfiguration.ShowTipRememberToRestartToSaveChanges
                            = TipForm.ShowTip(
                                    Strings.STR_TIP_RESTART_TO_SAVE_CHANGES_CAPTION,
                                    Strings.STR_TIP_RESTART_TO_SAVE_CHANGES
                            );
                }
            }
        }

        /// <summary>
        /// The dialog works on the graph returned by Clone(), and only on OK is its result assigned
        /// back to the current context; Cancel leaves the context's graph reference unchanged.
        /// </summary>
        private void HandleConfigureShortCuts(object sender, EventArgs e)
        {
            ConfigureShortCutsForm configureShortCutsForm = new ConfigureShortCutsForm();

            configureShortCutsForm.AvailablePlugIns = Dralavex.Pos.PlugInManager.PlugInManager.SystemController.GetCurrentContext().PlugInControllers;
            configureShortCutsForm.InputDevices = Application.Instance.UnitProfile.InputDevices;
            // The cast assumes Clone() returns an IntermediateGraph; any other type would make the
            // cast throw here.
            configureShortCutsForm.Graph = (IntermediateGraph)Dralavex.Pos.PlugInManager.PlugInManager.SystemController.GetCurrentContext().IntermediateGraph.Clone();

            if (configureShortCutsForm.ShowDialog() == DialogResult.OK)
            {
                Dralavex.Pos.PlugInManager.PlugInManager.SystemController.GetCurrentContext().IntermediateGraph = configureShortCutsForm.Graph;

                if (Application.Instance.ApplicationConfiguration.ShowTipRememberToRestartToSaveChanges)
                {
                    Application.Instance.ApplicationConfiguration.ShowTipRememberToRestartToSaveChanges
                            = TipForm.ShowTip(
                                    Strings.STR_TIP_RESTART_TO_SAVE_CHANGES_CAPTION,
                                    Strings.STR_TIP_RESTART_TO_SAVE_CHANGES
                            );
                }
            }
        }


        //  information when nothing is configured
        private static readonly string noCellsMessage = "No plug-ins or programs configured.\n To add a new plug-in or program right click here and choose 'Add'";


        // Creates the elements on the XoBar:
        private void SetupControls()
        {
            // A right click on the bar gives two entries: add a plug-in and configure shortcuts.
            this.ContextMenu = new ContextMenu();
            this.ContextMenu.MenuItems.Add(new MenuItem(Strings.STR_ADD_PLUGIN, new EventHandler(HandleAddPlugIn)));
            this.ContextMenu.MenuItems.Add(new MenuItem(Strings.STR_CONFIGURE_SHORTCUTS, new EventHandler(HandleConfigureShortCuts)));

            // User information box:
            infoBox = new InformationBox();
            // The placeholder texts stay until RoomName and UserName are set.
            infoBox.Dock = DockStyle.Right;
            infoBox.Width = 140;
            infoBox.User = "(no user)";
            infoBox.Room = "(no room)";
            this.Controls.Add(infoBox);

            
            // Menu button
            launchButton = new PictureBox();
            launchButton.Dock = DockStyle.Left;
            launchButton.BackColor = Color.Transparent;
            launchButton.Click += new System.EventHandler(LaunchMenuManager.Instance.OnLaunchMenuButtonClicked);
            launchButton.Image = EmbeddedGraphics.GetSkinImage("xostart.png");
            // The button is exactly as wide as its skin image, so a different image changes the
            // space left for the other controls.
            launchButton.Width = launchButton.Image.Width;
            
            this.Controls.Add(launchButton);
            

            messageLabel = new Label();
            messageLabel.Size = new Size(600, 40);
            // Centres the 600-pixel label horizontally, e.g. a bar width of 1920 gives x = 960 −
            // 300 = 660, so it spans 660 to 1260; this is computed once and not recomputed if the
            // bar width changes.
            messageLabel.Location = new Point((this.Width / 2) - 300, 6);
            // The initial text only applies until one of the Show methods replaces it, and the
            // label starts hidden.
            messageLabel.Text = noCellsMessage;
            messageLabel.TextAlign = ContentAlignment.MiddleCenter;
            messageLabel.BorderStyle = BorderStyle.FixedSingle;
            messageLabel.Font = new Font("Verdana", 14, FontStyle.Bold, GraphicsUnit.Pixel);
            messageLabel.Visible = false;

            this.Controls.Add(messageLabel);


            labelProductName = new Label();
            labelProductName.Text = "XO Smart Link";
            labelProductName.TextAlign = ContentAlignment.MiddleCenter;
            // The product name and version labels share x = 70 and stack at y = 11 and y = 26,
            // each 15 high.
            labelProductName.Left = 70;
            labelProductName.Top = 11;
            labelProductName.Height = 15;
            labelProductName.Width = 80;
            labelProductName.BackColor = Color.Transparent;

            this.Controls.Add(labelProductName);


            labelVersion = new Label();
            labelVersion.Text = "Version 4.4";
            labelVersion.TextAlign = ContentAlignment.MiddleCenter;
            labelVersion.Left = 70;
            labelVersion.Top = 26;
            labelVersion.Height = 15;
            labelVersion.Width = 80;
            labelVersion.BackColor = Color.Transparent;

            this.Controls.Add(labelVersion);

            contextControl = new ContextControl();
            contextControl.Dock = DockStyle.Fill;
            // This subscription drives the show-and-hide cycle of a Floating bar.
            contextControl.ContentStateChanged += new EventHandler(contextControl_ContentStateChanged);
            this.Controls.Add(contextControl);

            // Only the Green and Grey skins are handled. Any other configured value throws
            // here, during construction.
            switch (Application.Instance.ApplicationConfiguration.Skin)
            {
                case Skin.Green:
                    labelProductName.ForeColor = Color.Black;
                    labelVersion.ForeColor = Color.Black;
                    break;

                case Skin.Grey:
                    labelProductName.ForeColor = Color.White;
                    labelVersion.ForeColor = Color.White;
                    break;

                default:
                    throw new NotSupportedException();
            }
        }


        /// <summary>
        /// Stops any running countdown first, so repeated changes restart the delay rather than
        /// stacking. A bar hidden by the timer is shown again and its docked position is updated
        /// for the current AppBarDock edge. Only Floating style starts a new countdown, e.g. a
        /// configured 3000 ms hides the bar three seconds after the last change.
        /// </summary>
        void contextControl_ContentStateChanged(object sender, EventArgs e)
        {
            timer.Stop();

            if (!this.Visible)
            {
                this.Visible = true;
                UpdateDockedAppBarPosition(AppBarDock, true);
            }

            if (style == XoBarStyle.Floating)
            {
                timer.Enabled = true;
                timer.Interval = Application.Instance.ApplicationConfiguration.MilliSecondsBeforeHidingXoBar;
                timer.Start();
            }
        }

        /// <summary>
        /// Stopping here makes each countdown fire once; the bar stays hidden and unregistered
        /// until the next content change or a Docked style setting.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            this.Visible = false;
            base.UnregisterAppBar();
            timer.Stop();
        }


        /// <summary>
        /// Runs the base layout before raising Ready, so handlers see the bar after its first
        /// layout pass.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            if (Ready != null && !onReadyCalled)
            {
                onReadyCalled = true;
                Ready(this, new EventArgs());
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        #region Designer
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XoBar));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "XoBar";
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Unregisters with the AppBar base before the base close handling runs.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {

            base.UnregisterAppBar();
            base.OnClosed(e);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Unregistering happens only on an explicit dispose, not when disposing is false.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                base.UnregisterAppBar();
            }

            base.Dispose(disposing);
        }

        #region XoBar_Load
        /// <summary>
        /// The edge must be chosen before RegisterAppBar, which registers at the edge set here;
        /// DockAtTop false gives the bottom edge.
        /// </summary>
        private void XoBar_Load(object sender, EventArgs e)
        {
            if (Application.Instance.ApplicationConfiguration.DockAtTop)
            {
                AppBarDock = AppBarDockStyle.Top;
            }
            else
            {
                AppBarDock = AppBarDockStyle.Bottom;
            }

            RegisterAppBar();
        }
        #endregion

        #region IXoBar Members

        /// <summary>
        /// The list is passed through as given; what the context control does with it is up to that
        /// control.
        /// </summary>
        public void SetSecondaryIconList(List<IDisplayable> list)
        {
            contextControl.SetSecondaryIconList(list);
        }

        public void ClearSecondaryIconList()
        {
            contextControl.ClearSecondaryIconList();
        }

        /// <summary>
        /// The index is passed on without any range check here, so the meaning and valid range of
        /// the index are set by ContextControl.
        /// </summary>
        public void SelectCellInSecondaryIconList(int index)
        {
            contextControl.SelectCellInSecondaryIconList(index);
        }

        public void DeselectCellInSecondaryIconList(int index)
        {
            contextControl.DeselectCellInSecondaryIconList(index);
        }

        public void ActivateCellInSecondaryIconList(int index)
        {
            contextControl.ActivateCellInSecondaryIconList(index);
        }

        public void DeactivateCellInSecondaryIconList(int index)
        {
            contextControl.DeactivateCellInSecondaryIconList(index);
        }

        #endregion
    }


}
