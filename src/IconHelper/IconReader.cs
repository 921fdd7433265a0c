using System.Drawing;

namespace TORTEZA.FileSystemUIComponent.IconHelper
{
    /// <summary>
    /// Gives the icon of a file type. There is no shell to ask for the icon registered for an
    /// extension, so every file type gets the system's generic application icon.
    /// </summary>
    public static class IconReader
    {
        /// <summary>
        /// Size of the icon asked for.
        /// </summary>
        public enum IconSize
        {
            Large,
            Small
        }

        /// <summary>
        /// Returns a new icon for files with the given extension (null when the file has none);
        /// the caller owns and disposes it.
        /// </summary>
        /// <param name="p_strExtension">The extension, such as ".txt", or null</param>
        /// <param name="p_enSize">Small (16 pixels) or large (32 pixels)</param>
        /// <param name="p_blLinkOverlay">Whether a shortcut arrow is wanted; there is none to draw</param>
        public static Icon GetFileIcon(string p_strExtension, IconSize p_enSize, bool p_blLinkOverlay)
        {
            int l_iSide = (p_enSize == IconSize.Small) ? 16 : 32;
            return new Icon(SystemIcons.WinLogo, new Size(l_iSide, l_iSide));
        }
    }
}
