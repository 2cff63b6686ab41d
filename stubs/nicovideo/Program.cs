// Stand-in for the Niconico site (www, live, watch.live, secure and com .nicovideo.jp) that NicoApi
// talks to, which can't be had here. It listens on the loopback port given on its command line as the
// callers' proxy: plain http arrives in absolute form, https as CONNECT host:443, served over TLS with
// nicovideo.pfx kept beside it. The same port is the live comment server that getplayerstatus names,
// speaking NUL-ended XML messages. Its answers come from site.xml beside it and from what callers did
// since it started.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;

namespace NicoVideo
{
    /// <summary>HTTPの要求です。</summary>
    internal class Request
    {
        public string Method;
        public Uri Url;
        public NameValueCollection Query;
        public NameValueCollection Form;
        public byte[] Body;
        public Dictionary<string, string> Cookies = new Dictionary<string, string>();
    }

    /// <summary>HTTPの応答です。</summary>
    internal class Response
    {
        public int Status = 200;
        public string ContentType = "text/html; charset=utf-8";
        public byte[] Body;
        public List<string> SetCookies = new List<string>();

        public Response(string text)
        {
            Body = Encoding.UTF8.GetBytes(text);
        }

        public Response(int status, string text)
            : this(text)
        {
            Status = status;
        }
    }

    internal static class Program
    {
        private static Site _site;
        private static X509Certificate2 _certificate;

        private static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            _certificate = new X509Certificate2(Path.Combine(folder, "nicovideo.pfx"), "nicovideo");
            _site = new Site(Path.Combine(folder, "site.xml"), port);
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine(string.Format("nicovideo stand-in listening on 127.0.0.1:{0}", port));
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread thread = new Thread(delegate()
                {
                    try
                    {
                        using (client)
                        {
                            serve(client.GetStream(), null);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine(ex.Message);
                    }
                });
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>一つの接続の要求に答えます。httpsHostはCONNECTで開いたTLSの接続先です。</summary>
        private static void serve(Stream stream, string httpsHost)
        {
            int first = stream.ReadByte();
            if (first == '<')
            {
                //コメントサーバーへの接続
                _site.ServeComments(stream);
                return;
            }
            string line = first == -1 ? null : (char)first + readLine(stream);
            if (line == null)
            {
                return;
            }
            string[] parts = line.Split(' ');
            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string header;
            while (!string.IsNullOrEmpty(header = readLine(stream)))
            {
                int colon = header.IndexOf(':');
                headers[header.Substring(0, colon).Trim()] = header.Substring(colon + 1).Trim();
            }

            if (parts[0] == "CONNECT")
            {
                write(stream, "HTTP/1.1 200 Connection established\r\n\r\n");
                SslStream ssl = new SslStream(stream);
                ssl.AuthenticateAsServer(_certificate, false, SslProtocols.Tls12, false);
                serve(ssl, parts[1].Split(':')[0]);
                return;
            }

            Request request = new Request();
            request.Method = parts[0];
            request.Url = httpsHost == null ? new Uri(parts[1]) : new Uri("https://" + httpsHost + parts[1]);
            request.Query = HttpUtility.ParseQueryString(request.Url.Query, Encoding.UTF8);
            string value;
            if (headers.TryGetValue("Expect", out value) && value.Contains("100-continue"))
            {
                write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
            }
            request.Body = new byte[headers.TryGetValue("Content-Length", out value) ? int.Parse(value) : 0];
            for (int read = 0; read < request.Body.Length; )
            {
                int n = stream.Read(request.Body, read, request.Body.Length - read);
                if (n <= 0)
                {
                    return;
                }
                read += n;
            }
            request.Form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(request.Body), Encoding.UTF8);
            if (headers.TryGetValue("Cookie", out value))
            {
                foreach (string cookie in value.Split(';'))
                {
                    int eq = cookie.IndexOf('=');
                    if (eq > 0)
                    {
                        request.Cookies[cookie.Substring(0, eq).Trim()] = cookie.Substring(eq + 1).Trim();
                    }
                }
            }

            Response response = _site.Handle(request);
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("HTTP/1.1 {0} {1}\r\n", response.Status, response.Status == 200 ? "OK" : "Error"));
            sb.Append(string.Format("Content-Type: {0}\r\nContent-Length: {1}\r\nConnection: close\r\n", response.ContentType, response.Body.Length));
            foreach (string cookie in response.SetCookies)
            {
                sb.Append(string.Format("Set-Cookie: {0}\r\n", cookie));
            }
            sb.Append("\r\n");
            write(stream, sb.ToString());
            stream.Write(response.Body, 0, response.Body.Length);
            stream.Flush();
        }

        private static string readLine(Stream stream)
        {
            List<byte> bytes = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) != -1 && b != '\n')
            {
                bytes.Add((byte)b);
            }
            if (b == -1 && bytes.Count == 0)
            {
                return null;
            }
            return Encoding.UTF8.GetString(bytes.ToArray()).TrimEnd('\r');
        }

        private static void write(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
