using System;
using NicoApi;
using Xunit;

namespace Tests.NicoApi
{
    public class ParserTests
    {
        [Fact]
        public void LiveInfoReadsPlayerStatusAndErrors()
        {
            LiveInfo info = new LiveInfo();
            Assert.True(info.TryParse("<getplayerstatus status=\"ok\" time=\"1000\"><stream><id>lv1</id><start_time>940</start_time></stream>"
                + "<user><user_id>11</user_id><nickname>a</nickname><is_premium>1</is_premium></user>"
                + "<ms><addr>127.0.0.1</addr><port>2805</port><thread>100</thread></ms></getplayerstatus>"));
            Assert.False(info.HasError);
            Assert.Equal("100", info.ThreadId);
            Assert.Equal("127.0.0.1", info.MessageServerAddress);
            Assert.Equal(2805, info.MessageServerPort);
            Assert.Equal("11", info.UserId);
            Assert.True(info.IsPremium);
            Assert.InRange((DateTime.Now - info.LocalStartTime).TotalSeconds, 59, 62);

            LiveInfo closed = new LiveInfo();
            closed.TryParse("<getplayerstatus status=\"fail\" time=\"1\"><error><code>closed</code></error></getplayerstatus>");
            Assert.Equal(ErrorType.Closed, closed.ErrorType);

            LiveInfo broken = new LiveInfo();
            Assert.False(broken.TryParse("<getplayerstatus status=\"ok\" time=\"1\"><stream/></getplayerstatus>"));
            Assert.Equal(ErrorType.ParseError, broken.ErrorType);
        }

        [Fact]
        public void ChatReadsAndWritesTheChatElement()
        {
            Chat chat = new Chat("<chat thread=\"100\" no=\"7\" vpos=\"300\" date=\"0\" mail=\"184 red\" user_id=\"ab\" premium=\"3\" anonymity=\"1\">a&amp;b</chat>");
            Assert.Equal(7, chat.No);
            Assert.Equal(300, chat.Vpos);
            Assert.Equal("100", chat.Thread);
            Assert.Equal("184 red", chat.Mail);
            Assert.Equal("ab", chat.UserId);
            Assert.Equal("a&b", chat.Message);
            Assert.True(chat.Anonymity);
            Assert.True(chat.IsCaster);
            Assert.Equal(new DateTime(1970, 1, 1, 9, 0, 0), chat.Date);

            Chat again = new Chat(chat.ToString());
            Assert.Equal(chat.Message, again.Message);
            Assert.Equal(chat.No, again.No);
            Assert.True(again.Anonymity);

            Assert.Throws<NicoParseException>(delegate { new Chat("<chat no=\"x\">a</chat>"); });
            Assert.Throws<NicoParseException>(delegate { new Chat("<chat>"); });
            Assert.Throws<NicoParseException>(delegate { new Chat("<thread />"); });
        }

        [Fact]
        public void ThreadHeaderReadsLastRes()
        {
            Assert.Equal(12, new ThreadHeader("<thread resultcode=\"0\" thread=\"1\" last_res=\"12\" ticket=\"0x1\"/>").LastRes);
            Assert.Equal(0, new ThreadHeader("<thread resultcode=\"0\" thread=\"1\" ticket=\"0x1\"/>").LastRes);
            Assert.Throws<NicoParseException>(delegate { new ThreadHeader("<thread last_res=\"z\"/>"); });
            Assert.Throws<NicoParseException>(delegate { new ThreadHeader("<chat/>"); });
        }

