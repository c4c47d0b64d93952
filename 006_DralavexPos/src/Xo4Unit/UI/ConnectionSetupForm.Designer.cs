namespace Dralavex.Pos.Xo4Unit.UI
{
    partial class ConnectionSetupForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionSetupForm));
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tab_Connect = new System.Windows.Forms.TabPage();
            this.panel2 = new System.Windows.Forms.Panel();
            this.serialConnectionGroupBox = new System.Windows.Forms.GroupBox();
            this.connectViaSerialPort = new System.Windows.Forms.RadioButton();
            this.refreshPortListButton = new System.Windows.Forms.Button();
            this.lb_SerialPort = new System.Windows.Forms.Label();
            this.comboBox_serialPorts = new System.Windows.Forms.ComboBox();
            this.statusLabel = new System.Windows.Forms.Label();
            this.ethernetGroupBox = new System.Windows.Forms.GroupBox();
            this.connectViaEthernet = new System.Windows.Forms.RadioButton();
            this.lb_IpAddress = new System.Windows.Forms.Label();
            this.lb_EthernetPort = new System.Windows.Forms.Label();
            this.ethernetPort = new System.Windows.Forms.TextBox();
            this.ipAddress = new System.Windows.Forms.TextBox();
            this.lb_Status = new System.Windows.Forms.Label();
            this.disconnectButton = new System.Windows.Forms.Button();
            this.connectButton = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.continueButton = new System.Windows.Forms.Button();
            this.checkBox_dontShowAgain = new System.Windows.Forms.CheckBox();
            this.tab_AdditionalSetup = new System.Windows.Forms.TabPage();
            this.lb_MaxInvalidSeqNoPacketsAllowed = new System.Windows.Forms.Label();
            this.maxInvalidSeqNoPacketsAllowed = new System.Windows.Forms.TextBox();
            this.lb_PacketReceiveTimeout = new System.Windows.Forms.Label();
            this.timeoutTextBox = new System.Windows.Forms.TextBox();
            this.lb_KeepAliveSkip = new System.Windows.Forms.Label();
            this.keepAliveSkipCount = new System.Windows.Forms.TextBox();
            this.lb_AdditionalSetupWarning = new System.Windows.Forms.Label();
            this.lb_MinimumTimeBetweenPackets = new System.Windows.Forms.Label();
            this.minMsBetweenPackets = new System.Windows.Forms.TextBox();
            this.tabControl.SuspendLayout();
            this.tab_Connect.SuspendLayout();
            this.panel2.SuspendLayout();
            this.serialConnectionGroupBox.SuspendLayout();
            this.ethernetGroupBox.SuspendLayout();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.tab_AdditionalSetup.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tab_Connect);
            this.tabControl.Controls.Add(this.tab_AdditionalSetup);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(309, 290);
            this.tabControl.TabIndex = 0;
            // 
            // tab_Connect
            // 
            this.tab_Connect.Controls.Add(this.panel2);
            this.tab_Connect.Controls.Add(this.panel1);
            this.tab_Connect.Location = new System.Drawing.Point(4, 22);
            this.tab_Connect.Name = "tab_Connect";
            this.tab_Connect.Padding = new System.Windows.Forms.Padding(3);
            this.tab_Connect.Size = new System.Drawing.Size(301, 264);
            this.tab_Connect.TabIndex = 0;
            this.tab_Connect.Text = "Connect";
            this.tab_Connect.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.serialConnectionGroupBox);
            this.panel2.Controls.Add(this.statusLabel);
            this.panel2.Controls.Add(this.ethernetGroupBox);
            this.panel2.Controls.Add(this.lb_Status);
            this.panel2.Controls.Add(this.disconnectButton);
            this.panel2.Controls.Add(this.connectButton);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(3, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(295, 222);
            this.panel2.TabIndex = 8;
            // 
            // serialConnectionGroupBox
            // 
            this.serialConnectionGroupBox.Controls.Add(this.connectViaSerialPort);
            this.serialConnectionGroupBox.Controls.Add(this.refreshPortListButton);
            this.serialConnectionGroupBox.Controls.Add(this.lb_SerialPort);
            this.serialConnectionGroupBox.Controls.Add(this.comboBox_serialPorts);
            this.serialConnectionGroupBox.Location = new System.Drawing.Point(5, 33);
            this.serialConnectionGroupBox.Name = "serialConnectionGroupBox";
            this.serialConnectionGroupBox.Size = new System.Drawing.Size(283, 73);
            this.serialConnectionGroupBox.TabIndex = 12;
            this.serialConnectionGroupBox.TabStop = false;
            // 
            // connectViaSerialPort
            // 
            this.connectViaSerialPort.AutoSize = true;
            this.connectViaSerialPort.BackColor = System.Drawing.Color.White;
            this.connectViaSerialPort.Location = new System.Drawing.Point(10, -2);
            this.connectViaSerialPort.Name = "connectViaSerialPort";
            this.connectViaSerialPort.Size = new System.Drawing.Size(107, 17);
            this.connectViaSerialPort.TabIndex = 9;
            this.connectViaSerialPort.TabStop = true;
            this.connectViaSerialPort.Text = "Serial connection";
            this.connectViaSerialPort.UseVisualStyleBackColor = false;
            this.connectViaSerialPort.CheckedChanged += new System.EventHandler(this.connectViaSerialPort_CheckedChanged);
            // 
            // refreshPortListButton
            // 
            this.refreshPortListButton.Location = new System.Drawing.Point(137, 33);
            this.refreshPortListButton.Name = "refreshPortListButton";
            this.refreshPortListButton.Size = new System.Drawing.Size(75, 23);
            this.refreshPortListButton.TabIndex = 13;
            this.refreshPortListButton.Text = "Refresh";
            this.refreshPortListButton.UseVisualStyleBackColor = true;
            this.refreshPortListButton.Click += new System.EventHandler(this.refreshPortListButton_Click);
            // 
            // lb_SerialPort
            // 
            this.lb_SerialPort.AutoSize = true;
            this.lb_SerialPort.Location = new System.Drawing.Point(7, 18);
            this.lb_SerialPort.Name = "lb_SerialPort";
            this.lb_SerialPort.Size = new System.Drawing.Size(57, 13);
            this.lb_SerialPort.TabIndex = 14;
            this.lb_SerialPort.Text = "Serial port:";
            // 
            // comboBox_serialPorts
            // 
            this.comboBox_serialPorts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_serialPorts.FormattingEnabled = true;
            this.comboBox_serialPorts.Location = new System.Drawing.Point(10, 34);
            this.comboBox_serialPorts.Name = "comboBox_serialPorts";
            this.comboBox_serialPorts.Size = new System.Drawing.Size(121, 21);
            this.comboBox_serialPorts.TabIndex = 0;
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.ForeColor = System.Drawing.Color.Red;
            this.statusLabel.Location = new System.Drawing.Point(51, 8);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(53, 13);
            this.statusLabel.TabIndex = 5;
            this.statusLabel.Text = "Unknown";
            // 
            // ethernetGroupBox
            // 
            this.ethernetGroupBox.Controls.Add(this.connectViaEthernet);
            this.ethernetGroupBox.Controls.Add(this.lb_IpAddress);
            this.ethernetGroupBox.Controls.Add(this.lb_EthernetPort);
            this.ethernetGroupBox.Controls.Add(this.ethernetPort);
            this.ethernetGroupBox.Controls.Add(this.ipAddress);
            this.ethernetGroupBox.Location = new System.Drawing.Point(5, 112);
            this.ethernetGroupBox.Name = "ethernetGroupBox";
            this.ethernetGroupBox.Size = new System.Drawing.Size(283, 73);
            this.ethernetGroupBox.TabIndex = 11;
            this.ethernetGroupBox.TabStop = false;
            // 
            // connectViaEthernet
            // 
            this.connectViaEthernet.AutoSize = true;
            this.connectViaEthernet.BackColor = System.Drawing.Color.White;
            this.connectViaEthernet.Location = new System.Drawing.Point(10, 0);
            this.connectViaEthernet.Name = "connectViaEthernet";
            this.connectViaEthernet.Size = new System.Drawing.Size(65, 17);
            this.connectViaEthernet.TabIndex = 8;
            this.connectViaEthernet.TabStop = true;
            this.connectViaEthernet.Text = "Ethernet";
            this.connectViaEthernet.UseVisualStyleBackColor = false;
            this.connectViaEthernet.CheckedChanged += new System.EventHandler(this.connectViaEthernet_CheckedChanged);
            // 
            // lb_IpAddress
            // 
            this.lb_IpAddress.AutoSize = true;
            this.lb_IpAddress.Location = new System.Drawing.Point(7, 20);
            this.lb_IpAddress.Name = "lb_IpAddress";
            this.lb_IpAddress.Size = new System.Drawing.Size(20, 13);
            this.lb_IpAddress.TabIndex = 13;
            this.lb_IpAddress.Text = "IP:";
            // 
            // lb_EthernetPort
            // 
            this.lb_EthernetPort.AutoSize = true;
            this.lb_EthernetPort.Location = new System.Drawing.Point(134, 20);
            this.lb_EthernetPort.Name = "lb_EthernetPort";
            this.lb_EthernetPort.Size = new System.Drawing.Size(29, 13);
            this.lb_EthernetPort.TabIndex = 12;
            this.lb_EthernetPort.Text = "Port:";
            // 
            // ethernetPort
            // 
            this.ethernetPort.Location = new System.Drawing.Point(137, 36);
            this.ethernetPort.Name = "ethernetPort";
            this.ethernetPort.Size = new System.Drawing.Size(75, 20);
            this.ethernetPort.TabIndex = 11;
            // 
            // ipAddress
            // 
            this.ipAddress.Location = new System.Drawing.Point(10, 36);
            this.ipAddress.Name = "ipAddress";
            this.ipAddress.Size = new System.Drawing.Size(121, 20);
            this.ipAddress.TabIndex = 10;
            // 
            // lb_Status
            // 
            this.lb_Status.AutoSize = true;
            this.lb_Status.Location = new System.Drawing.Point(5, 8);
            this.lb_Status.Name = "lb_Status";
            this.lb_Status.Size = new System.Drawing.Size(40, 13);
            this.lb_Status.TabIndex = 4;
            this.lb_Status.Text = "Status:";
            // 
            // disconnectButton
            // 
            this.disconnectButton.Location = new System.Drawing.Point(156, 191);
            this.disconnectButton.Name = "disconnectButton";
            this.disconnectButton.Size = new System.Drawing.Size(133, 22);
            this.disconnectButton.TabIndex = 2;
            this.disconnectButton.Text = "Disconnect";
            this.disconnectButton.UseVisualStyleBackColor = true;
            this.disconnectButton.Click += new System.EventHandler(this.disconnectButton_Click);
            // 
            // connectButton
            // 
            this.connectButton.Location = new System.Drawing.Point(7, 191);
            this.connectButton.Name = "connectButton";
            this.connectButton.Size = new System.Drawing.Size(131, 23);
            this.connectButton.TabIndex = 1;
            this.connectButton.Text = "Connect";
            this.connectButton.UseVisualStyleBackColor = true;
            this.connectButton.Click += new System.EventHandler(this.connectButton_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.flowLayoutPanel1);
            this.panel1.Controls.Add(this.checkBox_dontShowAgain);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(3, 225);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(295, 36);
            this.panel1.TabIndex = 7;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.continueButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(200, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 4, 4, 0);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(95, 36);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // continueButton
            // 
            this.continueButton.Location = new System.Drawing.Point(12, 7);
            this.continueButton.Name = "continueButton";
            this.continueButton.Size = new System.Drawing.Size(76, 23);
            this.continueButton.TabIndex = 1;
            this.continueButton.Text = "Continue";
            this.continueButton.UseVisualStyleBackColor = true;
            this.continueButton.Click += new System.EventHandler(this.continueButton_Click);
            // 
            // checkBox_dontShowAgain
            // 
            this.checkBox_dontShowAgain.AutoSize = true;
            this.checkBox_dontShowAgain.Location = new System.Drawing.Point(7, 11);
            this.checkBox_dontShowAgain.Name = "checkBox_dontShowAgain";
            this.checkBox_dontShowAgain.Size = new System.Drawing.Size(173, 17);
            this.checkBox_dontShowAgain.TabIndex = 7;
            this.checkBox_dontShowAgain.Text = "Do not show this window again";
            this.checkBox_dontShowAgain.UseVisualStyleBackColor = true;
            // 
            // tab_AdditionalSetup
            // 
            this.tab_AdditionalSetup.Controls.Add(this.lb_MaxInvalidSeqNoPacketsAllowed);
            this.tab_AdditionalSetup.Controls.Add(this.maxInvalidSeqNoPacketsAllowed);
            this.tab_AdditionalSetup.Controls.Add(this.lb_PacketReceiveTimeout);
            this.tab_AdditionalSetup.Controls.Add(this.timeoutTextBox);
            this.tab_AdditionalSetup.Controls.Add(this.lb_KeepAliveSkip);
            this.tab_AdditionalSetup.Controls.Add(this.keepAliveSkipCount);
            this.tab_AdditionalSetup.Controls.Add(this.lb_AdditionalSetupWarning);
            this.tab_AdditionalSetup.Controls.Add(this.lb_MinimumTimeBetweenPackets);
            this.tab_AdditionalSetup.Controls.Add(this.minMsBetweenPackets);
            this.tab_AdditionalSetup.Location = new System.Drawing.Point(4, 22);
            this.tab_AdditionalSetup.Name = "tab_AdditionalSetup";
            this.tab_AdditionalSetup.Padding = new System.Windows.Forms.Padding(3);
            this.tab_AdditionalSetup.Size = new System.Drawing.Size(308, 238);
            this.tab_AdditionalSetup.TabIndex = 1;
            this.tab_AdditionalSetup.Text = "Additional Setup";
            this.tab_AdditionalSetup.UseVisualStyleBackColor = true;
            // 
            // lb_MaxInvalidSeqNoPacketsAllowed
            // 
            this.lb_MaxInvalidSeqNoPacketsAllowed.AutoSize = true;
            this.lb_MaxInvalidSeqNoPacketsAllowed.Location = new System.Drawing.Point(6, 129);
            this.lb_MaxInvalidSeqNoPacketsAllowed.Name = "lb_MaxInvalidSeqNoPacketsAllowed";
            this.lb_MaxInvalidSeqNoPacketsAllowed.Size = new System.Drawing.Size(231, 13);
            this.lb_MaxInvalidSeqNoPacketsAllowed.TabIndex = 8;
            this.lb_MaxInvalidSeqNoPacketsAllowed.Text = "Max invalid sequence number packets allowed:";
            // 
            // maxInvalidSeqNoPacketsAllowed
            // 
            this.maxInvalidSeqNoPacketsAllowed.Location = new System.Drawing.Point(9, 145);
            this.maxInvalidSeqNoPacketsAllowed.Name = "maxInvalidSeqNoPacketsAllowed";
            this.maxInvalidSeqNoPacketsAllowed.Size = new System.Drawing.Size(98, 20);
            this.maxInvalidSeqNoPacketsAllowed.TabIndex = 7;
            // 
            // lb_PacketReceiveTimeout
            // 
            this.lb_PacketReceiveTimeout.AutoSize = true;
            this.lb_PacketReceiveTimeout.Location = new System.Drawing.Point(6, 9);
            this.lb_PacketReceiveTimeout.Name = "lb_PacketReceiveTimeout";
            this.lb_PacketReceiveTimeout.Size = new System.Drawing.Size(189, 13);
            this.lb_PacketReceiveTimeout.TabIndex = 6;
            this.lb_PacketReceiveTimeout.Text = "Packet receive timeout in milliseconds:";
            // 
            // timeoutTextBox
            // 
            this.timeoutTextBox.Location = new System.Drawing.Point(9, 25);
            this.timeoutTextBox.Name = "timeoutTextBox";
            this.timeoutTextBox.Size = new System.Drawing.Size(98, 20);
            this.timeoutTextBox.TabIndex = 5;
            // 
            // lb_KeepAliveSkip
            // 
            this.lb_KeepAliveSkip.AutoSize = true;
            this.lb_KeepAliveSkip.Location = new System.Drawing.Point(6, 87);
            this.lb_KeepAliveSkip.Name = "lb_KeepAliveSkip";
            this.lb_KeepAliveSkip.Size = new System.Drawing.Size(85, 13);
            this.lb_KeepAliveSkip.TabIndex = 4;
            this.lb_KeepAliveSkip.Text = "Keep-alive skip: ";
            // 
            // keepAliveSkipCount
            // 
            this.keepAliveSkipCount.Location = new System.Drawing.Point(9, 103);
            this.keepAliveSkipCount.Name = "keepAliveSkipCount";
            this.keepAliveSkipCount.Size = new System.Drawing.Size(98, 20);
            this.keepAliveSkipCount.TabIndex = 3;
            // 
            // lb_AdditionalSetupWarning
            // 
            this.lb_AdditionalSetupWarning.Location = new System.Drawing.Point(6, 178);
            this.lb_AdditionalSetupWarning.Name = "lb_AdditionalSetupWarning";
            this.lb_AdditionalSetupWarning.Size = new System.Drawing.Size(290, 55);
            this.lb_AdditionalSetupWarning.TabIndex = 2;
            this.lb_AdditionalSetupWarning.Text = "Warning: setting these values too high or too low will cause connection problems. " +
    "";
            // 
            // lb_MinimumTimeBetweenPackets
            // 
            this.lb_MinimumTimeBetweenPackets.AutoSize = true;
            this.lb_MinimumTimeBetweenPackets.Location = new System.Drawing.Point(6, 48);
            this.lb_MinimumTimeBetweenPackets.Name = "lb_MinimumTimeBetweenPackets";
            this.lb_MinimumTimeBetweenPackets.Size = new System.Drawing.Size(228, 13);
            this.lb_MinimumTimeBetweenPackets.TabIndex = 1;
            this.lb_MinimumTimeBetweenPackets.Text = "Minimum time between packets in milliseconds:";
            // 
            // minMsBetweenPackets
            // 
            this.minMsBetweenPackets.Location = new System.Drawing.Point(9, 64);
            this.minMsBetweenPackets.Name = "minMsBetweenPackets";
            this.minMsBetweenPackets.Size = new System.Drawing.Size(98, 20);
            this.minMsBetweenPackets.TabIndex = 0;
            // 
            // ConnectionSetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(309, 290);
            this.Controls.Add(this.tabControl);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectionSetupForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Connect to Unit";
            this.TopMost = true;
            this.tabControl.ResumeLayout(false);
            this.tab_Connect.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.serialConnectionGroupBox.ResumeLayout(false);
            this.serialConnectionGroupBox.PerformLayout();
            this.ethernetGroupBox.ResumeLayout(false);
            this.ethernetGroupBox.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.tab_AdditionalSetup.ResumeLayout(false);
            this.tab_AdditionalSetup.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tab_Connect;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.CheckBox checkBox_dontShowAgain;
        private System.Windows.Forms.Button disconnectButton;
        private System.Windows.Forms.Button connectButton;
        private System.Windows.Forms.ComboBox comboBox_serialPorts;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button continueButton;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.Label lb_Status;
        private System.Windows.Forms.TabPage tab_AdditionalSetup;
        private System.Windows.Forms.Label lb_MinimumTimeBetweenPackets;
        private System.Windows.Forms.TextBox minMsBetweenPackets;
        private System.Windows.Forms.Label lb_AdditionalSetupWarning;
        private System.Windows.Forms.Label lb_KeepAliveSkip;
        private System.Windows.Forms.TextBox keepAliveSkipCount;
        private System.Windows.Forms.RadioButton connectViaSerialPort;
        private System.Windows.Forms.RadioButton connectViaEthernet;
        private System.Windows.Forms.TextBox ipAddress;
        private System.Windows.Forms.GroupBox serialConnectionGroupBox;
        private System.Windows.Forms.Button refreshPortListButton;
        private System.Windows.Forms.Label lb_SerialPort;
        private System.Windows.Forms.GroupBox ethernetGroupBox;
        private System.Windows.Forms.Label lb_IpAddress;
        private System.Windows.Forms.Label lb_EthernetPort;
        private System.Windows.Forms.TextBox ethernetPort;
        private System.Windows.Forms.Label lb_PacketReceiveTimeout;
        private System.Windows.Forms.TextBox timeoutTextBox;
        private System.Windows.Forms.Label lb_MaxInvalidSeqNoPacketsAllowed;
        private System.Windows.Forms.TextBox maxInvalidSeqNoPacketsAllowed;
    }
}
