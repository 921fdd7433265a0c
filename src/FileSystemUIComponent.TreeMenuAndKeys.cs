/*
 * Drives the file tree panels of the main form. It handles mouse clicks on the explore and search
 * trees, the right-click menus built from them, keyboard shortcuts, and the Back and Forward
 * buttons that swap the body between the partition view and the navigation split view. A right
 * click stores its tree-relative coordinates in m_intXAxis and m_intYAxis, and the menu handlers
 * later hit-test those coordinates again, so a right click must come before any menu action. A
 * left click on a folder node starts the reusable _displayFolderItems background worker;
 * RunWorkerCompleted binds the grid and re-enables the tree. Counters and the folder-ID list live
 * in shared static fields on Common and in form fields written here.
 */
namespace TORTEZA.FileSystemUIComponent
{
    using TORTEZA.FileSystemItems;
    using TORTEZA.FileSystemUIComponent.Classes;
    using TORTEZA.FileSystemUIComponent.Properties;
    using TORTEZA.FileSystemUIComponent.View;
    using DevComponents.DotNetBar;
    using log4net;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Diagnostics;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using SysFramework.Tools;
    using SysFramework.Tools.SysTreeView;
    using SysFramework.Widgets;

    public partial class FileSystemUIComponent : Form
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FileSystemUIComponent_Shown(object sender, EventArgs e)
        {
            // Show promoting view beside the form
            if (Common.AppSettings.IsPromotingViewShown)
            {
                // The side view opens only when the setting asks for it. It is placed flush
                // against the right edge of the form, with the same top and height.
                objPromotingView = new PromotingView();
                // The width is an eighth of the virtual screen, using integer division at each
                // step; a 1920-pixel virtual screen gives 1920/2/2/2 = 240.
                objPromotingView.Width = SystemInformation.VirtualScreen.Width / 2 / 2 / 2;
                objPromotingView.Left = this.Left + this.Width;
                objPromotingView.Top = this.Top;
                objPromotingView.Height = this.Height;
                // Passing this form as owner makes the side view an owned window of the form.
                objPromotingView.Show(this);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FileSystemUIComponent_SizeChanged(object sender, EventArgs e)
        {
            // Keep promoting view aligned with the form
            if (objPromotingView != null)
            {
                // Only height and left are kept in step here; the top stays where the Shown
                // handler put it.
                objPromotingView.Height = this.Height;
                objPromotingView.Left = this.Left + this.Width;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void sysTreeViewExplore_MouseClick(object sender, MouseEventArgs e)
        {

            // While the shared folder-ID list holds any entry, a click only raises the alert and
            // returns, so the selection and the loaded grid stay unchanged.
            if (Common._m_LstFolderId.Count > 0)
            {
                SysUtil.ShowAlert(Common.AppSettings.Company + " " + Common.AppSettings.Product, "Please wait until the current process is completed.", Choice.OK, IconType.Information);
                return;
            }
            // GetNodeAt returns null over empty space, so a click there clears the selection.
            TreeNode treeNode = this.sysTreeViewExplore.GetNodeAt(e.X, e.Y);
            this.sysTreeViewExplore.SelectedNode = treeNode;
            this.sysTreeViewExplore.Focus();
            // The shared folder item count is reset on every click that gets past the busy check,
            // before the button is looked at.
            Common._folderItemCount = 0;


            if (e.Button == MouseButtons.Right)
            {

                // The menu click handlers get no mouse arguments, so they hit-test these saved
                // tree coordinates. A saved value of 0 on either axis makes them find no node.
                this.m_intXAxis = e.X;
                this.m_intYAxis = e.Y;

                // The menu of the previous right click is disposed when the next one is built.
                if (m_objTreeContextMenu != null)
                    m_objTreeContextMenu.Dispose();
                ContextMenuStrip ContextMenuStripTree = m_objTreeContextMenu = new ContextMenuStrip();

                ToolStripMenuItem ToolStrpMnuItmExpand = new ToolStripMenuItem(_ContextMenuStripExpand);
                ToolStrpMnuItmExpand.Image = Resources.explore;
                ToolStrpMnuItmExpand.Click += new EventHandler(f_ToolStrpMnuItmExpand_Click);
                ContextMenuStripTree.Items.Add(ToolStrpMnuItmExpand);

                ToolStripMenuItem ToolStrpMnuItmCollapse = new ToolStripMenuItem(_ContextMenuStripCollapse);
                ToolStrpMnuItmCollapse.Image = Resources.folder16;
                ToolStrpMnuItmCollapse.Click += new EventHandler(f_ToolStrpMnuItmCollapse_Click);
                ContextMenuStripTree.Items.Add(ToolStrpMnuItmCollapse);
                ContextMenuStripTree.Items.Add(_ContextMenuStripExpandAll, null, f_ToolStrpMnuItmExpandAll_Click);
                ContextMenuStripTree.Items.Add(_ContextMenuStripCollapseAll, null, f_ToolStrpMnuItmCollapseAll_Click);
                // The Close entry is enabled or disabled to match the toolbar Close button at the
                // moment the menu is built.
                ContextMenuStripTree.Items.Add(_ContextMenuStripClose, null, f_ToolStrpMnuItmClose_Click).Enabled = toolStripBtn_Close.Enabled;
                ContextMenuStripTree.Items.Add(_ContextMenuStripCloseAll, null, f_ToolStrpMnuItmCloseAll_Click);

                // The context menu is shown at the screen cursor position, not at the
                // tree-relative e.X and e.Y.
                ContextMenuStripTree.Show(MousePosition.X, MousePosition.Y);
                return;
            }


            // A left click only does work when the explore tree has at least one root node. Any
            // exception in the loading steps is logged, not rethrown.
            if (this.sysTreeViewExplore != null && this.sysTreeViewExplore.Nodes != null && this.sysTreeViewExplore.Nodes.Count > 0)
            {
                try
                {
                    FolderID objFolderID = new FolderID();
                    TreeNode treenode = this.sysTreeViewExplore.GetNodeAt(e.X, e.Y);
                    TagProperies objTagProp = null;

                    SysFolder objSysFolder = null;

                    string strReaderID = null;
                    // The reader ID comes from the tag of the root above the clicked node. That
                    // tag's objTag is cast to string, so every root is expected to carry a string
                    // ID.
                    strReaderID = (string)((TagProperies)objFSUICompPresenter.GetRoot(treenode).Tag).objTag;
                    m_objExploreUsrCntrl.m_strReaderID = strReaderID;
                    this.ReaderID = strReaderID.ToString();
                    // The file count is reset before the branch below, so the completion call at
                    // the end always receives 0 from this method.
                    this.m_uiFileCount = 0;
                    if (treenode.Tag != null)
                    {
                        objTagProp = (TagProperies)treenode.Tag;
                        // The node kind is chosen by comparing the lower-cased full type name of
                        // the tag object. Partitions bind their grid synchronously on this thread,
                        // and folders are loaded in the background.
                        if (objTagProp != null && objTagProp.objTag.GetType().ToString().ToLower().Equals("torteza.filesystemitems.partitioninfo"))
                        {
                            m_objExploreUsrCntrl.BindDataTableToGridview(strReaderID);
                            m_objExploreUsrCntrl.BindNewDataGridInUI();
                        }
                        else if (objTagProp != null && objTagProp.objTag.GetType().ToString().ToLower().Equals("torteza.filesystemitems.sysfolder"))
                        {
                            //Show the scanning label when loading the folders.
                            sysLabelScanning.Visible = true;
                            
                            objSysFolder = (SysFolder)objTagProp.objTag;

                            // set caption for label based on directory selected
                            LabelScanning = objSysFolder.Name;
                            
                            // Load directory item in background
                            if (_displayFolderItems == null)
                            {
                                // The worker is created once and reused. Its handlers are attached
                                // only in this branch, so later clicks do not attach them a second
                                // time.
                                _displayFolderItems = new BackgroundWorker();
                                _displayFolderItems.DoWork += new DoWorkEventHandler(objFSUICompPresenter.ShowFolderItems);
                                _displayFolderItems.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RunWorkerCompleted);
                                _displayFolderItems.ProgressChanged += new ProgressChangedEventHandler(progressChange);
                            }
                            // A load that is still running is asked to cancel, and the pending
                            // database work of the explore control is cancelled too, before the
                            // new folder is queued.
                            if (_displayFolderItems.IsBusy)
                            {
                                _displayFolderItems.CancelAsync();
                                m_objExploreUsrCntrl.CancelBDOperations();
                            }
                            // pass reader id and folder as parameters to backgroundworker
                            _displayFolderItems.RunWorkerAsync(new object[2] { strReaderID, objSysFolder });
                            LabelScanning = "Loading....";

                            // The tree stays disabled until RunWorkerCompleted re-enables it, so
                            // no second folder click can start while this load runs.
                            this.sysTreeViewExplore.Enabled = false;

                        }
                    }
                    // This runs for every left click, including partition and untagged nodes, and
                    // it runs right after the background load is queued rather than after it
                    // finishes.
                    GetFolderItemsCompleted(m_uiFileCount);
                    this.sysTreeViewExplore.Focus();
                    // DoEvents pumps pending window messages so the disabled tree and the label
                    // text repaint before the handler returns.
                    Application.DoEvents();
                }
                catch (Exception ex)
                {
                    LogError(ex);
                }
            }
        }
      
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void progressChange(object sender, ProgressChangedEventArgs e)
        {
            // Every progress report only puts the loading text back on the label; the reported
            // percentage is not used.
            LabelScanning = "Loading....";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On completion the loaded data is bound to the grid, also after a cancelled run; a
            // load that threw is logged instead. The tree is re-enabled either way.
            if (null != e.Error)
                LogError(e.Error);
            else
                objFSUICompPresenter.BindNewDataGridInUI();
            this.sysTreeViewExplore.Enabled = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void f_ToolStrpMnuItmCollapseAll_Click(object sender, EventArgs e)
        {
            try
            {
                // Both trees are collapsed together, whichever navigation panel is showing.
                this.sysTreeViewExplore.CollapseAll();
                this.sysTreeViewSearch.CollapseAll();
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void f_ToolStrpMnuItmCollapse_Click(object sender, EventArgs e)
        {
            try
            {
                TreeNode nodeAt = null;
                if ((this.exNavigationBar != null) && (this.exNavigationBar.SelectedPanel != null))
                {
                    // The tree to act on is chosen by the selected navigation panel's name. It is
                    // then hit-tested at the coordinates saved by the last right click.
                    string strSelectedNavPanelName = this.exNavigationBar.SelectedPanel.Name;
                    if (strSelectedNavPanelName == "exNavigationPanelExplore")
                    {
                        if (((this.sysTreeViewExplore != null) && (this.m_intXAxis > 0)) && (this.m_intYAxis > 0))
                        {
                            nodeAt = this.sysTreeViewExplore.GetNodeAt(this.m_intXAxis, this.m_intYAxis);
                        }
                    }
                    else if (((strSelectedNavPanelName == "exNavigationPanelSearch") && (this.sysTreeViewSearch != null)) && ((this.m_intXAxis > 0) && (this.m_intYAxis > 0)))
                    {
                        nodeAt = this.sysTreeViewSearch.GetNodeAt(this.m_intXAxis, this.m_intYAxis);
                    }
                    // The root above the hit node is collapsed, not the node itself, so the whole
                    // tree of that source folds up.
                    objFSUICompPresenter.GetRoot(nodeAt).Collapse();
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void f_ToolStrpMnuItmExpandAll_Click(object sender, EventArgs e)
        {
            try
            {
                this.sysTreeViewExplore.ExpandAll();
                this.sysTreeViewSearch.ExpandAll();
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void f_ToolStrpMnuItmExpand_Click(object sender, EventArgs e)
        {
            try
            {
                TreeNode nodeAt = null;
                if ((this.exNavigationBar != null) && (this.exNavigationBar.SelectedPanel != null))
                {
                    string strSelectedNavPanelName = this.exNavigationBar.SelectedPanel.Name;
                    if (strSelectedNavPanelName == "exNavigationPanelExplore")
                    {
                        if (((this.sysTreeViewExplore != null) && (this.m_intXAxis > 0)) && (this.m_intYAxis > 0))
                        {
                            nodeAt = this.sysTreeViewExplore.GetNodeAt(this.m_intXAxis, this.m_intYAxis);
                        }
                    }
                    else if (((strSelectedNavPanelName == "exNavigationPanelSearch") && (this.sysTreeViewSearch != null)) && ((this.m_intXAxis > 0) && (this.m_intYAxis > 0)))
                    {
                        nodeAt = this.sysTreeViewSearch.GetNodeAt(this.m_intXAxis, this.m_intYAxis);
                    }
                    // ExpandAll on the root opens every level below it, not just the node that was
                    // right-clicked.
                    objFSUICompPresenter.GetRoot(nodeAt).ExpandAll();
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void f_ToolStrpMnuItmCloseAll_Click(object sender, EventArgs e)
        {
            try
            {
                // Each root's tag holds the string ID of an opened source, and each one is closed
                // through the presenter before the trees are cleared.
                foreach (TreeNode objRootNode in this.sysTreeViewExplore.Nodes)
                {
                    TagProperies objTagProp = (TagProperies)objRootNode.Tag;
                    objFSUICompPresenter.CloseFile((string)objTagProp.objTag);
                }
                this.sysTreeViewExplore.Nodes.Clear();
                this.sysTreeViewSearch.Nodes.Clear();
                this.m_objExploreUsrCntrl.ClearGrid();
                this.m_objSrchUsrCntrl.ClearGrid();
                this.sysLabelScanning.Text = "";
                if (this.sysTreeViewSearch.Nodes.Count == 0)
                {
                    this.m_objSrchUsrCntrl.ClearDataView(true);
                }
                else
                {
                    this.m_objSrchUsrCntrl.ClearDataView(false);
                }
                if (this.sysTreeViewExplore.Nodes.Count == 0)
                {

                    // With no roots left, nothing can be extracted, so both the menu entry and the
                    // toolbar button for extraction are disabled.
                    this.ExtractToolStripMenuItem.Enabled = false;
                    this.toolStripBtn_Extract.Enabled = false;

                }


            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void f_ToolStrpMnuItmClose_Click(object sender, EventArgs e)
        {
            // The keyboard shortcut and the menu entry share this path, so a disabled toolbar
            // Close button blocks both.
            if (!this.toolStripBtn_Close.Enabled)
            {
                return;
            }
            TreeNode objExploreNode = null;
            TreeNode objResultNode = null;
            TagProperies objTagPropsExplore = null;
            TagProperies objTagPropsOther = null;
            if ((this.exNavigationBar != null) && (this.exNavigationBar.SelectedPanel != null))
            {
                string strSelectedNavPanelName = this.exNavigationBar.SelectedPanel.Name;
                if (strSelectedNavPanelName == "exNavigationPanelExplore")
                {
                    if (((this.sysTreeViewExplore != null) && (this.m_intXAxis > 0)) && (this.m_intYAxis > 0))
                    {
                        // In the explore panel the hit node is used first; Nodes[0] is taken only
                        // when the saved point hits nothing.
                        objExploreNode = this.sysTreeViewExplore.GetNodeAt(this.m_intXAxis, this.m_intYAxis);
                    }
                    // In the explore panel, the first root is closed only when no node was
                    // right-clicked, as for the Close button and key.
                    if ((objExploreNode == null) && ((this.sysTreeViewExplore != null) && (this.sysTreeViewExplore.Nodes != null)) && (this.sysTreeViewExplore.Nodes.Count > 0))
                    {
                        objExploreNode = this.sysTreeViewExplore.Nodes[0];
                    }
                }
                else if (((strSelectedNavPanelName == "exNavigationPanelSearch") && (this.sysTreeViewSearch != null)) && ((this.m_intXAxis > 0) && (this.m_intYAxis > 0)))
                {
                    objResultNode = this.sysTreeViewSearch.GetNodeAt(this.m_intXAxis, this.m_intYAxis);
                }

                // Whichever tree gave the node, it is climbed to its root. The matching root in
                // the other tree is then found by equal objTag.ToString() text. For example, an
                // explore root tagged "A" pairs with the search root whose tag also prints "A". If
                // no match exists, the other node stays null.
                if (objExploreNode != null)
                {
                    while (objExploreNode.Parent != null)
                    {
                        objExploreNode = objExploreNode.Parent;
                    }
                    objTagPropsExplore = (TagProperies)objExploreNode.Tag;
                    foreach (TreeNode objRootNode in this.sysTreeViewSearch.Nodes)
                    {
                        objTagPropsOther = (TagProperies)objRootNode.Tag;
                        if (objTagPropsExplore.objTag.ToString().Equals(objTagPropsOther.objTag.ToString()))
                        {
                            objResultNode = objRootNode;
                            break;
                        }
                    }
                }
                else if (objResultNode != null)
                {
                    while (objResultNode.Parent != null)
                    {
                        objResultNode = objResultNode.Parent;
                    }
                    objTagPropsExplore = (TagProperies)objResultNode.Tag;
                    foreach (TreeNode objRootNode in this.sysTreeViewExplore.Nodes)
                    {
                        objTagPropsOther = (TagProperies)objRootNode.Tag;
                        if (objTagPropsExplore.objTag.ToString().Equals(objTagPropsOther.objTag.ToString()))
                        {
                            objExploreNode = objRootNode;
                            break;
                        }
                    }
                }
                this.m_objExploreUsrCntrl.ClearGrid();
                this.m_objSrchUsrCntrl.ClearGrid();
                this.sysLabelScanning.Text = "";

                // Removal and closing happen only when the resolved root's tag object is a string.
                // When no node was found at all, only the grids and label are cleared.
                if (objTagPropsExplore != null && (objTagPropsExplore.objTag.GetType() == typeof(string)))
                {
                    // Both trees lose the root of the same source. A null search root makes the
                    // second call do nothing.
                    RemoveChildNodes(ref this.sysTreeViewExplore, ref objExploreNode);
                    RemoveChildNodes(ref this.sysTreeViewSearch, ref objResultNode);

                    
                    // The presenter closes the source by the same string ID that linked the two
                    // trees.
                    objFSUICompPresenter.CloseFile((string)objTagPropsExplore.objTag);
                   
                }

                if (this.sysTreeViewSearch.Nodes.Count == 0)
                {
                    this.m_objSrchUsrCntrl.ClearDataView(true);
                }
                else
                {
                    this.m_objSrchUsrCntrl.ClearDataView(false);
                }
                HideTaskLabels();
                if (this.sysTreeViewExplore.Nodes.Count == 0)
                {

                    this.ExtractToolStripMenuItem.Enabled = false;
                    this.toolStripBtn_Extract.Enabled = false;

                }
            }

            // Close is disabled after every pass through this method, whether or not anything was
            // removed.
            closeAltCToolStripMenuItem.Enabled = false;
            toolStripBtn_Close.Enabled = false;



        }

        /// <summary>
        /// Walks the subtree depth-first and removes childless children through the tree's node
        /// collection. It recurses into children that have children of their own, then removes the
        /// given node, which detaches whatever is left beneath it. A null node or a null tree makes
        /// the call do nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveChildNodes(ref SysTreeView p_objTreeView, ref TreeNode p_objTreeNode)
        {
            TreeNode objTreeChildandParentNode = null;
            if ((p_objTreeNode != null) && (p_objTreeView != null))
            {
                foreach (TreeNode objChildNode in p_objTreeNode.Nodes)
                {
                    if ((objChildNode != null) && (objChildNode.Nodes.Count == 0))
                    {
                        p_objTreeView.Nodes.Remove(objChildNode);
                    }
                    else
                    {
                        objTreeChildandParentNode = objChildNode;
                        RemoveChildNodes(ref p_objTreeView, ref objTreeChildandParentNode);
                    }
                }
                p_objTreeNode.Remove();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void sysTreeViewSearch_MouseClick(object sender, MouseEventArgs e)
        {
            // The node under the cursor is selected on any button, so a right click also moves the
            // selection before the menu opens.
            TreeNode treeNode = this.sysTreeViewSearch.GetNodeAt(e.X, e.Y);
            this.sysTreeViewSearch.SelectedNode = treeNode;

            if (e.Button == MouseButtons.Right)
            {
                TreeNode clickedNode = this.sysTreeViewSearch.GetNodeAt(e.X, e.Y);
                this.sysTreeViewSearch.SelectedNode = clickedNode;


                // These coordinates are shared with the explore tree. The Expand and Collapse
                // handlers hit-test the search tree with them only while the search panel is
                // selected.
                this.m_intXAxis = e.X;
                this.m_intYAxis = e.Y;


                // The menu of the previous right click is disposed when the next one is built.
                if (m_objTreeContextMenu != null)
                    m_objTreeContextMenu.Dispose();
                // The search menu offers only Expand and Collapse; the close and all-tree actions
                // are built only for the explore tree.
                ContextMenuStrip ContextMenuStripTree = m_objTreeContextMenu = new ContextMenuStrip();
                ToolStripMenuItem ToolStrpMnuItmExpand = new ToolStripMenuItem(_ContextMenuStripExpand);
                ToolStrpMnuItmExpand.Image = Resources.explore;
                ToolStrpMnuItmExpand.Click += new EventHandler(f_ToolStrpMnuItmExpand_Click);
                ContextMenuStripTree.Items.Add(ToolStrpMnuItmExpand);

                ToolStripMenuItem ToolStrpMnuItmCollapse = new ToolStripMenuItem(_ContextMenuStripCollapse);
                ToolStrpMnuItmCollapse.Image = Resources.folder16;
                ToolStrpMnuItmCollapse.Click += new EventHandler(f_ToolStrpMnuItmCollapse_Click);
                ContextMenuStripTree.Items.Add(ToolStrpMnuItmCollapse);
                ContextMenuStripTree.Show(MousePosition.X, MousePosition.Y);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void toolStripMenuItemBuy_Click(object sender, EventArgs e)
        {
            // The Buy menu entry reuses the toolbar Buy handler with the same sender and
            // arguments.
            toolStrpBtn_Buy_Click(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void exNavigationPanelSearch_Click(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void exNavigationPanelExplore_Click(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Maps a key combination to an action name through the shared Common._ShortcutKeys table,
        /// keyed by the integer value of keyData, which includes the modifier bits. An unmapped key
        /// leaves actionValue empty and runs no action. The base class always sees the key
        /// afterwards, so this method never reports the key as handled by itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            string actionValue = "";
            if (Common._ShortcutKeys.ContainsKey((int)keyData))
            {
                Common._ShortcutKeys.TryGetValue((int)keyData, out actionValue);
            }

            if (!string.IsNullOrEmpty(actionValue))
            {

                // The strict bounds let only Ctrl+1 through Ctrl+8 through. Ctrl+0, Ctrl+9, and
                // any combination that adds Shift or Alt to Ctrl fall to the named actions below.
                if ((int)keyData > (int)Keys.Control + (int)Keys.D0 && (int)keyData < (int)Keys.Control + (int)Keys.D9)
                {

                    switch (actionValue)
                    {
                        case "exNavigationPanelExplore":
                            exNavigationBar.SelectedPanel = exNavigationPanelExplore;
                            break;
                        case "exNavigationPanelSearch":
                            exNavigationBar.SelectedPanel = exNavigationPanelSearch;
                            break;

                    }

                    // The navigation bar click handler runs after every digit shortcut, even when
                    // the action named neither panel and the selection did not change.
                    exNavigationBar_Click(exNavigationBar, new EventArgs());
                }

                else
                {



                    switch (actionValue)
                    {
                        case "Save":
                            // Extraction by shortcut is refused in the search panel. It also needs
                            // the split container in the body and no scan or scan-loading in
                            // progress.
                            if (exNavigationBar.SelectedPanel.Name.Equals("exNavigationPanelSearch") == false)
                            {

                                foreach (Control objControl in this.panel_Body.Controls)
                                {
                                    if (objControl is NonFlickerSplitContainer && !m_blIsScanning && !m_ObjScanLoadingMode)
                                    {
                                        toolStripBtn_Extract_Click(toolStripBtn_Extract, new EventArgs());
                                    }

                                }

                            }
                            break;

                        case "Refresh View":

                            // Refresh runs only when the partition view is one of the body's
                            // controls, that is, after Back has swapped it in.
                            foreach (Control objControl in this.panel_Body.Controls)
                            {
                                if (objControl is TORTEZA.FileSystemUIComponent.View.PartitionViewUsrCntrl)
                                {
                                    toolStrpBtnRefresh_Click(toolStrpBtnRefresh, new EventArgs());

                                }

                            }

                            break;

                        case "About Us":

                            aboutUsToolStripMenuItem_Click(aboutUsToolStripMenuItem, new EventArgs());

                            break;

                        case "Check Pre-requisite":

                            objFSUICompPresenter.CheckPreRequisiteClick(false);
                            break;

                        case "Upgrade To Pro":
                            // The upgrade action does nothing outside the demo build.
                            if (Common.IsDemoVersion)
                            {
                                toolStrpBtn_UpgradeToPro_Click(toolStrpBtn_UpgradeToPro, new EventArgs());
                            }
                            
                            break;

                        
                        case "Close":
                            // The Close handler returns at once when the toolbar Close button is
                            // disabled.
                            f_ToolStrpMnuItmClose_Click(toolStripBtn_Close, new EventArgs());

                            break;

                            
                        case "Back":
                            toolStripBtnBack_Click(toolStripBtnBack, new EventArgs());
                            break;

                        case "Forward":
                            toolStripBtnForward_Click(toolStripBtnForward, new EventArgs());
                            break;


                    }
                }

            }
            return base.ProcessCmdKey(ref msg, keyData);

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void sysTreeViewExplore_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            DrawTreeNode(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void upgradeToProToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                
                // The target is read from the BuyWebsite setting and handed as the argument to a
                // new process. A failure to start the process is caught and logged.
                string website = TORTEZA.FileSystemUIComponent.Classes.Settings.GetSettingValue("BuyWebsite");
                Process.Start("IExplore.exe", website);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void toolStrpBtn_UpgradeToPro_Click(object sender, EventArgs e)
        {
            try
            {
                string website = TORTEZA.FileSystemUIComponent.Classes.Settings.GetSettingValue("BuyWebsite");
                Process.Start("IExplore.exe", website);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void toolStripBtnBack_Click(object sender, EventArgs e)
        {
            // && binds tighter than ||, so there are two separate guards. A running scan asks for
            // confirmation. So does a non-empty folder-ID list while the explore tree has roots.
            // Answering No to a prompt that is shown leaves everything as it was.
            if (m_blIsScanning && DialogResult.No == SysUtil.ShowAlert(Common.AppSettings.Company + " " + Common.AppSettings.Product, "This action will stop the current process. Please click YES to stop or NO to continue.", Choice.YesNo, IconType.Information)
                || Common._m_LstFolderId.Count > 0 && this.sysTreeViewExplore.Nodes.Count > 0 &&
                DialogResult.No == SysUtil.ShowAlert(Common.AppSettings.Company + " " + Common.AppSettings.Product, "This action will stop the current process. Please click YES to stop or NO to continue.", Choice.YesNo, IconType.Information))
            {
                return;
            }

            //Abort database transaction operations if any
            m_objHelper.m_ObjManager.Stoptransactions();
            ViewModelManager.objVMManager.m_objStorageReader.StopScan();
            // While the scan worker is still running, the body gets a fresh busy control in place
            // of every other control, and navigation and refresh are disabled until the worker
            // ends. Otherwise the partition view is swapped straight back in, with the search view
            // and shared counts reset.
            if (backgroundWorkerScan.IsBusy)
            {
                f_objPartBusyCntrl = new PartitionViewBusyControl();

                this.toolStripBtn_Extract.Visible = false;
                this.ExtractToolStripMenuItem.Visible = false;
                this.panel_Body.Controls.Remove(nonFlickerSplitContainer_Navigate);
                f_objPartBusyCntrl.Dock = DockStyle.Fill;
                sysLabelDeleted.Visible = false;
                sysPanelBottomPicture.Visible = false;
                toolStrpBtnRefresh.Enabled = false;
                toolStripBtnBack.Enabled = false;
                toolStripBtnForward.Enabled = false;
                if (this.panel_Body.Controls.Count > 0)
                {
                    this.panel_Body.Controls.Clear();
                }
                this.panel_Body.Controls.Add(f_objPartBusyCntrl);
                backgroundWorkerScan.CancelAsync();

            }
            else
            {
                this.panel_Body.Controls.Remove(nonFlickerSplitContainer_Navigate);
                if (m_objSrchUsrCntrl != null)
                {
                    m_objSrchUsrCntrl.ClearDataView();
                }
                Common._SearchItemCount = 0;
                Common._folderItemCount = 0;
                this.toolStrpBtnRefresh.Enabled = true;
                this.panel_Body.Controls.Add(m_partView);
            }
            // Both trees and the explore grid are emptied on either path, so returning to the
            // partition view drops every opened source from the UI.
            sysTreeViewExplore.Nodes.Clear();
            sysTreeViewSearch.Nodes.Clear();
            m_objExploreUsrCntrl.ClearDataView();
          
            
            // The partition view uses a fixed, non-maximizable border, with bounds set by
            // SetFormBounds. Forward restores a sizable border.
            FormBorderStyle = FormBorderStyle.FixedSingle;
            SetFormBounds();
            this.toolStripBtn_Extract.Visible = false;
            this.ExtractToolStripMenuItem.Visible = false;
            this.MaximizeBox = false;
            this.panel_Body.Focus();
            this.sysPanelBottomPicture.Visible = false;
            sysLabelDeleted.Visible = false;
            sysPanelBottomDeleted.Visible = false;
            sysLabelScanning.Visible = false;
            toolStripBtnBack.Enabled = false;
            // Back and Forward toggle each other, so only one of them is enabled after either
            // runs.
            toolStripBtnForward.Enabled = true;
        
          
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void toolStripBtnForward_Click(object sender, EventArgs e)
        {
            // Reverses Back: the split container replaces the partition view, and the extraction
            // controls and bottom panels return.
            this.panel_Body.Controls.Remove(m_partView);
            this.panel_Body.Controls.Add(nonFlickerSplitContainer_Navigate);
            this.sysPanelBottomPicture.Visible = true;
            this.toolStripBtn_Extract.Visible = true;
            this.ExtractToolStripMenuItem.Visible = true;
            this.sysLabelDeleted.Visible = true;
            this.toolStrpBtnRefresh.Enabled = false;
            this.sysPanelBottomDeleted.Visible = true;
            if (m_objExploreUsrCntrl != null)
            {
                // Both grids are emptied and their header check box images are reset to false, so
                // no earlier selection carries over.
                m_objExploreUsrCntrl.ClearDataView();
                m_objExploreUsrCntrl.SetHeaderCheckBoxImage(false);
            }
            if (m_objSrchUsrCntrl != null)
            {
                m_objSrchUsrCntrl.SetHeaderCheckBoxImage(false);
                m_objSrchUsrCntrl.ClearDataView();
            }
            // The scanning label is shown again only when the explore tree still has a root.
            if (this.sysTreeViewExplore.Nodes.Count > 0)
            {
                this.sysLabelScanning.Visible = true;
            }

            
            
            FormBorderStyle = FormBorderStyle.Sizable;
            MaximizeBox = true;
            toolStripBtnBack.Enabled = true;
            toolStripBtnForward.Enabled = false;
            this.panel_Body.Focus();
        }

        /// <summary>
        /// set count to the status label
        /// </summary>
        /// <param name="RowsCount"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void setLabelCountForFolder(int RowsCount)
        {
            try
            {
                // The count goes both to the label and to the shared Common field; a count of 42
                // shows "Item Count: 42". Unlike the search variant, this does not make the label
                // visible.
                this.sysLabelScanning.Text = "Item Count: " + RowsCount;
                Common._folderItemCount = RowsCount;
            }
            catch (Exception e)
            {
                LogError(e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void setLabelCountForSearchResult(int RowsCount)
        {
            try
            {
                // Search counts also force the label visible, because the label may have been
                // hidden by Back.
                this.sysLabelScanning.Visible = true;
                this.sysLabelScanning.Text = "Item Count: " + RowsCount;
                Common._SearchItemCount = RowsCount;
            }
            catch (Exception e)
            {
                LogError(e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void setLabelLoadingForSearchResult()
        {
            try
            {
                // Only the text changes here; the label's visibility is left as it is.
                this.sysLabelScanning.Text = "Loading....";
            }
            catch (Exception e)
            {
                LogError(e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void UpdateDatabaseForFolderID()
        {
            try
            {
                // Folder IDs are written only outside scan-loading mode; each ID is inserted and
                // then the END_OF_FOLDERS entry is added after them.
                if (!m_ObjScanLoadingMode)
                {
                // Each ID is inserted in list order.
                foreach (long lngID in m_lstOfFolders)
                {
                    m_objHelper.m_ObjManager.InsertIntoFolderItem(lngID);
                }
                m_objHelper.m_ObjManager.InsertIntoFolderItem(DataBaseManager.END_OF_FOLDERS);
                }
            }
            catch (Exception e)
            {
                LogError(e);
            }
            finally
            {
                // The list is emptied in every case: after a write, in scan-loading mode where
                // nothing was written, and after a logged failure. IDs not written by then are not
                // kept for a later call.
                m_lstOfFolders.Clear();
            }
        }
    }
}
