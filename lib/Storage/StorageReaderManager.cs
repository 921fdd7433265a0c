using System;
using System.Reflection;
using TORTEZA.Storage;

namespace TORTEZA.StorageReaderManager
{
    /// <summary>
    /// Loads a storage reader from the DLL and class that XML/StorageReader.xml names.
    /// </summary>
    public class StorageReaderManager
    {
        public IStorageReader GetStorageReader(StorageReaderParams p_objParams)
        {
            Assembly l_objAssembly = Assembly.LoadFrom(p_objParams.DllPath);
            return (IStorageReader)Activator.CreateInstance(l_objAssembly.GetType(p_objParams.FactoryClassName, true), p_objParams.Parameters);
        }
    }
}
