// Part of the stand-ins for the Windows players (WMPLib, WinampLib): a track that "plays"
// for its own length, read from the file's tags with TagLibSharp, and then ends. No sound is made.
using System;
using System.Diagnostics;

internal class Track
{
    private TimeSpan _length = TimeSpan.Zero;
    private Stopwatch _clock = new Stopwatch();
    private bool _paused;

    public Track(string path)
    {
        try
        {
            using (TagLib.File file = TagLib.File.Create(path))
            {
                _length = file.Properties.Duration;
            }
        }
        catch (Exception)
        {
        }
    }

    public void Play()
    {
        if (!_paused)
        {
            _clock.Reset();
        }
        _paused = false;
        _clock.Start();
    }

    public void Pause()
    {
        _clock.Stop();
        _paused = true;
    }

    public void Stop()
    {
        _clock.Reset();
        _paused = false;
    }

    public bool Playing
    {
        get { return _clock.IsRunning && _clock.Elapsed < _length; }
    }

    public bool Paused
    {
        get { return _paused; }
    }
}
