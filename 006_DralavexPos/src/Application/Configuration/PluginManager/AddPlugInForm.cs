using System;
using System.Drawing;
using System.Windows.Forms;
using Dralavex.Pos.PlugInManager.PlugInDescriptor;
using Dralavex.Pos.Application.Library;

namespace Dralavex.Pos.Application.Configuration.PluginManager
{
    /// <summary>
    /// Lets the user pick a plug-in to add: one of the available plug-ins, an exported plug-in
    /// from the library folder, or an exported plug-in file (.slpd) chosen on disk. Selected is a
    /// PlugInDescriptor or an ExportedPlugInData.
    /// </summary>
    public class AddPlugInForm : Form
    {
        private ListBox listPlugIns;
        private PictureBox pictureBox;
        private Label lblDescription;
        private Button btnOpenFile;
        private Button btnOk;
        private Button btnCancel;

        public AddPlugInForm()
        {
            InitializeComponent();
            this.Text = Dralavex.Pos.Application.Localization.Strings.STR_ADD_PLUGIN.TrimEnd('.');
            btnOk.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_BTN_OK;
            btnCancel.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_BTN_CANCEL;
        }

        public PlugInDescriptor[] AvailablePlugIns
        {
            set
            {
                listPlugIns.Items.Clear();
                listPlugIns.Items.AddRange(value);
                // Exported plug-ins kept in the library folder are offered beside them.
                foreach (ExportedPlugInData exportedPlugInData in Dralavex.Pos.Application.Library.Library.Scan())
                {
                    listPlugIns.Items.Add(exportedPlugInData);
                }
                if (listPlugIns.Items.Count > 0)
                {
                    listPlugIns.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// The chosen PlugInDescriptor or ExportedPlugInData; null when nothing is selected.
        /// </summary>
        public object Selected
        {
            get { return listPlugIns.SelectedItem; }
        }

        private void listPlugIns_SelectedIndexChanged(object sender, EventArgs e)
        {
            object selected = listPlugIns.SelectedItem;
            if (selected is PlugInDescriptor)
            {
                pictureBox.Image = ((PlugInDescriptor)selected).Image;
                lblDescription.Text = ((PlugInDescriptor)selected).Description;
            }
            else if (selected is ExportedPlugInData)
            {
                pictureBox.Image = ((ExportedPlugInData)selected).Image;
                lblDescription.Text = ((ExportedPlugInData)selected).Description;
            }
            else
            {
                pictureBox.Image = null;
                lblDescription.Text = "";
            }
            btnOk.Enabled = selected != null;
        }

        private void btnOpenFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Exported plug-ins (*." + ExportedPlugInData.Extension + ")|*." + ExportedPlugInData.Extension;
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // Load returns null for a file it cannot read; it has already told why.
                ExportedPlugInData exportedPlugInData = ExportedPlugInData.Load(openFileDialog.FileName);
                if (exportedPlugInData != null)
                {
                    listPlugIns.SelectedIndex = listPlugIns.Items.Add(exportedPlugInData);
                }
            }
        }

        private void InitializeComponent()
        {
            this.listPlugIns = new ListBox();
            this.pictureBox = new PictureBox();
            this.lblDescription = new Label();
            this.btnOpenFile = new Button();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            //
            // listPlugIns
            //
            // Both item types have a Name property.
            this.listPlugIns.DisplayMember = "Name";
            this.listPlugIns.IntegralHeight = false;
            this.listPlugIns.Location = new Point(12, 12);
            this.listPlugIns.Name = "listPlugIns";
            this.listPlugIns.Size = new Size(200, 200);
            this.listPlugIns.TabIndex = 0;
            this.listPlugIns.SelectedIndexChanged += new EventHandler(this.listPlugIns_SelectedIndexChanged);
            //
            // pictureBox
            //
            this.pictureBox.Location = new Point(224, 12);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new Size(40, 40);
            this.pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox.TabStop = false;
            //
            // lblDescription
            //
            this.lblDescription.Location = new Point(224, 60);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new Size(180, 152);
            this.lblDescription.TabIndex = 1;
            //
            // btnOpenFile
            //
            this.btnOpenFile.Location = new Point(12, 224);
            this.btnOpenFile.Name = "btnOpenFile";
            this.btnOpenFile.Size = new Size(120, 23);
            this.btnOpenFile.TabIndex = 2;
            this.btnOpenFile.Text = "&Open file...";
            this.btnOpenFile.UseVisualStyleBackColor = true;
            this.btnOpenFile.Click += new EventHandler(this.btnOpenFile_Click);
            //
            // btnOk
            //
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Enabled = false;
            this.btnOk.Location = new Point(248, 224);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(329, 224);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            //
            // AddPlugInForm
            //
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(416, 259);
            this.Controls.Add(this.listPlugIns);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.btnOpenFile);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddPlugInForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Add plug-in";
            this.ResumeLayout(false);
        }
    }
}
