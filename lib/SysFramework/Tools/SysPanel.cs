using System.Windows.Forms;

namespace SysFramework.Tools.SysPanel
{
    /// <summary>
    /// The toolkit's panel.
    /// </summary>
    public class SysPanel : Panel
    {
    }
}
