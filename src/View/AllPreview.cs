/*
 * Shows a read-only file list in a grid with a checkbox per row and a header checkbox, and sends
 * clicks, selection and checkbox changes on to file preview and extraction. A Helper builds the
 * files table and grid columns and raises extraction requests. Those requests go to whichever of
 * the eExtractPartialFile or eExtractFile handlers the host has attached. The presenter singleton
 * turns file node numbers into files and fills the mail view. The header box and the " " column of
 * the cached rows are kept in step, and code that sets the box itself unhooks its CheckedChanged
 * handler first, so the change is not echoed back to the rows and the tree.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using static TORTEZA.FileSystemUIComponent.Common;
using TORTEZA.FileSystemItems;
using SysFramework.Tools;
 
namespace TORTEZA.FileSystemUIComponent.View
{
    public partial class AllPreview : UserControl
    {
        /// <summary>
        /// Raised with the header checkbox state so the host can set the matching tree node.
        /// </summary>
        internal delegate void SetTreeNodeState(bool p_bChecked);
        internal event SetTreeNodeState eSetNodeState;

        /// <summary>
        /// Raised to extract a file; the handler returns the path of the extracted copy through the
        /// out parameter.
        /// </summary>
        internal delegate void extractFileHandler(FileID p_objSysFileID, string p_FileName, out string p_ExtractedFilePath);
        internal event extractFileHandler eExtractFile;

        /// <summary>
        /// Like eExtractFile but with a flag for partial extraction; m_objHelper_eExtractFile
        /// always passes true.
        /// </summary>
        internal delegate void extractPartFileHandler(FileID p_objSysFileID, string p_FileName, out string p_ExtractedFilePath, bool p_blIsPartial);
        internal event extractPartFileHandler eExtractPartialFile;

        /// <summary>
        /// Builds the files table and grid columns, and raises extraction requests that
        /// m_objHelper_eExtractFile handles.
        /// </summary>
        Helper m_objHelper = null;
        /// <summary>
        /// Header checkbox that Helper.addCheckBox places on the grid; its Checked state follows
        /// the " " column of the cached rows.
        /// </summary>
        System.Windows.Forms.CheckBox m_objChkBox = null;
        /// <summary>
        /// Number of rows whose " " column is false, counted again on each checkbox-cell click and
        /// reset to zero after data binding.
        /// </summary>
        int m_iUncheckCount = 0;
        FileSystemUIComponentPresenter m_objFSUIComponentPresenter = null;
        /// <summary>
        /// Reader identifier passed with file IDs to the presenter and copied onto the mail view.
        /// </summary>
        internal string m_strReaderID = null;

        /// <summary>
        /// Mail view filled by the presenter's SetMailDataView through a ref argument, so that call
        /// may create or replace it.
        /// </summary>
        MailFileDataView m_objFileDataView = null;
        /// <summary>
        /// Table made by Helper.initFilesTable and handed to the grid as its virtual data source.
        /// </summary>
        internal DataTable m_filesData = null;
        /// <summary>
        /// Menu from the latest right click, kept so the next right click can dispose it.
        /// </summary>
        ContextMenuStrip m_objGridMenu = null;

        public AllPreview()
        {
            InitializeComponent();

            m_objHelper = new Helper();
            m_objHelper.eExtractFile += new Helper.extractFileHandler(m_objHelper_eExtractFile);
            // The table must exist before it is set as the grid's virtual source below.
            m_objHelper.initFilesTable(ref m_filesData);
            m_objHelper.AddColsToDataGrid(ref DataGridView);
            DataGridView.SetVirtualDataSource(m_filesData);
            DataGridView.UpdateSysGridView();
            DataGridView.IsMainTainUnReadProperty = false;
            // Unlike the designer values, deleted rows are tracked here through the IsDeleted
            // column of the files table, while unread tracking stays off.
            DataGridView.IsMainTainDeletedProperty = true;
            DataGridView.DeletedDTColumnName = "IsDeleted";
            m_objChkBox = new System.Windows.Forms.CheckBox();
            registerChkBxEvent();
            m_objHelper.addCheckBox(ref m_objChkBox, ref DataGridView);
            m_objHelper.DataBindingComplete(ref DataGridView);
            m_objFSUIComponentPresenter = FileSystemUIComponentPresenter.GetPresenterInstance();
            TORTEZA.FileSystemUIComponent.Classes.ApplicationFontSettings.Instance().ChangeFont(this);
        }

        /// <summary>
        /// Passes a Helper extraction request to the host. A partial request goes to
        /// eExtractPartialFile, and an extract-and-preview request goes to eExtractFile. Otherwise
        /// a name with no dot, such as "message" but not "a.eml", is extracted through eExtractFile
        /// and the result is checked with IsMBOXFile. If no branch applies, the path stays empty.
        /// </summary>
        private void m_objHelper_eExtractFile(ExtractFileParams p_objExtractParams ,out string p_ExtractedFilePath)
        {
            // The out parameter has to be set on every path, including when no handler is attached
            // or an exception is caught.
            p_ExtractedFilePath = string.Empty;
            try
            {
                if (this.eExtractPartialFile != null && p_objExtractParams.blIsPartial)
                {
                    this.eExtractPartialFile(p_objExtractParams.objFileID, p_objExtractParams.strFileName, out p_ExtractedFilePath,true);
                }
                else if (this.eExtractFile != null && p_objExtractParams.blExtractAndPreview)
                {
                    this.eExtractFile(p_objExtractParams.objFileID, p_objExtractParams.strFileName, out p_ExtractedFilePath);                   
                }
                else if(p_objExtractParams != null && !string.IsNullOrEmpty(p_objExtractParams.strFileName) && !p_objExtractParams.strFileName.Contains("."))
                {
                    if (string.IsNullOrEmpty(p_ExtractedFilePath) || !p_objExtractParams.blExtractAndPreview)
                    {
                        if (this.eExtractFile != null)
                        {
                            this.eExtractFile(p_objExtractParams.objFileID, p_objExtractParams.strFileName, out p_ExtractedFilePath);                            
                            m_objFSUIComponentPresenter.objViewModelManager.IsMBOXFile(p_ExtractedFilePath);
                        }
                            
                    }
                }
            }
            catch (Exception exp)
            {
                LogError(exp);
            }

        }
        /// <summary>
        /// Paired with UnregisterChkBxEvent so code can change the header box without its
        /// CheckedChanged handler running.
        /// </summary>
        private void registerChkBxEvent()
        {
            m_objChkBox.CheckedChanged += new EventHandler(m_objChkBox_CheckedChanged);
        }

        private void UnregisterChkBxEvent()
        {
            m_objChkBox.CheckedChanged -= new EventHandler(m_objChkBox_CheckedChanged);
        }

        /// <summary>
        /// Runs when the header box changes while its handler is hooked: every row is set to match,
        /// and then the tree is told.
        /// </summary>
        private void m_objChkBox_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                SetCheckedStatus(m_objChkBox.Checked);
                if (this.eSetNodeState != null)
                {
                    this.eSetNodeState(m_objChkBox.Checked);
                }
            }
            catch (Exception exp)
            {
                LogError(exp);
            }
        }

        /// <summary>
        /// Writes the status into the " " column of every cached row. The header box is set only
        /// when there is at least one row, so an empty grid leaves it as it was. Update and Refresh
        /// then redraw the grid so the new values show.
        /// </summary>
        internal void SetCheckedStatus(bool p_bStatus)
        {
            try
            {
                for (int iCnt = 0; iCnt < DataGridView.m_dtCacheSource.Rows.Count; iCnt++)
                {
                    DataGridView.m_dtCacheSource.Rows[iCnt][" "] = p_bStatus;
                }
                if (DataGridView.m_dtCacheSource.Rows.Count > 0)
                {
                    m_objChkBox.Checked = p_bStatus;
                }
                DataGridView.Update();
                DataGridView.Refresh();
            }
            catch (Exception exp)
            {
                LogError(exp);
            }
        }

        /// <summary>
        /// Applies Helper's post-binding setup again and rebuilds the view, for when the host has
        /// changed the table.
        /// </summary>
        internal void UpdateDataGrid()
        {
            try
            {
                m_objHelper.DataBindingComplete(ref DataGridView);
                DataGridView.UpdateSysGridView();
            }
            catch (Exception exp)
            {
                LogError(exp);
            }
        }

        /// <summary>
        /// Logs the message and the stack trace as two separate entries; a null exception is
        /// ignored.
        /// </summary>
        protected void LogError(Exception p_objExc)
        {
            if (p_objExc != null)
            {
                LogFile.Error(p_objExc.Message);
                LogFile.Error(p_objExc.StackTrace);
            }
        }

        internal ArrayList getSelectedIds()
        {
            return null;
        }

        /// <summary>
        /// Returns the grid's cached table itself, not a copy, so changes made by the caller show
        /// in the grid.
        /// </summary>
        internal DataTable getDataSource()
        {
            return DataGridView.m_dtCacheSource;
        }

        /// <summary>
        /// The box is cleared with its handler unhooked, so clearing sends no unchecked state to
        /// the rows or the tree. The rows are cleared only when the cache exists, and then the grid
        /// view is rebuilt.
        /// </summary>
        internal void ClearGrid()
        {
            try
            {
                UnregisterChkBxEvent();
                m_objChkBox.Checked = false;
                registerChkBxEvent();
                if (DataGridView.m_dtCacheSource != null)
                {
                    DataGridView.m_dtCacheSource.Clear();
                }
                DataGridView.UpdateSysGridView();
            }
            catch (Exception exp)
            {
                LogError(exp);
            }
        }

       
        /// <summary>
        /// The same checkbox handling as in DataGridView_CellClick, but keyed on column index 0
        /// rather than on the " " column.
        /// </summary>
        private void dataGridView_CellClick2(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                //Handling checkbox event
                if (e.ColumnIndex == 0)
                {
                    UnregisterChkBxEvent();
                    // The count is that of the unchecked rows, taken afresh on each click on a
                    // checkbox cell (after the grid has flipped it): none unchecked lets the
                    // header box follow the clicked cell, one or more forces it off.
                    m_iUncheckCount = DataGridView.m_dtCacheSource.Select("[ ] = false").Length;

                    if (m_iUncheckCount == 0)
                    {
                        m_objChkBox.Checked = (bool)DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                    }

                    if (m_iUncheckCount > 0)
                    {
                        m_objChkBox.Checked = false;
                    }

                    registerChkBxEvent();

                    if (this.eSetNodeState != null)
                    {
                        this.eSetNodeState(m_objChkBox.Checked);
                    }
                }               
            }
            catch (Exception exp)
            {
                LogError(exp);
            }
        }

        /// <summary>
        /// Sets the header box from outside without running its handler, so neither the rows nor
        /// the tree change.
        /// </summary>
        internal void SetTopCheckBoxstatus(bool p_bStatus)
        {
            try
            {
                m_objChkBox.CheckedChanged -= new EventHandler(m_objChkBox_CheckedChanged);
                m_objChkBox.Checked = p_bStatus;
                m_objChkBox.CheckedChanged += new EventHandler(m_objChkBox_CheckedChanged);
            }
            catch (Exception exp)
            {
                LogError(exp);
            }
        }

        /// <summary>
        /// Previews the row whose state changed. The file name is looked up from the node number,
        /// and only for an e-mail file is the mail view filled and shown.
        /// </summary>
        private void PreviewSelRows(DataGridViewRowStateChangedEventArgs e)
        {
            try
            {
                // FileNodeNumber is held as a string; Convert.ToInt64 throws on text that is not a
                // number, and the catch logs it.
                string strFileNodeNumber = (string)e.Row.Cells["FileNodeNumber"].Value;
                FileID objSysFileId = new FileID();
                objSysFileId.FileNodeNumber = Convert.ToInt64(strFileNodeNumber);

                if (m_objFSUIComponentPresenter.IsEMailFile(m_objFSUIComponentPresenter.GetFileNameFromID(objSysFileId, m_strReaderID)))
                {
                    m_objFSUIComponentPresenter.SetMailDataView(ref m_objFileDataView, objSysFileId, m_strReaderID.ToString());
                    m_objFileDataView.Visible = true;
                    m_objFileDataView.Dock = DockStyle.Fill;
                    m_objFileDataView.m_strReaderID = m_strReaderID;
                }
                this.Refresh();
            }
            catch (Exception exp)
            {
                LogError(exp);
            }
        }

        /// <summary>
        /// Fills and shows the mail view for a row. A name with no dot is first extracted through
        /// eExtractFile so that the copy can be tested as MBOX. If nothing was extracted, or the
        /// name has a dot, the view is set without the MBOX flag.
        /// </summary>
        private void PreviewSelRows(DataGridViewRow p_Row)
        {
            try
            {
                string strFileNodeNumber = (string)p_Row.Cells["FileNodeNumber"].Value;
                string strFileName = (string)p_Row.Cells["Name"].Value;
                FileID objSysFileId = new FileID();
                bool blisMbox = false;
                string strExtractedFilePath = string.Empty;

                objSysFileId.FileNodeNumber = Convert.ToInt64(strFileNodeNumber);
                // To check for temp saved emlx and mbox file types
                if (!string.IsNullOrEmpty(strFileName) && !strFileName.Contains("."))
                {
                    eExtractFile(objSysFileId, strFileName, out strExtractedFilePath);

                    if (!string.IsNullOrEmpty(strExtractedFilePath))
                    {
                        blisMbox = m_objFSUIComponentPresenter.objViewModelManager.IsMBOXFile(strExtractedFilePath);
                        m_objFSUIComponentPresenter.SetMailDataView(ref m_objFileDataView, objSysFileId, m_strReaderID, blisMbox);
                    }
                    else
                    {
                        m_objFSUIComponentPresenter.SetMailDataView(ref m_objFileDataView, objSysFileId, m_strReaderID);
                    }
                }
                else
                {
                    m_objFSUIComponentPresenter.SetMailDataView(ref m_objFileDataView, objSysFileId, m_strReaderID);
                }
               
                m_objFileDataView.Visible = true;
                m_objFileDataView.Dock = DockStyle.Fill;
                m_objFileDataView.m_strReaderID = m_strReaderID;
                this.Refresh();
            }
            catch (Exception exp)
            {
                LogError(exp);
            }
        }

        /// <summary>
        /// Used so that a click opens the mail file view only while no process of that name is
        /// running.
        /// </summary>
        private static bool CheckIfAppRunning()
        {
            bool blRunning = false;
            try
            {
                // GetProcessesByName matches on the process name, which has no extension, and one
                // such process is enough; any failure of the lookup counts as not running.
                Process[] processes = Process.GetProcessesByName("MBOXViewer");
                if (processes.Length > 0)
                {
                    blRunning = true;
                }
            }
            catch (Exception)
            {
            }
            return blRunning;
        }

        /// <summary>
        /// Handler of the Save menu item: it asks the presenter to extract the listed rows, or
        /// shows an alert and returns when the list is null or empty.
        /// </summary>
        void f_ToolStrpMnuItm_Click(object sender, EventArgs e)
        {
            ArrayList lstSelRows = null;
            if (lstSelRows == null || lstSelRows.Count == 0)
            {
                SysFramework.Tools.SysUtil.ShowAlert(Common.AppSettings.Company, Common.AppSettings.Product, Common.Message.FILESYSTEMUICOMPONENT_EXPORT_SELECT_FILES, Choice.Ok, IconType.Information);
                return;
            }
            m_objFSUIComponentPresenter.ExtractFiles(lstSelRows);
        }

        /// <summary>
        /// Builds a one-item Save menu on each right click and shows it at the cursor's screen
        /// position.
        /// </summary>
        private void DataGridView_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // The menu of the previous right click is replaced, so it is disposed.
                if (m_objGridMenu != null)
                {
                    m_objGridMenu.Dispose();
                }
                ContextMenuStrip cms = m_objGridMenu = new ContextMenuStrip();
                ToolStripMenuItem tsmi = new ToolStripMenuItem("Save");
                tsmi.Image = TORTEZA.FileSystemUIComponent.Properties.Resources.extract_16;
                tsmi.Click += new EventHandler(f_ToolStrpMnuItm_Click);
                cms.Items.AddRange(new ToolStripItem[] { tsmi });
                cms.Show(Control.MousePosition.X, Control.MousePosition.Y);
            }
        }

        private void DataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            try
            {
                if (e.RowIndex == 0)
                {
                    DataGridViewRow row = DataGridView.Rows[e.RowIndex];
                }
            }
            catch (Exception exp)
            {
                LogError(exp);
            }
        }

        /// <summary>
        /// Handles a cell click below the header row. A click on the " " column brings the header
        /// box in line and tells the tree. After that, a click in column 8 on a row not ending in
        /// ".emlx", which Helper finds to be MBOX while the viewer is not running, opens the mail
        /// file view. In any other case Helper's preview is tried, and when it returns false this
        /// class's PreviewSelRows fills the mail view.
        /// </summary>
        private void DataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Row index -1 is the column header row, and indexing Rows with it would throw.
                if (e.RowIndex == -1)
                {
                    return;
                }

                DataGridViewRow Row = DataGridView.Rows[e.RowIndex];

                #region CHECKBOXCELL EVENT
                if (DataGridView.Columns.Contains(" ") && e.ColumnIndex == DataGridView.Columns[" "].Index)
                {
                    UnregisterChkBxEvent();
                    // The grid has flipped the clicked cell already; the rows are counted afresh,
                    // since the header box and the tree set every row at once.
                    m_iUncheckCount = DataGridView.m_dtCacheSource.Select("[ ] = false").Length;

                    // With no unchecked rows, the clicked cell's value decides the header box.
                    if (m_iUncheckCount == 0)
                    {
                        m_objChkBox.Checked = (bool)DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                    }

                    if (m_iUncheckCount > 0)
                    {
                        m_objChkBox.Checked = false;
                    }

                    registerChkBxEvent();

                    if (this.eSetNodeState != null)
                    {
                        this.eSetNodeState(m_objChkBox.Checked);
                    }

                }                
                #endregion  

                #region To add click event for mailfiles on column type click
                string strExtractedFilePath = null;
                bool blIsPropertyView = false;
                SysFile objSysFile = null;

                string strFileName = (string)Row.Cells["Name"].Value;
                // The checks run left to right and stop at the first false one: the ".emlx" test
                // and Helper.IsMBOXFile come before the process lookup, and IsMBOXFile also gives
                // the extracted path that MailFileViewClick receives.
                if (e.ColumnIndex == 8 && !(strFileName.EndsWith(".emlx", StringComparison.OrdinalIgnoreCase)) && m_objHelper.IsMBOXFile(Row, out strExtractedFilePath) && !CheckIfAppRunning())
                {
                    FileID objSysFileId = null;

                    objSysFileId = new FileID();

                    string strFileNodeNumber = (string)Row.Cells["FileNodeNumber"].Value;
                    SysFramework.Tools.SysDataGridView.SysDataGridView objSrcGrid = (SysFramework.Tools.SysDataGridView.SysDataGridView)Row.DataGridView;
                    string strReaderID = null;
                    DataTable dt = objSrcGrid.m_dtCacheSource;

                    // The reader ID is read by row index from the row's own grid table, and only
                    // when that table has a ReaderID column; otherwise null is passed on.
                    if (dt.Columns.Contains("ReaderID"))
                    {
                        strReaderID = dt.Rows[Row.Index]["ReaderID"].ToString();
                    }

                    objSysFileId.FileNodeNumber = Convert.ToInt64(strFileNodeNumber);
                    objSysFile = m_objFSUIComponentPresenter.GetFileFromID(objSysFileId, strReaderID);
                    m_objFSUIComponentPresenter.MailFileViewClick(objSysFile, strReaderID, strExtractedFilePath);
                } 
                #endregion


                else if (!m_objHelper.PreviewSelRows(Row, blIsPropertyView, objSysFile))
                {
                    PreviewSelRows(Row);
                }
            }
            catch (Exception exp)
            {
                LogError(exp);
            }
        }

        /// <summary>
        /// Only a change of the Selected state previews the row; other state changes are ignored.
        /// </summary>
        private void DataGridView_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            try
            {
                if (e.StateChanged == DataGridViewElementStates.Selected)
                {
                    PreviewSelRows(e);
                }
            }
            catch (Exception exp)
            {
                LogError(exp);
            }
        }

        /// <summary>
        /// Runs Helper's binding setup after each rebind and resets the unchecked count, which the
        /// next checkbox click counts again.
        /// </summary>
        private void DataGridView_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            try
            {
                m_objHelper.DataBindingComplete(ref DataGridView);     
                   
                m_iUncheckCount = 0;
            }
            catch (Exception exp)
            {
                LogError(exp);
            }

        }

       
    }
}
