/*
 * Collects an email address in a small dialog and sends it through the SOAP client taken from
 * CProgram, then tries to add the license passed to the constructor. A button click validates the
 * address, reports the outcome in message boxes, and closes the dialog only when the address
 * passed validation.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace soapclient
{
	public class CEmail: System.Windows.Forms.Form
	{
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox tbEmail;
        private System.Windows.Forms.Label lEmailInfo;
        private System.Windows.Forms.Label lEmail;
		private System.Windows.Forms.Button bUpdate;
		
		private ClientWebserviceService soapClient;
		
		private string licensekey;

            // Dispose des Systems.ComponentModel.IContainer Objekts aufheben.
		#region Vom Windows Form-Designer generierter Code
        protected override void Dispose( bool disposing )
        {
            if (disposing & (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose( disposing );
        }
        private void InitializeComponent()
        {
            this.tbEmail = new System.Windows.Forms.TextBox();
            this.lEmailInfo = new System.Windows.Forms.Label();
            this.lEmail = new System.Windows.Forms.Label();
            this.bUpdate = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tbEmail
            // 
            this.tbEmail.Location = new System.Drawing.Point(123, 57);
            this.tbEmail.Name = "tbEmail";
            this.tbEmail.Size = new System.Drawing.Size(209, 20);
            this.tbEmail.TabIndex = 0;
            // 
            // lEmailInfo
            // 
            this.lEmailInfo.Location = new System.Drawing.Point(12, 10);
            this.lEmailInfo.Name = "lEmailInfo";
            this.lEmailInfo.Size = new System.Drawing.Size(320, 40);
            this.lEmailInfo.TabIndex = 1;
            this.lEmailInfo.Text = "lEmailInfo";
            // 
            // lEmail
            // 
            this.lEmail.AutoSize = true;
            this.lEmail.Location = new System.Drawing.Point(12, 60);
            this.lEmail.Name = "lEmail";
            this.lEmail.Size = new System.Drawing.Size(34, 13);
            this.lEmail.TabIndex = 2;
            this.lEmail.Text = "lEmail";
            // 
            // bUpdate
            // 
            this.bUpdate.Cursor = System.Windows.Forms.Cursors.Hand;
            this.bUpdate.Location = new System.Drawing.Point(221, 94);
            this.bUpdate.Name = "bUpdate";
            this.bUpdate.Size = new System.Drawing.Size(111, 24);
            this.bUpdate.TabIndex = 3;
            this.bUpdate.Text = "bUpdate";
            this.bUpdate.UseVisualStyleBackColor = true;
            this.bUpdate.Click += new System.EventHandler(bUpdate_Click);
            // 
            // CEmail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(345, 128);
            this.Controls.Add(this.bUpdate);
            this.Controls.Add(this.lEmail);
            this.Controls.Add(this.lEmailInfo);
            this.Controls.Add(this.tbEmail);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "CEmail";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
		
		public CEmail(string licensekey)
		{
			this.Icon = CProgram.MainIcon;
			// The localized title contains a "%pn" placeholder that is replaced with the product
			// name.
			this.Text= guardxcslib.CLanguage.Get(guardxcslib.vuText.MsavlicBenutzerdaten).Replace("%pn",CProgram.productName);
			soapClient = CProgram.soapClient;
			this.licensekey = licensekey;
			// Localized texts are set after InitializeComponent, which creates the controls and
			// gives them placeholder texts that would otherwise overwrite these.
			InitializeComponent();
			lEmailInfo.Text = guardxcslib.CLanguage.Get(guardxcslib.vuText.MsavlicVervollständigungEmail);
			lEmail.Text = guardxcslib.CLanguage.Get(guardxcslib.vuText.MsavlicIhreEmail);
			bUpdate.Text = guardxcslib.CLanguage.Get(guardxcslib.vuText.MsavlicSpeichern);
		}
		
		private void bUpdate_Click(object sender, System.EventArgs e)
		{
			// An invalid address only shows a format message and leaves the dialog open for
			// another try.
			if (CProgram.isMail(tbEmail.Text))
			{
				DeleteServiceResponse response = soapClient.setEmail(tbEmail.Text);
				// Only the exact code "OK" counts as success, and the dialog closes either way.
				if (response.code == "OK")
				{
					MessageBox.Show(guardxcslib.CLanguage.Get(guardxcslib.vuText.MsavlicBenutzerdatenAktualisiert),guardxcslib.CLanguage.Get(guardxcslib.vuText.MsavlicBenutzerdaten).Replace("%pn",CProgram.productName));
					int res = CProgram.addLicenseByService(licensekey);
					// License registration runs only after a successful update, and only a
					// negative result shows a notice.
					if(res < 0)
			        {
				       MessageBox.Show(guardxcslib.CLanguage.Get(guardxcslib.vuText.MsavlicProduktNichtLizensiert),guardxcslib.CLanguage.Get(guardxcslib.vuText.MsavlicTarifBuchen));
			        }
				}
				else
				{
					MessageBox.Show(guardxcslib.CLanguage.Get(guardxcslib.vuText.MsavlicBenutzerdatenNichtAktualisiert),guardxcslib.CLanguage.Get(guardxcslib.vuText.MsavlicBenutzerdaten).Replace("%pn",CProgram.productName));
				}
			    this.Close();
			}
			else
			{
				MessageBox.Show(guardxcslib.CLanguage.Get(guardxcslib.vuText.MsavlicEmailFormat),guardxcslib.CLanguage.Get(guardxcslib.vuText.MsavlicBenutzerdaten).Replace("%pn",CProgram.productName));
			}
		}
	}
}