        [Fact]
        public void NgClientsComeFromTheReply()
        {
            NgClient[] list = NgClient.CreateNgClients("<response_ngword status=\"ok\"><ngclient><type>word</type><source>bad</source><register_time>0</register_time></ngclient>"
                + "<ngclient><type>id</type><source>u1</source><register_time>60</register_time></ngclient></response_ngword>");
            Assert.Equal(2, list.Length);
            Assert.Equal(NgClient.TYPE.WORD, list[0].Type);
            Assert.Equal("bad", list[0].Source);
            Assert.Equal(NgClient.TYPE.ID, list[1].Type);
            Assert.Equal(new DateTime(1970, 1, 1, 9, 1, 0), list[1].RegisterTime);
            Assert.Empty(NgClient.CreateNgClients("<response_ngword status=\"fail\"/>"));
            Assert.Empty(NgClient.CreateNgClients(null));
            Assert.Throws<NicoParseException>(delegate { NgClient.CreateNgClients("<response_ngword status=\"ok\"><ngclient><type>nothing</type></ngclient></response_ngword>"); });
            Assert.Throws<NicoParseException>(delegate { NgClient.CreateNgClients("status=ok"); });
        }

        [Fact]
        public void HeartBeatAndPubInfo()
        {
            HeartBeat beat = new HeartBeat("<heartbeat status=\"ok\"><watchCount>5</watchCount><commentCount>9</commentCount><ticket>t</ticket></heartbeat>");
            Assert.Equal(5, beat.WatchCount);
            Assert.Equal(9, beat.CommentCount);
            Assert.Equal(ErrorType.NotLogin, new HeartBeat("<heartbeat status=\"fail\"><error><code>notlogin</code></error></heartbeat>").ErrorType);
            Assert.False(new HeartBeat().TryParse("<heartbeat status=\"ok\"><watchCount>x</watchCount></heartbeat>"));

            PubInfo pub = new PubInfo("<getpublishstatus status=\"ok\"><stream><id>lv1</id><token>tk</token><exclude>1</exclude></stream></getpublishstatus>");
            Assert.Equal("tk", pub.Token);
            Assert.True(pub.IsExclude);
            PubInfo fail = new PubInfo();
            Assert.False(fail.TryParse("<getpublishstatus status=\"ok\"/>"));
            Assert.True(fail.HasError);
        }

        [Fact]
        public void ThumbInfoAndVideoInfo()
        {
            ThumbInfo thumb = new ThumbInfo("<nicovideo_thumb_response status=\"ok\"><thumb><video_id>sm9</video_id><title>T</title><description>D</description>"
                + "<thumbnail_url>u</thumbnail_url><first_retrieve>2007-03-06T00:33:00+09:00</first_retrieve><length>5:19</length><view_counter>10</view_counter>"
                + "<comment_num>2</comment_num><mylist_counter>3</mylist_counter><last_res_body>x</last_res_body><watch_url>w</watch_url><tags><tag>a</tag><tag>b</tag></tags></thumb></nicovideo_thumb_response>");
            Assert.Equal("T", thumb.Title);
            Assert.Equal(319, thumb.Length);
            Assert.Equal(new string[] { "a", "b" }, thumb.Tags);
            Assert.Equal(ErrorType.Deleted, new ThumbInfo("<nicovideo_thumb_response status=\"fail\"><error><code>DELETED</code></error></nicovideo_thumb_response>").ErrorType);

            VideoInfo video = new VideoInfo("thread_id=1&l=60&url=http%3A%2F%2Fs%2Fsmile%3Fm%3D1low&link=l&ms=http%3A%2F%2Fms%2Fapi%2F&user_id=5&is_premium=0");
            Assert.Equal("1", video.ThreadId);
            Assert.Equal('m', video.VideoType);
            Assert.True(video.IsEco);
            Assert.Equal("http://ms/api/", video.MessageUrl);
            Assert.Equal(ErrorType.NotLogin, new VideoInfo("closed=1").ErrorType);
            Assert.Equal(ErrorType.NotFound, new VideoInfo("error=invalid_v1").ErrorType);
            Assert.False(new VideoInfo().TryParse("thread_id=1"));
        }

        [Fact]
        public void ChatResultReadsStatusOrDefaults()
        {
            ChatResult result = new ChatResult();
            result.Parse("<chat_result thread=\"3\" status=\"0\" no=\"8\"/>");
            Assert.Equal(8, result.No);
            Assert.Equal(0, result.Status);
            Assert.Equal(3, result.Thread);
            ChatResult broken = new ChatResult();
            broken.Parse("<chat_result thread=\"3\"/>");
            Assert.Equal(5, broken.Status);
        }
    }
}
