/*
 * Builds the log-on dialog on the shared MainUserForm layout, adding an automatic log-on checkbox
 * and wiring the inherited OK and user-management buttons. The management button hands the current
 * user list and checkbox state to a UserListForm and copies both back when it closes with OK.
 */
using System;
using System.Windows.Forms;

namespace Dralavex.Pos.Application.Configuration.UserManagement
{
	public class UserLogonForm : MainUserForm
	{
		private System.ComponentModel.IContainer components;
		private CheckBox checkAutoLogon;
        public bool AutomaticallyLogonLastUser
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

		public UserLogonForm()
		{
			this.InitializeComponent();
		}
		protected override void UpdateUI()
		{
			base.UpdateUI();
			this.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_USER_LOG_ON_CAPTION;
			this.checkAutoLogon.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_USER_LOG_ON_CHECK_AUTO_LOG_ON;
		}
		/// <summary>
		/// Localizes the texts, then warns once when the list control holds no users; the form
		/// still opens afterwards.
		/// </summary>
		protected override void OnLoad(System.EventArgs e)
		{
			this.UpdateUI();
			if (this.ctlUserlist.Users.Length == 0)
			{
				MessageBox.Show(Dralavex.Pos.Application.Localization.Strings.STR_LOGON_NO_USERS_AVAILABLE);
			}
		}
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			base.DialogResult = DialogResult.OK;
		}
		private void btnUserManagement_Click(object sender, System.EventArgs e)
		{
			UserListForm userListForm = new UserListForm();
			userListForm.Users = this.ctlUserlist.Users;
			userListForm.AutoUserLogon = this.checkAutoLogon.Checked;
			// Closing UserListForm with its Close button or Escape yields OK. Only closing it
			// another way, such as the title-bar button, skips the copy back.
			if (userListForm.ShowDialog(this) == DialogResult.OK)
			{
				this.checkAutoLogon.Checked = userListForm.AutoUserLogon;
				this.ctlUserlist.Users = userListForm.Users;
				this.ctlUserlist.RefreshUserList();
			}
			userListForm.Dispose();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.checkAutoLogon = new System.Windows.Forms.CheckBox();
			base.SuspendLayout();
			//
			// btnOk
			//
			this.btnOk.Location = new System.Drawing.Point(273, 302);
			this.btnOk.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			//
			// btnUserManagement
			//
			this.btnUserManagement.Click += new System.EventHandler(this.btnUserManagement_Click);
			//
			// checkAutoLogon
			//
			this.checkAutoLogon.Location = new System.Drawing.Point(16, 251);
			this.checkAutoLogon.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.checkAutoLogon.Name = "checkAutoLogon";
			this.checkAutoLogon.Size = new System.Drawing.Size(357, 53);
			this.checkAutoLogon.TabIndex = 4;
			this.checkAutoLogon.Text = "&Automatically log-on last user at startup";
			this.checkAutoLogon.UseVisualStyleBackColor = true;
			//
			// UserLogonForm
			//
			base.AcceptButton = this.btnOk;
			base.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(384, 340);
			base.Controls.Add(this.checkAutoLogon);
			base.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
			base.MaximumSize = new System.Drawing.Size(402, 387);
			base.MinimumSize = new System.Drawing.Size(402, 387);
			base.Name = "UserLogonForm";
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Log-on";
			base.TopMost = true;
			base.Controls.SetChildIndex(this.checkAutoLogon, 0);
			base.Controls.SetChildIndex(this.ctlUserlist, 0);
			base.Controls.SetChildIndex(this.lblUser, 0);
			base.Controls.SetChildIndex(this.btnOk, 0);
			base.Controls.SetChildIndex(this.btnUserManagement, 0);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
