using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TORTEZA.FileSystemItems;

namespace PrinoVex.Storage
{
    /// <summary>
    /// Reads a disk's partition table (MBR, or GPT behind a protective MBR): offset and length of each partition.
    /// </summary>
    internal static class PartitionTable
    {
        private const int SECTOR = 512;

        internal static List<long[]> Read(Stream p_objDisk)
        {
            List<long[]> l_lstParts = new List<long[]>();
            byte[] l_arrMbr = ReadAt(p_objDisk, 0, SECTOR);
            if (l_arrMbr.Length < SECTOR || l_arrMbr[510] != 0x55 || l_arrMbr[511] != 0xAA)
            {
                return l_lstParts;
            }
            for (int i = 446; i < 510; i += 16)
            {
                byte l_bytType = l_arrMbr[i + 4];
                if (l_bytType == 0xEE)
                {
                    return ReadGpt(p_objDisk);
                }
                // 0x05, 0x0F and 0x85 are extended-partition containers, not volumes.
                if (l_bytType != 0 && l_bytType != 0x05 && l_bytType != 0x0F && l_bytType != 0x85)
                {
                    l_lstParts.Add(new long[] { BitConverter.ToUInt32(l_arrMbr, i + 8) * (long)SECTOR, BitConverter.ToUInt32(l_arrMbr, i + 12) * (long)SECTOR });
                }
            }
            return l_lstParts;
        }

        private static List<long[]> ReadGpt(Stream p_objDisk)
        {
            List<long[]> l_lstParts = new List<long[]>();
            byte[] l_arrHeader = ReadAt(p_objDisk, SECTOR, SECTOR);
            if (l_arrHeader.Length < 92 || Encoding.ASCII.GetString(l_arrHeader, 0, 8) != "EFI PART")
            {
                return l_lstParts;
            }
            int l_intSize = BitConverter.ToInt32(l_arrHeader, 84);
            byte[] l_arrEntries = ReadAt(p_objDisk, BitConverter.ToInt64(l_arrHeader, 72) * SECTOR, BitConverter.ToInt32(l_arrHeader, 80) * l_intSize);
            for (int i = 0; i + l_intSize <= l_arrEntries.Length; i += l_intSize)
            {
                // An entry whose type GUID is all zero is unused.
                if (BitConverter.ToInt64(l_arrEntries, i) != 0 || BitConverter.ToInt64(l_arrEntries, i + 8) != 0)
                {
                    long l_lngFirst = BitConverter.ToInt64(l_arrEntries, i + 32);
                    l_lstParts.Add(new long[] { l_lngFirst * SECTOR, (BitConverter.ToInt64(l_arrEntries, i + 40) - l_lngFirst + 1) * SECTOR });
                }
            }
            return l_lstParts;
        }

        /// <summary>
        /// Reads up to p_intCount bytes at p_lngPos (fewer at the end of the stream); the stream is shared between threads.
        /// </summary>
        internal static byte[] ReadAt(Stream p_objStream, long p_lngPos, int p_intCount)
        {
            byte[] l_arrBuf = new byte[p_intCount];
            int l_intRead = 0, l_intN = 1;
            lock (p_objStream)
            {
                p_objStream.Position = p_lngPos;
                while (l_intRead < p_intCount && l_intN > 0)
                {
                    l_intN = p_objStream.Read(l_arrBuf, l_intRead, p_intCount - l_intRead);
                    l_intRead += l_intN;
                }
            }
            if (l_intRead < p_intCount)
            {
                Array.Resize(ref l_arrBuf, l_intRead);
            }
            return l_arrBuf;
        }
    }

    /// <summary>
    /// One MFT record (a file or folder): its names, dates, sizes and where its data lies.
    /// </summary>
    internal class NtfsRecord
    {
        internal long Number, ParentNumber, Size, Allocated;
        internal string Name, VolumeName;
        internal bool InUse, IsFolder;
        internal DateTime Created, Modified, LastAccess;
        /// <summary>The data of a resident $DATA, else null.</summary>
        internal byte[] Resident;
        /// <summary>The data runs of a non-resident $DATA: {first cluster or -1 when sparse, cluster count}.</summary>
        internal List<long[]> Runs = new List<long[]>();
        /// <summary>Set once the scan is complete: the parent folder found, the path, and whether it is an NTFS metadata item.</summary>
        internal long Parent;
        internal string Path;
        internal int Depth;
        internal bool Hidden;

