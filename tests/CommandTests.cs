/*
 * Tests the main window's keyboard commands and its Exit cleanup. Each fact gets a fresh window
 * from ProgramTests.Start and disposes it afterwards. Keys reach the protected ProcessCmdKey by
 * reflection, and the message queue is pumped after each key so its handlers finish before the
 * checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TORTEZA.FileSystemUIComponent.Classes;
using Xunit;

namespace TORTEZA.FileSystemUIComponent.Tests
{
    /// <summary>
    /// The main window's commands: the shortcut keys, and the temp folders that Exit cleans.
    /// </summary>
    public class CommandTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each fact, so every test has its own
        /// window.
        /// </summary>
        private readonly FileSystemUIComponent m_objForm = ProgramTests.Start();

        public void Dispose()
        {
            m_objForm.Dispose();
        }

        /// <summary>
        /// Presses a key combination as the window gets it.
        /// </summary>
        private void Press(Keys p_enKeys)
        {
            // Only the key data is given and the Message is left empty. DoEvents then handles
            // whatever the command queued.
            typeof(FileSystemUIComponent).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(m_objForm, new object[] { new Message(), p_enKeys });
            Application.DoEvents();
        }

        private bool BodyShows(string p_strField)
        {
            // A view counts as shown when its control is a direct child of panel_Body, which is
            // how the effect of Back and Forward is observed.
            return ProgramTests.Field<Panel>(m_objForm, "panel_Body").Controls.Contains(ProgramTests.Field<Control>(m_objForm, p_strField));
        }

        [Fact]
        public void ShortcutTableMapsKeysToTheActionsTheWindowRuns()
        {
            Dictionary<Keys, string> l_dictExpected = new Dictionary<Keys, string>
            {
                { Keys.Control | Keys.D1, "exNavigationPanelExplore" }, { Keys.Control | Keys.D2, "exNavigationPanelSearch" },
                { Keys.Control | Keys.S, "Save" }, { Keys.F5, "Refresh View" }, { Keys.Alt | Keys.C, "Close" },
                { Keys.Alt | Keys.Left, "Back" }, { Keys.Alt | Keys.Right, "Forward" }, { Keys.Control | Keys.Shift | Keys.A, "About Us" },
                { Keys.Control | Keys.Shift | Keys.P, "Check Pre-requisite" }, { Keys.Control | Keys.Shift | Keys.U, "Upgrade To Pro" }
            };
            // Both sides are sorted by integer key and turned into key=action strings, so any
            // missing, extra or changed entry fails, whatever order the table keeps.
            Assert.Equal(l_dictExpected.OrderBy(k => (int)k.Key).Select(k => (int)k.Key + "=" + k.Value),
                Common._ShortcutKeys.OrderBy(k => k.Key).Select(k => k.Key + "=" + k.Value));

            // Forward should put the navigate split container in the body, and Back should restore
            // the partition view.
            Press(Keys.Alt | Keys.Right);
            Assert.True(BodyShows("nonFlickerSplitContainer_Navigate"));
            Press(Keys.Alt | Keys.Left);
            Assert.True(BodyShows("m_partView"));

            // Upgrade hands the buy address to the browser stand-in, which writes it to its log.
            string l_strLog = Path.Combine(Path.GetTempPath(), "IExplore.log");
            // Counts the log lines equal to the BuyWebsite setting, or zero when there is no log.
            // Comparing with the count taken before the key press keeps lines from earlier runs
            // from passing the test.
            Func<int> l_objCount = () => File.Exists(l_strLog) ? File.ReadAllLines(l_strLog).Count(l => l == Settings.GetSettingValue("BuyWebsite")) : 0;
            int l_iBefore = l_objCount();
            Press(Keys.Control | Keys.Shift | Keys.U);
            ProgramTests.PumpUntil(() => l_objCount() > l_iBefore);
        }

        [Fact]
        public void SearchKeyInViewerModeLeavesTheExploreTreeShown()
        {
            // The viewer has no search panel: Ctrl+2 must neither hide the tree nor rename the explore panel.
            Press(Keys.Alt | Keys.Right);
            // The checks below show whether Ctrl+2 followed by Ctrl+1 renamed the explore panel or
            // hid its tree.
            Press(Keys.Control | Keys.D2);
            Press(Keys.Control | Keys.D1);
            Assert.Equal("exNavigationPanelExplore", ProgramTests.Field<Control>(m_objForm, "exNavigationPanelExplore").Name);
            Assert.True(ProgramTests.Field<TreeView>(m_objForm, "sysTreeViewExplore").Visible);
        }

        [Fact]
        public void ExitCleansTheTempFolders()
        {
            // Each folder gets a subfolder holding a file plus a file of its own, so the cleaning
            // must remove both files and folders.
            string[] l_arrFolders = { Common.TempFolderPathForCommandLineDMG, Common.PreViewFolderPath,
                Path.Combine(Path.GetDirectoryName(typeof(FileSystemUIComponent).Assembly.Location), "TempFolder") };
            foreach (string l_strFolder in l_arrFolders)
            {
                Directory.CreateDirectory(Path.Combine(l_strFolder, "sub"));
                File.WriteAllText(Path.Combine(l_strFolder, "sub", "a.txt"), "a");
                File.WriteAllText(Path.Combine(l_strFolder, "b.txt"), "b");
            }

            // The cleaning Exit runs after its confirmation (the closing code then ends the program's processes).
            typeof(FileSystemUIComponent).GetMethod("DeleteTempFolderContent", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m_objForm, null);

            // GetFileSystemEntries throws on a missing folder, so this also requires that the
            // folders themselves survive and only their content is removed.
            Assert.All(l_arrFolders, f => Assert.Empty(Directory.GetFileSystemEntries(f)));
        }
    }
}
