using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using JukeBox;
using NicoApi;
using nwhois.plugin;
using Xunit;

namespace Tests.JukeBox
{
    /// <summary>放送主コメントを記録するホスト。</summary>
    public class RecordingHost : IPluginHost
    {
        public List<string> Messages = new List<string>();

        public bool CanPostMessage
        {
            get { return true; }
        }

        public void PostOwnerMessage(string message, string command)
        {
            Messages.Add(message);
        }
    }

    /// <summary>
    /// タグ付きの曲を書いたフォルダを作業フォルダにして、プラグインを起動します。
    /// </summary>
    internal class JukeBoxFixture : IDisposable
    {
        public string Folder;
        public string MusicFolder;
        public RecordingHost Host = new RecordingHost();
        public JukeBoxPlugin Plugin = new JukeBoxPlugin();
        public JukeBoxSettings Window;
        private string _oldDirectory = Environment.CurrentDirectory;

        public JukeBoxFixture()
            : this(null)
        {
        }

        /// <param name="setup">起動前に設定を変える処理。</param>
        public JukeBoxFixture(Action<global::JukeBox.Properties.Settings> setup)
        {
            Folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "jukebox" + Guid.NewGuid().ToString("N"));
            MusicFolder = System.IO.Path.Combine(Folder, "music");
            WriteSong(Song("rock/night.mp3"), "Night Drive", "The Band", "Roads", 3);
            WriteSong(Song("rock/day.mp3"), "Day Light", "The Band", "Roads", 3);
            WriteSong(Song("anime/sora.mp3"), "空の歌", "ﾐｸ", "Blue", 3);
            Environment.CurrentDirectory = Folder;
            global::JukeBox.Properties.Settings.Default.Reset();
            global::JukeBox.Properties.Settings.Default.BaseMusicFolder = MusicFolder;
            if (setup != null)
            {
                setup(global::JukeBox.Properties.Settings.Default);
            }
            Plugin.Host = Host;
            Plugin.Run();
            Window = (JukeBoxSettings)Application.OpenForms["JukeBoxSettings"];
        }

        /// <summary>MPEGフレームだけのmp3を書き、TagLibでタグを付けます。</summary>
        public static void WriteSong(string path, string title, string artist, string album, int seconds)
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            byte[] frame = new byte[417];
            frame[0] = 0xFF; frame[1] = 0xFB; frame[2] = 0x90; frame[3] = 0x64;
            using (FileStream fs = File.Create(path))
            {
                for (int i = 0; i < seconds * 39; i++)
                {
                    fs.Write(frame, 0, frame.Length);
                }
            }
            using (TagLib.File file = TagLib.File.Create(path))
            {
                file.Tag.Title = title;
                file.Tag.Performers = new string[] { artist };
                file.Tag.Album = album;
                file.Save();
            }
        }

        public void Comment(string message, string userId)
        {
            Plugin.OnComment(new Chat(false, 0, DateTime.Now, "", message, 1, "0", userId, 0));
        }

        /// <summary>曲データベースを作ってからリクエストします。</summary>
        public void Request(string message, string userId)
        {
            Window.GetMusics();
            Comment(message, userId);
        }

        public T Find<T>(string name) where T : Control
        {
            return (T)Window.Controls.Find(name, true)[0];
        }

        public void Click(string name)
        {
            Find<Button>(name).PerformClick();
        }

        public string Song(string song)
        {
            return System.IO.Path.Combine(MusicFolder, song);
        }

        public string Playing
        {
            get { return Window.mediaPlayer.URL; }
        }

        public string LastMessage
        {
            get { return Host.Messages[Host.Messages.Count - 1]; }
        }

        public void Dispose()
        {
            Window.Dispose();
            Environment.CurrentDirectory = _oldDirectory;
            Directory.Delete(Folder, true);
        }
    }

    [CollectionDefinition("JukeBox", DisableParallelization = true)]
    public class JukeBoxCollection
    {
    }
}
