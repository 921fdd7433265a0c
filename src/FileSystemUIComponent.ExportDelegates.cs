/*
 * Declares two private delegate types nested in the form, one taking an int, the other a SysFile
 * and path string.
 */
using System.Windows.Forms;
using log4net;

//-------------------- User Defined Packages ------------------------//
using TORTEZA.FileSystemItems;


namespace TORTEZA.FileSystemUIComponent
{
    public partial class FileSystemUIComponent : System.Windows.Forms.Form
    {
        delegate void UpdateExpPer(int p_Value);
        delegate void UpdateExpPrg(SysFile p_objFile, string p_strPath);
    }
}
