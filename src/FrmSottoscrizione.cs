/*
 * Shows a dialog in Italian or English with the install date, the state of a subscription or
 * trial, and an embedded payment page. The Load handler works in two steps. First it fills in the
 * texts for the language chosen by Global.Lingua. Then a shared tail decides which date labels
 * stay visible and lines them up with Global.PosizionaLabelContigue. MostraAreaPaypal loads
 * General.sWebBrowserURL and hides the browser when General.IsOnline returns false. The
 * install-date label toggles a help cursor and a format hint, and the link label opens a derived
 * page in an external browser.
 */
#region

using System;
using System.Drawing;
using System.Windows.Forms;
using IPviaEmail.Properties;

#endregion

namespace IPviaEmail
{
    public class FrmSottoscrizione : Form
    {
        #region variabili globali

        private LinkLabel.Link _linkPaypal;
        private System.ComponentModel.IContainer components;
        private Label lblInfoInstallation;
        private Label lblInfoInstallationDate;
        private ToolTip toolTipSottoscrizione;
        private Label lblHelpInfoDate;
        private Label lblDataScadenzaSottoscrizione;
        private Label lblInfoFineSottoscrizione;
        private RichTextBox rchDescription;
        private Label lblInfoProva;
        private Label lblDataScadenzaProva;
        private LinkLabel lnkPaypal;
        private TextBox txtURLforPaypal;
        private WebBrowser webBrowserPaypal;

        #endregion

        #region Init

        public FrmSottoscrizione()
        {
            InitializeComponent();
        }

        #endregion

        #region ParamPaypal

