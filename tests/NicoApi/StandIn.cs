using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using Xunit;

namespace Tests.NicoApi
{
    /// <summary>
    /// 代わりのニコニコ動画(stubs/nicovideo)を空いているポートで起動し、HTTPのプロキシをそこへ向けます。
    /// 証明書はその代わりのものだけを受け入れます。
    /// </summary>
    public class StandIn : IDisposable
    {
        public const string CasterMail = "caster@example.jp";
        public const string CasterPassword = "caster-pass";
        public const string ViewerMail = "viewer@example.jp";
        public const string ViewerPassword = "viewer-pass";
        public const string GuestMail = "guest@example.jp";
        public const string GuestPassword = "guest-pass";

        private Process _process;
        public int Port;

        public StandIn()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            string bin = AppDomain.CurrentDomain.BaseDirectory;
            ProcessStartInfo info = new ProcessStartInfo("mono", string.Format("\"{0}\" {1}", Path.Combine(bin, "nicovideo.exe"), Port));
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            _process = Process.Start(info);
            _process.StandardOutput.ReadLine();

            X509Certificate2 own = new X509Certificate2(Path.Combine(bin, "nicovideo.pfx"), "nicovideo");
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", Port);
            ServicePointManager.ServerCertificateValidationCallback = delegate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
            {
                return certificate != null && certificate.GetCertHashString() == own.GetCertHashString();
            };
        }

        public void Dispose()
        {
            _process.Kill();
            _process.WaitForExit();
        }
    }

    [CollectionDefinition("StandIn")]
    public class StandInCollection : ICollectionFixture<StandIn>
    {
    }
}
