// Stand-in for the vendor's web server of IP via Email's supplementary services, which can't be had
// here. A plain stand-in of a billing service: it answers unpaid. It tells the caller its address,
// keeps each computer's registration and trial start, and serves the pages in www/. Only a test's
// own call to ImpostaScadenza sets a subscription expiry.

#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

#endregion

namespace Stubs
{
    public class ServerServizi : IDisposable
    {
        private const string FormatoData = "yyyy-MM-dd HH:mm:ss";

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, DateTime?[]> _registri = new Dictionary<string, DateTime?[]>();
        private readonly string _cartellaWww;

        public ServerServizi(int porta)
        {
            _cartellaWww = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "www");
            _listener.Prefixes.Add("http://+:" + porta + "/");
            _listener.Start();
            new Thread(Ascolta) {IsBackground = true}.Start();
        }

        public static void Main(string[] args)
        {
            var porta = args.Length > 0 ? int.Parse(args[0]) : 8642;
            using (new ServerServizi(porta))
            {
                Console.WriteLine("ServerServizi on port " + porta);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>
        /// Sets the subscription expiry of a computer; called only by tests.
        /// </summary>
        public void ImpostaScadenza(string id, DateTime scadenza)
        {
            lock (_registri)
            {
                Registro(id)[2] = scadenza;
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        // [0] registration, [1] trial start, [2] subscription expiry
        private DateTime?[] Registro(string id)
        {
            DateTime?[] registro;
            if (!_registri.TryGetValue(id, out registro))
                _registri[id] = registro = new DateTime?[] {DateTime.Now, null, null};
            return registro;
        }

        private void Ascolta()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext contesto;
                try
                {
                    contesto = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                var richiesta = contesto.Request;
                Console.WriteLine(DateTime.Now.ToString(FormatoData) + " GET " + richiesta.RawUrl);
                var pagina = richiesta.Url.AbsolutePath.TrimStart('/');
                var id = richiesta.QueryString["id"] ?? "";
                string risposta;
                var stato = 200;
                lock (_registri)
                {
                    if (pagina == "ip")
                        risposta = richiesta.RemoteEndPoint.Address.ToString();
                    else if (pagina == "registrazione")
                        risposta = Descrivi(Registro(id));
                    else if (pagina == "prova")
                    {
                        var registro = Registro(id);
                        registro[1] = registro[1] ?? DateTime.Now;
                        risposta = Descrivi(registro);
                    }
                    else if (File.Exists(Path.Combine(_cartellaWww, Path.GetFileName(pagina))))
                        risposta = File.ReadAllText(Path.Combine(_cartellaWww, Path.GetFileName(pagina)));
                    else
                    {
                        stato = 404;
                        risposta = "not found";
                    }
                }

                var dati = Encoding.UTF8.GetBytes(risposta);
                contesto.Response.StatusCode = stato;
                contesto.Response.ContentType = pagina.EndsWith(".aspx") ? "text/html; charset=utf-8" : "text/plain; charset=utf-8";
                contesto.Response.OutputStream.Write(dati, 0, dati.Length);
                contesto.Response.Close();
            }
        }

        private static string Descrivi(DateTime?[] registro)
        {
            return "ora=" + DateTime.Now.ToString(FormatoData) + "\n" +
                   "registrazione=" + Formatta(registro[0]) + "\n" +
                   "prova=" + Formatta(registro[1]) + "\n" +
                   "scadenza=" + Formatta(registro[2]) + "\n";
        }

        private static string Formatta(DateTime? data)
        {
            return data.HasValue ? data.Value.ToString(FormatoData) : "";
        }
    }
}
