using System;
using System.Windows.Forms;
using TORTEZA.FileSystemUIComponent.View;
using System.Runtime.CompilerServices;

namespace TORTEZA.FileSystemUIComponent
{
    /// <summary>
    /// Only one copy should run at a time, counted by process name across all sessions on the
    /// machine.
    /// </summary>
    static class Program
    {
        #region Private Memeber Variable

        /// <summary>
        /// Object for Exceptin logger
        /// </summary>
        private static Logger.ExceptionLogger m_objExceptionLogger = new Logger.ExceptionLogger("");

        #endregion Private Memeber Variable

        #region Main
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Main(string[] p_strParams)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The check runs before any settings or forms are created, so a second copy exits
            // after only the alert.
            if (CheckIfAppRunning())
            {
                SysFramework.Tools.SysUtil.ShowAlert(Common.Message.COMPANY_NAME + " " + Common.Message.PRODUCT_NAME, Common.Message.ANOTHER_APP_RUNNING, SysFramework.Tools.Choice.OK, SysFramework.Tools.IconType.Error);
                return;
            }

            Common objcommon = new Common();

            if (Common.AppSettings.IsViewerVHDXSplashShown)
            {
                // The splash runs its own message loop; the main window opens only after the
                // splash form closes.
                Application.Run(new Splash());
            }

            Application.Run(new FileSystemUIComponent());
        }

        /// <summary>
        /// Checks if another instance of application is running (all users)
        /// </summary>
        /// <returns>Returns true if another instance is running; otherwise; return false</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Boolean CheckIfAppRunning()
        {
            try
            {
                //Compare the process count 
                if (System.Diagnostics.Process.GetProcessesByName(System.Diagnostics.Process.GetCurrentProcess().ProcessName).Length > 1)
                {
                    return true;
                }
                else
                    return false;
            }
            catch (System.Exception)
            {
                // Any failure while listing processes counts as no other copy running, so the
                // application still starts rather than being blocked.
                return false;
            }
        }
        #endregion Main
    }
}
