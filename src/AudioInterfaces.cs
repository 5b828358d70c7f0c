/*
 * Declares internal contracts for audio sources and playback. A provider hands out a session that
 * reports whether it is active, returns its state and can be reset. An event source adds and
 * removes playback and stop handlers, and must be disposed. A stream reports its format and fills
 * byte buffers. A writer takes a format, attaches streams by channel and reports left and right
 * levels.
 */
using System;
using PlaybackStoppedEventArgs = NAudio.Wave.StoppedEventArgs;

internal interface IMediaSourceProvider
{
    IMediaSession GetSource();
}

internal interface IMediaSession
{
    bool IsActive();

    object GetState();

    void Reset();
}

internal interface IRefreshable
{
    void Refresh();
}

internal interface IMediaEventSource : IDisposable
{
    void AddFormatChanged(WaveFormat format);

    void RemoveAll();

    void AddPlaybackEvent(EventHandler<PlaybackEventArgs> handler);

    void RemovePlaybackEvent(EventHandler<PlaybackEventArgs> handler);

    void AddEnded(EventHandler<PlaybackStoppedEventArgs> handler);

    void RemoveEnded(EventHandler<PlaybackStoppedEventArgs> handler);
}

internal interface SourceStream
{
    WaveFormat GetWaveFormat();

    int Read(byte[] buffer, int offset, int count);
}

internal interface IFadeProvider
{
    FadeResult ApplyVolume(float volume);
}

internal interface IWaveStreamWriter
{
    bool TrySetFormat(WaveFormat format);

    void Attach(SourceStream source, int channel);

    bool TryGetLevels(out float left, out float right);
}
