namespace TORTEZA.FileSystemUIComponent.Classes.NodeContent
{
    /// <summary>
    /// The kind of item a tree node stands for.
    /// </summary>
    public enum NodeType
    {
        Drive
    }

    /// <summary>
    /// What an owner-drawn tree node shows: its kind, and whether its item count is in its text.
    /// </summary>
    public class NodeInfo
    {
        public NodeType Nodetype { get; set; }
        public bool IsCntUpdated { get; set; }
    }
}
