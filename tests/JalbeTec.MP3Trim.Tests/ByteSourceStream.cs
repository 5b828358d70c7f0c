using System;

namespace JalbeTec.MP3Trim.Tests
{
    /// <summary>
    /// A wave stream over bytes held in memory, handed in where the program takes a SourceStream.
    /// </summary>
    internal sealed class ByteSourceStream : SourceStream
    {
        readonly WaveFormat format;
        readonly byte[] data;
        int position;

        public ByteSourceStream(WaveFormat format, byte[] data)
        {
            this.format = format;
            this.data = data;
        }

        public static ByteSourceStream Pcm16(int channels, params short[] samples)
        {
            var data = new byte[samples.Length * 2];
            Buffer.BlockCopy(samples, 0, data, 0, data.Length);
            return new ByteSourceStream(new WaveFormat(EncodingKind.Pcm, 8, 16, channels), data);
        }

        public static ByteSourceStream Float32(int channels, params float[] samples)
        {
            var data = new byte[samples.Length * 4];
            Buffer.BlockCopy(samples, 0, data, 0, data.Length);
            return new ByteSourceStream(new WaveFormat(EncodingKind.IeeeFloat, 8, 32, channels), data);
        }

        public WaveFormat GetWaveFormat()
        {
            return format;
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            int read = Math.Min(count, data.Length - position);
            Array.Copy(data, position, buffer, offset, read);
            position += read;
            return read;
        }
    }
}
