/*
 * Lets the operator maintain the user profiles: a list control shows them, and each task button
 * works through the shared UserManager.Instance to create, edit, delete, import or export a
 * profile, then calls RefreshUserList so the list matches. The caller seeds the form through Users
 * and AutoUserLogon, shows it modally and reads both back afterwards, because this form never
 * saves the checkbox itself. On Load the designer captions are replaced by localized strings.
 */
using System;
using System.Windows.Forms;

namespace Dralavex.Pos.Application.Configuration.UserManagement
{
	public class UserListForm : Form
	{
		private System.ComponentModel.IContainer components;
		private Panel panel1;
		private FlowLayoutPanel flowLayoutPanel1;
		private Button btnClose;
		private Panel panel2;
		private Panel panel3;
		private GroupBox groupUsers;
		private GroupBox groupTasks;
		private Button deleteUserButton;
		private Button exportUserButton;
		private Button importUserButton;
		private Button editUserButton;
		private Button createUserButton;
        private Dralavex.Pos.Application.Controls.UserListControl usersList;
        private GroupBox groupGeneral;
        private CheckBox checkAutoLogon;
        /// <summary>
        /// Passes straight through to the list control, so a caller reading it back gets what the
        /// control holds after the edits and refreshes made here.
        /// </summary>
        public Dralavex.Pos.Application.Configurations.User[] Users
        {
            get
            {
                return this.usersList.Users;
            }
            set
            {
                this.usersList.Users = value;
            }
        }
        public bool AutoUserLogon
        {
            get
            {
                return this.checkAutoLogon.Checked;
            }
            set
            {
                this.checkAutoLogon.Checked = value;
            }
        }

