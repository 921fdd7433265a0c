using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using SysFramework.Tools;
using TORTEZA.FileSystemItems;
using TORTEZA.FileSystemUIComponent.View;
using TORTEZA.Storage;

namespace TORTEZA.FileSystemUIComponent
{
    /// <summary>
    /// The Search panel: a strip with the search's name text and date range, over the
    /// <see cref="AllPreview"/> file grid that lists the files found. The folders searched are
    /// those checked in the search tree (the presenter's ReaderIDToSelectedFoldersMap, kept by
    /// NodeChecked). Search runs the presenter's ProcessSearch on a worker; the files found arrive
    /// through the presenter's AddFile on that worker and are shown when it is done.
    /// </summary>
    public class SearchUsrCntrl : AllPreview
    {
        /// <summary>
        /// Asks the host to extract a file of the grid; the parameters carry the file's reader.
        /// </summary>
        internal new delegate void extractFileHandler(Common.ExtractFileParams p_objExtractParams, out string p_ExtractedFilePath);
        internal new event extractFileHandler eExtractFile;

        private Helper m_objRowHelper;
        private DataTable m_dtFoundFiles;
        private HashSet<string> m_setFoundFiles;

        /// <summary>
        /// The thread that is searching now, or -1: only files found on it become rows.
        /// </summary>
        private volatile int m_iSearchThreadID = -1;

        private BackgroundWorker m_objSearchWorker;
        private SysFramework.Tools.SysTreeView.SysTreeView m_objSearchTree;

        private TextBox m_txtName;
        private ComboBox m_cmbDateFilter;
        private DateTimePicker m_dtpFrom;
        private DateTimePicker m_dtpTo;
        private Button m_btnSearch;

        public SearchUsrCntrl()
        {
            m_objRowHelper = new Helper();
            base.eExtractFile += new AllPreview.extractFileHandler(Grid_eExtractFile);

            m_objSearchWorker = new BackgroundWorker();
            m_objSearchWorker.DoWork += new DoWorkEventHandler(FileSystemUIComponentPresenter.GetPresenterInstance().ProcessSearch);
            m_objSearchWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_objSearchWorker_RunWorkerCompleted);

            m_txtName = new TextBox();
            m_txtName.Width = 160;
            m_cmbDateFilter = new ComboBox();
            m_cmbDateFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cmbDateFilter.Width = 100;
            foreach (DATE_FILTER l_enFilter in Enum.GetValues(typeof(DATE_FILTER)))
            {
                m_cmbDateFilter.Items.Add(l_enFilter);
            }
            m_cmbDateFilter.SelectedIndexChanged += new EventHandler(m_cmbDateFilter_SelectedIndexChanged);
            m_dtpFrom = NewDatePicker();
            m_dtpTo = NewDatePicker();
            m_btnSearch = new Button();
            m_btnSearch.Text = "Search";
            m_btnSearch.AutoSize = true;
            m_btnSearch.Click += new EventHandler(m_btnSearch_Click);

            FlowLayoutPanel l_pnlStrip = new FlowLayoutPanel();
            l_pnlStrip.Dock = DockStyle.Top;
            l_pnlStrip.AutoSize = true;
            l_pnlStrip.WrapContents = true;
            l_pnlStrip.Controls.AddRange(new Control[] { NewLabel("Name :"), m_txtName, NewLabel("Date :"), m_cmbDateFilter,
                NewLabel("From :"), m_dtpFrom, NewLabel("To :"), m_dtpTo, m_btnSearch });
            Controls.Add(l_pnlStrip);

            ResetSearch();
            Classes.ApplicationFontSettings.Instance().ChangeFont(l_pnlStrip);
        }

