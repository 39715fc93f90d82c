/*
 * Tests sending the IP by e-mail from the main window, driving it the way the user would. Each
 * test opens a window from the shared Ambiente fixture, which every class in the "Ambiente"
 * collection uses. It sets controls and calls event handlers by name through Ambiente.Campo and
 * Ambiente.Invoca. It then checks the captured outgoing messages and the text in txtInfo.
 */
#region

using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

#endregion

namespace IPviaEmail.Tests
{
    [Collection("Ambiente")]
    public class InvioTests
    {
        private readonly Ambiente _ambiente;

        public InvioTests(Ambiente ambiente)
        {
            _ambiente = ambiente;
        }

        [Fact]
        public void InviaAdessoConInformazioniSulSistema()
        {
            using (var finestra = _ambiente.Avvia())
            {
                // Snapshot of the messages before the send, so Nuovi(prima) returns only this
                // test's messages; Single then fails on zero or several.
                var prima = _ambiente.Messaggi();
                Ambiente.Campo<TextBox>(finestra, "txtObject").Text = "casa";
                Ambiente.Campo<CheckBox>(finestra, "chkAllegaSystemInfo").Checked = true;
                // The send button is expected to be disabled once the click has run.
                Ambiente.Invoca(finestra, "btnSend_Click");

                Assert.False(Ambiente.Campo<Button>(finestra, "btnSend").Enabled);
                var messaggio = _ambiente.Nuovi(prima).Single();
                Assert.Contains("Subject: IP 127.0.0.1 casa", messaggio);
                Assert.Contains("To: io@esempio.org", messaggio);
                // Ticking chkAllegaSystemInfo is what adds the InfoSistema.txt attachment.
                Assert.Contains("filename=InfoSistema.txt", messaggio);
                Assert.Contains("E-mail inviata a io@esempio.org: IP 127.0.0.1 casa",
                    Ambiente.Campo<TextBox>(finestra, "txtInfo").Text);
            }
        }

        [Fact]
        public void DestinatarioVuotoVieneRegistratoENonInvia()
        {
            using (var finestra = _ambiente.Avvia())
            {
                var prima = _ambiente.Messaggi();
                Ambiente.Campo<TextBox>(finestra, "txtEmailTo").Text = "";
                Ambiente.Invoca(finestra, "btnSend_Click");
                // The status timer tick is run by hand after the failed send, before the error
                // icon is checked.
                Ambiente.Invoca(finestra, "TimerDisplayStatus_Tick");

                Assert.Empty(_ambiente.Nuovi(prima));
                Assert.Contains("Invio e-mail non riuscito", Ambiente.Campo<TextBox>(finestra, "txtInfo").Text);
                Assert.True(Ambiente.Campo<PictureBox>(finestra, "pctBoxErroreConnessione").Visible);
            }
        }

        [Fact]
        public void LogMostraECancella()
        {
            using (var finestra = _ambiente.Avvia())
            {
                var info = Ambiente.Campo<TextBox>(finestra, "txtInfo");
                // The detection tick writes an "IP rilevato" line to the log; clearing the box
                // afterwards means the text can only come back from the log through the Mostra
                // handler.
                Ambiente.Invoca(finestra, "timerRilevamentoIPxClient_Tick");
                info.Clear();
                Ambiente.Invoca(finestra, "mostraToolStripMenuItem_Click");
                Assert.Contains("IP rilevato: IP 127.0.0.1", info.Text);

                // Cancella is expected both to delete the log file and to empty the box.
                Ambiente.Invoca(finestra, "cancellaToolStripMenuItem_Click");
                Assert.False(File.Exists(General.FileLog));
                Assert.Equal("", info.Text);
            }
        }
    }
}
