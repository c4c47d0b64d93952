/*
 * A setup dialog that lets the current user choose a navigation scheme and a default
 * activation/deactivation input. Each combo box handler writes the choice straight onto
 * UserManager.Instance.CurrentUser as soon as the selection changes. The apply button asks for
 * confirmation and then passes both current values to the plug-in manager's system controller. The
 * close button only closes the form, so choices already written to CurrentUser stay in place.
 */
using System;
using System.Windows.Forms;
using Dralavex.Pos.Application.Configurations;
using Dralavex.Pos.Application.Localization;
using Dralavex.Pos.PlugInManager;
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Application.UI.Forms.Setup 
{
    public partial class SetupNavigationForm : Form
    {
        public SetupNavigationForm()
        {
            InitializeComponent();

            // Localized strings replace the texts set in InitializeComponent, so the designer
            // texts are only placeholders.
            Text = Strings.STR_SETUP_NAVIGATION_TITLE;
            lb_introText.Text = Strings.STR_SETUP_NAVIGATION_ENTRY_TEXT;
            lb_choiceLabel.Text = Strings.STR_SETUP_NAVIGATION_DEFAULT_LABEL;
            lb_warningLabel.Text = Strings.STR_SETUP_NAVIGATION_BUTTON_LABEL;
            bn_applyNavigationScheme.Text = Strings.STR_SETUP_NAVIGATION_BUTTON_TEXT;
        
            // Item order matters because cb_defaultNavigation_SelectedIndexChanged reads position
            // 0 as Simplified and any other position as Classic.
            cb_defaultNavigation.Items.Clear();
            cb_defaultNavigation.Items.Add(Strings.STR_NAVIGATION_SIMPLIFIED);
            cb_defaultNavigation.Items.Add(Strings.STR_NAVIGATION_CLASSIC);
            // Any preference other than Simplified selects index 1 (Classic). InitializeComponent
            // has already wired SelectedIndexChanged, so this assignment runs the handler, which
            // writes the same preference back.
            cb_defaultNavigation.SelectedIndex = UserManager.Instance.CurrentUser.NavigationPreference == Interfaces.Unit.NavigationPreference.Simplified ? 0 : 1;

            // The order of these nine items must match the indices 0–8 chosen below. For example,
            // STR_LEFT is added third, so Left selects index 2.
            cb_activateDeactivateDefaultLocation.Items.Add(Strings.STR_A);
            cb_activateDeactivateDefaultLocation.Items.Add(Strings.STR_B);
            cb_activateDeactivateDefaultLocation.Items.Add(Strings.STR_LEFT);
            cb_activateDeactivateDefaultLocation.Items.Add(Strings.STR_RIGHT);
            cb_activateDeactivateDefaultLocation.Items.Add(Strings.STR_DOWN);
            cb_activateDeactivateDefaultLocation.Items.Add(Strings.STR_NORTH);
            cb_activateDeactivateDefaultLocation.Items.Add(Strings.STR_SOUTH);
            cb_activateDeactivateDefaultLocation.Items.Add(Strings.STR_EAST);
            cb_activateDeactivateDefaultLocation.Items.Add(Strings.STR_WEST);

            // Setting SelectedIndex here also fires
            // cb_activateDeactivateDefaultLocation_SelectedIndexChanged, which maps the item text
            // back to the same input. A stored input outside these nine values throws
            // NotSupportedException, and the form cannot be constructed.
            if (UserManager.Instance.CurrentUser.DefaultActivationDeactiationInput == Xo4UnitInputSet.A)
                cb_activateDeactivateDefaultLocation.SelectedIndex = 0;
            else if (UserManager.Instance.CurrentUser.DefaultActivationDeactiationInput == Xo4UnitInputSet.B)
                cb_activateDeactivateDefaultLocation.SelectedIndex = 1;
            else if (UserManager.Instance.CurrentUser.DefaultActivationDeactiationInput == Xo4UnitInputSet.Left)
                cb_activateDeactivateDefaultLocation.SelectedIndex = 2;
            else if (UserManager.Instance.CurrentUser.DefaultActivationDeactiationInput == Xo4UnitInputSet.Right)
                cb_activateDeactivateDefaultLocation.SelectedIndex = 3;
            else if (UserManager.Instance.CurrentUser.DefaultActivationDeactiationInput == Xo4UnitInputSet.Down)
                cb_activateDeactivateDefaultLocation.SelectedIndex = 4;
            else if (UserManager.Instance.CurrentUser.DefaultActivationDeactiationInput == Xo4UnitInputSet.North)
                cb_activateDeactivateDefaultLocation.SelectedIndex = 5;
            else if (UserManager.Instance.CurrentUser.DefaultActivationDeactiationInput == Xo4UnitInputSet.South)
                cb_activateDeactivateDefaultLocation.SelectedIndex = 6;
            else if (UserManager.Instance.CurrentUser.DefaultActivationDeactiationInput == Xo4UnitInputSet.East)
                cb_activateDeactivateDefaultLocation.SelectedIndex = 7;
            else if (UserManager.Instance.CurrentUser.DefaultActivationDeactiationInput == Xo4UnitInputSet.West)
                cb_activateDeactivateDefaultLocation.SelectedIndex = 8;
            else
                throw new NotSupportedException();
        }

        private void bn_applyNavigationScheme_Click(object sender, EventArgs e)
        {
            const string warningMessage = "This operation cannot be un-done. Make sure you have a recent backup of your user data. Continue?";

            // The message contains no format placeholders, so string.Format returns it unchanged.
            var dialogResult = MessageBox.Show(string.Format(warningMessage), "Warning", MessageBoxButtons.YesNo);
            if (dialogResult == DialogResult.Yes)
            {
                // This runs only after a Yes answer. It sends whatever CurrentUser holds at click
                // time, and because the combo handlers have already written the selections there,
                // that is the current on-screen choice.
                PlugInManager.PlugInManager.SystemController.UpdateNavigationPreference(UserManager.Instance.CurrentUser.NavigationPreference, UserManager.Instance.CurrentUser.DefaultActivationDeactiationInput);
            }
        }

        /// <summary>
        /// The designer also gives this button DialogResult.Cancel, which closes a modally shown
        /// form on its own; the explicit Close also covers the case where the form is shown
        /// modelessly.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void cb_defaultNavigation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 maps to Simplified. Every other index, including -1 when there is no
            // selection, maps to Classic.
            UserManager.Instance.CurrentUser.NavigationPreference = cb_defaultNavigation.SelectedIndex == 0 ? Interfaces.Unit.NavigationPreference.Simplified : Interfaces.Unit.NavigationPreference.Classic;
        }

        private void cb_activateDeactivateDefaultLocation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The input is found by comparing the selected item's text with the localized strings
            // used to fill the list, not by its index. If two of those strings are equal, the
            // first match wins. A null selection matches none of them and throws
            // NotSupportedException.
            if ((string)cb_activateDeactivateDefaultLocation.SelectedItem == Strings.STR_A)
                UserManager.Instance.CurrentUser.DefaultActivationDeactiationInput = Xo4UnitInputSet.A;
            else if ((string)cb_activateDeactivateDefaultLocation.SelectedItem == Strings.STR_B)
                UserManager.Instance.CurrentUser.DefaultActivationDeactiationInput = Xo4UnitInputSet.B;
            else if ((string)cb_activateDeactivateDefaultLocation.SelectedItem == Strings.STR_LEFT)
                UserManager.Instance.CurrentUser.DefaultActivationDeactiationInput = Xo4UnitInputSet.Left;
            else if ((string)cb_activateDeactivateDefaultLocation.SelectedItem == Strings.STR_RIGHT)
                UserManager.Instance.CurrentUser.DefaultActivationDeactiationInput = Xo4UnitInputSet.Right;
            else if ((string)cb_activateDeactivateDefaultLocation.SelectedItem == Strings.STR_DOWN)
                UserManager.Instance.CurrentUser.DefaultActivationDeactiationInput = Xo4UnitInputSet.Down;
            else if ((string)cb_activateDeactivateDefaultLocation.SelectedItem == Strings.STR_NORTH)
                UserManager.Instance.CurrentUser.DefaultActivationDeactiationInput = Xo4UnitInputSet.North;
            else if ((string)cb_activateDeactivateDefaultLocation.SelectedItem == Strings.STR_SOUTH)
                UserManager.Instance.CurrentUser.DefaultActivationDeactiationInput = Xo4UnitInputSet.South;
            else if ((string)cb_activateDeactivateDefaultLocation.SelectedItem == Strings.STR_EAST)
                UserManager.Instance.CurrentUser.DefaultActivationDeactiationInput = Xo4UnitInputSet.East;
            else if ((string)cb_activateDeactivateDefaultLocation.SelectedItem == Strings.STR_WEST)
                UserManager.Instance.CurrentUser.DefaultActivationDeactiationInput = Xo4UnitInputSet.West;
            else
                throw new NotSupportedException();
        }
    }
}
