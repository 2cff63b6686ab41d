using System;
using System.IO;
using System.Threading;
using NicoApi;
using Xunit;

namespace Tests.NicoApi
{
    [Collection("StandIn")]
    public class VideoTests
    {
        private static SmileVideo login()
        {
            SmileVideo smile = new SmileVideo();
            Assert.True(smile.Login(StandIn.ViewerMail, StandIn.ViewerPassword));
            return smile;
        }

        [Fact]
        public void VideoInfoAndThumbInfo()
        {
            Assert.Equal(ErrorType.NotLogin, new SmileVideo().GetVideoInfo("sm9").ErrorType);
            SmileVideo smile = login();
            VideoInfo info = smile.GetVideoInfo("http://www.nicovideo.jp/watch/sm9");
            Assert.False(info.HasError);
            Assert.Equal("1200009", info.ThreadId);
            Assert.Equal("http://msg.nicovideo.jp/10/api/", info.MessageUrl);
            Assert.Equal('v', info.VideoType);
            Assert.False(info.IsEco);
            Assert.False(info.IsPremium);
            SmileVideo caster = new SmileVideo();
            Assert.True(caster.Login(StandIn.CasterMail, StandIn.CasterPassword));
            Assert.True(caster.GetVideoInfo("sm9").IsPremium);
            Assert.True(smile.GetVideoInfo("sm9", true).IsEco);
            Assert.Equal(ErrorType.NotFound, smile.GetVideoInfo("sm999").ErrorType);
            Assert.Equal(ErrorType.NotFound, smile.GetVideoInfo("watch").ErrorType);

            ThumbInfo thumb = smile.GetThumbInfo("sm9");
            Assert.Equal("テスト動画", thumb.Title);
            Assert.Equal(319, thumb.Length);
            Assert.Equal(15, thumb.Mylist);
            Assert.True(thumb.Comment >= 2);
            Assert.Equal(new string[] { "音楽", "テスト" }, thumb.Tags);
            Assert.Equal(ErrorType.Deleted, smile.GetThumbInfo("sm10").ErrorType);
            Assert.Equal(ErrorType.NotFound, smile.GetThumbInfo("sm999").ErrorType);
        }

        [Fact]
        public void VideoCommentsComeFromItsThread()
        {
            SmileVideo smile = login();
            Assert.Contains("<view_counter", smile.GetCommentXml("sm9", -10));
            Chat[] chats = smile.GetChats("sm9", 1);
            Assert.Equal("最初のコメント", chats[0].Message);
            Assert.Equal("1002", chats[0].UserId);
            Assert.Equal("いいね", chats[1].Message);
            Assert.True(chats[1].Anonymity);
            Assert.Null(smile.GetChats("sm999", 1));
        }

        [Fact]
        public void CommunityVideoTakesComments()
        {
            CommunityVideoWatcher watcher = new CommunityVideoWatcher(login());
            Assert.False(watcher.SetVideoId("sm9"));
            Assert.True(watcher.SetVideoId("so11"));
            Assert.Equal("so11", watcher.SmileVideoId);
            Assert.True(watcher.View >= 30);
            Assert.Equal(2, watcher.Mylist);
            int comments = watcher.Comment;
            Assert.Equal(comments, watcher.LastChat.No);

            Assert.True(watcher.PostComment("R&B <3", "", 500));
            watcher.Reload();
            Assert.Equal(comments + 1, watcher.Comment);
            Assert.Equal("R&B <3", watcher.LastChat.Message);
            Assert.Equal(500, watcher.LastChat.Vpos);
            Assert.Equal(0, watcher.LastChat.Premium);

            watcher.Clear();
            Assert.False(watcher.CanWatch);
            Assert.Null(watcher.VideoId);
        }

        [Fact]
        public void DownloadSavesTheFileAndCanBeCancelled()
        {
            string folder = Path.Combine(Path.GetTempPath(), "videos" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                SmileVideo smile = login();
                string saved = smile.DownloadVideo("sm9", Path.Combine(folder, "sm9"));
                Assert.Equal(Path.Combine(folder, "sm9.flv"), saved);
                Assert.Equal(300000, new FileInfo(saved).Length);

                DownloadEventArgs start = null, end = null;
                int progress = 0;
                ManualResetEvent done = new ManualResetEvent(false);
                smile.DownLoadStart += delegate(object sender, DownloadEventArgs e) { start = e; };
                smile.DownLoadProgress += delegate(object sender, DownloadEventArgs e) { progress++; };
                smile.DownloadEnd += delegate(object sender, DownloadEventArgs e) { end = e; done.Set(); };
                Assert.True(smile.DownloadVideoAsync("so11", Path.Combine(folder, "so11")));
                Assert.True(done.WaitOne(10000));
                Assert.Equal(50000, start.TotalByte);
                Assert.True(progress > 1);
                Assert.True(end.Complete);
                Assert.Equal(Path.Combine(folder, "so11.mp4"), end.FileName);
                Assert.Equal(50000, new FileInfo(end.FileName).Length);

                done.Reset();
                smile.DownLoadStart += delegate(object sender, DownloadEventArgs e) { smile.CancelDownload(); };
                Assert.True(smile.DownloadVideoAsync("sm9", Path.Combine(folder, "again")));
                Assert.True(done.WaitOne(10000));
                Assert.Null(end.FileName);
                Assert.False(end.Complete);

                //要求を作れないか動画ファイルに届かなければ終わり、次のダウンロードを妨げない
                VideoInfo broken = new VideoInfo();
                broken.SetVideoID("sm9");
                Assert.True(broken.TryParse("thread_id=1&url=nothing&ms=x&link=x&user_id=1"));
                Assert.Throws<UriFormatException>(delegate { smile.DownloadVideoAsync(broken, Path.Combine(folder, "broken")); });
                Assert.True(broken.TryParse("thread_id=1&url=http%3A%2F%2Fsmile-com.nicovideo.jp%2Fsmile%3Fm%3D10.1000&ms=x&link=x&user_id=1"));
                done.Reset();
                Assert.True(smile.DownloadVideoAsync(broken, Path.Combine(folder, "forbidden")));
                Assert.True(done.WaitOne(10000));
                Assert.Null(end.FileName);
                string[] files = Directory.GetFiles(folder);
                Array.Sort(files);
                Assert.Equal(new string[] { saved, Path.Combine(folder, "so11.mp4") }, files);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
