using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using JukeBox;
using Xunit;

namespace Tests.JukeBox
{
    [Collection("JukeBox")]
    public class WindowTests
    {
        [Fact]
        public void WinampPlaysWhenChosenAndStartsWithThePlugin()
        {
            string exe = Path.Combine(Path.GetTempPath(), "winamp" + Guid.NewGuid().ToString("N"));
            File.WriteAllText(exe, "#!/bin/sh\ntouch \"$0.started\"\n");
            Process.Start("chmod", "+x " + exe).WaitForExit();
            try
            {
                using (JukeBoxFixture juke = new JukeBoxFixture(delegate(global::JukeBox.Properties.Settings s)
                {
                    s.SoundEngine = "WinAmp";
                    s.WinampKidou = true;
                    s.WinampEXE = exe;
                }))
                {
                    juke.Request("曲)night", "user1");
                    Assert.Equal(juke.Song("rock/night.mp3"), WinampLib.GetCurrentTrack());
                    Assert.Equal((int)WinampLib.PlaybackStatus.Playing, WinampLib.GetPlaybackStatus());
                    Assert.Equal("", juke.Playing);
                    juke.Comment("音量)20", "user1");
                    Assert.Equal(20, WinampLib.GetVolume());
                    juke.Click("btnMusicMute");
                    Assert.Equal((int)WinampLib.PlaybackStatus.Paused, WinampLib.GetPlaybackStatus());
                    juke.Comment("停)", "user1");
                    Assert.Equal(0, WinampLib.GetTrackCount());
                    for (int i = 0; i < 50 && !File.Exists(exe + ".started"); i++) Thread.Sleep(100);
                    Assert.True(File.Exists(exe + ".started"));
                }
            }
            finally
            {
                File.Delete(exe);
                File.Delete(exe + ".started");
            }
        }

        [Fact]
        public void SubWindowShowsTheSongInItsStyle()
        {
            using (JukeBoxFixture juke = new JukeBoxFixture(delegate(global::JukeBox.Properties.Settings s)
            {
                s.SubScreenDisp_Enable = true;
                s.SubWindow_X = 300;
                s.SubWindow_Y = 200;
            }))
            {
                //前回閉じた位置に開く
                MiniForm mini = (MiniForm)Application.OpenForms["MiniForm"];
                Assert.True(mini.Visible);
                Assert.Equal(new Point(300, 200), mini.Location);
                juke.Find<ComboBox>("cboFontStyle").SelectedItem = "太字斜体";
                juke.Find<NumericUpDown>("mFontSize").Value = 20;
                juke.Find<CheckBox>("chkTopMost_Enable").Checked = true;
                Assert.Equal(FontStyle.Bold | FontStyle.Italic, mini.txtMusicInfo.Font.Style);
                Assert.Equal(20, mini.txtMusicInfo.Font.Size);
                Assert.True(mini.TopMost);

                juke.Request("曲)night", "user1");
                Assert.Equal(juke.Find<TextBox>("txtMusicInfo").Text, mini.txtMusicInfo.Text);

                //設定画面を閉じても隠れるだけで、曲もサブウインドウもそのまま
                juke.Window.Close();
                Assert.Equal(WMPLib.WMPPlayState.wmppsPlaying, juke.Window.mediaPlayer.playState);
                Assert.Same(mini, Application.OpenForms["MiniForm"]);
                mini.Location = new Point(123, 45);
                Assert.Equal(123, JukeBoxSettings._SubWindow_X);
                Assert.Equal(45, JukeBoxSettings._SubWindow_Y);

                juke.Find<CheckBox>("chkSubScreen").Checked = false;
                Assert.Null(Application.OpenForms["MiniForm"]);
            }
        }

        [Fact]
        public void SearchBoxPlaysWithoutWaitingOrPosting()
        {
            using (JukeBoxFixture juke = new JukeBoxFixture())
            {
                juke.Request("曲)night", "user1");
                juke.Host.Messages.Clear();

                juke.Find<TextBox>("txtFile").Text = "rock)";
                juke.Click("button1");
                Assert.Equal(2, juke.Window.MusicLib.Length);
                Assert.StartsWith(juke.Song("rock/"), juke.Playing);
                Assert.Equal(WMPLib.WMPPlayState.wmppsPlaying, juke.Window.mediaPlayer.playState);
                Assert.StartsWith("タイトル:", juke.Find<TextBox>("txtMusicInfo").Text);
                Assert.Contains("アルバム:ＲＯＡＤＳ", juke.Find<TextBox>("txtMusicInfo").Text);
                DataGridView list = juke.Find<DataGridView>("lsbFileList");
                Assert.Equal("ＲＯＡＤＳ", list.Rows[0].Cells[2].Value);
                Assert.Equal("ＲＯＡＤＳ", list.Rows[1].Cells[2].Value);
                Assert.Empty(juke.Host.Messages);
            }
        }