        /// <summary>
        /// Parses a record, applying its update-sequence fixups in place; null when it is not a base FILE record with a name.
        /// </summary>
        internal static NtfsRecord Parse(byte[] p_arrRec)
        {
            try
            {
                if (Encoding.ASCII.GetString(p_arrRec, 0, 4) != "FILE" || BitConverter.ToInt64(p_arrRec, 0x20) != 0)
                {
                    return null;
                }
                int l_intUsa = BitConverter.ToUInt16(p_arrRec, 4);
                for (int i = 1; i < BitConverter.ToUInt16(p_arrRec, 6); i++)
                {
                    int l_intEnd = i * 512 - 2;
                    if (p_arrRec[l_intEnd] != p_arrRec[l_intUsa] || p_arrRec[l_intEnd + 1] != p_arrRec[l_intUsa + 1])
                    {
                        return null;
                    }
                    p_arrRec[l_intEnd] = p_arrRec[l_intUsa + 2 * i];
                    p_arrRec[l_intEnd + 1] = p_arrRec[l_intUsa + 2 * i + 1];
                }
                int l_intFlags = BitConverter.ToUInt16(p_arrRec, 0x16);
                NtfsRecord l_objRec = new NtfsRecord { Number = BitConverter.ToUInt32(p_arrRec, 0x2C), InUse = (l_intFlags & 1) != 0, IsFolder = (l_intFlags & 2) != 0 };
                int l_intNameSpace = -1;
                for (int a = BitConverter.ToUInt16(p_arrRec, 0x14), l_intLen; BitConverter.ToUInt32(p_arrRec, a) != 0xFFFFFFFF; a += l_intLen)
                {
                    l_intLen = BitConverter.ToInt32(p_arrRec, a + 4);
                    int l_intType = BitConverter.ToInt32(p_arrRec, a), l_intValue = a + BitConverter.ToUInt16(p_arrRec, a + 0x14), l_intValueLen = BitConverter.ToInt32(p_arrRec, a + 0x10);
                    bool l_blResident = p_arrRec[a + 8] == 0;
                    if (l_intLen <= 0)
                    {
                        return null;
                    }
                    if (l_intType == 0x10)
                    {
                        l_objRec.Created = Time(p_arrRec, l_intValue);
                        l_objRec.Modified = Time(p_arrRec, l_intValue + 8);
                        l_objRec.LastAccess = Time(p_arrRec, l_intValue + 24);
                    }
                    // $FILE_NAME: a record may hold several (DOS 8.3 = name space 2); the long name wins.
                    else if (l_intType == 0x30 && (l_intNameSpace == -1 || (l_intNameSpace == 2 && p_arrRec[l_intValue + 0x41] != 2)))
                    {
                        l_intNameSpace = p_arrRec[l_intValue + 0x41];
                        l_objRec.ParentNumber = BitConverter.ToInt64(p_arrRec, l_intValue) & 0xFFFFFFFFFFFF;
                        l_objRec.Name = Encoding.Unicode.GetString(p_arrRec, l_intValue + 0x42, p_arrRec[l_intValue + 0x40] * 2);
                    }
                    else if (l_intType == 0x60)
                    {
                        l_objRec.VolumeName = Encoding.Unicode.GetString(p_arrRec, l_intValue, l_intValueLen);
                    }
                    // The unnamed $DATA stream (its first extent when non-resident).
                    else if (l_intType == 0x80 && p_arrRec[a + 9] == 0 && l_blResident)
                    {
                        l_objRec.Resident = new byte[l_intValueLen];
                        Array.Copy(p_arrRec, l_intValue, l_objRec.Resident, 0, l_intValueLen);
                        l_objRec.Size = l_intValueLen;
                    }
                    else if (l_intType == 0x80 && p_arrRec[a + 9] == 0 && BitConverter.ToInt64(p_arrRec, a + 0x10) == 0)
                    {
                        l_objRec.Allocated = BitConverter.ToInt64(p_arrRec, a + 0x28);
                        l_objRec.Size = BitConverter.ToInt64(p_arrRec, a + 0x30);
                        l_objRec.Runs = ParseRuns(p_arrRec, a + BitConverter.ToUInt16(p_arrRec, a + 0x20), a + l_intLen);
                    }
                }
                return l_objRec.Name == null ? null : l_objRec;
            }
            catch (ArgumentException)
            {
                // A torn or overwritten record (found by a sweep) whose offsets point outside it.
                return null;
            }
            catch (IndexOutOfRangeException)
            {
                return null;
            }
        }

        private static List<long[]> ParseRuns(byte[] p_arrRec, int p_intPos, int p_intEnd)
        {
            List<long[]> l_lstRuns = new List<long[]>();
            long l_lngCluster = 0;
            while (p_intPos < p_intEnd && p_arrRec[p_intPos] != 0)
            {
                int l_intLenSize = p_arrRec[p_intPos] & 0x0F, l_intOfsSize = p_arrRec[p_intPos] >> 4;
                long l_lngCount = ReadInt(p_arrRec, p_intPos + 1, l_intLenSize, false);
                // A run without an offset is sparse; otherwise the offset is relative to the previous run.
                l_lngCluster += ReadInt(p_arrRec, p_intPos + 1 + l_intLenSize, l_intOfsSize, true);
                l_lstRuns.Add(new long[] { l_intOfsSize == 0 ? -1 : l_lngCluster, l_lngCount });
                p_intPos += 1 + l_intLenSize + l_intOfsSize;
            }
            return l_lstRuns;
        }

