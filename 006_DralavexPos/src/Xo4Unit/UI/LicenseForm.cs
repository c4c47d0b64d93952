/*
 * Shows the unit's serial number read-only and checks the typed keys only when OK is pressed. On
 * success it writes both keys to the registry under the local machine and closes; on failure it
 * warns and stays open so the user can try again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Dralavex.Pos.Xo4Unit.UI
{
    /// <summary>
    /// Asks for the product key and the activation key of this unit. It closes with OK only for
    /// keys that verify, after storing them where the licence check reads them; otherwise it
    /// closes with Cancel. The key scheme is not part of this code, so no key verifies.
    /// </summary>
    public class LicenseForm : Form
    {
        private const string LicenseRegistryKey = @"SOFTWARE\XO Care\POS\1.2";

        /// <summary>
        /// Null until SerialNumber is set, and passed unchanged to VerifyActivationKey.
        /// </summary>
        private string serialNumber;

        private Label lblSerialNumber;
        private TextBox txtSerialNumber;
        private Label lblProductKey;
        private TextBox txtProductKey;
        private Label lblActivationKey;
        private TextBox txtActivationKey;
        private Button btnOk;
        private Button btnCancel;

        public LicenseForm()
        {
            InitializeComponent();
            // Set after InitializeComponent so the localized texts replace the designer ones.
            btnOk.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_BTN_OK;
            btnCancel.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_BTN_CANCEL;
        }

        /// <summary>
        /// The serial number of the connected unit, which the activation key must match.
        /// </summary>
        public string SerialNumber
        {
            set
            {
                serialNumber = value;
                txtSerialNumber.Text = value;
            }
        }

        /// <summary>
        /// The date an activation key expires. No key scheme is known here, so every key has
        /// already expired.
        /// </summary>
        public static DateTime ExpiryDate(string activationKey)
        {
            return DateTime.MinValue;
        }

        /// <summary>
        /// Whether the activation key belongs to this serial number and product key. No key
        /// scheme is known here, so no key verifies.
        /// </summary>
        public static bool VerifyActivationKey(string serialNumber, string productKey, string activationKey)
        {
            return false;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            string productKey = txtProductKey.Text.Trim();
            string activationKey = txtActivationKey.Text.Trim();

            // The expiry test runs first and short-circuits: since ExpiryDate gives
            // DateTime.MinValue, VerifyActivationKey is never reached.
            if (ExpiryDate(activationKey) >= DateTime.Now &&
                VerifyActivationKey(serialNumber, productKey, activationKey))
            {
                // CreateSubKey opens the key or creates it, and throws when the process may not
                // write under HKEY_LOCAL_MACHINE; nothing is written unless both checks pass.
                RegistryKey registryKey = Registry.LocalMachine.CreateSubKey(LicenseRegistryKey);
                registryKey.SetValue("XoPosKey", productKey);
                registryKey.SetValue("ActivationKey", activationKey);
                registryKey.Close();

                // Setting DialogResult on a modal form closes it with that result.
                DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show(this, "The activation key is not valid for this unit.", Dralavex.Pos.Application.Localization.Strings.STR_WARNING);
            }
        }

        /// <summary>
        /// The OK button has no DialogResult of its own, so Enter only runs btnOk_Click, while
        /// Escape and Cancel close the form at once with Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblSerialNumber = new Label();
            this.txtSerialNumber = new TextBox();
            this.lblProductKey = new Label();
            this.txtProductKey = new TextBox();
            this.lblActivationKey = new Label();
            this.txtActivationKey = new TextBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            //
            // lblSerialNumber
            //
            this.lblSerialNumber.AutoSize = true;
            this.lblSerialNumber.Location = new Point(12, 15);
            this.lblSerialNumber.Name = "lblSerialNumber";
            this.lblSerialNumber.Text = "Serial number:";
            //
            // txtSerialNumber
            //
            this.txtSerialNumber.Location = new Point(110, 12);
            this.txtSerialNumber.Name = "txtSerialNumber";
            this.txtSerialNumber.ReadOnly = true;
            this.txtSerialNumber.Size = new Size(250, 20);
            this.txtSerialNumber.TabStop = false;
            //
            // lblProductKey
            //
            this.lblProductKey.AutoSize = true;
            this.lblProductKey.Location = new Point(12, 43);
            this.lblProductKey.Name = "lblProductKey";
            this.lblProductKey.Text = "&Product key:";
            //
            // txtProductKey
            //
            this.txtProductKey.Location = new Point(110, 40);
            this.txtProductKey.Name = "txtProductKey";
            this.txtProductKey.Size = new Size(250, 20);
            this.txtProductKey.TabIndex = 0;
            //
            // lblActivationKey
            //
            this.lblActivationKey.AutoSize = true;
            this.lblActivationKey.Location = new Point(12, 71);
            this.lblActivationKey.Name = "lblActivationKey";
            this.lblActivationKey.Text = "&Activation key:";
            //
            // txtActivationKey
            //
            this.txtActivationKey.Location = new Point(110, 68);
            this.txtActivationKey.Name = "txtActivationKey";
            this.txtActivationKey.Size = new Size(250, 20);
            this.txtActivationKey.TabIndex = 1;
            //
            // btnOk
            //
            this.btnOk.Location = new Point(204, 104);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(285, 104);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            //
            // LicenseForm
            //
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(372, 139);
            this.Controls.Add(this.lblSerialNumber);
            this.Controls.Add(this.txtSerialNumber);
            this.Controls.Add(this.lblProductKey);
            this.Controls.Add(this.txtProductKey);
            this.Controls.Add(this.lblActivationKey);
            this.Controls.Add(this.txtActivationKey);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenseForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "License";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
