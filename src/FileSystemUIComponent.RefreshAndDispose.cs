/*
 * Handles the form's toolbar refresh, resize repaint, upgrade menu link and disposal, with each
 * event handler acting on its own and sharing no state.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using TORTEZA.FileSystemUIComponent.Classes;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using System.Diagnostics.Eventing.Reader;

namespace TORTEZA.FileSystemUIComponent
{
    public partial class FileSystemUIComponent : Form
    {
        #region Events

        private void toolStrpBtnRefresh_Click(object sender, EventArgs e)
        {
            // The click does nothing but re-run getPartitionView.
            getPartitionView();
        }

        private void FileSystemUIComponent_Resize(object sender, EventArgs e)
        {
            sysTableLayoutPanel_Top.Refresh();
            sysTableLayoutPanel_Top.Focus();
            // DoEvents processes pending window messages at once so the top panel repaints during
            // resizing, though it can let other queued handlers run here.
            System.Windows.Forms.Application.DoEvents();
        }

        private void upgradeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try {
                string sWeb = Settings.GetSettingValue("BuyWebsite");
                // Any exception from reading the setting or launching the browser is logged rather
                // than surfacing to the user.
                Process.Start("IExplore.exe", sWeb);
            }
            catch (Exception ex) {
                LogError(ex);
            }
        }
        #endregion //Events

        #region Clean up code for the form.

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container may be null, so it is disposed only when present;
            // base.Dispose runs in every case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Clean up code for the form.
    }
}
