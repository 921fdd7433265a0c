using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using TORTEZA.FileSystemItems;
using TORTEZA.FileSystemUIComponent.View;

namespace TORTEZA.FileSystemUIComponent
{
    /// <summary>
    /// The file grid of the Explore panel: the files of the folder (or partition root) clicked in
    /// the explore tree. It is the <see cref="AllPreview"/> grid, with its events, check boxes and
    /// preview on click; this class fills it. The reader's files arrive through the presenter's
    /// AddFile (the reader's eFileFound) on the thread that asked for them, are collected into a
    /// table of the grid's layout there, and are shown on the UI thread.
    /// </summary>
    public class ExploreUsrCntrl : AllPreview
    {
        /// <summary>
        /// The rows checked for export, by file node number; emptied before another folder is
        /// listed and filled by <see cref="getSelectedIdsAndPath"/>.
        /// </summary>
        internal Dictionary<string, DataRow> m_SelectedRows = new Dictionary<string, DataRow>();

        private Helper m_objRowHelper;
        private DataTable m_dtFoundFiles;

        /// <summary>
        /// The thread that is listing a folder now, or -1: only files found on it become rows.
        /// </summary>
        private volatile int m_iListingThreadID = -1;

        public ExploreUsrCntrl()
        {
            m_objRowHelper = new Helper();
        }

        /// <summary>
        /// Sets the header check box without ticking or unticking the rows.
        /// </summary>
        internal bool HeaderCheckboxVal
        {
            set
            {
                if (InvokeRequired)
                {
                    Invoke(new Action<bool>(SetTopCheckBoxstatus), value);
                }
                else
                {
                    SetTopCheckBoxstatus(value);
                }
            }
        }

        /// <summary>
        /// Lists the files of the folder (run on the folder worker). The rows are shown by
        /// <see cref="BindNewDataGridInUI"/> once the worker is done.
        /// </summary>
        internal void BindDataTableToGridview(SysFolder p_objFolder)
        {
            BeginListing();
            try
            {
                FileSystemUIComponentPresenter.GetPresenterInstance().objViewModelManager.GetFolderItems(m_strReaderID, p_objFolder);
            }
            catch (Exception l_objExc)
            {
                LogError(l_objExc);
            }
            finally
            {
                m_iListingThreadID = -1;
            }
        }

        /// <summary>
        /// Lists the files of the root folder of the reader's partition (a partition node was
        /// clicked). The rows are shown by <see cref="BindNewDataGridInUI"/>.
        /// </summary>
        internal void BindDataTableToGridview(string p_strReaderID)
        {
            BeginListing();
            try
            {
                FileSystemUIComponentPresenter.GetPresenterInstance().ShowPartitionItems(p_strReaderID);
            }
            catch (Exception l_objExc)
            {
                LogError(l_objExc);
            }
            finally
            {
                m_iListingThreadID = -1;
            }
        }

        /// <summary>
        /// Takes a file the reader found: it becomes a row when it was found for the listing that
        /// runs on this thread.
        /// </summary>
        internal void AddFoundFile(SysFile p_objFile, string p_strReaderID)
        {
            DataTable l_dtFound = m_dtFoundFiles;
            if (m_iListingThreadID != Thread.CurrentThread.ManagedThreadId || l_dtFound == null || p_objFile == null)
            {
                return;
            }
            AddFileRow(m_objRowHelper, l_dtFound, p_objFile, p_strReaderID);
        }

        /// <summary>
        /// Shows the files listed last (UI thread) and their count in the main window.
        /// </summary>
        internal void BindNewDataGridInUI()
        {
            try
            {
                int l_iCount = ShowRows(m_dtFoundFiles);
                m_dtFoundFiles = null;
                FileSystemUIComponent l_objMainForm = FileSystemUIComponentPresenter.GetPresenterInstance().objFileSystemComponent;
                if (l_objMainForm != null)
                {
                    l_objMainForm.setLabelCountForFolder(l_iCount);
                }
            }
            catch (Exception l_objExc)
            {
                LogError(l_objExc);
            }
        }

