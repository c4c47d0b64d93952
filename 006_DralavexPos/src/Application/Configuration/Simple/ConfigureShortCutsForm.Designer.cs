namespace Dralavex.Pos.Application.Configuration.Simple
{
    partial class ConfigureShortCutsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureShortCutsForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lb_rightClickToClear = new System.Windows.Forms.Label();
            this.gbInputDevices = new System.Windows.Forms.GroupBox();
            this.panel_inputDevice = new System.Windows.Forms.Panel();
            this.cb_inputDevices = new System.Windows.Forms.ComboBox();
            this.gbAvailablePlugins = new System.Windows.Forms.GroupBox();
            this.panel_availableActions = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.gbInputDevices.SuspendLayout();
            this.gbAvailablePlugins.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.flowLayoutPanel1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 289);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(561, 36);
            this.panel1.TabIndex = 1;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.okButton);
            this.flowLayoutPanel1.Controls.Add(this.cancelButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(310, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 4, 4, 0);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(251, 36);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(168, 7);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(76, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "Ok";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(86, 7);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(76, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lb_rightClickToClear);
            this.panel2.Controls.Add(this.gbInputDevices);
            this.panel2.Controls.Add(this.gbAvailablePlugins);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(561, 289);
            this.panel2.TabIndex = 2;
            // 
            // lb_rightClickToClear
            // 
            this.lb_rightClickToClear.AutoSize = true;
            this.lb_rightClickToClear.Location = new System.Drawing.Point(342, 260);
            this.lb_rightClickToClear.Name = "lb_rightClickToClear";
            this.lb_rightClickToClear.Size = new System.Drawing.Size(193, 13);
            this.lb_rightClickToClear.TabIndex = 3;
            this.lb_rightClickToClear.Text = "Left-click an icon to bind action to input";
            // 
            // gbInputDevices
            // 
            this.gbInputDevices.Controls.Add(this.panel_inputDevice);
            this.gbInputDevices.Controls.Add(this.cb_inputDevices);
            this.gbInputDevices.Location = new System.Drawing.Point(339, 8);
            this.gbInputDevices.Name = "gbInputDevices";
            this.gbInputDevices.Size = new System.Drawing.Size(216, 249);
            this.gbInputDevices.TabIndex = 1;
            this.gbInputDevices.TabStop = false;
            this.gbInputDevices.Text = "Input devices:";
            // 
            // panel_inputDevice
            // 
            this.panel_inputDevice.Location = new System.Drawing.Point(6, 46);
            this.panel_inputDevice.Name = "panel_inputDevice";
            this.panel_inputDevice.Size = new System.Drawing.Size(204, 197);
            this.panel_inputDevice.TabIndex = 1;
            // 
            // cb_inputDevices
            // 
            this.cb_inputDevices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_inputDevices.FormattingEnabled = true;
            this.cb_inputDevices.Location = new System.Drawing.Point(6, 19);
            this.cb_inputDevices.Name = "cb_inputDevices";
            this.cb_inputDevices.Size = new System.Drawing.Size(204, 21);
            this.cb_inputDevices.TabIndex = 0;
            this.cb_inputDevices.SelectedIndexChanged += new System.EventHandler(this.cb_inputDevices_SelectedIndexChanged);
            // 
            // gbAvailablePlugins
            // 
            this.gbAvailablePlugins.Controls.Add(this.panel_availableActions);
            this.gbAvailablePlugins.Location = new System.Drawing.Point(9, 8);
            this.gbAvailablePlugins.Name = "gbAvailablePlugins";
            this.gbAvailablePlugins.Size = new System.Drawing.Size(324, 273);
            this.gbAvailablePlugins.TabIndex = 0;
            this.gbAvailablePlugins.TabStop = false;
            this.gbAvailablePlugins.Text = "Available Plug-ins:";
            // 
            // panel_availableActions
            // 
            this.panel_availableActions.AutoScroll = true;
            this.panel_availableActions.BackColor = System.Drawing.Color.White;
            this.panel_availableActions.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel_availableActions.Location = new System.Drawing.Point(6, 19);
            this.panel_availableActions.Name = "panel_availableActions";
            this.panel_availableActions.Size = new System.Drawing.Size(312, 246);
            this.panel_availableActions.TabIndex = 0;
            // 
            // ConfigureShortCutsForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(561, 325);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(577, 361);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(577, 361);
            this.Name = "ConfigureShortCutsForm";
            this.Text = "Configure short-cuts";
            this.TopMost = true;
            this.panel1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.gbInputDevices.ResumeLayout(false);
            this.gbAvailablePlugins.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.GroupBox gbInputDevices;
        private System.Windows.Forms.Panel panel_inputDevice;
        private System.Windows.Forms.ComboBox cb_inputDevices;
        private System.Windows.Forms.GroupBox gbAvailablePlugins;
        private System.Windows.Forms.Panel panel_availableActions;
        private System.Windows.Forms.Label lb_rightClickToClear;
    }
}
