using System.Windows.Forms;

namespace SysFramework.Tools.PrinoVextrip
{
    /// <summary>
    /// The toolkit's tool strip.
    /// </summary>
    public class PrinoVextrip : ToolStrip
    {
    }
}
