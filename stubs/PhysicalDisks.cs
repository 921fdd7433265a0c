// Stand-in for the machine's physical disks and the drive data Windows reports for them (WMI:
// media type, model, drive letters). The setting PhysicalDisks lists raw disk image files
// (';'-separated, relative to the program's folder); each one is a fixed disk, opened read-only.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;

namespace Stubs
{
    /// <summary>
    /// One disk of the machine: its bytes and its WMI drive data.
    /// </summary>
    public class PhysicalDisk
    {
        public Stream Stream { get; set; }
        public string MediaType { get; set; }
        public string Model { get; set; }
    }

    /// <summary>
    /// The machine's disks, as listed by the PhysicalDisks setting.
    /// </summary>
    public static class PhysicalDisks
    {
        public static List<PhysicalDisk> GetDisks()
        {
            List<PhysicalDisk> l_lstDisks = new List<PhysicalDisk>();
            foreach (string l_strPath in (ConfigurationManager.AppSettings["PhysicalDisks"] ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string l_strFullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, l_strPath.Trim());
                l_lstDisks.Add(new PhysicalDisk
                {
                    Stream = new FileStream(l_strFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite),
                    MediaType = "Fixed hard disk media",
                    Model = "Disk image " + Path.GetFileName(l_strFullPath)
                });
            }
            return l_lstDisks;
        }

        /// <summary>
        /// The letter Windows gives the volume at this index (over all disks, in order): C:, D:, ...
        /// </summary>
        public static string GetDriveLetter(int p_intVolumeIndex)
        {
            return (char)('C' + p_intVolumeIndex) + ":";
        }
    }
}
