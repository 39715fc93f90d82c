/*
 * Tests the main window's dealings with the services server run by the Ambiente fixture. The areas
 * covered are the login tick that reads the IP as seen by the server, and the subscription dialog
 * following the trial and subscription records. Further tests cover the unreachable-server case,
 * the update check, links opened in an external browser, and the date edges of
 * General.ServiziAttivi. Tests make the server unreachable by changing the UrlServizi setting.
 * They reach dialogs through the callback given to Ambiente.QuandoModale.
 */
#region

using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using IPviaEmail.Properties;
using Xunit;

#endregion

namespace IPviaEmail.Tests
{
    [Collection("Ambiente")]
    public class ServerServiziTests
    {
        private readonly Ambiente _ambiente;

        public ServerServiziTests(Ambiente ambiente)
        {
            _ambiente = ambiente;
        }

        /// <summary>
        /// Points the services URL at localhost on the port from Ambiente.PortaLibera, with no
        /// server expected there; the change is made through the settings indexer, not saved.
        /// </summary>
        private static void ServerIrraggiungibile()
        {
            Settings.Default["UrlServizi"] = "http://localhost:" + Ambiente.PortaLibera() + "/";
        }

        /// <summary>
        /// The callback stores the dialog as it is shown, so its labels can still be read after it
        /// is answered with OK; the result stays null if no modal form appears.
        /// </summary>
        private static Form ApriSottoscrizione(FrmMain finestra)
        {
            Form dialogo = null;
            Ambiente.QuandoModale(DialogResult.OK, f => dialogo = f);
            Ambiente.Invoca(finestra, "registrazioneESottoscrizioneToolStripMenuItem_Click");
            return dialogo;
        }

        [Fact]
        public void AllAvvioMostraLIPVistoDalServer()
        {
            using (var finestra = _ambiente.Avvia())
            {
                // The login timer tick is invoked directly instead of waiting for the timer; it
                // must fill the IP box with the address the server saw and record today as the
                // registration date.
                Ambiente.Invoca(finestra, "timerUsersLogIn_Tick");
                Assert.Equal("IP 127.0.0.1", Ambiente.Campo<TextBox>(finestra, "txtIPObject").Text);
                Assert.Equal(DateTime.Today, General.DataRegistrazione.Date);
                Assert.True(Ambiente.Campo<WebBrowser>(finestra, "webBrowserSottoscrizione").Visible);
            }
        }

        [Fact]
        public void LaSottoscrizioneSegueIRegistriDelServer()
        {
            using (var finestra = _ambiente.Avvia())
            {
                var dialogo = ApriSottoscrizione(finestra);
                // Before any trial has started the dialog says the trial is not yet used.
                Assert.Contains("non ancora utilizzato", Ambiente.Campo<Label>(dialogo, "lblInfoProva").Text);

                General.AvviaProva();
                var inizio = General.DataProvaServizi;
                dialogo = ApriSottoscrizione(finestra);
                var scadenzaProva = Ambiente.Campo<Label>(dialogo, "lblDataScadenzaProva");
                // The expected trial end is the start plus two months, cut to midnight, so a start
                // at 14:20 on the 15th shows the 15th two months later at 00:00:00.
                Assert.Equal(inizio.AddMonths(2).Date.ToString("yyyy-MM-dd HH:mm:ss"), scadenzaProva.Text);

                // An expiry next year is always in the future; it is recorded on the server
                // against this machine's name.
                var scadenza = new DateTime(DateTime.Now.Year + 1, 3, 4, 5, 6, 7);
                _ambiente.Server.ImpostaScadenza(Environment.MachineName, scadenza);
                // Setting Global.Lingua directly makes the next dialog open in English without the
                // flag handlers.
                Global.Lingua = Global.EnumLanguage.English;
                dialogo = ApriSottoscrizione(finestra);
                Assert.Equal("Subscription is made and valid until:",
                    Ambiente.Campo<Label>(dialogo, "lblInfoFineSottoscrizione").Text);
                Assert.Equal(scadenza.ToString("yyyy-MM-dd HH:mm:ss"),
                    Ambiente.Campo<Label>(dialogo, "lblDataScadenzaSottoscrizione").Text);
            }
        }

        [Fact]
        public void ServerIrraggiungibileDaNonConnessoSenzaEccezioni()
        {
            using (var finestra = _ambiente.Avvia())
            {
                // With no server reachable, the login tick followed by the status tick must not
                // throw. The window must then show the no-internet icon and the placeholder IP
                // text. The dialog must report the missing connection in dark red.
                ServerIrraggiungibile();
                Ambiente.Invoca(finestra, "timerUsersLogIn_Tick");
                Ambiente.Invoca(finestra, "TimerDisplayStatus_Tick");
                Assert.True(Ambiente.Campo<PictureBox>(finestra, "pctBoxInternetMissing").Visible);
                Assert.Equal("IP xxx.xxx.xxx.xxx", Ambiente.Campo<TextBox>(finestra, "txtIPObject").Text);

                var stato = Ambiente.Campo<Label>(ApriSottoscrizione(finestra), "lblInfoFineSottoscrizione");
                Assert.Contains("Internet non è connesso", stato.Text);
                Assert.Equal(Color.DarkRed, stato.ForeColor);
            }
        }

