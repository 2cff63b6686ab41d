using NicoApi;
using Xunit;

namespace Tests.NicoApi
{
    public class IdTests
    {
        [Fact]
        public void IdsComeFromUrls()
        {
            Assert.Equal("lv123", NicoBase.GetLiveIdFromUrl("http://live.nicovideo.jp/watch/lv123"));
            Assert.Null(NicoBase.GetLiveIdFromUrl("co1"));
            Assert.Equal("sm9", NicoBase.GetVideoIdFromUrl("http://www.nicovideo.jp/watch/sm9"));
            Assert.Equal("1234", NicoBase.GetVideoIdFromUrl("1234"));
            Assert.Null(NicoBase.GetVideoIdFromUrl("sm9/x"));
            Assert.Equal("jk1", NicoBase.GetJikkyoIdFromUrl("http://jk.nicovideo.jp/watch/jk1"));
            Assert.Null(NicoBase.GetJikkyoIdFromUrl("lv1"));
            Assert.Equal("co55", NicoBase.GetCommunityIdFromUrl("http://com.nicovideo.jp/community/co55"));
            Assert.Null(NicoBase.GetCommunityIdFromUrl("http://example.jp/co55"));
            Assert.True(Live.IsLiveId("lv1"));
            Assert.False(Live.IsLiveId("sm1"));
            Assert.True(Live.IsCommunityId("co1"));
            Assert.False(Live.IsCommunityId("lv1"));
            Assert.True(SmileVideo.IsSmileVideoId("nm77"));
            Assert.False(SmileVideo.IsSmileVideoId("lv1x"));
        }
    }
}
