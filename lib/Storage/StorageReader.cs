using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using PrinoVex.Storage.IO;
using Stubs;
using TORTEZA.FileSystemItems;
using TORTEZA.Storage;

namespace PrinoVex.Storage
{
    /// <summary>
    /// The storage reader: the NTFS partitions of the machine's disks, or (DriveFilePath) of a VHDX file.
    /// </summary>
    public class StorageReader : IStorageReader
    {
        /// <summary>
        /// The file being exported; the program resets it after each file.
        /// </summary>
        public static SysFile m_objActiveTransferFile;

        private List<NtfsVolume> m_lstVolumes;
        private NtfsVolume m_objCurrentVolume;
        /// <summary>Counts StopScan calls: a running scan or listing ends when it changes.</summary>
        private int m_intStops;

        public event FileFound eFileFound;
        public event FolderFound eFolderFound;
        public event PartitionFound ePartitionFound;
        public event UpdateProgress eUpdatePercent;

        public StorageReader(StorageParams p_objParams)
        {
            ReaderID = Guid.NewGuid().ToString();
            FilePath = p_objParams.FileSystemReaderParams.DriveFilePath;
        }

        public string ReaderID { get; private set; }
        public string FilePath { get; private set; }
        public SysFile FileToPreview { get; set; }

        /// <summary>
        /// The NTFS partitions of the disks (of the VHDX file when FilePath is set); letters from C: on for the machine's disks.
        /// Throws InvalidDataException when FilePath is not a VHDX file.
        /// </summary>
        public PartitionInfo[] GetPartitions()
        {
            return Volumes.Select(v => v.Info).ToArray();
        }

        /// <summary>
        /// The NTFS volumes of the reader's disks, found once.
        /// </summary>
        private List<NtfsVolume> Volumes
        {
            get
            {
                if (m_lstVolumes != null)
                {
                    return m_lstVolumes;
                }
                List<PhysicalDisk> l_lstDisks = FilePath == null ? PhysicalDisks.GetDisks() : new List<PhysicalDisk> { new PhysicalDisk { Stream = new VhdxStream(FilePath) } };
                List<NtfsVolume> l_lstVolumes = new List<NtfsVolume>();
                for (int d = 0; d < l_lstDisks.Count; d++)
                {
                    foreach (long[] l_arrPart in PartitionTable.Read(l_lstDisks[d].Stream))
                    {
                        NtfsVolume l_objVolume = NtfsVolume.Open(l_lstDisks[d].Stream, l_arrPart[0], l_arrPart[1]);
                        if (l_objVolume == null)
                        {
                            continue;
                        }
                        string l_strLabel = l_objVolume.Label;
                        l_objVolume.Info = new PartitionInfo
                        {
                            PartitionLabel = l_strLabel,
                            PartitionLabelWMI = l_strLabel,
                            PartitionLetter = FilePath == null ? PhysicalDisks.GetDriveLetter(l_lstVolumes.Count) : null,
                            DeviceMediaType = l_lstDisks[d].MediaType,
                            DeviceModel = l_lstDisks[d].Model,
                            Offset = l_arrPart[0],
                            Length = l_arrPart[1],
                            // The offset, with the disk's index above it so that it is unique over all disks.
                            PartitionID = new PartitionId { PartitionIdOrOffset = ((long)d << 48) + l_arrPart[0], ReaderId = ReaderID }
                        };
                        l_lstVolumes.Add(l_objVolume);
                    }
                }
                return m_lstVolumes = l_lstVolumes;
            }
        }

        /// <summary>
        /// Scans CurrentPartitionInfoToScan, or (when it is null) every partition of the VHDX file, raising ePartitionFound for each.
        /// FromFormatted sweeps the partition for FILE records; otherwise the records of $MFT are read. False when the file is not a VHDX.
        /// </summary>
        public bool Scan(FSReaderScanParams p_objParams)
        {
            int l_intRun = m_intStops;
            bool l_blSweep = p_objParams.ScanType == ScanType.FromFormatted;
            if (p_objParams.CurrentPartitionInfoToScan != null)
            {
                ScanVolume(FindVolume(p_objParams.CurrentPartitionInfoToScan.PartitionID), l_blSweep, l_intRun);
                return true;
            }
            List<NtfsVolume> l_lstVolumes;
            try
            {
                l_lstVolumes = Volumes;
            }
            catch (InvalidDataException)
            {
                return false;
            }
            foreach (NtfsVolume l_objVolume in l_lstVolumes)
            {
                if (ePartitionFound != null)
                {
                    ePartitionFound(l_objVolume.Info);
                }
                ScanVolume(l_objVolume, l_blSweep, l_intRun);
            }
            return true;
        }

        public void StopScan()
        {
            Interlocked.Increment(ref m_intStops);
        }

