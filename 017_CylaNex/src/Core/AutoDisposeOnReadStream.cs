/*
 * Wraps another stream and forwards every member to it, with one exception: a Read that returns
 * zero bytes disposes the wrapped stream. A reader that reads to the end therefore releases the
 * underlying stream without disposing this wrapper itself. Disposing the wrapper also disposes the
 * wrapped stream.
 */
using System;
using System.IO;

namespace CylaNex.Core
{
    /// <summary>
    /// Custom stream implementation that wraps another stream,
    /// and auto-disposes the wrapped stream once the EOF has been
    /// reached.
    /// </summary>
    public sealed class AutoDisposeOnReadStream : Stream
    {
        /// <summary>
        /// This wrapper owns the stream: both the end-of-stream read and Dispose dispose it.
        /// </summary>
        private readonly Stream _WrappedStream;

        public override Boolean CanRead => _WrappedStream.CanRead;
        public override Boolean CanSeek => _WrappedStream.CanSeek;
        public override Boolean CanWrite => _WrappedStream.CanWrite;
        public override Int64 Length => _WrappedStream.Length;
        public override Int64 Position
        {
            get
            {
                return _WrappedStream.Position;
            }
            set
            {
                _WrappedStream.Position = value;
            }
        }

        public AutoDisposeOnReadStream(Stream wrappedStream)
        {
            this._WrappedStream = wrappedStream;
        }

        public override void Flush() => _WrappedStream.Flush();

        public override Int32 Read(Byte[] buffer, Int32 offset, Int32 count)
        {
            var retVal = _WrappedStream.Read(buffer, offset, count);

            // A 10-byte source read with count 4 returns 4, 4, 2 and then 0, and only that last
            // call disposes the wrapped stream.
            if (retVal == 0)
            {
                _WrappedStream.Dispose();
            }
            return retVal;
        }

        public override Int64 Seek(Int64 offset, SeekOrigin origin) => _WrappedStream.Seek(offset, origin);
        public override void SetLength(Int64 value) => _WrappedStream.SetLength(value);
        public override void Write(Byte[] buffer, Int32 offset, Int32 count) => _WrappedStream.Write(buffer, offset, count);

        /// <summary>
        /// disposing is true for an explicit Dispose and false on the finalizer path. In the false
        /// case the wrapped stream is left alone, as the standard dispose pattern requires.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                _WrappedStream.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