		public UserListForm()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// A new profile is offered only when CheckUserLimitReached(0) returns false; otherwise the
		/// click does nothing. After OK the name is looked up with GetUser, and a match stops with
		/// a message before Store, so an existing profile of that name is left untouched.
		/// </summary>
		private void createUserButton_Click(object sender, System.EventArgs e)
		{
			if (!Dralavex.Pos.Application.Configurations.UserManager.Instance.CheckUserLimitReached(0))
			{
				EditUserForm editUserForm = new EditUserForm();
				if (editUserForm.ShowDialog() == DialogResult.OK)
				{
					if (Dralavex.Pos.Application.Configurations.UserManager.Instance.GetUser(editUserForm.User.Name) != null)
					{
						MessageBox.Show(string.Format("A user with the name '{0}' already exists. User not created.", editUserForm.User.Name));
						return;
					}
					Dralavex.Pos.Application.Configurations.UserManager.Instance.Store(editUserForm.User);
				}
				// Runs whether the dialog was accepted or cancelled.
				this.usersList.RefreshUserList();
			}
		}
		private void closeButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		private void editUserButton_Click(object sender, System.EventArgs e)
		{
			EditUserForm editUserForm = new EditUserForm();
			editUserForm.User = this.usersList.SelectedUser;
			// The old name is captured before the dialog because the edit may rename the user. The
			// file under that name is removed after the edited profile is stored, when the name changed.
			string name = this.usersList.SelectedUser.Name;
			if (editUserForm.ShowDialog() == DialogResult.OK)
			{
				// A name another user has is refused, as at creation, so that user's file is not
				// overwritten; the rest of the edit is stored under the old name.
				foreach (Dralavex.Pos.Application.Configurations.User other in Dralavex.Pos.Application.Configurations.UserManager.Instance.Users)
				{
					// Applies only when the name changed and the match is a different object from
					// the one being edited. For example, renaming "a" to "b" while another user is
					// "b" resets the name to "a".
					if (name != editUserForm.User.Name && other != editUserForm.User && other.Name == editUserForm.User.Name)
					{
						MessageBox.Show(string.Format("A user with the name '{0}' already exists. User not renamed.", other.Name));
						editUserForm.User.Name = name;
					}
				}
				Dralavex.Pos.Application.Configurations.UserManager.Instance.Store(editUserForm.User);
				if (name != editUserForm.User.Name)
					Dralavex.Pos.Application.Configurations.UserManager.Instance.DeleteUserFileByName(name);
				// If the edited profile is the one logged on, CurrentUser is pointed at the edited
				// object and DelayedSetCurrentUser is called to apply it.
				if (this.usersList.SelectedUser == Dralavex.Pos.Application.Configurations.UserManager.Instance.CurrentUser)
				{
					Dralavex.Pos.Application.Configurations.UserManager.Instance.CurrentUser = editUserForm.User;
					Dralavex.Pos.Application.Configurations.UserManager.Instance.DelayedSetCurrentUser();
				}
			}
			editUserForm.Dispose();
			this.usersList.RefreshUserList();
		}
		/// <summary>
		/// Deletes only after a Yes answer, when the list holds more than one user and the
		/// selection is not CurrentUser. The active-user case is checked before the solitary case.
		/// With three users and the current one selected, the active-user error shows. With one
		/// user who is not current, the solitary-user error shows.
		/// </summary>
		private void deleteUserButton_Click(object sender, System.EventArgs e)
		{
			if (MessageBox.Show(this, Dralavex.Pos.Application.Localization.Strings.STR_ARE_YOU_SURE, Dralavex.Pos.Application.Localization.Strings.STR_DELETE_USER, MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				if (this.usersList.Users.Length > 1 && this.usersList.SelectedUser != Dralavex.Pos.Application.Configurations.UserManager.Instance.CurrentUser)
				{
					Dralavex.Pos.Application.Configurations.UserManager.Instance.Delete(this.usersList.SelectedUser);
					this.usersList.RefreshUserList();
					return;
				}
				if (this.usersList.SelectedUser == Dralavex.Pos.Application.Configurations.UserManager.Instance.CurrentUser)
				{
					MessageBox.Show(this, Dralavex.Pos.Application.Localization.Strings.STR_CANNOT_DELETE_ACTIVE_USER, Dralavex.Pos.Application.Localization.Strings.STR_ERROR_DELETING_USER, MessageBoxButtons.OK);
					return;
				}
				MessageBox.Show(this, Dralavex.Pos.Application.Localization.Strings.STR_CANNOT_DELETE_SOLITARY_USER, Dralavex.Pos.Application.Localization.Strings.STR_ERROR_DELETING_USER, MessageBoxButtons.OK);
			}
		}
		/// <summary>
		/// The chosen file is handed to Import, and the list is refreshed only when the dialog
		/// returns OK.
		/// </summary>
		private void importUserButton_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Title = Dralavex.Pos.Application.Localization.Strings.STR_FORM_USER_MANAGEMENT_BTN_IMPORT_USER;
			openFileDialog.Filter = Dralavex.Pos.Application.Localization.Strings.STR_USER_DATA_FILTER;
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				Dralavex.Pos.Application.Configurations.UserManager.Instance.Import(openFileDialog.FileName);
				this.usersList.RefreshUserList();
			}
		}
		/// <summary>
		/// Runs only when CheckUserLimitReached(1) returns false, and writes the selected profile
		/// to the chosen path. The list is not refreshed.
		/// </summary>
		private void exportUserButton_Click(object sender, System.EventArgs e)
		{
			if (!Dralavex.Pos.Application.Configurations.UserManager.Instance.CheckUserLimitReached(1))
			{
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.Title = Dralavex.Pos.Application.Localization.Strings.STR_FORM_USER_MANAGEMENT_BTN_EXPORT_USER;
				saveFileDialog.Filter = Dralavex.Pos.Application.Localization.Strings.STR_USER_DATA_FILTER;
				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					Dralavex.Pos.Application.Configurations.UserManager.Instance.Export(saveFileDialog.FileName, this.usersList.SelectedUser);
				}
			}
		}
		/// <summary>
		/// Called from the Load handler, so it runs before the form is first shown.
		/// </summary>
		private void UpdateUI()
		{
			this.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_USER_MANAGEMENT_CAPTION;
			this.btnClose.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_BTN_CLOSE;
			this.groupTasks.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_USER_MANAGEMENT_GROUP_TASKS;
			this.createUserButton.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_USER_MANAGEMENT_BTN_NEW_USER;
			this.editUserButton.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_USER_MANAGEMENT_BTN_EDIT_USER;
			this.deleteUserButton.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_USER_MANAGEMENT_BTN_DELETE_USER;
			this.importUserButton.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_USER_MANAGEMENT_BTN_IMPORT_USER;
			this.exportUserButton.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_USER_MANAGEMENT_BTN_EXPORT_USER;
			this.groupUsers.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_USER_MANAGEMENT_GROUP_USERS;
			
            this.groupGeneral.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_USER_MANAGEMENT_GROUP_GENERAL;
			this.checkAutoLogon.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_USER_MANAGEMENT_CHECK_AUTO_LOG_ON;
		}
		private void UserListForm_Load(object sender, System.EventArgs e)
		{
			this.UpdateUI();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Docking is resolved from the last-added control backward. So panel1 (bottom, holding
		/// Close) claims its strip before panel2 fills the rest, and inside panel2 groupGeneral
		/// takes the bottom and groupTasks the left before panel3 fills what remains. Close carries
		/// DialogResult.OK and is also the CancelButton, so a click and Escape both end the dialog
		/// with OK. Equal MinimumSize and MaximumSize fix the window at 693 by 371.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(Dralavex.Pos.Application.Configuration.UserManagement.UserListForm));
			this.panel1 = new System.Windows.Forms.Panel();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.btnClose = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.groupUsers = new System.Windows.Forms.GroupBox();
			this.usersList = new Dralavex.Pos.Application.Controls.UserListControl();
			this.groupTasks = new System.Windows.Forms.GroupBox();
			this.deleteUserButton = new System.Windows.Forms.Button();
			this.exportUserButton = new System.Windows.Forms.Button();
			this.importUserButton = new System.Windows.Forms.Button();
			this.editUserButton = new System.Windows.Forms.Button();
			this.createUserButton = new System.Windows.Forms.Button();
			this.groupGeneral = new System.Windows.Forms.GroupBox();
			this.checkAutoLogon = new System.Windows.Forms.CheckBox();
			this.panel1.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.groupUsers.SuspendLayout();
			this.groupTasks.SuspendLayout();
			this.groupGeneral.SuspendLayout();
			base.SuspendLayout();
			//
			// panel1
			//
			this.panel1.Controls.Add(this.flowLayoutPanel1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 277);
			this.panel1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(675, 47);
			this.panel1.TabIndex = 7;
			//
			// flowLayoutPanel1
			//
			this.flowLayoutPanel1.Controls.Add(this.btnClose);
			this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 3);
			this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 5, 5, 0);
			this.flowLayoutPanel1.Size = new System.Drawing.Size(675, 44);
			this.flowLayoutPanel1.TabIndex = 0;
			//
			// btnClose
			//
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.Location = new System.Drawing.Point(565, 9);
			this.btnClose.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(101, 28);
			this.btnClose.TabIndex = 1;
			this.btnClose.Text = "&Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.closeButton_Click);
			//
			// panel2
			//
			this.panel2.Controls.Add(this.panel3);
			this.panel2.Controls.Add(this.groupTasks);
			this.panel2.Controls.Add(this.groupGeneral);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.panel2.Name = "panel2";
			this.panel2.Padding = new System.Windows.Forms.Padding(5, 5, 5, 5);
			this.panel2.Size = new System.Drawing.Size(675, 277);
			this.panel2.TabIndex = 8;
			//
			// panel3
			//
			this.panel3.Controls.Add(this.groupUsers);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(224, 5);
			this.panel3.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.panel3.Name = "panel3";
			this.panel3.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.panel3.Size = new System.Drawing.Size(446, 217);
			this.panel3.TabIndex = 1;
			//
			// groupUsers
			//
			this.groupUsers.Controls.Add(this.usersList);
			this.groupUsers.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupUsers.Location = new System.Drawing.Point(4, 0);
			this.groupUsers.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.groupUsers.Name = "groupUsers";
			this.groupUsers.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.groupUsers.Size = new System.Drawing.Size(442, 217);
			this.groupUsers.TabIndex = 0;
			this.groupUsers.TabStop = false;
			this.groupUsers.Text = "Users:";
			//
			// usersList
			//
			this.usersList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.usersList.Location = new System.Drawing.Point(4, 19);
			this.usersList.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
			this.usersList.Name = "usersList";
			this.usersList.Size = new System.Drawing.Size(434, 194);
			this.usersList.TabIndex = 0;
			this.usersList.Users = null;
			//
			// groupTasks
			//
			this.groupTasks.Controls.Add(this.deleteUserButton);
			this.groupTasks.Controls.Add(this.exportUserButton);
			this.groupTasks.Controls.Add(this.importUserButton);
			this.groupTasks.Controls.Add(this.editUserButton);
			this.groupTasks.Controls.Add(this.createUserButton);
			this.groupTasks.Dock = System.Windows.Forms.DockStyle.Left;
			this.groupTasks.Location = new System.Drawing.Point(5, 5);
			this.groupTasks.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.groupTasks.Name = "groupTasks";
			this.groupTasks.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.groupTasks.Size = new System.Drawing.Size(219, 217);
			this.groupTasks.TabIndex = 0;
			this.groupTasks.TabStop = false;
			this.groupTasks.Text = "Tasks:";
			//
			// deleteUserButton
			//
			this.deleteUserButton.Location = new System.Drawing.Point(8, 95);
			this.deleteUserButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.deleteUserButton.Name = "deleteUserButton";
			this.deleteUserButton.Size = new System.Drawing.Size(203, 28);
			this.deleteUserButton.TabIndex = 4;
			this.deleteUserButton.Text = "&Delete User";
			this.deleteUserButton.UseVisualStyleBackColor = true;
			this.deleteUserButton.Click += new System.EventHandler(this.deleteUserButton_Click);
			//
			// exportUserButton
			//
			this.exportUserButton.Location = new System.Drawing.Point(8, 181);
			this.exportUserButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.exportUserButton.Name = "exportUserButton";
			this.exportUserButton.Size = new System.Drawing.Size(203, 28);
			this.exportUserButton.TabIndex = 3;
			this.exportUserButton.Text = "E&xport User";
			this.exportUserButton.UseVisualStyleBackColor = true;
			this.exportUserButton.Click += new System.EventHandler(this.exportUserButton_Click);
			//
			// importUserButton
			//
			this.importUserButton.Location = new System.Drawing.Point(8, 145);
			this.importUserButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.importUserButton.Name = "importUserButton";
			this.importUserButton.Size = new System.Drawing.Size(203, 28);
			this.importUserButton.TabIndex = 2;
			this.importUserButton.Text = "&Import User";
			this.importUserButton.UseVisualStyleBackColor = true;
			this.importUserButton.Click += new System.EventHandler(this.importUserButton_Click);
			//
			// editUserButton
			//
			this.editUserButton.Location = new System.Drawing.Point(8, 59);
			this.editUserButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.editUserButton.Name = "editUserButton";
			this.editUserButton.Size = new System.Drawing.Size(203, 28);
			this.editUserButton.TabIndex = 1;
			this.editUserButton.Text = "&Edit User";
			this.editUserButton.UseVisualStyleBackColor = true;
			this.editUserButton.Click += new System.EventHandler(this.editUserButton_Click);
			//
			// createUserButton
			//
			this.createUserButton.Location = new System.Drawing.Point(8, 23);
			this.createUserButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.createUserButton.Name = "createUserButton";
			this.createUserButton.Size = new System.Drawing.Size(203, 28);
			this.createUserButton.TabIndex = 0;
			this.createUserButton.Text = "Create &New User";
			this.createUserButton.UseVisualStyleBackColor = true;
			this.createUserButton.Click += new System.EventHandler(this.createUserButton_Click);
			//
			// groupGeneral
			//
			this.groupGeneral.Controls.Add(this.checkAutoLogon);
			this.groupGeneral.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.groupGeneral.Location = new System.Drawing.Point(5, 222);
			this.groupGeneral.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.groupGeneral.Name = "groupGeneral";
			this.groupGeneral.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.groupGeneral.Size = new System.Drawing.Size(665, 50);
			this.groupGeneral.TabIndex = 2;
			this.groupGeneral.TabStop = false;
			this.groupGeneral.Text = "General:";
			//
			// checkAutoLogon
			//
			this.checkAutoLogon.AutoSize = true;
			this.checkAutoLogon.Location = new System.Drawing.Point(11, 22);
			this.checkAutoLogon.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.checkAutoLogon.Name = "checkAutoLogon";
			this.checkAutoLogon.Size = new System.Drawing.Size(279, 21);
			this.checkAutoLogon.TabIndex = 5;
			this.checkAutoLogon.Text = "&Automatically log-on last user at startup";
			this.checkAutoLogon.UseVisualStyleBackColor = true;
			//
			// UserListForm
			//
			base.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.CancelButton = this.btnClose;
			base.ClientSize = new System.Drawing.Size(675, 324);
			base.Controls.Add(this.panel2);
			base.Controls.Add(this.panel1);
			base.Icon = ((System.Drawing.Icon)(componentResourceManager.GetObject("$this.Icon")));
			base.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			base.MaximizeBox = false;
			base.MaximumSize = new System.Drawing.Size(693, 371);
			base.MinimizeBox = false;
			base.MinimumSize = new System.Drawing.Size(693, 371);
			base.Name = "UserListForm";
			this.Text = "User Management";
			base.Load += new System.EventHandler(this.UserListForm_Load);
			this.panel1.ResumeLayout(false);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.groupUsers.ResumeLayout(false);
			this.groupTasks.ResumeLayout(false);
			this.groupGeneral.ResumeLayout(false);
			this.groupGeneral.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
