using TORTEZA.FileSystemItems;

namespace PrinoVex.Storage.IO
{
    /// <summary>
    /// Turns a file of a source into the command line a viewer program opens it with.
    /// </summary>
    public class ObjectConverter
    {
        /// <summary>
        /// The source path, the file's folder path and name, and its MFT record number, each quoted.
        /// </summary>
        public string ObjectToString(string p_strSourcePath, SysFile p_objFile)
        {
            return "\"" + p_strSourcePath + "\" \"" + p_objFile.FolderPath + "\" \"" + p_objFile.Name + "\" " + p_objFile.FileID.FileNodeNumber;
        }
    }
}
