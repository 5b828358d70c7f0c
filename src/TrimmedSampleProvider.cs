/*
 * Wraps a sample source in a state machine advanced by Read: lead-in silence, an intro read and
 * discarded, the source itself up to an optional length, then tail silence, after which Read
 * returns 0. All four amounts are counted in interleaved samples; the sample setters require a
 * multiple of the channel count, and the TimeSpan helpers convert through the source format.
 */
using System;

/// <summary>
/// Pads a sample stream with leading and trailing silence,
/// skipping an intro and limiting the length in between.
/// </summary>
internal sealed class TrimmedSampleProvider : ISampleProvider
{
	private readonly ISampleProvider source;
	/// <summary>
	/// 0 before the first Read, 1 lead-in, 2 skip, 3 middle, 4 tail, 5 finished; the sample setters
	/// work only in state 0.
	/// </summary>
	private int state;
	/// <summary>
	/// Samples already produced in the current state; reset to 0 on each state change.
	/// </summary>
	private int position;
	private int leadInSamples;
	private int skipSamples;
	private int lengthSamples;
	private int tailSamples;

	public TrimmedSampleProvider(ISampleProvider underlyingStream)
	{
		source = underlyingStream;
	}

	private int ToSamples(TimeSpan timeSpan)
	{
		// Seconds become whole frames before multiplying by channels, which keeps the result a
		// multiple of the channel count: 0.5 s at 44100 Hz stereo gives 22050 frames, 44100
		// samples.
		return (int) (timeSpan.TotalSeconds * Format().GetSampleRate()) * Format().GetChannels();
	}

	private TimeSpan ToTimeSpan(int numSamples)
	{
		// Integer division by channels drops any partial frame: 44100 samples in stereo at 44100
		// Hz is 0.5 s.
		return TimeSpan.FromSeconds(numSamples / Format().GetChannels() / (double) Format().GetSampleRate());
	}

	public int GetLeadInSamples()
	{
		return leadInSamples;
	}

	public void SetLeadInSamples(int value)
	{
		if (state != 0)
		{
			throw new InvalidOperationException(ResourceLookup.GetString(1992801787));
		}

		if (value % Format().GetChannels() != 0)
		{
			throw new ArgumentException(ResourceLookup.GetString(1992801737));
		}

		leadInSamples = value;
	}
	public TimeSpan GetLeadIn()
	{
		return ToTimeSpan(leadInSamples);
	}

	public void SetLeadIn(TimeSpan timeSpan)
	{
		leadInSamples = ToSamples(timeSpan);
	}

	public int GetSkipSamples()
	{
		return skipSamples;
	}

	public void SetSkipSamples(int value)
	{
		if (state != 0)
		{
			throw new InvalidOperationException(ResourceLookup.GetString(1992801672));
		}

		if (value % Format().GetChannels() != 0)
		{
			throw new ArgumentException(ResourceLookup.GetString(1992801375));
		}

		skipSamples = value;
	}
	public TimeSpan GetSkip()
	{
		return ToTimeSpan(skipSamples);
	}

	public void SetSkip(TimeSpan timeSpan)
	{
		skipSamples = ToSamples(timeSpan);
	}

	public int GetLengthSamples()
	{
		return lengthSamples;
	}

	public void SetLengthSamples(int value)
	{
		if (state != 0)
		{
			throw new InvalidOperationException(ResourceLookup.GetString(1992801311));
		}

		if (value % Format().GetChannels() != 0)
		{
			throw new ArgumentException(ResourceLookup.GetString(1992801518));
		}

		lengthSamples = value;
	}
	public TimeSpan GetLength()
	{
		return ToTimeSpan(lengthSamples);
	}

	public void SetLength(TimeSpan timeSpan)
	{
		lengthSamples = ToSamples(timeSpan);
	}

	public int GetTailSamples()
	{
		return tailSamples;
	}

	public void SetTailSamples(int value)
	{
		if (state != 0)
		{
			throw new InvalidOperationException(ResourceLookup.GetString(1992801450));
		}

		if (value % Format().GetChannels() != 0)
		{
			throw new ArgumentException(ResourceLookup.GetString(1992801144));
		}

		tailSamples = value;
	}

	public TimeSpan GetTail()
	{
		return ToTimeSpan(tailSamples);
	}

	public void SetTail(TimeSpan timeSpan)
	{
		tailSamples = ToSamples(timeSpan);
	}

	public WaveFormat Format()
	{
		return source.Format();
	}

	public int Read(float[] buffer, int offset, int count)
	{
		int samplesRead = 0;

		if (state == 0)
		{
			state++; // start reading right away
		}

		// Read the leading silence
		if (state == 1)
		{
			// With count 1000 and 300 lead-in samples left, 300 zeros are written and the same
			// call falls through to the later states for the rest.
			int copyCount = Math.Min(count, GetLeadInSamples() - position);
			for (int i = 0; i < copyCount; i++)
			{
				buffer[offset + i] = 0;
			}

			position += copyCount;
			samplesRead += copyCount;

			if (position >= GetLeadInSamples())
			{
				state++;
				position = 0;
			}
		}

		// Skip the intro
		if (state == 2)
		{
			if (GetSkipSamples() > 0)
			{
				// The whole intro is consumed in this one call through a scratch buffer holding
				// one second of audio; a source that ends early stops the loop.
				var introBuffer = new float[Format().GetChannels() * Format().GetSampleRate()];
				var samplesRemaining = GetSkipSamples();
				while (samplesRemaining > 0)
				{
					int bytesToRead = Math.Min(samplesRemaining, introBuffer.Length);
					int samplesRead2 = source.Read(introBuffer, 0, bytesToRead);
					if (samplesRead2 == 0) break;
					samplesRemaining -= samplesRead2;
				}
			}
			state++;

			position = 0;
		}

		// Read middle
		if (state == 3)
		{
			int samplesToMiddle = count - samplesRead;
			// A length of 0 means no limit, so the middle runs until the source is exhausted.
			if (lengthSamples != 0)
			{
				samplesToMiddle = Math.Min(samplesToMiddle, lengthSamples - position);
			}
			var read = source.Read(buffer, offset + samplesRead, samplesToMiddle);

			position += read;
			samplesRead += read;

			// A short read means the source has run dry; when the buffer is already full,
			// samplesToMiddle is 0, so 0 < 0 is false and the state is kept for the next call.
			if ((read < samplesToMiddle) || (lengthSamples > 0 && position >= lengthSamples))
			{
				state++;
				position = 0;
			}
		}

		// Read the trailing silence
		if (state == 4)
		{
			var copyCount = Math.Min(count - samplesRead, GetTailSamples() - position);
			for (var i = 0; i < copyCount; i++)
			{
				buffer[offset + samplesRead + i] = 0;
			}

			position += copyCount;
			samplesRead += copyCount;

			if (position >= GetTailSamples())
			{
				state++;
				position = 0;
			}
		}

		// Once state reaches 5 no branch runs and Read returns 0, marking the end of the stream.
		return samplesRead;
	}
}