        [Fact]
        public void SettingsAreSavedAndReadBack()
        {
            using (JukeBoxFixture juke = new JukeBoxFixture())
            {
                juke.Find<TextBox>("txtMusicFolder").Text = juke.Song("rock");
                juke.Find<TextBox>("txtWinamp_EXE").Text = "/opt/winamp/winamp.exe";
                juke.Find<TextBox>("txtHitMessage").Text = "{0}曲あります";
                juke.Find<NumericUpDown>("numRequestMinLength").Value = 3;
                juke.Find<ComboBox>("cboPlayMode").SelectedIndex = 4;
                juke.Find<CheckBox>("chkRandamMusic").Checked = true;
                juke.Click("btnSettingSave");

                //閉じても隠れるだけで、もう一度起動すると表示される
                juke.Window.Close();
                Assert.False(juke.Window.Visible);
                Assert.False(juke.Window.IsDisposed);
                juke.Plugin.Run();
                Assert.True(juke.Window.Visible);

                global::JukeBox.Properties.Settings.Default.Reload();
                //フォントは保存した名前で選ぶ。番号はフォントが変わると別のものを指す
                ComboBox font = juke.Find<ComboBox>("cboFont");
                global::JukeBox.Properties.Settings.Default.fontName = (string)font.Items[font.Items.Count - 1];
                global::JukeBox.Properties.Settings.Default.fontIndex = font.Items.Count;
                using (JukeBoxSettings next = new JukeBoxSettings(juke.Host))
                {
                    Assert.Equal(font.Items[font.Items.Count - 1], ((ComboBox)next.Controls.Find("cboFont", true)[0]).SelectedItem);
                    Assert.Equal(juke.Song("rock"), next.Controls.Find("txtMusicFolder", true)[0].Text);
                    Assert.Equal("/opt/winamp/winamp.exe", next.Controls.Find("txtWinamp_EXE", true)[0].Text);
                    Assert.Equal("{0}曲あります", next._HitMessage);
                    Assert.Equal(3, JukeBoxSettings._RequestMinLength);
                    Assert.Equal(4, next._PlayMode);
                    Assert.True(JukeBoxSettings._RandamMusic);
                }
            }
        }

        [Fact]
        public void HostPassesCommentsAndTheClosingProgramSavesSettings()
        {
            string home = Path.Combine(Path.GetTempPath(), "jukeboxhome" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            try
            {
                string bin = AppDomain.CurrentDomain.BaseDirectory;
                ProcessStartInfo info = new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\"", Path.Combine(bin, "nwhois.exe"), Path.Combine(bin, "JukeBox.dll")));
                info.UseShellExecute = false;
                info.RedirectStandardInput = true;
                info.RedirectStandardOutput = true;
                info.StandardOutputEncoding = System.Text.Encoding.UTF8;
                info.WorkingDirectory = home;
                info.EnvironmentVariables["HOME"] = home;
                info.EnvironmentVariables.Remove("XDG_DATA_HOME");
                using (Process host = Process.Start(info))
                {
                    StreamWriter input = new StreamWriter(host.StandardInput.BaseStream, new System.Text.UTF8Encoding(false));
                    input.Write("user1 音量)30\nuser1 音量は？\n");
                    input.Close();
                    string output = host.StandardOutput.ReadToEnd();
                    Assert.True(host.WaitForExit(30000));
                    Assert.Contains("音量を30に変更しました [184]", output);
                    Assert.Contains("現在の音量は 30 です [184]", output);
                }
                string[] saved = Directory.GetFiles(home, "user.config", SearchOption.AllDirectories);
                Assert.Contains("<setting name=\"BaseVolume\" serializeAs=\"String\">\n    <value>30</value>", File.ReadAllText(saved[0]).Replace("\r", ""));
            }
            finally
            {
                Directory.Delete(home, true);
            }
        }
    }
}