        /// <summary>
        /// The language branches only set texts and a first guess at visibility. The tail below
        /// runs afterwards and can override those choices, so a change to visibility must be
        /// checked against both parts.
        /// </summary>
        private void FrmSottoscrizione_Load(object sender, EventArgs e)
        {
            _linkPaypal = new LinkLabel.Link();
            lnkPaypal.Links.Clear();
            var descInstallazione = string.Empty;
            var descStato = string.Empty;
            txtURLforPaypal.Text = "";

            // lingua italiana
            if (Global.Lingua == Global.EnumLanguage.Italiano)
            {
                Text = "Registrazione e Sottoscrizione";
                descInstallazione = "IP via Email è stato installato su questo sistema il:";
                lblHelpInfoDate.Text = " Formato Anno-Mese-Giorno h:m:s ";
                // CompareTo returns 0 or more when the expiry is the same instant as
                // General.DataInRemoto or later, so a subscription that expires exactly at the
                // remote time still counts as valid.
                if (General.DataScadenzaSottoscrizione.CompareTo(General.DataInRemoto) >= 0)
                {
                    descStato = "La sottoscrizione è stata effettuata ed è valida fino al:";
                    rchDescription.Rtf = Resources.ulteriore_sottoscrizione;
                }
                else
                {
                    descStato = "Non è stata fatta la sottoscrizione ai servizi supplementari.";
                    lblDataScadenzaSottoscrizione.Visible = false;
                    rchDescription.Rtf = Resources.sottoscrizione;

                    // A year below 1000 is read as "trial never started", which covers an unset
                    // DateTime whose year is 1.
                    if (General.DataProvaServizi.Year < 1000)
                    {
                        lblInfoProva.Text =
                            "Periodo di prova di 2 mesi dei serivizi supplementari non ancora utilizzato.";
                        // Centres the label on the form's outer width. For example, with a Width
                        // of 629 and a label 400 wide, Left becomes 114.
                        lblInfoProva.Left = (Width - lblInfoProva.Width) / 2;
                    }
                    else
                    {
                        lblInfoProva.Text = "Il periodo di prova di 2 mesi dei servizi supplementari scadrà il:";
                    }

                    MostraAreaPaypal();
                }
            }

            // lingua inglese (english language)
            else
            {
                Text = "Registration and Subscription";
                descInstallazione = "IP via Email has been installed on this system in date:";
                lblHelpInfoDate.Text = " Format Year-Month-Day h:m:s ";
                // The English branch tests the expiry against the local clock, DateTime.Now, not
                // General.DataInRemoto. The tail at the branch below still uses the remote date.
                if (General.DataScadenzaSottoscrizione.CompareTo(DateTime.Now) >= 0)
                {
                    descStato = "Subscription is made and valid until:";
                    rchDescription.Rtf = Resources.additional_subscription;
                }
                else
                {
                    descStato = "Has not been made the subscription to the additional services.";
                    lblDataScadenzaSottoscrizione.Visible = false;
                    rchDescription.Rtf = Resources.subscription;

                    if (General.DataProvaServizi.Year < 1000)
                    {
                        lblInfoProva.Text = "Trial period of two months of additional serivizi not yet used.";
                        lblInfoProva.Left = (Width - lblInfoProva.Width) / 2;
                    }
                    else
                    {
                        lblInfoProva.Text = "The trial period of 2 months of additional services will expire on:";
                    }

                    MostraAreaPaypal();
                    // In the English layout the embedded browser moves from its designer position
                    // (171, 294) to (185, 300).
                    webBrowserPaypal.Location = new Point(185, 300);
                }
            }

            lblInfoInstallation.Text = descInstallazione;
            lblInfoFineSottoscrizione.Text = descStato;
            DateTime dataInstallazione;
            // Rebuilds the install date as text from its parts and the time of day, then parses it
            // back. The TryParse result is ignored. If parsing fails, the out value is
            // DateTime.MinValue, which displays as 0001-01-01 00:00:00.
            DateTime.TryParse(
                General.DataRegistrazione.Year + "-" + General.DataRegistrazione.Month + "-" +
                General.DataRegistrazione.Day + " " + General.DataRegistrazione.TimeOfDay,
                out dataInstallazione);
            lblInfoInstallationDate.Text = dataInstallazione.ToString("yyyy-MM-dd HH:mm:ss");

            // This runs only after both label texts are final, so the pair is positioned using the
            // words that will actually be shown.
            Global.PosizionaLabelContigue(ref lblInfoInstallation, ref lblInfoInstallationDate);
            // Shows the expiry only when a remote date was obtained (year after 2000) and the
            // subscription has not yet expired against it. This path hides the trial labels and
            // returns early, so the link label keeps its designer position.
            if (General.DataInRemoto.Year > 2000 &&
                General.DataScadenzaSottoscrizione.CompareTo(General.DataInRemoto) >= 0)
            {
                lblDataScadenzaSottoscrizione.Visible = true;
                DateTime dataScadenza;
                // Only the year, month, day, hour, minute and second are passed on, so any
                // fraction of a second is dropped before display.
                DateTime.TryParse(General.DataScadenzaSottoscrizione.Year + "-" +
                                  General.DataScadenzaSottoscrizione.Month + "-" +
                                  General.DataScadenzaSottoscrizione.Day + " " +
                                  General.DataScadenzaSottoscrizione.Hour + ":" +
                                  General.DataScadenzaSottoscrizione.Minute + ":" +
                                  General.DataScadenzaSottoscrizione.Second,
                    out dataScadenza);
                lblDataScadenzaSottoscrizione.Text = dataScadenza.ToString("yyyy-MM-dd HH:mm:ss");

                Global.PosizionaLabelContigue(ref lblInfoFineSottoscrizione, ref lblDataScadenzaSottoscrizione);
                rchDescription.Visible = true;
                MostraAreaPaypal();
                lblDataScadenzaProva.Visible = false;
                lblInfoProva.Visible = false;
                return;
            }
            else
            {
                lblDataScadenzaSottoscrizione.Visible = false;
                // A year of 1 means General.DataInRemoto still holds the default DateTime. In that
                // case a dark red no-connection message replaces the status, and the install and
                // trial labels are hidden.
                if (General.DataInRemoto.Year == 1)
                {
                    lblInfoFineSottoscrizione.ForeColor = Color.DarkRed;
                    if (Global.Lingua == Global.EnumLanguage.Italiano)
                    {
                        lblInfoFineSottoscrizione.Text =
                            "Date sottoscrizione non verificabile. Internet non è connesso." + Global.NewRow +
                            "Verificare la connessione internet e riavviare il programma o il sistema.";
                    }
                    else
                    {
                        lblInfoFineSottoscrizione.Text =
                            "Date of subscription not recognizable. Internet not connected." + Global.NewRow +
                            "Check the internet connection and restart IP via Email or the system.";
                    }

                    lblInfoFineSottoscrizione.Visible = true;
                    lblInfoInstallation.Visible = false;
                    lblInfoInstallationDate.Visible = false;
                    lblInfoProva.Visible = false;
                }

                if (General.DataProvaServizi.Year > 1000)
                {
                    // AddMonths clamps the day to the last day of the target month. A trial
                    // starting on the 31st ends on the 30th when the month two months later has 30
                    // days.
                    var fineProva = General.DataProvaServizi.AddMonths(2);
                    lblDataScadenzaProva.Visible = true;
                    DateTime dataScadenzaProva;
                    // Only the year, month and day are parsed, so the time shown is always
                    // 00:00:00.
                    DateTime.TryParse(fineProva.Year + "-" + fineProva.Month + "-" + fineProva.Day, out dataScadenzaProva);
                    lblDataScadenzaProva.Text = dataScadenzaProva.ToString("yyyy-MM-dd HH:mm:ss");

                    Global.PosizionaLabelContigue(ref lblInfoProva, ref lblDataScadenzaProva);
                }
            }

            // Only the not-subscribed path reaches this line. The link label stays hidden, as set
            // in the designer, unless code outside this form shows it.
            lnkPaypal.Location = new Point(185, 310);
        }

