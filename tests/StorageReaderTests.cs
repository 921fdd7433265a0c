/*
 * Checks the storage reader at two levels: the partition-table and NTFS-record parsers on small
 * byte images built in memory, and whole scans, reads and searches on the sample disk. The helpers
 * wire the reader's found-events into lists before each scan or search, because results come only
 * through those events. Disk-level tests then pick items out of those lists by path and compare
 * names, flags, order and bytes. Handlers are never unsubscribed, so a reader reused across helper
 * calls keeps adding to earlier lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using PrinoVex.Storage;
using TORTEZA.FileSystemItems;
using TORTEZA.Storage;
using Xunit;
using DiskReader = PrinoVex.Storage.StorageReader;

namespace TORTEZA.FileSystemUIComponent.Tests
{
    /// <summary>
    /// The storage reader on tiny images made here and on the sample disk beside the tests: sample-disk.img
    /// (the machine's disk, named by the PhysicalDisks setting) and sample-disk.vhdx (the same disk as a VHDX file).
    /// </summary>
    public class StorageReaderTests
    {
        private static string DataPath(string p_strName)
        {
            // Test data is copied beside the test assembly, so paths are resolved from the base
            // directory rather than the working directory.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, p_strName);
        }

        private static DiskReader NewReader(string p_strDriveFilePath)
        {
            // A null DriveFilePath makes the reader open the machine's disk, which for these tests
            // is the sample image named by the PhysicalDisks setting.
            return new DiskReader(new StorageParams { FileSystemReaderParams = new FileSystemReaderParams { DriveFilePath = p_strDriveFilePath } });
        }

        /// <summary>
        /// Scans the sample disk's partition and returns the folders and files raised.
        /// </summary>
        private static List<object> ScanDisk(DiskReader p_objReader, ScanType p_enmType)
        {
            // Handlers go on before Scan, since items are raised during the scan and not returned;
            // the list keeps them in the order raised.
            List<object> l_lstFound = new List<object>();
            p_objReader.eFolderFound += f => l_lstFound.Add(f);
            p_objReader.eFileFound += f => l_lstFound.Add(f);
            // Single() both picks the one partition on the sample disk and fails the test if the
            // reader finds any other count.
            Assert.True(p_objReader.Scan(new FSReaderScanParams { ScanType = p_enmType, CurrentPartitionInfoToScan = p_objReader.GetPartitions().Single() }));
            return l_lstFound;
        }

        private static T Item<T>(List<object> p_lstFound, string p_strPath)
        {
            // FolderPath holds the full path for files as well as folders, e.g.
            // "\\Documents\\deleted.txt"; Single() fails on a missing or repeated path.
            return p_lstFound.OfType<T>().Single(i => (i is SysFile ? (i as SysFile).FolderPath : (i as SysFolder).FolderPath) == p_strPath);
        }

        private static byte[] ReadAll(IStorageReader p_objReader, SysFile p_objFile)
        {
            MemoryStream l_objData = new MemoryStream();
            byte[] l_arrChunk;
            // Each call asks for up to 1000 bytes at the offset already gathered and stops on a
            // zero return. For the 7680-byte annual report that is seven full chunks, one of 680
            // bytes, then 0.
            for (int n; (n = p_objReader.Read(p_objFile.FileID, out l_arrChunk, l_objData.Length, 1000)) > 0; )
            {
                // The returned count must match the buffer handed back, so a short read cannot
                // pass with stale trailing bytes.
                Assert.Equal(n, l_arrChunk.Length);
                l_objData.Write(l_arrChunk, 0, n);
            }
            return l_objData.ToArray();
        }

        private static List<string> Names(DiskReader p_objReader, SearchReaderParams p_objParams)
        {
            List<string> l_lstNames = new List<string>();
            p_objReader.eFileFound += f => l_lstNames.Add(f.Name);
            p_objReader.Search(p_objParams);
            // Sorting makes the comparison independent of search order, and ToList copies, so
            // later handlers on the same reader cannot alter the returned list.
            return l_lstNames.OrderBy(n => n).ToList();
        }

        private static void PutEntry(byte[] p_arrDisk, int p_intPos, byte p_bytType, uint p_uintStart, uint p_uintSectors)
        {
            // Writes one 16-byte MBR partition entry: type byte at +4, starting sector at +8,
            // sector count at +12, little-endian as BitConverter gives on x86.
            p_arrDisk[p_intPos + 4] = p_bytType;
            BitConverter.GetBytes(p_uintStart).CopyTo(p_arrDisk, p_intPos + 8);
            BitConverter.GetBytes(p_uintSectors).CopyTo(p_arrDisk, p_intPos + 12);
        }

        [Fact]
        public void MbrTable_GivesOffsetAndLengthOfEachPartition_NotTheExtendedContainer()
        {
            byte[] l_arrDisk = new byte[512];
            // Entries sit at 446, 462 and 478; with 512-byte sectors the NTFS one maps to 2048*512
            // = 1048576 and 1000*512 = 512000.
            PutEntry(l_arrDisk, 446, 0x07, 2048, 1000);
            // Type 0x05 is an extended container, so it must not appear in the result even though
            // its entry is filled.
            PutEntry(l_arrDisk, 462, 0x05, 4000, 500);
            PutEntry(l_arrDisk, 478, 0x83, 8192, 2048);
            // Without the 0x55AA signature at 510 the sector is not taken as a partition table at
            // all.
            l_arrDisk[510] = 0x55;
            l_arrDisk[511] = 0xAA;
            Assert.Equal(new[] { "1048576+512000", "4194304+1048576" }, PartitionTable.Read(new MemoryStream(l_arrDisk)).Select(p => p[0] + "+" + p[1]));
        }

        [Fact]
        public void GptTable_BehindProtectiveMbr_GivesEachUsedEntry()
        {
            // Three parts: protective MBR at sector 0, GPT header at sector 1, and a 4-entry array
            // of 128 bytes at sector 2 (byte 1024).
            byte[] l_arrDisk = new byte[512 * 2 + 4 * 128];
            // Type 0xEE spanning the disk marks the MBR as protective, sending the reader on to
            // the GPT header.
            PutEntry(l_arrDisk, 446, 0xEE, 1, 0xFFFFFFFF);
            l_arrDisk[510] = 0x55;
            l_arrDisk[511] = 0xAA;
            Encoding.ASCII.GetBytes("EFI PART").CopyTo(l_arrDisk, 512);
            // Header fields: entry array start sector at 72, entry count at 80, entry size at 84.
            BitConverter.GetBytes(2L).CopyTo(l_arrDisk, 512 + 72);
            BitConverter.GetBytes(4).CopyTo(l_arrDisk, 512 + 80);
            BitConverter.GetBytes(128).CopyTo(l_arrDisk, 512 + 84);
            // Only entries 0 and 2 get a type GUID; entries 1 and 3 stay zeroed and must be
            // skipped as unused.
            foreach (int i in new[] { 0, 2 })
            {
                int l_intEntry = 1024 + i * 128;
                Guid.NewGuid().ToByteArray().CopyTo(l_arrDisk, l_intEntry);
                BitConverter.GetBytes(2048L * (i + 1)).CopyTo(l_arrDisk, l_intEntry + 32);
                // The last sector is inclusive: entry 0 spans 2048..2147, 100 sectors, so
                // 1048576+51200; entry 2 starts at 6144*512 = 3145728.
                BitConverter.GetBytes(2048L * (i + 1) + 99).CopyTo(l_arrDisk, l_intEntry + 40);
            }
            Assert.Equal(new[] { "1048576+51200", "3145728+51200" }, PartitionTable.Read(new MemoryStream(l_arrDisk)).Select(p => p[0] + "+" + p[1]));
        }

        [Fact]
        public void ImageWithoutValidTable_HasNoPartitions()
        {
            byte[] l_arrDisk = new byte[4096];
            // An all-zero image lacks the boot signature, so no table is read.
            Assert.Empty(PartitionTable.Read(new MemoryStream(l_arrDisk)));
            // A protective MBR whose GPT header is missing.
            PutEntry(l_arrDisk, 446, 0xEE, 1, 7);
            l_arrDisk[510] = 0x55;
            l_arrDisk[511] = 0xAA;
            Assert.Empty(PartitionTable.Read(new MemoryStream(l_arrDisk)));
        }

        [Fact]
        public void ReadersNamedInXml_LoadAsTheStorageReader_AndListTheMachinesDisk()
        {
            XmlDocument l_objXml = new XmlDocument();
            l_objXml.Load(DataPath(Path.Combine("XML", "StorageReader.xml")));
            List<IStorageReader> l_lstReaders = l_objXml.GetElementsByTagName("Reader").Cast<XmlElement>().Select(e =>
                new StorageReaderManager.StorageReaderManager().GetStorageReader(new StorageReaderParams
                {
                    DllPath = DataPath(e.GetAttribute("Dll")),
                    FactoryClassName = e.GetAttribute("ClassName"),
                    Parameters = new object[] { new StorageParams { FileSystemReaderParams = new FileSystemReaderParams() } }
                })).ToList();
            Assert.NotEmpty(l_lstReaders);
            Assert.All(l_lstReaders, r => Assert.IsType<DiskReader>(r));
            Assert.Equal(l_lstReaders.Count, l_lstReaders.Select(r => r.ReaderID).Distinct().Count());

            PartitionInfo l_objPart = l_lstReaders[0].GetPartitions().Single();
            Assert.Equal("SAMPLE (C:)", l_objPart.PartitionLabel + " (" + l_objPart.PartitionLetter + ")");
            Assert.Equal(new object[] { 1048576L, 15728640L, 1048576L, l_lstReaders[0].ReaderID, "Fixed hard disk media", "SAMPLE" },
                new object[] { l_objPart.Offset, l_objPart.Length, l_objPart.PartitionID.PartitionIdOrOffset, l_objPart.PartitionID.ReaderId, l_objPart.DeviceMediaType, l_objPart.PartitionLabelWMI });
        }

        [Fact]
        public void Record_FixupsApplied_LongNameChosen_NotInUseIsDeleted_TornRecordRefused()
        {
            // Builds a 1024-byte MFT record: "FILE" magic, update sequence at 0x30 with 3 words
            // (the number plus one per sector), first attribute at 0x38, record number 42. Flags
            // at 0x16 stay zero, so the record is neither in use nor a folder.
            byte[] l_arrRec = new byte[1024];
            Encoding.ASCII.GetBytes("FILE").CopyTo(l_arrRec, 0);
            BitConverter.GetBytes((ushort)0x30).CopyTo(l_arrRec, 4);
            BitConverter.GetBytes((ushort)3).CopyTo(l_arrRec, 6);
            BitConverter.GetBytes((ushort)0x38).CopyTo(l_arrRec, 0x14);
            BitConverter.GetBytes(42).CopyTo(l_arrRec, 0x2C);
            DateTime l_dtModified = new DateTime(2020, 12, 31, 17, 45, 0, DateTimeKind.Utc);
            byte[] l_arrInfo = new byte[0x48];
            // Standard information keeps the modification time as a FILETIME at offset 8.
            BitConverter.GetBytes(l_dtModified.ToFileTimeUtc()).CopyTo(l_arrInfo, 8);
            byte[] l_arrData = Enumerable.Range(0, 400).Select(i => (byte)i).ToArray();
            int l_intPos = 0x38;
            // The DOS name (namespace 2) comes before the Win32 name (namespace 1), so the test
            // shows the long name wins regardless of order.
            foreach (KeyValuePair<int, byte[]> l_objAttr in new[]
            {
                new KeyValuePair<int, byte[]>(0x10, l_arrInfo),
                new KeyValuePair<int, byte[]>(0x30, FileName("ANNUAL~1.TXT", 2)),
                new KeyValuePair<int, byte[]>(0x30, FileName("Annual Report.txt", 1)),
                new KeyValuePair<int, byte[]>(0x80, l_arrData)
            })
            {
                // Attribute length is header 0x18 plus value, rounded up to 8: standard
                // information gives 0x18+0x48 = 0x60, the 400-byte data 424.
                int l_intLen = (0x18 + l_objAttr.Value.Length + 7) & ~7;
                BitConverter.GetBytes(l_objAttr.Key).CopyTo(l_arrRec, l_intPos);
                BitConverter.GetBytes(l_intLen).CopyTo(l_arrRec, l_intPos + 4);
                BitConverter.GetBytes(l_objAttr.Value.Length).CopyTo(l_arrRec, l_intPos + 0x10);
                BitConverter.GetBytes((ushort)0x18).CopyTo(l_arrRec, l_intPos + 0x14);
                l_objAttr.Value.CopyTo(l_arrRec, l_intPos + 0x18);
                l_intPos += l_intLen;
            }
            // A type of 0xFFFFFFFF ends the attribute list, here at offset 824.
            BitConverter.GetBytes(-1).CopyTo(l_arrRec, l_intPos);
            // As on disk: the last two bytes of each sector hold the update sequence number, their values sit in the array.
            for (int i = 1; i <= 2; i++)
            {
                // Bytes 510-511 fall inside the data value, so the test only passes if the parser
                // restores them from the array at 0x32 before reading the data.
                Array.Copy(l_arrRec, i * 512 - 2, l_arrRec, 0x30 + 2 * i, 2);
                l_arrRec[i * 512 - 2] = 0x34;
                l_arrRec[i * 512 - 1] = 0x12;
            }
            l_arrRec[0x30] = 0x34;
            l_arrRec[0x31] = 0x12;
            byte[] l_arrTorn = (byte[])l_arrRec.Clone();
            // Spoiling the second sector's trailing number, which no longer equals 0x1234,
            // simulates a half-written record.
            l_arrTorn[1023] = 0;

            NtfsRecord l_objRec = NtfsRecord.Parse(l_arrRec);
            // ParentNumber is 77 because the parent reference keeps the record number in its low
            // 48 bits and the sequence number 3 above them.
            Assert.Equal(new object[] { 42L, "Annual Report.txt", 77L, false, false, l_dtModified.ToLocalTime(), 400L },
                new object[] { l_objRec.Number, l_objRec.Name, l_objRec.ParentNumber, l_objRec.InUse, l_objRec.IsFolder, l_objRec.Modified, l_objRec.Size });
            Assert.Equal(l_arrData, l_objRec.Resident);
            Assert.Null(NtfsRecord.Parse(l_arrTorn));
        }

        private static byte[] FileName(string p_strName, byte p_bytNameSpace)
        {
            // File name value: parent reference at 0, name length in characters at 0x40, namespace
            // at 0x41, UTF-16 name from 0x42.
            byte[] l_arrValue = new byte[0x42 + 2 * p_strName.Length];
            BitConverter.GetBytes(77L | (3L << 48)).CopyTo(l_arrValue, 0);
            l_arrValue[0x40] = (byte)p_strName.Length;
            l_arrValue[0x41] = p_bytNameSpace;
            Encoding.Unicode.GetBytes(p_strName).CopyTo(l_arrValue, 0x42);
            return l_arrValue;
        }

        [Fact]
        public void FormattedScan_FindsWhatTheMftNoLongerLists_BothScansMarkDeletedItems()
        {
            List<object> l_lstNormal = ScanDisk(NewReader(null), ScanType.MFTOnly);
            List<object> l_lstFormatted = ScanDisk(NewReader(null), ScanType.FromFormatted);

            // found.txt exists only as leftovers that the current MFT does not list, so only the
            // formatted scan may raise it.
            Assert.DoesNotContain(l_lstNormal.OfType<SysFile>(), f => f.Name == "found.txt");
            // The recovered file must point at the recovered folder's node, not just carry a
            // matching path.
            Assert.Equal(Item<SysFolder>(l_lstFormatted, "\\Lost").FolderID.FolderNodeNumber, Item<SysFile>(l_lstFormatted, "\\Lost\\found.txt").FileID.ParentFolderID.FolderNodeNumber);
            // Subset(superset, subset): every file path from the normal scan must also come out of
            // the formatted scan.
            Assert.Subset(new HashSet<string>(l_lstFormatted.OfType<SysFile>().Select(f => f.FolderPath)), new HashSet<string>(l_lstNormal.OfType<SysFile>().Select(f => f.FolderPath)));
            foreach (List<object> l_lstFound in new[] { l_lstNormal, l_lstFormatted })
            {
                Assert.True(Item<SysFile>(l_lstFound, "\\Documents\\deleted.txt").Deleted);
                Assert.True(Item<SysFolder>(l_lstFound, "\\Removed").Deleted);
                Assert.False(Item<SysFile>(l_lstFound, "\\readme.txt").Deleted);
                // Folders come before what they hold.
                Assert.True(l_lstFound.IndexOf(Item<SysFolder>(l_lstFound, "\\Documents")) < l_lstFound.IndexOf(Item<SysFolder>(l_lstFound, "\\Documents\\Letters")));
            }
        }

        [Fact]
        public void Read_GivesExactBytes_OfResidentNonResidentAndSparseFiles()
        {
            DiskReader l_objReader = NewReader(null);
            List<object> l_lstFound = ScanDisk(l_objReader, ScanType.MFTOnly);
            byte[] l_arrSparse = new byte[65536];
            // The sparse file is 64 KiB of zeros except this marker at 61440, so unallocated runs
            // must read back as zeros at the right length.
            Encoding.ASCII.GetBytes("SPARSE-END\n").CopyTo(l_arrSparse, 61440);

            Assert.Equal(Encoding.ASCII.GetBytes("Sample disk for the storage reader.\n"), ReadAll(l_objReader, Item<SysFile>(l_lstFound, "\\readme.txt")));
            // 160 lines of 48 bytes each, 7680 bytes, far too large for the record, so this
            // exercises the non-resident path.
            Assert.Equal(Encoding.ASCII.GetBytes(string.Concat(Enumerable.Range(1, 160).Select(i => "Annual report line " + i.ToString("0000") + ": revenue and costs.....\n"))),
                ReadAll(l_objReader, Item<SysFile>(l_lstFound, "\\Documents\\Annual Report.txt")));
            Assert.Equal(l_arrSparse, ReadAll(l_objReader, Item<SysFile>(l_lstFound, "\\Documents\\sparse.bin")));
        }

        [Fact]
        public void Search_ByNameAndByDateRange_OnlyUnderTheCheckedFolders()
        {
            DiskReader l_objReader = NewReader(null);
            List<object> l_objDocuments = new List<object> { Item<SysFolder>(ScanDisk(l_objReader, ScanType.MFTOnly), "\\Documents") };

            // "TXT" matches the ".txt" names, so the name match ignores case; readme.txt lies
            // outside Documents and is left out, while deleted.txt is still found.
            Assert.Equal(new[] { "Annual Report.txt", "deleted.txt", "letter.txt", "notes.txt" },
                Names(l_objReader, new SearchReaderParams { TextToSearch = "TXT", FoldersToSearch = l_objDocuments }));
            // The second call attaches a fresh handler, so only the date search's results land in
            // this list.
            Assert.Equal(new[] { "letter.txt", "sparse.bin" }, Names(l_objReader, new SearchReaderParams
            {
                FilterType = DATE_FILTER.Modified,
                From = new DateTime(2020, 1, 1),
                To = new DateTime(2020, 6, 30),
                FoldersToSearch = l_objDocuments
            }));
        }

        [Fact]
        public void SampleVhdx_ReadsBackAsTheRawDisk()
        {
            DiskReader l_objVhdx = NewReader(DataPath("sample-disk.vhdx"));
            List<PartitionInfo> l_lstParts = new List<PartitionInfo>();
            List<object> l_lstFound = new List<object>();
            l_objVhdx.ePartitionFound += p => l_lstParts.Add(p);
            l_objVhdx.eFolderFound += f => l_lstFound.Add(f);
            l_objVhdx.eFileFound += f => l_lstFound.Add(f);
            // Default scan params name no partition, so the VHDX reader reports partitions through
            // ePartitionFound and scans what it finds.
            Assert.True(l_objVhdx.Scan(new FSReaderScanParams()));

            DiskReader l_objDisk = NewReader(null);
            List<object> l_lstDisk = ScanDisk(l_objDisk, ScanType.MFTOnly);
            Func<PartitionInfo, string> l_objPartition = p => p.Offset + "+" + p.Length + " " + p.PartitionLabel;
            Func<object, string> l_objItem = i => i is SysFile ? ((SysFile)i).FolderPath + " " + ((SysFile)i).ActualSize + " " + ((SysFile)i).Deleted : ((SysFolder)i).FolderPath + " " + ((SysFolder)i).Deleted;
            // Partitions and items are compared as sequences, so the VHDX must yield the same
            // order as the raw disk, not only the same set.
            Assert.Equal(l_objDisk.GetPartitions().Select(l_objPartition), l_lstParts.Select(l_objPartition));
            Assert.Equal(l_lstDisk.Select(l_objItem), l_lstFound.Select(l_objItem));
            // Reading photo.bmp through both readers ties VHDX block translation to the raw bytes.
            Assert.Equal(ReadAll(l_objDisk, Item<SysFile>(l_lstDisk, "\\Pictures\\photo.bmp")), ReadAll(l_objVhdx, Item<SysFile>(l_lstFound, "\\Pictures\\photo.bmp")));
        }
    }
}
