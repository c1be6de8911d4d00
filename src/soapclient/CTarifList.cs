/*
 * Lets the user pick one tariff (at most five are shown), enter an email address, and order it
 * through the SOAP client; the returned license key is then installed. The constructor puts each
 * entry of tarifListe into the radio button at the same index, hides the unused buttons and places
 * the controls top to bottom by a running y position. bUpdate_Click finds the checked button,
 * reads its index from the button's name and orders the tariff at that index. When parameter is
 * "SETUP" the key is installed through CProgram; otherwise it goes through the pipe client.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using guardxcslib;

namespace soapclient
{
    public class CTarifList : Form
    {
        private CPipeMethods pipeClient;
        private ClientWebserviceService soapClient;
        /// <summary>
        /// Target passed to Process.Start when the terms link is clicked.
        /// </summary>
        private string agb = "";
        /// <summary>
        /// The value "SETUP" selects the CProgram license path in bUpdate_Click; any other value
        /// uses the pipe client.
        /// </summary>
        private string parameter = "";
        /// <summary>
        /// Entry i belongs to radio button tarif{i}; bUpdate_Click relies on this pairing.
        /// </summary>
        private IList<Tarif> tarifListe;
        /// <summary>
        /// Opened by the shop link, which is only visible for TORRIRIX.
        /// </summary>
        private string OnlineShop = "http://onlineshop.example";
        private IContainer components;
        private Label lChooseRate;
        private Button bUpdate;
        private TextBox tbEmail;
        private Label lEmail;
        private LinkLabel llAgb;
        private Panel buttongroup;
        private RadioButton tarif0;
        private RadioButton tarif1;
        private RadioButton tarif2;
        private RadioButton tarif3;
        private RadioButton tarif4;
        private Label lOnlineShop;
        private LinkLabel lblOnlineShopLink;
        private Button bCancel;
        public CTarifList(
            object[] tarife,
            string email,
            string agb,
            string parameter,
            string OnlineShop)
        {
            Icon = CProgram.MainIcon;
            Text = CLanguage.Get(vuText.MsavlicWindowLizenz).Replace("%pn", CProgram.productName);
            pipeClient = CProgram.pipeClient;
            soapClient = CProgram.soapClient;
            tarifListe = CProgram.getTariflist(tarife);
            // Must run before any control is touched below, because the controls are created
            // there.
            InitializeComponent();
            tbEmail.Text = email;
            this.agb = agb;
            this.parameter = parameter;

            this.bCancel.Visible = false;

            lChooseRate.Text = CLanguage.Get(vuText.MsavlicTarifWaehlen).Replace("%pn", CProgram.productName + " ");
            lEmail.Text = CLanguage.Get(vuText.MsavlicIhreEmail);
            bUpdate.Text = CLanguage.Get(vuText.MsavlicBestellen);
            llAgb.Text = CLanguage.Get(vuText.MsavlicAGB);

            lOnlineShop.Visible = false;
            lblOnlineShopLink.Visible = false;

            // Starts at 400, so the panel and form never get narrower than that even when every
            // tariff text is short.
            int buttongroupMaxWidth = 400;
            int i = 0;
            // The designer adds tarif0 to tarif4 in that order, so the i-th control gets
            // tarifListe[i]. The loop stops at the shorter of five buttons and the list, so
            // tariffs past the fifth are not shown.
            foreach (RadioButton r in buttongroup.Controls)
            {
                if (i >= tarifListe.Count)
                {
                    break;
                }
                r.Text = tarifListe[i].Description;
                r.Visible = true;
                if (r.Size.Width > buttongroupMaxWidth)
                {
                    buttongroupMaxWidth = r.Size.Width;
                }
                i++;
            }

            // Pre-selects the first tariff so an order always has a checked button.
            tarif0.Checked = true;
            buttongroup.Width = buttongroupMaxWidth + 3;
            this.Width = buttongroupMaxWidth + 30;
            // Each row takes 23 px, as in the designer spacing (3, 26, 49…). For example, three
            // tariffs give 3 + 69 = 72.
            buttongroup.Height = 3 + (i * 23);

            int currentLocationY = buttongroup.Location.Y + buttongroup.Height;
            // With the panel at y 40 and three rows, the email row sits at 40 + 72 + 15 = 127, and
            // the text box is 3 px higher.
            currentLocationY += 15;
            lEmail.Location = new Point(lEmail.Location.X, currentLocationY);
            tbEmail.Location = new Point(lEmail.Location.X + lEmail.Width, currentLocationY - 3);
            // With a 20 px text box this gives 127 + 40 = 167 for the terms link and the order
            // button.
            currentLocationY += 20 + tbEmail.Height;
            llAgb.Location = new Point(llAgb.Location.X, currentLocationY);
            bUpdate.Location = new Point(bUpdate.Location.X, currentLocationY - 3);
            {
                // Cancel and the shop link are only shown for TORRIRIX. Here the order button
                // moves right of Cancel and the terms link drops below the shop line.
                if (CProgram.MY_APPTYPE == AppFunctions.APP_TYPE.TORRIRIX)
                {
                    lOnlineShop.Visible = true;
                    lblOnlineShopLink.Visible = true;
                    bCancel.Visible = true;
                    bCancel.Text = CLanguage.Get(vuText.MsavlicCancel);
                    bUpdate.Text = CLanguage.Get(vuText.MsavlicBookRate);

                    // Cancel takes the left position at the email label's x, and the order button
                    // moves 15 px to its right.
                    bCancel.Location = new Point(lEmail.Location.X, currentLocationY - 3);
                    bUpdate.Location = new Point(bCancel.Location.X + bCancel.Width + 15, currentLocationY - 3);

                    currentLocationY += 15 + bUpdate.Height;
                    lOnlineShop.Text = CLanguage.Get(vuText.MsavlicOnlineShopText).Replace("%pn", CProgram.productName);
                    lblOnlineShopLink.Text = CLanguage.Get(vuText.MsavlicOnlineShopLink);

                    lOnlineShop.Location = new Point(lOnlineShop.Location.X, currentLocationY);
                    lblOnlineShopLink.Location = new Point(lOnlineShop.Location.X + lOnlineShop.Width, currentLocationY);

                    currentLocationY += 15 + lblOnlineShopLink.Height;
                    llAgb.Location = new Point(llAgb.Location.X, currentLocationY);
                }
                // Without TORRIRIX the example gives 40 + 167 + 23 = 230.
                this.Height = 40 + currentLocationY + bUpdate.Height;
                BringToFront();
            }
        }

        private void bUpdate_Click(object sender, EventArgs e)
        {
            // Starts with an empty response so the code check below has an object even if the loop
            // makes no call.
            AddServiceResponse soapClientresponse = new AddServiceResponse();
            try
            {
                if (CProgram.isMail(tbEmail.Text))
                {
                    DialogResult dialogResult = MessageBox.Show(CLanguage.Get(vuText.MsavlicWirklichProduktBestellen),
                            CLanguage.Get(vuText.MsavlicTarifBuchen), MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question);
                    // Answering No leaves the form open and orders nothing.
                    if (dialogResult == DialogResult.No)
                    {
                        return;
                    }
                    foreach (RadioButton r in buttongroup.Controls)
                    {
                        if (r.Checked)
                        {
                            // Substring(5) drops the "tarif" prefix of the button name. For
                            // example, "tarif2" becomes 2, which selects tarifListe[2].
                            soapClientresponse = soapClient.addService(tbEmail.Text,
                                tarifListe[Convert.ToInt32(r.Name.Substring(5))].Soc);
                            break;
                        }
                    }

                    if (soapClientresponse.code == "OK")
                    {
                        MessageBox.Show(CLanguage.Get(vuText.MsavlicTarifGebucht).Replace("%pn", CProgram.productName)
                            , CLanguage.Get(vuText.MsavlicTarifBuchen));
                        // On the SETUP path, a negative result from addLicenseByService counts as
                        // failure.
                        if (parameter == "SETUP")
                        {
                            int setResult = CProgram.addLicenseByService(soapClientresponse.licenseKey);
                            if (setResult < 0)
                            {
                                MessageBox.Show(CLanguage.Get(vuText.MsavlicProduktNichtLizensiert),
                                    CLanguage.Get(vuText.MsavlicTarifBuchen));
                            }
                        }
                        else
                        {
                            int setResult =
                                pipeClient.setLicense(soapClientresponse.licenseKey.Split(new[] {'\n'}));
                            if (setResult != 100)
                            {
                                MessageBox.Show(CLanguage.Get(vuText.MsavlicProduktNichtLizensiert),
                                    CLanguage.Get(vuText.MsavlicTarifBuchen));
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(CLanguage.Get(vuText.MsavlicTarifNichtGebucht),
                            CLanguage.Get(vuText.MsavlicTarifBuchen));
                    }
                    // Closes after any server answer, success or not. An invalid address skips
                    // this and keeps the form open.
                    Close();
                }
                else
                {
                    MessageBox.Show(CLanguage.Get(vuText.MsavlicEmailFormat)
                        , CLanguage.Get(vuText.MsavlicTarifBuchen));
                }
            }
            catch
            {
                // Any exception thrown in the try block, including one from the service call or
                // from installing the license, ends here with the same email-format message and
                // leaves the form open.
                MessageBox.Show(CLanguage.Get(vuText.MsavlicEmailFormat)
                    , CLanguage.Get(vuText.MsavlicTarifBuchen));
            }
        }

        private void llAgb_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens agb with the shell's default handler for it.
            System.Diagnostics.Process.Start(agb);
        }

        protected override void Dispose(bool disposing)
        {
            // components is only disposed when called through Dispose() and only if it was
            // created.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Designer generierte Methode - Der Inhalt der Methode kann nicht mit dem Code-Editor geändert werden.

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            lChooseRate = new Label();
            bUpdate = new Button();
            tbEmail = new TextBox();
            lEmail = new Label();
            llAgb = new LinkLabel();
            buttongroup = new Panel();
            tarif0 = new RadioButton();
            tarif1 = new RadioButton();
            tarif2 = new RadioButton();
            tarif3 = new RadioButton();
            tarif4 = new RadioButton();
            lOnlineShop = new Label();
            lblOnlineShopLink = new LinkLabel();
            bCancel = new Button();
            buttongroup.SuspendLayout();
            SuspendLayout();
            // 
            // lChooseRate
            // 
            lChooseRate.AutoSize = true;
            lChooseRate.Location = new Point(9, 15);
            lChooseRate.Name = "lChooseRate";
            lChooseRate.Size = new Size(68, 13);
            lChooseRate.TabIndex = 0;
            lChooseRate.Text = "lChooseRate";
            // 
            // bUpdate
            // 
            bUpdate.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            bUpdate.Cursor = Cursors.Hand;
            bUpdate.Location = new Point(289, 217);
            bUpdate.Name = "bUpdate";
            bUpdate.Size = new Size(121, 23);
            bUpdate.TabIndex = 2;
            bUpdate.Text = "bUpdate";
            bUpdate.UseVisualStyleBackColor = true;
            bUpdate.Click += new EventHandler(bUpdate_Click);
            // 
            // tbEmail
            // 
            tbEmail.Location = new Point(49, 174);
            tbEmail.Name = "tbEmail";
            tbEmail.Size = new Size(172, 20);
            tbEmail.TabIndex = 3;
            // 
            // lEmail
            // 
            lEmail.AutoSize = true;
            lEmail.Location = new Point(9, 177);
            lEmail.Name = "lEmail";
            lEmail.Size = new Size(34, 13);
            lEmail.TabIndex = 4;
            lEmail.Text = "lEmail";
            // 
            // llAgb
            // 
            llAgb.AutoSize = true;
            llAgb.Location = new Point(12, 222);
            llAgb.Name = "llAgb";
            llAgb.Size = new Size(29, 13);
            llAgb.TabIndex = 5;
            llAgb.TabStop = true;
            llAgb.Text = "AGB";
            llAgb.LinkClicked += new LinkLabelLinkClickedEventHandler(llAgb_LinkClicked);
            // 
            // buttongroup
            // 
            buttongroup.BackColor = SystemColors.Control;
            buttongroup.Controls.Add(tarif0);
            buttongroup.Controls.Add(tarif1);
            buttongroup.Controls.Add(tarif2);
            buttongroup.Controls.Add(tarif3);
            buttongroup.Controls.Add(tarif4);
            buttongroup.Location = new Point(12, 40);
            buttongroup.Name = "buttongroup";
            buttongroup.Size = new Size(395, 117);
            buttongroup.TabIndex = 11;
            // 
            // tarif0
            // 
            tarif0.AutoSize = true;
            tarif0.Location = new Point(3, 3);
            tarif0.Name = "tarif0";
            tarif0.Size = new Size(48, 17);
            tarif0.TabIndex = 4;
            tarif0.TabStop = true;
            tarif0.Text = "tarif0";
            tarif0.UseVisualStyleBackColor = true;
            tarif0.Visible = false;
            // 
            // tarif1
            // 
            tarif1.AutoSize = true;
            tarif1.Location = new Point(3, 26);
            tarif1.Name = "tarif1";
            tarif1.Size = new Size(48, 17);
            tarif1.TabIndex = 3;
            tarif1.TabStop = true;
            tarif1.Text = "tarif1";
            tarif1.UseVisualStyleBackColor = true;
            tarif1.Visible = false;
            // 
            // tarif2
            // 
            tarif2.AutoSize = true;
            tarif2.Location = new Point(3, 49);
            tarif2.Name = "tarif2";
            tarif2.Size = new Size(48, 17);
            tarif2.TabIndex = 2;
            tarif2.TabStop = true;
            tarif2.Text = "tarif2";
            tarif2.UseVisualStyleBackColor = true;
            tarif2.Visible = false;
            // 
            // tarif3
            // 
            tarif3.AutoSize = true;
            tarif3.Location = new Point(3, 72);
            tarif3.Name = "tarif3";
            tarif3.Size = new Size(48, 17);
            tarif3.TabIndex = 1;
            tarif3.TabStop = true;
            tarif3.Text = "tarif3";
            tarif3.UseVisualStyleBackColor = true;
            tarif3.Visible = false;
            // 
            // tarif4
            // 
            tarif4.AutoSize = true;
            tarif4.Location = new Point(3, 95);
            tarif4.Name = "tarif4";
            tarif4.Size = new Size(48, 17);
            tarif4.TabIndex = 0;
            tarif4.TabStop = true;
            tarif4.Text = "tarif4";
            tarif4.UseVisualStyleBackColor = true;
            tarif4.Visible = false;
            // 
            // lOnlineShop
            // 
            lOnlineShop.AutoSize = true;
            lOnlineShop.Location = new Point(12, 240);
            lOnlineShop.Name = "lOnlineShop";
            lOnlineShop.Size = new Size(64, 13);
            lOnlineShop.TabIndex = 12;
            lOnlineShop.Text = "lOnlineShop";
            // 
            // lblOnlineShopLink
            // 
            lblOnlineShopLink.AutoSize = true;
            lblOnlineShopLink.Location = new Point(160, 240);
            lblOnlineShopLink.Name = "lblOnlineShopLink";
            lblOnlineShopLink.Size = new Size(92, 13);
            lblOnlineShopLink.TabIndex = 13;
            lblOnlineShopLink.TabStop = true;
            lblOnlineShopLink.Text = "lblOnlineShopLink";
            lblOnlineShopLink.LinkClicked += new LinkLabelLinkClickedEventHandler(lblOnlineShopLink_LinkClicked);
            // 
            // bCancel
            // 
            bCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            bCancel.Cursor = Cursors.Hand;
            bCancel.Location = new Point(162, 217);
            bCancel.Name = "bCancel";
            bCancel.Size = new Size(121, 23);
            bCancel.TabIndex = 3;
            bCancel.Text = "bCancel";
            bCancel.UseVisualStyleBackColor = true;
            bCancel.Click += new EventHandler(bCancel_Click);
            // 
            // CTarifList
            // 
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(422, 259);
            Controls.Add(bCancel);
            Controls.Add(lblOnlineShopLink);
            Controls.Add(lOnlineShop);
            Controls.Add(buttongroup);
            Controls.Add(llAgb);
            Controls.Add(lEmail);
            Controls.Add(tbEmail);
            Controls.Add(bUpdate);
            Controls.Add(lChooseRate);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "CTarifList";
            StartPosition = FormStartPosition.CenterScreen;
            buttongroup.ResumeLayout(false);
            buttongroup.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private void bCancel_Click(object sender, EventArgs e)
        {
            // Cancel is only visible for TORRIRIX; it closes the form without ordering.
            Close();
        }

        private void lblOnlineShopLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Uses the OnlineShop field value.
            System.Diagnostics.Process.Start(OnlineShop);
        }
    }
}
