using System.Windows.Forms;

namespace SysFramework.Tools.SysMenuStrip
{
    /// <summary>
    /// The toolkit's menu strip.
    /// </summary>
    public class SysMenuStrip : MenuStrip
    {
    }
}
