namespace Dralavex.Pos.Xo4Unit.Layers
{
    partial class StandaloneForm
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
            this.cb_type1 = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.bn_Forward1 = new System.Windows.Forms.Button();
            this.bn_Forward2 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.cb_type2 = new System.Windows.Forms.ComboBox();
            this.bn_Forward3 = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.cb_type3 = new System.Windows.Forms.ComboBox();
            this.bn_Forward4 = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.cb_type4 = new System.Windows.Forms.ComboBox();
            this.bn_Forward5 = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.cb_type5 = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // cb_type1
            // 
            this.cb_type1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_type1.FormattingEnabled = true;
            this.cb_type1.Location = new System.Drawing.Point(12, 22);
            this.cb_type1.Name = "cb_type1";
            this.cb_type1.Size = new System.Drawing.Size(169, 21);
            this.cb_type1.TabIndex = 0;
            this.cb_type1.SelectedIndexChanged += new System.EventHandler(this.cb_type1_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Position 1";
            // 
            // bn_Forward1
            // 
            this.bn_Forward1.Location = new System.Drawing.Point(196, 18);
            this.bn_Forward1.Name = "bn_Forward1";
            this.bn_Forward1.Size = new System.Drawing.Size(71, 26);
            this.bn_Forward1.TabIndex = 2;
            this.bn_Forward1.Text = "Forward";
            this.bn_Forward1.UseVisualStyleBackColor = true;
            this.bn_Forward1.Click += new System.EventHandler(this.bn_Forward1_Click);
            // 
            // bn_Forward2
            // 
            this.bn_Forward2.Location = new System.Drawing.Point(196, 58);
            this.bn_Forward2.Name = "bn_Forward2";
            this.bn_Forward2.Size = new System.Drawing.Size(71, 26);
            this.bn_Forward2.TabIndex = 5;
            this.bn_Forward2.Text = "Forward";
            this.bn_Forward2.UseVisualStyleBackColor = true;
            this.bn_Forward2.Click += new System.EventHandler(this.bn_Forward2_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 46);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Position 2";
            // 
            // cb_type2
            // 
            this.cb_type2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_type2.FormattingEnabled = true;
            this.cb_type2.Location = new System.Drawing.Point(12, 62);
            this.cb_type2.Name = "cb_type2";
            this.cb_type2.Size = new System.Drawing.Size(169, 21);
            this.cb_type2.TabIndex = 3;
            this.cb_type2.SelectedIndexChanged += new System.EventHandler(this.cb_type2_SelectedIndexChanged);
            // 
            // bn_Forward3
            // 
            this.bn_Forward3.Location = new System.Drawing.Point(196, 98);
            this.bn_Forward3.Name = "bn_Forward3";
            this.bn_Forward3.Size = new System.Drawing.Size(71, 26);
            this.bn_Forward3.TabIndex = 8;
            this.bn_Forward3.Text = "Forward";
            this.bn_Forward3.UseVisualStyleBackColor = true;
            this.bn_Forward3.Click += new System.EventHandler(this.bn_Forward3_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 86);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Position 3";
            // 
            // cb_type3
            // 
            this.cb_type3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_type3.FormattingEnabled = true;
            this.cb_type3.Location = new System.Drawing.Point(12, 102);
            this.cb_type3.Name = "cb_type3";
            this.cb_type3.Size = new System.Drawing.Size(169, 21);
            this.cb_type3.TabIndex = 6;
            this.cb_type3.SelectedIndexChanged += new System.EventHandler(this.cb_type3_SelectedIndexChanged);
            // 
            // bn_Forward4
            // 
            this.bn_Forward4.Location = new System.Drawing.Point(196, 138);
            this.bn_Forward4.Name = "bn_Forward4";
            this.bn_Forward4.Size = new System.Drawing.Size(71, 26);
            this.bn_Forward4.TabIndex = 11;
            this.bn_Forward4.Text = "Forward";
            this.bn_Forward4.UseVisualStyleBackColor = true;
            this.bn_Forward4.Click += new System.EventHandler(this.bn_Forward4_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 126);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 13);
            this.label4.TabIndex = 10;
            this.label4.Text = "Position 4";
            // 
            // cb_type4
            // 
            this.cb_type4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_type4.FormattingEnabled = true;
            this.cb_type4.Location = new System.Drawing.Point(12, 142);
            this.cb_type4.Name = "cb_type4";
            this.cb_type4.Size = new System.Drawing.Size(169, 21);
            this.cb_type4.TabIndex = 9;
            this.cb_type4.SelectedIndexChanged += new System.EventHandler(this.cb_type4_SelectedIndexChanged);
            // 
            // bn_Forward5
            // 
            this.bn_Forward5.Location = new System.Drawing.Point(196, 178);
            this.bn_Forward5.Name = "bn_Forward5";
            this.bn_Forward5.Size = new System.Drawing.Size(71, 26);
            this.bn_Forward5.TabIndex = 14;
            this.bn_Forward5.Text = "Forward";
            this.bn_Forward5.UseVisualStyleBackColor = true;
            this.bn_Forward5.Click += new System.EventHandler(this.bn_Forward5_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(9, 166);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 13);
            this.label5.TabIndex = 13;
            this.label5.Text = "Position 5";
            // 
            // cb_type5
            // 
            this.cb_type5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_type5.FormattingEnabled = true;
            this.cb_type5.Location = new System.Drawing.Point(12, 182);
            this.cb_type5.Name = "cb_type5";
            this.cb_type5.Size = new System.Drawing.Size(169, 21);
            this.cb_type5.TabIndex = 12;
            this.cb_type5.SelectedIndexChanged += new System.EventHandler(this.cb_type5_SelectedIndexChanged);
            // 
            // StandaloneForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(276, 217);
            this.ControlBox = false;
            this.Controls.Add(this.bn_Forward5);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cb_type5);
            this.Controls.Add(this.bn_Forward4);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cb_type4);
            this.Controls.Add(this.bn_Forward3);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cb_type3);
            this.Controls.Add(this.bn_Forward2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cb_type2);
            this.Controls.Add(this.bn_Forward1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cb_type1);
            this.MaximumSize = new System.Drawing.Size(292, 255);
            this.MinimumSize = new System.Drawing.Size(292, 255);
            this.Name = "StandaloneForm";
            this.Text = "XO 4 - Workstation";
            this.Load += new System.EventHandler(this.StandaloneForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox cb_type1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button bn_Forward1;
        private System.Windows.Forms.Button bn_Forward2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cb_type2;
        private System.Windows.Forms.Button bn_Forward3;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cb_type3;
        private System.Windows.Forms.Button bn_Forward4;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cb_type4;
        private System.Windows.Forms.Button bn_Forward5;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cb_type5;

    }
}
