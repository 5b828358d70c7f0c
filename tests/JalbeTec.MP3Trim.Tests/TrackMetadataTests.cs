using System;
using Xunit;

namespace JalbeTec.MP3Trim.Tests
{
    public class TrackMetadataTests
    {
        [Fact]
        public void FormatsTheRecordingDateAndTimeWithTheirFormats()
        {
            var recordedAt = new DateTime(2014, 5, 6, 7, 8, 9);
            var track = new TrackMetadata();
            track.SetRecordedAt(recordedAt);

            Assert.Equal(recordedAt.ToString(ResourceLookup.GetString(1992797179)), track.FormatRecordedAtDate());
            Assert.Equal(recordedAt.ToString(ResourceLookup.GetString(1992797160)), track.FormatRecordedAtTime());
        }
    }
}
