using System;
using System.IO;
using System.Linq;
using DiscUtils.Streams;
using Hyperv;
using Xunit;

namespace Hyperv.Tests
{
    /// <summary>
    /// The Hyper-V jobs that work on files only: merge a split chunk into a disk, create an empty
    /// disk, read the backup INI, cancel. vmbackup finds its work folder through
    /// IBLocalService.txt beside Hyperv.dll, as in the product.
    /// </summary>
    public class HypervFileJobsTests
    {
        internal static readonly string Work = Path.Combine(Path.GetTempPath(), "hyperv-tests-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        static HypervFileJobsTests()
        {
            Directory.CreateDirectory(Path.Combine(Work, "IBCOMMON"));
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(typeof(vmbackup).Assembly.Location), "IBLocalService.txt"), Work);
        }

        [Fact]
        public void Merge_writes_a_chunk_at_its_place_in_the_disk()
        {
            string disk = Path.Combine(Work, "merge.vhd");
            Assert.True(vmbackup.CreateEmptyHyperVDiskByFileExtension(disk, 600L << 20));
            string chunk = Path.Combine(Work, "merge_0001");
            byte[] data = Enumerable.Range(0, 4096).Select(i => (byte)(i % 251)).ToArray();
            File.WriteAllBytes(chunk, data);
            bool aborted = false;
            string error = "";

            Assert.True(vmbackup.MergeSplitFileIntoMasterHyperv(chunk, disk, 1024, 2, 0, ref aborted, ref error), error);

            using (var vhd = new DiscUtils.Vhd.Disk(disk, FileAccess.Read))
            {
                byte[] read = new byte[data.Length];
                vhd.Content.Position = 512L << 20;
                vhd.Content.Read(read, 0, read.Length);
                Assert.Equal(data, read);
            }
        }

        [Fact]
        public void Create_empty_disk_by_extension_makes_a_dynamic_vhd()
        {
            string disk = Path.Combine(Work, "empty.vhd");

            Assert.True(vmbackup.CreateEmptyHyperVDiskByFileExtension(disk, 100L << 20));

            using (var vhd = new DiscUtils.Vhd.Disk(disk, FileAccess.Read))
            {
                Assert.InRange(vhd.Capacity, 99L << 20, 100L << 20);
                Assert.Empty(vhd.Content.Extents);
            }
            Assert.False(vmbackup.CreateEmptyHyperVDiskByFileExtension(Path.Combine(Work, "empty.img"), 100L << 20));
        }

        [Fact]
        public void Backup_ini_written_by_writeini_reads_back()
        {
            string ini = Path.Combine(Work, "backup.ini");
            vmbackup.WriteIni(ini, "VMDET", "Name", "web01");
            vmbackup.WriteIni(ini, "VMDET", "VID", "0f1e2d3c-0000-4000-8000-000000000001");
            vmbackup.writeini_append(ini, "Allvhds", "list", @"C:\VMs\web01.vhd");
            vmbackup.writeini_append(ini, "Allvhds", "list", @"C:\VMs\data.vhd");
            vmbackup.WriteIni(ini, "VMDET", "Name", "web02");

            var reader = new vmbackup();
            Assert.Equal("web02", reader.ReadIniFile(ini, "VMDET", "Name"));
            Assert.Equal("0f1e2d3c-0000-4000-8000-000000000001", reader.ReadIniFile(ini, "vmdet", "VID"));
            Assert.Equal(@"C:\VMs\web01.vhd" + "\u0006" + @"C:\VMs\data.vhd", vmbackup.readini(ini, "Allvhds", "list", ""));
            Assert.Equal("", reader.ReadIniFile(ini, "VMDET", "Missing"));
        }

        [Fact]
        public void Cancel_file_stops_a_backup_and_a_restore()
        {
            string backupCancel = Path.Combine(Work, "sch_term.txt");
            string restoreCancel = Path.Combine(Work, "IBCOMMON", "hyperv_rest_sch_term.txt");
            try
            {
                File.WriteAllText(backupCancel, "1");
                Assert.False(vmbackup.checkforcancel());
                File.WriteAllText(backupCancel, "3");
                Assert.True(vmbackup.checkforcancel());

                File.WriteAllText(restoreCancel, "3");
                string wizard = Path.Combine(Work, "wizard.ini");
                Assert.False(new vmbackup().ExpressVMRestore("web01", "0f1e2d3c-0000-4000-8000-000000000001", Work, wizard));
                Assert.Equal("cancelled", File.ReadAllText(Path.Combine(Work, "IBCOMMON", "hypvrest.txt")));
            }
            finally
            {
                File.Delete(backupCancel);
                File.Delete(restoreCancel);
            }
        }
    }
}
