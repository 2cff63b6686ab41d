using Xunit;

namespace Tests.JukeBox
{
    [Collection("JukeBox")]
    public class PluginTests
    {
        [Fact]
        public void RequestCommentPlaysTheSongAndPostsItsInfo()
        {
            using (JukeBoxFixture juke = new JukeBoxFixture())
            {
                juke.Window.GetMusics();
                juke.Comment("曲)night", "user1");

                Assert.Equal(juke.Song("rock/night.mp3"), juke.Playing);
                Assert.Equal(WMPLib.WMPPlayState.wmppsPlaying, juke.Window.mediaPlayer.playState);
                Assert.Equal(new string[] {
                    "「night」で1曲見つかりました",
                    "タイトル:ＮＩＧＨＴ　ＤＲＩＶＥ　アルバム:ＲＯＡＤＳ　アーティスト:ＴＨＥ　ＢＡＮＤ" }, juke.Host.Messages.ToArray());
            }
        }
    }
}
