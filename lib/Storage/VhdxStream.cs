using System;
using System.IO;
using System.Text;

namespace PrinoVex.Storage.IO
{
    /// <summary>
    /// The virtual disk of a VHDX file as a read-only, seekable stream: the current of the two headers, the
    /// region table, the metadata (block size, logical sector size, virtual disk size) and the block
    /// allocation table; blocks that the file does not hold read as zeros. Differencing disks are refused.
    /// </summary>
    public class VhdxStream : Stream
    {
        private static readonly Guid m_guidBatRegion = new Guid("2DC27766-F623-4200-9D64-115E9BFD4A08");
        private static readonly Guid m_guidMetadataRegion = new Guid("8B7CA206-4790-4B9A-B8FE-575F050F886E");
        private static readonly Guid m_guidFileParameters = new Guid("CAA16737-FA36-4D43-B3B6-33F0AA44E76B");
        private static readonly Guid m_guidVirtualDiskSize = new Guid("2FA54224-CD1B-4876-B211-5DBED83BF4B8");
        private static readonly Guid m_guidLogicalSectorSize = new Guid("8141BF1D-A96F-4709-BA47-F233A8FAAB5F");

        private const int PAYLOAD_BLOCK_FULLY_PRESENT = 6;
        private const int PAYLOAD_BLOCK_PARTIALLY_PRESENT = 7;

        private FileStream m_objFile;
        private long m_lngLength;
        private long m_lngPosition;
        private long m_lngBlockSize;
        private long m_lngChunkRatio;
        private ulong[] m_arrBat;

