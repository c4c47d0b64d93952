/*
 * Edits a user's name and picture in a modal dialog. Setting User copies its name and image into
 * the controls. Browse swaps in a scaled copy of a chosen file. OK writes the trimmed name and any
 * picture back, or creates a user when none was set. The OK button stays enabled only while the
 * trimmed name is non-empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dralavex.Pos.Application.Configurations;

namespace Dralavex.Pos.Application.Configuration.UserManagement
{
    /// <summary>
    /// Edits the name and picture of a user. Without a user set, OK creates a new one through
    /// User.Create. Changes reach the user only on OK.
    /// </summary>
    public class EditUserForm : Form
    {
        /// <summary>
        /// Side of the square bitmap a chosen picture is scaled to; the picture box is two pixels
        /// larger so the picture fits inside its border.
        /// </summary>
        private const int PICTURE_SIZE = 40;

        private User user;
        private Bitmap picture;

        private Label lblName;
        private TextBox txtName;
        private Label lblPicture;
        private PictureBox pictureBox;
        private Button btnPicture;
        private Button btnOk;
        private Button btnCancel;

        public EditUserForm()
        {
            InitializeComponent();
            // Comes after InitializeComponent so the localized texts overwrite the designer's
            // texts.
            btnOk.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_BTN_OK;
            btnCancel.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_BTN_CANCEL;
        }

        /// <summary>
        /// The user to edit. After OK on a form created without a user, the newly created user.
        /// </summary>
        public User User
        {
            get { return user; }
            set
            {
                user = value;
                // Assigning the text raises TextChanged when it changes, which decides again
                // whether OK is enabled.
                txtName.Text = (user != null) ? user.Name : "";
                picture = (user != null) ? user.Image : null;
                pictureBox.Image = picture;
            }
        }

        private void txtName_TextChanged(object sender, EventArgs e)
        {
            btnOk.Enabled = txtName.Text.Trim().Length > 0;
        }

        private void btnPicture_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Pictures (*.png;*.jpg;*.bmp;*.gif)|*.png;*.jpg;*.jpeg;*.bmp;*.gif";
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // The loaded image is disposed once it is copied into the new Bitmap, which
                // releases the file.
                using (Image image = Image.FromFile(openFileDialog.FileName))
                {
                    // Users are drawn at this size in the user lists.
                    picture = new Bitmap(image, new Size(PICTURE_SIZE, PICTURE_SIZE));
                }
                pictureBox.Image = picture;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            string name = txtName.Text.Trim();
            if (user == null)
            {
                // A new user gets the default configuration and the default picture.
                user = User.Create(name);
            }
            else
            {
                user.Name = name;
            }
            // Null when nothing was browsed and the user had no image; the image already on the
            // user then stays.
            if (picture != null)
            {
                user.Image = picture;
            }
            // On a modal form, setting DialogResult closes it.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lblName = new Label();
            this.txtName = new TextBox();
            this.lblPicture = new Label();
            this.pictureBox = new PictureBox();
            this.btnPicture = new Button();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            //
            // lblName
            //
            this.lblName.AutoSize = true;
            this.lblName.Location = new Point(12, 15);
            this.lblName.Name = "lblName";
            this.lblName.TabIndex = 0;
            this.lblName.Text = "&Name:";
            //
            // txtName
            //
            this.txtName.Location = new Point(80, 12);
            this.txtName.Name = "txtName";
            this.txtName.Size = new Size(200, 20);
            this.txtName.TabIndex = 1;
            this.txtName.TextChanged += new EventHandler(this.txtName_TextChanged);
            //
            // lblPicture
            //
            this.lblPicture.AutoSize = true;
            this.lblPicture.Location = new Point(12, 48);
            this.lblPicture.Name = "lblPicture";
            this.lblPicture.TabIndex = 2;
            this.lblPicture.Text = "Picture:";
            //
            // pictureBox
            //
            this.pictureBox.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox.Location = new Point(80, 44);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new Size(PICTURE_SIZE + 2, PICTURE_SIZE + 2);
            this.pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureBox.TabStop = false;
            //
            // btnPicture
            //
            this.btnPicture.Location = new Point(130, 53);
            this.btnPicture.Name = "btnPicture";
            this.btnPicture.Size = new Size(100, 23);
            this.btnPicture.TabIndex = 3;
            this.btnPicture.Text = "&Browse...";
            this.btnPicture.UseVisualStyleBackColor = true;
            this.btnPicture.Click += new EventHandler(this.btnPicture_Click);
            //
            // btnOk
            //
            this.btnOk.Enabled = false;
            this.btnOk.Location = new Point(124, 100);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(205, 100);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            //
            // EditUserForm
            //
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(292, 135);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblPicture);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.btnPicture);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditUserForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "User";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