        /// <summary>
        /// Takes the tree whose checked folders are searched: each check or uncheck of a node
        /// updates the presenter's folders to search.
        /// </summary>
        internal void BindSearchTreeView(SysFramework.Tools.SysTreeView.SysTreeView p_objTreeView)
        {
            if (m_objSearchTree != null)
            {
                m_objSearchTree.AfterCheck -= new TreeViewEventHandler(m_objSearchTree_AfterCheck);
            }
            m_objSearchTree = p_objTreeView;
            if (m_objSearchTree != null)
            {
                m_objSearchTree.AfterCheck += new TreeViewEventHandler(m_objSearchTree_AfterCheck);
            }
        }

        /// <summary>
        /// Starts a new search: empty criteria and no results.
        /// </summary>
        internal void ResetSearch()
        {
            m_txtName.Text = string.Empty;
            m_cmbDateFilter.SelectedIndex = 0;
            m_dtpFrom.Value = DateTime.Today;
            m_dtpTo.Value = DateTime.Today;
            ClearGrid();
            Common._SearchItemCount = 0;
        }

        /// <summary>
        /// Empties the results. With p_blClearFolders (no tree left to search) the folders
        /// checked so far are forgotten and the criteria reset as well.
        /// </summary>
        internal void ClearDataView(bool p_blClearFolders = true)
        {
            ClearGrid();
            if (p_blClearFolders)
            {
                FileSystemUIComponentPresenter.GetPresenterInstance().ReaderIDToSelectedFoldersMap.Clear();
                ResetSearch();
            }
        }

        /// <summary>
        /// Ticks or unticks the header check box alone.
        /// </summary>
        internal void SetHeaderCheckBoxImage(bool p_blChecked)
        {
            SetTopCheckBoxstatus(p_blChecked);
        }

        /// <summary>
        /// Searches (run on the search worker through the presenter's ProcessSearch) and leaves
        /// the number of files found in Common._SearchItemCount. The rows are shown when the
        /// worker is done.
        /// </summary>
        internal void BindDataTableToGridview(Common.SearchParams p_objSearchParams)
        {
            DataTable l_dtFound = null;
            m_objRowHelper.initFilesTable(ref l_dtFound);
            m_dtFoundFiles = l_dtFound;
            m_setFoundFiles = new HashSet<string>();
            m_iSearchThreadID = Thread.CurrentThread.ManagedThreadId;
            try
            {
                FileSystemUIComponentPresenter.GetPresenterInstance().objViewModelManager.Search(p_objSearchParams);
            }
            catch (Exception l_objExc)
            {
                LogError(l_objExc);
            }
            finally
            {
                m_iSearchThreadID = -1;
            }
            Common._SearchItemCount = l_dtFound.Rows.Count;
        }

        /// <summary>
        /// Takes a file the reader found: it becomes a row when it was found by the search that
        /// runs on this thread (once, even when it lies in more than one folder searched).
        /// </summary>
        internal void AddFoundFile(SysFile p_objFile, string p_strReaderID)
        {
            DataTable l_dtFound = m_dtFoundFiles;
            if (m_iSearchThreadID != Thread.CurrentThread.ManagedThreadId || l_dtFound == null || p_objFile == null || p_objFile.FileID == null)
            {
                return;
            }
            if (!m_setFoundFiles.Add(p_strReaderID + "|" + p_objFile.FileID.FileNodeNumber))
            {
                return;
            }
            ExploreUsrCntrl.AddFileRow(m_objRowHelper, l_dtFound, p_objFile, p_strReaderID);
        }

        private void m_btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                FileSystemUIComponentPresenter l_objPresenter = FileSystemUIComponentPresenter.GetPresenterInstance();
                if (m_objSearchWorker.IsBusy)
                {
                    return;
                }
                if (!l_objPresenter.CheckIfAnyFolderSelected())
                {
                    SysUtil.ShowAlert(Common.AppSettings.Company, Common.AppSettings.Product, "Please check the folders to search in the tree.", Choice.OK, IconType.Information);
                    return;
                }

