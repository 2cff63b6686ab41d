using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace NicoApi.Example
{
    /// <summary>
    /// NicoApi の例: ログインして放送のコメントを受信して表示し、入力した行をコメントとして送ります。
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 3 && args.Length != 5)
            {
                Console.Error.WriteLine("usage: example <mail> <password> <live id> [<proxy port> <certificate file>]");
                return 1;
            }
            Console.OutputEncoding = new UTF8Encoding(false);
            if (args.Length == 5)
            {
                //代わりのサイトへプロキシで向け、その証明書だけを受け入れる
                WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", int.Parse(args[3]));
                X509Certificate2 own = new X509Certificate2(args[4], "nicovideo");
                ServicePointManager.ServerCertificateValidationCallback = delegate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
                {
                    return certificate != null && certificate.GetCertHashString() == own.GetCertHashString();
                };
            }

            using (Live live = new Live())
            {
                if (!live.Login(args[0], args[1]))
                {
                    Console.Error.WriteLine("ログインできませんでした。");
                    return 1;
                }
                LiveInfo info = live.GetLiveInfo(args[2]);
                if (info.HasError)
                {
                    Console.Error.WriteLine(info.ErrorMessage);
                    return 1;
                }
                live.ConnectServer += delegate(object sender, ConnectServerEventArgs e)
                {
                    Console.WriteLine(string.Format("{0} に接続しました。コメント数 {1}", info.LiveId, e.LastRes));
                };
                live.ReceiveChat += delegate(object sender, ChatReceiveEventArgs e)
                {
                    Console.WriteLine(string.Format("{0}: {1} ({2})", e.Chat.No, e.Chat.Message, e.Chat.UserId));
                };
                live.ReceiveChatResult += delegate(object sender, ChatResultReceiveEventArgs e)
                {
                    Console.WriteLine(string.Format("送信結果 {0} (コメント番号 {1})", e.ChatResult.Status, e.ChatResult.No));
                };
                live.ReceiveChatAsync(info, -10);

                StreamReader input = new StreamReader(Console.OpenStandardInput(), Encoding.UTF8);
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    live.PostComment(line, "");
                }
            }
            return 0;
        }
    }
}
