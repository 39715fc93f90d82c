/*
 * Checks what the main window shows right after start-up and that closing it keeps what was typed.
 * Each test gets its window from the shared Ambiente. Ambiente resets the settings, points them at
 * a new services server and the local SMTP server, and shows the form so that Load runs. Private
 * controls and handlers are reached by name through reflection.
 */
#region

using System.Linq;
using System.Windows.Forms;
using IPviaEmail.Properties;
using Xunit;

#endregion

namespace IPviaEmail.Tests
{
    [Collection("Ambiente")]
    public class AvvioTests
    {
        private readonly Ambiente _ambiente;

        public AvvioTests(Ambiente ambiente)
        {
            _ambiente = ambiente;
        }

        [Fact]
        public void AvvioRipristinaLeImpostazioniEApreLaSottoscrizione()
        {
            using (var finestra = _ambiente.Avvia())
            {
                Assert.Equal("io@esempio.org", Ambiente.Campo<TextBox>(finestra, "txtEmailTo").Text);
                Assert.Equal("Indirizzo e-mail di destinazione:", Ambiente.Campo<Label>(finestra, "lblEmailTo").Text);

                Form dialogo = null;
                // The watcher must be armed before the click. The menu handler opens the dialog
                // modally, so Invoca returns only after the timer has captured the dialog and
                // closed it with OK.
                Ambiente.QuandoModale(DialogResult.OK, f => dialogo = f);
                Ambiente.Invoca(finestra, "registrazioneESottoscrizioneToolStripMenuItem_Click");
                Assert.IsType<FrmSottoscrizione>(dialogo);
                Assert.Equal("Registrazione e Sottoscrizione", dialogo.Text);
            }
        }

        [Fact]
        public void EsciSalvaICampiPerIlProssimoAvvio()
        {
            using (var finestra = _ambiente.Avvia())
            {
                Ambiente.Campo<TextBox>(finestra, "txtObject").Text = "ufficio";
                Ambiente.Invoca(finestra, "toolStripMenuItemTermina_Click");
                Assert.False(finestra.Visible);
            }

            // Reload reads the settings back from storage. The assertion therefore holds only if
            // the exit handler saved Oggetto, not merely kept it in memory.
            Settings.Default.Reload();
            Assert.Equal("ufficio", Settings.Default.Oggetto);
            // This window is built directly rather than through Avvia, so the settings are not
            // reset and Load must fill the field from what was saved.
            using (var finestra = new FrmMain())
            {
                finestra.Show();
                Assert.Equal("ufficio", Ambiente.Campo<TextBox>(finestra, "txtObject").Text);
            }
        }
    }
}
