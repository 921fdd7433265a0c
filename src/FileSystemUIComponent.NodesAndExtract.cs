using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using DevComponents.DotNetBar.SuperGrid;

using SysFramework.Tools;


using TORTEZA.FileSystemItems;
using TORTEZA.FileSystemUIComponent.Classes;
using TORTEZA.FileSystemUIComponent.View;

namespace TORTEZA.FileSystemUIComponent
{
    /// <summary>
    /// This class has all the File System component controls and
    /// events defined.
    /// </summary>
    public partial class FileSystemUIComponent : Form
       
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void UpdateTreeNodes()
        {

            TreeNode[] findNodes = null;
            try
            {
                //Clear nodes from treeviews.
                sysTreeViewExplore.Nodes.Clear();
                sysTreeViewSearch.Nodes.Clear();

                //Add the root node to both treeviews
                this.sysTreeViewExplore.Nodes.Add(m_objRootNodeExplorer);
                this.sysTreeViewSearch.Nodes.Add(m_objRootNodesearch);

                // Expand nodes until selected node is in view
                // Stats naming of node to folder Id
                try
                {
                    // Nodes are named after folder IDs, so the node named "5" is expanded if it
                    // exists; otherwise the node named "0" is expanded. If neither exists,
                    // indexing the empty array throws and the inner catch skips expansion.
                    findNodes = this.sysTreeViewExplore.Nodes.Find("5", true);
                    if (findNodes.Length == 0)
                        findNodes = this.sysTreeViewExplore.Nodes.Find("0", true);
                    findNodes[0].Expand();
                    this.sysTreeViewExplore.Nodes[0].Expand();
                }
                catch (Exception) { }

                findNodes = null;

                try
                {
                    // The search tree follows the same rule as the explore tree, in its own try
                    // block, so a failure in one tree does not stop expansion of the other.
                    findNodes = this.sysTreeViewSearch.Nodes.Find("5", true);
                    //to assure expansion of
                    //first node.This will occur if root node name does
                    //not exist in the node collection.
                    if (findNodes.Length == 0)
                        findNodes = this.sysTreeViewSearch.Nodes.Find("0", true);
                    findNodes[0].Expand();
                    this.sysTreeViewSearch.Nodes[0].Expand();
                }
                catch (Exception) { }
                
            }
            catch (Exception objException)
            {
                LogError(objException);
            }
            finally
            {
                // Enable node collection invovation.
                sysTreeViewSearch.Enabled = true;
                sysTreeViewExplore.Enabled = true;
                panel_Body.Focus();
            }
        }
        #region " TreeView Nodes "
        /// <summary>
        /// This function adds a new(unique) node to teh Treeview control.
        /// If the node alrady exists it returns.
        /// </summary>
        /// <param name="p_objFolder"></param>
        /// <param name="f_objNodesCollection"></param>
        /// <param name="f_objParent"></param>
        /// <param name="f_objNodeToAdd"></param>
        /// <param name="f_objRoot"></param>
        /// <param name="p_objTreeView"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddNode(SysFolder p_objFolder, ref TreeNode[] f_objNodesCollection,
                             ref TreeNode f_objParent, TreeNode f_objNodeToAdd, 
                             ref TreeNode f_objRoot, ref SysFramework.Tools.SysTreeView.SysTreeView p_objTreeView)
        {
            try
            {
                string strParentFolderName = string.Empty;
                // Leading backslashes are stripped first so that the split on '\\' below does not
                // yield an empty top-level segment.
                p_objFolder.FolderPath = p_objFolder.FolderPath.TrimStart('\\');

                if (p_objFolder.FolderPath.Contains("\\"))
                {
                    strParentFolderName = p_objFolder.FolderPath.Substring(0, p_objFolder.FolderPath.LastIndexOf('\\'));
                }
                else
                {
                    strParentFolderName = p_objFolder.FolderPath;
                }

                //The output is ParentFolderName\Name - remove the top level folder name from the path
                strParentFolderName = strParentFolderName.Remove(0, strParentFolderName.IndexOf('\\') + 1);
                //This code deletes the remaining path if the name still contains a '\' and only sets 
                //front portion to parent folder name
                if (strParentFolderName.Contains("\\"))
                {
                    strParentFolderName = strParentFolderName.Substring(0, strParentFolderName.IndexOf('\\'));
                }

                // Add new node to clicked partition node. Record numbers repeat from one partition to
                // the next, so under an opened file's partition nodes only the folder's own is searched.
                TreeNode objPartitionNode = null;
                foreach (TreeNode objNode in f_objRoot.Nodes)
                {
                    TagProperies objNodeTag = objNode.Tag as TagProperies;
                    if (objNodeTag != null && objNodeTag.objTag is PartitionInfo && ((PartitionInfo)objNodeTag.objTag).PartitionID.PartitionIdOrOffset == p_objFolder.FolderID.PartitionID.PartitionIdOrOffset)
                    {
                        objPartitionNode = objNode;
                    }
                }
                f_objNodesCollection = (objPartitionNode ?? f_objRoot).Nodes.Find(p_objFolder.ParentFolderID.ToString(), true);
                

                if (f_objNodesCollection != null && f_objNodesCollection.Length != 0)
                {
                    f_objParent = f_objNodesCollection[0];
                }
                else if (objPartitionNode != null)
                {
                    f_objParent = objPartitionNode;
                }
                else if(f_objRoot.Nodes != null && f_objRoot.Nodes.Count > 0)
                {
                    f_objParent = f_objRoot.Nodes[0];
                }
                else if(f_objRoot.Nodes != null)
                {
                    f_objParent = f_objRoot;
                }

               // Every bold folder node shares the form's one bold font.
               if (m_lstToMakeFolderBold.Contains(p_objFolder.FolderID.FolderNodeNumber))
                {

                    f_objNodeToAdd.NodeFont = m_objBoldNodeFont;
                }
                if (p_objFolder.Deleted)
                {
                    f_objNodeToAdd.ForeColor = Color.Red;
                }

                // If none of the branches above set f_objParent, the reference passed in by the
                // caller is used as it is; a null parent throws here and the error is logged
                // instead of the node being added.
                f_objParent.Nodes.Add(f_objNodeToAdd);
            }
            catch (Exception objException)
            {
                LogError(objException);
            }
        }
        #endregion

        /// <summary>
        /// Adding single file/E01 node to treeview
        /// </summary>
        /// <param name="p_strPath"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void AddFileNodeToTreeView(string p_strPath, string p_objReaderID)
        {
            TreeNode objNod = new TreeNode(p_strPath);
            TagProperies objTag = new TagProperies();
            TreeNode objNodSearch = null;

            try
            {
                objNod.Text = p_strPath;
                objNod.Name = p_strPath;
                objNod.ToolTipText = p_strPath;
                if (Common.AppSettings.IsViewerVHDX)
                {
                    // Text already equals Name at this point, so this branch changes nothing that
                    // is visible.
                    objNod.Text = objNod.Name;
                }
                objTag.objTag = p_objReaderID;
                objNod.Tag = objTag;
                objNod.ImageKey = Common.IconKeys.FileNodeIcon;

                // The search tree gets a clone because a TreeNode can belong to only one tree at a
                // time.
                objNodSearch = (TreeNode)objNod.Clone();
                
                // The trees are cleared and the new roots are stored here but not added;
                // UpdateTreeNodes adds them to the views afterwards.
                this.sysTreeViewExplore.Nodes.Clear();
                this.sysTreeViewSearch.Nodes.Clear();

                this.m_objRootNodeExplorer = objNod;
                this.m_objRootNodesearch = objNodSearch;

                if (this.m_objSrchUsrCntrl == null)
                    InitSearchControl();
            }
            catch (Exception objException)
            {
                LogError(objException);
            }

        }
        /// <summary>
        /// Adding multiple partitions to treeviews
        /// </summary>
        /// <param name="p_objPartitions"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void AddPartitionsToTreeView(PartitionInfo[] p_objPartitions)
        {
            ShowTaskLabels();
            AddPartitions(p_objPartitions, ref this.sysTreeViewExplore);
            AddPartitions(p_objPartitions, ref this.sysTreeViewSearch);
        }
        /// <summary>
        /// Adding single partitions to treeviews.
        /// </summary>
        /// <param name="p_objPartitions"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void AddPartitionsToTreeView(PartitionInfo p_objPartitions)
        {
            AddPartitions(p_objPartitions, ref this.sysTreeViewExplore);
            AddPartitions(p_objPartitions, ref this.sysTreeViewSearch);
        }

        /// <summary>
        /// This function adds Partitions to the tree view control.
        /// </summary>
        /// <param name="p_objPartition">PartitionInfo object to be added</param>
        /// <param name="p_objTreeView">Sets tree view control</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddPartitions(PartitionInfo p_objPartition, ref SysFramework.Tools.SysTreeView.SysTreeView p_objTreeView)
        {
            TreeNode objNodePartition = null;
            TagProperies objTag = null;

            try
            {
                // Get reference to root node.
                TreeNode objRootNode = p_objTreeView == sysTreeViewExplore ? m_objRootNodeExplorer : m_objRootNodesearch;

                try
                {
                    objNodePartition = new TreeNode(p_objPartition.PartitionLabel);
                    objNodePartition.Name = p_objPartition.PartitionLabel;
                    objTag = new TagProperies();
                    // Both overloads store the whole PartitionInfo object, which a click on the
                    // node recognises.
                    objTag.objTag = p_objPartition;
                    objNodePartition.Tag = objTag;
                    objNodePartition.ImageKey = Common.IconKeys.PartitionIcon;

                    objRootNode.Nodes.Add(objNodePartition);
                }
                catch (Exception objException)
                {
                    Common.LogFile.Error("Inner exception while adding partition..!!!");
                    LogError(objException);
                }
            }
            catch (Exception objException)
            {
                LogError(objException);
            }
        }

        /// <summary>
        /// This function adds Partitions to the tree view control.
        /// </summary>
        /// <param name="p_objPartitions">Array of PartitionInfo objects to be added</param>
        /// <param name="p_objTreeView">Sets tree view control</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddPartitions(PartitionInfo[] p_objPartitions, ref SysFramework.Tools.SysTreeView.SysTreeView p_objTreeView)
        {
            // Get reference to root node.
            TreeNode objRootNode = p_objTreeView == sysTreeViewExplore ? m_objRootNodeExplorer : m_objRootNodesearch;
            TreeNode objNodePartition = null;
            TagProperies objTag = null;
            try
            {
                foreach (PartitionInfo objItem in p_objPartitions)
                {
                    try
                    {
                        objNodePartition = new TreeNode(objItem.PartitionLabel);
                        objNodePartition.Name = objItem.PartitionLabel;
                        objTag = new TagProperies();
                        // Each partition gets its own try block, so one bad entry is logged and
                        // skipped and the rest are still added.
                        objTag.objTag = objItem;
                        objNodePartition.Tag = objTag;
                        objNodePartition.ImageKey = Common.IconKeys.PartitionIcon;

                        objRootNode.Nodes.Add(objNodePartition);
                    }
                    catch (Exception objException)
                    {
                        Common.LogFile.Error("Inner exception while adding partition..!!!");
                        LogError(objException);
                    }
                }
            }
            catch (Exception objException)
            {
                LogError(objException);
            }
        }
        /// <summary>
        /// Gets whether an item is selected or not in the treeview
        /// </summary>
        /// <param name="p_arrSelFileIds"></param>
        /// <param name="p_arrSelFolderIds"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ItemsSelected(ArrayList p_arrSelFileIds, ArrayList p_arrSelFolderIds)
        {
            bool bItemsSelected = false;

            try
            {
                // The result depends only on whether either list is non-empty; both panels apply
                // the same test, and any other panel name returns false.
                switch (this.exNavigationBar.SelectedPanel.Name)
                {
                    case "exNavigationPanelExplore":

                        if ((p_arrSelFileIds != null && p_arrSelFileIds.Count > 0) ||
                           (p_arrSelFolderIds != null && p_arrSelFolderIds.Count > 0))
                            bItemsSelected = true;
                        break;
                    case "exNavigationPanelSearch":
                        if (p_arrSelFileIds != null && p_arrSelFileIds.Count > 0 || p_arrSelFolderIds != null && p_arrSelFolderIds.Count > 0)
                            bItemsSelected = true;
                        break;
                }
            }
            catch (Exception objException)
            {
                LogError(objException);
            }

            return bItemsSelected;
        }
        /// <summary>
        /// Gets whether the item is selected or not in the treeview.
        /// </summary>
        /// <param name="p_listSelFileIds"></param>
        /// <param name="p_listSelFolderIds"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ItemsSelected(List<KeyValuePair<FileID, string>> p_listSelFileIds, List<KeyValuePair<FolderID, string>> p_listSelFolderIds)
        {
            bool bItemsSelected = false;

            try
            {
                switch (this.exNavigationBar.SelectedPanel.Name)
                {
                    case "exNavigationPanelExplore":

                        if ((p_listSelFileIds != null && p_listSelFileIds.Count > 0) ||
                           (p_listSelFolderIds != null && p_listSelFolderIds.Count > 0))
                            bItemsSelected = true;
                        break;
                    case "exNavigationPanelSearch":
                        if (p_listSelFileIds != null && p_listSelFileIds.Count > 0 || p_listSelFolderIds != null && p_listSelFolderIds.Count > 0)
                            bItemsSelected = true;
                        break;
                }
            }
            catch (Exception objException)
            {
                LogError(objException);
            }

            return bItemsSelected;
        }

        /// <summary>
        /// This function is used to update file name, its path
        /// which will be displayed to user during extraction process.
        /// </summary>
        /// <param name="p_objFile"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void UpdateFileInfo(SysFile p_objFile, string p_strDestPath)
        {

            try
            {
                // Export progress is reported from the worker thread, so the update is marshalled
                // to the progress form's thread with a synchronous Invoke.
                if (m_objExportProgress.InvokeRequired)
                {
                    object[] args = new object[2];
                    args[0] = p_objFile;
                    args[1] = p_strDestPath;
                    m_objExportProgress.Invoke(new UpdateExpPrg(UpdateFileInfo), args);
                }
                else
                {
                    m_objExportProgress.FileNameVal = p_objFile.Name;
                    m_objExportProgress.DestPathVal = p_strDestPath;
                }
            }
            catch { }
        }
        /// <summary>
        /// This function is used to update progress bar during
        /// export process
        /// </summary>
        /// <param name="p_intPercent"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void UpdatePercent(int p_intPercent)
        {
            try
            {
                if (m_objExportProgress.InvokeRequired)
                {
                    // An exception here, for example from a progress form that is already
                    // disposed, is swallowed so that reporting progress never stops the export.
                    m_objExportProgress.Invoke(new UpdateExpPer(UpdatePercent), new object[] { p_intPercent });
                }
                else
                {
                    m_objExportProgress.ProgressVal = p_intPercent.ToString() + "%";
                }
            }
            catch { }
        }

        /// <summary>
        /// Exports the selected items to a destination folder chosen by the user.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void toolStripBtn_Extract_Click(object sender, EventArgs e)
        {
            try
            {
                // Only one export can run at a time, because every export shares the same
                // BackgroundWorker and progress view.
                if (m_objExportWorker != null && m_objExportWorker.IsBusy)
                {
                    SysUtil.ShowAlert(Common.AppSettings.Company, Common.AppSettings.Product, "Wait for previous operation to cancel",
                                        Choice.OK, IconType.Exclamation);
                    return;
                }
                List<KeyValuePair<FileID, string>> listSelectedFileIDsandPath;
                List<KeyValuePair<FolderID, string>> listSelectedFolderIDandPath;
                string pDestPath = string.Empty;

                m_StopClick = false;
                // The trial edition stops here, before any selection or folder choice, and links
                // to the purchase page.
                if (Common.IsDemoVersion)
                {

                    SysUtil.ShowAlert(Common.AppSettings.Company, Common.AppSettings.Product,
                                  objFSUICompPresenter.GetResourceName("FILESYSTEMUICOMPONENT_PURCHASE_PRO_VERSION"),
                                  Common.MessageBoxLinkText,
                                  Settings.GetSettingValue("BuyWebsite"),
                                  Choice.OK, IconType.Exclamation);

                    return;
                }

                GetSelectedItems(out listSelectedFileIDsandPath, out listSelectedFolderIDandPath);

                if (!ItemsSelected(listSelectedFileIDsandPath, listSelectedFolderIDandPath))
                {
                    SysUtil.ShowAlert(Common.AppSettings.Company, Common.AppSettings.Product,
                                      Common.Message.FILESYSTEMUICOMPONENT_EXPORT_SELECT_FOLDRS,
                                      Choice.OK, IconType.Exclamation);
                    return;
                }

                FolderBrowserDialog dlgSelectDest = new FolderBrowserDialog();
                dlgSelectDest.Description = objFSUICompPresenter.GetResourceName("SELECT_FOLDER_DESC");
                dlgSelectDest.RootFolder = Environment.SpecialFolder.Desktop;
                dlgSelectDest.ShowNewFolderButton = true;
                

                if (DialogResult.Cancel != dlgSelectDest.ShowDialog())
                {
                    pDestPath = dlgSelectDest.SelectedPath;

                    try
                    {
                        // Check write permissions.
                        // Create a temp file.
                        using (File.Create(pDestPath + "\\Sys01.tmp"))
                        {
                        }
                        // Delete the same temp file.
                        File.Delete(pDestPath + "\\Sys01.tmp");
                    }
                    catch (Exception exception)
                    {
                        /**
                         * If the exceptions message is "access denied" start functioning, right now it is just a check
                         * */
                        if (exception.Message.Contains("Access to the path"))
                        {
                            SysUtil.ShowAlert(Common.AppSettings.Product, "Permission Denied. Please ensure that you have access permissions to the destination path.", Choice.OK, IconType.Information);
                            return;
                        }
                        Common.LogFile.Error(exception);
                    }

                    Common.ExportParams objExportParam = new Common.ExportParams();
                    objExportParam.strDestPath = pDestPath;
                    objExportParam.listFileIdsAndPath = listSelectedFileIDsandPath;
                    objExportParam.listFolderIdsAndPath = listSelectedFolderIDandPath;

                    // The worker and its handlers are created once and reused, so the handlers are
                    // never attached twice.
                    if (m_objExportWorker == null)
                    {
                        m_objExportWorker = new System.ComponentModel.BackgroundWorker();
                        this.m_objExportWorker.DoWork += this.m_objExportWorker_DoWork;
                        this.m_objExportWorker.ProgressChanged += this.m_objExportWorker_ProgressChanged;
                        this.m_objExportWorker.RunWorkerCompleted += this.m_objExportWorker_RunWorkerCompleted;
                        this.m_objExportWorker.WorkerSupportsCancellation = true;
                    }

                    m_objExportProgress = new ExportProgressView();
                    m_objExportProgress.eExportStopBtnClicked += new ExportProgressView.ExportStopBtnClicked(m_objExportProgress_eExportStopBtnClicked);
                    m_objExportProgress.DestPathVal = pDestPath;
                    // The worker starts only when it is idle and has no cancel pending; otherwise
                    // the progress dialog is not shown and nothing is exported.
                    if (!(m_objExportWorker.IsBusy || m_objExportWorker.CancellationPending))
                    {
                        m_objExportWorker.RunWorkerAsync(objExportParam);
                    // ShowDialog blocks the UI until the progress form closes, which happens when
                    // the worker completes, the user stops the export, or the drive-space prompt
                    // is declined.
                    m_objExportProgress.ShowDialog();
                    }
                }
            }
            catch (Exception objException)
            {
                LogError(objException);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        //Assuming the thread is stopped.
        public void m_objExportProgress_eExportStopBtnClicked()
        {
            // m_StopClick tells the completed handler to skip closing the dialog and the
            // completion alert, since the user already stopped the export.
            m_StopClick = true;
            if (m_objExportWorker.IsBusy)
            {
                toolStripBtn_Extract.Enabled = false;
                m_objExportWorker.CancelAsync();
            }
            // The presenter is told to stop as well, because Extract runs inside DoWork and has to
            // see its own stop flag.
            objFSUICompPresenter.StopExtract();
        }

        #region Exporting files
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void m_objExportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DialogResult objResult = DialogResult.No;

            if (!this.exNavigationBar.SelectedPanel.Name.Equals("exNavigationPanelSearch"))
            {
                toolStripBtn_Extract.Enabled = true;
            }

            // When the user stopped the export, nothing is shown; the flag is reset at the end for
            // the next run.
            if (!this.m_StopClick)
            {
                try
                {
                    m_objExportProgress.Close();

                    if (!this.exNavigationBar.SelectedPanel.Name.Equals("exNavigationPanelSearch"))
                    {
                        toolStripBtn_Extract.Enabled = true;
                    }
                    // An export that threw shows its error in place of the completion alert, so
                    // the destination is not opened.
                    if (null != e.Error)
                    {
                        LogError(e.Error);
                        SysUtil.ShowAlert(Common.AppSettings.Company, Common.AppSettings.Product, e.Error.Message, Choice.OK, IconType.Error);
                    }
                    else if (!this.m_StopClick)
                    {
                        objResult = SysUtil.ShowAlert(Common.AppSettings.Company, Common.AppSettings.Product,
                                  Common.Message.FILESYSTEMUICOMPONENT_EXPORT_COMPLETE,
                                  Choice.OK, IconType.Exclamation);
                    }
                    // The destination folder and the report file are opened only after the user
                    // confirms the completion alert with OK.
                    if (objResult == DialogResult.OK)
                    {
                        System.Diagnostics.ProcessStartInfo startInfo;
                        Process FileViewer;
                        startInfo = new ProcessStartInfo();
                        startInfo.FileName = m_ObjStrDestPath;
                        startInfo.UseShellExecute = true; //For the microsoft patch to make it non dependent on microsft dlls
                        startInfo.Verb = "open";
                        FileViewer = System.Diagnostics.Process.Start(startInfo);
                    }
                    // The export's failure report, written in the destination folder, is opened
                    // only if the file exists.
                    string strFilePath = m_ObjStrDestPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar + "FailureReport.csv";
                    if (File.Exists(strFilePath))
                    {
                        if (objResult == DialogResult.OK)
                        {
                            System.Diagnostics.ProcessStartInfo startInfoReport;
                            Process FileViewer;
                            startInfoReport = new ProcessStartInfo();
                            startInfoReport.FileName = strFilePath;
                            startInfoReport.UseShellExecute = true; //For the microsoft patch to make it non dependent on microsft dlls
                            startInfoReport.Verb = "open";
                            FileViewer = System.Diagnostics.Process.Start(startInfoReport);
                        }
                    }
                }
                catch (Exception Ex)
                {
                    Common.LogFile.Error(Ex.StackTrace);
                    Common.LogFile.Error(Ex.Message);
                }
            }//stopclick
            m_StopClick = false;
        }

        /// <summary>
        /// Describes the changes in progerss
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void m_objExportWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }
        #endregion

        #region Extraction Methods

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void m_objExportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The destination is recorded in m_ObjStrDestPath here, on the worker thread, so that
            // the completed handler can open it.
            if (!m_objExportWorker.CancellationPending)
            {
                Common.ExportParams objExportParam = (Common.ExportParams)e.Argument;
                // The presenter's stop flag is reset before each run; otherwise a stop from an
                // earlier export would end this one at once.
                objFSUICompPresenter.m_StopExtract = false;
                m_ObjStrDestPath = objExportParam.strDestPath;
                objFSUICompPresenter.Extract(e);
            }
        }
        #endregion
        #region Disk Free space check after every extraction
        /// <summary>
        /// check for space on the destination path provided
        /// </summary>
        /// <param name="p_strPath">partition</param>
        /// <param name="p_FileSizeOnDisk">Size on disk of the file</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void checkForFreeSpaceOnDrive(string p_strPath, long p_FileSizeOnDisk)
        {
            bool blLowOnSpace = false;
            try
            {
                // The loop repeats while blLowOnSpace is true, so the alert keeps coming back until the
                // drive has enough room or the user answers No; if the drive already has room, the
                // body runs once and returns without an alert.
                do
                {
                    DriveInfo drive = new DriveInfo(p_strPath);
                    // The export waits until free space exceeds the file's size on disk plus
                    // 31457280 bytes (30 MiB); a 100 MiB file therefore needs at least 130 MiB
                    // free before the loop lets the export go on.
                    if (drive.TotalFreeSpace < (p_FileSizeOnDisk + 31457280))
                    {
                        blLowOnSpace = true;
                        if (DialogResult.No == SysUtil.ShowAlert(Common.AppSettings.Company, Common.AppSettings.Product, "Please free up drive space and click YES to continue or NO to cancel export process.",
                                                               Choice.YESNO, IconType.Exclamation))
                        {

                            //stop the extraction
                            m_objExportProgress_eExportStopBtnClicked();
                            // Closing the progress view ends its ShowDialog; it is not disposed
                            // inside its own modal loop, which would keep that loop from returning.
                            m_objExportProgress.Close();
                            toolStripBtn_Extract.Enabled = true;
                            // Choosing No stops the extraction, closes the progress dialog and
                            // clears blLowOnSpace, so the loop ends after this pass.
                            p_strPath = "";

                            //close the progress bar
                            blLowOnSpace = false;
                        }
                        else
                        {
                            // After the user clicks Yes the drive is read again; only a free-space
                            // total strictly greater than the required amount clears blLowOnSpace,
                            // otherwise the alert is shown again.
                            DriveInfo newDrive = new DriveInfo(p_strPath);
                            if (newDrive.TotalFreeSpace > (p_FileSizeOnDisk + 31457280))
                            {
                                blLowOnSpace = false;

                            }
                        }
                    }
                } while (blLowOnSpace);
            }
            catch (Exception)
            {
                //Suppressed
            }
        }
        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Extracts File from a non RAW partition so we get only the selected files
        /// </summary>
        /// <param name="p_objFileIdLst"></param>
        internal void ExtractFiles(ArrayList p_objFileIdLst)
        {
            try
            {

                if (m_objExportWorker != null && m_objExportWorker.IsBusy)
                {
                    SysUtil.ShowAlert(Common.AppSettings.Company, Common.AppSettings.Product, "Wait for previous operation to cancel",
                                        Choice.OK, IconType.Exclamation);
                    return;
                }
                string pDestPath = string.Empty;

                m_StopClick = false;
                if (Common.IsDemoVersion)
                {

                    SysUtil.ShowAlert(Common.AppSettings.Company, Common.AppSettings.Product,
                                  objFSUICompPresenter.GetResourceName("FILESYSTEMUICOMPONENT_PURCHASE_PRO_VERSION"),
                                  Common.MessageBoxLinkText,
                                  Settings.GetSettingValue("BuyWebsite"),
                                  Choice.OK, IconType.Exclamation);

                    return;
                }

                FolderBrowserDialog dlgSelectDest = new FolderBrowserDialog();
                dlgSelectDest.Description = objFSUICompPresenter.GetResourceName("SELECT_FOLDER_DESC");
                dlgSelectDest.RootFolder = Environment.SpecialFolder.Desktop;

                if (DialogResult.Cancel != dlgSelectDest.ShowDialog())
                {
                    pDestPath = (dlgSelectDest.SelectedPath);

                    pDestPath = dlgSelectDest.SelectedPath;

                    try
                    {
                        // Check write permissions.
                        // Create a temp file.
                        using (File.Create(pDestPath + "\\Sys01.tmp"))
                        {
                        }
                        // Delete the same temp file.
                        File.Delete(pDestPath + "\\Sys01.tmp");
                    }
                    catch (Exception exception)
                    {
                        /**
                         * If the exceptions message is "access denied" start functioning, right now it is just a check
                         * */
                        if (exception.Message.Contains("Access to the path"))
                        {
                            SysUtil.ShowAlert(Common.AppSettings.Product, "Permission Denied. Please ensure that you have access permissions to the destination path.", Choice.OK, IconType.Information);
                            return;
                        }
                        Common.LogFile.Error(exception);
                    }

                    Common.ExportParams objExportParam = new Common.ExportParams();
                    objExportParam.strDestPath = pDestPath;
                    objExportParam.arrListFileIds = p_objFileIdLst;
                    // A null folder list means all nodes in the partition are taken into account;
                    // only the file IDs narrow the selection.
                    objExportParam.arrListFoldrIds = null; //All Nodes in the partition are take into consideration

                    if (m_objExportWorker == null)
                    {
                        m_objExportWorker = new System.ComponentModel.BackgroundWorker();
                        this.m_objExportWorker.DoWork += this.m_objExportWorker_DoWork;
                        this.m_objExportWorker.ProgressChanged += this.m_objExportWorker_ProgressChanged;
                        this.m_objExportWorker.RunWorkerCompleted += this.m_objExportWorker_RunWorkerCompleted;
                        this.m_objExportWorker.WorkerSupportsCancellation = true;
                    }

                    m_objExportProgress = new ExportProgressView();
                    m_objExportProgress.eExportStopBtnClicked += new ExportProgressView.ExportStopBtnClicked(m_objExportProgress_eExportStopBtnClicked);
                    m_objExportProgress.DestPathVal = pDestPath;

                    // Unlike the button handler, this path does not check CancellationPending
                    // before it starts the worker.
                    m_objExportWorker.RunWorkerAsync(objExportParam);

                    m_objExportProgress.ShowDialog(this);
                }
            }
            catch (Exception objException)
            {
                LogError(objException);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Extracts file  from a RAW partition based on the tree it is selected from. Since the tree is generated using directory emulation
        /// simply checking the node will not graurantee to get the required file because a node can have multiple file. So also the ID are selected
        /// which match it perfectly.
        /// </summary>

        internal void ExtractFiles(List<KeyValuePair<FileID, string>> p_objFileIdLst)
        {

            try
            {
                if (m_objExportWorker != null && m_objExportWorker.IsBusy)
                {
                    SysUtil.ShowAlert(Common.AppSettings.Company, Common.AppSettings.Product, "Wait for previous operation to cancel",
                                        Choice.OK, IconType.Exclamation);
                    return;
                }

                string pDestPath = string.Empty;

                m_StopClick = false;
                if (Common.IsDemoVersion)
                {

                    SysUtil.ShowAlert(Common.AppSettings.Company, Common.AppSettings.Product,
                                  objFSUICompPresenter.GetResourceName("FILESYSTEMUICOMPONENT_PURCHASE_PRO_VERSION"),
                                  Common.MessageBoxLinkText,
                                  Settings.GetSettingValue("BuyWebsite"),
                                  Choice.OK, IconType.Exclamation);

                    return;
                }

                FolderBrowserDialog dlgSelectDest = new FolderBrowserDialog();
                dlgSelectDest.Description = objFSUICompPresenter.GetResourceName("SELECT_FOLDER_DESC");
                dlgSelectDest.RootFolder = Environment.SpecialFolder.Desktop;

                if (DialogResult.Cancel != dlgSelectDest.ShowDialog())
                {
                    pDestPath = (dlgSelectDest.SelectedPath);

                    pDestPath = (dlgSelectDest.SelectedPath);
                    try
                    {
                        // Check write permissions.
                        // Create a temp file.
                        using (File.Create(pDestPath + "\\Sys01.tmp"))
                        {
                        }
                        // Delete the same temp file.
                        File.Delete(pDestPath + "\\Sys01.tmp");
                    }
                    catch (Exception exception)
                    {
                        /**
                         * If the exceptions message is "access denied" start functioning, right now it is just a check
                         * */
                        if (exception.Message.Contains("Access to the path"))
                        {
                            SysUtil.ShowAlert(Common.AppSettings.Product, "Permission Denied. Please ensure that you have access permissions to the destination path.", Choice.OK, IconType.Information);
                            return;
                        }
                        Common.LogFile.Error(exception);
                    }

                    Common.ExportParams objExportParam = new Common.ExportParams();
                    objExportParam.strDestPath = pDestPath;
                    objExportParam.listFileIdsAndPath = p_objFileIdLst;
                    objExportParam.arrListFoldrIds = null; //All Nodes in the partition are take into consideration

                    if (m_objExportWorker == null)
                    {
                        m_objExportWorker = new System.ComponentModel.BackgroundWorker();
                        this.m_objExportWorker.DoWork += this.m_objExportWorker_DoWork;
                        this.m_objExportWorker.ProgressChanged += this.m_objExportWorker_ProgressChanged;
                        this.m_objExportWorker.RunWorkerCompleted += this.m_objExportWorker_RunWorkerCompleted;
                        this.m_objExportWorker.WorkerSupportsCancellation = true;
                    }

                    m_objExportProgress = new ExportProgressView();
                    m_objExportProgress.eExportStopBtnClicked += new ExportProgressView.ExportStopBtnClicked(m_objExportProgress_eExportStopBtnClicked);

                    m_objExportProgress.DestPathVal = pDestPath;

                    m_objExportWorker.RunWorkerAsync(objExportParam);

                    m_objExportProgress.ShowDialog(this);
                }
            }
            catch (Exception objException)
            {
                LogError(objException);
            }
        }

        /// <summary>
        /// This function is used to handle file exporting in case
        /// of select all files check.
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ChkNavPanelBeforeExtract(ref ArrayList p_arrSelFolderIDs)
        {
            bool bChecked = false;

            // In the search panel the folder list is cleared and set to null, so the export works
            // from the file selection alone.
            if (this.exNavigationBar.SelectedPanel.Name == "exNavigationPanelSearch" &&
                p_arrSelFolderIDs != null)
            {
                p_arrSelFolderIDs.Clear();
                p_arrSelFolderIDs = null;
                bChecked = true;
            }
            return bChecked;
        }
        /// <summary>
        /// This function is used to handle file exporting in case
        /// of only folder checked option.
        /// </summary>
        /// 

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GetSelectedItems(out ArrayList arrSelIds, out ArrayList arrSelFolderIDs)
        {
            arrSelIds = null;
            arrSelFolderIDs = null;

            try
            {
                arrSelIds = null;

                // When the selected node itself is checked, file IDs are skipped and only the
                // folder IDs are collected, so the whole folder is exported.
                if (!isSelectedFolderChecked())
                {
                    arrSelIds = GetSelectedFileIds();
                }

                arrSelFolderIDs = GetSelectedFolderIds();

            }
            catch (Exception objException)
            {
                LogError(objException);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Checks whether the selected folder is checked and then based on that will decide what is to be selected.
        /// This function will get the files if the folder is not selected
        /// </summary>
        /// <param name="listSelectedIDsandPath"></param>
        /// <param name="listSelectedFolderIDandPath"></param>
        private void GetSelectedItems(out List<KeyValuePair<FileID, string>> listSelectedIDsandPath, out List<KeyValuePair<FolderID, string>> listSelectedFolderIDandPath)
        {
            listSelectedIDsandPath = null;
            listSelectedFolderIDandPath = null;

            try
            {
                listSelectedIDsandPath = null;

                // As above: a checked selected node means that only folders are collected and the
                // file list stays null.
                if (!isSelectedFolderChecked())
                {
                    listSelectedIDsandPath = GetSelectedFileIdsAndPath();
                }

                listSelectedFolderIDandPath = GetSelectedFolderIdsAndPath();

            }
            catch (Exception objException)
            {
                LogError(objException);
            }
        }
        /// <summary>
        /// Chekcs whether the items in the in the selected treeview is checked or not
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool isSelectedFolderChecked()
        {
            bool status = false;
            try
            {
                // Only the selected node of the active panel's tree is tested; if no node is
                // selected, the result is false.
                switch (this.exNavigationBar.SelectedPanel.Name)
                {
                    case "exNavigationPanelExplore":
                        if (this.sysTreeViewExplore.SelectedNode != null)
                            status = this.sysTreeViewExplore.SelectedNode.Checked;
                        break;
                    case "exNavigationPanelSearch":
                        if (this.sysTreeViewSearch.SelectedNode != null)
                            status = this.sysTreeViewSearch.SelectedNode.Checked;
                        break;
                }
            }
            catch (Exception objException)
            {
                LogError(objException);
            }

            return status;
        }
        /// <summary>
        /// This function is used to get folder ids of the checked items in
        /// the tree view.
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ArrayList GetSelectedFolderIds()
        {
            ArrayList arrList = null;

            try
            {
                // Folder IDs come from the tree of the active panel; for an unknown panel the
                // result is null.
                switch (this.exNavigationBar.SelectedPanel.Name)
                {
                    case "exNavigationPanelExplore":
                        arrList = m_objHelper.GetSelectedFolderIds(ref sysTreeViewExplore);
                        break;
                    case "exNavigationPanelSearch":
                        arrList = m_objHelper.GetSelectedFolderIds(ref sysTreeViewSearch);
                        break;
                }
            }
            catch (Exception objException)
            {
                LogError(objException);
            }

            return arrList;
        }
    }
}
