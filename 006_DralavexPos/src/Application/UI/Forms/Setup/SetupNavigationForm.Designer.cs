namespace Dralavex.Pos.Application.UI.Forms.Setup 
{
    partial class SetupNavigationForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupNavigationForm));
            this.lb_warningLabel = new System.Windows.Forms.Label();
            this.bn_applyNavigationScheme = new System.Windows.Forms.Button();
            this.lb_choiceLabel = new System.Windows.Forms.Label();
            this.cb_defaultNavigation = new System.Windows.Forms.ComboBox();
            this.lb_introText = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.cb_activateDeactivateDefaultLocation = new System.Windows.Forms.ComboBox();
            this.lb_activateDeactivateLabel = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lb_warningLabel
            // 
            this.lb_warningLabel.Location = new System.Drawing.Point(12, 118);
            this.lb_warningLabel.Name = "lb_warningLabel";
            this.lb_warningLabel.Size = new System.Drawing.Size(529, 73);
            this.lb_warningLabel.TabIndex = 9;
            this.lb_warningLabel.Text = resources.GetString("lb_warningLabel.Text");
            // 
            // bn_applyNavigationScheme
            // 
            this.bn_applyNavigationScheme.Location = new System.Drawing.Point(12, 194);
            this.bn_applyNavigationScheme.Name = "bn_applyNavigationScheme";
            this.bn_applyNavigationScheme.Size = new System.Drawing.Size(529, 27);
            this.bn_applyNavigationScheme.TabIndex = 8;
            this.bn_applyNavigationScheme.Text = "Automatically reconfigure all programs and plug-ins ";
            this.bn_applyNavigationScheme.UseVisualStyleBackColor = true;
            this.bn_applyNavigationScheme.Click += new System.EventHandler(this.bn_applyNavigationScheme_Click);
            // 
            // lb_choiceLabel
            // 
            this.lb_choiceLabel.AutoSize = true;
            this.lb_choiceLabel.Location = new System.Drawing.Point(12, 60);
            this.lb_choiceLabel.Name = "lb_choiceLabel";
            this.lb_choiceLabel.Size = new System.Drawing.Size(136, 13);
            this.lb_choiceLabel.TabIndex = 7;
            this.lb_choiceLabel.Text = "Default navigation scheme:";
            // 
            // cb_defaultNavigation
            // 
            this.cb_defaultNavigation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_defaultNavigation.FormattingEnabled = true;
            this.cb_defaultNavigation.Location = new System.Drawing.Point(12, 76);
            this.cb_defaultNavigation.Name = "cb_defaultNavigation";
            this.cb_defaultNavigation.Size = new System.Drawing.Size(173, 21);
            this.cb_defaultNavigation.TabIndex = 6;
            this.cb_defaultNavigation.SelectedIndexChanged += new System.EventHandler(this.cb_defaultNavigation_SelectedIndexChanged);
            // 
            // lb_introText
            // 
            this.lb_introText.Location = new System.Drawing.Point(12, 9);
            this.lb_introText.Name = "lb_introText";
            this.lb_introText.Size = new System.Drawing.Size(529, 51);
            this.lb_introText.TabIndex = 5;
            this.lb_introText.Text = "XO Smart Link offers two navigation schemes. The \'Simplified\' scheme is easier to" +
                " use than the \'Classic\' navigation scheme. The \'Classic\' navigation scheme, how" +
                "ever, offers more possibilities.  ";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cancelButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 251);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(562, 47);
            this.panel1.TabIndex = 10;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(465, 12);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(76, 23);
            this.cancelButton.TabIndex = 11;
            this.cancelButton.Text = "Close";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // cb_activateDeactivateDefaultLocation
            // 
            this.cb_activateDeactivateDefaultLocation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_activateDeactivateDefaultLocation.FormattingEnabled = true;
            this.cb_activateDeactivateDefaultLocation.Location = new System.Drawing.Point(242, 76);
            this.cb_activateDeactivateDefaultLocation.Name = "cb_activateDeactivateDefaultLocation";
            this.cb_activateDeactivateDefaultLocation.Size = new System.Drawing.Size(173, 21);
            this.cb_activateDeactivateDefaultLocation.TabIndex = 11;
            this.cb_activateDeactivateDefaultLocation.SelectedIndexChanged += new System.EventHandler(this.cb_activateDeactivateDefaultLocation_SelectedIndexChanged);
            // 
            // lb_activateDeactivateLabel
            // 
            this.lb_activateDeactivateLabel.AutoSize = true;
            this.lb_activateDeactivateLabel.Location = new System.Drawing.Point(239, 60);
            this.lb_activateDeactivateLabel.Name = "lb_activateDeactivateLabel";
            this.lb_activateDeactivateLabel.Size = new System.Drawing.Size(101, 13);
            this.lb_activateDeactivateLabel.TabIndex = 12;
            this.lb_activateDeactivateLabel.Text = "Activate/deactivate";
            // 
            // SetupNavigationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(562, 298);
            this.ControlBox = false;
            this.Controls.Add(this.lb_activateDeactivateLabel);
            this.Controls.Add(this.cb_activateDeactivateDefaultLocation);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lb_warningLabel);
            this.Controls.Add(this.bn_applyNavigationScheme);
            this.Controls.Add(this.lb_choiceLabel);
            this.Controls.Add(this.cb_defaultNavigation);
            this.Controls.Add(this.lb_introText);
            this.Name = "SetupNavigationForm";
            this.Text = "Setup navigation";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
            
        }

        #endregion

        private System.Windows.Forms.Label lb_warningLabel;
        private System.Windows.Forms.Button bn_applyNavigationScheme;
        private System.Windows.Forms.Label lb_choiceLabel;
        private System.Windows.Forms.ComboBox cb_defaultNavigation;
        private System.Windows.Forms.Label lb_introText;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.ComboBox cb_activateDeactivateDefaultLocation;
        private System.Windows.Forms.Label lb_activateDeactivateLabel;
    }
}
