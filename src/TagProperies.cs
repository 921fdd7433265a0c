namespace TORTEZA.FileSystemUIComponent
{
    /// <summary>
    /// The tag of a tree node: the reader id, partition, partition id or folder the node stands for.
    /// </summary>
    public class TagProperies
    {
        public object objTag { get; set; }
    }
}
