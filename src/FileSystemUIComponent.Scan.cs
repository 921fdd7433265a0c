/*
 * Lists partitions, runs normal and formatted scans of a chosen partition, and builds the explore
 * and search tree views from what the scans and file opens report. Partitions are fetched on a
 * background worker while a busy control fills the body panel; the completion handler then puts
 * the partition view back. Picking a partition stops any running scan, resets the UI, and can
 * reuse a stored .sqlite result or delete it. It then starts backgroundWorkerScan, whose
 * completion handler re-enables the commands and refreshes the trees. The shared flags
 * m_FormattedScan, m_ObjScanLoadingMode and m_blIsScanning carry the scan mode between these
 * handlers. The Scan button instead runs the presenter's StartClick on the UI thread, then sorts
 * and collapses the explore tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using SysFramework;
using SysFramework.Tools;

using TORTEZA.FileSystemItems;

namespace TORTEZA.FileSystemUIComponent
{
    public partial class FileSystemUIComponent : Form
    {
        /// <summary>
        /// To handle the complete event of getting all partitions..
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BackGrndWrkrGetAllPartitionCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread once getAllPartitions returns. The busy control comes out
            // before the partition view goes in, so only one fill-docked control sits in the body
            // panel.
            panel_Body.Controls.Remove(f_objPartBusyCntrl);

            m_partView.Dock = DockStyle.Fill;

            panel_Body.Controls.Add(m_partView);

            toolStripBtnForward.Enabled = true;
            sysLabelDeleted.Visible     = false;
            sysPanelBottomPicture.Visible = false;

            // Filling happens after the view is in the panel, from m_ObjPartInfo as
            // getAllPartitions left it on the worker thread.
            m_partView.initialiZePartitions(m_ObjPartInfo);

            toolStrpBtnRefresh.Enabled = true;
        }

        /// <summary>
        /// To undock the current control and to dock the busy indicator control...
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void runBusyControl()
        {
            try
            {
                // A new busy control is made on every call; BackGrndWrkrGetAllPartitionCompleted
                // or backgroundWorkerScan_RunWorkerCompleted removes it again.
                f_objPartBusyCntrl = new PartitionViewBusyControl();

                toolStripBtn_Extract.Visible = false;
                ExtractToolStripMenuItem.Visible = false;
                // The navigation split container leaves the panel so the busy control fills it
                // alone; the scan-start handlers add the container back.
                panel_Body.Controls.Remove(nonFlickerSplitContainer_Navigate);

                f_objPartBusyCntrl.Dock = DockStyle.Fill;
                panel_Body.Controls.Add(f_objPartBusyCntrl);
            }
            catch (Exception objExp)
            {
                LogError(objExp);
            }
        }

        /// <summary>
        /// To run in background to get all partitions.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void getAllPartitions(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread and only stores the result, leaving every control to the
            // completed handler on the UI thread.
            m_ObjPartInfo = objFSUICompPresenter.getPartitions();
        }

        /// <summary>
        /// A scan still running is stopped, and its end waited for, before a new one clears the
        /// trees and sets its flags: CancelAsync alone does not wait.
        /// </summary>
        private void StopRunningScan()
        {
            if (backgroundWorkerScan.IsBusy)
            {
                // Asking the storage reader to stop lets the presenter's scan call in DoWork
                // return, which CancelAsync alone cannot force.
                ViewModelManager.objVMManager.m_objStorageReader.StopScan();
                backgroundWorkerScan.CancelAsync();
                // IsBusy only turns false when the completion callback runs on the UI thread, so
                // the loop must pump messages. backgroundWorkerScan_RunWorkerCompleted therefore
                // runs inside this loop, and the loop has no timeout.
                while (backgroundWorkerScan.IsBusy)
                    Application.DoEvents();
            }
        }

        /// <summary>
        /// To evoke process of fetching Formatted Scan...
        /// </summary>
        /// <param name="p_PartInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_partView_eGetPartitionFormattedScan(PartitionInfo p_PartInfo)
        {
            try
            {
                // This must come first: the old scan's completion handler resets m_FormattedScan
                // and m_ObjScanLoadingMode, and running it later would overwrite the flags set
                // just below.
                StopRunningScan();
                objFSUICompPresenter.objViewModelManager.m_SaveFile = false;
                m_FormattedScan = true;
                m_blStopCurrentProcess = false;
                m_ObjScanLoadingMode = false;

                // The partition view is swapped for the navigation container, and Back is enabled
                // so the user can return to the partition list.
                panel_Body.Controls.Remove(m_partView);
                panel_Body.Controls.Add(nonFlickerSplitContainer_Navigate);

                toolStripBtnBack.Enabled = true;
                toolStripBtnForward.Enabled = false;
                sysPanelBottomPicture.Visible = true;
                sysLabelDeleted.Visible = true;
                sysPanelBottomDeleted.Visible = true;
                m_objExploreUsrCntrl.ClearDataView();

                sysTreeViewSearch.Nodes.Clear();
                sysTreeViewExplore.Nodes.Clear();

                toolStripBtn_Extract.Visible = true;
                ExtractToolStripMenuItem.Visible = true;
                FormBorderStyle = FormBorderStyle.Sizable;
                MaximizeBox = true;
                toolStrpBtnRefresh.Enabled = false;

                DateTime first = DateTime.Now;
                Common.LogFile.Error("**********************************************************************************");
                Common.LogFile.Error("Start Formatted time : " + DateTime.Now.ToString());

                // Set before the worker starts and cleared in
                // backgroundWorkerScan_RunWorkerCompleted whichever branch it takes.
                m_blIsScanning = true;

                sysTreeViewExplore.Enabled = false;
                sysTreeViewSearch.Enabled = false;

                // These commands stay disabled until the scan branch of
                // backgroundWorkerScan_RunWorkerCompleted enables them again.
                toolStripBtn_Open.Enabled = false;
                scanFileToolStripMenuItem.Enabled = false;
                ExtractToolStripMenuItem.Enabled = false;
                toolStripBtn_Extract.Enabled = false;
                ShowTaskLabels();

                exNavigationBar.SelectedPanel = exNavigationPanelExplore;
                exNavigationBar.SelectedPanel.Name = exNavigationPanelExplore.Name;
                // The click handler is called directly so the explore panel's switching logic runs
                // as if the user had clicked it.
                exNavigationBar_Click(this.exNavigationBar, new System.EventArgs());

                sysLabelScanning.Visible = true;
                // Shows zero progress before the worker reports anything.
                sysLabelScanning.Text = "Reading : 0%";
                m_lstOfFolders.Clear();

                m_objExploreUsrCntrl.ClearDataView();
                exNavigationBar.SelectedPanel = exNavigationPanelExplore;
                string strFilePath = "";

                // strFilePath is filled whether or not the file exists, so the manager always
                // receives the database path for this partition and scan type.
                if (checkForAvailableFile(p_PartInfo, ScanType.Formatted, ref strFilePath))
                {
                    DialogResult dlgRs = SysUtil.ShowAlert(Common.AppSettings.Company,
                       Common.AppSettings.Product,
                        "Would you like to Load from previous scan ?", 
                        Choice.YesNo, 
                        IconType.Inform);

                    // No deletes the stored formatted-scan database, so the scan starts fresh. If
                    // the delete throws, the catch logs it and the worker is never started.
                    if (DialogResult.No == dlgRs)
                    {
                        Common.LogFile.Error("Test Alpha");
                        File.Delete(strFilePath);
                        Common.LogFile.Error("Test Beta");
                    }
                    else
                        m_ObjScanLoadingMode = true;
                }

                // An earlier scan was waited for above, so the worker is idle here.
                if (backgroundWorkerScan.IsBusy)
                {                    
                    backgroundWorkerScan.CancelAsync();
                }
                // A relative path keyed by the partition offset; for example, offset 2048 gives
                // Reports\2048_Scan Report_FailedItems.csv under the current directory.
                m_strExportReportPath = "Reports" + "\\" +  p_PartInfo.Offset.ToString() + "_Scan Report_FailedItems.csv";
                m_objHelper.m_ObjManager.m_strDatabasePath = strFilePath;
                // The PartitionInfo becomes e.Argument in backgroundWorkerScan_DoWork.
                backgroundWorkerScan.RunWorkerAsync(p_PartInfo);
            }
            catch (Exception objExp)
            {
                LogError(objExp);
            }            
        }

        /// <summary>
        /// To evoke process of fetching Normal Scan...
        /// </summary>
        /// <param name="p_PartInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_partView_eGetPartitionForScan(PartitionInfo p_PartInfo)
        {
            
            try
            {
                // Stops the previous scan first, as the formatted handler does, so its completion
                // cannot undo the flags set here.
                StopRunningScan();
                objFSUICompPresenter.objViewModelManager.m_SaveFile = false;
                // The only difference from the formatted handler is this flag and ScanType.Normal
                // below, which selects a separate stored database file.
                m_FormattedScan = false;
                m_blStopCurrentProcess = false;
                m_ObjScanLoadingMode = false;

                panel_Body.Controls.Remove(m_partView);
                panel_Body.Controls.Add(nonFlickerSplitContainer_Navigate);

                toolStripBtnBack.Enabled = true;
                toolStripBtnForward.Enabled = false;

                sysPanelBottomPicture.Visible = true;
                sysLabelDeleted.Visible = true;
                sysPanelBottomDeleted.Visible = true;

                m_objExploreUsrCntrl.ClearDataView();
                sysTreeViewSearch.Nodes.Clear();
                sysTreeViewExplore.Nodes.Clear();

                toolStripBtn_Extract.Visible = true;
                ExtractToolStripMenuItem.Visible = true;
                FormBorderStyle = FormBorderStyle.Sizable;
                MaximizeBox = true;
                toolStrpBtnRefresh.Enabled = false;

                DateTime first = DateTime.Now;

                Common.LogFile.Error(" * *********************************************************************************");
                Common.LogFile.Error("Start time : " + DateTime.Now.ToString());

                m_blIsScanning = true;

                sysTreeViewExplore.Enabled = false;
                sysTreeViewSearch.Enabled = false;

                toolStripBtn_Open.Enabled = false;
                scanFileToolStripMenuItem.Enabled = false;
                ExtractToolStripMenuItem.Enabled = false;
                toolStripBtn_Extract.Enabled = false;

                ShowTaskLabels();

                exNavigationBar.SelectedPanel = exNavigationPanelExplore;
                exNavigationBar.SelectedPanel.Name = exNavigationPanelExplore.Name;
                exNavigationBar_Click(exNavigationBar, new System.EventArgs());
                sysLabelScanning.Visible = true;

                sysLabelScanning.Text = "Reading : 0%";
                m_lstOfFolders.Clear();
                m_objExploreUsrCntrl.ClearDataView();
                string strFilePath = "";

                // A stored normal-scan database for this partition is offered for reuse; answering
                // No deletes it.
                if (checkForAvailableFile(p_PartInfo, ScanType.Normal, ref strFilePath))
                {
                    DialogResult dlgRs = SysUtil.ShowAlert(Common.AppSettings.Company, Common.AppSettings.Product, "Would you like to Load from previous scan ?", Choice.YesNo, IconType.Inform);
                    if (DialogResult.No == dlgRs)
                        File.Delete(strFilePath);
                    else
                        m_ObjScanLoadingMode = true;
                }

                // An earlier scan was waited for above, so the worker is idle here.
                if (backgroundWorkerScan.IsBusy)
                {
                    backgroundWorkerScan.CancelAsync();
                }
                m_strExportReportPath = "Reports" + "\\" + p_PartInfo.Offset.ToString() + "_Scan Report_FailedItems.csv";
                m_objHelper.m_ObjManager.m_strDatabasePath = strFilePath;
                // Starts the normal scan; DoWork copies m_FormattedScan as false.
                backgroundWorkerScan.RunWorkerAsync(p_PartInfo);
            }
            catch (Exception objExp)
            {
                LogError(objExp);
            }
        }        

        /// <summary>
        /// To check for availability of previous scan...
        /// </summary>
        /// <param name="p_PartInfo"></param>
        /// <param name="p_strFilePath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool checkForAvailableFile(PartitionInfo p_PartInfo, ScanType scanType, ref string p_strFilePath)
        {
            bool blIsFileAvailable = false;

            try
            { 
                // Built from the process's current directory, not the executable's folder. For
                // example, PartitionIdOrOffset 3 and ScanType.Formatted give <current
                // dir>\Storage\3_Formatted.sqlite.
                p_strFilePath = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar + "Storage" + Path.DirectorySeparatorChar + p_PartInfo.PartitionID.PartitionIdOrOffset +"_" + scanType +  ".sqlite";
                // Any exception is swallowed and reported as no file. p_strFilePath keeps whatever
                // was assigned before the throw.
                if (File.Exists(p_strFilePath))
                    blIsFileAvailable = true; 
            }
            catch(Exception)
            {
            }
            return blIsFileAvailable;
        }

        /// <summary>
        /// To run in background to start scanning...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void backgroundWorkerScan_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                DataTable dt_FolderContents = null;
                // The flag is copied once at the start so the whole scan runs in one mode even if
                // the UI changes m_FormattedScan meanwhile; each scan's start sets it.
                bool blIsFormattedScan = m_FormattedScan;
                var objpartinfo = (PartitionInfo)e.Argument;
                // In loading mode, the folder ids of the stored scan are read from the database
                // for the same scan type before the presenter scan runs.
                if (m_ObjScanLoadingMode)
                {
                    if (blIsFormattedScan)
                        dt_FolderContents = m_objHelper.m_ObjManager.getAllFolderItemContent(objpartinfo.PartitionID, ScanType.Formatted);
                    else
                        dt_FolderContents = m_objHelper.m_ObjManager.getAllFolderItemContent(objpartinfo.PartitionID, ScanType.Normal);

                    // This list is written on the worker thread; nothing here reads it.
                    m_lstToMakeFolderBold = getAllValueinList(dt_FolderContents);
                }

                // Runs until the scan finishes or StopRunningScan's StopScan ends it. It works
                // with the same PartitionInfo and mode for its whole run.
                objFSUICompPresenter.ScanPartitionOnDemand(objpartinfo, blIsFormattedScan);
            }
            catch (Exception objExp)
            {
                // Exceptions are logged here, so the completion handler receives no error and
                // takes its normal path.
                LogError(objExp);
            }  
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<long> getAllValueinList(DataTable dt_Table)
        {
            // Collects the first column of every row as a long.
            List<long> lst_Scanned = new List<long>();
            try
            { 
                // A null table or a cell that is not a boxed long (DBNull, an int) throws; the
                // catch then returns only the values gathered before it.
                foreach (DataRow dr in dt_Table.Rows)
                {
                    lst_Scanned.Add((long)dr[0]);
                }
            }
            catch (Exception)
            { 
            }
            return lst_Scanned;
        }

        /// <summary>
        /// To identify the background work progress...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void backgroundWorkerScan_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// To identify the background work completed...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void backgroundWorkerScan_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The busy control is still in the panel only while partitions are being listed.
                // In that case the partition view is restored, and Back is disabled because the
                // list is the first page.
                if (panel_Body.Contains(f_objPartBusyCntrl))
                {
                    panel_Body.Controls.Remove(f_objPartBusyCntrl);

                    m_partView.Dock = DockStyle.Fill;

                    toolStripBtnBack.Enabled = false;
                    toolStripBtnForward.Enabled = true;
                    sysLabelDeleted.Visible = false;
                    sysPanelBottomPicture.Visible = false;
                    toolStrpBtnRefresh.Enabled = true;

                    panel_Body.Controls.Add(m_partView);
                }
                else
                {
                    // Scan branch: the Open, Scan File and Extract commands come back, and the
                    // mode flag returns to normal for the next start.
                    toolStripBtn_Open.Enabled = true;
                    m_FormattedScan = false;

                    scanFileToolStripMenuItem.Enabled = true;
                    ExtractToolStripMenuItem.Enabled = true;
                    toolStripBtn_Extract.Enabled = true;
                    // The tree nodes and folder ids are refreshed once the worker has stopped
                    // adding folders.
                    UpdateTreeNodes(); 
                    UpdateDatabaseForFolderID();
                }
                // These reset in both branches, so a new scan always starts from loading mode off.
                m_blIsScanning = false;
                m_ObjScanLoadingMode = false;
                Common.LogFile.Error("End time : " + DateTime.Now.ToString());
                Common.LogFile.Error("**********************************************************************************");
            }
            catch (Exception objExp)
            {
                LogError(objExp);
            }  
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ValidateLabelScanningText()
        {
            // Clears the scanning label when the explore tree is missing or has no nodes;
            // otherwise the text is left alone.
            if (null == sysTreeViewExplore ||
                null == sysTreeViewExplore.Nodes ||
                sysTreeViewExplore.Nodes.Count <= 0)
            {
                LabelScanning = string.Empty;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetFormBounds()
        {
            // Restores a maximized window first so the size and position set below take effect.
            WindowState = FormWindowState.Normal;
            // VirtualScreen spans every monitor, so two 1920-wide screens count as 3840 wide.
            if (SystemInformation.VirtualScreen.Width >= 1280)
            {
                // Integer halvings give about 13/16 of the screen width. For 1920: 960 + 240 + 120
                // = 1320.
                Width = SystemInformation.VirtualScreen.Width / 2 + SystemInformation.VirtualScreen.Width / 2 / 2 / 2 + SystemInformation.VirtualScreen.Width / 2 / 2 / 2 / 2;
                // About 5/8 of the width; for 1320: 660 + 165 = 825.
                Height = Width / 2 + Width / 2 / 2 / 2;
                // Offsets the window by an eighth of the screen; for 1920 by 1080 this gives Left
                // 240 and Top 135.
                Left = SystemInformation.VirtualScreen.Width / 2 / 2 / 2;
                Top = SystemInformation.VirtualScreen.Height / 2 / 2 / 2;
            }
            else
            {
                Width = SystemInformation.VirtualScreen.Width / 2 + SystemInformation.VirtualScreen.Width / 2 / 2 / 2 + SystemInformation.VirtualScreen.Width / 2 / 2 / 2 / 2;
                // The height is about 7/8 of the width on narrower screens. For 1024: Width = 512
                // + 128 + 64 = 704, Height = 352 + 176 + 88 = 616.
                Height = Width / 2 + Width / 2 / 2 + Width / 2 / 2 / 2;
                // For 1024 by 768: Left = 64 + 32 = 96, Top = 768 / 16 = 48.
                Left = SystemInformation.VirtualScreen.Width / 2 / 2 / 2 / 2 + SystemInformation.VirtualScreen.Width / 2 / 2 / 2 / 2 / 2;
                Top = SystemInformation.VirtualScreen.Height / 2 / 2 / 2 / 2;
            }

            // Fixes the border; the scan-start handlers switch it back to Sizable.
            FormBorderStyle = FormBorderStyle.FixedSingle;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FileSystemUIComponent_Move(object sender, EventArgs e)
        {
            try
            {
                if (null != objPromotingView)
                {
                    // Keeps the promoting view against the form's right edge. For example, Left
                    // 240 and Width 1320 put it at 1560, top-aligned.
                    objPromotingView.Left = Left + Width;
                    objPromotingView.Top = Top;
                }
            }
            catch (Exception objExp)
            {
                LogError(objExp);
            } 
        }

        /// <summary>
        /// To Inialize the Tree view control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeTreeView()
        {
            ImageList imgLstNodes = null;
            try
            {
                // A staging list keyed by icon key; each image is redrawn onto a wider bitmap for
                // both trees.
                imgLstNodes = new ImageList();
                imgLstNodes.Images.Add(Common.IconKeys.FolderIcon, Properties.Resources.folder16);
                imgLstNodes.Images.Add(Common.IconKeys.PartitionIcon, Properties.Resources.Drive);

                // Drawing at x = 6 leaves a six-pixel left margin inside each 22x16 cell.
                Point pntlocation = new Point(6, 0);

                Size sizeImageListImage = new Size(22, 16);

                sysTreeViewExplore.ImageList = new ImageList();
                sysTreeViewExplore.ImageList.ImageSize = sizeImageListImage;

                sysTreeViewSearch.ImageList = new ImageList();
                sysTreeViewSearch.ImageList.ImageSize = sizeImageListImage;

                foreach (String strItemKey in imgLstNodes.Images.Keys)
                {
                    Bitmap bmp = new Bitmap(sizeImageListImage.Width, sizeImageListImage.Height);
                    Graphics g = Graphics.FromImage(bmp);
                    g.DrawImage(imgLstNodes.Images[strItemKey], pntlocation);
                    g.Dispose();

                    // The same bitmap is shared by both trees under the same key, so nodes can
                    // pick icons by ImageKey, as AddFolderToTreeView does with FolderIcon.
                    sysTreeViewExplore.ImageList.Images.Add(strItemKey, bmp);
                    sysTreeViewSearch.ImageList.Images.Add(strItemKey, bmp);
                }
            }
            catch (Exception objExp)
            {
                LogError(objExp);
            } 
        }

        /// <summary>
        /// To build the Tree view tags...  
        /// </summary>
        /// <param name="p_ReaderId"></param>
        /// <param name="p_VMFolderPath"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddMachineNodes(string p_ReaderId, string p_VMFolderPath)
        {
            try
            {  
                // The machine node is added to both trees; addNodeToTreeView keeps out any
                // duplicate reader id in each tree.
                string[] arrPathParts = p_VMFolderPath.Split("\\".ToCharArray());

                string strFolderName = arrPathParts[arrPathParts.Length - 1];

                addNodeToTreeView(p_ReaderId, p_VMFolderPath, strFolderName, sysTreeViewExplore);
                addNodeToTreeView(p_ReaderId, p_VMFolderPath, strFolderName, sysTreeViewSearch);
            }
            catch (Exception objExp)
            {
                LogError(objExp);
            } 
        }

        /// <summary>
        /// To hide unncecessary labels...
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void hideControls()
        {
            sysLabelScanning.Visible = false;
        }

        /// <summary>
        /// Adds the given root node to the provide tree view control... 
        /// </summary>
        /// <param name="p_ReaderId"></param>
        /// <param name="p_VMFolderPath"></param>
        /// <param name="FolderName"></param>
        /// <param name="p_treeView"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void addNodeToTreeView(string p_ReaderId, string p_VMFolderPath, string FolderName, TreeView p_treeView)
        {
            try
            {
                string strNewFolderName = "";

                if (string.IsNullOrEmpty(strNewFolderName))
                {
                    // The display text is the last non-empty segment of p_VMFolderPath; for
                    // example, D:\VMs\Guest\ gives Guest.
                    string[] arrPathParts = p_VMFolderPath.Split("\\".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    strNewFolderName = arrPathParts[arrPathParts.Length - 1].Replace("\\", "");
                }

                // The node's tag is the reader id. A null id leaves the tag null, so the node is
                // not added.
                TreeNode objNodeMachine = setMachineNodeProps(p_ReaderId, p_VMFolderPath, strNewFolderName);

                if (null != objNodeMachine.Tag)
                {
                    // Duplicates are found by tag among root nodes only.
                    if (!NodeExists((string)objNodeMachine.Tag, p_treeView))
                    {
                        // Before adding, the tree's image list is switched to m_imgList, in place
                        // of the one InitializeTreeView built.
                        p_treeView.ImageList = m_imgList;
                        p_treeView.Nodes.Add(objNodeMachine);
                    }
                }
            }
            catch (Exception objExp)
            {
                LogError(objExp);
            } 
        }  
      
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogError(Exception p_objExc)
        {
            // Null is ignored; otherwise the message and the stack trace go to the log as two
            // entries.
            if (null != p_objExc)
            {
                Common.LogFile.Error(p_objExc.Message);
                Common.LogFile.Error(p_objExc.StackTrace);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool NodeExists(string tagValue, TreeView p_TreeView)
        {
            bool blRetValue = false;
            try
            {
                for (int iLoop = 0; iLoop < p_TreeView.Nodes.Count; iLoop++)
                {
                    TreeNode objItem = p_TreeView.Nodes[iLoop];

                    // A culture-sensitive string compare of root tags only. A non-string tag
                    // throws, the catch logs it, and false is returned.
                    if (null != objItem.Tag && ((string)objItem.Tag).CompareTo(tagValue) == 0)
                    {
                        blRetValue = true;
                        break;
                    }
                }
            }
            catch (Exception objExp)
            {
                LogError(objExp);
            } 
            return blRetValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private TreeNode setMachineNodeProps(string p_ReaderId, string p_VMFolderPath, string FolderName)
        {
            TreeNode tn = null;
            try
            {
                tn = new TreeNode();

                // The tag carries the reader id that NodeExists compares against.
                tn.Tag = p_ReaderId;
                tn.Text = FolderName;
                tn.Checked = DEFAULT_NODE_STATE;

                //ToolTip text
                tn.ToolTipText = p_VMFolderPath;
            }
            catch (Exception objExp)
            {
                LogError(objExp);
            }
            return tn;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private TreeNode AddPathComponents(string[] PathComponents, TreeView p_TreeView, 
                                                int p_iRootNodeIndex, string p_NodeTag)
        {
            TreeNode tn = null;
            try
            {
                // In a non-empty tree the walk starts at the given root index. An index of -1 from
                // getRootNodeIndex throws, which is logged, and null is returned.
                if (null != p_TreeView.Nodes && p_TreeView.Nodes.Count > 0)
                {
                    tn = p_TreeView.Nodes[p_iRootNodeIndex];
                }
                else
                {
                    // In an empty tree a root is made from the first component. The loop below
                    // also adds that component again as its child: ["C:", "a"] gives C: > C: > a.
                    tn = new TreeNode(PathComponents[0]);
                    tn.Checked = DEFAULT_NODE_STATE;
                    tn.ImageIndex = 0;
                    if (!p_TreeView.Nodes.Contains(tn))
                        p_TreeView.Nodes.Add(tn);
                }

                TreeNode tnNewNode = null;

                for (int i = 0; i <= PathComponents.Length - 1; i++)
                {
                    string CurNodeText = PathComponents[i];
                    // Empty components, as from a doubled separator, are skipped without moving
                    // down a level.
                    if (CurNodeText != string.Empty)
                    {
                        // Children are looked up by Name, which new nodes set to their text, so an
                        // existing branch is reused instead of duplicated.
                        if (!tn.Nodes.ContainsKey(CurNodeText))
                        {
                            tnNewNode = new TreeNode(CurNodeText);
                            tnNewNode.ImageIndex = 0;
                            tnNewNode.Name = CurNodeText;
                            tnNewNode.Checked = DEFAULT_NODE_STATE;
                            tn.Nodes.Add(tnNewNode);
                            tn = tnNewNode;
                        }
                        else
                            tn = tn.Nodes[CurNodeText];

                        // Only the node for the last component gets the tag. If that component is
                        // empty, no node is tagged.
                        if (i + 1 == PathComponents.Length)
                        {
                            tn.Tag = p_NodeTag;
                        }
                    }
                } 
            }
            catch (Exception objExp)
            {
                LogError(objExp);
            } 
            // Returns the deepest node reached, or null if an exception came before any node was
            // chosen.
            return tn;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int getRootNodeIndex(FolderID p_folderID, TreeView p_TreeView)
        {
            int iRootNodeIndex = -1;

            try
            {
                int loopIndex = 0;
                foreach (TreeNode objNode in p_TreeView.Nodes)
                {
                    // Root tags are compared as strings against the folder node number's text. -1
                    // means no match, or a non-string tag that threw.
                    if (null != objNode.Tag && ((string)objNode.Tag).CompareTo(p_folderID.FolderNodeNumber.ToString()) == 0)
                    {
                        iRootNodeIndex = loopIndex; break;
                    }
                    loopIndex++;
                }
            }
            catch (Exception objExp)
            {
                LogError(objExp);
            } 
            return iRootNodeIndex;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void toolStripBtn_Scan_Click(object sender, EventArgs e)
        {
            // While the explore tree has nodes, the close alert is shown and nothing is scanned.
            if (null != sysTreeViewExplore && null != sysTreeViewExplore.Nodes &&
                sysTreeViewExplore.Nodes.Count > 0)
            {
                SysUtil.ShowAlert(Common.AppSettings.Company, Common.AppSettings.Product,
                    Common.Message.FILESYSTEMUICOMPONENT_CLOSE_ALERT, Choice.Ok, IconType.Warning);
                return;
            }

            try
            {
                DateTime first = DateTime.Now;
                Common.LogFile.Error("**********************************************************************************");
                Common.LogFile.Error("Start time : " + DateTime.Now.ToString());

                m_blIsScanning = true;

                toolStripBtn_Open.Enabled = false;
                scanFileToolStripMenuItem.Enabled = false;
                ExtractToolStripMenuItem.Enabled = false;
                toolStripBtn_Extract.Enabled = false;
                ShowTaskLabels();

                // The label text comes from the presenter's resources, not from a literal.
                LabelScanning = objFSUICompPresenter.GetResourceName("FILESYSTEMUICOMPONENT_LABEL_SCANNING");

                // Cleared before StartClick, so a non-null root afterwards was built during this
                // run through AddFolderToTreeView.
                m_objRootNodeExplorer = null;
                objFSUICompPresenter.StartClick();
                // The opened file's root is shown, in the explore view, once its partitions have
                // been found under it.
                if (m_objRootNodeExplorer != null && m_objRootNodeExplorer.Nodes.Count > 0)
                {
                    UpdateTreeNodes();
                    // If the partition list is still showing, the forward handler moves on to the
                    // explore view.
                    if (panel_Body.Contains(m_partView))
                        toolStripBtnForward_Click(sender, e);
                }

                if (null != m_objSrchUsrCntrl)
                    m_objSrchUsrCntrl.BindSearchTreeView(sysTreeViewSearch);

                if (null != sysTreeViewExplore && null != sysTreeViewExplore.Nodes &&
                        sysTreeViewExplore.Nodes.Count > 0)
                {
                    // Sorted before collapsing, so only the second level closes while the roots
                    // keep their expanded state.
                    sysTreeViewExplore.Sort();

                    TreeNodeCollection rootNodes = sysTreeViewExplore.Nodes;

                    if (null != rootNodes && rootNodes.Count > 0)
                    {
                        foreach (TreeNode objRootNode in rootNodes)
                        {
                            TreeNodeCollection childNodes = objRootNode.Nodes;

                            if (null != childNodes && childNodes.Count > 0)
                            {
                                foreach (TreeNode objChildNode in childNodes)
                                {
                                    objChildNode.Collapse();
                                }
                            }
                        }
                    }

                    // The close commands are enabled only when the scan left nodes in the explore
                    // tree.
                    closeAltCToolStripMenuItem.Enabled = true;
                    toolStripBtn_Close.Enabled = true;
                }

                DateTime end = DateTime.Now;
                // Elapsed wall-clock time of the whole synchronous StartClick run, written to the
                // log below.
                TimeSpan ts = end - first;

                Common.LogFile.Error("End time : " + DateTime.Now.ToString());
                Common.LogFile.Error("Total time for scanning : " + ts.ToString());
                Common.LogFile.Error("**********************************************************************************");
            }
            catch (Exception objExp)
            {
                LogError(objExp);
            }
            finally
            {
                // The commands come back and the scan ends even when opening the file threw.
                toolStripBtn_Open.Enabled = true;
                scanFileToolStripMenuItem.Enabled = true;
                ExtractToolStripMenuItem.Enabled = true;
                toolStripBtn_Extract.Enabled = true;
                m_blIsScanning = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AfterScanProcessing()
        {
            // Enables the same close commands that toolStripBtn_Scan_Click enables after a scan
            // that produced nodes.
            closeAltCToolStripMenuItem.Enabled = true;
            toolStripBtn_Close.Enabled = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddFolderToTreeView(SysFolder p_objFolder)
        {
            TreeNode[] arrParentNodes = null;
            TreeNode objParentNode = null;
            TreeNode objFolderNode = null;
            TagProperies tagInfo = null;
            TreeNode treenodeclone = null;

            try
            { 
                if(null != p_objFolder)
                { 
                    // Folders named "." are skipped so the self-entry does not become a child
                    // node.
                    if(!string.IsNullOrEmpty(p_objFolder.Name) && p_objFolder.Name.Equals("."))
                    {
                        return;
                    }

                    objFolderNode = new TreeNode(p_objFolder.Name);
                    // The node's Name is the folder node number, so it can be found by key with
                    // Nodes.ContainsKey or Nodes[key].
                    objFolderNode.Name = p_objFolder.FolderID.FolderNodeNumber.ToString();

                    tagInfo = new TagProperies();

                    // The SysFolder is wrapped in a TagProperies object rather than stored
                    // directly as the tag.
                    tagInfo.objTag = p_objFolder;
                    objFolderNode.Tag = tagInfo;

                    objFolderNode.ImageKey = Common.IconKeys.FolderIcon;

                    // A TreeNode can belong to only one tree, so the search tree gets a clone of
                    // the explore node.
                    treenodeclone = (TreeNode)objFolderNode.Clone();

                    // Both calls share arrParentNodes and objParentNode by reference, so the second
                    // call starts with whatever values the first one left in them.
                    AddNode(p_objFolder, ref arrParentNodes, ref objParentNode, objFolderNode, ref m_objRootNodeExplorer, ref sysTreeViewExplore);
                    AddNode(p_objFolder, ref arrParentNodes, ref objParentNode, treenodeclone, ref m_objRootNodesearch, ref sysTreeViewSearch);
                }
            }
            catch (Exception objExp)
            {
                LogError(objExp);
            } 
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadPath(SysFolder currentSysFolder, SysFramework.Tools.SysTreeView.SysTreeView currentTreeView)
        {
            // tc is the level being walked; it moves down one level each time a node is found or
            // an intermediate node is created.
            TreeNodeCollection tc = currentTreeView.Nodes;

            while (currentSysFolder.PathSequence.Count > 0)
            {
                // Takes the last entry of PathSequence, by position, as the next level, so entries
                // are used from last to first.
                long nodeStringKey = currentSysFolder.PathSequence.Keys.ElementAt(currentSysFolder.PathSequence.Count - 1);
                string nodeStringValue = currentSysFolder.PathSequence.Values.ElementAt(currentSysFolder.PathSequence.Count - 1);

                // An existing node matches only on case-insensitive text together with the same
                // FolderID node number.
                TreeNode tnc = GetNode(tc, nodeStringValue, nodeStringKey);
                if (tnc == null)
                {
                    // The final entry gets the folder's own FolderID as its tag. tc is not
                    // advanced, since nothing goes below it.
                    if (currentSysFolder.PathSequence.Count == 1)
                    {
                        tnc = new TreeNode();
                        tnc.Text = nodeStringValue;
                        tnc.Tag = currentSysFolder.FolderID;

                        if (currentSysFolder.Deleted)
                        {
                            tnc.ForeColor = Color.Red;
                        }
                        tc.Add(tnc);
                    }
                    else
                    {
                        tnc = new TreeNode();
                        tnc.Text = nodeStringValue;

                        // Intermediate nodes get a fresh FolderID built from the entry's key and
                        // the folder's partition.
                        FolderID objFolderID = new FolderID();
                        objFolderID.FolderNodeNumber = nodeStringKey;
                        objFolderID.PartitionID = currentSysFolder.FolderID.PartitionID;
                        tnc.Tag = objFolderID;

                        // Deleted folders colour every node this call creates red, the
                        // intermediate ones too, but not nodes that already existed.
                        if (currentSysFolder.Deleted)
                        {
                            tnc.ForeColor = Color.Red;
                        }
                        tc.Add(tnc);
                        tc = tnc.Nodes;
                    }
                }
                else
                {
                    tc = tnc.Nodes;
                }
                // Each key is removed once it is used, so the loop ends and the folder's
                // PathSequence is left empty.
                currentSysFolder.PathSequence.Remove(nodeStringKey);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private TreeNode GetNode(TreeNodeCollection collection, string directoryName, long folderNodeNumber)
        {
            TreeNode treeNodeReturnValue = null;
            // Only the direct children of the given collection are searched; the first match wins.
            foreach (TreeNode node in collection)
            {
                if ((string.Compare(node.Text, directoryName, true) == 0) &&
                     (null != node.Tag && node.Tag is FolderID && (node.Tag as FolderID).FolderNodeNumber == folderNodeNumber))
                {
                    treeNodeReturnValue = node;
                    break;
                }
            }
            // Returns null when no child matches, which tells LoadPath to create the node.
            return treeNodeReturnValue;
        }        

    }
}
