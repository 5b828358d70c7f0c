using System;

/// <summary>
/// Turns a wave stream into float samples.
/// </summary>
internal static class SourceFactory
{
	/// <summary>
	/// Takes 16-bit PCM and 32-bit IEEE float wave data; any other format is refused.
	/// </summary>
	public static ISampleProvider Create(SourceStream source)
	{
		WaveFormat format = source.GetWaveFormat();
		bool pcm16 = format.GetEncoding() == EncodingKind.Pcm && format.GetBitsPerSample() == 16;
		bool float32 = format.GetEncoding() == EncodingKind.IeeeFloat && format.GetBitsPerSample() == 32;
		if (!pcm16 && !float32)
		{
			throw new ArgumentException("Only 16-bit PCM and 32-bit IEEE float wave data can be read.", "source");
		}
		return new StreamSampleSource(source, format);
	}

	private sealed class StreamSampleSource : ISampleProvider
	{
		private readonly SourceStream source;
		private readonly WaveFormat waveFormat;
		private readonly int bytesPerSample;
		private byte[] bytes = new byte[0];

		public StreamSampleSource(SourceStream source, WaveFormat sourceFormat)
		{
			this.source = source;
			bytesPerSample = sourceFormat.GetBitsPerSample() / 8;
			waveFormat = new WaveFormat(EncodingKind.IeeeFloat, sourceFormat.GetSampleRate(), 32, sourceFormat.GetChannels());
		}

		public WaveFormat Format()
		{
			return waveFormat;
		}

		public int Read(float[] buffer, int offset, int count)
		{
			if (bytes.Length < count * bytesPerSample)
			{
				bytes = new byte[count * bytesPerSample];
			}
			int samplesRead = source.Read(bytes, 0, count * bytesPerSample) / bytesPerSample;
			for (int i = 0; i < samplesRead; i++)
			{
				buffer[offset + i] = bytesPerSample == 2
					? BitConverter.ToInt16(bytes, i * 2) / 32768f
					: BitConverter.ToSingle(bytes, i * 4);
			}
			return samplesRead;
		}
	}
}
