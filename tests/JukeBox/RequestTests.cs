using System;
using System.Data;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests.JukeBox
{
    [Collection("JukeBox")]
    public class RequestTests
    {
        [Fact]
        public void GetMusicsWritesWideUpperCaseKeywords()
        {
            using (JukeBoxFixture juke = new JukeBoxFixture(delegate(global::JukeBox.Properties.Settings s) { s.BaseMusicFolder = ""; }))
            {
                //起動後に画面で曲フォルダを入力する
                juke.Find<TextBox>("txtMusicFolder").Text = juke.MusicFolder;
                juke.Window.GetMusics();
                DataSet ds = new DataSet();
                ds.ReadXml(Path.Combine(juke.Folder, "MusicInfoData.xml"));
                DataRow[] rows = ds.Tables[0].Select("フォルダ = '" + juke.Song("anime/sora.mp3") + "'");
                Assert.Equal("空の歌|ミク|ＢＬＵＥ", rows[0]["キーワード"]);
                Assert.Equal(3, ds.Tables[0].Rows.Count);

                //曲を足して「曲DB作成」で作り直すと、読み込み済みのDBも新しくなる
                juke.Find<TextBox>("txtReqTime").Text = "0";
                juke.Comment("曲)空の歌", "user1");
                JukeBoxFixture.WriteSong(juke.Song("new/star.mp3"), "Star Song", "Nova", "Sky", 3);
                System.Windows.Forms.Timer yes = new System.Windows.Forms.Timer();
                yes.Interval = 100;
                yes.Tick += delegate
                {
                    for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
                    {
                        if (Application.OpenForms[i].Modal) Application.OpenForms[i].DialogResult = DialogResult.Yes;
                    }
                };
                yes.Start();
                juke.Click("btnDBMake");
                yes.Dispose();
                juke.Comment("曲)star", "user1");
                Assert.Equal(juke.Song("new/star.mp3"), juke.Playing);
            }
        }

        [Fact]
        public void RequestPlaysTheSongAndPostsItsInfoWhateverTheWordsWidthAndCase()
        {
            using (JukeBoxFixture juke = new JukeBoxFixture())
            {
                juke.Request("曲）ｎｉｇｈｔ&drive", "user1");
                Assert.Equal(juke.Song("rock/night.mp3"), juke.Playing);
                Assert.Equal(WMPLib.WMPPlayState.wmppsPlaying, juke.Window.mediaPlayer.playState);
                Assert.Equal(new string[] {
                    "「ｎｉｇｈｔ&drive」で1曲見つかりました",
                    "タイトル:ＮＩＧＨＴ　ＤＲＩＶＥ　アルバム:ＲＯＡＤＳ　アーティスト:ＴＨＥ　ＢＡＮＤ" }, juke.Host.Messages.ToArray());
                Assert.Equal("ＮＩＧＨＴ　ＤＲＩＶＥ：ＴＨＥ　ＢＡＮＤ　", File.ReadAllText(Path.Combine(juke.Folder, "MusicInfo.txt"), Encoding.GetEncoding("shift_jis")));
                Assert.Equal("タイトル:ＮＩＧＨＴ　ＤＲＩＶＥ　アルバム:ＲＯＡＤＳ　アーティスト:ＴＨＥ　ＢＡＮＤ", juke.Find<TextBox>("txtMusicInfo").Text);

                //アーティストに当たる2曲が一覧に並ぶ
                juke.Find<TextBox>("txtReqTime").Text = "0";
                Thread.Sleep(50);
                juke.Comment("曲)the band", "user1");
                Assert.Equal("「the band」で2曲見つかりました", juke.Host.Messages[2]);
                DataGridView list = juke.Find<DataGridView>("lsbFileList");
                Assert.Equal("0002", list.Rows[1].Cells[0].Value);
                Assert.Equal("ＲＯＡＤＳ", list.Rows[1].Cells[2].Value);
            }
        }

        [Fact]
        public void RandomOrderDoesNotAlwaysStartAtTheFirstHit()
        {
            using (JukeBoxFixture juke = new JukeBoxFixture(delegate(global::JukeBox.Properties.Settings s) { s.RandamMusic = true; }))
            {
                juke.Window.GetMusics();
                juke.Find<TextBox>("txtReqTime").Text = "0";

                //順番通りなら毎回1曲目になる。ランダムなら30回のうちに2曲目が先になる
                bool second = false;
                for (int i = 0; i < 30 && second == false; i++)
                {
                    Thread.Sleep(20);
                    juke.Comment("rock)", "user1");
                    Assert.Equal(2, juke.Window.MusicLib.Length);
                    second = juke.Playing == juke.Window.MusicLib[1].Split('|')[3];
                }
                Assert.True(second);
            }
        }

        [Fact]
        public void FolderRequestPlaysThatFolder()
        {
            using (JukeBoxFixture juke = new JukeBoxFixture())
            {
                juke.Request("rock)", "user1");
                Assert.Equal(2, juke.Window.MusicLib.Length);
                Assert.StartsWith(juke.Song("rock/"), juke.Playing);
            }
        }

        [Fact]
        public void RequestsAreRefused()
        {
            using (JukeBoxFixture juke = new JukeBoxFixture(delegate(global::JukeBox.Properties.Settings s) { s.IyayoUser = true; }))
            {
                juke.Comment("曲)night", "user1");
                Assert.Equal("曲データベースが作成されていません\n曲データベースを作成して下さい", juke.LastMessage);

                juke.Request("曲)n", "user1");
                Assert.Equal("リクエストは2文字以上で入力してください", juke.LastMessage);
                juke.Comment("曲)zzz", "user1");
                Assert.Equal("「zzz」は見つかりませんでした", juke.LastMessage);
                juke.Comment("曲)night", "a1b2c3d4e5f6g7h8");
                Assert.Equal("184ではリクエストできません", juke.LastMessage);
                Assert.Equal("", juke.Playing);

                juke.Comment("曲)night", "user1");
                juke.Comment("曲)day", "user2");
                Assert.Matches("^次のリクエストまであと(59|60)秒お待ちください$", juke.LastMessage);
                Assert.Equal(juke.Song("rock/night.mp3"), juke.Playing);
                juke.Find<TextBox>("txtReqTime").Text = "5";
                juke.Comment("曲)light", "user2");
                Assert.Equal("リクエストを受け付けます", juke.LastMessage);

                //断った184のリクエストは、流れている曲の一覧を変えない
                juke.Find<TextBox>("txtReqTime").Text = "0";
                Thread.Sleep(50);
                juke.Comment("rock)", "a1b2c3d4e5f6g7h8");
                Assert.Equal("184ではリクエストできません", juke.LastMessage);
                Assert.Single(juke.Window.MusicLib);
            }
        }

        [Fact]
        public void TelopCommandWritesTheText()
        {
            using (JukeBoxFixture juke = new JukeBoxFixture())
            {
                juke.Comment("テ)ようこそ", "user1");
                Assert.Equal("ようこそ　", File.ReadAllText(Path.Combine(juke.Folder, "MusicInfo.txt"), Encoding.GetEncoding("shift_jis")));
            }
        }
    }
}
