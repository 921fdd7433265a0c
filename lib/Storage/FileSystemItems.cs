using System;
using System.Collections.Generic;
using System.IO;

namespace TORTEZA.FileSystemItems
{
    /// <summary>
    /// How a partition is scanned: Normal/Formatted name the saved scans, MFTOnly/FromFormatted are given to the reader.
    /// </summary>
    public enum ScanType
    {
        Normal,
        Formatted,
        MFTOnly,
        FromFormatted
    }

    /// <summary>
    /// Identifies a partition of a reader's source: its byte offset (made unique per disk) and the reader's id.
    /// </summary>
    public class PartitionId
    {
        public long PartitionIdOrOffset { get; set; }
        public string ReaderId { get; set; }
    }

    /// <summary>
    /// A partition found on a disk or in a disk image, as the partition view shows it.
    /// </summary>
    public class PartitionInfo
    {
        public string PartitionLabel { get; set; }
        public string PartitionLetter { get; set; }
        public string PartitionLabelWMI { get; set; }
        public string DeviceMediaType { get; set; }
        public string DeviceModel { get; set; }
        public long Offset { get; set; }
        public long Length { get; set; }
        public PartitionId PartitionID { get; set; }
    }

    /// <summary>
    /// Identifies a folder: its MFT record number and its partition.
    /// </summary>
    public class FolderID
    {
        public long FolderNodeNumber { get; set; }
        public PartitionId PartitionID { get; set; }

        /// <summary>
        /// The reader's id, kept in PartitionID.ReaderId (one value under two names).
        /// </summary>
        public string ReaderID
        {
            get { return PartitionID == null ? null : PartitionID.ReaderId; }
            set
            {
                if (PartitionID == null)
                {
                    PartitionID = new PartitionId();
                }
                PartitionID.ReaderId = value;
            }
        }

        public override string ToString()
        {
            return FolderNodeNumber.ToString();
        }
    }

    /// <summary>
    /// Identifies a file: its MFT record number and its parent folder.
    /// </summary>
    public class FileID
    {
        public long FileNodeNumber { get; set; }
        public FolderID ParentFolderID { get; set; }
    }

    /// <summary>
    /// A folder found by a scan.
    /// </summary>
    public class SysFolder
    {
        public string Name { get; set; }
        /// <summary>The folder's path from the partition root, "\"-separated, ending in its own name.</summary>
        public string FolderPath { get; set; }
        public FolderID FolderID { get; set; }
        public FolderID ParentFolderID { get; set; }
        public bool Deleted { get; set; }
        /// <summary>The folder and its ancestors (record number, name), the folder itself first.</summary>
        public Dictionary<long, string> PathSequence { get; set; }
    }

    /// <summary>
    /// A file found by a scan.
    /// </summary>
    public class SysFile
    {
        public string Name { get; set; }
        /// <summary>The file's path, "\"-separated, ending in its own name.</summary>
        public string FolderPath { get; set; }
        public List<string> FilePath { get; set; }
        public FileID FileID { get; set; }
        public long ActualSize { get; set; }
        public long SizeOnDisk { get; set; }
        public DateTime Created { get; set; }
        public DateTime Modified { get; set; }
        public DateTime LastAccess { get; set; }
        public bool Deleted { get; set; }
        public Stream ReaderStream { get; set; }
    }
}