        [Fact]
        public void ControlloAggiornamenti()
        {
            using (var finestra = _ambiente.Avvia())
            {
                var messaggio = Ambiente.QuandoModale(DialogResult.OK);
                Ambiente.Invoca(finestra, "controllaAggiornamentiToolStripMenuItem_Click");
                // Against the reachable test server the update check reports the program up to
                // date; once unreachable it reports that instead.
                Assert.Equal("IP via Email è aggiornato.", messaggio());

                ServerIrraggiungibile();
                messaggio = Ambiente.QuandoModale(DialogResult.OK);
                Ambiente.Invoca(finestra, "controllaAggiornamentiToolStripMenuItem_Click");
                Assert.Equal("Server degli aggiornamenti non raggiungibile.", messaggio());
            }
        }

        [Fact]
        public void ContattoApreIlBrowser()
        {
            // Temp file where the stub browsers write the URLs they receive. The stubs in
            // stubs/bin, five directories above the test binaries, go first on PATH, joined with
            // the Unix separator ':'.
            var registro = Path.GetTempFileName();
            var radice = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
            Environment.SetEnvironmentVariable("BROWSER_LOG", registro);
            Environment.SetEnvironmentVariable("PATH",
                Path.Combine(radice, "stubs", "bin") + ":" + Environment.GetEnvironmentVariable("PATH"));
            using (var finestra = _ambiente.Avvia())
            {
                Ambiente.Invoca(finestra, "toolStripMenuContatto_Click");
                // The browser runs as a separate process, so the log is polled for up to 50 × 100
                // ms = 5 s until something appears.
                for (var i = 0; i < 50 && File.ReadAllText(registro).Length == 0; i++)
                    Thread.Sleep(100);
                Assert.Equal(Settings.Default.UrlServizi + "Contatto.aspx", File.ReadAllText(registro).Trim());

                // The subscription link gives the program back while the browser stays open.
                var cartella = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                // A fake microsoftEdge.exe placed first on PATH appends its arguments to the log
                // and then sleeps 20 seconds.
                var browser = Path.Combine(cartella, "microsoftEdge.exe");
                Directory.CreateDirectory(cartella);
                File.WriteAllText(browser, "#!/bin/sh\necho \"$*\" >> \"$BROWSER_LOG\"\nexec sleep 20 </dev/null >/dev/null 2>&1\n");
                // chmod +x lets the script run; WaitForExit makes sure this is done before the
                // click.
                Process.Start("chmod", "+x " + browser).WaitForExit();
                var percorso = Environment.GetEnvironmentVariable("PATH");
                Environment.SetEnvironmentVariable("PATH", cartella + ":" + percorso);
                // The click must return in under 10 s while the fake browser sleeps for 20, so the
                // handler cannot be waiting for the browser to exit.
                var inizio = DateTime.Now;
                using (var dialogo = new FrmSottoscrizione())
                    Ambiente.Invoca(dialogo, "lnkPaypal_LinkClicked", new LinkLabelLinkClickedEventArgs(null));
                // PATH is restored right after the click so later launches find the usual stubs.
                Environment.SetEnvironmentVariable("PATH", percorso);
                Assert.True(DateTime.Now - inizio < TimeSpan.FromSeconds(10));
                // The log is appended to and still holds the earlier Contatto line, so the test
                // polls for "_Paypal" and then checks only the end of the text.
                for (var i = 0; i < 50 && !File.ReadAllText(registro).Contains("_Paypal"); i++)
                    Thread.Sleep(100);
                Assert.EndsWith(Settings.Default.UrlServizi + "Sottoscrizione_Paypal.aspx", File.ReadAllText(registro).Trim());
                Directory.Delete(cartella, true);
            }
        }

        [Fact]
        public void ServiziAttiviAiBordiDiProvaESottoscrizione()
        {
            // A fixed time stands in for the date read from the server; with no subscription
            // (default) only the trial counts.
            var ora = new DateTime(2026, 5, 10, 12, 0, 0);
            General.DataInRemoto = ora;
            General.DataScadenzaSottoscrizione = default(DateTime);
            // A trial begun two months less one second ago is still active; at exactly two months
            // it is not, so the trial end is exclusive.
            General.DataProvaServizi = ora.AddMonths(-2).AddSeconds(1);
            Assert.True(General.ServiziAttivi());
            General.DataProvaServizi = ora.AddMonths(-2);
            Assert.False(General.ServiziAttivi());
            // A subscription expiring at the current time still counts, one second earlier does
            // not, so the expiry is inclusive.
            General.DataScadenzaSottoscrizione = ora;
            Assert.True(General.ServiziAttivi());
            General.DataScadenzaSottoscrizione = ora.AddSeconds(-1);
            Assert.False(General.ServiziAttivi());
            General.DataScadenzaSottoscrizione = ora.AddYears(1);
            // Even with a subscription a year ahead, services are off when no remote date is known
            // (default).
            General.DataInRemoto = default(DateTime);
            Assert.False(General.ServiziAttivi());
        }
    }
}
