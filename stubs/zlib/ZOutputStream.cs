// Stand-in for zlib.net (zlib.ZOutputStream): a stream that takes zlib-compressed bytes and writes
// them inflated to the stream it wraps, handing on to System.IO.Compression.ZLibStream.
using System;
using System.IO;
using System.IO.Compression;

namespace zlib
{
    public class ZOutputStream : Stream
    {
        private readonly Stream _out;
        private readonly MemoryStream _compressed = new MemoryStream();
        private bool _finished;

        public ZOutputStream(Stream output)
        {
            _out = output;
        }

        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return !_finished; }
        }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // Written bytes only pile up in memory and reach the wrapped stream at finish or
            // Close, unlike zlib.net, which inflates into it as each Write comes in.
            _compressed.Write(buffer, offset, count);
        }

        /// <summary>Inflates what was written into the wrapped stream, which stays open.</summary>
        public void finish()
        {
            if (_finished)
            {
                return;
            }
            _finished = true;
            _compressed.Position = 0;
            using (ZLibStream inflater = new ZLibStream(_compressed, CompressionMode.Decompress, true))
            {
                inflater.CopyTo(_out);
            }
            _out.Flush();
        }

        public override void Close()
        {
            finish();
            _out.Close();
            base.Close();
        }

        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }
    }
}
