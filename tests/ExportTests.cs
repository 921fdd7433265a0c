/*
 * Tests the program's export of a sample VHDX from start to finish. The constructor builds the
 * main form once and opens and scans the image through the manager; a reader of the test's own
 * also scans the disk to map paths to files and folders. Files and Folders turn those paths into
 * IDs that carry the manager's reader ID. Extract passes them to the presenter's Extract, writing
 * into a fresh folder, and AssertTree checks the output against bytes and times read by the test's
 * reader. Shown runs an action while a timer records and closes each new dialog. All tests share
 * the static state built under the lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TORTEZA.FileSystemItems;
using TORTEZA.Storage;
using Xunit;
using DiskReader = PrinoVex.Storage.StorageReader;

namespace TORTEZA.FileSystemUIComponent.Tests
{
    /// <summary>
    /// Extract: the demo gate of the program, and behind it the export (the presenter's Extract as the export
    /// worker runs it, the manager's SaveFile and SaveFolder) of the sample VHDX opened as the Open button opens it.
    /// </summary>
    public class ExportTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the constructor runs each time; this lock,
        /// together with the s_frmMain check, lets only one run do the setup.
        /// </summary>
        private static readonly object s_objLock = new object();
        /// <summary>
        /// Assigned only as the last step of setup, so it also marks setup as done; if setup
        /// throws, it stays null and the next test tries again.
        /// </summary>
        private static FileSystemUIComponent s_frmMain;
        /// <summary>
        /// The key that opening the image added to Common._readerIdAndFileName, which is the
        /// manager's ID for the opened file.
        /// </summary>
        private static string s_strReaderID;
        /// <summary>
        /// Read by AssertTree for the expected bytes, apart from the manager's reader that the
        /// export uses.
        /// </summary>
        private static DiskReader s_objDisk;
        /// <summary>
        /// Keyed by the FolderPath each found item carries, which the tests pass as paths such as
        /// \Documents\notes.txt.
        /// </summary>
        private static Dictionary<string, SysFile> s_dicFiles;
        private static Dictionary<string, SysFolder> s_dicFolders;
        /// <summary>
        /// Deleted once at setup; each Extract makes its own subfolder in it.
        /// </summary>
        private static readonly string s_strOut = Path.Combine(Path.GetTempPath(), "ExportTests");

        /// <summary>
        /// Once: the main form (not shown) with its texts read and the disks listed as at Load, the sample VHDX opened and
        /// scanned; and, from a reader of the test's own, the files and folders of the sample disk by path.
        /// </summary>
        public ExportTests()
        {
            lock (s_objLock)
            {
                if (s_frmMain != null)
                {
                    return;
                }
                if (Directory.Exists(s_strOut))
                {
                    Directory.Delete(s_strOut, true);
                }
                string l_strVhdx = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-disk.vhdx");
                List<string> l_lstOpen = new List<string> { l_strVhdx };
                FileSystemUIComponent l_frmMain = new FileSystemUIComponent();
                // As the Extract button makes it; Extract asks it for a cancel between items.
                l_frmMain.m_objExportWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
                // Labels are read and disks listed before the open, in the same order as Load does
                // them.
                FileSystemUIComponentPresenter.GetPresenterInstance().ReadFormLabelsFromResourceFile();
                Assert.NotNull(ViewModelManager.GetManagerInstance().GetPartitionsFromDisk());
                // A snapshot of the keys taken before the open, so that Single below finds the one
                // key it added; Single throws if the open added none or more than one.
                List<string> l_lstReaders = Common._readerIdAndFileName.Keys.ToList();
                Assert.True(ViewModelManager.GetManagerInstance().ProcessPartitions(ref l_lstOpen));
                s_strReaderID = Common._readerIdAndFileName.Keys.Except(l_lstReaders).Single();

                s_objDisk = new DiskReader(new StorageParams { FileSystemReaderParams = new FileSystemReaderParams() });
                s_dicFiles = new Dictionary<string, SysFile>();
                s_dicFolders = new Dictionary<string, SysFolder>();
                // Both handlers are subscribed before Scan so that each found item lands in the
                // maps; a path found twice keeps its last item.
                s_objDisk.eFileFound += f => s_dicFiles[f.FolderPath] = f;
                s_objDisk.eFolderFound += f => s_dicFolders[f.FolderPath] = f;
                // Single requires the scanned disk to have exactly one partition.
                Assert.True(s_objDisk.Scan(new FSReaderScanParams { CurrentPartitionInfoToScan = s_objDisk.GetPartitions().Single() }));
                s_frmMain = l_frmMain;
            }
        }

        /// <summary>
        /// The ID as the grid and the tree give it: numbers, and the opened file's reader ID.
        /// </summary>
        private static FolderID ID(FolderID p_objID)
        {
            // Keeps the node number and partition offset but swaps in the manager's reader ID, so
            // the export finds the item through the manager's reader and not through s_objDisk's.
            return new FolderID { FolderNodeNumber = p_objID.FolderNodeNumber, PartitionID = new PartitionId { PartitionIdOrOffset = p_objID.PartitionID.PartitionIdOrOffset, ReaderId = s_strReaderID } };
        }

        private static List<KeyValuePair<FileID, string>> Files(params string[] p_arrPaths)
        {
            // The parent folder ID is rewritten the same way; a path that was not scanned throws
            // KeyNotFoundException, and a path may be repeated.
            return p_arrPaths.Select(p => new KeyValuePair<FileID, string>(new FileID { FileNodeNumber = s_dicFiles[p].FileID.FileNodeNumber, ParentFolderID = ID(s_dicFiles[p].FileID.ParentFolderID) }, p)).ToList();
        }

        private static List<KeyValuePair<FolderID, string>> Folders(params string[] p_arrPaths)
        {
            return p_arrPaths.Select(p => new KeyValuePair<FolderID, string>(ID(s_dicFolders[p].FolderID), p)).ToList();
        }

        /// <summary>
        /// Runs the export as the export worker does, to a new folder (the last run's are kept until the next).
        /// </summary>
        private static bool Extract(out string p_strDest, List<KeyValuePair<FileID, string>> p_lstFiles, List<KeyValuePair<FolderID, string>> p_lstFolders)
        {
            // A new GUID subfolder ("N" format: 32 hex digits, no dashes) keeps runs from writing
            // over each other.
            p_strDest = Path.Combine(s_strOut, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(p_strDest);
            // Cleared before each run, so the export starts unstopped whatever an earlier test
            // left in it.
            FileSystemUIComponentPresenter.GetPresenterInstance().m_StopExtract = false;
            // The parameters reach Extract as the DoWorkEventArgs argument; either list may be
            // null.
            return FileSystemUIComponentPresenter.GetPresenterInstance().Extract(new DoWorkEventArgs(new Common.ExportParams { strDestPath = p_strDest, listFileIdsAndPath = p_lstFiles, listFolderIdsAndPath = p_lstFolders }));
        }

        /// <summary>
        /// The files under the destination are exactly the expected ones ("\"-path there, source path), each
        /// with the source's bytes and modified time.
        /// </summary>
        private static void AssertTree(string p_strDest, params string[] p_arrExpected)
        {
            // Each path is made relative and uses backslashes; for example
            // dest/Documents/notes(1).txt becomes \Documents\notes(1).txt, which matches the
            // expected form on any OS.
            List<string> l_lstOut = Directory.GetFiles(p_strDest, "*", SearchOption.AllDirectories).Select(f => f.Substring(p_strDest.Length).Replace(Path.DirectorySeparatorChar, '\\')).OrderBy(f => f).ToList();
            // Even positions hold output paths and odd positions their source paths; comparing the
            // sorted lists checks the exact set of files, counts included.
            Assert.Equal(p_arrExpected.Where((p, i) => i % 2 == 0).OrderBy(f => f), l_lstOut);
            for (int i = 0; i < p_arrExpected.Length; i += 2)
            {
                string l_strOut = p_strDest + p_arrExpected[i].Replace('\\', Path.DirectorySeparatorChar);
                SysFile l_objFile = s_dicFiles[p_arrExpected[i + 1]];
                byte[] l_arrData;
                // The read must return the full ActualSize; the int cast limits this check to
                // files under 2 GB.
                Assert.Equal(l_objFile.ActualSize, s_objDisk.Read(l_objFile.FileID, out l_arrData, 0, (int)l_objFile.ActualSize));
                Assert.Equal(l_arrData, File.ReadAllBytes(l_strOut));
                // Both times are compared in UTC, so the local time zone does not matter.
                Assert.Equal(l_objFile.Modified.ToUniversalTime(), File.GetLastWriteTimeUtc(l_strOut));
            }
        }

        [Fact]
        public void Files_ComeOutUnderTheirFolders_WithTheirBytesAndDates_ARepeatNumbered()
        {
            string l_strDest;
            // notes.txt is given twice; the second copy must come out as notes(1).txt, and both
            // copies are checked against the same source.
            Assert.True(Extract(out l_strDest, Files("\\Documents\\notes.txt", "\\Pictures\\photo.bmp", "\\Documents\\notes.txt", "\\Documents\\sparse.bin"), null));
            AssertTree(l_strDest, "\\Documents\\notes.txt", "\\Documents\\notes.txt", "\\Documents\\notes(1).txt", "\\Documents\\notes.txt",
                       "\\Documents\\sparse.bin", "\\Documents\\sparse.bin", "\\Pictures\\photo.bmp", "\\Pictures\\photo.bmp");
        }

        [Fact]
        public void Folder_WithCheckedSubfolder_ComesOutAsTheSameTree_DeletedFileIncluded_ThenFoldersListAgain()
        {
            string l_strDest;
            // Letters is checked along with its parent, yet the expected tree holds letter.txt
            // once, and the deleted file is expected as well.
            Assert.True(Extract(out l_strDest, null, Folders("\\Documents", "\\Documents\\Letters")));
            AssertTree(l_strDest, "\\Documents\\Annual Report.txt", "\\Documents\\Annual Report.txt", "\\Documents\\deleted.txt", "\\Documents\\deleted.txt",
                       "\\Documents\\notes.txt", "\\Documents\\notes.txt", "\\Documents\\sparse.bin", "\\Documents\\sparse.bin",
                       "\\Documents\\Letters\\letter.txt", "\\Documents\\Letters\\letter.txt");
            // The manager's m_SaveFile flag must be false again once the folder export has
            // finished.
            Assert.False(ViewModelManager.GetManagerInstance().m_SaveFile);
        }

        [Fact]
        public void Stop_DuringAFolder_EndsTheExport()
        {
            // The manager's private reader map is reached by reflection, to hook the reader that
            // the export reads through.
            IStorageReader l_objReader = ((Dictionary<string, IStorageReader>)typeof(ViewModelManager).GetField("m_dictReaderIDToReaderObjMap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ViewModelManager.GetManagerInstance()))[s_strReaderID];
            // Pressed once the manager has written the first file it was given.
            FileFound l_delStop = f => s_frmMain.m_objExportProgress_eExportStopBtnClicked();
            // Removed in finally so that the hook cannot stop exports in later tests, even if the
            // assertion fails.
            l_objReader.eFileFound += l_delStop;
            string l_strDest;
            try
            {
                // A stopped export returns false.
                Assert.False(Extract(out l_strDest, null, Folders("\\Documents", "\\Documents\\Letters")));
            }
            finally
            {
                l_objReader.eFileFound -= l_delStop;
            }
            // Exactly one file is written, so the stop takes effect before the second file.
            Assert.Single(Directory.GetFiles(l_strDest, "*", SearchOption.AllDirectories));
            Assert.False(ViewModelManager.GetManagerInstance().m_SaveFile);
        }

        [Fact]
        public void ExtractInTheDemo_ShowsThePurchaseMessageWithTheBuyLink_AndNothingElse()
        {
            // The test holds only in a demo build.
            Assert.True(Common.IsDemoVersion);
            // Single requires the click to open exactly one dialog; the button is private, so it
            // is reached by reflection.
            string l_strShown = Assert.Single(Shown(() => ((ToolStripButton)typeof(FileSystemUIComponent).GetField("toolStripBtn_Extract", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(s_frmMain)).PerformClick()));
            // The prefix is the dialog's type name, in the format that Shown records.
            Assert.StartsWith("LinkAlertForm:", l_strShown);
            string l_strMessage = FileSystemUIComponentPresenter.GetPresenterInstance().GetResourceName("FILESYSTEMUICOMPONENT_PURCHASE_PRO_VERSION");
            Assert.NotEmpty(l_strMessage);
            Assert.Contains(l_strMessage, l_strShown);
            Assert.Contains(Common.MessageBoxLinkText, l_strShown);
        }

        [Fact]
        public void AnExportThatThrows_ShowsItsError_NotTheCompletion()
        {
            // The export worker ends so when reading the source fails.
            typeof(FileSystemUIComponent).GetField("m_objExportProgress", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(s_frmMain, new View.ExportProgressView());
            s_frmMain.m_ObjStrDestPath = s_strOut;
            // The arguments are result null, an error set, and not cancelled.
            RunWorkerCompletedEventArgs l_objEnd = new RunWorkerCompletedEventArgs(null, new IOException("The source could not be read."), false);
            string l_strShown = Assert.Single(Shown(() => typeof(FileSystemUIComponent).GetMethod("m_objExportWorker_RunWorkerCompleted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(s_frmMain, new object[] { null, l_objEnd })));
            Assert.Contains("The source could not be read.", l_strShown);
        }

        /// <summary>
        /// Runs the action, reading and closing each dialog it opens.
        /// </summary>
        private static List<string> Shown(Action p_delAction)
        {
            List<string> l_lstShown = new List<string>();
            // Forms open before the action are excluded, so only dialogs it raises are counted.
            List<Form> l_lstOpenBefore = Application.OpenForms.Cast<Form>().ToList();
            // A Windows Forms timer ticks through the message loop that a modal dialog runs, so it
            // can close the dialog while the action is still blocked in it; disposing the timer
            // stops it.
            using (Timer l_objCloser = new Timer { Interval = 200 })
            {
                l_objCloser.Tick += (s, e) =>
                {
                    // ToList copies the forms first, because closing a form changes OpenForms
                    // during the loop.
                    foreach (Form l_frmOpen in Application.OpenForms.Cast<Form>().Except(l_lstOpenBefore).ToList())
                    {
                        // Mono's message box draws its text, which it keeps in msgbox_text.
                        FieldInfo l_objMessage = l_frmOpen.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        l_lstShown.Add(l_frmOpen.GetType().Name + ":" + Texts(l_frmOpen) + (l_objMessage == null ? "" : l_objMessage.GetValue(l_frmOpen)));
                        l_frmOpen.Close();
                    }
                };
                l_objCloser.Start();
                p_delAction();
            }
            return l_lstShown;
        }

        private static string Texts(Control p_objControl)
        {
            // Walks the controls depth first; for example, a form "A" with one child "B" that has
            // no children gives "A|B|".
            return p_objControl.Text + "|" + string.Join("|", p_objControl.Controls.Cast<Control>().Select(Texts));
        }
    }
}
