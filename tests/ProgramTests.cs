/*
 * Runs the main window end to end on the configured disk and checks what it shows and stores. This
 * covers the partition list, normal and formatted scans and the saved tree, reloading a previous
 * scan, file listing and preview extraction, the grid's header check box, search, and opening a
 * VHDX. Private handlers and fields are reached by reflection, and PumpUntil drives the message
 * loop until background work has ended. Each test deletes the Storage folder and starts a new
 * window. Start, Field and PumpUntil are internal static helpers that the command tests share.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SYSLocalLibrary;
using TORTEZA.FileSystemItems;
using TORTEZA.FileSystemUIComponent.Classes;
using TORTEZA.FileSystemUIComponent.View;
using TORTEZA.Storage;
using Xunit;

// The program's presenter and view model are singletons bound to one main window: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TORTEZA.FileSystemUIComponent.Tests
{
    /// <summary>
    /// The main window as the program starts it, on the sample disk: start, partition list, scans, saved scans, opening a VHDX.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// Not readonly, because the check-box test disposes this window and starts another after
        /// changing a setting.
        /// </summary>
        private FileSystemUIComponent m_objForm;

        public ProgramTests()
        {
            // Deleting Storage removes scans saved by earlier tests. A first scan then finds no
            // previous one, and the load-previous question appears only in the test that scans
            // twice.
            if (Directory.Exists("Storage"))
                Directory.Delete("Storage", true);
            m_objForm = Start();
        }

        public void Dispose()
        {
            // Disposes whichever window the test ended with, including a replacement started
            // inside the test.
            m_objForm.Dispose();
        }

        /// <summary>
        /// Shows a new main window and waits until it lists the partitions.
        /// </summary>
        internal static FileSystemUIComponent Start()
        {
            FileSystemUIComponent l_objForm = new FileSystemUIComponent();
            l_objForm.Show();
            // The null check comes first so Parent is never read from a missing field. The window
            // counts as ready once the partition view has been placed in a container.
            PumpUntil(() => Field<PartitionViewUsrCntrl>(l_objForm, "m_partView") != null && Field<PartitionViewUsrCntrl>(l_objForm, "m_partView").Parent != null);
            return l_objForm;
        }

        internal static T Field<T>(object p_objOwner, string p_strName)
        {
            // Looks only at fields declared on the runtime type, public or not. A wrong name or a
            // field of a base class makes GetField return null and GetValue throw, and a wrong T
            // fails the cast.
            return (T)p_objOwner.GetType().GetField(p_strName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(p_objOwner);
        }

        internal static void PumpUntil(Func<bool> p_objDone)
        {
            // Waits at most 600 rounds of 20 ms, about 12 seconds plus the time DoEvents takes. It
            // then asserts the condition once more, so a timeout fails the test instead of passing
            // silently.
            for (int i = 0; i < 600 && !p_objDone(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(p_objDone());
        }

        private PartitionInfo SamplePartition()
        {
            // m_PartInfo is read as a public field. Single requires the configured disks to yield
            // exactly one partition and fails otherwise.
            return ((PartitionInfo[])typeof(PartitionViewUsrCntrl).GetField("m_PartInfo").GetValue(Field<PartitionViewUsrCntrl>(m_objForm, "m_partView"))).Single();
        }

        /// <summary>
        /// Starts a scan as the partition view's Scan or Formatted Scan button does, and waits for its end.
        /// </summary>
        private TreeNode Scan(bool p_blFormatted)
        {
            string l_strHandler = p_blFormatted ? "m_partView_eGetPartitionFormattedScan" : "m_partView_eGetPartitionForScan";
            // Invokes the form's handler directly with the one sample partition, bypassing the
            // partition view's buttons.
            typeof(FileSystemUIComponent).GetMethod(l_strHandler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m_objForm, new object[] { SamplePartition() });
            return ScannedRoot();
        }

        /// <summary>
        /// Waits for the end of the scan that was started, and returns the root of its tree.
        /// </summary>
        private TreeNode ScannedRoot()
        {
            // IsBusy turning false marks the end of the worker, and the non-empty tree keeps
            // Nodes[0] from being read before the tree is filled. The extra DoEvents handles
            // messages still queued when the wait ends.
            PumpUntil(() => !Field<System.ComponentModel.BackgroundWorker>(m_objForm, "backgroundWorkerScan").IsBusy && Field<TreeView>(m_objForm, "sysTreeViewExplore").Nodes.Count > 0);
            Application.DoEvents();
            return Field<TreeView>(m_objForm, "sysTreeViewExplore").Nodes[0];
        }

        private static TreeNode Node(TreeNode p_objRoot, string p_strPath)
        {
            TreeNode l_objNode = p_objRoot;
            // Walks a backslash-separated path one level at a time and matches node Text exactly.
            // For example, 'Root\\Documents\\Letters' needs exactly one Root under the start node,
            // one Documents under it and one Letters under that; Single fails on none or several.
            foreach (string l_strName in p_strPath.Split('\\'))
                l_objNode = l_objNode.Nodes.Cast<TreeNode>().Single(n => n.Text == l_strName);
            return l_objNode;
        }

        [Fact]
        public void StartShowsTheDemoTitleResourceCaptionsAndThePartitionList()
        {
            Assert.Equal("TORTEZA Disk Viewer v1.0 (Demo Version)", m_objForm.Text);
            ClassResourceManager l_objResources = new ClassResourceManager("TORTEZA.FileSystemUIComponent.FileSystemUIComponent", typeof(FileSystemUIComponent).Assembly);
            // The expected caption is the English resource string followed by six spaces and the
            // shortcut hint.
            Assert.Equal(l_objResources.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_OPEN", "en") + "      (Alt+O)", Field<ToolStripMenuItem>(m_objForm, "scanFileToolStripMenuItem").Text);
            // driveLstView is searched recursively through the partition view's children. Each
            // item reads as its group header, a colon and its text, and exactly one item is
            // expected.
            ListView l_objList = Field<PartitionViewUsrCntrl>(m_objForm, "m_partView").Controls.Find("driveLstView", true).OfType<ListView>().Single();
            Assert.Equal(new[] { "Hard Disk Drives: SAMPLE (C:)" }, l_objList.Items.Cast<ListViewItem>().Select(i => i.Group.Header + ": " + i.Text));
        }

        [Fact]
        public void ScanShowsTheFoldersDeletedOnesRedAndSavesTheFoldersThatHoldFiles()
        {
            TreeNode l_objRoot = Scan(false);
            Assert.Equal("SAMPLE (C:)", l_objRoot.Text);
            // The root's children are compared in name order, so the order of the tree does not
            // matter.
            Assert.Equal(new[] { "Archive", "Documents", "Pictures", "Removed" }, Node(l_objRoot, "Root").Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(n => n));
            Assert.Equal(Color.Red, Node(l_objRoot, "Root\\Removed").ForeColor);
            // Letters is bold and Archive is not. The saved-scan check below ties bold to the
            // folders stored as holding files.
            Assert.True(Node(l_objRoot, "Root\\Documents\\Letters").NodeFont.Bold);
            // The font style is the failure message, so a failing run shows what style Archive
            // had.
            Assert.False(Node(l_objRoot, "Root\\Archive").NodeFont.Bold, Node(l_objRoot, "Root\\Archive").NodeFont.Style.ToString());
            // Lost must not appear after a normal scan. The formatted-scan test expects it.
            Assert.DoesNotContain(Node(l_objRoot, "Root").Nodes.Cast<TreeNode>(), n => n.Text == "Lost");

            // The saved scan holds the folders that hold files, and loads back as the program loads it.
            DataTable l_dtSaved = new DataBaseManager().getAllFolderItemContent(SamplePartition().PartitionID, ScanType.Normal);
            // Column 0 of each saved row is read as a long and compared with the node Name, which
            // holds the folder's record number as text.
            List<long> l_lstSaved = l_dtSaved.Rows.Cast<DataRow>().Select(r => (long)r[0]).ToList();
            Assert.Contains(long.Parse(Node(l_objRoot, "Root\\Documents\\Letters").Name), l_lstSaved);
            Assert.DoesNotContain(long.Parse(Node(l_objRoot, "Root\\Archive").Name), l_lstSaved);
        }

        [Fact]
        public void ScanningAgainOffersThePreviousScanAndYesLoadsItWithTheSameBoldFolders()
        {
            Scan(false);
            List<string> l_lstAsked = new List<string>();
            // The question is a modal dialog. A Windows Forms timer ticks on the UI thread even
            // while that dialog runs its own message loop, so the tick can press its button.
            using (System.Windows.Forms.Timer l_objAnswer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                // Answers Yes to the question ("Would you like to Load from previous scan ?") the second scan asks.
                l_objAnswer.Tick += (s, e) =>
                {
                    foreach (Form l_frmOpen in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        // Records the button captions of every modal form joined by '|'. This lets
                        // the test check that exactly one question was asked and that it offered
                        // Yes and No.
                        l_lstAsked.Add(string.Join("|", l_frmOpen.Controls.OfType<Button>().Select(b => b.Text)));
                        l_frmOpen.Controls.OfType<Button>().Single(b => b.Text == "Yes").PerformClick();
                    }
                };
                l_objAnswer.Start();
                // Clearing the tree first makes ScannedRoot wait for the reloaded nodes instead of
                // returning the old tree at once.
                Field<TreeView>(m_objForm, "sysTreeViewExplore").Nodes.Clear();
                TreeNode l_objRoot = Scan(false);
                Assert.Equal(new[] { "Yes|No" }, l_lstAsked);
                // The status label reading 'Loading : 100%' is what the test takes as evidence
                // that the saved scan was loaded.
                Assert.Equal("Loading : 100%", Field<Control>(m_objForm, "sysLabelScanning").Text);
                Assert.True(Node(l_objRoot, "Root\\Documents\\Letters").NodeFont.Bold);
                Assert.False(Node(l_objRoot, "Root\\Archive").NodeFont.Bold);
            }
        }

        [Fact]
        public void AfterRefreshOfAFocusedListTheClickedScanButtonScansItsPartition()
        {
            // The list is focused before the Refresh handler runs. The test then waits until the
            // rebuilt partition view is in a container again.
            Field<PartitionViewUsrCntrl>(m_objForm, "m_partView").Controls.Find("driveLstView", true).Single().Focus();
            typeof(FileSystemUIComponent).GetMethod("toolStrpBtnRefresh_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m_objForm, new object[] { null, EventArgs.Empty });
            PumpUntil(() => Field<PartitionViewUsrCntrl>(m_objForm, "m_partView").Parent != null);
            // m_listButton must hold exactly one button for the single sample partition.
            Button l_btnScan = Field<List<Button>>(Field<PartitionViewUsrCntrl>(m_objForm, "m_partView"), "m_listButton").Single();
            // A left click as the window system sends it.
            MethodInfo l_objWndProc = typeof(Button).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            // 0x201 and 0x202 are the Win32 left-button down and up messages; wParam 1 marks the
            // left button held on the down message. lParam packs the point as (Y << 16) | X, so
            // (5, 5) falls inside the button.
            foreach (int l_iMessage in new[] { 0x201, 0x202 })
                l_objWndProc.Invoke(l_btnScan, new object[] { Message.Create(l_btnScan.Handle, l_iMessage, (IntPtr)(l_iMessage == 0x201 ? 1 : 0), (IntPtr)((5 << 16) | 5)) });
            Assert.Equal("SAMPLE (C:)", ScannedRoot().Text);
        }

        [Fact]
        public void RightClickOnAPartitionShowsTheMenuWhoseScanEntryScansIt()
        {
            ListView l_objList = Field<PartitionViewUsrCntrl>(m_objForm, "m_partView").Controls.Find("driveLstView", true).OfType<ListView>().Single();
            // A right click on the partition's icon as the window system sends it to the list's item area, then a mouse move.
            Control l_objItems = Field<Control>(l_objList, "item_control");
            // The point lies 10 pixels into the first item in list coordinates and is converted to
            // item_control's client coordinates. The cursor is moved there as well.
            Point l_ptItem = l_objItems.PointToClient(l_objList.PointToScreen(l_objList.Items[0].Bounds.Location + new Size(10, 10)));
            Cursor.Position = l_objItems.PointToScreen(l_ptItem);
            MethodInfo l_objWndProc = l_objItems.GetType().GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            // 0x204 and 0x205 are the Win32 right-button down and up messages, with wParam 2
            // marking the right button on the down message. 0x200 is a mouse move. lParam packs
            // the client point as (Y << 16) | X.
            foreach (int l_iMessage in new[] { 0x204, 0x205, 0x200 })
                l_objWndProc.Invoke(l_objItems, new object[] { Message.Create(l_objItems.Handle, l_iMessage, (IntPtr)(l_iMessage == 0x204 ? 2 : 0), (IntPtr)((l_ptItem.Y << 16) | l_ptItem.X)) });
            // Waits until the list has a context menu and it is visible, then clicks its single
            // entry captioned Scan.
            PumpUntil(() => l_objList.ContextMenuStrip != null && l_objList.ContextMenuStrip.Visible);
            l_objList.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Scan").PerformClick();
            Assert.Equal("SAMPLE (C:)", ScannedRoot().Text);
        }

        [Fact]
        public void FormattedScanFindsTheRecordsTheMftNoLongerLists()
        {
            // Started while a normal scan still runs: that one is stopped and the formatted scan runs in its place.
            typeof(FileSystemUIComponent).GetMethod("m_partView_eGetPartitionForScan", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m_objForm, new object[] { SamplePartition() });
            TreeNode l_objRoot = Scan(true);
            // Lost, absent after a normal scan, appears bold here.
            Assert.True(Node(l_objRoot, "Root\\Lost").NodeFont.Bold);
            // A formatted scan is stored in its own file in Storage, named by the partition's id
            // or offset followed by _Formatted.
            Assert.True(File.Exists(Path.Combine("Storage", SamplePartition().PartitionID.PartitionIdOrOffset + "_Formatted.sqlite")));
        }

        /// <summary>
        /// Clicks a node of the explore tree as the mouse does, and waits for its files to be listed.
        /// </summary>
        private DataTable ClickFolder(TreeNode p_objNode)
        {
            // The click lands 2 pixels inside the node's bounds, so a hit test at that point finds
            // this node.
            Rectangle l_rctBounds = p_objNode.Bounds;
            typeof(FileSystemUIComponent).GetMethod("sysTreeViewExplore_MouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(m_objForm, new object[] { p_objNode.TreeView, new MouseEventArgs(MouseButtons.Left, 1, l_rctBounds.X + 2, l_rctBounds.Y + 2, 0) });
            // The test waits until the tree is enabled again before reading the explore control's
            // table.
            PumpUntil(() => p_objNode.TreeView.Enabled);
            Application.DoEvents();
            return m_objForm.m_objExploreUsrCntrl.getDataSource();
        }

        [Fact]
        public void ClickingAFolderListsItsFilesWithTheirCountAndARowPreviewExtractsTheFile()
        {
            TreeNode l_objRoot = Scan(false);
            // The folders are expanded so nodes below the root are laid out and have bounds for
            // ClickFolder's click.
            l_objRoot.ExpandAll();
            DataTable l_dtFiles = ClickFolder(Node(l_objRoot, "Root\\Documents"));
            Assert.Equal(new[] { "Annual Report.txt", "deleted.txt", "notes.txt", "sparse.bin" }, l_dtFiles.Rows.Cast<DataRow>().Select(r => (string)r["Name"]).OrderBy(n => n));
            Assert.Equal("Item Count: 4", Field<Control>(m_objForm, "sysLabelScanning").Text);
            Assert.True(l_dtFiles.Rows.Cast<DataRow>().Single(r => (string)r["Name"] == "deleted.txt")["IsDeleted"].Equals(true));
            // Sizes are read in name order: Annual Report.txt 7, deleted.txt 1, notes.txt 1 and
            // sparse.bin 64 KB.
            Assert.Equal(new long[] { 7, 1, 1, 64 }, l_dtFiles.Rows.Cast<DataRow>().OrderBy(r => (string)r["Name"]).Select(r => (long)r["Size (KB)"]));

            // A row click extracts the file for the preview through the form's handler.
            DataRow l_objRow = l_dtFiles.Rows.Cast<DataRow>().Single(r => (string)r["Name"] == "Annual Report.txt");
            // The FileID is rebuilt from the row. ParentFolderNodeNumber holds a FolderID object,
            // so it is cast rather than converted.
            FileID l_objFileID = new FileID { FileNodeNumber = Convert.ToInt64(l_objRow["FileNodeNumber"]), ParentFolderID = (FolderID)l_objRow["ParentFolderNodeNumber"] };
            // The third slot stands for the handler's out parameter: Invoke writes the extracted
            // file's path back into it.
            object[] l_arrArgs = { l_objFileID, "Annual Report.txt", null };
            typeof(FileSystemUIComponent).GetMethod("m_objExploreUsrCntrl_eExtractFile", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m_objForm, l_arrArgs);
            string l_strText = File.ReadAllText((string)l_arrArgs[2]);
            // The file holds 7680 characters. At one byte each that is 7.5 KB, which the list
            // above shows as 7.
            Assert.Equal(7680, l_strText.Length);
            Assert.StartsWith("Annual report line 0001", l_strText);

            // The root folder lists the files at the top of the partition.
            Assert.Contains("readme.txt", ClickFolder(Node(l_objRoot, "Root")).Rows.Cast<DataRow>().Select(r => (string)r["Name"]));
        }

        /// <summary>
        /// A reader whose one file, of 600,000 bytes, gives its first 512,000 bytes and then fails, as a disk read error does.
        /// </summary>
        private class FailingReader : IStorageReader
        {
            /// <summary>
            /// None of the events is ever raised, so add and remove do nothing.
            /// </summary>
            public event FileFound eFileFound { add { } remove { } }
            public event FolderFound eFolderFound { add { } remove { } }
            public event PartitionFound ePartitionFound { add { } remove { } }
            public event UpdateProgress eUpdatePercent { add { } remove { } }
            public string ReaderID { get { return "failing"; } }
            public string FilePath { get { return null; } }
            public SysFile FileToPreview { get; set; }
            public PartitionInfo[] GetPartitions() { return null; }
            public bool Scan(FSReaderScanParams p_objParams) { return false; }
            public void StopScan() { }
            public void GetRootDirectoryFiles() { }
            public void GetFolderFiles(FolderID p_objFolderID) { }
            /// <summary>
            /// GetFiles reports one file of 600,000 bytes whatever ids are asked for.
            /// </summary>
            public SysFile[] GetFiles(FileID[] p_arrFileIDs) { return new[] { new SysFile { Name = "big.bin", ActualSize = 600000 } }; }
            public void Search(SearchReaderParams p_objParams) { }

            public int Read(FileID p_objFileID, out byte[] p_arrData, long p_lngOffset, int p_intCount)
            {
                // A read at offset 0 returns zeros of the asked length, and any later offset
                // throws. A file longer than one read therefore fails after its first chunk.
                if (p_lngOffset > 0)
                    throw new IOException("The disk could not be read.");
                p_arrData = new byte[p_intCount];
                return p_intCount;
            }
        }

        [Fact]
        public void ARowPreviewWhoseReadFailsMidwayGivesNoFile()
        {
            // The reader is added to the view model's map under its ReaderID, and the form's
            // ReaderID field is set to the same key.
            Dictionary<string, IStorageReader> l_dicReaders = Field<Dictionary<string, IStorageReader>>(ViewModelManager.GetManagerInstance(), "m_dictReaderIDToReaderObjMap");
            l_dicReaders["failing"] = new FailingReader();
            typeof(FileSystemUIComponent).GetField("ReaderID", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(m_objForm, "failing");
            string l_strSaved = Path.Combine(Path.GetDirectoryName(typeof(FileSystemUIComponent).Assembly.Location), "TempFolder", "big.bin");
            // Removing any leftover big.bin makes the later check that no file exists meaningful.
            File.Delete(l_strSaved);
            try
            {
                object[] l_arrArgs = { new FileID(), "big.bin", null };
                typeof(FileSystemUIComponent).GetMethod("m_objExploreUsrCntrl_eExtractFile", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m_objForm, l_arrArgs);
                // After the failed read, both a null path and no partial file in TempFolder are
                // required.
                Assert.Null(l_arrArgs[2]);
                Assert.False(File.Exists(l_strSaved));
            }
            finally
            {
                // Runs in finally so that a failed assertion does not leave the reader in the
                // singleton's map for later tests.
                l_dicReaders.Remove("failing");
            }
        }

        /// <summary>
        /// Sets a setting as the program reads it from then on: in the configuration Mono read at start and
        /// keeps (it reads the file no more).
        /// </summary>
        private static void SetSetting(string p_strKey, string p_strValue)
        {
            // configSystem is a private static field of ConfigurationManager, and Configuration is
            // a non-public property of its value.
            object l_objSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Configuration l_objConfig = (Configuration)l_objSystem.GetType().GetProperty("Configuration", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(l_objSystem);
            // The key must already exist: for a missing key the indexer yields null and the
            // assignment throws.
            l_objConfig.AppSettings.Settings[p_strKey].Value = p_strValue;
        }

        [Fact]
        public void CheckingTheListedRowsOneByOneChecksTheHeaderBoxAndUncheckingOneUnchecksIt()
        {
            // The grid has check boxes outside viewer mode: a window started so, the folder listed unchecked.
            SetSetting("IsViewerVHDX", "false");
            try
            {
                // The constructor's window is replaced by one started after the setting changed.
                m_objForm.Dispose();
                m_objForm = Start();
                TreeNode l_objRoot = Scan(false);
                l_objRoot.ExpandAll();
                DataTable l_dtFiles = ClickFolder(Node(l_objRoot, "Root\\Documents"));
                // DataGridView and m_objChkBox are non-public fields of AllPreview; the second is
                // the check box in the grid header.
                DataGridView l_objGrid = (DataGridView)typeof(AllPreview).GetField("DataGridView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_objForm.m_objExploreUsrCntrl);
                CheckBox l_objHeader = (CheckBox)typeof(AllPreview).GetField("m_objChkBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_objForm.m_objExploreUsrCntrl);
                using (System.Windows.Forms.Timer l_objClose = new System.Windows.Forms.Timer { Interval = 100 })
                {
                    // A click on a row also previews its file: the preview is closed.
                    l_objClose.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().ForEach(f => f.Close());
                    l_objClose.Start();
                    // Calling OnCellClick on the column named by a single space stands for a click
                    // on a row's box. The assertions read that same column of the table.
                    Action<int> l_objClickBox = i => typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(l_objGrid, new object[] { new DataGridViewCellEventArgs(l_objGrid.Columns[" "].Index, i) });
                    // Clicking every box once checks all rows, which should check the header box.
                    // Clicking row 1 again unchecks that row and the header box.
                    for (int i = 0; i < l_dtFiles.Rows.Count; i++)
                        l_objClickBox(i);
                    Assert.All(l_dtFiles.Rows.Cast<DataRow>(), r => Assert.Equal(true, r[" "]));
                    Assert.True(l_objHeader.Checked);
                    l_objClickBox(1);
                    Assert.False(l_objHeader.Checked);

                    // The header box checks every row; a row unchecked then unchecks the header box.
                    l_objHeader.Checked = true;
                    Assert.All(l_dtFiles.Rows.Cast<DataRow>(), r => Assert.Equal(true, r[" "]));
                    l_objClickBox(2);
                    Assert.False(l_objHeader.Checked);
                }
            }
            finally
            {
                // Restored in finally so later tests start in viewer mode again.
                SetSetting("IsViewerVHDX", "true");
            }
        }

        [Fact]
        public void SearchListsTheMatchingFilesOfTheCheckedFoldersOnly()
        {
            Scan(false);
            TreeView l_objSearchTree = Field<TreeView>(m_objForm, "sysTreeViewSearch");
            // Only Pictures and Removed are checked. The name text 'o' matches gone.txt, logo.png
            // and photo.bmp there, while notes.txt and Annual Report.txt in the unchecked
            // Documents folder must not be listed.
            Node(l_objSearchTree.Nodes[0], "Root\\Pictures").Checked = true;
            Node(l_objSearchTree.Nodes[0], "Root\\Removed").Checked = true;
            SearchUsrCntrl l_objSearch = m_objForm.m_objSrchUsrCntrl;
            Field<TextBox>(l_objSearch, "m_txtName").Text = "o";
            Field<Button>(l_objSearch, "m_btnSearch").PerformClick();
            // Waits until the search button is enabled again before reading the results.
            PumpUntil(() => Field<Button>(l_objSearch, "m_btnSearch").Enabled);
            Assert.Equal(new[] { "gone.txt", "logo.png", "photo.bmp" }, l_objSearch.getDataSource().Rows.Cast<DataRow>().Select(r => (string)r["Name"]).OrderBy(n => n));
            Assert.Equal("Item Count: 3", Field<Control>(m_objForm, "sysLabelScanning").Text);
        }

        [Fact]
        public void OpeningAVhdxShowsItsPartitionsAndFoldersAndAnotherFileIsRefused()
        {
            ViewModelManager l_objManager = ViewModelManager.GetManagerInstance();
            List<string> l_lstPaths = new List<string> { Path.GetFullPath("sample-disk.vhdx") };
            // The list is passed by ref. A true result means the file was opened, and its tree
            // root is captioned with the file's full path, with the SAMPLE volume beneath it.
            Assert.True(l_objManager.ProcessPartitions(ref l_lstPaths));
            TreeNode l_objRoot = Field<TreeNode>(m_objForm, "m_objRootNodeExplorer");
            Assert.Equal(Path.GetFullPath("sample-disk.vhdx"), l_objRoot.Text);
            Assert.NotNull(Node(l_objRoot, "SAMPLE\\Root\\Documents\\Letters"));
            // A folder of the file, shown as the Open button shows it, is listed by the file's own reader.
            m_objForm.UpdateTreeNodes();
            typeof(FileSystemUIComponent).GetMethod("toolStripBtnForward_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m_objForm, new object[] { null, EventArgs.Empty });
            l_objRoot.ExpandAll();
            DataTable l_dtFiles = ClickFolder(Node(l_objRoot, "SAMPLE\\Root\\Pictures"));
            Assert.Equal(new[] { "logo.png", "photo.bmp" }, l_dtFiles.Rows.Cast<DataRow>().Select(r => (string)r["Name"]).OrderBy(n => n));
            // Every listed row must carry the reader id stored in the root node's Tag, so the rows
            // come from the opened file's reader.
            Assert.All(l_dtFiles.Rows.Cast<DataRow>(), r => Assert.Equal((string)((TagProperies)l_objRoot.Tag).objTag, (string)r["ReaderID"]));

            List<string> l_lstOther = new List<string> { Path.GetFullPath("sample-disk.img") };
            // A second file, here a raw image, is rejected, and ProcessPartitions returns false.
            Assert.False(l_objManager.ProcessPartitions(ref l_lstOther));
        }

        [Fact]
        public void EachPartitionOfAnOpenedFileHoldsItsOwnFolders()
        {
            List<string> l_lstPaths = new List<string> { Path.GetFullPath("sample-disk.vhdx") };
            Assert.True(ViewModelManager.GetManagerInstance().ProcessPartitions(ref l_lstPaths));
            TreeNode l_objRoot = Field<TreeNode>(m_objForm, "m_objRootNodeExplorer");
            // The SAMPLE partition's id is read from the Tag of its node. BETA below takes the
            // next offset with the same reader id.
            PartitionId l_objSample = ((PartitionInfo)((TagProperies)Node(l_objRoot, "SAMPLE").Tag).objTag).PartitionID;

            // A second partition of the file, found after the first: its record numbers are the first's.
            PartitionId l_objBeta = new PartitionId { PartitionIdOrOffset = l_objSample.PartitionIdOrOffset + 1, ReaderId = l_objSample.ReaderId };
            FileSystemUIComponentPresenter l_objPresenter = FileSystemUIComponentPresenter.GetPresenterInstance();
            l_objPresenter.ShowPartitionInfo(new PartitionInfo { PartitionLabel = "BETA", PartitionID = l_objBeta });
            // Root has record number 5 and is its own parent, and Music is 65 under it. Only the
            // partition id tells these folders apart from SAMPLE's.
            l_objPresenter.AddFolder(new SysFolder { Name = "Root", FolderPath = "\\", FolderID = new FolderID { FolderNodeNumber = 5, PartitionID = l_objBeta }, ParentFolderID = new FolderID { FolderNodeNumber = 5, PartitionID = l_objBeta } });
            l_objPresenter.AddFolder(new SysFolder { Name = "Music", FolderPath = "\\Music", FolderID = new FolderID { FolderNodeNumber = 65, PartitionID = l_objBeta }, ParentFolderID = new FolderID { FolderNodeNumber = 5, PartitionID = l_objBeta } });

            // Both the explore and the search tree must keep SAMPLE's four folders and place Music
            // under BETA alone.
            foreach (TreeNode l_objTreeRoot in new[] { l_objRoot, Field<TreeNode>(m_objForm, "m_objRootNodesearch") })
            {
                Assert.Equal(new[] { "Archive", "Documents", "Pictures", "Removed" }, Node(l_objTreeRoot, "SAMPLE\\Root").Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(n => n));
                Assert.NotNull(Node(l_objTreeRoot, "BETA\\Root\\Music"));
            }
        }
    }
}
