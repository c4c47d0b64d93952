/*
 * Shows users in an owner-drawn list with 50-pixel rows, each with the user's image centred in a
 * square at the left and the name vertically centred beside it. Assigning Users fills the list
 * with names and selects the first one. The draw handler reads image and name from the stored
 * array by row index, so the array and the list items must stay in the same order. RefreshUserList
 * reloads the users from UserManager.Instance and reselects the first row. SelectedUser maps the
 * first selected index back to the array.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Dralavex.Pos.Application.Configurations;

namespace Dralavex.Pos.Application.Controls
{
    public class UserListControl : UserControl
    {
        #region Construction

        public UserListControl()
        {
            InitializeComponent();
            // stringFormat is static and shared by every instance, so each constructor sets the
            // same vertical centring on it.
            stringFormat.LineAlignment = StringAlignment.Center;
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Initialization

        private void InitializeComponent()
        {
            this.listBox_users = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // listBox_users
            // 
            this.listBox_users.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox_users.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listBox_users.FormattingEnabled = true;
            this.listBox_users.ItemHeight = ITEM_HEIGHT;
            this.listBox_users.Location = new System.Drawing.Point(0, 0);
            this.listBox_users.Name = "listBox_users";
            this.listBox_users.ScrollAlwaysVisible = true;
            this.listBox_users.Size = new System.Drawing.Size(284, 254);
            this.listBox_users.TabIndex = 0;
            this.listBox_users.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBox_users_DrawItem);
            this.listBox_users.SelectedIndexChanged += new System.EventHandler(this.listBox_users_SelectedIndexChanged);
            // 
            // UserListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listBox_users);
            this.Name = "UserListControl";
            this.Size = new System.Drawing.Size(284, 257);
            this.ResumeLayout(false);
        }

        #endregion

        #region HandleEvents

        private void listBox_users_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();

            // Nothing beyond the background is drawn when no array is set or the row index falls
            // outside it, for example index -1 on an empty list.
            if (users == null || e.Index < 0 || e.Index >= users.Length)
                return;

            // Draw Image
            int x = (ITEM_HEIGHT - users[e.Index].Image.Width) / 2;
            int y = e.Bounds.Top + (ITEM_HEIGHT - users[e.Index].Image.Height) / 2;
            Rectangle r = new Rectangle(x, y, users[e.Index].Image.Width, users[e.Index].Image.Height);
            e.Graphics.DrawImage(users[e.Index].Image, r);

            // Draw Text
            r = new Rectangle(ITEM_HEIGHT, e.Bounds.Y, e.Bounds.Width - ITEM_HEIGHT, ITEM_HEIGHT);
            e.Graphics.DrawString(users[e.Index].Name, this.Font, Brushes.Black, r, stringFormat);
        }

        private void listBox_users_SelectedIndexChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        #endregion

        #region Properties

        ///<summary>
        /// Needed knowledge to set/get the list of availible users.
        ///</summary>
        public User[] Users
        {
            get { return users; }
            set
            {
                // Assigning null is ignored, and the previous array and items are kept.
                if (value != null)
                {
                    users = value;
                    listBox_users.Items.Clear();
                    foreach (User user in users)
                    {
                        listBox_users.Items.Add(user.Name);
                    }

                    if (listBox_users.Items.Count > 0)
                        listBox_users.SelectedIndices.Add(0);
                }
            }
        }

        ///<summary>
        /// Gets last selected user by user.
        ///</summary>
        public User SelectedUser
        {
            get
            {
                // Returns null when the array is empty or nothing is selected. Only the first
                // selected index is used.
                if (users.Length == 0 || listBox_users.SelectedIndices.Count == 0)
                    return null;

                return users[listBox_users.SelectedIndices[0]];
            }
        }
        #endregion

        #region Methods

        ///<summary>
        /// Refresh user list.
        ///</summary>
        public void RefreshUserList()
        {
            // BeginUpdate and EndUpdate suppress repainting while the items are replaced.
            listBox_users.BeginUpdate();
            this.Users = UserManager.Instance.Users;
            listBox_users.EndUpdate();
            if (listBox_users.Items.Count > 0)
            {
                listBox_users.SelectedIndices.Clear();
                listBox_users.SelectedIndices.Add(0);
            }
        }

        #endregion

        #region Variables

        /// <summary>
        /// Used both as the list's row height and as the width of the square image area.
        /// </summary>
        private const int ITEM_HEIGHT = 50;
        private static StringFormat stringFormat = new StringFormat();
        private Configurations.User[] users;
        private System.ComponentModel.IContainer components;
        private ListBox listBox_users;

        #endregion

    }
}
