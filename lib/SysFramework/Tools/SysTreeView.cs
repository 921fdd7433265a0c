using System.Windows.Forms;

namespace SysFramework.Tools.SysTreeView
{
    /// <summary>
    /// The toolkit's tree view: the folder trees of the explore and search panels.
    /// </summary>
    public class SysTreeView : TreeView
    {
    }
}
