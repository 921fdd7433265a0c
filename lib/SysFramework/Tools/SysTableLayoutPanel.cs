using System.Windows.Forms;

namespace SysFramework.Tools.SysTableLayout
{
    /// <summary>
    /// The toolkit's table layout panel.
    /// </summary>
    public class SysTableLayoutPanel : TableLayoutPanel
    {
    }
}