        /// <summary>
        /// Opens the VHDX file; throws InvalidDataException when it is not a VHDX file.
        /// </summary>
        public VhdxStream(string p_strPath)
        {
            // ReadWrite sharing lets the file be opened while another process holds it for
            // writing.
            m_objFile = new FileStream(p_strPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            try
            {
                if (Encoding.ASCII.GetString(ReadAt(0, 8)) != "vhdxfile")
                {
                    throw new InvalidDataException("No VHDX file identifier.");
                }
                byte[] l_arrHeader = null;
                foreach (long l_lngOffset in new long[] { 0x10000, 0x20000 })
                {
                    byte[] l_arrCandidate = ReadAt(l_lngOffset, 4096);
                    // Of the two headers, the valid one with the higher sequence number at offset
                    // 8 wins. On a tie, the one at 0x10000 stays.
                    if (IsValidHeader(l_arrCandidate) && (l_arrHeader == null || BitConverter.ToUInt64(l_arrCandidate, 8) > BitConverter.ToUInt64(l_arrHeader, 8)))
                    {
                        l_arrHeader = l_arrCandidate;
                    }
                }
                if (l_arrHeader == null)
                {
                    throw new InvalidDataException("No valid VHDX header.");
                }

                byte[] l_arrRegions = ReadAt(0x30000, 0x10000);
                if (Encoding.ASCII.GetString(l_arrRegions, 0, 4) != "regi")
                {
                    throw new InvalidDataException("No VHDX region table.");
                }
                long l_lngBatOffset = -1, l_lngMetadataOffset = -1;
                // The cap keeps every 32-byte entry inside the 64 KiB buffer: 16 + 2047 * 32 =
                // 65520. A negative count runs no entries.
                int l_intRegions = Math.Min(BitConverter.ToInt32(l_arrRegions, 8), 2047);
                for (int l_intEntry = 16; l_intEntry < 16 + l_intRegions * 32; l_intEntry += 32)
                {
                    Guid l_guidRegion = ReadGuid(l_arrRegions, l_intEntry);
                    long l_lngRegionOffset = BitConverter.ToInt64(l_arrRegions, l_intEntry + 16);
                    if (l_guidRegion == m_guidBatRegion)
                    {
                        l_lngBatOffset = l_lngRegionOffset;
                    }
                    else if (l_guidRegion == m_guidMetadataRegion)
                    {
                        l_lngMetadataOffset = l_lngRegionOffset;
                    }
                }
                if (l_lngBatOffset < 0 || l_lngMetadataOffset < 0)
                {
                    throw new InvalidDataException("VHDX region table without BAT or metadata region.");
                }

                byte[] l_arrMetadata = ReadAt(l_lngMetadataOffset, 0x10000);
                if (Encoding.ASCII.GetString(l_arrMetadata, 0, 8) != "metadata")
                {
                    throw new InvalidDataException("No VHDX metadata table.");
                }
                long l_lngSectorSize = 0;
                // 32 + 2047 * 32 = 65536, so the last entry still ends inside the buffer.
                int l_intItems = Math.Min((int)BitConverter.ToUInt16(l_arrMetadata, 10), 2047);
                for (int l_intEntry = 32; l_intEntry < 32 + l_intItems * 32; l_intEntry += 32)
                {
                    Guid l_guidItem = ReadGuid(l_arrMetadata, l_intEntry);
                    // Item offsets are relative to the start of the metadata region.
                    long l_lngItemOffset = l_lngMetadataOffset + BitConverter.ToUInt32(l_arrMetadata, l_intEntry + 16);
                    if (l_guidItem == m_guidFileParameters)
                    {
                        byte[] l_arrParameters = ReadAt(l_lngItemOffset, 8);
                        m_lngBlockSize = BitConverter.ToUInt32(l_arrParameters, 0);
                        // Bit 1 of the flags marks a disk with a parent.
                        if ((BitConverter.ToUInt32(l_arrParameters, 4) & 2) != 0)
                        {
                            throw new InvalidDataException("Differencing VHDX files are not supported.");
                        }
                    }
                    else if (l_guidItem == m_guidVirtualDiskSize)
                    {
                        m_lngLength = BitConverter.ToInt64(ReadAt(l_lngItemOffset, 8), 0);
                    }
                    else if (l_guidItem == m_guidLogicalSectorSize)
                    {
                        l_lngSectorSize = BitConverter.ToUInt32(ReadAt(l_lngItemOffset, 4), 0);
                    }
                }
                // The sector size must be 512 or 4096 and the block size nonzero, or the ratio and
                // the divisions in Read would fail on a zero divisor.
                if (m_lngBlockSize < 0x100000 || m_lngLength <= 0 || (l_lngSectorSize != 512 && l_lngSectorSize != 4096))
                {
                    throw new InvalidDataException("VHDX metadata without block size, disk size or sector size.");
                }

                // A sector bitmap entry follows each chunk of payload block entries.
                m_lngChunkRatio = (0x800000L * l_lngSectorSize) / m_lngBlockSize;
                long l_lngBlocks = (m_lngLength + m_lngBlockSize - 1) / m_lngBlockSize;
                // The last chunk has no bitmap entry after it. For example, 320 blocks with a
                // ratio of 128 need 320 + 319 / 128 = 322 entries.
                long l_lngEntries = l_lngBlocks + (l_lngBlocks - 1) / m_lngChunkRatio;
                byte[] l_arrBat = ReadAt(l_lngBatOffset, (int)(l_lngEntries * 8));
                m_arrBat = new ulong[l_lngEntries];
                Buffer.BlockCopy(l_arrBat, 0, m_arrBat, 0, l_arrBat.Length);
            }
            catch
            {
                // The caller never gets the object on failure, so the file handle is closed here
                // before the exception is rethrown.
                m_objFile.Dispose();
                throw;
            }
        }

        /// <summary>
        /// These become false once the stream is disposed.
        /// </summary>
        public override bool CanRead { get { return m_objFile != null; } }
        public override bool CanSeek { get { return m_objFile != null; } }
        public override bool CanWrite { get { return false; } }
        public override long Length { get { return m_lngLength; } }

        public override long Position
        {
            get { return m_lngPosition; }
            set { m_lngPosition = value; }
        }

        /// <summary>
        /// Reads the virtual disk from Position, block by block.
        /// </summary>
        public override int Read(byte[] p_arrBuffer, int p_intOffset, int p_intCount)
        {
            int l_intDone = 0;
            // At or past Length nothing is read and 0 is returned.
            while (l_intDone < p_intCount && m_lngPosition < m_lngLength)
            {
                long l_lngBlock = m_lngPosition / m_lngBlockSize;
                long l_lngInBlock = m_lngPosition % m_lngBlockSize;
                // The count is bounded by the request, the rest of the block and the rest of the
                // disk, so one pass never crosses a block boundary.
                int l_intCount = (int)Math.Min(p_intCount - l_intDone, Math.Min(m_lngBlockSize - l_lngInBlock, m_lngLength - m_lngPosition));
                // Each chunk of m_lngChunkRatio payload entries is followed by one sector bitmap
                // entry, so the block index is shifted by one per earlier chunk. With a ratio of
                // 128, block 130 sits at entry 131.
                ulong l_ulngEntry = m_arrBat[l_lngBlock + l_lngBlock / m_lngChunkRatio];
                // The state is in the low three bits. Every other state reads as zeros.
                int l_intState = (int)(l_ulngEntry & 7);
                if (l_intState == PAYLOAD_BLOCK_FULLY_PRESENT || l_intState == PAYLOAD_BLOCK_PARTIALLY_PRESENT)
                {
                    // Payload offsets are multiples of 1 MiB, so the low 20 bits hold the state
                    // and other flags and are masked off.
                    m_objFile.Position = (long)(l_ulngEntry & ~0xFFFFFUL) + l_lngInBlock;
                    ReadFully(p_arrBuffer, p_intOffset + l_intDone, l_intCount);
                }
                else
                {
                    Array.Clear(p_arrBuffer, p_intOffset + l_intDone, l_intCount);
                }
                l_intDone += l_intCount;
                m_lngPosition += l_intCount;
            }
            return l_intDone;
        }

        public override long Seek(long p_lngOffset, SeekOrigin p_enmOrigin)
        {
            // The position is not clamped. Read treats any position at or past Length as the end.
            m_lngPosition = (p_enmOrigin == SeekOrigin.Begin ? 0 : p_enmOrigin == SeekOrigin.Current ? m_lngPosition : m_lngLength) + p_lngOffset;
            return m_lngPosition;
        }

        public override void Flush()
        {
        }

        public override void SetLength(long p_lngValue)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] p_arrBuffer, int p_intOffset, int p_intCount)
        {
            throw new NotSupportedException();
        }

