using DevComponents.DotNetBar.SuperGrid;

namespace SysFramework.Tools.SysGridView2
{
    /// <summary>
    /// The toolkit's grid built on the SuperGrid control; its rows and columns live in
    /// <c>PrimaryGrid</c>.
    /// </summary>
    public class SysDataGridView2 : SuperGridControl
    {
    }
}