        /// <summary>
        /// Makes the browser visible and starts navigation before checking the connection. If
        /// IsOnline returns false, the browser is hidden again together with the two install
        /// labels.
        /// </summary>
        private void MostraAreaPaypal()
        {
            webBrowserPaypal.Visible = true;
            webBrowserPaypal.Navigate(General.sWebBrowserURL);
            if (!General.IsOnline())
            {
                webBrowserPaypal.Visible = false;
                lblInfoInstallation.Visible = false;
                lblInfoInstallationDate.Visible = false;
            }
        }

        #endregion

        #region clickhelpdate

        /// <summary>
        /// Cursor.Current is a temporary setting, so the move handler below keeps reapplying the
        /// help cursor while the format hint is hidden.
        /// </summary>
        private void lblInfoInstallationDate_MouseEnter(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.Help;
        }

        private void lblInfoInstallationDate_MouseLeave(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.Default;
            lblHelpInfoDate.Visible = false;
        }

        /// <summary>
        /// After a click shows the hint, this handler stops reapplying the help cursor, so the
        /// default cursor remains until the mouse leaves.
        /// </summary>
        private void lblInfoInstallationDate_MouseMove(object sender, MouseEventArgs e)
        {
            if (lblHelpInfoDate.Visible == false)
                Cursor.Current = Cursors.Help;
        }

        /// <summary>
        /// Clicking shows the date-format hint placed just above the label. MouseLeave hides it
        /// again.
        /// </summary>
        private void lblInfoInstallationDate_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.Default;
            lblHelpInfoDate.Visible = true;
        }

        #endregion

        #region Link per la sottoscrizione ai servizi supplementari con paypal

        private void lnkPaypal_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            // String.Replace changes every ".aspx" in the URL. For example, "…/Page.aspx" becomes
            // "…/Page_Paypal.aspx". The wait cursor set above is not reset in this method.
            var indirizzo = General.sWebBrowserURL.Replace(".aspx", "_Paypal.aspx");
            var browser = General.AvviaBrowser(indirizzo);