        private static long ReadInt(byte[] p_arrRec, int p_intPos, int p_intSize, bool p_blSigned)
        {
            long l_lngValue = 0;
            for (int i = p_intSize - 1; i >= 0; i--)
            {
                l_lngValue = (l_lngValue << 8) | p_arrRec[p_intPos + i];
            }
            if (p_blSigned && p_intSize > 0 && p_intSize < 8 && (p_arrRec[p_intPos + p_intSize - 1] & 0x80) != 0)
            {
                l_lngValue -= 1L << (8 * p_intSize);
            }
            return l_lngValue;
        }

        private static DateTime Time(byte[] p_arrRec, int p_intPos)
        {
            long l_lngTime = BitConverter.ToInt64(p_arrRec, p_intPos);
            return l_lngTime > 0 && l_lngTime < DateTime.MaxValue.ToFileTimeUtc() ? DateTime.FromFileTimeUtc(l_lngTime).ToLocalTime() : DateTime.MinValue;
        }
    }

    /// <summary>
    /// An NTFS volume on a disk: its boot sector, its MFT, the records of its last scan and their contents.
    /// </summary>
    internal class NtfsVolume
    {
        internal const long ROOT = 5;
        private const int CHUNK = 1 << 20;

        private Stream m_objDisk;
        private long m_lngOffset;
        private int m_intClusterSize, m_intRecordSize;
        private NtfsRecord m_objMft;
        internal long Length;
        internal PartitionInfo Info;
        /// <summary>The records found by the last scan, by record number.</summary>
        internal Dictionary<long, NtfsRecord> Records = new Dictionary<long, NtfsRecord>();

        /// <summary>
        /// The volume at p_lngOffset of the disk, or null when the partition does not hold NTFS.
        /// </summary>
        internal static NtfsVolume Open(Stream p_objDisk, long p_lngOffset, long p_lngLength)
        {
            byte[] l_arrBoot = PartitionTable.ReadAt(p_objDisk, p_lngOffset, 512);
            if (l_arrBoot.Length < 512 || Encoding.ASCII.GetString(l_arrBoot, 3, 8) != "NTFS    ")
            {
                return null;
            }
            NtfsVolume l_objVolume = new NtfsVolume { m_objDisk = p_objDisk, m_lngOffset = p_lngOffset, Length = p_lngLength };
            l_objVolume.m_intClusterSize = BitConverter.ToUInt16(l_arrBoot, 0x0B) * l_arrBoot[0x0D];
            // Clusters per record, or (when negative) the record size as a power of two.
            sbyte l_sbtRecord = (sbyte)l_arrBoot[0x40];
            l_objVolume.m_intRecordSize = l_sbtRecord > 0 ? l_sbtRecord * l_objVolume.m_intClusterSize : 1 << -l_sbtRecord;
            l_objVolume.m_objMft = NtfsRecord.Parse(l_objVolume.ReadAt(BitConverter.ToInt64(l_arrBoot, 0x30) * l_objVolume.m_intClusterSize, l_objVolume.m_intRecordSize));
            return l_objVolume.m_objMft == null ? null : l_objVolume;
        }

        /// <summary>
        /// The volume label ($VOLUME_NAME of the $Volume record).
        /// </summary>
        internal string Label
        {
            get
            {
                NtfsRecord l_objVolume = NtfsRecord.Parse(ReadData(m_objMft, 3L * m_intRecordSize, m_intRecordSize));
                return l_objVolume == null || l_objVolume.VolumeName == null ? string.Empty : l_objVolume.VolumeName;
            }
        }

