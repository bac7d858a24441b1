// Stand-in for the disk conversion options of IDVirtualDiskConvert, the maker's disk-image library
// (not available here): creates an empty disk of the asked kind. Only the members the product calls.
using System;
using System.IO;

namespace IDVirtualDiskConvert.Convertors
{
    public static class DiskConversonOptionSelector
    {
        /// <summary>kind is "vhd" or "vhdx" (any case); dynamic chooses a dynamic (sparse) disk over a fixed one.</summary>
        public static DiskConversionOption GetSpecificDiskConversion(string kind, bool dynamic)
        {
            return new DiskConversionOption(kind.Trim().TrimStart('.').ToLowerInvariant(), dynamic);
        }
    }

    public class DiskConversionOption
    {
        private readonly string kind;
        private readonly bool dynamic;

        internal DiskConversionOption(string kind, bool dynamic)
        {
            this.kind = kind;
            this.dynamic = dynamic;
        }

        /// <summary>Writes an empty disk of the given capacity into stream, which the caller keeps open and closes.</summary>
        public VirtualDisk CreateEmptyDisk(Stream stream, long capacity)
        {
            switch (kind)
            {
                case "vhd":
                    return new Vhd.Disk(dynamic
                        ? DiscUtils.Vhd.Disk.InitializeDynamic(stream, DiscUtils.Streams.Ownership.None, capacity)
                        : DiscUtils.Vhd.Disk.InitializeFixed(stream, DiscUtils.Streams.Ownership.None, capacity));
                case "vhdx":
                    throw new NotSupportedException(Vhdx.Disk.NotAvailable);
                default:
                    throw new NotSupportedException("Unknown disk kind: " + kind);
            }
        }
    }
}
