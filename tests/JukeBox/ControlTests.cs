using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using JukeBox;
using NicoApi;
using WMPLib;
using Xunit;

namespace Tests.JukeBox
{
    [Collection("JukeBox")]
    public class ControlTests
    {
        [Fact]
        public void PlayCommandsStopReplayAndMoveRound()
        {
            using (JukeBoxFixture juke = new JukeBoxFixture())
            {
                juke.Request("rock)", "user1");
                string first = juke.Playing;
                juke.Comment("次)", "user2");
                string second = juke.Playing;
                Assert.NotEqual(first, second);
                juke.Comment("次)", "user2");
                Assert.Equal(first, juke.Playing);
                juke.Comment("前)", "user2");
                Assert.Equal(second, juke.Playing);

                juke.Find<CheckBox>("chkUserOnly").Checked = true;
                juke.Comment("前）", "user2");
                Assert.Equal(second, juke.Playing);
                juke.Comment("前）", "user1");
                Assert.Equal(first, juke.Playing);

                juke.Comment("停)", "user1");
                Assert.Equal(WMPPlayState.wmppsStopped, juke.Window.mediaPlayer.playState);
                Assert.Empty(juke.Window.MusicLib);
                Assert.Equal("曲を停止しました", juke.LastMessage);
                juke.Comment("再)", "user1");
                Assert.Equal(first, juke.Playing);
                Assert.Equal(WMPPlayState.wmppsPlaying, juke.Window.mediaPlayer.playState);
            }
        }

        [Fact]
        public void WindowButtonsMoveStopAndPause()
        {
            using (JukeBoxFixture juke = new JukeBoxFixture())
            {
                //曲を探す前に押しても何もしない
                juke.Click("btnTsugi");
                juke.Click("btnMae");
                Assert.Equal("", juke.Playing);

                juke.Request("rock)", "user1");
                string first = juke.Playing;
                juke.Click("btnTsugi");
                Assert.NotEqual(first, juke.Playing);
                juke.Click("btnMae");
                Assert.Equal(first, juke.Playing);
                juke.Click("btnMusicMute");
                Assert.Equal(WMPPlayState.wmppsPaused, juke.Window.mediaPlayer.playState);
                juke.Click("btnMusicMute");
                Assert.Equal(WMPPlayState.wmppsPlaying, juke.Window.mediaPlayer.playState);
                juke.Click("btnJukeStop");
                Assert.Equal(WMPPlayState.wmppsStopped, juke.Window.mediaPlayer.playState);
                Assert.Equal("", juke.Find<TextBox>("txtMusicInfo").Text);
            }
        }

        [Fact]
        public void VolumeIsHeldWithinTheUsersRange()
        {
            using (JukeBoxFixture juke = new JukeBoxFixture())
            {
                juke.Comment("音量は？", "user1");
                Assert.Equal("現在の音量は 50 です", juke.LastMessage);
                juke.Find<NumericUpDown>("numUserMaxVol").Value = 80;
                juke.Find<NumericUpDown>("numUserMinVol").Value = 5;
                juke.Comment("音量)３０", "user1");
                Assert.Equal(30, juke.Window.mediaPlayer.settings.volume);
                Assert.Equal("音量を30に変更しました", juke.LastMessage);
                juke.Comment("音量)95", "user1");
                Assert.Equal(80, juke.Window.mediaPlayer.settings.volume);
                juke.Comment("音量)2", "user1");
                Assert.Equal(5, juke.Find<TrackBar>("tbrVolume").Value);
                juke.Comment("音量は?", "user1");
                Assert.Equal("現在の音量は 5 です", juke.LastMessage);

                TrackBar bar = juke.Find<TrackBar>("tbrVolume");
                bar.Value = 40;
                typeof(TrackBar).GetMethod("OnScroll", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(bar, new object[] { EventArgs.Empty });
                Assert.Equal(40, juke.Window.mediaPlayer.settings.volume);
            }
        }

        [Fact]
        public void VideoCommandsFollowThePlayMode()
        {
            using (JukeBoxFixture juke = new JukeBoxFixture())
            {
                ComboBox mode = juke.Find<ComboBox>("cboPlayMode");
                juke.Comment("http://www.nicovideo.jp/watch/sm9", "user1");
                Assert.Equal("/play sm9 sub", juke.LastMessage);
                juke.Comment("止)", "user1");
                Assert.Equal("/stop sub", juke.LastMessage);
                mode.SelectedIndex = 1;
                juke.Comment("lv123", "user1");
                Assert.Equal(new string[] { "/play lv123 sub", "/soundonly on sub" }, juke.Host.Messages.GetRange(2, 2).ToArray());
                mode.SelectedIndex = 2;
                juke.Comment("sm10", "user1");
                Assert.Equal(4, juke.Host.Messages.Count);
                mode.SelectedIndex = 3;
                juke.Comment("nm11", "user1");
                Assert.Equal("/play nm11", juke.LastMessage);
                mode.SelectedIndex = 4;
                juke.Comment("sm12", "user1");
                Assert.Equal("/swapandplaysound sm12", juke.LastMessage);

                //動画の紹介(smile:)は放送主のコメントだけを運営コメントにする
                juke.Comment("smile:\"/disconnect", "user1");
                Assert.Equal("/swapandplaysound sm12", juke.LastMessage);
                juke.Plugin.OnComment(new Chat(false, 3, DateTime.Now, "", "/play smile:sm9 main \"テスト動画\"", 2, "0", "owner", 0));
                Assert.StartsWith("テスト動画", juke.LastMessage);
            }
        }

        [Fact]
        public void TimerPlaysTheNextSongWhenOneEnds()
        {
            using (JukeBoxFixture juke = new JukeBoxFixture())
            {
                juke.Request("rock)", "user1");
                string first = juke.Playing;
                int posted = juke.Host.Messages.Count;
                DateTime end = DateTime.Now.AddSeconds(15);
                while (juke.Playing == first && DateTime.Now < end)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                Assert.NotEqual(first, juke.Playing);
                Assert.Equal(posted + 1, juke.Host.Messages.Count);
                Assert.StartsWith("タイトル:", juke.LastMessage);

                //リクエストの後でランダム再生にしても、曲が終われば次を流す
                juke.Find<CheckBox>("chkRandamMusic").Checked = true;
                end = DateTime.Now.AddSeconds(15);
                while (juke.Host.Messages.Count == posted + 1 && DateTime.Now < end)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                Assert.Equal(posted + 2, juke.Host.Messages.Count);
            }
        }

        [Fact]
        public void SwitchedOffJukeBoxIgnoresPlayCommands()
        {
            using (JukeBoxFixture juke = new JukeBoxFixture())
            {
                juke.Request("曲)night", "user1");
                juke.Find<CheckBox>("chkJukeBox").Checked = false;
                juke.Comment("停)", "user1");
                juke.Comment("曲)day", "user1");
                Assert.Equal(juke.Song("rock/night.mp3"), juke.Playing);
                Assert.Equal(WMPPlayState.wmppsPlaying, juke.Window.mediaPlayer.playState);
            }
        }
    }
}