                // The worker gets its own copy of the checked folders, as the tree may change them
                // while it searches.
                Common.SearchParams l_objParams = new Common.SearchParams();
                l_objParams.ReaderIDToSelectedFoldersMap = new Dictionary<string, List<object>>();
                foreach (KeyValuePair<string, List<object>> l_objEntry in l_objPresenter.ReaderIDToSelectedFoldersMap)
                {
                    l_objParams.ReaderIDToSelectedFoldersMap.Add(l_objEntry.Key, new List<object>(l_objEntry.Value));
                }
                l_objParams.TextToSearch = m_txtName.Text.Trim();
                l_objParams.FilterType = (DATE_FILTER)m_cmbDateFilter.SelectedItem;
                l_objParams.From = m_dtpFrom.Value.Date;
                l_objParams.To = m_dtpTo.Value.Date.AddDays(1).AddTicks(-1);

                ClearGrid();
                m_btnSearch.Enabled = false;
                if (l_objPresenter.objFileSystemComponent != null)
                {
                    l_objPresenter.objFileSystemComponent.setLabelLoadingForSearchResult();
                }
                m_objSearchWorker.RunWorkerAsync(l_objParams);
            }
            catch (Exception l_objExc)
            {
                LogError(l_objExc);
            }
        }

        /// <summary>
        /// Shows the files found and their count in the main window.
        /// </summary>
        private void m_objSearchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                m_btnSearch.Enabled = true;
                m_filesData.Clear();
                if (m_dtFoundFiles != null)
                {
                    m_filesData.Merge(m_dtFoundFiles);
                }
                m_dtFoundFiles = null;
                UpdateDataGrid();
                FileSystemUIComponent l_objMainForm = FileSystemUIComponentPresenter.GetPresenterInstance().objFileSystemComponent;
                if (l_objMainForm != null)
                {
                    l_objMainForm.setLabelCountForSearchResult(m_filesData.Rows.Count);
                }
            }
            catch (Exception l_objExc)
            {
                LogError(l_objExc);
            }
        }

        private void m_objSearchTree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            FileSystemUIComponentPresenter.GetPresenterInstance().NodeChecked(e.Node);
        }

        /// <summary>
        /// The dates are used only with a date filter.
        /// </summary>
        private void m_cmbDateFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool l_blDates = (DATE_FILTER)m_cmbDateFilter.SelectedItem != DATE_FILTER.None;
            m_dtpFrom.Enabled = l_blDates;
            m_dtpTo.Enabled = l_blDates;
        }

        /// <summary>
        /// The grid asks to extract one of its files: the request goes to the host with the
        /// file's reader.
        /// </summary>
        private void Grid_eExtractFile(FileID p_objSysFileID, string p_FileName, out string p_ExtractedFilePath)
        {
            p_ExtractedFilePath = string.Empty;
            if (eExtractFile != null)
            {
                Common.ExtractFileParams l_objParams = new Common.ExtractFileParams();
                l_objParams.objFileID = p_objSysFileID;
                l_objParams.strFileName = p_FileName;
                l_objParams.blExtractAndPreview = true;
                if (p_objSysFileID != null && p_objSysFileID.ParentFolderID != null)
                {
                    l_objParams.strReaderID = p_objSysFileID.ParentFolderID.ReaderID;
                }
                eExtractFile(l_objParams, out p_ExtractedFilePath);
            }
        }

        private static Label NewLabel(string p_strText)
        {
            Label l_lblNew = new Label();
            l_lblNew.AutoSize = true;
            l_lblNew.Margin = new Padding(6, 7, 0, 0);
            l_lblNew.Text = p_strText;
            return l_lblNew;
        }

        private static DateTimePicker NewDatePicker()
        {
            DateTimePicker l_dtpNew = new DateTimePicker();
            l_dtpNew.Format = DateTimePickerFormat.Short;
            l_dtpNew.Width = 110;
            return l_dtpNew;
        }
    }
}
