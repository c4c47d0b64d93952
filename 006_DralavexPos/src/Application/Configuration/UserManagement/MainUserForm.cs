using System.Windows.Forms;
using Dralavex.Pos.Application.Configurations;
using Dralavex.Pos.Application.Controls;

namespace Dralavex.Pos.Application.Configuration.UserManagement
{
    /// <summary>
    /// Base of the user choice dialogs: a user list with OK and user-management buttons. The
    /// controls are created and added here, so derived designers can move and re-order them.
    /// The base sets no auto-scaling: each derived form scales these controls once, with its own.
    /// </summary>
    public class MainUserForm : Form
    {
        protected Button btnOk;
        protected Button btnUserManagement;
        protected Label lblUser;
        protected UserListControl ctlUserlist;

        public MainUserForm()
        {
            this.btnOk = new Button();
            this.btnUserManagement = new Button();
            this.lblUser = new Label();
            this.ctlUserlist = new UserListControl();
            this.SuspendLayout();
            //
            // lblUser
            //
            this.lblUser.AutoSize = true;
            this.lblUser.Location = new System.Drawing.Point(12, 9);
            this.lblUser.Name = "lblUser";
            this.lblUser.TabIndex = 0;
            this.lblUser.Text = "Users:";
            //
            // ctlUserlist
            //
            this.ctlUserlist.Location = new System.Drawing.Point(12, 25);
            this.ctlUserlist.Name = "ctlUserlist";
            this.ctlUserlist.Size = new System.Drawing.Size(268, 175);
            this.ctlUserlist.TabIndex = 1;
            //
            // btnUserManagement
            //
            this.btnUserManagement.AutoSize = true;
            this.btnUserManagement.Location = new System.Drawing.Point(12, 233);
            this.btnUserManagement.Name = "btnUserManagement";
            this.btnUserManagement.Size = new System.Drawing.Size(106, 26);
            this.btnUserManagement.TabIndex = 2;
            this.btnUserManagement.Text = "&Manage users...";
            this.btnUserManagement.UseVisualStyleBackColor = true;
            //
            // btnOk
            //
            this.btnOk.Location = new System.Drawing.Point(205, 233);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 26);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            //
            // MainUserForm
            //
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Controls.Add(this.lblUser);
            this.Controls.Add(this.ctlUserlist);
            this.Controls.Add(this.btnUserManagement);
            this.Controls.Add(this.btnOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainUserForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Passes straight through to the user list.
        /// </summary>
        public User[] Users
        {
            get { return ctlUserlist.Users; }
            set { ctlUserlist.Users = value; }
        }

        /// <summary>
        /// The user selected in the list; null for an empty list.
        /// </summary>
        public User SelectedUser
        {
            get { return ctlUserlist.SelectedUser; }
        }

        /// <summary>
        /// Sets the localized texts. Derived forms call this first and then set their own.
        /// </summary>
        protected virtual void UpdateUI()
        {
            btnOk.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_BTN_OK;
            btnUserManagement.Text = Dralavex.Pos.Application.Localization.Strings.STR_LAUNCH_MENU_MANAGE_USERS;
            lblUser.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_USER_MANAGEMENT_GROUP_USERS;
        }
    }
}
