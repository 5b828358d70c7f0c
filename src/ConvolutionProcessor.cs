using System;

internal sealed class ConvolutionProcessor
{
	public ConvolutionProcessor()
	{
	}

	public float[] Convolve(float[] source, float[] impulse)
	{
		// A full convolution has source.Length + impulse.Length - 1 values: 4 with 3 and 2.
		var result = new float[source.Length + impulse.Length - 1];
		for (int n = 0; n < result.Length; n++)
		{
			for (int k = 0; k < impulse.Length; k++)
			{
				if (n >= k && n - k < source.Length)
				{
					result[n] = result[n] + impulse[k] * source[n - k];
				}
			}
		}
		NormalizeSamples(result);
		return result;
	}

	public void NormalizeSamples(float[] array)
	{
		// normalise the impulse to compensate for volume
		var max = 0f;
		for (int n = 0; n < array.Length; n++)
		{
			max = Math.Max(max, Math.Abs(array[n]));
		}
		// Scales down only when the peak exceeds 1; quieter or all-zero signals are left as they
		// are.
		if (max > 1)
		{
			for (int n = 0; n < array.Length; n++)
			{
				array[n] /= max;
			}
		}
	}
}
