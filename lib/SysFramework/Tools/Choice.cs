namespace SysFramework.Tools
{
    /// <summary>
    /// The buttons an alert offers. The program spells each choice two ways, and both spellings
    /// give the same buttons.
    /// </summary>
    public enum Choice
    {
        /// <summary>An OK button.</summary>
        OK,
        /// <summary>An OK button.</summary>
        Ok,
        /// <summary>Yes and No buttons.</summary>
        YesNo,
        /// <summary>Yes and No buttons.</summary>
        YESNO
    }
}