        protected override void Dispose(bool p_blnDisposing)
        {
            if (p_blnDisposing && m_objFile != null)
            {
                m_objFile.Dispose();
                m_objFile = null;
            }
            base.Dispose(p_blnDisposing);
        }

        /// <summary>
        /// A header counts when it has its signature, version 1 and a right CRC-32C.
        /// </summary>
        private static bool IsValidHeader(byte[] p_arrHeader)
        {
            if (Encoding.ASCII.GetString(p_arrHeader, 0, 4) != "head" || BitConverter.ToUInt16(p_arrHeader, 66) != 1)
            {
                return false;
            }
            uint l_uintStored = BitConverter.ToUInt32(p_arrHeader, 4);
            byte[] l_arrCopy = (byte[])p_arrHeader.Clone();
            // The checksum is computed with its own field zeroed, so a copy is cleared rather than
            // the buffer that is returned.
            Array.Clear(l_arrCopy, 4, 4);
            uint l_uintCrc = 0xFFFFFFFF;
            foreach (byte l_bytValue in l_arrCopy)
            {
                l_uintCrc ^= l_bytValue;
                for (int l_intBit = 0; l_intBit < 8; l_intBit++)
                {
                    // This is reflected CRC-32C. The mask is all ones when the low bit is set and
                    // zero otherwise.
                    l_uintCrc = (l_uintCrc >> 1) ^ (0x82F63B78 & (uint)-(int)(l_uintCrc & 1));
                }
            }
            return ~l_uintCrc == l_uintStored;
        }

        private static Guid ReadGuid(byte[] p_arrData, int p_intOffset)
        {
            byte[] l_arrGuid = new byte[16];
            Array.Copy(p_arrData, p_intOffset, l_arrGuid, 0, 16);
            return new Guid(l_arrGuid);
        }

        private byte[] ReadAt(long p_lngOffset, int p_intCount)
        {
            byte[] l_arrData = new byte[p_intCount];
            m_objFile.Position = p_lngOffset;
            ReadFully(l_arrData, 0, p_intCount);
            return l_arrData;
        }

        private void ReadFully(byte[] p_arrBuffer, int p_intOffset, int p_intCount)
        {
            while (p_intCount > 0)
            {
                int l_intRead = m_objFile.Read(p_arrBuffer, p_intOffset, p_intCount);
                // A short file throws instead of returning partial data, so callers always get the
                // full count.
                if (l_intRead <= 0)
                {
                    throw new InvalidDataException("The VHDX file ends too early.");
                }
                p_intOffset += l_intRead;
                p_intCount -= l_intRead;
            }
        }
    }
}
