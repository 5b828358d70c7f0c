using System;

/// <summary>
/// Makes a mono source stereo: each sample goes out on both channels.
/// </summary>
internal sealed class MonoToStereoSource : ISampleProvider
{
	private readonly ISampleProvider source;
	private readonly WaveFormat waveFormat;
	private float[] monoBuffer = new float[0];

	public MonoToStereoSource(ISampleProvider source)
	{
		this.source = source;
		WaveFormat sourceFormat = source.Format();
		waveFormat = new WaveFormat(sourceFormat.GetEncoding(), sourceFormat.GetSampleRate(), sourceFormat.GetBitsPerSample(), 2);
	}

	public WaveFormat Format()
	{
		return waveFormat;
	}

	public int Read(float[] buffer, int offset, int count)
	{
		int monoCount = count / 2;
		if (monoBuffer.Length < monoCount)
		{
			monoBuffer = new float[monoCount];
		}
		int monoRead = source.Read(monoBuffer, 0, monoCount);
		for (int i = 0; i < monoRead; i++)
		{
			buffer[offset + 2 * i] = monoBuffer[i];
			buffer[offset + 2 * i + 1] = monoBuffer[i];
		}
		return monoRead * 2;
	}
}

/// <summary>
/// Passes samples through and raises a notification for each sample frame read.
/// </summary>
internal sealed class NotifyingSource : ISampleProvider
{
	private readonly ISampleProvider source;
	private EventHandler<PlaybackEventArgs2> sampleHandlers;

	public NotifyingSource(ISampleProvider source)
	{
		this.source = source;
	}

	public WaveFormat Format()
	{
		return source.Format();
	}

	public void AddHandler(EventHandler<PlaybackEventArgs2> handler)
	{
		sampleHandlers += handler;
	}

	public void RemoveHandler(EventHandler<PlaybackEventArgs2> handler)
	{
		sampleHandlers -= handler;
	}

	public int Read(float[] buffer, int offset, int count)
	{
		int samplesRead = source.Read(buffer, offset, count);
		EventHandler<PlaybackEventArgs2> handlers = sampleHandlers;
		if (handlers != null)
		{
			// A mono frame reports its one sample as both left and right.
			int channels = Format().GetChannels();
			for (int n = 0; n + channels <= samplesRead; n += channels)
			{
				handlers(this, new PlaybackEventArgs2(buffer[offset + n], buffer[offset + n + (channels > 1 ? 1 : 0)]));
			}
		}
		return samplesRead;
	}
}

/// <summary>
/// Multiplies every sample read by Volume.
/// </summary>
internal sealed class VolumeControl : ISampleProvider
{
	private readonly ISampleProvider source;

	public VolumeControl(ISampleProvider source)
	{
		this.source = source;
		Volume = 1f;
	}

	public float Volume { get; set; }

	public WaveFormat Format()
	{
		return source.Format();
	}

	public int Read(float[] buffer, int offset, int count)
	{
		int samplesRead = source.Read(buffer, offset, count);
		for (int n = 0; n < samplesRead; n++)
		{
			buffer[offset + n] *= Volume;
		}
		return samplesRead;
	}
}

/// <summary>
/// The left and right sample of one frame.
/// </summary>
internal sealed class PlaybackEventArgs2 : EventArgs
{
	public PlaybackEventArgs2(float left, float right)
	{
		Left = left;
		Right = right;
	}

	public float Left { get; private set; }

	public float Right { get; private set; }
}