        /// <summary>
        /// Reads the records: those of $MFT through its data runs, or (p_blSweep) every FILE record anywhere in the partition,
        /// so records that the current MFT no longer holds are found too. Then links each record to its parent folder.
        /// </summary>
        internal void ReadRecords(bool p_blSweep, Action<int> p_objProgress, Func<bool> p_objStopped)
        {
            Dictionary<long, NtfsRecord> l_dicRecords = new Dictionary<long, NtfsRecord>();
            long l_lngTotal = p_blSweep ? Length : m_objMft.Size;
            for (long l_lngPos = 0; l_lngPos < l_lngTotal && !p_objStopped(); l_lngPos += CHUNK)
            {
                // A sweep reads one record more, for a record that starts in this chunk and ends in the next.
                byte[] l_arrBuf = p_blSweep ? ReadAt(l_lngPos, (int)Math.Min(CHUNK + m_intRecordSize, l_lngTotal - l_lngPos)) : ReadData(m_objMft, l_lngPos, CHUNK);
                for (int i = 0; i < CHUNK && i + m_intRecordSize <= l_arrBuf.Length; i += p_blSweep ? 512 : m_intRecordSize)
                {
                    if (l_arrBuf[i] != 'F' || l_arrBuf[i + 1] != 'I' || l_arrBuf[i + 2] != 'L' || l_arrBuf[i + 3] != 'E')
                    {
                        continue;
                    }
                    byte[] l_arrRec = new byte[m_intRecordSize];
                    Array.Copy(l_arrBuf, i, l_arrRec, 0, m_intRecordSize);
                    NtfsRecord l_objRec = NtfsRecord.Parse(l_arrRec);
                    if (l_objRec == null)
                    {
                        continue;
                    }
                    if (!p_blSweep)
                    {
                        l_objRec.Number = (l_lngPos + i) / m_intRecordSize;
                    }
                    if (!l_dicRecords.ContainsKey(l_objRec.Number))
                    {
                        l_dicRecords.Add(l_objRec.Number, l_objRec);
                    }
                }
                p_objProgress((int)(Math.Min(l_lngPos + CHUNK, l_lngTotal) * 100 / l_lngTotal));
            }
            foreach (NtfsRecord l_objRec in l_dicRecords.Values)
            {
                // A record whose parent is gone (or is not a folder) is shown under the root.
                NtfsRecord l_objParent;
                l_objRec.Parent = l_objRec.Number != ROOT && l_dicRecords.TryGetValue(l_objRec.ParentNumber, out l_objParent) && l_objParent.IsFolder ? l_objRec.ParentNumber : ROOT;
            }
            foreach (NtfsRecord l_objRec in l_dicRecords.Values)
            {
                List<NtfsRecord> l_lstChain = Ancestry(l_dicRecords, l_objRec).ToList();
                l_objRec.Depth = l_lstChain.Count;
                l_objRec.Hidden = l_lstChain.Any(c => c.Number < 16);
                l_objRec.Path = "\\" + string.Join("\\", l_lstChain.Select(c => c.Name).Reverse());
            }
            Records = l_dicRecords;
        }

        /// <summary>
        /// The record and its parent folders up to (not including) the root.
        /// </summary>
        internal static IEnumerable<NtfsRecord> Ancestry(Dictionary<long, NtfsRecord> p_dicRecords, NtfsRecord p_objRec)
        {
            HashSet<long> l_setSeen = new HashSet<long>();
            while (p_objRec.Number != ROOT && l_setSeen.Add(p_objRec.Number))
            {
                yield return p_objRec;
                if (!p_dicRecords.TryGetValue(p_objRec.Parent, out p_objRec))
                {
                    yield break;
                }
            }
        }

        /// <summary>
        /// Reads a record's data from p_lngPos: resident data, or its data runs (sparse runs read as zeros); empty at the end.
        /// </summary>
        internal byte[] ReadData(NtfsRecord p_objRec, long p_lngPos, int p_intCount)
        {
            byte[] l_arrData = new byte[Math.Max(0, Math.Min(p_intCount, p_objRec.Size - p_lngPos))];
            if (p_objRec.Resident != null && l_arrData.Length > 0)
            {
                Array.Copy(p_objRec.Resident, p_lngPos, l_arrData, 0, l_arrData.Length);
            }
            long l_lngRunStart = 0;
            foreach (long[] l_arrRun in p_objRec.Runs)
            {
                long l_lngRunEnd = l_lngRunStart + l_arrRun[1] * m_intClusterSize;
                long l_lngFrom = Math.Max(p_lngPos, l_lngRunStart), l_lngTo = Math.Min(p_lngPos + l_arrData.Length, l_lngRunEnd);
                if (l_lngFrom < l_lngTo && l_arrRun[0] >= 0)
                {
                    byte[] l_arrPart = ReadAt(l_arrRun[0] * m_intClusterSize + l_lngFrom - l_lngRunStart, (int)(l_lngTo - l_lngFrom));
                    Array.Copy(l_arrPart, 0, l_arrData, l_lngFrom - p_lngPos, l_arrPart.Length);
                }
                l_lngRunStart = l_lngRunEnd;
            }
            return l_arrData;
        }

        private byte[] ReadAt(long p_lngPos, int p_intCount)
        {
            return PartitionTable.ReadAt(m_objDisk, m_lngOffset + p_lngPos, p_intCount);
        }
    }
}
