/*
 * Dialog for choosing the active user, built on MainUserForm, which supplies the user list, the Ok
 * and user-management buttons and the base UpdateUI. Ok writes the application configuration to
 * XML, and the user-management button edits the list in a UserListForm.
 */
using System;
using System.Windows.Forms;
using Dralavex.Pos.Services.UserManagement.Interface;
using Dralavex.Pos.Application.Localization;

namespace Dralavex.Pos.Application.Configuration.UserManagement
{
    public partial class ChangeUserForm : MainUserForm
    {
        public ChangeUserForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The configuration is stored before DialogResult is set, so the auto-logon choice made in
        /// the user list dialog is persisted only through Ok.
        /// </summary>
        private void btnOk_Click(Object sender, EventArgs e)
        {
            Application.Instance.ApplicationConfiguration.StoreToXml();

            DialogResult = DialogResult.OK;
        }

        private void btnUserManagement_Click(Object sender, EventArgs e)
        {
            UserListForm userListForm = new UserListForm();

            userListForm.Users = ctlUserlist.Users;
            userListForm.AutoUserLogon = Application.Instance.ApplicationConfiguration.AutomaticallyLogonLastUser;

            // The users and the auto-logon flag are copied back only when the list dialog returns
            // OK; the dialog is disposed either way.
            if (userListForm.ShowDialog(this) == DialogResult.OK)
            {
                Application.Instance.ApplicationConfiguration.AutomaticallyLogonLastUser = userListForm.AutoUserLogon;
                ctlUserlist.Users = userListForm.Users;
                ctlUserlist.RefreshUserList();
            }
            userListForm.Dispose();
        }

        #region Update

        /// <summary>
        /// The base texts are set first, then this form's caption and Cancel text override them.
        /// </summary>
        protected override void UpdateUI()
        {
            base.UpdateUI();

            this.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_CHANGE_USER_CAPTION;
            btnCancel.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_BTN_CANCEL;
        }

        #endregion

        private void ChangeUserForm_Load(object sender, EventArgs e)
        {
            UpdateUI();
        }
    }
}
