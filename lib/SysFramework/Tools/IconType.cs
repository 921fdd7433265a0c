namespace SysFramework.Tools
{
    /// <summary>
    /// The icon an alert shows.
    /// </summary>
    public enum IconType
    {
        /// <summary>The information icon.</summary>
        Inform,
        /// <summary>The warning icon.</summary>
        Warning,
        /// <summary>The exclamation icon.</summary>
        Exclamation,
        /// <summary>The information icon.</summary>
        Information,
        /// <summary>The error icon.</summary>
        Error
    }
}
