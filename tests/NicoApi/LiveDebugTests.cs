using System;
using System.Collections.Generic;
using System.Threading;
using NicoApi;
using Xunit;

namespace Tests.NicoApi
{
    public class LiveDebugTests
    {
        [Fact]
        public void DebugCommentsReachReceiveChat()
        {
            Live live = new Live();
            List<Chat> chats = new List<Chat>();
            List<ChatResult> results = new List<ChatResult>();
            live.ReceiveChat += delegate(object sender, ChatReceiveEventArgs e) { lock (chats) chats.Add(e.Chat); };
            live.ReceiveChatResult += delegate(object sender, ChatResultReceiveEventArgs e) { lock (results) results.Add(e.ChatResult); };
            live.StartDebugMode();
            live.PostDebugComment("hello", "184", "u1", true);
            live.PostDebugOwnerComment("owner", "", "caster");
            for (int i = 0; i < 100 && (chats.Count < 2 || results.Count < 1); i++) Thread.Sleep(50);

            Chat viewer = chats.Find(delegate(Chat c) { return c.Message == "hello"; });
            Assert.Equal("u1", viewer.UserId);
            Assert.True(viewer.Anonymity);
            Assert.Equal(1, viewer.Premium);
            Chat owner = chats.Find(delegate(Chat c) { return c.Message == "owner"; });
            Assert.Equal(3, owner.Premium);
            Assert.False(owner.Anonymity);
            Assert.Equal("hello", results[0].Comment);
            Assert.Equal(viewer.No, results[0].No);
        }
    }
}
