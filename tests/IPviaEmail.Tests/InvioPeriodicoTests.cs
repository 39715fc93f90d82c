/*
 * Tests the main window's sending modes by calling its timer and click handlers directly instead
 * of waiting on real timers, then counts the messages delivered to the local maildir. The periodic
 * mode is expected to send when its countdown runs out. The detection mode is expected to send
 * only when the detected address differs from the last one sent. Bad intervals are replaced, and
 * the supplementary e-mail service is expected to turn on only after a trial is accepted. All
 * tests share one Ambiente and never run in parallel.
 */
#region

using System;
using System.Linq;
using System.Windows.Forms;
using IPviaEmail.Properties;
using Xunit;

#endregion

namespace IPviaEmail.Tests
{
    [Collection("Ambiente")]
    public class InvioPeriodicoTests
    {
        private readonly Ambiente _ambiente;

        public InvioPeriodicoTests(Ambiente ambiente)
        {
            _ambiente = ambiente;
        }

        [Fact]
        public void InvioAIntervalliAllaScadenzaDelCountDown()
        {
            using (var finestra = _ambiente.Avvia())
            {
                // This is a snapshot of the maildir taken before anything is sent. Nuovi compares
                // against it, so later counts include only this test's messages and are cumulative
                // from here.
                var prima = _ambiente.Messaggi();
                var countDown = Ambiente.Campo<Label>(finestra, "lblCountDownInvio");
                // With an interval of 00:01, one tick should leave the countdown just under a
                // minute (00:00:5x) and send nothing yet.
                Ambiente.Campo<MaskedTextBox>(finestra, "mskTxtTime").Text = "00:01";
                Ambiente.Campo<RadioButton>(finestra, "rdOn").Checked = true;
                Ambiente.Invoca(finestra, "timerCountDown_Tick");
                Assert.Empty(_ambiente.Nuovi(prima));
                Assert.StartsWith("00:00:5", countDown.Text);

                // After btnStartWorkDbg_Click, the next tick must deliver exactly one message. The
                // tick after that must show the countdown restarted just under a minute.
                Ambiente.Invoca(finestra, "btnStartWorkDbg_Click");
                Ambiente.Invoca(finestra, "timerCountDown_Tick");
                Assert.Single(_ambiente.Nuovi(prima));
                Ambiente.Invoca(finestra, "timerCountDown_Tick");
                Assert.StartsWith("00:00:5", countDown.Text);
                Ambiente.Invoca(finestra, "timerNotifyIcon_Tick");
                Assert.StartsWith("IP 127.0.0.1 - invio tra 00:00:5",
                    Ambiente.Campo<NotifyIcon>(finestra, "notifyIconIPviaEmail").Text);

                // Turning periodic sending off must clear the countdown and stop its timer at
                // once, without waiting for another tick.
                Ambiente.Campo<RadioButton>(finestra, "rdOff").Checked = true;
                Assert.Equal("--:--:--", countDown.Text);
                Assert.False(Ambiente.Campo<Timer>(finestra, "timerCountDown").Enabled);
            }
        }

        [Fact]
        public void InvioAllaVariazioneSoloSeLIPCambia()
        {
            using (var finestra = _ambiente.Avvia())
            {
                var prima = _ambiente.Messaggi();
                Ambiente.Campo<RadioButton>(finestra, "rdRilevamentoOn").Checked = true;
                // Each round is one lblInvio_Click followed by one detection tick. Because every
                // count is taken against the same snapshot, the second round's single message
                // means it sent nothing new.
                Ambiente.Invoca(finestra, "lblInvio_Click");
                Ambiente.Invoca(finestra, "timerCountDownRilevamento_Tick");
                Assert.Single(_ambiente.Nuovi(prima));

                Ambiente.Invoca(finestra, "lblInvio_Click");
                Ambiente.Invoca(finestra, "timerCountDownRilevamento_Tick");
                Assert.Single(_ambiente.Nuovi(prima));

                // Changing the remembered address in memory makes the next detection look like a
                // change of IP. That round must therefore add a second message.
                Settings.Default.UltimoIPInviato = "192.0.2.1";
                Ambiente.Invoca(finestra, "lblInvio_Click");
                Ambiente.Invoca(finestra, "timerCountDownRilevamento_Tick");
                Assert.Equal(2, _ambiente.Nuovi(prima).Length);
                // After Reload, the remembered address must be the one just sent, which shows it
                // was saved and not only held in memory.
                Settings.Default.Reload();
                Assert.Equal("127.0.0.1", Settings.Default.UltimoIPInviato);
            }
        }

