// Stand-in for WMPLib, the Windows Media Player control. It plays nothing aloud: a track counts
// as playing for its own length (see Track) and then reports wmppsStopped. Only what JukeBox calls.
namespace WMPLib
{
    /// <summary>プレーヤーの状態</summary>
    public enum WMPPlayState
    {
        wmppsUndefined = 0,
        wmppsStopped = 1,
        wmppsPaused = 2,
        wmppsPlaying = 3
    }

    /// <summary>プレーヤーの設定</summary>
    public class Settings
    {
        private int _volume = 50;

        /// <summary>音量(0～100)</summary>
        public int volume
        {
            get { return _volume; }
            set { _volume = System.Math.Max(0, System.Math.Min(100, value)); }
        }
    }

    /// <summary>再生の操作</summary>
    public class Controls
    {
        private WindowsMediaPlayer _player;

        internal Controls(WindowsMediaPlayer player)
        {
            _player = player;
        }

        public void play()
        {
            if (_player.Track != null)
            {
                _player.Track.Play();
                _player.State = WMPPlayState.wmppsPlaying;
            }
        }

        public void pause()
        {
            if (_player.Track != null)
            {
                _player.Track.Pause();
                _player.State = WMPPlayState.wmppsPaused;
            }
        }

        public void stop()
        {
            if (_player.Track != null)
            {
                _player.Track.Stop();
                _player.State = WMPPlayState.wmppsStopped;
            }
        }
    }

    /// <summary>Windows Media Player</summary>
    public class WindowsMediaPlayer
    {
        private string _url = "";
        private Settings _settings = new Settings();
        private Controls _controls;
        internal Track Track;
        internal WMPPlayState State = WMPPlayState.wmppsUndefined;

        public WindowsMediaPlayer()
        {
            _controls = new Controls(this);
        }

        /// <summary>再生するファイル</summary>
        public string URL
        {
            get { return _url; }
            set
            {
                _url = value;
                Track = new Track(value);
                State = WMPPlayState.wmppsStopped;
            }
        }

        public Settings settings
        {
            get { return _settings; }
        }

        public Controls controls
        {
            get { return _controls; }
        }

        /// <summary>再生状態。曲の長さだけ再生すると停止になります。</summary>
        public WMPPlayState playState
        {
            get
            {
                if (State == WMPPlayState.wmppsPlaying && !Track.Playing)
                {
                    State = WMPPlayState.wmppsStopped;
                }
                return State;
            }
        }

        public void close()
        {
            Track = null;
            State = WMPPlayState.wmppsUndefined;
        }
    }
}
