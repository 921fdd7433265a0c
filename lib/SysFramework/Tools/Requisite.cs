namespace SysFramework.Tools
{
    /// <summary>
    /// What <see cref="SysUtil.CheckPrerequisite"/> checks before the program works on the disks.
    /// </summary>
    public class Requisite
    {
        /// <summary>
        /// Check that the program can write and delete a file in the temp folder, where it
        /// extracts the files it previews.
        /// </summary>
        public bool AccessToFileSystem { get; set; }
    }
}
