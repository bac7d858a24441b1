// Stand-in for the stream types of IDVirtualDiskConvert, the maker's disk-image library (not
// available here). Only the members the product calls; the work is handed on to
// LTRData.DiscUtils.Streams.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IDVirtualDiskConvert.Streams
{
    public enum Ownership
    {
        None,
        Dispose
    }

    /// <summary>A range of a disk's content that holds data.</summary>
    public sealed class StreamExtent
    {
        public StreamExtent(long start, long length)
        {
            Start = start;
            Length = length;
        }

        public long Start { get; }

        public long Length { get; }
    }

    /// <summary>The content of a virtual disk: a stream that knows which ranges hold data.</summary>
    public class SparseStream : Stream
    {
        private readonly DiscUtils.Streams.SparseStream inner;

        internal SparseStream(DiscUtils.Streams.SparseStream inner)
        {
            this.inner = inner;
        }

        public IEnumerable<StreamExtent> Extents => inner.Extents.Select(e => new StreamExtent(e.Start, e.Length)).ToList();

        public override bool CanRead => inner.CanRead;
        public override bool CanSeek => inner.CanSeek;
        public override bool CanWrite => inner.CanWrite;
        public override long Length => inner.Length;

        public override long Position
        {
            get => inner.Position;
            set => inner.Position = value;
        }

        public override void Flush() => inner.Flush();
        public override int Read(byte[] buffer, int offset, int count) => inner.Read(buffer, offset, count);
        public override long Seek(long offset, SeekOrigin origin) => inner.Seek(offset, origin);
        public override void SetLength(long value) => inner.SetLength(value);
        public override void Write(byte[] buffer, int offset, int count) => inner.Write(buffer, offset, count);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