        /// <summary>
        /// Raises eFileFound for the files in the root folder of the partition scanned last.
        /// </summary>
        public void GetRootDirectoryFiles()
        {
            RaiseFiles(m_objCurrentVolume, NtfsVolume.ROOT, null, m_intStops);
        }

        /// <summary>
        /// Raises eFileFound for the files in the folder (not in its subfolders).
        /// </summary>
        public void GetFolderFiles(FolderID p_objFolderID)
        {
            RaiseFiles(FindVolume(p_objFolderID.PartitionID), p_objFolderID.FolderNodeNumber, null, m_intStops);
        }

        /// <summary>
        /// As GetFolderFiles(FolderID), with each file's FolderPath under p_strOriginalFolderPath.
        /// </summary>
        public void GetFolderFiles(FolderID p_objFolderID, string p_strOriginalFolderPath)
        {
            RaiseFiles(FindVolume(p_objFolderID.PartitionID), p_objFolderID.FolderNodeNumber, p_strOriginalFolderPath, m_intStops);
        }

        /// <summary>
        /// The files, in the same order; null for a file that the last scan did not find.
        /// </summary>
        public SysFile[] GetFiles(FileID[] p_arrFileIDs)
        {
            return p_arrFileIDs.Select(f => GetFile(f, null)).ToArray();
        }

        /// <summary>
        /// As GetFiles(FileID[]), with each file's FolderPath as given; marks the first as the file being exported.
        /// </summary>
        public SysFile[] GetFiles(List<KeyValuePair<FileID, string>> p_lstFileIDs)
        {
            SysFile[] l_arrFiles = p_lstFileIDs.Select(f => GetFile(f.Key, f.Value)).ToArray();
            m_objActiveTransferFile = l_arrFiles.FirstOrDefault();
            return l_arrFiles;
        }

        /// <summary>
        /// Reads up to p_intCount bytes of the file from p_lngOffset; returns the count read (0 at the end), p_arrData holds exactly those bytes.
        /// </summary>
        public int Read(FileID p_objFileID, out byte[] p_arrData, long p_lngOffset, int p_intCount)
        {
            NtfsVolume l_objVolume = FindVolume(p_objFileID.ParentFolderID == null ? null : p_objFileID.ParentFolderID.PartitionID);
            NtfsRecord l_objRec;
            if (l_objVolume == null || !l_objVolume.Records.TryGetValue(p_objFileID.FileNodeNumber, out l_objRec))
            {
                throw new FileNotFoundException("The file " + p_objFileID.FileNodeNumber + " was not found by the scan.");
            }
            p_arrData = l_objVolume.ReadData(l_objRec, p_lngOffset, p_intCount);
            return p_arrData.Length;
        }

        public int Read(FileID p_objFileID, out byte[] p_arrData, long p_lngOffset, int p_intCount, string p_strFolderPath)
        {
            return Read(p_objFileID, out p_arrData, p_lngOffset, p_intCount);
        }

        /// <summary>
        /// Raises eFileFound for the files under the given folders (SysFolder) whose name holds TextToSearch
        /// and whose date chosen by FilterType lies from From to To (days, both included).
        /// </summary>
        public void Search(SearchReaderParams p_objParams)
        {
            int l_intRun = m_intStops;
            foreach (IGrouping<NtfsVolume, SysFolder> l_objGroup in p_objParams.FoldersToSearch.OfType<SysFolder>().GroupBy(f => FindVolume(f.FolderID.PartitionID)))
            {
                Dictionary<long, NtfsRecord> l_dicRecords = l_objGroup.Key.Records;
                HashSet<long> l_setFolders = new HashSet<long>(l_objGroup.Select(f => f.FolderID.FolderNodeNumber));
                foreach (NtfsRecord l_objRec in l_dicRecords.Values.Where(r => !r.IsFolder && !r.Hidden && Matches(r, p_objParams)).ToList())
                {
                    if (m_intStops != l_intRun)
                    {
                        return;
                    }
                    if (NtfsVolume.Ancestry(l_dicRecords, l_objRec).Any(r => l_setFolders.Contains(r.Parent)) && eFileFound != null)
                    {
                        eFileFound(MakeFile(l_objGroup.Key, l_objRec, l_objRec.Path));
                    }
                }
            }
        }

        private static bool Matches(NtfsRecord p_objRec, SearchReaderParams p_objParams)
        {
            DateTime l_dtDate = p_objParams.FilterType == DATE_FILTER.Created ? p_objRec.Created : p_objParams.FilterType == DATE_FILTER.Modified ? p_objRec.Modified : p_objRec.LastAccess;
            return (string.IsNullOrEmpty(p_objParams.TextToSearch) || p_objRec.Name.IndexOf(p_objParams.TextToSearch, StringComparison.OrdinalIgnoreCase) >= 0)
                && (p_objParams.FilterType == DATE_FILTER.None || (l_dtDate.Date >= p_objParams.From.Date && l_dtDate.Date <= p_objParams.To.Date));
        }

