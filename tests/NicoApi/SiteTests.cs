using System;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using NicoApi;
using Xunit;

namespace Tests.NicoApi
{
    [Collection("StandIn")]
    public class SiteTests
    {
        private static Live login(string mail, string password)
        {
            Live live = new Live();
            Assert.True(live.Login(mail, password));
            return live;
        }

        [Fact]
        public void LoginWithPasswordOrSession()
        {
            Live live = new Live();
            Assert.Equal(NicoBase.LoginState.NOT_LOGIN, live.TestLogin());
            Assert.False(live.Login(StandIn.ViewerMail, "wrong"));
            Assert.False(live.Login(StandIn.ViewerMail, ""));
            Assert.True(live.Login(StandIn.ViewerMail, StandIn.ViewerPassword));
            Assert.Equal(NicoBase.LoginState.LOGINED, live.TestLogin());

            string session = live.Cookies.GetCookies(new Uri("http://live.nicovideo.jp/"))["user_session"].Value;
            Live bySession = new Live();
            Assert.True(bySession.Login(session));
            Assert.Equal(NicoBase.LoginState.LOGINED, bySession.TestLogin());

            SmileVideo shared = new SmileVideo();
            live.ShareCookie(shared);
            int id;
            string name;
            Assert.True(shared.GetLoginUserName(out id, out name));
            Assert.Equal(1002, id);
            Assert.Equal("視聴者A", name);
        }

        [Fact]
        public void LoginUserNameIsUnescaped()
        {
            int id;
            string name;
            Assert.False(new Live().GetLoginUserName(out id, out name));
            Assert.True(login(StandIn.GuestMail, StandIn.GuestPassword).GetLoginUserName(out id, out name));
            Assert.Equal(1003, id);
            Assert.Equal("ゲスト&B", name);
        }

        [Fact]
        public void UserNamesFromUserAndMemberPages()
        {
            Live viewer = login(StandIn.ViewerMail, StandIn.ViewerPassword);
            Assert.Equal("放送主さん", viewer.GetUserName("1001"));
            Assert.Null(viewer.GetUserName("9999"));
            Assert.Equal("放送主さん", viewer.GetUserName("1001", "co100"));
            Assert.Null(viewer.GetUserName("1003", "co100"));
            Assert.True(viewer.CanAccessCommunityMemberPage("co100"));

            Live guest = login(StandIn.GuestMail, StandIn.GuestPassword);
            Assert.False(guest.CanAccessCommunityMemberPage("co100"));
            Assert.Null(guest.GetUserName("1001", "co100"));
        }

        [Fact]
        public void LiveInfoAndItsErrors()
        {
            Assert.Equal(ErrorType.NotLogin, new Live().GetLiveInfo("lv100").ErrorType);
            Live viewer = login(StandIn.ViewerMail, StandIn.ViewerPassword);
            LiveInfo info = viewer.GetLiveInfo("http://live.nicovideo.jp/watch/lv100");
            Assert.False(info.HasError);
            Assert.Equal("1000100", info.ThreadId);
            Assert.Equal("127.0.0.1", info.MessageServerAddress);
            Assert.Equal("1002", info.UserId);
            Assert.False(info.IsPremium);
            Assert.InRange((DateTime.Now - info.LocalStartTime).TotalSeconds, 1, 100000);
            Assert.Equal(ErrorType.Closed, viewer.GetLiveInfo("lv500").ErrorType);
            Assert.Equal(ErrorType.NotFound, viewer.GetLiveInfo("lv999").ErrorType);
            Assert.Equal(ErrorType.NotFound, viewer.GetLiveInfo("co100").ErrorType);

            Assert.True(viewer.GetPubInfo("lv100").HasError);
            PubInfo pub = login(StandIn.CasterMail, StandIn.CasterPassword).GetPubInfo("lv100");
            Assert.False(pub.HasError);
            Assert.Equal("lv100", pub.LiveId);
            Assert.False(string.IsNullOrEmpty(pub.Token));
        }

        [Fact]
        public void OwnerCommentNeedsTheTokenAndIsCounted()
        {
            Live caster = login(StandIn.CasterMail, StandIn.CasterPassword);
            Assert.False(caster.PostOwnerComment("lv100", "テスト", ""));
            caster.GetLiveInfo("lv100");
            HeartBeat before = caster.GetHeartBeat("lv100");
            Assert.False(before.HasError);
            Assert.True(before.WatchCount >= 1);

            caster.SetPubInfo(caster.GetPubInfo("lv100"));
            Assert.True(caster.PostOwnerComment("lv100", "ようこそ&", "red"));
            Assert.Equal(before.CommentCount + 1, caster.GetHeartBeat("lv100").CommentCount);

            Live viewer = login(StandIn.ViewerMail, StandIn.ViewerPassword);
            viewer.SetPubInfo(viewer.GetPubInfo("lv100"));
            Assert.False(viewer.PostOwnerComment("lv100", "なりすまし", ""));
        }

        [Fact]
        public void NgWordsAreAddedListedAndDeleted()
        {
            Live caster = login(StandIn.CasterMail, StandIn.CasterPassword);
            Assert.Contains("status=\"ok\"", caster.SendNGCommand("lv100", NgClient.MODE.add, "ばか", NgClient.TYPE.WORD));
            caster.SendNGCommand("lv100", NgClient.MODE.add, "1003", NgClient.TYPE.ID);
            NgClient[] list = caster.GetNGList("lv100");
            Assert.Contains(list, delegate(NgClient c) { return c.Type == NgClient.TYPE.WORD && c.Source == "ばか"; });
            Assert.Contains(list, delegate(NgClient c) { return c.Type == NgClient.TYPE.ID && c.Source == "1003"; });

            caster.SendNGCommand("lv100", NgClient.MODE.del, "ばか", NgClient.TYPE.WORD);
            Assert.DoesNotContain(caster.GetNGList("lv100"), delegate(NgClient c) { return c.Source == "ばか"; });
            Assert.Empty(login(StandIn.ViewerMail, StandIn.ViewerPassword).GetNGList("lv100"));
        }

        [Fact]
        public void FreeExtensionMovesTheEndTime()
        {
            Assert.Null(login(StandIn.ViewerMail, StandIn.ViewerPassword).GetFreeExtendCode("lv100"));
            Live caster = login(StandIn.CasterMail, StandIn.CasterPassword);
            long before = endTime(caster);
            string code = caster.GetFreeExtendCode("lv100");
            Assert.NotNull(code);
            Assert.True(caster.FreeExtend("lv100", code));
            Assert.Equal(before + 1800, endTime(caster));
            Assert.False(caster.FreeExtend("lv100", code));

            //応答がなく一覧が取れなくてもnull
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ((IPEndPoint)silent.LocalEndpoint).Port);
            caster.Timeout = 500;
            try
            {
                Assert.Null(caster.GetFreeExtendCode("lv100"));
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
                silent.Stop();
            }
        }

        private static long endTime(Live live)
        {
            string status = live.getResponseText("http://live.nicovideo.jp/api/getplayerstatus?v=lv100");
            return long.Parse(Regex.Match(status, "<end_time>(\\d+)</end_time>").Groups[1].Value);
        }
    }
}
