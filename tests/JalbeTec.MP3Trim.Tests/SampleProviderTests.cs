using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace JalbeTec.MP3Trim.Tests
{
    public class SampleProviderTests
    {
        static float[] ReadAll(ISampleProvider provider, int count)
        {
            var buffer = new float[count];
            return buffer.Take(provider.Read(buffer, 0, count)).ToArray();
        }

        [Fact]
        public void TrimmedPadsSkipsAndLimitsTheSamples()
        {
            var source = SourceFactory.Create(ByteSourceStream.Float32(1, 0.1f, 0.2f, 0.3f, 0.4f, 0.5f));
            var trimmed = new TrimmedSampleProvider(source);
            trimmed.SetLeadInSamples(2);
            trimmed.SetSkipSamples(1);
            trimmed.SetLengthSamples(3);
            trimmed.SetTailSamples(2);

            Assert.Equal(new[] { 0f, 0f, 0.2f, 0.3f, 0.4f, 0f, 0f }, ReadAll(trimmed, 20));
            Assert.Empty(ReadAll(trimmed, 20));
        }

        [Fact]
        public void TrimmedSampleCountsAreWholeFramesAndFixedOnceReadingStarts()
        {
            var trimmed = new TrimmedSampleProvider(SourceFactory.Create(ByteSourceStream.Pcm16(2, 1, 2, 3, 4)));
            var setters = new Action<int>[] { trimmed.SetLeadInSamples, trimmed.SetSkipSamples, trimmed.SetLengthSamples, trimmed.SetTailSamples };

            foreach (var set in setters)
            {
                Assert.Throws<ArgumentException>(() => set(3));
            }
            ReadAll(trimmed, 2);
            foreach (var set in setters)
            {
                Assert.Throws<InvalidOperationException>(() => set(2));
            }
        }

        [Fact]
        public void TrimmedGoesOnToTheTailWhenTheSourceEndsEarly()
        {
            var trimmed = new TrimmedSampleProvider(SourceFactory.Create(ByteSourceStream.Pcm16(1, 16384, -8192)));
            trimmed.SetLengthSamples(10);
            trimmed.SetTailSamples(2);

            Assert.Equal(new[] { 0.5f, -0.25f, 0f, 0f }, ReadAll(trimmed, 20));
        }

        [Fact]
        public void SourceFactoryRefusesOtherWaveFormats()
        {
            var eightBit = new ByteSourceStream(new WaveFormat(EncodingKind.Pcm, 8, 8, 1), new byte[4]);

            Assert.Throws<ArgumentException>(() => SourceFactory.Create(eightBit));
        }

        [Fact]
        public void VolumeMakesMonoStereoNotifiesEachFrameAndScales()
        {
            var provider = new VolumeSampleProvider(ByteSourceStream.Pcm16(1, 16384, -8192, 8192), true);
            var frames = new List<Tuple<float, float>>();
            EventHandler<PlaybackEventArgs2> handler = (sender, e) => frames.Add(Tuple.Create(e.Left, e.Right));
            provider.AddNotificationHandler(handler);
            provider.Volume = 0.5f;

            Assert.Equal(2, provider.Format().GetChannels());
            Assert.Equal(new[] { 0.25f, 0.25f, -0.125f, -0.125f }, ReadAll(provider, 4));
            Assert.Equal(new[] { Tuple.Create(0.5f, 0.5f), Tuple.Create(-0.25f, -0.25f) }, frames);

            provider.RemoveNotificationHandler(handler);
            Assert.Equal(new[] { 0.125f, 0.125f }, ReadAll(provider, 4));
            Assert.Equal(2, frames.Count);
        }

        [Fact]
        public void ConvolveGivesTheFullConvolutionNormalised()
        {
            var result = new ConvolutionProcessor().Convolve(new[] { 1f, 2f, 3f }, new[] { 1f, 1f });

            Assert.Equal(new[] { 0.2f, 0.6f, 1f, 0.6f }, result);
        }
    }
}
