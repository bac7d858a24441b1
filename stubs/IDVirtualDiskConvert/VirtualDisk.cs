// Stand-in for the virtual disk types of IDVirtualDiskConvert, the maker's disk-image library (not
// available here). Only the members the product calls. VHD is handed on to LTRData.DiscUtils.Vhd;
// no served package reads or writes VHDX, so the VHDX type says so when it is used.
using System;
using System.IO;
using IDVirtualDiskConvert.Streams;

namespace IDVirtualDiskConvert
{
    public abstract class VirtualDisk : IDisposable
    {
        private SparseStream content;

        protected abstract DiscUtils.VirtualDisk Inner { get; }

        public long Capacity => Inner.Capacity;

        public int SectorSize => Inner.SectorSize;

        /// <summary>The disk's content; the same stream on every call, as long as it is open.</summary>
        public SparseStream Content => content ?? (content = new SparseStream(Inner.Content));

        public void Dispose()
        {
            Inner.Dispose();
        }

        internal static DiscUtils.Streams.Ownership ToInner(Ownership ownership)
        {
            return ownership == Ownership.Dispose ? DiscUtils.Streams.Ownership.Dispose : DiscUtils.Streams.Ownership.None;
        }
    }
}

namespace IDVirtualDiskConvert.Vhd
{
    public class Disk : VirtualDisk
    {
        private readonly DiscUtils.Vhd.Disk inner;

        public Disk(string path, FileAccess access)
        {
            inner = new DiscUtils.Vhd.Disk(path, access);
        }

        public Disk(Stream stream, Ownership ownership)
        {
            inner = new DiscUtils.Vhd.Disk(stream, ToInner(ownership));
        }

        internal Disk(DiscUtils.Vhd.Disk inner)
        {
            this.inner = inner;
        }

        protected override DiscUtils.VirtualDisk Inner => inner;
    }
}

namespace IDVirtualDiskConvert.Vhdx
{
    public class Disk : VirtualDisk
    {
        internal const string NotAvailable = "VHDX is not available: this stand-in of IDVirtualDiskConvert handles VHD only.";

        public Disk(string path, FileAccess access)
        {
            throw new NotSupportedException(NotAvailable);
        }

        public Disk(Stream stream, Ownership ownership)
        {
            throw new NotSupportedException(NotAvailable);
        }

        protected override DiscUtils.VirtualDisk Inner => throw new NotSupportedException(NotAvailable);
    }
}
