/*
 * Builds a chain from a source stream: a created sample provider, optionally turned to stereo,
 * then a notifying stage, then volume control. Read pulls through the volume stage, and
 * notification handlers attach to the notifying stage.
 */
using System;

/// <summary>
/// A sample provider with volume control and playback notifications.
/// </summary>
internal sealed class VolumeSampleProvider : ISampleProvider
{
	private readonly VolumeControl volumeControl;
	private readonly NotifyingSource notifyingSource;
	private readonly WaveFormat waveFormat;

	public VolumeSampleProvider(SourceStream arg) : this(arg, false)
	{
	}

	public VolumeSampleProvider(SourceStream arg, bool enforceStereo)
	{
		ISampleProvider toSource = SourceFactory.Create(arg);
		if ((toSource.Format().GetChannels() == 1) & enforceStereo)
		{
			toSource = new MonoToStereoSource(toSource);
		}
		// Taken after the stereo step, so Format reports the converted format when a mono source
		// was forced to stereo.
		waveFormat = toSource.Format();
		notifyingSource = new NotifyingSource(toSource);
		volumeControl = new VolumeControl(notifyingSource);
	}

	public int Read(float[] buffer, int offset, int count)
	{
		return volumeControl.Read(buffer, offset, count);
	}

	public WaveFormat Format()
	{
		return waveFormat;
	}

	public float Volume
	{
		get
		{
			return volumeControl.Volume;
		}

		set
		{
			volumeControl.Volume = value;
		}
	}

	public void AddNotificationHandler(EventHandler<PlaybackEventArgs2> handler)
	{
		notifyingSource.AddHandler(handler);
	}

	public void RemoveNotificationHandler(EventHandler<PlaybackEventArgs2> handler)
	{
		notifyingSource.RemoveHandler(handler);
	}
}
