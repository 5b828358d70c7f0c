using System.Runtime.InteropServices;

/// <summary>
/// The wave format of this layer. Its fields follow the native WAVEFORMATEX layout, so it can be
/// handed to native code as that structure.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal sealed class WaveFormat
{
	private readonly EncodingKind encoding;
	private readonly short channels;
	private readonly int sampleRate;
	private readonly int averageBytesPerSecond;
	private readonly short blockAlign;
	private readonly short bitsPerSample;
	private readonly short extraSize;

	public WaveFormat(EncodingKind encoding, int sampleRate, int bitsPerSample, int channels)
	{
		this.encoding = encoding;
		this.channels = (short) channels;
		this.sampleRate = sampleRate;
		this.bitsPerSample = (short) bitsPerSample;
		blockAlign = (short) (channels * bitsPerSample / 8);
		averageBytesPerSecond = sampleRate * blockAlign;
	}

	public EncodingKind GetEncoding()
	{
		return encoding;
	}

	public int GetSampleRate()
	{
		return sampleRate;
	}

	public int GetChannels()
	{
		return channels;
	}

	public int GetBitsPerSample()
	{
		return bitsPerSample;
	}
}

/// <summary>
/// The format tag of a wave format.
/// </summary>
internal enum EncodingKind : short
{
	Pcm = 1,
	IeeeFloat = 3,
}
