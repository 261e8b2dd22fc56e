/*
 * Checks the StreamString wire format and its reading rules. A frame stores the byte count in two
 * big-endian bytes, followed by the UTF-16 little-endian text. The tests read frames back in
 * order, including one split into single bytes. They also check that a cancelled read throws, and
 * so does a frame longer than the data present.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using Brimerel.Xcalibur.Service.Utilities;
using Xunit;

namespace Brimerel.Xcalibur.Tests
{
    public class StreamStringTests
    {
        [Fact]
        public void StringsAreFramedAndReadBackInOrder()
        {
            var stream = new MemoryStream();
            var streamString = new StreamString(stream);
            var longString = new string('x', 150);

            Assert.Equal(6, streamString.WriteString("Hi"));
            streamString.WriteString(longString);

            var bytes = stream.ToArray();
            // "Hi" is 4 bytes after the length 0,4, so 6 in all. The 150 x's take 300 bytes, which
            // is 0x012C, written as 1 and 44.
            Assert.Equal(new byte[] { 0, 4, (byte)'H', 0, (byte)'i', 0, 1, 44, (byte)'x', 0 }, new ArraySegment<byte>(bytes, 0, 10));
            // The total is 6 plus 2 + 300, which makes 308.
            Assert.Equal(308, bytes.Length);
            stream.Position = 0;
            Assert.Equal("Hi", streamString.ReadString(CancellationToken.None));
            Assert.Equal(longString, streamString.ReadString(CancellationToken.None));
        }

        [Fact]
        public void CancelledWaitThrows()
        {
            using (var server = new AnonymousPipeServerStream(PipeDirection.In))
            using (var cancellation = new CancellationTokenSource(200))
            {
                var streamString = new StreamString(server);

                // No client ever writes to the pipe, so the read can end only when the token
                // cancels after 200 ms.
                Assert.Throws<OperationCanceledException>(() => streamString.ReadString(cancellation.Token));
            }
        }

        [Fact]
        public void MessageArrivingInChunksIsReadWhole()
        {
            // The reader must keep reading until all 4 text bytes arrive, because each call here
            // yields one byte.
            var streamString = new StreamString(new OneByteAtATimeStream(new byte[] { 0, 4, (byte)'H', 0, (byte)'i', 0 }));

            Assert.Equal("Hi", streamString.ReadString(CancellationToken.None));
        }

        /// <summary>
        /// Each frame claims more text bytes (9, then 4) than the two that follow its length.
        /// </summary>
        [Theory]
        [InlineData(new byte[] { 0, 9, 1, 0 })]
        [InlineData(new byte[] { 0, 4, 1, 0 })]
        public void FrameTheStreamCannotHoldThrows(byte[] bytes)
        {
            var streamString = new StreamString(new MemoryStream(bytes));

            Assert.Throws<InvalidOperationException>(() => streamString.ReadString(CancellationToken.None));
        }

        [Fact]
        public void NullStreamThrows()
        {
            // A null stream is rejected in the constructor with ArgumentException.
            Assert.Throws<ArgumentException>(() => new StreamString(null));
        }

        /// <summary>
        /// Hands out one byte a read, as a pipe or a socket may.
        /// </summary>
        private class OneByteAtATimeStream : MemoryStream
        {
            public OneByteAtATimeStream(byte[] bytes) : base(bytes)
            {
            }

            public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 1));
        }
    }
}
