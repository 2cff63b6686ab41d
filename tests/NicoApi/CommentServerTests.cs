using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NicoApi;
using Xunit;

namespace Tests.NicoApi
{
    /// <summary>代わりのコメントサーバーにつないだ Live と、届いたものの記録です。</summary>
    internal class Viewer : IDisposable
    {
        public Live Live = new Live();
        public LiveInfo Info;
        public List<Chat> Chats = new List<Chat>();
        public List<ChatResult> Results = new List<ChatResult>();
        public int LastRes = -1;

        public Viewer(string mail, string password, int from)
        {
            Assert.True(Live.Login(mail, password));
            Live.ConnectServer += delegate(object sender, ConnectServerEventArgs e) { LastRes = e.LastRes; };
            Live.ReceiveChat += delegate(object sender, ChatReceiveEventArgs e) { lock (Chats) Chats.Add(e.Chat); };
            Live.ReceiveChatResult += delegate(object sender, ChatResultReceiveEventArgs e) { lock (Results) Results.Add(e.ChatResult); };
            Info = Live.GetLiveInfo("lv100");
            Assert.True(Live.ReceiveChatAsync(Info, from));
            WaitFor(delegate { return LastRes >= 0; });
        }

        public Chat Find(string text)
        {
            lock (Chats)
            {
                return Chats.Find(delegate(Chat c) { return c.Message == text; });
            }
        }

        public Chat WaitForChat(string text)
        {
            WaitFor(delegate { return Find(text) != null; });
            return Find(text);
        }

        public static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(done());
        }

