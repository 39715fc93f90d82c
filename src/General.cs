#region

using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Text;
using IPviaEmail.Properties;

#endregion

namespace IPviaEmail
{
    /// <summary>
    /// Stato del programma e lavoro di rete: le date lette dal server dei servizi, il rilevamento
    /// dell'IP pubblico, l'invio delle e-mail e il file di log.
    /// </summary>
    public static class General
    {
        #region variabili globali

        // Date lette dal server dei servizi; restano al valore di default finché il server non ha risposto.
        public static DateTime DataRegistrazione;
        public static DateTime DataProvaServizi;
        public static DateTime DataScadenzaSottoscrizione;
        public static DateTime DataInRemoto;

        // Esito dell'ultima richiesta al server dei servizi.
        public static bool Online;

        private const int TimeoutMs = 3000;
        private const string FormatoData = "yyyy-MM-dd HH:mm:ss";

        public static string sWebBrowserURL
        {
            get { return Settings.Default.UrlServizi + "Sottoscrizione.aspx"; }
        }

        public static string FileLog
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "IPviaEmail", "IPviaEmail.log");
            }
        }

        #endregion

        #region server dei servizi

        private static string LeggiPagina(string pagina)
        {
            try
            {
                var richiesta = (HttpWebRequest) WebRequest.Create(Settings.Default.UrlServizi + pagina);
                richiesta.Timeout = TimeoutMs;
                richiesta.ReadWriteTimeout = TimeoutMs;
                richiesta.Proxy = null;
                using (var risposta = richiesta.GetResponse())
                using (var lettore = new StreamReader(risposta.GetResponseStream(), Encoding.UTF8))
                {
                    var testo = lettore.ReadToEnd().Trim();
                    Online = true;
                    return testo;
                }
            }
            catch (Exception)
            {
                Online = false;
                return null;
            }
        }

        /// <summary>
        /// Vero quando il server dei servizi risponde con la pagina della sottoscrizione.
        /// </summary>
        public static bool IsOnline()
        {
            return LeggiPagina("Sottoscrizione.aspx") != null;
        }

        /// <summary>
        /// L'IP pubblico di questo computer come lo vede il server dei servizi; vuoto se non rilevato.
        /// </summary>
        public static string RilevaIP()
        {
            IPAddress indirizzo;
            return IPAddress.TryParse(LeggiPagina("ip") ?? "", out indirizzo) ? indirizzo.ToString() : string.Empty;
        }

        public static bool LeggiDateRemote()
        {
            return LeggiDate("registrazione?id=" + Uri.EscapeDataString(Environment.MachineName));
        }

        /// <summary>
        /// Il server registra una sola volta l'inizio del periodo di prova.
        /// </summary>
        public static bool AvviaProva()
        {
            return LeggiDate("prova?id=" + Uri.EscapeDataString(Environment.MachineName));
        }

        private static bool LeggiDate(string pagina)
        {
            DataInRemoto = DataRegistrazione = DataProvaServizi = DataScadenzaSottoscrizione = default(DateTime);
            var testo = LeggiPagina(pagina);
            if (testo == null)
                return false;
            foreach (var riga in testo.Split('\n'))
            {
                var parti = riga.Trim().Split(new[] {'='}, 2);
                DateTime data;
                if (parti.Length < 2 || !DateTime.TryParseExact(parti[1], FormatoData,
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out data))
                    continue;
                switch (parti[0])
                {
                    case "ora":
                        DataInRemoto = data;
                        break;
                    case "registrazione":
                        DataRegistrazione = data;
                        break;
                    case "prova":
                        DataProvaServizi = data;
                        break;
                    case "scadenza":
                        DataScadenzaSottoscrizione = data;
                        break;
                }
            }

            return DataInRemoto != default(DateTime);
        }

        /// <summary>
        /// Vero quando il server ha risposto e la sottoscrizione non è scaduta o la prova di 2 mesi è in corso.
        /// </summary>
        public static bool ServiziAttivi()
        {
            return DataInRemoto != default(DateTime) &&
                   (DataScadenzaSottoscrizione.CompareTo(DataInRemoto) >= 0 ||
                    DataProvaServizi.AddMonths(2) > DataInRemoto);
        }

        /// <summary>
        /// L'ultima versione pubblicata; vuoto se il server non risponde.
        /// </summary>
        public static string UltimaVersione()
        {
            return LeggiPagina("versione.txt") ?? string.Empty;
        }

        #endregion

        #region browser

        public static Process AvviaBrowser(string indirizzo)
        {
            var browser = new Process();
            browser.StartInfo.FileName = "microsoftEdge.exe";
            browser.StartInfo.Arguments = indirizzo;
            browser.StartInfo.WindowStyle = ProcessWindowStyle.Maximized;
            // Each failed start falls through to the next browser executable. The bare executable
            // names rely on the shell to resolve them. If every start fails, the click does
            // nothing and shows no message.
            try
            {
                browser.Start();
            }
            catch
            {
                try
                {
                    browser.StartInfo.FileName = "iexplore.exe"; // il processo non richiede l'indicazione completa del percorso.
                    browser.Start();
                }
                catch
                {
                    try
                    {
                        browser.StartInfo.FileName = "chrome.exe"; // il processo non richiede l'indicazione completa del percorso.
                        browser.Start();
                    }
                    catch
                    {
                        try
                        {
                            browser.StartInfo.FileName = "chrome.exe"; // il processo non richiede l'indicazione completa del percorso.
                            browser.Start();
                        }
                        catch
                        {
                            try
                            {
                                browser.StartInfo.FileName = "firefox.exe"; // il processo non richiede l'indicazione completa del percorso.
                                browser.Start();
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }

            return browser;
        }

        #endregion

        #region e-mail e sistema

        public static void InviaEmail(string smtp, int porta, bool ssl, string mittente, string password,
            string destinatario, string oggetto, string contenuto, bool allegaInfoSistema)
        {
            using (var messaggio = new MailMessage(mittente.Trim(), destinatario.Trim(), oggetto, contenuto))
            using (var client = new SmtpClient(smtp.Trim(), porta))
            {
                client.EnableSsl = ssl;
                client.Timeout = 10000;
                if (!string.IsNullOrEmpty(password))
                    client.Credentials = new NetworkCredential(mittente.Trim(), password);
                if (allegaInfoSistema)
                    messaggio.Attachments.Add(Attachment.CreateAttachmentFromString(InfoSistema(), "InfoSistema.txt"));
                client.Send(messaggio);
            }
        }

        public static string InfoSistema()
        {
            var info = new StringBuilder();
            info.AppendLine("OS: " + Environment.OSVersion);
            info.AppendLine("Computer: " + Environment.MachineName);
            info.AppendLine("User: " + Environment.UserName);
            info.AppendLine("Runtime: " + Environment.Version);
            info.AppendLine("Processors: " + Environment.ProcessorCount);
            return info.ToString();
        }

        public static string ScriviLog(string testo)
        {
            var riga = DateTime.Now.ToString(FormatoData) + " " + testo;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FileLog));
                File.AppendAllText(FileLog, riga + Environment.NewLine);
            }
            catch (Exception)
            {
                // Il log su file è facoltativo: la riga compare comunque nella finestra.
            }

            return riga;
        }

        #endregion
    }
}
