using System.Drawing;
using System.Windows.Forms;

namespace TORTEZA.FileSystemUIComponent.Classes
{
    /// <summary>
    /// The one font the application's windows and views use.
    /// </summary>
    public class ApplicationFontSettings
    {
        private static ApplicationFontSettings m_objInstance;
        private readonly Font m_objFont = SystemFonts.MessageBoxFont;

        public static ApplicationFontSettings Instance()
        {
            if (m_objInstance == null)
                m_objInstance = new ApplicationFontSettings();
            return m_objInstance;
        }

        /// <summary>
        /// Gives the control, and so the controls it holds, the application font.
        /// </summary>
        public void ChangeFont(Control p_objControl)
        {
            p_objControl.Font = m_objFont;
        }
    }
}
