// Stand-in for WinampLib, the remote control of the Winamp player. It keeps the playlist in
// memory; the current track "plays" for its own length (see Track). Only what JukeBox calls.
using System.Collections.Generic;

/// <summary>Winamp の操作</summary>
public static class WinampLib
{
    /// <summary>Winamp の再生状態</summary>
    public enum PlaybackStatus
    {
        Stopped = 0,
        Playing = 1,
        Paused = 3
    }

    private static List<string> _playlist = new List<string>();
    private static int _position = 0;
    private static Track _track;
    private static int _volume;

    /// <summary>音量(0～100)を設定します。</summary>
    public static void SetVolume(int volume)
    {
        _volume = volume;
    }

    /// <summary>音量(0～100)を取得します。</summary>
    public static int GetVolume()
    {
        return _volume;
    }

    public static int GetPlaybackStatus()
    {
        if (_track == null)
        {
            return (int)PlaybackStatus.Stopped;
        }
        if (_track.Paused)
        {
            return (int)PlaybackStatus.Paused;
        }
        return (int)(_track.Playing ? PlaybackStatus.Playing : PlaybackStatus.Stopped);
    }

    public static void AppendToPlayList(string file)
    {
        _playlist.Add(file);
    }

    public static int GetTrackCount()
    {
        return _playlist.Count;
    }

    /// <summary>再生するトラックを1から数えた番号で指定します。</summary>
    public static void SetPlaylistPosition(int position)
    {
        _position = position - 1;
    }

    /// <summary>現在のトラックのファイルを取得します。</summary>
    public static string GetCurrentTrack()
    {
        return _position >= 0 && _position < _playlist.Count ? _playlist[_position] : null;
    }

    public static void Play()
    {
        if (_track == null || !_track.Paused)
        {
            string file = GetCurrentTrack();
            if (file == null)
            {
                return;
            }
            _track = new Track(file);
        }
        _track.Play();
    }

    public static void Pause()
    {
        if (_track != null)
        {
            _track.Pause();
        }
    }

    public static void Stop()
    {
        _track = null;
    }

    public static void DeleteCurrentPlaylist()
    {
        _playlist.Clear();
        _position = 0;
        _track = null;
    }
}
