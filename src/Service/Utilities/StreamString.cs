/*
 * Frames strings on a stream as a two-byte, high-byte-first length followed by UTF-16
 * little-endian bytes. ReadString and WriteString are the two ends of this format, and reads can
 * be cancelled through a token.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace Brimerel.Xcalibur.Service.Utilities
{
    public class StreamString
    {
        private readonly Stream _stream;
        private readonly UnicodeEncoding _streamEncoding;

        public StreamString(Stream stream)
        {
            _stream = stream ?? throw new ArgumentException("Stream cannot be null.");
            _streamEncoding = new UnicodeEncoding();
        }

        public string ReadString(CancellationToken token)
        {
            var buffer = ReadAllowsCancel(1, token);
            // The length is read high byte first. For example, bytes 0x01 and 0x2C give 1*256 + 44
            // = 300 bytes, which is 150 UTF-16 characters.
            var len = buffer[0] * 256;

            buffer = ReadAllowsCancel(1, token);

            len += buffer[0];

            // Only seekable streams can be checked here, and the check compares against the
            // stream's total Length rather than the bytes remaining.
            if (_stream.CanSeek && len > _stream.Length)
            {
                throw new InvalidOperationException("Expected length is more than what the stream can provide.");
            }

            var inBuffer = ReadAllowsCancel(len, token);

            return _streamEncoding.GetString(inBuffer);
        }

        private byte[] ReadAllowsCancel(int numBytes, CancellationToken token)
        {
            var inBuffer = new byte[numBytes];
            var offset = 0;

            // Cancelling throws OperationCanceledException from Wait; the bytes may arrive over
            // several reads, and a stream that ends before all of them counts as an error.
            while (offset < numBytes)
            {
                var readTask = _stream.ReadAsync(inBuffer, offset, numBytes - offset);

                readTask.Wait(token);

                if (readTask.IsCanceled)
                {
                    throw new InvalidOperationException("Task is Cancelled");
                }

                if (readTask.Result == 0)
                {
                    throw new InvalidOperationException("IoStream ReadAsync error");
                }

                offset += readTask.Result;
            }

            return inBuffer;
        }

        public int WriteString(string outString)
        {
            var outBuffer = _streamEncoding.GetBytes(outString);
            var len = outBuffer.Length;

            // Payloads longer than 65535 bytes are cut to that size so the length fits in two
            // bytes. The return value still reports the full byte count plus the two header bytes.
            if (len > UInt16.MaxValue)
            {
                len = UInt16.MaxValue;
            }

            // For example, a length of 300 writes 0x01 and then 0x2C.
            _stream.WriteByte((byte)(len / 256));
            _stream.WriteByte((byte)(len & 255));
            _stream.Write(outBuffer, 0, len);
            _stream.Flush();

            return outBuffer.Length + 2;
        }
    }
}