            try
            {
                // The wait cursor stays until the browser is ready for input. If no process was
                // started, the exception is swallowed.
                browser.WaitForInputIdle();
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// The components container owns the tooltip. It is disposed only when disposing is true,
        /// that is, on an explicit Dispose call and not during finalization.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds all controls and hooks up the Load and mouse handlers, so FrmSottoscrizione_Load
        /// depends on this running first, in the constructor. The link label's text is made of
        /// spaces and drawn without an underline, so that, as its Tag notes, the whole image area
        /// responds to clicks.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblInfoInstallation = new System.Windows.Forms.Label();
            this.lblInfoInstallationDate = new System.Windows.Forms.Label();
            this.toolTipSottoscrizione = new System.Windows.Forms.ToolTip(this.components);
            this.lblHelpInfoDate = new System.Windows.Forms.Label();
            this.lblDataScadenzaSottoscrizione = new System.Windows.Forms.Label();
            this.lblInfoFineSottoscrizione = new System.Windows.Forms.Label();
            this.rchDescription = new System.Windows.Forms.RichTextBox();
            this.lblInfoProva = new System.Windows.Forms.Label();
            this.lblDataScadenzaProva = new System.Windows.Forms.Label();
            this.lnkPaypal = new System.Windows.Forms.LinkLabel();
            this.txtURLforPaypal = new System.Windows.Forms.TextBox();
            this.webBrowserPaypal = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // lblInfoInstallation
            // 
            this.lblInfoInstallation.AutoSize = true;
            this.lblInfoInstallation.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfoInstallation.ForeColor = System.Drawing.Color.Navy;
            this.lblInfoInstallation.Location = new System.Drawing.Point(39, 39);
            this.lblInfoInstallation.Name = "lblInfoInstallation";
            this.lblInfoInstallation.Size = new System.Drawing.Size(353, 20);
            this.lblInfoInstallation.TabIndex = 0;
            this.lblInfoInstallation.Text = "IP via Email è stato installato su questo sistema il";
            // 
            // lblInfoInstallationDate
            // 
            this.lblInfoInstallationDate.AutoSize = true;
            this.lblInfoInstallationDate.BackColor = System.Drawing.Color.AliceBlue;
            this.lblInfoInstallationDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfoInstallationDate.ForeColor = System.Drawing.Color.Navy;
            this.lblInfoInstallationDate.Location = new System.Drawing.Point(389, 39);
            this.lblInfoInstallationDate.Name = "lblInfoInstallationDate";
            this.lblInfoInstallationDate.Size = new System.Drawing.Size(191, 20);
            this.lblInfoInstallationDate.TabIndex = 1;
            this.lblInfoInstallationDate.Text = "GG-MM-AAAA  hh.mm.ss";
            this.lblInfoInstallationDate.Click += new System.EventHandler(this.lblInfoInstallationDate_Click);
            this.lblInfoInstallationDate.MouseEnter += new System.EventHandler(this.lblInfoInstallationDate_MouseEnter);
            this.lblInfoInstallationDate.MouseLeave += new System.EventHandler(this.lblInfoInstallationDate_MouseLeave);
            this.lblInfoInstallationDate.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblInfoInstallationDate_MouseMove);
            // 
            // toolTipSottoscrizione
            // 
            this.toolTipSottoscrizione.AutomaticDelay = 10;
            this.toolTipSottoscrizione.ShowAlways = true;
            // 
            // lblHelpInfoDate
            // 
            this.lblHelpInfoDate.AutoSize = true;
            this.lblHelpInfoDate.BackColor = System.Drawing.SystemColors.Info;
            this.lblHelpInfoDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHelpInfoDate.ForeColor = System.Drawing.Color.Navy;
            this.lblHelpInfoDate.Location = new System.Drawing.Point(353, 23);
            this.lblHelpInfoDate.Name = "lblHelpInfoDate";
            this.lblHelpInfoDate.Size = new System.Drawing.Size(90, 16);
            this.lblHelpInfoDate.TabIndex = 2;
            this.lblHelpInfoDate.Text = "gg/MM/AAAA";
            this.lblHelpInfoDate.Visible = false;
            // 
            // lblDataScadenzaSottoscrizione
            // 
            this.lblDataScadenzaSottoscrizione.AutoSize = true;
            this.lblDataScadenzaSottoscrizione.BackColor = System.Drawing.Color.AliceBlue;
            this.lblDataScadenzaSottoscrizione.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDataScadenzaSottoscrizione.ForeColor = System.Drawing.Color.Navy;
            this.lblDataScadenzaSottoscrizione.Location = new System.Drawing.Point(322, 77);
            this.lblDataScadenzaSottoscrizione.Name = "lblDataScadenzaSottoscrizione";
            this.lblDataScadenzaSottoscrizione.Size = new System.Drawing.Size(191, 20);
            this.lblDataScadenzaSottoscrizione.TabIndex = 3;
            this.lblDataScadenzaSottoscrizione.Text = "GG-MM-AAAA  hh.mm.ss";
            // 
            // lblInfoFineSottoscrizione
            // 
            this.lblInfoFineSottoscrizione.AutoSize = true;
            this.lblInfoFineSottoscrizione.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfoFineSottoscrizione.ForeColor = System.Drawing.Color.Navy;
            this.lblInfoFineSottoscrizione.Location = new System.Drawing.Point(39, 77);
            this.lblInfoFineSottoscrizione.Name = "lblInfoFineSottoscrizione";
            this.lblInfoFineSottoscrizione.Size = new System.Drawing.Size(287, 20);
            this.lblInfoFineSottoscrizione.TabIndex = 4;
            this.lblInfoFineSottoscrizione.Text = "Sottoscrizione effettuata e valida fino al";
            // 
            // rchDescription
            // 
            this.rchDescription.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(247)))));
            this.rchDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rchDescription.Font = new System.Drawing.Font("Tw Cen MT", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rchDescription.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.rchDescription.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.rchDescription.Location = new System.Drawing.Point(43, 132);
            this.rchDescription.Name = "rchDescription";
            this.rchDescription.ReadOnly = true;
            this.rchDescription.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.rchDescription.Size = new System.Drawing.Size(519, 191);
            this.rchDescription.TabIndex = 5;
            this.rchDescription.TabStop = false;
            this.rchDescription.Text = "";
            // 
            // lblInfoProva
            // 
            this.lblInfoProva.AutoSize = true;
            this.lblInfoProva.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfoProva.ForeColor = System.Drawing.Color.Navy;
            this.lblInfoProva.Location = new System.Drawing.Point(39, 414);
            this.lblInfoProva.Name = "lblInfoProva";
            this.lblInfoProva.Size = new System.Drawing.Size(238, 16);
            this.lblInfoProva.TabIndex = 27;
            this.lblInfoProva.Text = "Sottoscrizione effettuata e valida fino al";
            // 
            // lblDataScadenzaProva
            // 
            this.lblDataScadenzaProva.AutoSize = true;
            this.lblDataScadenzaProva.BackColor = System.Drawing.Color.AliceBlue;
            this.lblDataScadenzaProva.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDataScadenzaProva.ForeColor = System.Drawing.Color.Navy;
            this.lblDataScadenzaProva.Location = new System.Drawing.Point(332, 414);
            this.lblDataScadenzaProva.Name = "lblDataScadenzaProva";
            this.lblDataScadenzaProva.Size = new System.Drawing.Size(94, 16);
            this.lblDataScadenzaProva.TabIndex = 28;
            this.lblDataScadenzaProva.Text = "AAAA-MM-GG";
            this.lblDataScadenzaProva.Visible = false;
            // 
            // lnkPaypal
            // 
            this.lnkPaypal.ActiveLinkColor = System.Drawing.Color.Transparent;
            this.lnkPaypal.DisabledLinkColor = System.Drawing.Color.Transparent;
            this.lnkPaypal.Font = new System.Drawing.Font("Microsoft Sans Serif", 48F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lnkPaypal.ForeColor = System.Drawing.Color.Transparent;
            this.lnkPaypal.Image = global::IPviaEmail.Properties.Resources.PaypalLinkEng;
            this.lnkPaypal.LinkArea = new System.Windows.Forms.LinkArea(260, 97);
            this.lnkPaypal.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkPaypal.LinkColor = System.Drawing.Color.Transparent;
            this.lnkPaypal.Location = new System.Drawing.Point(185, 310);
            this.lnkPaypal.Name = "lnkPaypal";
            this.lnkPaypal.Size = new System.Drawing.Size(260, 97);
            this.lnkPaypal.TabIndex = 37;
            this.lnkPaypal.Tag = "E\' importante dare la giusta dimensione al testo di link per far funzionare l\'int" +
    "era area del controllo (si usano spazi e si leva la sottolineatura).";
            this.lnkPaypal.Text = "               ";
            this.lnkPaypal.UseCompatibleTextRendering = true;
            this.lnkPaypal.Visible = false;
            this.lnkPaypal.VisitedLinkColor = System.Drawing.Color.Transparent;
            this.lnkPaypal.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkPaypal_LinkClicked);
            // 
            // txtURLforPaypal
            // 
            this.txtURLforPaypal.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(247)))));
            this.txtURLforPaypal.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtURLforPaypal.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtURLforPaypal.ForeColor = System.Drawing.Color.DarkBlue;
            this.txtURLforPaypal.Location = new System.Drawing.Point(92, 306);
            this.txtURLforPaypal.Multiline = true;
            this.txtURLforPaypal.Name = "txtURLforPaypal";
            this.txtURLforPaypal.Size = new System.Drawing.Size(435, 89);
            this.txtURLforPaypal.TabIndex = 38;
            this.txtURLforPaypal.Visible = false;
            // 
            // webBrowserPaypal
            // 
            this.webBrowserPaypal.Location = new System.Drawing.Point(171, 294);
            this.webBrowserPaypal.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowserPaypal.Name = "webBrowserPaypal";
            this.webBrowserPaypal.ScrollBarsEnabled = false;
            this.webBrowserPaypal.Size = new System.Drawing.Size(270, 104);
            this.webBrowserPaypal.TabIndex = 40;
            // 
            // FrmSottoscrizione
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(247)))));
            this.ClientSize = new System.Drawing.Size(613, 462);
            this.Controls.Add(this.webBrowserPaypal);
            this.Controls.Add(this.lnkPaypal);
            this.Controls.Add(this.lblDataScadenzaProva);
            this.Controls.Add(this.lblInfoProva);
            this.Controls.Add(this.rchDescription);
            this.Controls.Add(this.lblInfoFineSottoscrizione);
            this.Controls.Add(this.lblDataScadenzaSottoscrizione);
            this.Controls.Add(this.lblHelpInfoDate);
            this.Controls.Add(this.lblInfoInstallationDate);
            this.Controls.Add(this.lblInfoInstallation);
            this.Controls.Add(this.txtURLforPaypal);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSottoscrizione";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FrmSottoscrizione";
            this.Load += new System.EventHandler(this.FrmSottoscrizione_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
