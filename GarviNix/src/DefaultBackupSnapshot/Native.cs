using System;
using System.Runtime.InteropServices;

namespace GarviNix.DefaultBackupSnapshot
{
    /// <summary>
    /// Interop declarations for IOCTL_DISK_GET_DRIVE_LAYOUT_EX. The explicit offsets must match
    /// the native Windows layouts byte for byte.
    /// </summary>
    public class Native
    {
        public const uint GENERIC_ALL = 0x10000000;
        public const uint GENERIC_EXECUTE = 0x20000000;
        public const uint GENERIC_WRITE = 0x40000000;
        public const uint GENERIC_READ = 0x80000000;

        public const uint FILE_SHARE_READ = 0x00000001;
        public const uint FILE_SHARE_WRITE = 0x00000002;

        public const uint OPEN_EXISTING = 0x00000003;

        public const uint FILE_ATTRIBUTE_READONLY = 0x00000001;

        public const int ERROR_INSUFFICIENT_BUFFER = 0x7a;

        public const uint IOCTL_DISK_GET_DRIVE_LAYOUT_EX = 0x00070050;

        public enum PARTITION_STYLE : uint
        {
            PARTITION_STYLE_MBR = 0x00,
            PARTITION_STYLE_GPT = 0x01,
            PARTITION_STYLE_RAW = 0x02
        }

        /// <summary>
        /// Name is 36 UTF-16 characters (72 bytes) starting at 0x28, which makes the struct
        /// 0x70 bytes long.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, CharSet = CharSet.Unicode)]
        public struct PARTITION_INFORMATION_GPT
        {
            [FieldOffset(0x00)]
            public Guid PartitionType;
            [FieldOffset(0x10)]
            public Guid PartitionId;
            [FieldOffset(0x20)]
            public UInt64 Attributes;
            [FieldOffset(0x28), MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)]
            public string Name;
        }

        /// <summary>
        /// The bools are marshalled as one byte each to match the native BOOLEAN. One padding
        /// byte follows them, which puts HiddenSectors at 0x04.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct PARTITION_INFORMATION_MBR
        {
            [FieldOffset(0x00), MarshalAs(UnmanagedType.U1)]
            public byte PartitionType;
            [FieldOffset(0x01), MarshalAs(UnmanagedType.I1)]
            public bool BootIndicator;
            [FieldOffset(0x02), MarshalAs(UnmanagedType.I1)]
            public bool RecognizedPartition;
            [FieldOffset(0x04)]
            public UInt32 HiddenSectors;

            // Defined PARTITION_TYPE Constants
            // https://msdn.microsoft.com/en-us/library/windows/desktop/aa363389(v=vs.85).aspx
            public const byte PARTITION_ENTRY_UNUSED = 0x00;                // Entry unused
            public const byte PARTITION_FAT_12 = 0x01;                      // 12-bit FAT entries
            public const byte PARTITION_FAT_16 = 0x04;                      // 16-bit FAT entries
            public const byte PARTITION_EXTENDED = 0x05;                    // Extended partition entry
            public const byte PARTITION_IFS = 0x07;                         // IFS partition
            public const byte PARTITION_FAT32 = 0x0B;                       // FAT32 (0x0b) or FAT32 with INT 13 (0x0c) partition
            public const byte PARTITION_LDM = 0x42;                         // Logical Disk Manager partition
            public const byte PARTITION_NTFT = 0x80;                        // NTFT partition
            public const byte PARTITION_VALID_NTFT = 0xC0;                  // Valid NTFT partition
        }

        /// <summary>
        /// Mbr and Gpt overlap at 0x20, so only the one matching PartitionStyle holds
        /// meaningful data. The whole struct is 0x20 + 0x70 = 0x90 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct PARTITION_INFORMATION_EX
        {
            [FieldOffset(0x00)]
            public PARTITION_STYLE PartitionStyle;
            [FieldOffset(0x08)]
            public Int64 StartingOffset;
            [FieldOffset(0x10)]
            public Int64 PartitionLength;
            [FieldOffset(0x18)]
            public UInt32 PartitionNumber;
            [FieldOffset(0x1C), MarshalAs(UnmanagedType.I1)]
            public bool RewritePartition;
            [FieldOffset(0x20)]
            public PARTITION_INFORMATION_MBR Mbr;
            [FieldOffset(0x20)]
            public PARTITION_INFORMATION_GPT Gpt;
        }

        [StructLayout(LayoutKind.Explicit)]
        public struct DRIVE_LAYOUT_INFORMATION_MBR
        {
            [FieldOffset(0x00)]
            public UInt32 Signature;
        }

        [StructLayout(LayoutKind.Explicit)]
        public struct DRIVE_LAYOUT_INFORMATION_GPT
        {
            [FieldOffset(0x00)]
            public Guid DiskId;
            [FieldOffset(0x10)]
            public Int64 StartingUsableOffset;
            [FieldOffset(0x18)]
            public Int64 UsableLength;
            [FieldOffset(0x20)]
            public UInt32 MaxPartitionCount;
        }

        /// <summary>
        /// The Mbr/Gpt union is sized by the GPT part: 0x24 bytes padded to 0x28, so it ends at
        /// 0x30 where the entries begin. PartitionEntry is only the first of PartitionCount
        /// entries, which follow natively at a 0x90-byte stride.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct DRIVE_LAYOUT_INFORMATION_EX
        {
            [FieldOffset(0x00)]
            public PARTITION_STYLE PartitionStyle;
            [FieldOffset(0x04)]
            public UInt32 PartitionCount;
            [FieldOffset(0x08)]
            public DRIVE_LAYOUT_INFORMATION_MBR Mbr;
            [FieldOffset(0x08)]
            public DRIVE_LAYOUT_INFORMATION_GPT Gpt;
            [FieldOffset(0x30)]
            public PARTITION_INFORMATION_EX PartitionEntry;
        }

    }
}
