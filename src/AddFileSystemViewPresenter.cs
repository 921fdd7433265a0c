using System.Collections.Generic;
using TORTEZA.Storage;

namespace TORTEZA.FileSystemUIComponent
{
    /// <summary>
    /// Keeps the source files that were opened successfully, and the scan filter their scans use.
    /// </summary>
    internal class AddFileSystemViewPresenter
    {
        private static AddFileSystemViewPresenter m_objInstance;
        private readonly List<string> m_lstSourceFilePaths = new List<string>();

        /// <summary>
        /// The filter of the source files' scans: all items.
        /// </summary>
        internal SCAN_FILTER objScanFilter = new SCAN_FILTER();

        private AddFileSystemViewPresenter()
        {
            objScanFilter.ALL = true;
        }

        internal static AddFileSystemViewPresenter GetPresenterInstance()
        {
            if (m_objInstance == null)
                m_objInstance = new AddFileSystemViewPresenter();
            return m_objInstance;
        }

        /// <summary>
        /// The source file opened last, or null when none is open.
        /// </summary>
        internal string GiveSourceFilePath()
        {
            return m_lstSourceFilePaths.Count > 0 ? m_lstSourceFilePaths[m_lstSourceFilePaths.Count - 1] : null;
        }

        internal void addSourceFilePathIfScanningSuccess(string p_strPath)
        {
            if (!m_lstSourceFilePaths.Contains(p_strPath))
                m_lstSourceFilePaths.Add(p_strPath);
        }

        internal void removeSourceFilePathIfScanningFails(string p_strPath)
        {
            m_lstSourceFilePaths.Remove(p_strPath);
        }

        internal void RemoveFailedFileFrmCollection(List<string> p_lstFailedPaths)
        {
            m_lstSourceFilePaths.RemoveAll(p_lstFailedPaths.Contains);
        }

        internal void FileClosed(string p_strPath)
        {
            m_lstSourceFilePaths.Remove(p_strPath);
        }
    }
}
