using System;
using System.Collections.Generic;
using TORTEZA.FileSystemItems;

namespace TORTEZA.Storage
{
    public delegate void FileFound(SysFile p_objFile);
    public delegate void FolderFound(SysFolder p_objFolder);
    public delegate void PartitionFound(PartitionInfo p_objPartnInfo);
    public delegate void UpdateProgress(int p_intPercent);

    /// <summary>
    /// A storage reader: lists the partitions of its source, scans them and reads the files found.
    /// </summary>
    public interface IStorageReader
    {
        event FileFound eFileFound;
        event FolderFound eFolderFound;
        event PartitionFound ePartitionFound;
        event UpdateProgress eUpdatePercent;

        string ReaderID { get; }
        string FilePath { get; }
        SysFile FileToPreview { get; set; }

        PartitionInfo[] GetPartitions();
        bool Scan(FSReaderScanParams p_objParams);
        void StopScan();
        void GetRootDirectoryFiles();
        void GetFolderFiles(FolderID p_objFolderID);
        SysFile[] GetFiles(FileID[] p_arrFileIDs);
        int Read(FileID p_objFileID, out byte[] p_arrData, long p_lngOffset, int p_intCount);
        void Search(SearchReaderParams p_objParams);
    }

    /// <summary>
    /// Names the reader to load: its DLL, its class and the parameters of its constructor.
    /// </summary>
    public class StorageReaderParams
    {
        public string DllPath { get; set; }
        public string FactoryClassName { get; set; }
        public object[] Parameters { get; set; }
        public ScanType ScanType { get; set; }
        public StorageParams StorageParams { get; set; }
    }

    /// <summary>
    /// The parameters a reader is created with.
    /// </summary>
    public class StorageParams
    {
        public FileSystemReaderParams FileSystemReaderParams { get; set; }
    }

    /// <summary>
    /// The reader's source: a disk image file (VHDX), or none for the machine's disks.
    /// </summary>
    public class FileSystemReaderParams
    {
        public string DriveFilePath { get; set; }
    }

    /// <summary>
    /// What a scan covers.
    /// </summary>
    public class SCAN_FILTER
    {
        public bool ALL { get; set; }
    }

    /// <summary>
    /// Which date of a file a search's date range applies to.
    /// </summary>
    public enum DATE_FILTER
    {
        None,
        Created,
        Modified,
        LastAccess
    }

    /// <summary>
    /// A scan request: the partition (none for a disk image file) and how to scan it.
    /// </summary>
    public class FSReaderScanParams
    {
        public SCAN_FILTER ScanFilter { get; set; }
        public ScanType ScanType { get; set; }
        public PartitionInfo CurrentPartitionInfoToScan { get; set; }
    }

    /// <summary>
    /// A search request: name text and/or a date range, within the given folders (SysFolder objects).
    /// </summary>
    public class SearchReaderParams
    {
        public string TextToSearch { get; set; }
        public DATE_FILTER FilterType { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public List<object> FoldersToSearch { get; set; }
    }
}
