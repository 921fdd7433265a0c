/*
 * Handles the commands of the main window: toolbar and menu clicks, switching between the Explore
 * and Search panels, tree check-box propagation, owner-drawn tree nodes, extraction of files for
 * preview, and cleanup on close. The name of the navigation bar's selected panel decides which
 * user control (explore or search) receives selection queries, grid refreshes and checked-state
 * updates, so most methods switch on that name. Extraction requests raised by either user control
 * go through the event handlers into one of two SaveFileForPreview overloads, which prepare a
 * folder beside the assembly and pass the work to the presenter along with the shared ReaderID.
 * Scan callbacks update tree fonts, counters, grids and button states. Most methods catch their
 * own exceptions and pass them to LogError, so a failure shows up as a null, empty or unchanged
 * result rather than as a thrown error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using TORTEZA.FileSystemItems;
using DevComponents.DotNetBar;
using SysFramework.Tools;
using TORTEZA.FileSystemUIComponent.Classes;
using TORTEZA.FileSystemUIComponent.Classes.NodeContent;
using System.Linq;
using System.Diagnostics;
using PrinoVex;

namespace TORTEZA.FileSystemUIComponent
{
    /// <summary>
    /// File System UI Component - Main Window
    /// Holds the Navigation Bar(explore/search) and Folder Browser
    /// </summary>
    public partial class FileSystemUIComponent : Form
    {

        #region Functions
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<KeyValuePair<FolderID, string>> GetSelectedFolderIdsAndPath()
        {
            List<KeyValuePair<FolderID, string>> selectedfolderidswithpath = null;

            try
            {
                // The panel name is matched as a literal string, so renaming a panel in the
                // designer silently sends every call to the no-match path.
                switch (exNavigationBar.SelectedPanel.Name)
                {
                    case "exNavigationPanelExplore":
                        // get the list of folders selected.
                        selectedfolderidswithpath = m_objHelper.GetSelectedFolderIdsAndPath(ref sysTreeViewExplore);
                        break;
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }

            return selectedfolderidswithpath;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ArrayList GetSelectedFileIds()
        {
            ArrayList selectedItems = null;
            try
            {
                switch (exNavigationBar.SelectedPanel.Name)
                {
                    case "exNavigationPanelExplore":
                        // get the list of items selected.
                        selectedItems = m_objExploreUsrCntrl.getSelectedIds();                        
                        break;
                    case "exNavigationPanelSearch":
                        // get the list of items selected.
                        selectedItems = m_objSrchUsrCntrl.getSelectedIds();
                        break;
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }

            return selectedItems;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<KeyValuePair<FileID, string>> GetSelectedFileIdsAndPath()
        {
            List<KeyValuePair<FileID, string>> selectedfileidswithpath = null;

            try
            {
                switch (exNavigationBar.SelectedPanel.Name)
                {
                    case "exNavigationPanelExplore":
                        // get the list of items selected and its path.
                        selectedfileidswithpath = m_objExploreUsrCntrl.getSelectedIdsAndPath();
                        break;  
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }

            return selectedfileidswithpath;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Icon GetFileIcon(string name, bool isFolder)
        {
            Icon ReturnIcon = null;
            try
            {
                SHFILEINFO shfi = new SHFILEINFO();

                UInt32 flags = SHGFI_ICON |
                               SHGFI_USEFILEATTRIBUTES;
                // SHGFI_LARGEICON : include the large icon in the shfi structure
                // SHGFI_SMALLICON : include the small icon in the shfi structure 
                flags |= SHGFI_SMALLICON;
                if (isFolder)
                {
                    // A folder gets its open-state icon and is described to the shell by the
                    // directory attribute, so any name is treated as a folder.
                    flags |= SHGFI_OPENICON; // if the file is a folder then get its open icon 
                    SHGetFileInfo(name, FILE_ATTRIBUTE_DIRECTORY, ref shfi, (uint)Marshal.SizeOf(shfi), flags);
                }
                else
                {
                    SHGetFileInfo(name, FILE_ATTRIBUTE_NORMAL, ref shfi, (uint)Marshal.SizeOf(shfi), flags);
                }
                // This code clones icon.
                ReturnIcon = (Icon)Icon.FromHandle(shfi.hIcon).Clone();
                DestroyIcon(shfi.hIcon); // cleanup
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            // Where there is no shell to ask (the call or the clone throws), the folder icon of
            // the resources stands in.
            return ReturnIcon ?? Properties.Resources.folder161;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void GetFolderItemsCompleted(uint p_uiCnt)
        {
            string strPreviewImagedPath = null;

            try
            {
                m_bIsGetFldItemsInProgress = false;

                // Only the grid of the active panel is refreshed, and only when at least one item
                // came back. With a count of zero both grids keep their current rows.
                if (p_uiCnt > 0)
                {
                    switch (exNavigationBar.SelectedPanel.Name)
                    {
                        case "exNavigationPanelExplore":
                            m_objExploreUsrCntrl.UpdateDataGrid();
                            break;
                        case "exNavigationPanelSearch":
                            m_objSrchUsrCntrl.UpdateDataGrid();
                            break;
                    }
                }
                else
                {
                    strPreviewImagedPath = Assembly.GetExecutingAssembly().Location;
                    strPreviewImagedPath = strPreviewImagedPath.Substring(0, strPreviewImagedPath.LastIndexOf(Path.DirectorySeparatorChar));
                    strPreviewImagedPath = strPreviewImagedPath + Path.DirectorySeparatorChar + "Images" + Path.DirectorySeparatorChar + Common.NoPrevAvailImageName;
                }

            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }
        #endregion

        #region Search UI

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void sysTreeViewSearch_AfterSelect(object sender, TreeViewEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddFileInfo(SysFile p_objFile, string p_strReaderID)
        {
            if (m_blStopCurrentProcess)
            {
                return;
            }
            try
            {
                // m_lstOfFolders holds the node numbers of folders that are already bold, so each
                // folder is looked up and restyled only once, however many of its files arrive.
                if (!m_lstOfFolders.Contains(p_objFile.FileID.ParentFolderID.FolderNodeNumber))
                {
                    // update the search node with folder name
                    TreeNode[] nodes = m_objRootNodeExplorer.Nodes.Find(p_objFile.FileID.ParentFolderID.FolderNodeNumber.ToString(), true);
                    nodes[0].NodeFont = m_objBoldNodeFont;

                    TreeNode[] nodesrch = m_objRootNodesearch.Nodes.Find(p_objFile.FileID.ParentFolderID.FolderNodeNumber.ToString(), true);
                    nodesrch[0].NodeFont = m_objBoldNodeFont;

                    m_lstOfFolders.Add(p_objFile.FileID.ParentFolderID.FolderNodeNumber);
                }

                // Incremented only after the folder bookkeeping succeeds, so m_uiFileCount counts
                // the files that passed through without error.
                m_uiFileCount++;
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void HideTaskLabels()
        {
            this.sysLabelCurrentFolder.Text = String.Empty;
            this.sysLabelCurrentFolder.Visible = false;
            this.sysLabelScanning.Visible = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ShowTaskLabels()
        {
            this.sysLabelCurrentFolder.Text = String.Empty;
            this.sysLabelCurrentFolder.Visible = true;
            this.sysLabelScanning.Visible = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void exNavigationBar_Click(object sender, EventArgs e)
        {
            try
            {
                switch (exNavigationBar.SelectedPanel.Name)
                {
                    case "exNavigationPanelExplore":
                        //Extract button visibility
                        if (!this.toolStripBtn_Extract.Enabled)
                            this.toolStripBtn_Extract.Enabled = true;
                        // if the search user control is already added to SplitterPanel2 then remove it
                        if (m_objSrchUsrCntrl != null)
                            this.nonFlickerSplitContainer_Navigate.Panel2.Controls.Remove(m_objSrchUsrCntrl);
                        // initialize the user control instance for explore panel, if it is not initialized
                        if (m_objExploreUsrCntrl == null)
                        {

                            m_objExploreUsrCntrl = new ExploreUsrCntrl();

                            m_objExploreUsrCntrl.eSetNodeState += new ExploreUsrCntrl.SetTreeNodeState(m_objExploreUsrCntrl_eSetNodeState);
                            m_objExploreUsrCntrl.eExtractFile += new ExploreUsrCntrl.extractFileHandler(m_objExploreUsrCntrl_eExtractFile);
                            m_objExploreUsrCntrl.eExtractPartialFile += new ExploreUsrCntrl.extractPartFileHandler(m_objExploreUsrCntrl_eExtractPartialFile);
                        }
                        // add the user control for explore panel to SplitterPanel2                        
                        this.nonFlickerSplitContainer_Navigate.Panel2.Controls.Add(m_objExploreUsrCntrl);
                        m_objExploreUsrCntrl.Dock = DockStyle.Fill;
                        //Keep explore tree view visible
                        this.sysTreeViewExplore.Visible = true;
                        this.sysTreeViewSearch.Visible = false;
                        //Update the scanning label out of running scan process
                        if (!m_blIsScanning)
                        {
                            this.LabelScanning = "Item Count: " + Common._folderItemCount.ToString();
                            this.sysLabelScanning.Visible = true;
                        }
                        break;
                    case "exNavigationPanelSearch":
                        //Extract button visibility
                        this.toolStripBtn_Extract.Enabled = false;
                        // if the explore user control is already added to SplitterPanel2 then remove it
                        if (m_objExploreUsrCntrl != null)
                            this.nonFlickerSplitContainer_Navigate.Panel2.Controls.Remove(m_objExploreUsrCntrl);
                        // Each time the Search panel is chosen, the search control is either
                        // created or reset, so earlier search results do not carry over between
                        // visits.
                        InitSearchControl();
                        
                        //Update the scanning label out of running scan process
                        if (!m_blIsScanning)
                                this.LabelScanning = "Item Count: " + Common._SearchItemCount.ToString();
                        // add the user control for search panel to SplitterPanel2
                        this.nonFlickerSplitContainer_Navigate.Panel2.Controls.Add(m_objSrchUsrCntrl);
                        m_objSrchUsrCntrl.Dock = DockStyle.Fill;
                        //Keep search tree view visible
                        this.sysTreeViewExplore.Visible = false;
                        this.sysTreeViewSearch.Visible = true;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_objExploreUsrCntrl_eExtractPartialFile(FileID p_objSysFileID, string p_FileName, out string p_ExtractedFilePath, bool p_blIsPartial)
        {
            p_ExtractedFilePath = string.Empty;
            try
            {
                p_ExtractedFilePath = SaveFileForPreview(p_objSysFileID, p_FileName, p_ExtractedFilePath, p_blIsPartial);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitSearchControl()
        {
            if (m_objSrchUsrCntrl == null)
            {                
                m_objSrchUsrCntrl = new SearchUsrCntrl();

                m_objSrchUsrCntrl.eSetNodeState += new SearchUsrCntrl.SetTreeNodeState(m_objSrchUsrCntrl_eSetNodeState); 
                m_objSrchUsrCntrl.eExtractFile += new SearchUsrCntrl.extractFileHandler(m_objSrchUsrCntrl_eExtractFile);
                m_objSrchUsrCntrl.eExtractPartialFile += new SearchUsrCntrl.extractPartFileHandler(m_objSrchUsrCntrl_eExtractPartialFile);

                m_objSrchUsrCntrl.BindSearchTreeView(sysTreeViewSearch);                
            }  
            else
            {
                m_objSrchUsrCntrl.ResetSearch();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_objSrchUsrCntrl_eExtractPartialFile(FileID p_objSysFileID, string p_FileName, out string p_ExtractedFilePath, bool p_blIsPartial)
        {
            p_ExtractedFilePath = string.Empty;

            try
            {
                p_ExtractedFilePath = SaveFileForPreview(p_objSysFileID, p_FileName, p_ExtractedFilePath, p_blIsPartial);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_objSrchUsrCntrl_eExtractFile(Common.ExtractFileParams p_objExtractParams, out string p_ExtractedFilePath)
        {
            p_ExtractedFilePath = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(p_objExtractParams.strReaderID))
                    ReaderID = p_objExtractParams.strReaderID;

                p_ExtractedFilePath = SaveFileForPreview(p_objExtractParams.objFileID, p_objExtractParams.strFileName, p_ExtractedFilePath);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_objExploreUsrCntrl_eExtractFile(FileID p_objSysFileID, string p_FileName, out string p_ExtractedFilePath)
        {
            p_ExtractedFilePath = string.Empty;
            try
            {
                p_ExtractedFilePath = SaveFileForPreview(p_objSysFileID, p_FileName, p_ExtractedFilePath);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string RemoveInvalidCharsFromFileName(string filename)
        {
            string sanitisedNamePart = filename;

            foreach (char invalidFileNameChar in Path.GetInvalidFileNameChars())
            {
                sanitisedNamePart = sanitisedNamePart.Replace(invalidFileNameChar, '_');
            }

            if (sanitisedNamePart.Length> 100)
            {
                sanitisedNamePart = sanitisedNamePart.Substring(0, 100);
            }

            return sanitisedNamePart;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string SaveFileForPreview(FileID p_objSysFileID, string p_FileName, string p_ExtractedFilePath)
        {
            try
            {
                string executablePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string uriString = Path.Combine(executablePath, @"TempFolder");

                // The Uri round-trip turns the combined path into its LocalPath form before the
                // folder is checked and created.
                Uri path = new Uri(uriString);
                uriString = path.LocalPath;

                if (!Directory.Exists(uriString))
                {
                    Directory.CreateDirectory(uriString);
                }

                // The item name comes from the scanned data, so it is sanitised here before it
                // becomes part of a file path on disk.
                p_FileName = RemoveInvalidCharsFromFileName(p_FileName);

                p_ExtractedFilePath = objFSUICompPresenter.ExtractFileForPreview(uriString, p_FileName, p_objSysFileID, ReaderID);
            }
            catch (Exception exp)
            {
                LogError(exp);
            }

            return p_ExtractedFilePath;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string SaveFileForPreview(FileID p_objSysFileID, string p_FileName, string p_ExtractedFilePath, bool p_blIsPartial)
        {
            try
            {
                // CodeBase is a file URI rather than a plain path, so the combined string goes
                // through Uri on the next line and LocalPath turns it back into a usable
                // file-system path.
                string previewFolderPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase), @"Previews");

                Uri path = new Uri(previewFolderPath);
                previewFolderPath = path.LocalPath;

                if (!Directory.Exists(previewFolderPath))
                {
                    Directory.CreateDirectory(previewFolderPath);
                }

                p_ExtractedFilePath = objFSUICompPresenter.ExtractFileForPreview(previewFolderPath, p_FileName, p_objSysFileID, ReaderID, p_blIsPartial);
            }
            catch (Exception exp)
            {
                LogError(exp);
            }

            return p_ExtractedFilePath;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_objSrchUsrCntrl_eSetNodeState(bool p_bChecked)
        {
            try
            {
                UnregisterAfterCheck(sysTreeViewSearch);
                sysTreeViewSearch.SelectedNode.Checked = p_bChecked;
                registerAfterCheck(sysTreeViewSearch);
            }
            catch (Exception ex) { LogError(ex); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_objExploreUsrCntrl_eSetNodeState(bool p_bChecked)
        {
            try
            {
                UnregisterAfterCheck(sysTreeViewExplore);
                sysTreeViewExplore.SelectedNode.Checked = p_bChecked;
                registerAfterCheck(sysTreeViewExplore);
            }
            catch (Exception ex) { LogError(ex); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnregisterAfterCheck(SysFramework.Tools.SysTreeView.SysTreeView p_objTreeView)
        {
            p_objTreeView.AfterCheck -= sysTreeViewExplore_AfterCheck;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void registerAfterCheck(SysFramework.Tools.SysTreeView.SysTreeView p_objTreeView)
        {
            p_objTreeView.AfterCheck += new TreeViewEventHandler(sysTreeViewExplore_AfterCheck);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void toolStripBtn_ExtractAsOrig_Click(object sender, EventArgs e)
        {
            try
            {
                ArrayList selectedFileItems = GetSelectedFileIds();
                ArrayList selectedFolderItems = GetSelectedFolderIds();
                ChkNavPanelBeforeExtract(ref selectedFolderItems);
                if (!ItemsSelected(selectedFileItems, selectedFolderItems))
                {
                    switch (exNavigationBar.SelectedPanel.Name)
                    {
                        case "exNavigationPanelExplore":
                            break;
                        case "exNavigationPanelSearch":
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void extractOptions_eSetSelPartition(string p_strSelPartition)
        {
            try
            {
                m_strSelPartition = p_strSelPartition;
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void toolStripBtn_Exit_Click(object sender, EventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void scanFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                toolStripBtn_Scan_Click(sender, e);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExtractToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                toolStripBtn_Extract_Click(sender, e);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]        
        private void extract_As_OrigtoolStripMnuItem_Click(object sender, EventArgs e)
        {
            try
            {
                toolStripBtn_ExtractAsOrig_Click(sender, e);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]        
        private void BuyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                toolStrpBtn_Buy_Click(sender, e);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]        
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteTempFolderContent()
        {
            try
            {
                string strTempFolder = Common.TempFolderPathForCommandLineDMG;
                DeleteFolderItems(strTempFolder);

                strTempFolder = Common.PreViewFolderPath;
                DeleteFolderItems(strTempFolder);

                string location = Assembly.GetExecutingAssembly().Location;
                location = location.Substring(0, location.LastIndexOf(Path.DirectorySeparatorChar));
                strTempFolder = location + Path.DirectorySeparatorChar + @"TempFolder";
                DeleteFolderItems(strTempFolder);

            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteFolderItems(string f_strTmp)
        {
            try
            {
                // A path that Uri cannot parse, such as a relative one, throws here. The outer
                // catch then logs it and nothing is deleted.
                Uri path = new Uri(f_strTmp);
                f_strTmp = path.LocalPath;           

                if (Directory.Exists(f_strTmp))
                {
                    string[] DirectoriesNames = Directory.GetDirectories(f_strTmp);
                    if (DirectoriesNames != null)
                    {
                        foreach (string strDirectory in DirectoriesNames)
                        {
                            try
                            {
                                Directory.Delete(strDirectory, true);
                            }
                            catch { }
                        }
                    }
                    //Files
                    string[] FilesNames = Directory.GetFiles(f_strTmp);
                    if (FilesNames != null)
                    {
                        foreach (string strFiles in FilesNames)
                        {
                            try
                            {
                                File.Delete(strFiles);
                            }
                            catch { }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                LogError(err);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void aboutUsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                SysFramework.Tools.SysUtil.ShowAboutUs(Common.AppSettings.Company, Common.AppSettings.Company + " " + Common.AppSettings.Product, Common.AppSettings.VersionSequence, Common.AppSettings.ProductWebsite);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FileSystemUIComponent_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                DialogResult result = SysFramework.Tools.SysUtil.ShowAlert(Common.AppSettings.Company + " " + Common.AppSettings.Product, Common.Message.CLOSE_CONFIRMATION,
                                                            SysFramework.Tools.Choice.YesNo, SysFramework.Tools.IconType.Exclamation);
                if (result != DialogResult.Yes)
                {
                    e.Cancel = true;
                    return;
                }
                //fileoperations
                DeleteTempFolderContent();
                //fileoperations
                string appname = Settings.GetSettingValue("ExeName");
                Process[] processes = Process.GetProcesses();

                foreach (Process proc in processes)
                {
                    if (proc.ProcessName.StartsWith(appname))
                        proc.Kill();
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void sysTreeViewExplore_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (e.Action != TreeViewAction.Unknown)
            {
                if (e.Node.Nodes.Count > 0)
                {
                    /* Calls the CheckAllChildNodes method, passing in the current 
					Checked value of the TreeNode whose checked state changed. */
                    this.CheckAllChildNodes(e.Node, e.Node.Checked);
                }                
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckAllChildNodes(TreeNode treeNode, bool nodeChecked)
        {
            foreach (TreeNode node in treeNode.Nodes)
            {
                node.Checked = nodeChecked;
                if (node.Nodes.Count > 0)
                {
                    // If the current node has child nodes, call the CheckAllChildsNodes method recursively.
                    this.CheckAllChildNodes(node, nodeChecked);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void processAfterCheck(TreeViewEventArgs e, SysFramework.Tools.SysTreeView.SysTreeView p_objTreeView)
        {
            try
            {
                switch (exNavigationBar.SelectedPanel.Name)
                {
                    case "exNavigationPanelExplore":
                        if (p_objTreeView.SelectedNode != e.Node)
                        {
                            break;
                        }
                        m_objExploreUsrCntrl.SetCheckedStatus(e.Node.Checked);                        
                        break;
                    case "exNavigationPanelSearch":                        
                        if (p_objTreeView.SelectedNode == e.Node)
                        {
                            m_objSrchUsrCntrl.SetCheckedStatus(e.Node.Checked);
                        }                        
                        break;
                }

                if (e.Node.Nodes != null && e.Node.Nodes.Count > 0)
                {
                    SetChildNodesStatus(e.Node.Nodes, e.Node.Checked);
                }
            }
            catch (Exception ex) { LogError(ex); }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetChildNodesStatus(TreeNodeCollection treeNodeCollection, bool p_bStatus)
        {
            try
            {
                for (int nodeIndex = 0; nodeIndex < treeNodeCollection.Count; nodeIndex++)
                {
                    TreeNode node = treeNodeCollection[nodeIndex];
                    // Assigning only when the state differs avoids raising AfterCheck again for
                    // nodes that already match.
                    if (node.Checked != p_bStatus) { node.Checked = p_bStatus; }

                    if (node.Nodes != null && node.Nodes.Count > 0)
                    {
                        SetChildNodesStatus(node.Nodes, p_bStatus);
                    }
                }
            }
            catch (Exception ex) { LogError(ex); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void sysTreeViewSearch_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (e.Action != TreeViewAction.Unknown)
            {
                if (e.Node.Nodes.Count > 0)
                {
                    /* Calls the CheckAllChildNodes method, passing in the current 
					Checked value of the TreeNode whose checked state changed. */
                    this.CheckAllChildNodes(e.Node, e.Node.Checked);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawTreeNode(object sender, DrawTreeNodeEventArgs e)
        {
            try
            {
                if (e.Node.Bounds.X == 0 && e.Node.Bounds.Top == 0)
                {
                    return;
                }
                NodeInfo objNdInfo = ((NodeInfo)e.Node.Tag);
                // A drive node whose count has been updated is drawn in two parts: the last
                // space-separated word in blue, the rest in the tree's colour. For example, "C:
                // Local 120" gives firstPart " C: Local" and secondPart "120", drawn just after
                // the measured width of firstPart.
                if (objNdInfo.Nodetype == NodeType.Drive && objNdInfo.IsCntUpdated)
                {
                    SolidBrush textBrush = new SolidBrush(e.Node.TreeView.ForeColor);
                    SolidBrush blueTextBrush = new SolidBrush(Color.Blue);
                    string[] parts = e.Node.Text.Split(' ');
                    // A drive text with no space gives a single part, so this branch draws no text
                    // for it.
                    if (parts.Length > 1)
                    {
                        string secondPart = parts[parts.Length - 1];
                        string firstPart = " " + string.Join(" ", parts, 0, parts.Length - 1);

                        float firstPartWidth = e.Graphics.MeasureString(firstPart, e.Node.TreeView.Font).Width;

                        e.Graphics.DrawString(firstPart, e.Node.TreeView.Font, textBrush, e.Node.Bounds.X, e.Node.Bounds.Top);

                        using (Font regularFont = new Font(e.Node.TreeView.Font, FontStyle.Regular))
                        {
                            e.Graphics.DrawString(secondPart, regularFont, blueTextBrush, e.Bounds.Left + firstPartWidth, e.Bounds.Top);
                        }
                    }
                    blueTextBrush.Dispose();                    
                    textBrush.Dispose();
                }
                else
                {
                    // Every other node is drawn plainly in the tree's font and fore colour, and
                    // the brush is disposed right after use.
                    SolidBrush blackTextBrush = new SolidBrush(e.Node.TreeView.ForeColor);
                    e.Graphics.DrawString(e.Node.Text, e.Node.TreeView.Font, blackTextBrush, e.Node.Bounds.X, e.Node.Bounds.Top);
                    blackTextBrush.Dispose();
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ScanningCompleted()
        {
            try
            {                
                this.toolStripBtn_Extract.Enabled = true;
                this.toolStripBtn_ExtractAsOrig.Enabled = true;
                this.ExtractToolStripMenuItem.Enabled = true;
                this.Extract_as_orig_toolStripMnuItem.Enabled = true;
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void toolStrpBtn_Buy_Click(object sender, EventArgs e)
        {
            try
            {
                string buyWebsite = Settings.GetSettingValue("BuyWebsite");
                System.Diagnostics.Process.Start("IExplore.exe", buyWebsite);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void helpContentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string helpWebsite = Settings.GetSettingValue("HelpWebsite");
                System.Diagnostics.Process.Start("IExplore.exe", helpWebsite);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void activateToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void checkPrerequisiteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            objFSUICompPresenter.CheckPreRequisiteClick(false);
        }
    }
}
