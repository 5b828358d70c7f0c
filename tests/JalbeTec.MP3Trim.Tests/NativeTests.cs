using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace JalbeTec.MP3Trim.Tests
{
    public class NativeTests
    {
        [Fact]
        public void MidiInputHandsDataAndErrorsToTheirHandlersUntilStopped()
        {
            var input = Path.GetTempFileName();
            File.WriteAllLines(input, new[] { "0 903C40", "5 F8 error", "1000 803C00" });
            Environment.SetEnvironmentVariable("WINMM_STUB_INPUT", input);
            var data = new List<DeviceMessageArgs>();
            var errors = new List<DeviceMessageArgs>();
            var bothArrived = new CountdownEvent(2);

            using (var device = new MixerEventSource(0))
            {
                device.AddBufferCompleted((sender, e) => { data.Add(e); bothArrived.Signal(); });
                device.AddMessageReceived((sender, e) => { errors.Add(e); bothArrived.Signal(); });
                device.Start();
                Assert.True(bothArrived.Wait(5000));
                device.Stop();
                // The third message falls due at 1000 ms: once stopped, the device holds it back.
                Thread.Sleep(1500);
            }
            File.Delete(input);

            Assert.Equal(0x903C40, data.Single().Message);
            Assert.Equal(0xF8, errors.Single().Message);
            Assert.Equal(5, errors.Single().Timestamp);
        }

        [Fact]
        public void MidiInputTellsItsDevicesAndRefusesAnyOther()
        {
            Assert.Equal(1, MixerEventSource.GetDeviceCount());
            Assert.Equal("Stand-in MIDI input", MixerEventSource.GetDeviceCapabilities(0).ProductName);
            Assert.Throws<NativeException>(() => MixerEventSource.GetDeviceCapabilities(1));
            Assert.Throws<NativeException>(() => new MixerEventSource(1));
        }

        [Fact]
        public void BufferReaderFillsChunksUntilTheStreamEnds()
        {
            var stream = new ByteSourceStream(null, new byte[10]);

            using (var reader = new NativeBufferReader((IntPtr)1, 4, stream, new object()))
            {
                Assert.False(reader.IsCompleted());
                Assert.True(reader.FillBuffer());
                Assert.True(reader.IsCompleted());
                Assert.True(reader.FillBuffer());
                Assert.True(reader.FillBuffer());
                Assert.False(reader.FillBuffer());
            }
        }

        [Fact]
        public void BufferReaderThrowsOnAFailingStatus()
        {
            Assert.Throws<NativeException>(() => new NativeBufferReader(IntPtr.Zero, 4, new ByteSourceStream(null, new byte[4]), new object()));
        }

        sealed class ComObject : IComInterface
        {
            public int Result;

            public int Request(int request, out IntPtr value)
            {
                value = (IntPtr)(request * 2);
                return Result;
            }

            public int Request(int request, NativeStructure msg)
            {
                return Result;
            }
        }

        [Fact]
        public void ComObjectWrapperTurnsAFailingHresultIntoAnException()
        {
            var comObject = new ComObject();
            var wrapper = new ComObjectWrapper(comObject);

            Assert.Equal((IntPtr)42, wrapper.GetProperty(21));
            wrapper.SetProperty(1, new NativeStructure());

            comObject.Result = unchecked((int)0x80004005);
            Assert.ThrowsAny<Exception>(() => wrapper.GetProperty(21));
            Assert.ThrowsAny<Exception>(() => wrapper.SetProperty(1, new NativeStructure()));
        }
    }
}