        [Fact]
        public void IntervalloNulloONonValidoVieneRifiutato()
        {
            using (var finestra = _ambiente.Avvia())
            {
                var tempo = Ambiente.Campo<MaskedTextBox>(finestra, "mskTxtTime");
                // Each edit is wrapped as a user would make it, with Enter before the text changes
                // and Leave after. A zero interval and an impossible 75 minutes must both become
                // 01:00, while a valid 00:30 is saved to TempoInvio.
                Ambiente.Invoca(finestra, "mskTxtTime_Enter");
                tempo.Text = "00:00";
                Ambiente.Invoca(finestra, "mskTxtTime_Leave");
                Assert.Equal("01:00", tempo.Text);
                tempo.Text = "00:75";
                Ambiente.Invoca(finestra, "mskTxtTime_Leave");
                Assert.Equal("01:00", tempo.Text);
                tempo.Text = "00:30";
                Ambiente.Invoca(finestra, "mskTxtTime_Leave");
                Settings.Default.Reload();
                Assert.Equal("00:30", Settings.Default.TempoInvio);

                var minuti = Ambiente.Campo<MaskedTextBox>(finestra, "mskTxtTimeRilevamento");
                Ambiente.Invoca(finestra, "mskTxtTimeRilevamento_Enter");
                // The detection interval follows the same rule: 00 minutes is replaced by 05.
                minuti.Text = "00";
                Ambiente.Invoca(finestra, "mskTxtTimeRilevamento_Leave");
                Assert.Equal("05", minuti.Text);
            }
        }

        [Fact]
        public void ServizioEmailSoloConIServiziSupplementari()
        {
            using (var finestra = _ambiente.Avvia())
            {
                var servizio = Ambiente.Campo<CheckBox>(finestra, "chkBoxEmailRenrerel");
                var mittente = Ambiente.Campo<CheckBox>(finestra, "chkBoxMiaEmailMittente");

                // Two watchers are armed before the checkbox changes. The first answers No to the
                // trial question and the second acknowledges the notice that follows with OK. Each
                // watcher skips windows that already have an answer.
                var domanda = Ambiente.QuandoModale(DialogResult.No);
                var avviso = Ambiente.QuandoModale(DialogResult.OK);
                servizio.Checked = true;
                Assert.Contains("periodo di prova gratuito di 2 mesi", domanda());
                Assert.Contains("Registrazione e sottoscrizione", avviso());
                Assert.False(servizio.Checked);
                Assert.True(mittente.Checked);
                // Year 1 is the default DateTime, so refusing the trial leaves no trial start on
                // record.
                Assert.Equal(1, General.DataProvaServizi.Year);

                // Answering Yes asks the services server to start the trial. The server used here
                // records the start at the time of the request, so the trial date is today.
                Ambiente.QuandoModale(DialogResult.Yes);
                servizio.Checked = true;
                Assert.True(servizio.Checked);
                Assert.False(mittente.Checked);
                Assert.Equal(DateTime.Today, General.DataProvaServizi.Date);

                var prima = _ambiente.Messaggi();
                Ambiente.Campo<RadioButton>(finestra, "rdRilevamentoOn").Checked = true;
                Ambiente.Invoca(finestra, "lblInvio_Click");
                Ambiente.Invoca(finestra, "timerCountDownRilevamento_Tick");
                // Avvia pointed the relay port at the same local SMTP server, so mail sent through
                // the service lands in the same maildir with the service's sender address.
                Assert.Contains("From: ipviaemail@localhost", _ambiente.Nuovi(prima).Single());
            }
        }
    }
}
