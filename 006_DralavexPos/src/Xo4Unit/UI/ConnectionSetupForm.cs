/*
 * Dialog that lets the user choose a serial or Ethernet link, edit timing limits and open or close
 * a connection through a caller-supplied CommLayer. The caller must set ConnectionSettings and
 * CommLayer before the form loads: OnLoad copies the settings into the controls and fills the port
 * list, and connectButton_Click validates every text box, writes the values back into that same
 * settings object and then calls CommLayer.Connect, which may fill initialPacket. The private
 * connected flag drives which of Connect, Disconnect and Continue are enabled. Continue hides the
 * form with DialogResult.OK, so the caller can then read Connected, InitialPacket and
 * DoNotShowThisWindowAgain.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.IO.Ports;
using System.Net;

namespace Dralavex.Pos.Xo4Unit.UI
{
    using Dralavex.Pos.Xo4Unit.Layers;

    public partial class ConnectionSetupForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Reads and writes the checkbox directly, so it always reflects the box's current state,
        /// and a caller can preset it before showing the form.
        /// </summary>
        public bool DoNotShowThisWindowAgain 
        {
            get { return checkBox_dontShowAgain.Checked; }
            set { checkBox_dontShowAgain.Checked = value; }
        }

        /// <summary>
        /// Becomes true only after a successful Connect and false after a failed Connect or a
        /// confirmed disconnect; OnLoad reads it, so showing the form again after a connection
        /// keeps Disconnect and Continue enabled.
        /// </summary>
        private bool connected = false;
        public bool Connected 
        {
            get { return connected; }
        }

        /// <summary>
        /// Returns the combo's selected item, either "AUTO" or a port name, and null when nothing
        /// is selected, which happens when no serial ports were found.
        /// </summary>
        public string ConnectionString 
        {
            get { return (string)comboBox_serialPorts.SelectedItem; }
        }

        /// <summary>
        /// Dereferenced by OnLoad, RefreshSerialPortList and connectButton_Click, so it must be set
        /// before the form loads; connectButton_Click changes this object in place, so the caller
        /// sees the validated values through its own reference.
        /// </summary>
        private ConnectionSettings connectionSettings;
        public ConnectionSettings ConnectionSettings 
        {
            get { return connectionSettings; }
            set { connectionSettings = value; }
        }

        /// <summary>
        /// Passed by ref to CommLayer.Connect, so it keeps its previous value until a Connect call
        /// assigns it.
        /// </summary>
        private Xo4UnitPacket initialPacket;

        public Xo4UnitPacket InitialPacket
        {
            get { return initialPacket; }
        }

        /// <summary>
        /// Must be set before Connect or Disconnect is clicked, since both handlers call it without
        /// a null check.
        /// </summary>
        private CommLayer commLayer;
        public CommLayer CommLayer
        {
            get { return commLayer; }
            set { commLayer = value; }
        }

        /// <summary>
        /// Replaces the designer texts with localized strings; the IP, port, timeout,
        /// packet-spacing and invalid-sequence labels keep their designer texts.
        /// </summary>
        public ConnectionSetupForm()
        {
            InitializeComponent();

            Text                              = Dralavex.Pos.Application.Localization.Strings.STR_CONNECT;
            tab_Connect.Text                  = Dralavex.Pos.Application.Localization.Strings.STR_CONNECT;
            connectViaSerialPort.Text         = Dralavex.Pos.Application.Localization.Strings.STR_SERIAL_PORT;
            lb_SerialPort.Text                = Dralavex.Pos.Application.Localization.Strings.STR_SERIAL_PORT;
            connectButton.Text                = Dralavex.Pos.Application.Localization.Strings.STR_CONNECT;
            disconnectButton.Text             = Dralavex.Pos.Application.Localization.Strings.STR_DISCONNECT;
            lb_Status.Text                    = Dralavex.Pos.Application.Localization.Strings.STR_STATUS;
            statusLabel.Text                  = Dralavex.Pos.Application.Localization.Strings.STR_CONNECTION_UNKNOWN;
            continueButton.Text               = Dralavex.Pos.Application.Localization.Strings.STR_CONTINUE;
            checkBox_dontShowAgain.Text       = Dralavex.Pos.Application.Localization.Strings.STR_DO_NOT_SHOW_THIS_WINDOW_AGAIN;
            tab_AdditionalSetup.Text          = Dralavex.Pos.Application.Localization.Strings.STR_ADDITIONAL_SETUP;
            lb_AdditionalSetupWarning.Text    = Dralavex.Pos.Application.Localization.Strings.STR_ADDITIONAL_SETUP_WARNING;
            lb_KeepAliveSkip.Text             = Dralavex.Pos.Application.Localization.Strings.STR_KEEP_ALIVE_SKIP;
        }
     
        

        /// <summary>
        /// Rebuilds the list as "AUTO" followed by each name from SerialPort.GetPortNames and
        /// selects the entry equal to the stored ConnectionString, for example ports {COM1, COM3}
        /// with stored "COM3" give items AUTO, COM1, COM3 and index 2.
        /// </summary>
        private void RefreshSerialPortList()
        {
            comboBox_serialPorts.Items.Clear();

           string[] names = SerialPort.GetPortNames();
           // With no ports the list stays empty and nothing is selected, so ConnectionString
           // returns null and connectButton_Click stores null into the settings.
           if (names.Length == 0)
           {
               // no ports found, leave
               return;
           }

           int selectedIndex = -1;
           
           // "AUTO" is added only when at least one real port exists, which keeps index 0 reserved
           // for it in the index arithmetic below.
           comboBox_serialPorts.Items.Add("AUTO");
           if (connectionSettings.ConnectionString == "AUTO")
           {
                selectedIndex = 0;
           }

           for (int j = 0; j < names.Length; j++)
           {
               comboBox_serialPorts.Items.Add(names[j]);

               if (names[j] == connectionSettings.ConnectionString)
               {
                   // index 0 holds "AUTO"
                   selectedIndex = j + 1;
               }
           }

           // make sure a port is selected
           if (selectedIndex == -1)
           {
               if (names.Length == 0)
               {
                   Trace.Assert(false);
               }
               else
               {
                   // The stored name matches none of the current ports, for example a stored
                   // "AUTO" before the loop or an unplugged adapter, so "AUTO" at index 0 is
                   // selected.
                   selectedIndex = 0;
               }
           }

           comboBox_serialPorts.SelectedIndex = selectedIndex;
        }
        /// <summary>
        /// Sets button states from connected, checks the radio button for the stored
        /// ConnectionType, copies every setting into its text box and fills the port list before
        /// base.OnLoad raises the Load event; any ConnectionType other than SerialPort or Ethernet
        /// throws NotSupportedException.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (connected)
            {
                connectButton.Enabled = false;
                disconnectButton.Enabled = true;
                continueButton.Enabled = true;
            }
            else
            {
                connectButton.Enabled = true;
                disconnectButton.Enabled = false;
                continueButton.Enabled = false;
            }

            switch (connectionSettings.ConnectionType)
            {
                case ConnectionType.SerialPort:
                    // Setting Checked raises the CheckedChanged handlers, which enable or disable
                    // the Refresh button, port box and IP box, so the extra Enabled lines only add
                    // to what the handlers do; no event fires if the radio already has that value.
                    connectViaEthernet.Checked = false;
                    connectViaSerialPort.Checked = true;
                    ipAddress.Enabled = false;
                    break;
                case ConnectionType.Ethernet:
                    connectViaEthernet.Checked = true;
                    connectViaSerialPort.Checked = false;
                    comboBox_serialPorts.Enabled = false;
                    break;
                default:
                    throw new NotSupportedException();
                    
            }
            // EthernetAddress must be non-null here, because ToString is called on it
            // unconditionally.
            ipAddress.Text = connectionSettings.EthernetAddress.ToString();
            ethernetPort.Text = connectionSettings.EthernetPort.ToString();

            RefreshSerialPortList();

            // The timeout box edits MsBeforeCommLoss, the value connectButton_Click limits to 3000
            // through 60000.
            timeoutTextBox.Text = connectionSettings.MsBeforeCommLoss.ToString();
            minMsBetweenPackets.Text = connectionSettings.MsBetweenPackets.ToString();
            keepAliveSkipCount.Text = connectionSettings.KeepAliveSkipCount.ToString();
            maxInvalidSeqNoPacketsAllowed.Text = connectionSettings.MaxInvalidSeqNoPacketsAllowed.ToString();

            base.OnLoad(e);
        }

        private void continueButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Hide(); // Hide instead of close
        }

        /// <summary>
        /// Validates the fields in a fixed order and stops at the first failure with a message,
        /// leaving the settings untouched; for integer fields the text box is also reset to the
        /// stored value. Ranges are inclusive: keep-alive skip 0–200, packet spacing 20–2000 ms,
        /// communication-loss timeout 3000–60000 ms, invalid sequence packets 3–100, port
        /// IPEndPoint.MinPort–MaxPort.
        /// </summary>
        private void connectButton_Click(object sender, EventArgs e)
        {
            int keepAliveSkip = 0;
            if (!Int32.TryParse(keepAliveSkipCount.Text, out keepAliveSkip))
            {
                string s = "Invalid 'keep alive skip count'. The value '{0}' is not valid (must be an integer).";
                s = String.Format(s, keepAliveSkipCount.Text);                
                keepAliveSkipCount.Text = connectionSettings.KeepAliveSkipCount.ToString();
                MessageBox.Show(s); 
                return;
            }
            // For example "250" parses, but it is above 200, so the box reverts to the stored
            // count and the method returns.
            if (keepAliveSkip < 0 || keepAliveSkip > 200)
            {
                string s = "Invalid 'keep alive skip count'. The value must be in the interval 0 to 200";
                s = String.Format(s);
                keepAliveSkipCount.Text = connectionSettings.KeepAliveSkipCount.ToString();
                MessageBox.Show(s);
                return;
            }

            int minMsBetween = 0;
            if (!Int32.TryParse(minMsBetweenPackets.Text, out minMsBetween))
            {
                string s = "Milliseconds between packets. The value '{0}' is not valid (must be an integer).";
                s = String.Format(s, minMsBetweenPackets.Text);                
                minMsBetweenPackets.Text = connectionSettings.MsBetweenPackets.ToString();
                MessageBox.Show(s); 
                return;
            }
            if (minMsBetween < 20 || minMsBetween > 2000)
            {
                string s = "Milliseconds between packets. The value must be in the interval 20 to 2000";
                s = String.Format(s);
                minMsBetweenPackets.Text = connectionSettings.MsBetweenPackets.ToString();
                MessageBox.Show(s);
                return;
            }

            int msBeforeLoss = 0;
            if (!Int32.TryParse(timeoutTextBox.Text, out msBeforeLoss))
            {
                string s = "Milliseconds before communication loss. The value '{0}' is not valid (must be an integer).";
                s = String.Format(s, timeoutTextBox.Text);                
                timeoutTextBox.Text = connectionSettings.MsBeforeCommLoss.ToString();
                MessageBox.Show(s); 
                return;
            }
            if (msBeforeLoss < 3000 || msBeforeLoss > 60000)
            {
                string s = "Milliseconds before communication loss. The value must be in the interval 3000 to 60000";
                s = String.Format(s);
                timeoutTextBox.Text = connectionSettings.MsBeforeCommLoss.ToString();
                MessageBox.Show(s);
                return;
            }

            int maxInvalidSeqNoPacketsReceived = 0;
            if (!Int32.TryParse(maxInvalidSeqNoPacketsAllowed.Text, out maxInvalidSeqNoPacketsReceived))
            {
                string s = "Max invalid sequence number packets allowed. The value '{0}' is not valid (must be an integer).";
                s = String.Format(s, maxInvalidSeqNoPacketsAllowed.Text);
                maxInvalidSeqNoPacketsAllowed.Text = connectionSettings.MaxInvalidSeqNoPacketsAllowed.ToString();
                MessageBox.Show(s);
                return;
            }
            if (maxInvalidSeqNoPacketsReceived < 3 || maxInvalidSeqNoPacketsReceived > 100)
            {
                string s = "Max invalid sequence number packets allowed. The value must be in the interval 3 to 100";
                s = String.Format(s);
                maxInvalidSeqNoPacketsAllowed.Text = connectionSettings.MaxInvalidSeqNoPacketsAllowed.ToString();
                MessageBox.Show(s);
                return;
            }

            // The IP and port are checked even when the serial connection is selected, so an
            // unparsable IP also stops a serial connect; unlike the integer fields, a bad IP is
            // left in the box.
            IPAddress ip = null;
            try
            {
                ip = IPAddress.Parse(ipAddress.Text);
            }
            catch (System.Exception)
            {
                MessageBox.Show( string.Format("'{0} is not a valid IP address", ipAddress.Text) );
                return;
            }

            int port = 0;
            if (!Int32.TryParse(ethernetPort.Text, out port) )
            {             
                string s = string.Format("'{0} is not a valid ethernet port number", ethernetPort.Text );
                ethernetPort.Text = connectionSettings.EthernetPort.ToString();
                MessageBox.Show( s );
                return;
            }

            if (port < IPEndPoint.MinPort || port > IPEndPoint.MaxPort)      
            {
				string s = string.Format("Ethernet port number out of range (0-{0})", IPEndPoint.MaxPort);
                ethernetPort.Text = connectionSettings.EthernetPort.ToString();
                MessageBox.Show(s);
                return;
            }

            // Reached only when every check passed, so all values are written together; the serial
            // port name is copied whichever connection type is chosen.
            connectionSettings.ConnectionType = connectViaSerialPort.Checked ? ConnectionType.SerialPort : ConnectionType.Ethernet;
            connectionSettings.ConnectionString = (string)comboBox_serialPorts.SelectedItem;
            connectionSettings.EthernetAddress = ip;
            connectionSettings.EthernetPort = port;
            connectionSettings.KeepAliveSkipCount = keepAliveSkip;
            connectionSettings.MsBeforeCommLoss = msBeforeLoss;
            connectionSettings.MsBetweenPackets = minMsBetween;
            connectionSettings.MaxInvalidSeqNoPacketsAllowed = maxInvalidSeqNoPacketsReceived;
            
            try
            {
                // The waiting form stays up during the blocking Connect call, and each outcome
                // below, including the exception path, calls Stop.
                WaitingConnectForm.Start();
                // Comm layer connection.
                if (commLayer.Connect(connectionSettings, ref initialPacket))
                {
                    WaitingConnectForm.Stop();

                    connected = true;
                    connectButton.Enabled = false;
                    disconnectButton.Enabled = true;
                    continueButton.Enabled = true;
                    statusLabel.Text = Dralavex.Pos.Application.Localization.Strings.STR_CONNECTION_SUCCESSFUL;
                    statusLabel.ForeColor = Color.Green;
                    // AcceptButton is moved so that Enter triggers Continue after success and
                    // Connect after failure.
                    this.AcceptButton = continueButton;
                    continueButton.Text = Dralavex.Pos.Application.Localization.Strings.STR_CONTINUE;
                    continueButton.Focus();
                }
                else
                {
                    WaitingConnectForm.Stop();
                    // Disconnect is called even though Connect returned false, before connected is
                    // cleared and Continue is disabled.
                    commLayer.Disconnect();
                    connected = false;
                    statusLabel.Text = Dralavex.Pos.Application.Localization.Strings.STR_CONNECTION_FAILED;
                    statusLabel.ForeColor = Color.Red;
                    continueButton.Enabled = false;
                    this.AcceptButton = connectButton;
                    connectButton.Focus();
                }
            }
            catch (Exception ex)
            {
                WaitingConnectForm.Stop();
                // Only the exception's type name is shown; connected and the button states keep
                // their values from before the click.
                MessageBox.Show("Connection form:" + ex.GetType().ToString());
            }
        }

        private void disconnectButton_Click(object sender, EventArgs e)
        {
            string s = Dralavex.Pos.Application.Localization.Strings.STR_WARNING;

            // The link is closed only when the user confirms with OK; Cancel leaves every state
            // unchanged.
            if (MessageBox.Show(Dralavex.Pos.Application.Localization.Strings.STR_SURE_TO_DISCONNECT, s, MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                commLayer.Disconnect();
                this.connectButton.Enabled = true;
                this.disconnectButton.Enabled = false;
                connected = false;
                continueButton.Enabled = false;
                statusLabel.Text = Dralavex.Pos.Application.Localization.Strings.STR_DISCONNECTED;
                statusLabel.ForeColor = Color.Red;
                this.AcceptButton = connectButton;
            }
        }

        private void lb_SerialPort_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// When Ethernet is unchecked this handler only disables the IP box; unchecking the serial
        /// radio here raises its handler, which then only disables the port list.
        /// </summary>
        private void connectViaEthernet_CheckedChanged(object sender, EventArgs e)
        {
            ipAddress.Enabled = connectViaEthernet.Checked;

            // Use either serial or ethernet.
            if (connectViaEthernet.Checked)
            {
                connectViaSerialPort.Checked = false;
                comboBox_serialPorts.Enabled = false;
                refreshPortListButton.Enabled = false;
                ethernetPort.Enabled = true;
                ipAddress.Enabled = true;
            }
        }

        /// <summary>
        /// Mirrors the Ethernet handler, and together they keep exactly one radio checked, because
        /// each one clears the other when it becomes checked.
        /// </summary>
        private void connectViaSerialPort_CheckedChanged(object sender, EventArgs e)
        {
            comboBox_serialPorts.Enabled = connectViaSerialPort.Checked;

            // Use either serial or ethernet.
            if (connectViaSerialPort.Checked)
            {
                connectViaEthernet.Checked = false;
                comboBox_serialPorts.Enabled = true;
                refreshPortListButton.Enabled = true;
                ethernetPort.Enabled = false;
                ipAddress.Enabled = false;
            }
        }

        /// <summary>
        /// The rebuilt list selects the stored ConnectionString, not the current combo choice, so a
        /// port picked but not yet connected is replaced by the stored one or by "AUTO".
        /// </summary>
        private void refreshPortListButton_Click(object sender, EventArgs e)
        {
            RefreshSerialPortList();
        }
    }
}
