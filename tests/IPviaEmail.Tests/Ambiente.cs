#region

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IPviaEmail.Properties;
using Stubs;
using Xunit;

#endregion

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IPviaEmail.Tests
{
    /// <summary>
    /// What the tests share: the vendor-server stand-in in-process and aiosmtpd with a maildir, both on
    /// free loopback ports, a log folder of their own, and ways to reach the window's private parts.
    /// </summary>
    public sealed class Ambiente : IDisposable
    {
        public ServerServizi Server;
        public readonly string Maildir;
        public readonly int PortaSmtp;
        private readonly Process _smtp;
        private readonly string _cartella;

        public Ambiente()
        {
            var cartella = _cartella = Path.Combine(Path.GetTempPath(), "IPviaEmailTest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(cartella);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", cartella);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", cartella);
            PortaSmtp = PortaLibera();
            Maildir = Path.Combine(cartella, "maildir");
            _smtp = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                "-m aiosmtpd -n -l 127.0.0.1:" + PortaSmtp + " -c aiosmtpd.handlers.Mailbox " + Maildir)
            {
                UseShellExecute = false
            });
            for (var i = 0; i < 100 && !Directory.Exists(Path.Combine(Maildir, "new")); i++)
                Thread.Sleep(100);
        }

        public void Dispose()
        {
            Server?.Dispose();
            _smtp.Kill();
            Directory.Delete(_cartella, true);
        }

        public static int PortaLibera()
        {
            var ascolto = new TcpListener(IPAddress.Loopback, 0);
            ascolto.Start();
            var porta = ((IPEndPoint) ascolto.LocalEndpoint).Port;
            ascolto.Stop();
            return porta;
        }

        public string[] Messaggi()
        {
            return Directory.GetFiles(Path.Combine(Maildir, "new"));
        }

        /// <summary>
        /// The messages delivered since the list prima was taken.
        /// </summary>
        public string[] Nuovi(string[] prima)
        {
            return Messaggi().Except(prima).Select(File.ReadAllText).ToArray();
        }

        /// <summary>
        /// A new main window as the program starts it, with a new vendor server that knows nothing yet:
        /// settings reset to their defaults but for the ones given, then shown, so that Load runs.
        /// </summary>
        public FrmMain Avvia(Global.EnumLanguage lingua = Global.EnumLanguage.Italiano)
        {
            Server?.Dispose();
            var portaServer = PortaLibera();
            Server = new ServerServizi(portaServer);
            // Mono's Reset alone keeps values saved before by another test.
            foreach (var impostazioni in Directory.GetFiles(_cartella, "user.config", SearchOption.AllDirectories))
                File.Delete(impostazioni);
            Settings.Default.Reset();
            Settings.Default.Lingua = lingua.ToString();
            Settings.Default["UrlServizi"] = "http://localhost:" + portaServer + "/";
            Settings.Default["RelayPorta"] = PortaSmtp;
            Settings.Default.SMTP = "localhost";
            Settings.Default.PortaSMTP = PortaSmtp.ToString();
            Settings.Default.SSL = false;
            Settings.Default.EmailDestinatario = "io@esempio.org";
            Settings.Default.Save();
            var finestra = new FrmMain();
            finestra.Show();
            Application.DoEvents();
            return finestra;
        }

        public static T Campo<T>(object oggetto, string nome)
        {
            return (T) oggetto.GetType().GetField(nome, BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(oggetto);
        }

        public static void Invoca(object oggetto, string nome, EventArgs argomenti = null)
        {
            oggetto.GetType().GetMethod(nome, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(oggetto, new[] {oggetto, argomenti ?? EventArgs.Empty});
        }

        /// <summary>
        /// Runs azione on the next modal window (a dialog or a message box) not yet answered, then
        /// closes it with risposta; gives back the text of a message box.
        /// </summary>
        public static Func<string> QuandoModale(DialogResult risposta, Action<Form> azione = null)
        {
            var testo = "";
            var timer = new System.Windows.Forms.Timer {Interval = 100};
            timer.Tick += (s, e) =>
            {
                var modale = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.DialogResult == DialogResult.None);
                if (modale == null)
                    return;
                timer.Stop();
                var campo = modale.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                testo = campo == null ? modale.Text : (string) campo.GetValue(modale);
                azione?.Invoke(modale);
                modale.DialogResult = risposta;
            };
            timer.Start();
            return () => testo;
        }
    }

    [CollectionDefinition("Ambiente")]
    public class CollezioneAmbiente : ICollectionFixture<Ambiente>
    {
    }
}