        /// <summary>
        /// Drops the listing that runs now: files it still finds are not shown.
        /// </summary>
        internal void CancelBDOperations()
        {
            m_iListingThreadID = -1;
            m_dtFoundFiles = null;
        }

        /// <summary>
        /// Empties the grid and forgets a listing not shown yet.
        /// </summary>
        internal void ClearDataView()
        {
            CancelBDOperations();
            m_SelectedRows.Clear();
            ClearGrid();
        }

        /// <summary>
        /// Ticks or unticks the header check box alone.
        /// </summary>
        internal void SetHeaderCheckBoxImage(bool p_blChecked)
        {
            SetTopCheckBoxstatus(p_blChecked);
        }

        /// <summary>
        /// The checked files of the grid, each with its path (for the export).
        /// </summary>
        internal List<KeyValuePair<FileID, string>> getSelectedIdsAndPath()
        {
            List<KeyValuePair<FileID, string>> l_lstSelected = new List<KeyValuePair<FileID, string>>();
            try
            {
                m_SelectedRows.Clear();
                DataTable l_dtRows = getDataSource();
                if (l_dtRows != null && l_dtRows.Columns.Contains(" "))
                {
                    foreach (DataRow l_objRow in l_dtRows.Rows)
                    {
                        if (l_objRow[" "] is bool && (bool)l_objRow[" "])
                        {
                            m_SelectedRows[(string)l_objRow["FileNodeNumber"]] = l_objRow;
                        }
                    }
                }
                foreach (DataRow l_objRow in m_SelectedRows.Values)
                {
                    FileID l_objFileID = new FileID();
                    l_objFileID.FileNodeNumber = Convert.ToInt64(l_objRow["FileNodeNumber"]);
                    l_objFileID.ParentFolderID = l_objRow["ParentFolderNodeNumber"] as FolderID;
                    l_lstSelected.Add(new KeyValuePair<FileID, string>(l_objFileID, l_objRow["File Path"] as string));
                }
            }
            catch (Exception l_objExc)
            {
                LogError(l_objExc);
            }
            return l_lstSelected;
        }

        /// <summary>
        /// Starts collecting the files found on this thread into a new table of the grid's layout.
        /// </summary>
        private void BeginListing()
        {
            DataTable l_dtFound = null;
            m_objRowHelper.initFilesTable(ref l_dtFound);
            m_dtFoundFiles = l_dtFound;
            m_iListingThreadID = Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// Adds the row of a found file to the table (of the explore or the search grid): the helper
        /// fills the grid's columns, and the reader id and path are completed from what the reader gave.
        /// </summary>
        internal static void AddFileRow(Helper p_objRowHelper, DataTable p_dtRows, SysFile p_objFile, string p_strReaderID)
        {
            int l_iCount = p_dtRows.Rows.Count;
            p_objRowHelper.AddRow(ref p_dtRows, p_objFile, false);
            if (p_dtRows.Rows.Count > l_iCount)
            {
                DataRow l_objRow = p_dtRows.Rows[l_iCount];
                if (l_objRow["ReaderID"] == DBNull.Value || string.IsNullOrEmpty((string)l_objRow["ReaderID"]))
                {
                    l_objRow["ReaderID"] = p_strReaderID;
                }
                l_objRow["File Path"] = p_objFile.FolderPath;
            }
        }

        /// <summary>
        /// Replaces the grid's rows with those of the table (UI thread); returns their count.
        /// </summary>
        private int ShowRows(DataTable p_dtRows)
        {
            m_filesData.Clear();
            if (p_dtRows != null)
            {
                m_filesData.Merge(p_dtRows);
            }
            UpdateDataGrid();
            return m_filesData.Rows.Count;
        }
    }
}
