/// <summary>
/// A source of float samples, interleaved by channel.
/// </summary>
internal interface ISampleProvider
{
	WaveFormat Format();

	int Read(float[] buffer, int offset, int count);
}