        /// <summary>
        /// Reads the volume's records, then raises eFolderFound for its folders (parents first) and eFileFound for its files.
        /// </summary>
        private void ScanVolume(NtfsVolume p_objVolume, bool p_blSweep, int p_intRun)
        {
            int l_intPercent = -1;
            p_objVolume.ReadRecords(p_blSweep, p =>
            {
                if (p != l_intPercent && eUpdatePercent != null)
                {
                    eUpdatePercent(l_intPercent = p);
                }
            }, () => m_intStops != p_intRun);
            m_objCurrentVolume = p_objVolume;
            foreach (NtfsRecord l_objRec in p_objVolume.Records.Values.Where(r => r.IsFolder && !r.Hidden).OrderBy(r => r.Depth))
            {
                if (m_intStops != p_intRun)
                {
                    return;
                }
                if (eFolderFound != null)
                {
                    eFolderFound(new SysFolder
                    {
                        // The root's own name is "."; it is shown as the folder that holds the others.
                        Name = l_objRec.Number == NtfsVolume.ROOT ? "Root" : l_objRec.Name,
                        FolderPath = l_objRec.Path,
                        FolderID = MakeFolderID(p_objVolume, l_objRec.Number),
                        ParentFolderID = MakeFolderID(p_objVolume, l_objRec.Parent),
                        Deleted = !l_objRec.InUse,
                        PathSequence = NtfsVolume.Ancestry(p_objVolume.Records, l_objRec).ToDictionary(r => r.Number, r => r.Name)
                    });
                }
            }
            RaiseFiles(p_objVolume, null, null, p_intRun);
        }

        /// <summary>
        /// Raises eFileFound for the files in the folder (every file when p_lngFolder is null); the handlers may read the files meanwhile.
        /// </summary>
        private void RaiseFiles(NtfsVolume p_objVolume, long? p_lngFolder, string p_strFolderPath, int p_intRun)
        {
            if (p_objVolume == null)
            {
                return;
            }
            foreach (NtfsRecord l_objRec in p_objVolume.Records.Values.Where(r => !r.IsFolder && !r.Hidden && (p_lngFolder == null || r.Parent == p_lngFolder)).ToList())
            {
                if (m_intStops != p_intRun)
                {
                    return;
                }
                if (eFileFound != null)
                {
                    eFileFound(MakeFile(p_objVolume, l_objRec, p_strFolderPath == null ? l_objRec.Path : p_strFolderPath.TrimEnd('\\') + "\\" + l_objRec.Name));
                }
            }
        }

        private SysFile GetFile(FileID p_objFileID, string p_strPath)
        {
            NtfsVolume l_objVolume = FindVolume(p_objFileID.ParentFolderID == null ? null : p_objFileID.ParentFolderID.PartitionID);
            NtfsRecord l_objRec;
            if (l_objVolume == null || !l_objVolume.Records.TryGetValue(p_objFileID.FileNodeNumber, out l_objRec))
            {
                return null;
            }
            return MakeFile(l_objVolume, l_objRec, string.IsNullOrEmpty(p_strPath) ? l_objRec.Path : p_strPath);
        }

        /// <summary>
        /// The volume of the partition, or the one scanned last when the partition is not given or not known.
        /// </summary>
        private NtfsVolume FindVolume(PartitionId p_objPartitionID)
        {
            return Volumes.FirstOrDefault(v => p_objPartitionID != null && v.Info.PartitionID.PartitionIdOrOffset == p_objPartitionID.PartitionIdOrOffset) ?? m_objCurrentVolume;
        }

        private static FolderID MakeFolderID(NtfsVolume p_objVolume, long p_lngNumber)
        {
            return new FolderID { FolderNodeNumber = p_lngNumber, PartitionID = p_objVolume.Info.PartitionID };
        }

        private static SysFile MakeFile(NtfsVolume p_objVolume, NtfsRecord p_objRec, string p_strPath)
        {
            return new SysFile
            {
                Name = p_objRec.Name,
                FolderPath = p_strPath,
                FilePath = new List<string> { p_strPath },
                FileID = new FileID { FileNodeNumber = p_objRec.Number, ParentFolderID = MakeFolderID(p_objVolume, p_objRec.Parent) },
                ActualSize = p_objRec.Size,
                SizeOnDisk = p_objRec.Allocated,
                Created = p_objRec.Created,
                Modified = p_objRec.Modified,
                LastAccess = p_objRec.LastAccess,
                Deleted = !p_objRec.InUse
            };
        }
    }
}
