using System.Windows.Forms;

namespace SysFramework.Tools.SysLabel
{
    /// <summary>
    /// The toolkit's label.
    /// </summary>
    public class SysLabel : Label
    {
    }
}