        public void Dispose()
        {
            Live.Dispose();
        }
    }

    [Collection("StandIn")]
    public class CommentServerTests
    {
        private static Live caster()
        {
            Live live = new Live();
            Assert.True(live.Login(StandIn.CasterMail, StandIn.CasterPassword));
            live.SetPubInfo(live.GetPubInfo("lv100"));
            return live;
        }

        [Fact]
        public void WatchingGetsTheLastChatsAndEachNewOne()
        {
            Live owner = caster();
            owner.PostOwnerComment("lv100", "一つ目", "");
            owner.PostOwnerComment("lv100", "二つ目", "");
            int count = owner.GetHeartBeat("lv100").CommentCount;
            using (Viewer viewer = new Viewer(StandIn.ViewerMail, StandIn.ViewerPassword, -2))
            {
                Assert.Equal(count, viewer.LastRes);
                Assert.Equal(count, viewer.WaitForChat("二つ目").No);
                Assert.Equal(count - 1, viewer.WaitForChat("一つ目").No);

                Assert.True(owner.PostOwnerComment("lv100", "放送主です", "red"));
                Chat chat = viewer.WaitForChat("放送主です");
                Assert.Equal(3, chat.Premium);
                Assert.Equal("1001", chat.UserId);
                Assert.Equal("red", chat.Mail);

                Assert.True(viewer.Live.PostKeepAliveMessage());
                viewer.Live.StopStream();
                Assert.False(viewer.Live.PostKeepAliveMessage());
                owner.PostOwnerComment("lv100", "止めた後", "");
                Thread.Sleep(500);
                Assert.Null(viewer.Find("止めた後"));
            }
        }

        [Fact]
        public void CommentsReachEveryClientWithTheirNumber()
        {
            using (Viewer viewer = new Viewer(StandIn.ViewerMail, StandIn.ViewerPassword, -1))
            using (Viewer other = new Viewer(StandIn.GuestMail, StandIn.GuestPassword, -1))
            {
                viewer.Live.PostComment("こんにちは<&>", "184");
                Chat chat = other.WaitForChat("こんにちは<&>");
                Assert.Equal("1002", chat.UserId);
                Assert.True(chat.Anonymity);
                Viewer.WaitFor(delegate { return viewer.Results.Count == 1; });
                Assert.Equal(0, viewer.Results[0].Status);
                Assert.Equal(chat.No, viewer.Results[0].No);

                viewer.Live.PostComment(new string('長', 61), "");
                Thread.Sleep(300);
                Assert.Single(viewer.Results);
            }
        }

        [Fact]
        public void StalePostKeyIsFetchedAgainAndTheCommentResent()
        {
            using (Viewer first = new Viewer(StandIn.ViewerMail, StandIn.ViewerPassword, -1))
            using (Viewer second = new Viewer(StandIn.ViewerMail, StandIn.ViewerPassword, -1))
            {
                first.Live.PostComment("一回目", "");
                Viewer.WaitFor(delegate { return first.Results.Count == 1; });
                second.Live.PostComment("別の接続", "");
                Viewer.WaitFor(delegate { return second.Results.Count == 1; });
                first.WaitForChat("別の接続");

                //二つ目の接続がキーを取り直したので、一つ目のキーは古い
                first.Live.PostComment("二回目", "");
                Viewer.WaitFor(delegate { return first.Results.Count == 2; });
                Assert.Equal(0, first.Results[1].Status);
                Assert.Equal(first.WaitForChat("二回目").No, first.Results[1].No);
            }
        }

        /// <summary>テストが答えるコメントサーバーの放送情報です。スレッドとユーザーは代わりのサイトのものです。</summary>
        private static LiveInfo ownServer(TcpListener listener)
        {
            LiveInfo info = new LiveInfo();
            Assert.True(info.TryParse(string.Format("<getplayerstatus status=\"ok\" time=\"1\"><stream><id>lv100</id><start_time>1</start_time></stream>"
                + "<user><user_id>1002</user_id><nickname>a</nickname><is_premium>0</is_premium></user>"
                + "<ms><addr>127.0.0.1</addr><port>{0}</port><thread>1000100</thread></ms></getplayerstatus>", ((IPEndPoint)listener.LocalEndpoint).Port)));
            return info;
        }

        private static TcpListener listen()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            return listener;
        }

        private static void send(Stream stream, string xml)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(xml + "\0");
            stream.Write(bytes, 0, bytes.Length);
        }

        private static string receive(Stream stream)
        {
            List<byte> bytes = new List<byte>();
            for (int b = stream.ReadByte(); b > 0; b = stream.ReadByte())
            {
                bytes.Add((byte)b);
            }
            return Encoding.UTF8.GetString(bytes.ToArray());
        }

        [Fact]
        public void UnsentCommentsDroppedAndRefusedConnectionsLeaveTheClientReady()
        {
            TcpListener listener = listen();
            LiveInfo info = ownServer(listener);
            Live live = new Live();
            Assert.True(live.Login(StandIn.ViewerMail, StandIn.ViewerPassword));
            List<ChatResult> results = new List<ChatResult>();
            int lastRes = -1, errors = 0;
            live.ConnectServer += delegate(object sender, ConnectServerEventArgs e) { lastRes = e.LastRes; };
            live.ReceiveChatResult += delegate(object sender, ChatResultReceiveEventArgs e) { lock (results) results.Add(e.ChatResult); };
            live.ConnectionError += delegate { Interlocked.Increment(ref errors); };
            Assert.True(live.ReceiveChatAsync(info, -1));
            using (TcpClient server = listener.AcceptTcpClient())
            {
                NetworkStream stream = server.GetStream();
                Assert.StartsWith("<thread thread=\"1000100\"", receive(stream));
                //チケットが届く前のコメントは送られず、結果も待たない
                live.PostComment("届かない", "");
                send(stream, "<thread resultcode=\"0\" thread=\"1000100\" last_res=\"3\" ticket=\"t1\"/>");
                Viewer.WaitFor(delegate { return lastRes == 3; });
                live.PostComment("届く", "");
                Assert.EndsWith(">届く</chat>", receive(stream));
                send(stream, "<chat_result thread=\"1000100\" status=\"0\" no=\"4\"/>");
                Viewer.WaitFor(delegate { return results.Count == 1; });
                Assert.Equal("届く", results[0].Comment);
                Assert.Equal(4, results[0].No);
            }

            //サーバーが接続を閉じたら(放送終了など)エラーを知らせて止まる
            Viewer.WaitFor(delegate { return errors == 1; });
            //つながらないサーバーには失敗を返し、また受信を始められる
            listener.Stop();
            Assert.False(live.ReceiveChatAsync(info, -1));
            Assert.Equal(2, errors);
            TcpListener next = listen();
            Assert.True(live.ReceiveChatAsync(ownServer(next), -1));
            live.Dispose();
            next.Stop();
        }

        [Fact]
        public void PastLogCanBeAskedAgainAfterAStop()
        {
            TcpListener listener = listen();
            LiveInfo info = ownServer(listener);
            Live live = new Live();
            Assert.True(live.Login(StandIn.ViewerMail, StandIn.ViewerPassword));
            Chat[] log = null;
            bool stopped = false;
            live.ReceiveLogChat += delegate(object sender, Live.ChatLogReceiveEventArgs e) { log = e.Chats; };
            live.ConnectionError += delegate { stopped = true; };

            //過去ログの取得中に、サーバーが接続を閉じて受信が止まる
            Assert.True(live.ReceiveChatAsync(info, -1));
            TcpClient first = listener.AcceptTcpClient();
            Thread loading = new Thread(delegate() { live.ReceiveLog(DateTime.Now, -10); });
            loading.Start();
            using (TcpClient logConnection = listener.AcceptTcpClient())
            {
                first.Close();
                Viewer.WaitFor(delegate { return stopped; });
            }
            Assert.True(loading.Join(10000));
            Assert.Null(log);

            //また受信を始めれば過去ログを取れる
            Assert.True(live.ReceiveChatAsync(info, -1));
            TcpClient second = listener.AcceptTcpClient();
            ThreadPool.QueueUserWorkItem(delegate
            {
                using (TcpClient logConnection = listener.AcceptTcpClient())
                {
                    receive(logConnection.GetStream());
                    send(logConnection.GetStream(), "<thread resultcode=\"0\" thread=\"1000100\" last_res=\"0\"/>");
                }
            });
            live.ReceiveLog(DateTime.Now, -10);
            Assert.Empty(log);
            live.Dispose();
            second.Close();
            listener.Stop();
        }

        [Fact]
        public void PastLogHoldsTheChatsUpToWhen()
        {
            Live owner = caster();
            using (Viewer viewer = new Viewer(StandIn.ViewerMail, StandIn.ViewerPassword, -1))
            {
                owner.PostOwnerComment("lv100", "古い一言", "");
                owner.PostOwnerComment("lv100", "過去の一言", "");
                DateTime when = viewer.WaitForChat("過去の一言").Date;
                Thread.Sleep(1100);
                owner.PostOwnerComment("lv100", "その後の一言", "");
                viewer.WaitForChat("その後の一言");

                Chat[] log = null;
                viewer.Live.ReceiveLogChat += delegate(object sender, Live.ChatLogReceiveEventArgs e) { log = e.Chats; };
                viewer.Live.ReceiveLog(when, -2);
                Assert.Equal(2, log.Length);
                Assert.Equal("古い一言", log[0].Message);
                Assert.Equal("過去の一言", log[1].Message);
            }
        }
    }
}
