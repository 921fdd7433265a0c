// Stand-in for the LogicNP FolderView control's folder browser dialog (LogicNP.FolderViewControl):
// the program only declares a field of this type and never uses it.
using System.ComponentModel;

namespace LogicNP.FolderViewControl
{
    /// <summary>
    /// A folder browser dialog component; the program declares one and does not use it.
    /// </summary>
    public class FolderBrowserDialog : Component
    {
    }
}
