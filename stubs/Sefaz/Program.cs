// Stand-in for the SEFAZ web services (NF-e/NFC-e 4.00), used by the tests and the example.
// This file: the HTTP listener and the SOAP 1.1/1.2 envelope around each message.
// Usage: mono Sefaz.exe PORT   (listens on http://127.0.0.1:PORT/, every path; runs until killed)
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace Sefaz
{
    internal static class Program
    {
        const string Soap11 = "http://schemas.xmlsoap.org/soap/envelope/";
        const string Soap12 = "http://www.w3.org/2003/05/soap-envelope";

        static int Main(string[] args)
        {
            int porta = args.Length > 0 ? int.Parse(args[0]) : 18765;
            string prefixo = "http://127.0.0.1:" + porta + "/";
            var listener = new HttpListener();
            // Listens on plain HTTP at the loopback address and asks for no client certificate,
            // whereas the real SEFAZ services require HTTPS with a client certificate.
            listener.Prefixes.Add(prefixo);
            listener.Start();
            Console.WriteLine("SEFAZ stand-in listening on " + prefixo);
            Console.Out.Flush();
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { continue; }
                ThreadPool.QueueUserWorkItem(_ => Atender(ctx));
            }
        }

        static void Atender(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            bool soap12 = (req.ContentType ?? "").IndexOf("soap+xml", StringComparison.OrdinalIgnoreCase) >= 0;
            try
            {
                if (req.HttpMethod != "POST")
                {
                    Escrever(ctx, 200, "text/plain; charset=utf-8", "SEFAZ stand-in");
                    return;
                }
                var buf = new MemoryStream();
                req.InputStream.CopyTo(buf);
                buf.Position = 0;
                var doc = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
                doc.Load(buf);

                XmlElement env = doc.DocumentElement;
                if (env.LocalName != "Envelope" || (env.NamespaceURI != Soap11 && env.NamespaceURI != Soap12))
                    throw new InvalidOperationException("Envelope SOAP esperado");
                soap12 = env.NamespaceURI == Soap12;
                XmlElement body = Xml.Filho(env, "Body", env.NamespaceURI);
                XmlElement primeiro = null;
                if (body != null)
                    foreach (XmlNode n in body.ChildNodes)
                        if (n is XmlElement) { primeiro = (XmlElement)n; break; }
                if (primeiro == null)
                    throw new InvalidOperationException("Body SOAP vazio");
                // The service is chosen by the first NF-e-namespace element in the Body, whatever
                // path was called. The real SEFAZ publishes a separate URL for each service.
                var msg = body.GetElementsByTagName("*", Xml.NsNFe);
                if (msg.Count == 0)
                    throw new InvalidOperationException("Mensagem do namespace " + Xml.NsNFe + " ausente");

                string resposta;
                lock (Estado.Trava)
                    resposta = Servicos.Responder((XmlElement)msg[0]);

                string ns = primeiro.NamespaceURI, nome = primeiro.LocalName, conteudo;
                if (nome == "nfeDadosMsg")
                    conteudo = "<nfeResultMsg xmlns=\"" + ns + "\">" + resposta + "</nfeResultMsg>";
                else
                    conteudo = "<" + nome + "Response xmlns=\"" + ns + "\"><" + nome + "Result>" + resposta +
                               "</" + nome + "Result></" + nome + "Response>";
                Escrever(ctx, 200, TipoConteudo(soap12), Envelope(soap12, conteudo));
            }
            catch (Exception ex)
            {
                string falha = soap12
                    ? "<soap:Fault><soap:Code><soap:Value>soap:Receiver</soap:Value></soap:Code><soap:Reason><soap:Text xml:lang=\"pt-BR\">" +
                      Xml.Esc(ex.Message) + "</soap:Text></soap:Reason></soap:Fault>"
                    : "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + Xml.Esc(ex.Message) + "</faultstring></soap:Fault>";
                try { Escrever(ctx, 500, TipoConteudo(soap12), Envelope(soap12, falha)); }
                catch (Exception) { }
            }
        }

        static string TipoConteudo(bool soap12)
        {
            return soap12 ? "application/soap+xml; charset=utf-8" : "text/xml; charset=utf-8";
        }

        static string Envelope(bool soap12, string conteudo)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + (soap12 ? Soap12 : Soap11) +
                   "\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>" +
                   conteudo + "</soap:Body></soap:Envelope>";
        }

        static void Escrever(HttpListenerContext ctx, int status, string tipo, string texto)
        {
            byte[] dados = new UTF8Encoding(false).GetBytes(texto);
            var resp = ctx.Response;
            resp.StatusCode = status;
            resp.ContentType = tipo;
            resp.ContentLength64 = dados.Length;
            resp.OutputStream.Write(dados, 0, dados.Length);
            resp.OutputStream.Close();
        }
    }
}
