/*
 * Loads the window's fields from the application settings, shows the public IP and e-mails it in
 * three ways: at once from the send button, when a time-interval countdown runs out, and when a
 * periodic check finds an IP different from the last one sent. Each countdown keeps a target
 * DateTime that a WinForms timer compares with the clock; on expiry the tick restarts the
 * countdown and then calls RilevaEInvia. Each send uses either the user's own SMTP fields or the
 * relay values from the settings. Paired check boxes keep one sender choice per mode, and the
 * service choice is allowed only when General reports the remote services as active. Settings are
 * written back when a field is left, when the language changes, after a successful send and on a
 * real exit. A user close only hides the window in the notification area.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Media;
using System.Reflection;
using System.Windows.Forms;
using IPviaEmail.Properties;
using Microsoft.Win32;

#endregion

namespace IPviaEmail
{
    /// <summary>
    /// Finestra principale: rileva l'IP pubblico e lo invia per e-mail, subito, a intervalli di tempo
    /// o alla sua variazione; resta nell'area di notifica.
    /// </summary>
    public partial class FrmMain : Form
    {
        #region controlli

        private System.Windows.Forms.MenuStrip menuStripMain;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem logToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mostraToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cancellaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemEnd;
        private System.Windows.Forms.ToolStripMenuItem configurazioneToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemLanguage;
        private System.Windows.Forms.ToolStripMenuItem englishToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem italianoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemOpzioni;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemSistema;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem descrizioneToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aiutoInLineaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem supportoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem controllaAggiornamentiToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem registrazioneESottoscrizioneToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuLicenza;
        private System.Windows.Forms.ToolStripMenuItem informazioniSuIPviaEmailToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuContatto;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuFlagEnglish;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuFlagItaliano;
        private System.Windows.Forms.Label lblEmailTo;
        private System.Windows.Forms.TextBox txtEmailTo;
        private System.Windows.Forms.Label lblFrom;
        private System.Windows.Forms.TextBox txtEmailFrom;
        private System.Windows.Forms.Label lblSMTP;
        private System.Windows.Forms.TextBox txtSMTP;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblObject;
        private System.Windows.Forms.TextBox txtIPObject;
        private System.Windows.Forms.TextBox txtObject;
        private System.Windows.Forms.TextBox txtContent;
        private System.Windows.Forms.Label lblContent;
        private System.Windows.Forms.RadioButton rdOn;
        private System.Windows.Forms.GroupBox grpBoxPeriodOnOff;
        private System.Windows.Forms.Label lblStella1;
        private System.Windows.Forms.Label lblInviaAdIntervalli;
        private System.Windows.Forms.CheckBox chkBoxEmailMittenteCountdown;
        private System.Windows.Forms.Label lblCountDownInvio;
        private System.Windows.Forms.Label lblCountDown;
        private System.Windows.Forms.Label lblTimeFormat;
        private System.Windows.Forms.MaskedTextBox mskTxtTime;
        private System.Windows.Forms.RadioButton rdOff;
        private System.Windows.Forms.CheckBox chkBoxEmailMeldeNoTimePeriod;
        private System.Windows.Forms.RadioButton rdRilevamentoOn;
        private System.Windows.Forms.GroupBox grpBoxChangeIpOnOff;
        private System.Windows.Forms.Label lblStella2;
        private System.Windows.Forms.Label lblInviaAllaVariazione;
        private System.Windows.Forms.CheckBox chkBoxMiaEmailMittente;
        private System.Windows.Forms.Label lblCountDownRilevamentoIP;
        private System.Windows.Forms.Label lblRilevamentoIP;
        private System.Windows.Forms.Label lblformattoOra;
        private System.Windows.Forms.CheckBox chkBoxEmailRenrerel;
        private System.Windows.Forms.MaskedTextBox mskTxtTimeRilevamento;
        private System.Windows.Forms.RadioButton rdRilevamentoOff;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.Timer timerCountDown;
        private System.Windows.Forms.NotifyIcon notifyIconIPviaEmail;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripNotify;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemInterfaccia;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemTermina;
        private System.Windows.Forms.Timer timerCountDownRilevamento;
        private System.Windows.Forms.CheckBox chkSSL;
        private System.Windows.Forms.Timer timerNotifyIcon;
        private System.Windows.Forms.ToolTip toolTipMain;
        private System.Windows.Forms.MaskedTextBox mskTxtBxPorta;
        private System.Windows.Forms.PictureBox pctBoxInternetMissing;
        private System.Windows.Forms.Timer timerRilevamentoIPxClient;
        private System.Windows.Forms.PictureBox pictureBoxLogo;
        private System.Windows.Forms.RichTextBox rtbSupport;
        private System.Windows.Forms.PictureBox pctBoxErroreConnessione;
        private System.Windows.Forms.Button btnRiduciEspandi;
        private System.Windows.Forms.TextBox txtInfo;
        private System.Windows.Forms.Panel panelChkBoxInfo;
        private System.Windows.Forms.CheckBox chkAllegaSystemInfo;
        private System.Windows.Forms.Timer timerSendButton;
        private System.Windows.Forms.Label lblPortaSMTP;
        private System.Windows.Forms.Button btnReclam;
        private System.Windows.Forms.WebBrowser webBrowserSottoscrizione;
        private System.Windows.Forms.Timer timerSystemJob;
        private System.Windows.Forms.Timer timerUsersLogIn;
        private System.Windows.Forms.Button btnCloseDisplayObj;
        private System.Windows.Forms.Button btnDebug;
        private System.Windows.Forms.Timer TimerScreenSaver;
        private System.Windows.Forms.Timer TimerDisplayStatus;
        private System.Windows.Forms.Button btnScreenLock;
        private System.Windows.Forms.Button btnStartWorkDbg;
        private System.Windows.Forms.Button btnCloseBrwsDbg;
        private System.Windows.Forms.Button btnCloseChrome;
        private System.Windows.Forms.Button btnStartupFolder;
        private System.Windows.Forms.Button btnProcStart;
        private System.Windows.Forms.Button btnAudioTest;
        private System.Windows.Forms.Button btnCancellaCronologia;

        #endregion

        #region variabili globali

        /// <summary>
        /// Text shown in a countdown label while its mode is switched off.
        /// </summary>
        private const string CountDownSpento = "--:--:--";
        /// <summary>
        /// Run key under HKEY_CURRENT_USER; ToolStripMenuItemOpzioni_Click adds or removes this
        /// program's value here.
        /// </summary>
        private const string ChiaveAvvio = @"Software\Microsoft\Windows\CurrentVersion\Run";

        /// <summary>
        /// Designer (Italian) texts, keyed by the same control or menu item objects that
        /// ApplicaLingua uses. Each text is captured the first time a key is seen, before it is
        /// overwritten, so switching back to Italian restores it.
        /// </summary>
        private readonly Dictionary<object, string> _testiItaliani = new Dictionary<object, string>();
        /// <summary>
        /// Italian port tooltip from the designer, read in the constructor before ApplicaLingua can
        /// replace it with the English one.
        /// </summary>
        private readonly string _tooltipPortaItaliano;
        /// <summary>
        /// Moment at which the time-interval send is due; timerCountDown_Tick compares it with
        /// DateTime.Now.
        /// </summary>
        private DateTime _prossimoInvio;
        /// <summary>
        /// Moment of the next IP-change check; lblInvio_Click can pull it to now.
        /// </summary>
        private DateTime _prossimoRilevamento;
        /// <summary>
        /// Interval text as it was on entering the box; restored on leaving if the new text gives
        /// no positive interval.
        /// </summary>
        private string _tempoInvioPrecedente;
        private string _tempoRilevamentoPrecedente;
        /// <summary>
        /// Set by RilevaEInvia when detection or sending fails and cleared after a successful send;
        /// TimerDisplayStatus_Tick shows the error picture from it.
        /// </summary>
        private bool _invioFallito;
        /// <summary>
        /// Set only by the Exit item of the notification menu, so that FormClosing lets that close
        /// go through instead of hiding the window.
        /// </summary>
        private bool _esci;
        /// <summary>
        /// Zero while the content box has its normal height; while it is expanded, holds the normal
        /// height to restore.
        /// </summary>
        private int _altezzaContenuto;

        #endregion

        #region Init

        public FrmMain()
        {
            InitializeComponent();
            // Read right after InitializeComponent, while the tooltip still holds the designer
            // text.
            _tooltipPortaItaliano = toolTipMain.GetToolTip(mskTxtBxPorta);
        }

        private void FrmMain_Load(object sender, EventArgs e)
        {
            var impostazioni = Settings.Default;
            Global.EnumLanguage lingua;
            // A stored name that does not parse as a language, including an empty one, falls back
            // to Italian; "English" parses to English.
            Global.Lingua = Enum.TryParse(impostazioni.Lingua, out lingua) ? lingua : Global.EnumLanguage.Italiano;
            txtEmailTo.Text = impostazioni.EmailDestinatario;
            txtEmailFrom.Text = impostazioni.EmailMittente;
            txtSMTP.Text = impostazioni.SMTP;
            mskTxtBxPorta.Text = impostazioni.PortaSMTP;
            txtPassword.Text = impostazioni.Password;
            chkSSL.Checked = impostazioni.SSL;
            txtObject.Text = impostazioni.Oggetto;
            txtContent.Text = impostazioni.Contenuto;
            chkAllegaSystemInfo.Checked = impostazioni.AllegaInfoSistema;
            // The interval boxes are filled before the radio buttons, because checking rdOn or
            // rdRilevamentoOn raises CheckedChanged and its handler starts the countdown from the
            // interval text.
            mskTxtTime.Text = impostazioni.TempoInvio;
            mskTxtTimeRilevamento.Text = impostazioni.TempoRilevamento;
            // Both radio buttons of each pair are set explicitly, so the Off handlers also run and
            // reset their labels when a mode is stored as off.
            rdOn.Checked = impostazioni.InvioOn;
            rdOff.Checked = !impostazioni.InvioOn;
            rdRilevamentoOn.Checked = impostazioni.RilevamentoOn;
            rdRilevamentoOff.Checked = !impostazioni.RilevamentoOn;
            // Runs after Global.Lingua is set, so the first call captures the designer texts and
            // then shows the stored language.
            ApplicaLingua();
            // Keeps the shown IP current, independent of the two sending modes.
            timerRilevamentoIPxClient.Start();
            timerNotifyIcon.Start();
        }

        private void FrmMain_Shown(object sender, EventArgs e)
        {
            // Starts the one-shot timer whose tick does the network work, so the window is painted
            // before the remote calls block the UI thread.
            timerUsersLogIn.Start();
        }

        /// <summary>
        /// Il lavoro di rete dell'avvio, una sola volta, dopo che la finestra è comparsa.
        /// </summary>
        private void timerUsersLogIn_Tick(object sender, EventArgs e)
        {
            // Stopped first, so the tick runs once only.
            timerUsersLogIn.Stop();
            if (!General.LeggiDateRemote())
                AggiungiLog(Testo("Server dei servizi non raggiungibile.", "Services server not reachable."));
            AggiornaIP();
            // The subscription page is shown only when the program is online and the additional
            // services are not active.
            webBrowserSottoscrizione.Visible = General.Online && !General.ServiziAttivi();
            if (webBrowserSottoscrizione.Visible)
                webBrowserSottoscrizione.Navigate(General.sWebBrowserURL);
            // The stored service choices are restored only while the services are active. Checking
            // a box runs ImpostaServizioEmail, which then lets it stay checked and clears the
            // matching own-sender box.
            if (General.ServiziAttivi())
            {
                chkBoxEmailMeldeNoTimePeriod.Checked = Settings.Default.ServizioEmailInvio;
                chkBoxEmailRenrerel.Checked = Settings.Default.ServizioEmailRilevamento;
            }
        }

        /// <summary>
        /// Copies every field into Settings.Default and persists it with Save. UltimoIPInviato is
        /// not set here; RilevaEInvia sets it just before calling this method, so it is saved in
        /// the same write.
        /// </summary>
        private void SalvaImpostazioni()
        {
            var impostazioni = Settings.Default;
            impostazioni.EmailDestinatario = txtEmailTo.Text;
            impostazioni.EmailMittente = txtEmailFrom.Text;
            impostazioni.SMTP = txtSMTP.Text;
            impostazioni.PortaSMTP = mskTxtBxPorta.Text;
            impostazioni.Password = txtPassword.Text;
            impostazioni.SSL = chkSSL.Checked;
            impostazioni.Oggetto = txtObject.Text;
            impostazioni.Contenuto = txtContent.Text;
            impostazioni.AllegaInfoSistema = chkAllegaSystemInfo.Checked;
            impostazioni.TempoInvio = mskTxtTime.Text;
            impostazioni.TempoRilevamento = mskTxtTimeRilevamento.Text;
            impostazioni.InvioOn = rdOn.Checked;
            impostazioni.RilevamentoOn = rdRilevamentoOn.Checked;
            impostazioni.ServizioEmailInvio = chkBoxEmailMeldeNoTimePeriod.Checked;
            impostazioni.ServizioEmailRilevamento = chkBoxEmailRenrerel.Checked;
            impostazioni.Lingua = Global.Lingua.ToString();
            impostazioni.Save();
        }

        #endregion

        #region log

        /// <summary>
        /// Chooses by the language in force at call time, so a log line keeps the language it was
        /// written in.
        /// </summary>
        private static string Testo(string italiano, string english)
        {
            return Global.Lingua == Global.EnumLanguage.Italiano ? italiano : english;
        }

        private void AggiungiLog(string testo)
        {
            // Each entry starts on a new line and shows the text that General.ScriviLog returns
            // for the message.
            txtInfo.AppendText(Global.NewRow + General.ScriviLog(testo));
        }

        private void mostraToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Replaces the box content with the whole log file, or empties the box if the file
                // does not exist.
                txtInfo.Text = File.Exists(General.FileLog) ? File.ReadAllText(General.FileLog) : string.Empty;
                // Moves the caret to the end and scrolls there, so the newest entries are visible.
                txtInfo.SelectionStart = txtInfo.TextLength;
                txtInfo.ScrollToCaret();
            }
            catch (Exception ex)
            {
                AggiungiLog(ex.Message);
            }
        }

        private void cancellaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // File.Delete does not throw for a missing file, so a second delete only clears
                // the box again.
                File.Delete(General.FileLog);
                txtInfo.Clear();
            }
            catch (Exception ex)
            {
                AggiungiLog(ex.Message);
            }
        }

        private void txtIPObject_TextChanged(object sender, EventArgs e)
        {
            // TextChanged fires only when the text actually differs, so the periodic refresh logs
            // each new IP once and not on every tick.
            AggiungiLog(Testo("IP rilevato: ", "IP detected: ") + txtIPObject.Text);
        }

        #endregion

        #region rilevamento IP e invio

        private void AggiornaIP()
        {
            var ip = General.RilevaIP();
            // An empty result leaves the last IP shown instead of blanking it.
            if (ip.Length > 0)
                txtIPObject.Text = "IP " + ip;
        }

        /// <summary>
        /// Rileva l'IP e lo invia; con soloSeCambiato invia solo se è diverso dall'ultimo IP inviato.
        /// Con servizioEmail l'e-mail parte dal servizio e-mail dei servizi supplementari.
        /// </summary>
        private void RilevaEInvia(bool servizioEmail, bool soloSeCambiato)
        {
            var ip = General.RilevaIP();
            // An empty IP counts as a failure: the error flag is set and no e-mail is attempted.
            if (ip.Length == 0)
            {
                _invioFallito = true;
                AggiungiLog(Testo("IP non rilevato: il server dei servizi non risponde.",
                    "IP not detected: the services server does not answer."));
                return;
            }

            // Updating the shown IP here also logs it through txtIPObject_TextChanged when it
            // changed.
            txtIPObject.Text = "IP " + ip;
            if (soloSeCambiato && ip == Settings.Default.UltimoIPInviato)
                return;
            var oggetto = txtIPObject.Text + " " + txtObject.Text;
            try
            {
                if (servizioEmail)
                {
                    // The relay send uses the relay host, port and sender from the settings, with
                    // SSL off and an empty password; the recipient, content and system-info choice
                    // still come from the window.
                    General.InviaEmail(Settings.Default.RelaySMTP, Settings.Default.RelayPorta, false,
                        Settings.Default.RelayMittente, string.Empty, txtEmailTo.Text, oggetto, txtContent.Text,
                        chkAllegaSystemInfo.Checked);
                }
                else
                {
                    int porta;
                    // A port text that does not parse leaves porta at 0.
                    int.TryParse(mskTxtBxPorta.Text, out porta);
                    General.InviaEmail(txtSMTP.Text, porta, chkSSL.Checked, txtEmailFrom.Text, txtPassword.Text,
                        txtEmailTo.Text, oggetto, txtContent.Text, chkAllegaSystemInfo.Checked);
                }

                // The IP is stored as sent only after InviaEmail returned without an exception, so
                // a failed send of a new IP is retried on the next check.
                _invioFallito = false;
                Settings.Default.UltimoIPInviato = ip;
                SalvaImpostazioni();
                AggiungiLog(Testo("E-mail inviata a ", "E-mail sent to ") + txtEmailTo.Text.Trim() + ": " + oggetto);
            }
            catch (Exception ex)
            {
                _invioFallito = true;
                // GetBaseException gives the innermost exception, whose message is usually more
                // specific than the outer one.
                AggiungiLog(Testo("Invio e-mail non riuscito: ", "E-mail not sent: ") + ex.GetBaseException().Message);
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            // The button stays disabled until timerSendButton ticks once, which blocks repeated
            // clicks while the send and its interval run.
            btnSend.Enabled = false;
            timerSendButton.Start();
            RilevaEInvia(false, false);
        }

        private void timerSendButton_Tick(object sender, EventArgs e)
        {
            // One-shot: stopped so the button is re-enabled only once per click.
            timerSendButton.Stop();
            btnSend.Enabled = true;
        }

        private void timerRilevamentoIPxClient_Tick(object sender, EventArgs e)
        {
            AggiornaIP();
        }

        #endregion

        #region invio a intervalli di tempo

        private TimeSpan IntervalloInvio()
        {
            TimeSpan intervallo;
            // TryParse leaves TimeSpan.Zero on failure; "01:30:00" gives one hour and thirty
            // minutes.
            TimeSpan.TryParse(mskTxtTime.Text, out intervallo);
            return intervallo;
        }

        private void AvviaCountDownInvio()
        {
            // The deadline is counted from now, so every restart gives a full interval. A zero
            // interval makes the next tick expire at once.
            _prossimoInvio = DateTime.Now + IntervalloInvio();
            timerCountDown.Start();
        }

        private void rdOn_CheckedChanged(object sender, EventArgs e)
        {
            if (rdOn.Checked)
                AvviaCountDownInvio();
        }

        private void rdOff_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires both when the button gets and loses its check, so only gaining
            // it stops the countdown.
            if (!rdOff.Checked)
                return;
            timerCountDown.Stop();
            lblCountDownInvio.Text = CountDownSpento;
        }

        private void rdOn_Click(object sender, EventArgs e)
        {
            // Clicking an already checked radio button raises no CheckedChanged, so the click
            // restarts the countdown on its own.
            AvviaCountDownInvio();
        }

        private void mskTxtTime_Enter(object sender, EventArgs e)
        {
            _tempoInvioPrecedente = mskTxtTime.Text;
        }

        private void mskTxtTime_Leave(object sender, EventArgs e)
        {
            // A zero, negative or unreadable interval puts back the text saved on Enter and skips
            // saving and restarting.
            if (IntervalloInvio() <= TimeSpan.Zero)
            {
                mskTxtTime.Text = _tempoInvioPrecedente;
                return;
            }

            SalvaImpostazioni();
            // A changed interval takes effect at once by restarting the running countdown from
            // now.
            if (rdOn.Checked)
                AvviaCountDownInvio();
        }

        /// <summary>
        /// Mostra il tempo che manca a prossimo; vero quando è scaduto.
        /// </summary>
        private static bool CountDownScaduto(DateTime prossimo, Label countDown)
        {
            var mancante = prossimo - DateTime.Now;
            // On expiry the label is left as it is; the caller restarts the countdown, and the
            // next tick redraws the label.
            if (mancante <= TimeSpan.Zero)
                return true;
            // With 90 seconds left the label shows 00:01:30.
            countDown.Text = mancante.ToString(@"hh\:mm\:ss");
            return false;
        }

        private void timerCountDown_Tick(object sender, EventArgs e)
        {
            if (!CountDownScaduto(_prossimoInvio, lblCountDownInvio))
                return;
            // Restarted before sending, so the next deadline counts from this expiry and a slow
            // send cannot trigger it again on the following tick.
            AvviaCountDownInvio();
            // Interval sends always mail (soloSeCambiato false), through the relay when the
            // service box is checked.
            RilevaEInvia(chkBoxEmailMeldeNoTimePeriod.Checked, false);
        }

        #endregion

        #region invio alla variazione IP

        private TimeSpan IntervalloRilevamento()
        {
            int minuti;
            // The box holds whole minutes: "15" gives a 15-minute check; unreadable text gives 0,
            // which the Leave handler rejects.
            int.TryParse(mskTxtTimeRilevamento.Text, out minuti);
            return TimeSpan.FromMinutes(minuti);
        }

        private void AvviaCountDownRilevamento()
        {
            _prossimoRilevamento = DateTime.Now + IntervalloRilevamento();
            timerCountDownRilevamento.Start();
        }

        private void rdRilevamentoOn_CheckedChanged(object sender, EventArgs e)
        {
            if (rdRilevamentoOn.Checked)
                AvviaCountDownRilevamento();
        }

        private void rdRilevamentoOff_CheckedChanged(object sender, EventArgs e)
        {
            if (!rdRilevamentoOff.Checked)
                return;
            timerCountDownRilevamento.Stop();
            lblCountDownRilevamentoIP.Text = CountDownSpento;
        }

        private void lblInvio_Click(object sender, EventArgs e)
        {
            // Moves the deadline to now, so the next tick runs the IP-change check at once.
            _prossimoRilevamento = DateTime.Now;
        }

        private void mskTxtTimeRilevamento_Enter(object sender, EventArgs e)
        {
            _tempoRilevamentoPrecedente = mskTxtTimeRilevamento.Text;
        }

        private void mskTxtTimeRilevamento_Leave(object sender, EventArgs e)
        {
            // Same rule as the interval box: no positive number of minutes restores the previous
            // text.
            if (IntervalloRilevamento() <= TimeSpan.Zero)
            {
                mskTxtTimeRilevamento.Text = _tempoRilevamentoPrecedente;
                return;
            }

            SalvaImpostazioni();
            if (rdRilevamentoOn.Checked)
                AvviaCountDownRilevamento();
        }

        private void timerCountDownRilevamento_Tick(object sender, EventArgs e)
        {
            if (!CountDownScaduto(_prossimoRilevamento, lblCountDownRilevamentoIP))
                return;
            // Restarted before checking, for the same reason as in timerCountDown_Tick.
            AvviaCountDownRilevamento();
            // soloSeCambiato is true, so a mail goes out only when the IP differs from the last
            // one sent successfully.
            RilevaEInvia(chkBoxEmailRenrerel.Checked, true);
        }

        #endregion

        #region scelta del mittente e servizi supplementari

        /// <summary>
        /// Il servizio e-mail * richiede i servizi supplementari attivi; se la prova non è ancora
        /// usata, chiede se avviarla.
        /// </summary>
        private bool ConsentiServizioEmail()
        {
            // Refreshes the remote subscription dates first; the result is not used here because
            // ServiziAttivi reads the refreshed state.
            General.LeggiDateRemote();
            if (General.ServiziAttivi())
                return true;
            // A trial year below 1000 means the trial was never started, for example
            // DateTime.MinValue with year 1. The conditions short-circuit: the question is asked
            // only online with no trial yet, AvviaProva runs only on Yes, and the services must be
            // active afterwards.
            if (General.Online && General.DataProvaServizi.Year < 1000 &&
                MessageBox.Show(this,
                    Testo("Avviare ora il periodo di prova gratuito di 2 mesi dei servizi supplementari?",
                        "Start the free 2-month trial of the additional services now?"), Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes &&
                General.AvviaProva() && General.ServiziAttivi())
            {
                AggiungiLog(Testo("Periodo di prova dei servizi supplementari avviato.",
                    "Trial of the additional services started."));
                return true;
            }

            // Reached when the services are inactive and the trial was not or could not be
            // started.
            MessageBox.Show(this,
                Testo("Il servizio e-mail * richiede i servizi supplementari: vedere ? > Registrazione e sottoscrizione.",
                    "The * e-mail service needs the additional services: see ? > Registration and subscription."),
                Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return false;
        }

        private void ImpostaServizioEmail(CheckBox servizio, CheckBox mittente)
        {
            // Only turning the service on is checked. Unchecking it here raises its CheckedChanged
            // again, and that nested call runs with Checked false.
            if (servizio.Checked && !ConsentiServizioEmail())
                servizio.Checked = false;
            // The own-sender box is set to the opposite. Its handler then sets the service box to
            // the value it already has, so no further event fires and the pair settles. Example:
            // the user checks the service while it is not allowed; the service goes back to
            // unchecked and the own-sender box ends checked.
            mittente.Checked = !servizio.Checked;
        }

        private void chkBoxEmailMittenteCountdown_CheckedChanged(object sender, EventArgs e)
        {
            // The two boxes of a mode behave like a pair of radio buttons: one is always the
            // opposite of the other.
            chkBoxEmailMeldeNoTimePeriod.Checked = !chkBoxEmailMittenteCountdown.Checked;
        }

        private void chkBoxEmailMeldeNoTimePeriod_CheckedChanged(object sender, EventArgs e)
        {
            ImpostaServizioEmail(chkBoxEmailMeldeNoTimePeriod, chkBoxEmailMittenteCountdown);
        }

        private void chkBoxMiaEmailMittente_CheckedChanged(object sender, EventArgs e)
        {
            chkBoxEmailRenrerel.Checked = !chkBoxMiaEmailMittente.Checked;
        }

        private void chkBoxEmailRenrerel_CheckedChanged(object sender, EventArgs e)
        {
            ImpostaServizioEmail(chkBoxEmailRenrerel, chkBoxMiaEmailMittente);
        }

        private void timerSystemJob_Tick(object sender, EventArgs e)
        {
            // Nothing changes when the remote dates cannot be read, so being offline never turns a
            // service off; the same holds while the services are active.
            if (!General.LeggiDateRemote() || General.ServiziAttivi())
                return;
            foreach (var servizio in new[] {chkBoxEmailMeldeNoTimePeriod, chkBoxEmailRenrerel})
            {
                if (!servizio.Checked)
                    continue;
                // Unchecking runs ImpostaServizioEmail, which checks the matching own-sender box;
                // one log line is written for each service turned off.
                servizio.Checked = false;
                AggiungiLog(Testo("Servizi supplementari terminati: l'invio torna alla propria e-mail mittente.",
                    "Additional services ended: sending goes back to your own sender e-mail."));
            }
        }

        private void registrazioneESottoscrizioneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Refreshes the remote dates before the dialog opens; the using block disposes the
            // dialog after it closes.
            General.LeggiDateRemote();
            using (var sottoscrizione = new FrmSottoscrizione())
            {
                sottoscrizione.ShowDialog(this);
            }
        }

        private void TimerDisplayStatus_Tick(object sender, EventArgs e)
        {
            // Updated on every tick, so both pictures follow the current online state and the last
            // send result.
            pctBoxInternetMissing.Visible = !General.Online;
            pctBoxErroreConnessione.Visible = _invioFallito;
        }

        #endregion

        #region lingua

        /// <summary>
        /// Imposta ogni testo visibile della finestra e del menu dell'area di notifica nella lingua
        /// scelta; i testi italiani sono quelli della finestra di progettazione.
        /// </summary>
        private void ApplicaLingua()
        {
            // Rebuilt on each call; each key is the control or menu item object itself, and the
            // value is its English text.
            var testiInglesi = new Dictionary<object, string>
            {
                {mostraToolStripMenuItem, "Show"},
                {cancellaToolStripMenuItem, "Delete"},
                {toolStripMenuItemEnd, "Exit"},
                {configurazioneToolStripMenuItem, "Settings"},
                {toolStripMenuItemLanguage, "Language"},
                {ToolStripMenuItemOpzioni, "Options"},
                {ToolStripMenuItemSistema, "System"},
                {descrizioneToolStripMenuItem, "Description"},
                {aiutoInLineaToolStripMenuItem, "Online help"},
                {supportoToolStripMenuItem, "Support"},
                {controllaAggiornamentiToolStripMenuItem, "Check for updates"},
                {registrazioneESottoscrizioneToolStripMenuItem, "Registration and subscription"},
                {toolStripMenuLicenza, "License"},
                {informazioniSuIPviaEmailToolStripMenuItem, "About IPviaEmail"},
                {toolStripMenuContatto, "Contact"},
                {toolStripMenuItemInterfaccia, "Interface"},
                {toolStripMenuItemTermina, "Exit"},
                {lblEmailTo, "Destination e-mail address:"},
                {lblFrom, "Sender e-mail address:"},
                {lblPortaSMTP, "SMTP port:"},
                {lblObject, "Subject _:"},
                {lblContent, "Content:"},
                {chkAllegaSystemInfo, "System\r\n information"},
                {lblInviaAllaVariazione, "Send when the IP changes"},
                {lblformattoOra, "Minutes"},
                {lblRilevamentoIP, "IP check in:"},
                {chkBoxMiaEmailMittente, "Use my sender e-mail"},
                {chkBoxEmailRenrerel, "Use service e-mail"},
                {lblInviaAdIntervalli, "Send at time intervals"},
                {lblCountDown, "IP sent in:"},
                {chkBoxEmailMittenteCountdown, "Use my sender e-mail"},
                {chkBoxEmailMeldeNoTimePeriod, "Use service e-mail"},
                {btnSend, "Detect IP and send now"}
            };
            var inglese = Global.Lingua == Global.EnumLanguage.English;
            foreach (var voce in testiInglesi)
            {
                // Each key is either a Control or a ToolStripItem; the one cast that succeeds
                // decides which Text property is read and written.
                var controllo = voce.Key as Control;
                var elemento = voce.Key as ToolStripItem;
                // The first call runs from FrmMain_Load before any English text is set, so the
                // stored text is the designer's Italian.
                if (!_testiItaliani.ContainsKey(voce.Key))
                    _testiItaliani[voce.Key] = controllo != null ? controllo.Text : elemento.Text;
                var testo = inglese ? voce.Value : _testiItaliani[voce.Key];
                if (controllo != null)
                    controllo.Text = testo;
                else
                    elemento.Text = testo;
            }

            // The tooltip is not in the dictionary, so it is switched separately, with the Italian
            // text captured in the constructor.
            toolTipMain.SetToolTip(mskTxtBxPorta,
                inglese ? "SMTP server port: usually 587 (STARTTLS) or 25." : _tooltipPortaItaliano);
        }

        private void ScegliLingua(Global.EnumLanguage lingua)
        {
            // Order matters: the language is set before the texts are applied and before saving,
            // because SalvaImpostazioni stores Global.Lingua.
            Global.Lingua = lingua;
            ApplicaLingua();
            SalvaImpostazioni();
        }

        private void englishToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ScegliLingua(Global.EnumLanguage.English);
        }

        private void ToolStripMenuFlagEnglish_Click(object sender, EventArgs e)
        {
            ScegliLingua(Global.EnumLanguage.English);
        }

        private void italianoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ScegliLingua(Global.EnumLanguage.Italiano);
        }

        private void ToolStripMenuFlagItaliano_Click(object sender, EventArgs e)
        {
            ScegliLingua(Global.EnumLanguage.Italiano);
        }

        private void contextMenuStripNotify_Opening(object sender, CancelEventArgs e)
        {
            // Applies the texts again each time the notification menu opens.
            ApplicaLingua();
        }

        #endregion

        #region area di notifica e uscita

        private void MostraFinestra()
        {
            // Show comes before the state change, so a hidden window that was minimized comes back
            // at normal size and in front.
            Show();
            WindowState = FormWindowState.Normal;
            Activate();
        }

        private void notifyIconIPviaEmail_MouseClick(object sender, MouseEventArgs e)
        {
            // Only the left button toggles the window; the right button is left to the
            // notification context menu.
            if (e.Button != MouseButtons.Left)
                return;
            if (Visible)
                Hide();
            else
                MostraFinestra();
        }

        private void toolStripMenuItemInterfaccia_Click(object sender, EventArgs e)
        {
            MostraFinestra();
        }

        private void toolStripMenuItemTermina_Click(object sender, EventArgs e)
        {
            // The flag is set before Close, so FormClosing treats this close as a real exit.
            _esci = true;
            Close();
        }

        private void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // La chiusura dell'utente nasconde la finestra nell'area di notifica; si esce con Esci.
            if (e.CloseReason == CloseReason.UserClosing && !_esci)
            {
                e.Cancel = true;
                Hide();
                return;
            }

            SalvaImpostazioni();
            // Hides the tray icon as the program closes, so it does not stay in the notification
            // area.
            notifyIconIPviaEmail.Visible = false;
        }

        private void FrmMain_Deactivate(object sender, EventArgs e)
        {
            // After focus is lost the timer waits for the window to be minimized, then hides it.
            TimerScreenSaver.Start();
        }

        private void FrmMain_Activated(object sender, EventArgs e)
        {
            TimerScreenSaver.Stop();
        }

        private void TimerScreenSaver_Tick(object sender, EventArgs e)
        {
            // A window that is not minimized is left alone, and the timer keeps running until it
            // is minimized or the window is activated again.
            if (WindowState != FormWindowState.Minimized)
                return;
            TimerScreenSaver.Stop();
            Hide();
        }

        private void timerNotifyIcon_Tick(object sender, EventArgs e)
        {
            var testo = txtIPObject.Text;
            if (rdOn.Checked)
                testo += Testo(" - invio tra ", " - sending in ") + lblCountDownInvio.Text;
            notifyIconIPviaEmail.Text = testo.Length > 63 ? testo.Substring(0, 63) : testo;
        }

        #endregion

        #region menu ? e Impostazioni

        private void fileToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void configurazioneToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void descrizioneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show(this,
                Testo("IP via Email rileva l'indirizzo IP pubblico di questo computer e lo invia per e-mail: " +
                      "subito, a intervalli di tempo o quando cambia.",
                    "IP via Email finds this computer's public IP address and e-mails it: " +
                    "now, at time intervals or when it changes."), descrizioneToolStripMenuItem.Text);
        }

        private void toolStripMenuLicenza_Click(object sender, EventArgs e)
        {
            MessageBox.Show(this,
                Testo("Il programma è fornito così com'è, senza garanzie. I servizi supplementari (e-mail *) " +
                      "sono concessi in prova per 2 mesi, poi con la sottoscrizione.",
                    "The program is provided as is, without warranty. The additional services (* e-mail) " +
                    "are granted as a 2-month trial, then by subscription."), toolStripMenuLicenza.Text);
        }

        private void informazioniSuIPviaEmailToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var assembly = Assembly.GetExecutingAssembly();
            var copyright = (AssemblyCopyrightAttribute) Attribute.GetCustomAttribute(assembly,
                typeof(AssemblyCopyrightAttribute));
            MessageBox.Show(this,
                Application.ProductName + Global.NewRow + Testo("Versione ", "Version ") +
                assembly.GetName().Version + Global.NewRow + copyright.Copyright,
                informazioniSuIPviaEmailToolStripMenuItem.Text);
        }

        private void supportoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtbSupport.Text = Testo("Supporto: scrivere con ? > Contatto, indicando la versione del programma " +
                                    "e le righe del log (File > Log > Mostra).",
                "Support: write through ? > Contact, with the program's version " +
                "and the log lines (File > Log > Show).");
            // Each click toggles the support text; BringToFront places it over the controls it
            // overlaps.
            rtbSupport.Visible = !rtbSupport.Visible;
            rtbSupport.BringToFront();
        }

        private void aiutoInLineaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The page name is appended to the base URL held in the settings.
            General.AvviaBrowser(Settings.Default.UrlServizi + "Aiuto.aspx");
        }

        private void toolStripMenuContatto_Click(object sender, EventArgs e)
        {
            General.AvviaBrowser(Settings.Default.UrlServizi + "Contatto.aspx");
        }

        private void controllaAggiornamentiToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Version ultima;
            string esito;
            if (!Version.TryParse(General.UltimaVersione(), out ultima))
                esito = Testo("Server degli aggiornamenti non raggiungibile.", "Update server not reachable.");
            else if (ultima > Assembly.GetExecutingAssembly().GetName().Version)
                esito = Testo("È disponibile la nuova versione ", "A new version is available: ") + ultima;
            else
                esito = Testo("IP via Email è aggiornato.", "IP via Email is up to date.");
            AggiungiLog(esito);
            MessageBox.Show(this, esito, controllaAggiornamentiToolStripMenuItem.Text);
        }

        private void ToolStripMenuItemOpzioni_Click(object sender, EventArgs e)
        {
            var avvio = MessageBox.Show(this,
                Testo("Avviare IP via Email all'avvio del sistema?", "Start IP via Email with the system?"),
                ToolStripMenuItemOpzioni.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            try
            {
                // CreateSubKey opens the key or creates it if missing. The path is quoted so a
                // path with spaces still starts correctly, and DeleteValue with false does not
                // throw when the value is absent.
                using (var chiave = Registry.CurrentUser.CreateSubKey(ChiaveAvvio))
                {
                    if (avvio == DialogResult.Yes)
                        chiave.SetValue("IPviaEmail", "\"" + Application.ExecutablePath + "\"");
                    else
                        chiave.DeleteValue("IPviaEmail", false);
                }
            }
            catch (Exception ex)
            {
                AggiungiLog(ex.Message);
            }
        }

        private void ToolStripMenuItemSistema_Click(object sender, EventArgs e)
        {
            MessageBox.Show(this, General.InfoSistema(), ToolStripMenuItemSistema.Text);
        }

        #endregion

        #region piccoli controlli

        private void lblPassword_Click(object sender, EventArgs e)
        {
            // '\0' turns off masking, so each click switches between showing the password and
            // hiding it behind '*'.
            txtPassword.PasswordChar = txtPassword.PasswordChar == '*' ? '\0' : '*';
        }

        private void btnRiduciEspandi_Click(object sender, EventArgs e)
        {
            // Expanding saves the normal height, then stretches the box down to 6 pixels above the
            // log box; with the content top at 200 and the log top at 400 the height becomes 194.
            if (_altezzaContenuto == 0)
            {
                _altezzaContenuto = txtContent.Height;
                txtContent.Height = txtInfo.Top - 6 - txtContent.Top;
                // Both are brought to the front because the stretched box covers other controls,
                // and the button must stay clickable to shrink it again.
                txtContent.BringToFront();
                btnRiduciEspandi.BringToFront();
            }
            else
            {
                txtContent.Height = _altezzaContenuto;
                // Reset to zero so the next click expands again.
                _altezzaContenuto = 0;
            }
        }

        private void txtObject_Leave(object sender, EventArgs e)
        {
            // Saved on leaving the box, so edits to the subject and the content are kept even
            // without sending.
            SalvaImpostazioni();
        }

        private void txtContent_Leave(object sender, EventArgs e)
        {
            SalvaImpostazioni();
        }

        #endregion

        #region pulsanti nascosti di sviluppo

        /// <summary>
        /// Runs a development action and logs its exception message instead of letting it reach the
        /// UI.
        /// </summary>
        private void EseguiDbg(Action azione)
        {
            try
            {
                azione();
            }
            catch (Exception ex)
            {
                AggiungiLog(ex.Message);
            }
        }

        /// <summary>
        /// Names are process names without ".exe"; every running process with each name is killed.
        /// </summary>
        private static void ChiudiProcessi(params string[] nomi)
        {
            foreach (var nome in nomi)
            foreach (var processo in Process.GetProcessesByName(nome))
                processo.Kill();
        }

        private void btnDebug_Click(object sender, EventArgs e)
        {
            // Writes the current remote subscription state to the log, in a single line.
            AggiungiLog("Debug: online=" + General.Online + ", registrazione=" + General.DataRegistrazione +
                        ", prova=" + General.DataProvaServizi + ", scadenza=" +
                        General.DataScadenzaSottoscrizione + ", remoto=" + General.DataInRemoto +
                        ", servizi attivi=" + General.ServiziAttivi());
        }

        private void btnReclam_Click(object sender, EventArgs e)
        {
            // Toggles the subscription page whatever the services state is.
            webBrowserSottoscrizione.Visible = !webBrowserSottoscrizione.Visible;
        }

        private void btnCloseDisplayObj_Click(object sender, EventArgs e)
        {
            rtbSupport.Visible = false;
            webBrowserSottoscrizione.Visible = false;
            pctBoxInternetMissing.Visible = false;
            pctBoxErroreConnessione.Visible = false;
        }

        private void btnScreenLock_Click(object sender, EventArgs e)
        {
            // Locks the Windows session through the user32 LockWorkStation entry point.
            EseguiDbg(() => Process.Start("rundll32.exe", "user32.dll,LockWorkStation"));
        }

        private void btnStartWorkDbg_Click(object sender, EventArgs e)
        {
            // Makes the interval deadline due now, so the next tick of timerCountDown sends.
            _prossimoInvio = DateTime.Now;
        }

        private void btnCloseBrwsDbg_Click(object sender, EventArgs e)
        {
            EseguiDbg(() => ChiudiProcessi("microsoftEdge", "iexplore", "chrome", "firefox"));
        }

        private void btnCloseChrome_Click(object sender, EventArgs e)
        {
            EseguiDbg(() => ChiudiProcessi("chrome"));
        }

        private void btnStartupFolder_Click(object sender, EventArgs e)
        {
            // Opens the current user's Startup folder in the shell.
            EseguiDbg(() => Process.Start(Environment.GetFolderPath(Environment.SpecialFolder.Startup)));
        }

        private void btnProcStart_Click(object sender, EventArgs e)
        {
            // Opens the subscription URL in the external browser instead of the embedded control.
            General.AvviaBrowser(General.sWebBrowserURL);
        }

        private void btnAudioTest_Click(object sender, EventArgs e)
        {
            EseguiDbg(() => SystemSounds.Beep.Play());
        }

        private void btnCancellaCronologia_Click(object sender, EventArgs e)
        {
            // Clears only the box; the log file stays, unlike with the Delete menu item.
            txtInfo.Clear();
        }

        #endregion
    }
}
