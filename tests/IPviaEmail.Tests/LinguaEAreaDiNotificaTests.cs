/*
 * Tests the flag menus that switch language, the notification-area icon, and the Options menu that
 * adds or removes start-up with the system. Handlers that open a modal box are preceded by
 * Ambiente.QuandoModale with the answer to give. Its return value is a function, read after the
 * handler returns, that yields the box's message text. The notification test disposes the window
 * itself, so it skips the using block the other tests use.
 */
#region

using System.Windows.Forms;
using IPviaEmail.Properties;
using Microsoft.Win32;
using Xunit;

#endregion

namespace IPviaEmail.Tests
{
    [Collection("Ambiente")]
    public class LinguaEAreaDiNotificaTests
    {
        private readonly Ambiente _ambiente;

        public LinguaEAreaDiNotificaTests(Ambiente ambiente)
        {
            _ambiente = ambiente;
        }

        [Fact]
        public void LeBandiereCambianoLaLinguaDiFinestraMenuEMessaggi()
        {
            using (var finestra = _ambiente.Avvia())
            {
                // After the English flag, the window labels, the button and the tray menu entries
                // are all expected to be translated, not only the labels.
                Ambiente.Invoca(finestra, "ToolStripMenuFlagEnglish_Click");
                Assert.Equal("Destination e-mail address:", Ambiente.Campo<Label>(finestra, "lblEmailTo").Text);
                Assert.Equal("Detect IP and send now", Ambiente.Campo<Button>(finestra, "btnSend").Text);
                Assert.Equal("Interface", Ambiente.Campo<ToolStripMenuItem>(finestra, "toolStripMenuItemInterfaccia").Text);
                Assert.Equal("Exit", Ambiente.Campo<ToolStripMenuItem>(finestra, "toolStripMenuItemTermina").Text);
                var messaggio = Ambiente.QuandoModale(DialogResult.OK);
                Ambiente.Invoca(finestra, "descrizioneToolStripMenuItem_Click");
                Assert.StartsWith("IP via Email finds this computer's public IP address", messaggio());
                // Reload rereads the saved settings, so this checks that the language choice was
                // persisted, not just held in memory.
                Settings.Default.Reload();
                Assert.Equal("English", Settings.Default.Lingua);

                Ambiente.Invoca(finestra, "ToolStripMenuFlagItaliano_Click");
                Assert.Equal("Indirizzo e-mail di destinazione:", Ambiente.Campo<Label>(finestra, "lblEmailTo").Text);
                Assert.Equal("Esci", Ambiente.Campo<ToolStripMenuItem>(finestra, "toolStripMenuItemTermina").Text);
                messaggio = Ambiente.QuandoModale(DialogResult.OK);
                Ambiente.Invoca(finestra, "descrizioneToolStripMenuItem_Click");
                Assert.StartsWith("IP via Email rileva l'indirizzo IP pubblico", messaggio());
            }

            // Starting a new window with the English argument must show English labels without any
            // flag click.
            using (var finestra = _ambiente.Avvia(Global.EnumLanguage.English))
            {
                Assert.Equal("Sender e-mail address:", Ambiente.Campo<Label>(finestra, "lblFrom").Text);
            }
        }

        [Fact]
        public void AreaDiNotificaChiusuraEUscita()
        {
            // Opened without using: the test ends by calling Termina and checking IsDisposed.
            var finestra = _ambiente.Avvia();
            // Arguments are button, click count, x, y and wheel delta: one left click at the
            // origin.
            var clicSinistro = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
            // A left click on the icon toggles visibility: the first hides the window, the second
            // shows it again.
            Ambiente.Invoca(finestra, "notifyIconIPviaEmail_MouseClick", clicSinistro);
            Assert.False(finestra.Visible);
            Ambiente.Invoca(finestra, "notifyIconIPviaEmail_MouseClick", clicSinistro);
            Assert.True(finestra.Visible);

            // Closing is expected only to hide the window, leaving it undisposed so the
            // Interfaccia entry can show it again.
            finestra.Close();
            Assert.False(finestra.IsDisposed);
            Assert.False(finestra.Visible);
            Ambiente.Invoca(finestra, "toolStripMenuItemInterfaccia_Click");
            Assert.True(finestra.Visible);

            // In this test only the Termina entry disposes the window.
            Ambiente.Invoca(finestra, "toolStripMenuItemTermina_Click");
            Assert.True(finestra.IsDisposed);
        }

        [Fact]
        public void OpzioniScriveERimuoveLAvvioConIlSistema()
        {
            using (var finestra = _ambiente.Avvia())
            {
                // Per-user Run key, whose values Windows launches at logon.
                const string chiave = @"Software\Microsoft\Windows\CurrentVersion\Run";
                // Answering Yes to the Options prompt must write the executable path in quotes
                // under the IPviaEmail value; the quotes keep a path with spaces as one command.
                Ambiente.QuandoModale(DialogResult.Yes);
                Ambiente.Invoca(finestra, "ToolStripMenuItemOpzioni_Click");
                using (var run = Registry.CurrentUser.OpenSubKey(chiave))
                {
                    Assert.Equal("\"" + Application.ExecutablePath + "\"", run.GetValue("IPviaEmail"));
                }

                // Answering No must delete the value, so GetValue returns null.
                Ambiente.QuandoModale(DialogResult.No);
                Ambiente.Invoca(finestra, "ToolStripMenuItemOpzioni_Click");
                using (var run = Registry.CurrentUser.OpenSubKey(chiave))
                {
                    Assert.Null(run.GetValue("IPviaEmail"));
                }
            }
        }
    }
}
