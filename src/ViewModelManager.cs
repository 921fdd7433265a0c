/*
 * Manages storage readers for a file system view: it creates each reader through
 * StorageReaderManager, using a factory class and DLL chosen from an XML file that may be stored
 * encrypted, keeps the readers in a map keyed by reader ID, and subscribes to their file, folder,
 * partition and progress events, passing them to FileSystemUIComponentPresenter. Image files are
 * scanned through Start and ProcessPartitions, and disks through GetPartitionsFromDisk followed by
 * scanPartition. Exports copy file data in chunks into a folder tree built by CreateDir and, when
 * configured, write failures to CSV reports. While m_SaveFile is set by SaveFolder, files a reader
 * reports are exported instead of shown. Mail container files are previewed by starting a separate
 * viewer executable.
 */
#region USING DIRECTIVES
using TORTEZA.FileSystemItems;
using TORTEZA.StorageReaderManager;
using SysFramework;
using SysFramework.Tools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using TORTEZA.Storage;
using PrinoVex.Storage.IO;
using PrinoVex.Storage;
using System.Linq;
#endregion //End of USING DIRECRIVES
#region FILE HEADER COMMENTS
#endregion //End of FILE HEADER COMMENTS

namespace TORTEZA.FileSystemUIComponent//fsuic
{
    /// <summary>
    /// This class forms the model of the File System UI Component. 
    /// </summary>
    /// Singleton design pattern has been used while design of this class.
    /// It resides in the model layer.
    /// It takes the form of a singleton.
    /// It makes use of storage readers for scanning.
    internal class ViewModelManager
    {
        #region Data Members

        /// <summary>
        /// Holds the single instance of the <seealso cref="ViewModelManager"/> class.
        /// </summary>
        internal static ViewModelManager objVMManager;

        /// <summary>
        /// The encription key
        /// </summary>
        private byte[] key = new byte[16];

        /// <summary>
        /// This class is to manage the AddFileSystemView.
        /// </summary>
        private AddFileSystemViewPresenter f_objAddFileSystemViewPresenter = null;

        /// <summary>
        /// This class is to manage the FileSystemUIComponentView.
        /// </summary>
        private FileSystemUIComponentPresenter objFileSystemCompPresenter;

        /// <summary>
        /// A dictionary that maps each reader to it's corresponding readerID
        /// </summary>
        private Dictionary<string, IStorageReader> m_dictReaderIDToReaderObjMap = new Dictionary<string, IStorageReader>();

        /// <summary>
        /// A storage reader object to scan FileSystems
        /// </summary>
        private IStorageReader m_StorageReader = null;

        /// <summary>
        /// Reader ID that Search sets for the reader being searched. While it is non-empty, every
        /// found file is added to the tree under this ID rather than under its own parent-folder
        /// reader ID. Only Search assigns it in this class, so it keeps the last searched ID
        /// afterwards.
        /// </summary>
        private string CurrentSearchReaderID = string.Empty;

        /// <summary>
        /// Switches the found-file handler from showing files to exporting them under m_strPath.
        /// SaveFolder sets it. While it is set, the path-based SaveFile overloads also report
        /// per-file info and progress to the presenter.
        /// </summary>
        internal bool m_SaveFile = false;
        /// <summary>
        /// Destination folder for folder exports. The found-file handler trims its trailing
        /// separators and appends exactly one before passing it to SaveFile.
        /// </summary>
        private string m_strPath;
        /// <summary>
        /// Set once the failure-report writer in slot 0 exists, so later failures add rows to that
        /// same writer instead of creating a new one.
        /// </summary>
        internal bool m_boolIsCSVGenerated = false;
        /// <summary>
        /// Set once the long-path report writer in slot 1 exists, so later long-path cases add rows
        /// to that same writer.
        /// </summary>
        internal bool m_boolIsLongPathCSVGenerated = false;
        /// <summary>
        /// Partition last passed to scanPartition.
        /// </summary>
        PartitionInfo m_PartitionInfo = null;
        /// <summary>
        /// Report writers: slot 0 holds the failure report made by CreateCSVReports, and slot 1
        /// holds the long-path report made by CreateLongPathCSVReports.
        /// </summary>
        CSVWriter[] _csvWriter = new CSVWriter[8];
        internal bool m_blFirstTimeScan = false;
        /// <summary>
        /// The path-based SaveFile overloads check this before each chunk. Once StopExtract sets
        /// it, a running copy ends after its current chunk.
        /// </summary>
        internal bool blStopExport = false;


        /// <summary>
        /// Disk reader created by GetPartitionsFromDisk. scanPartition scans with it, and the
        /// two-argument SaveFolder lists folders through it.
        /// </summary>
        internal IStorageReader m_objStorageReader;
        /// <summary>
        /// Filter object passed by scanPartition, which sets ALL on it before every scan.
        /// </summary>
        SCAN_FILTER m_ObjScanFilter = new SCAN_FILTER();
        #endregion    //End of Data Members                  
        #region Constructor
        /// <summary>
        /// This constructor creates the map of readers.
        /// </summary>
        private ViewModelManager()
        {
            m_dictReaderIDToReaderObjMap = new Dictionary<string, IStorageReader>();
        }

        #endregion
        #region Methods

        /// <summary>
        /// To get an instance of <seealso cref="ViewModelManager"/>
        /// </summary>
        /// <returns>Returns the single instance of the <seealso cref="ViewModelManager"/> class if present; else creates  a new instance.</returns>
        internal static ViewModelManager GetManagerInstance()
        {
            // If the instance attribute is not set, then only create it.
            if (objVMManager == null)
            {
                // The constructor is private, so this is the only way to get an instance. Later
                // calls return the same object, together with its reader map.
                objVMManager = new ViewModelManager();
            }
            return objVMManager;
        }
        /// <summary>
        /// Returns the text of an XML file that may be stored encrypted. IsXmlEncrypted reads the
        /// file once and passes back its raw text; if that text opens with an XML declaration, it
        /// is returned as is. Otherwise the file is read again through a Rijndael decryptor that
        /// uses the key field as both key and IV. Exceptions are logged, and the method then
        /// returns whatever text was last assigned, which can be the raw file text or null.
        /// </summary>
        public string DecryptXMLFile(string p_FilePath)
        {
            var decrypted = string.Empty;
            try
            {
                // An empty path or a missing file also counts as encrypted. The out text is then
                // null, opening the stream throws, and after logging the method returns null.
                if (IsXmlEncrypted(p_FilePath, out decrypted))
                {
                    using (FileStream fileStream = new FileStream(p_FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (RijndaelManaged rmCrypto = new RijndaelManaged())
                        {
                            // The same 16-byte array is given as key and initialisation vector.
                            // The decrypted bytes are read to the end as text with StreamReader's
                            // default encoding detection.
                            using (CryptoStream cryptoStream = new CryptoStream(fileStream, rmCrypto.CreateDecryptor(key, key), CryptoStreamMode.Read))
                            {
                                decrypted = new StreamReader(cryptoStream).ReadToEnd();
                            }
                        }
                    }
                }

            }
            catch (Exception er)
            {
                LogError(er);
            }
            return decrypted;
        }
        /// <summary>
        /// Decides whether a file needs decrypting by how its text begins: only text that starts
        /// exactly with an XML declaration, compared with case, counts as plain. The whole file is
        /// read as text and passed back through the out parameter, so the caller can reuse it
        /// without reading the file again.
        /// </summary>
        private bool IsXmlEncrypted(string p_filePath, out string xmlString)
        {
            // Starts as true, so an empty path or a missing file is reported as encrypted.
            var isEncrypted = true;
            xmlString = null;
            if (!string.IsNullOrEmpty(p_filePath) && File.Exists(p_filePath))
            {
                xmlString = File.ReadAllText(p_filePath);
                if (xmlString.StartsWith("<?xml"))
                {
                    isEncrypted = false;
                }
            }
            return isEncrypted;
        }

        /// <summary>
        /// Creates the failure-report writer in slot 0. The file name is appended to the
        /// destination directly, with no separator added, so where the report lands depends on
        /// whether the caller's path ends in one. Exceptions from the writer are rethrown to the
        /// caller, and every caller here calls it from inside a catch block.
        /// </summary>
        private bool CreateCSVReports(string p_strDestinationPath)
        {
            bool blReturnValue = false;
            try
            {
                _csvWriter[0] = new CSVWriter(p_strDestinationPath + "FailureReport.csv");
                blReturnValue = true;
            }
            catch (Exception)
            {
                throw;
            }
            return blReturnValue;
        }

        /// <summary>
        /// Creates the long-path report writer in slot 1. Its name is
        /// ConfigurationSettings.LongPathExportItemsCSVName plus .csv, appended directly to the
        /// destination path. Any exception goes to the caller.
        /// </summary>
        private bool CreateLongPathCSVReports(string p_strDestinationPath)
        {

            _csvWriter[1] = new CSVWriter(p_strDestinationPath + ConfigurationSettings.LongPathExportItemsCSVName + ".csv");
            return true;

        }
        /// <summary>
        /// Starts scanning the file of the first opened reader.
        /// </summary>
        /// <param name="p_objPartitionToScan">The partition to scan.</param>
        internal void Scan(PartitionInfo p_objPartitionToScan)
        {
            // Builds a fresh reader for the file of the first non-null reader in the map and scans
            // it. The map's enumeration order decides which reader counts as first. The new reader
            // becomes m_StorageReader but is not added to the map, so lookups by reader ID
            // elsewhere will not find it.
            try
            {
                FileSystemReaderParams l_Params = new FileSystemReaderParams();
                StorageParams l_SParam = new StorageParams();
                // With an empty map, DriveFilePath stays unset and the reader is created without a
                // file path.
                if (this.m_dictReaderIDToReaderObjMap != null && this.m_dictReaderIDToReaderObjMap.Count > 0)
                {
                    foreach (string l_strSession in this.m_dictReaderIDToReaderObjMap.Keys)
                    {
                        IStorageReader l_objReader = this.m_dictReaderIDToReaderObjMap[l_strSession];
                        if (l_objReader != null)
                        {
                            l_Params.DriveFilePath = l_objReader.FilePath;
                            break;
                        }
                    }
                }

                l_SParam.FileSystemReaderParams = l_Params;

                string l_strFactoryClassName = null, l_strDllName = null;
                //Update all parameters
                this.GetClassNameFromReaderXMLFile(out l_strFactoryClassName, out l_strDllName);
                // The factory class and DLL path come from StorageReader.xml through
                // GetClassNameFromReaderXMLFile. The single StorageParams object is passed as a
                // one-element parameter array.
                object[] l_prms = new object[1];
                l_prms[0] = l_SParam;
                StorageReaderParams l_SRParams = new StorageReaderParams();
                l_SRParams.DllPath = l_strDllName;
                l_SRParams.FactoryClassName = l_strFactoryClassName;
                l_SRParams.Parameters = l_prms;
                FSReaderScanParams ScanParam = new FSReaderScanParams();
                // This reads the add-file presenter, which only Start and FileAddDialogThread
                // assign. If neither has run, the NullReferenceException is logged and no scan
                // starts.
                ScanParam.ScanFilter = this.f_objAddFileSystemViewPresenter.objScanFilter;
                StorageReaderManager.StorageReaderManager l_StorageReaderManager = new StorageReaderManager.StorageReaderManager();
                IStorageReader l_objStorageReader = l_StorageReaderManager.GetStorageReader(l_SRParams);
                // Handlers are hooked before Scan is called, so events the reader raises during
                // the scan reach this manager.
                RegisterReaderEvents(ref l_objStorageReader);
                m_StorageReader = l_objStorageReader;
                l_objStorageReader.Scan(ScanParam);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        /// <summary>
        /// Forgets a reader by ID. The add-file presenter is first told that the reader's file was
        /// closed; this step is skipped in VHDX viewer mode or when there is no presenter. The
        /// reader then leaves the map, so later lookups by this ID find nothing. Empty or unknown
        /// IDs are ignored. The reader itself is neither stopped nor disposed here.
        /// </summary>
        internal void CloseFileObject(string p_strReaderID)
        {
            IStorageReader l_objStgReader = null;
            if (!string.IsNullOrEmpty(p_strReaderID) && m_dictReaderIDToReaderObjMap != null
                 && m_dictReaderIDToReaderObjMap.ContainsKey(p_strReaderID))
            {
                l_objStgReader = m_dictReaderIDToReaderObjMap[p_strReaderID];
                if (!Common.AppSettings.IsViewerVHDX && this.f_objAddFileSystemViewPresenter != null)
                {
                    this.f_objAddFileSystemViewPresenter.FileClosed(l_objStgReader.FilePath);
                }
                m_dictReaderIDToReaderObjMap.Remove(p_strReaderID);
            }
        }

        /// <summary>
        /// Reads scan filter names from XML\ScanFilters.xml in the executing assembly's folder,
        /// decrypting the file if needed. Each Filters element adds its Text attribute, in document
        /// order. Returns null when no such element exists or the file cannot be loaded. If an
        /// element has no Text attribute, the loop throws and the list built so far is returned.
        /// </summary>
        internal List<string> GetScanFiltersFromXML()
        {
            List<string> arrFilters = null;
            string xmlString = null;
            try
            {
                string strPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                // Cuts the file name off the assembly location to keep its folder, so
                // C:\App\Tool.dll becomes C:\App. The XML folder and the file name are then added.
                strPath = strPath.Substring(0, strPath.LastIndexOf(Path.DirectorySeparatorChar));
                strPath = strPath + Path.DirectorySeparatorChar + "XML" + Path.DirectorySeparatorChar + "ScanFilters.xml";

                // For a missing file DecryptXMLFile returns null, which makes LoadXml throw, so
                // the method returns null.
                xmlString = DecryptXMLFile(strPath);


                XmlDocument document = new XmlDocument();

                document.LoadXml(xmlString);
                XmlNodeList xmlFilterList = document.GetElementsByTagName("Filters");

                if (xmlFilterList != null && xmlFilterList.Count > 0)
                {
                    arrFilters = new List<string>();
                    foreach (XmlNode xmlfilter in xmlFilterList)
                    {
                        arrFilters.Add(xmlfilter.Attributes["Text"].Value.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return arrFilters;
        }


        /// <summary>
        /// To save a file to a well-defined destination.
        /// </summary>
        /// <param name="p_objFileID">The ID of the file.</param>
        /// <param name="p_strFolderPath">Destination path for the file.</param>
        /// <param name="p_strFileName">The name of the file to save.</param>
        /// <param name="p_strReaderID">The readerID of the file.</param>
        internal string SaveFile(FileID p_objFileID, string p_strFolderPath, string p_strFileName, string p_strReaderID)
        {
            // Copies one file from the reader with the given ID into p_strFolderPath under
            // p_strFileName. Returns the full target path, or null when an argument is missing or
            // the copy fails. If the target already exists, nothing is read or written and the
            // existing path is returned. Unlike the path-based overloads further down, this one
            // builds no folder tree, renames nothing and shows no progress.
            string strFilePath = null;
            FileStream objFileStream = null;
            byte[] byteData = null;
            int intActSizeWritten = 0;
            long intSizeWritten = 0;
            FileID[] arrFileID = null;
            SysFile[] arrFiles = null;
            SysFile objFileToExport = null;
            IStorageReader l_objStorageReader = null;
            int intBufferSize = 0;
            if (p_objFileID == null || string.IsNullOrEmpty(p_strFolderPath) ||
                 string.IsNullOrEmpty(p_strFileName) || string.IsNullOrEmpty(p_strReaderID))
            {
                return strFilePath;
            }
            try
            {
                arrFileID = new FileID[1];
                arrFileID[0] = p_objFileID;

                #region Get IStorageReader

                // An unknown reader ID leaves the reader null. GetFiles below then throws, and the
                // outer catch handles it and returns null.
                if (m_dictReaderIDToReaderObjMap.ContainsKey(p_strReaderID))
                {
                    l_objStorageReader = m_dictReaderIDToReaderObjMap[p_strReaderID];
                }

                #endregion

                #region Get file data
                arrFiles = l_objStorageReader.GetFiles(arrFileID);

                #region Save to file system

                strFilePath = p_strFolderPath + System.IO.Path.DirectorySeparatorChar + p_strFileName;
                // An existing file is left untouched, and the method still returns its path as if
                // it had been saved.
                if (!File.Exists(strFilePath))
                {
                    // A null file list returns the target path even though nothing was written.
                    if (arrFiles == null)
                    {
                        return strFilePath;
                    }

                    objFileToExport = arrFiles[0];

                    intSizeWritten = 0;

                    // Chunk size in bytes. For a 1,200,000-byte file the reads are 512,000,
                    // 512,000 and then 176,000, because the last chunk is shrunk to what remains.
                    intBufferSize = 512000;

                    // Append on a path that was just checked not to exist creates a new file.
                    objFileStream = new FileStream(p_strFolderPath + System.IO.Path.DirectorySeparatorChar + p_strFileName, System.IO.FileMode.Append, System.IO.FileAccess.Write);
                    while (intSizeWritten < objFileToExport.ActualSize)
                    {
                        try
                        {
                            if ((objFileToExport.ActualSize - intSizeWritten) < intBufferSize)
                                intBufferSize = (int)(objFileToExport.ActualSize - intSizeWritten);

                            // The whole returned buffer is written, while the position advances by
                            // the count Read returns, so the loop relies on the two agreeing.
                            intActSizeWritten = l_objStorageReader.Read(p_objFileID, out byteData, intSizeWritten, intBufferSize);
                            objFileStream.Write(byteData, 0, byteData.Length);

                            intSizeWritten = intSizeWritten + intActSizeWritten;
                        }
                        catch
                        {
                            // A failed read ends the save: the cut-short file is removed and the
                            // error goes to the failure handling below.
                            objFileStream.Close();
                            File.Delete(strFilePath);
                            throw;
                        }

                    }
                    objFileStream.Close();
                    objFileStream = null;

                    #region To copy the original dates to the exported file
                    // Times are copied only after the stream is closed, because writing would
                    // otherwise change the last-write time again. Failures here are logged on
                    // their own and do not fail the save.
                    if (ConfigurationSettings.IsPastDateAllowedInExport)
                    {
                        try
                        {
                            File.SetLastAccessTime(p_strFolderPath + System.IO.Path.DirectorySeparatorChar + p_strFileName, objFileToExport.LastAccess);
                            File.SetCreationTime(p_strFolderPath + System.IO.Path.DirectorySeparatorChar + p_strFileName, objFileToExport.Created);
                            File.SetLastWriteTime(p_strFolderPath + System.IO.Path.DirectorySeparatorChar + p_strFileName, objFileToExport.Modified);
                            FileAttributes fileAttribute = File.GetAttributes(p_strFolderPath + System.IO.Path.DirectorySeparatorChar + p_strFileName);
                            File.SetAttributes(p_strFolderPath + System.IO.Path.DirectorySeparatorChar + p_strFileName, fileAttribute);
                        }
                        catch (Exception ex)
                        {
                            Common.LogFile.Error(ex);
                        }
                    }
                    #endregion

                    strFilePath = p_strFolderPath + System.IO.Path.DirectorySeparatorChar + p_strFileName;
                }
                #endregion
                #endregion
            }
            catch (Exception e)
            {
                // When the export report is on, the failure becomes a row of file name, folder and
                // message. Commas in the message become spaces so the row keeps three columns.
                strFilePath = null;
                if (ConfigurationSettings.IsExportReportGenerated)
                {
                    if (!m_boolIsCSVGenerated)
                        m_boolIsCSVGenerated = CreateCSVReports(p_strFolderPath);
                    _csvWriter[0].AddRow(p_strFileName, p_strFolderPath, e.Message.Replace(",", " "));
                }
                else
                    LogError(e);
            }
            return strFilePath;
        }

        /// <summary>
        /// Same copy as the overload above, except that p_blIsPartial ends the loop after the first
        /// chunk, so at most 512,000 bytes are written. The returned path is the same either way.
        /// </summary>
        internal string SaveFile(FileID p_objFileID, string p_strFolderPath, string p_strFileName, string p_strReaderID, bool p_blIsPartial)
        {
            string strFilePath = null;
            FileStream objFileStream = null;
            byte[] byteData = null;
            int intActSizeWritten = 0;
            long intSizeWritten = 0;
            FileID[] arrFileID = null;
            SysFile[] arrFiles = null;
            SysFile objFileToExport = null;
            IStorageReader l_objStorageReader = null;
            int intBufferSize = 0;
            if (p_objFileID == null || string.IsNullOrEmpty(p_strFolderPath) ||
                 string.IsNullOrEmpty(p_strFileName) || string.IsNullOrEmpty(p_strReaderID))
            {
                return strFilePath;
            }
            try
            {
                arrFileID = new FileID[1];
                arrFileID[0] = p_objFileID;

                #region Get IStorageReader

                if (m_dictReaderIDToReaderObjMap.ContainsKey(p_strReaderID))
                {
                    l_objStorageReader = m_dictReaderIDToReaderObjMap[p_strReaderID];
                }

                #endregion

                #region Get file data
                arrFiles = l_objStorageReader.GetFiles(arrFileID);

                #region Save to file system

                strFilePath = p_strFolderPath + System.IO.Path.DirectorySeparatorChar + p_strFileName;
                if (!File.Exists(strFilePath))
                {
                    if (arrFiles == null)
                    {
                        return strFilePath;
                    }

                    objFileToExport = arrFiles[0];

                    intSizeWritten = 0;

                    intBufferSize = 512000;

                    objFileStream = new FileStream(p_strFolderPath + System.IO.Path.DirectorySeparatorChar + p_strFileName, System.IO.FileMode.Append, System.IO.FileAccess.Write);
                    while (intSizeWritten < objFileToExport.ActualSize)
                    {
                        try
                        {
                            if ((objFileToExport.ActualSize - intSizeWritten) < intBufferSize)
                                intBufferSize = (int)(objFileToExport.ActualSize - intSizeWritten);

                            intActSizeWritten = l_objStorageReader.Read(p_objFileID, out byteData, intSizeWritten, intBufferSize);
                            objFileStream.Write(byteData, 0, byteData.Length);

                            intSizeWritten = intSizeWritten + intActSizeWritten;
                            // With the partial flag set, a 2,000,000-byte file yields a
                            // 512,000-byte copy. When dates are copied, that copy still gets the
                            // full file's timestamps.
                            if (p_blIsPartial)
                            {
                                break;
                            }
                        }
                        catch
                        {
                            // A failed read ends the save: the cut-short file is removed and the
                            // error goes to the failure handling below.
                            objFileStream.Close();
                            File.Delete(strFilePath);
                            throw;
                        }

                    }
                    objFileStream.Close();
                    objFileStream = null;

                    #region To copy the original dates to the exported file
                    if (ConfigurationSettings.IsPastDateAllowedInExport)
                    {
                        try
                        {
                            File.SetLastAccessTime(p_strFolderPath + System.IO.Path.DirectorySeparatorChar + p_strFileName, objFileToExport.LastAccess);
                            File.SetCreationTime(p_strFolderPath + System.IO.Path.DirectorySeparatorChar + p_strFileName, objFileToExport.Created);
                            File.SetLastWriteTime(p_strFolderPath + System.IO.Path.DirectorySeparatorChar + p_strFileName, objFileToExport.Modified);
                            FileAttributes fileAttribute = File.GetAttributes(p_strFolderPath + System.IO.Path.DirectorySeparatorChar + p_strFileName);
                            File.SetAttributes(p_strFolderPath + System.IO.Path.DirectorySeparatorChar + p_strFileName, fileAttribute);
                        }
                        catch (Exception ex)
                        {
                            Common.LogFile.Error(ex);
                        }
                    }
                    #endregion

                    strFilePath = p_strFolderPath + System.IO.Path.DirectorySeparatorChar + p_strFileName;
                }
                #endregion
                #endregion
            }
            catch (Exception e)
            {
                strFilePath = null;
                if (ConfigurationSettings.IsExportReportGenerated)
                {
                    if (!m_boolIsCSVGenerated)
                        m_boolIsCSVGenerated = CreateCSVReports(p_strFolderPath);
                    _csvWriter[0].AddRow(p_strFileName, p_strFolderPath, e.Message.Replace(",", " "));
                }
                else
                    LogError(e);
            }
            return strFilePath;
        }

        /// <summary>
        /// Registers for the events of the reader component.
        /// </summary>
        private void RegisterReaderEvents(ref IStorageReader p_objReader)
        {
            // Unregister from the reader events, we may previously registered

            if (p_objReader != null)
            {
                //Unregistering for the file event
                p_objReader.eFileFound -= new FileFound(p_objReader_eFileFound);

                // Unregistering for the partition event
                p_objReader.ePartitionFound -= new PartitionFound(p_objReader_epartitionFound);

                // Unregistering for the folder event
                p_objReader.eFolderFound -= new FolderFound(p_objReader_eFolderFound);

                // Unregistering for the update percent event
                p_objReader.eUpdatePercent -= new UpdateProgress(p_objReader_eUpdatePercent);
            }

            // Removing a handler that was never added does nothing. Calling this repeatedly for
            // one reader, as scanPartition does, therefore leaves each event with one subscription
            // from this manager instead of one per call.
            if (p_objReader != null)
            {
                //Registering for the file event
                p_objReader.eFileFound += new FileFound(p_objReader_eFileFound);

                // Registering for the partition event
                p_objReader.ePartitionFound += new PartitionFound(p_objReader_epartitionFound);

                // Registering for the folder event
                p_objReader.eFolderFound += new FolderFound(p_objReader_eFolderFound);

                // Registering for the update percent event
                p_objReader.eUpdatePercent += new UpdateProgress(p_objReader_eUpdatePercent);
            }
        }

        /// <summary>
        /// To retrieve a file object from it's fileID.
        /// </summary>
        /// <param name="p_objFileID">The fileID.</param>
        /// <param name="p_strReaderID">The readerID of the fileID.</param>
        /// <returns>Returns a specified File Object</returns>
        internal SysFile GetFileObjFromFileID(FileID p_objFileID, string p_strReaderID)
        {
            // Looks up one file's details through the reader with the given ID. Returns null when
            // the reader is unknown or GetFiles gives null or a null first entry. It also returns
            // null when anything throws, such as an empty result array or a null reader ID, and
            // the error is logged.
            SysFile objFile = null;
            FileID[] arrFile = null;
            SysFile[] arrOfFoundFiles = null;
            IStorageReader l_objStorageReader = null;
            try
            {
                arrFile = new FileID[1];
                arrFile[0] = p_objFileID;

                if (this.m_dictReaderIDToReaderObjMap != null && this.m_dictReaderIDToReaderObjMap.ContainsKey(p_strReaderID))
                {
                    l_objStorageReader = m_dictReaderIDToReaderObjMap[p_strReaderID];
                }
                if (l_objStorageReader != null)
                {
                    arrOfFoundFiles = l_objStorageReader.GetFiles(arrFile);
                }

                if (arrOfFoundFiles != null && arrOfFoundFiles[0] != null)
                {
                    objFile = arrOfFoundFiles[0];
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }

            return objFile;
        }
        /// <summary>
        /// Asks a reader to list one folder's contents. The items arrive through the reader's
        /// events rather than as a return value. While the listing runs, the folder's node number
        /// is in Common._m_LstFolderId and the item count starts from zero; the finally block
        /// empties the list whether or not the listing succeeds. An unknown reader ID leaves the
        /// reader null, and the resulting exception is logged.
        /// </summary>
        internal void GetFolderItems(string p_strReaderID, SysFolder p_objFolder)
        {
            IStorageReader l_objStorageReader = null;
            try
            {
                if (m_dictReaderIDToReaderObjMap != null && m_dictReaderIDToReaderObjMap.ContainsKey(p_strReaderID))
                {
                    l_objStorageReader = m_dictReaderIDToReaderObjMap[p_strReaderID];
                }
                Common._m_LstFolderId.Add(p_objFolder.FolderID.FolderNodeNumber.ToString());
                Common._resetItemCount = 0;
                l_objStorageReader.GetFolderFiles(p_objFolder.FolderID);

                Common._m_LstFolderId.Clear();
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            finally
            {
                Common._m_LstFolderId.Clear();
            }
        }
        /// <summary>
        /// To show the file content in native viewer.
        /// </summary>
        /// <param name="p_objFile">Selected File Object</param>

        internal void OpenMailFileInViewer(SysFile p_objFile, string p_objReaderID)
        {
            // Opens a mail container file in its external viewer. The viewer is chosen by the file
            // name's ending, compared without case, checking PST, OST, EDB and MBOX in that order,
            // and the first match wins. The reader's own file path is the source handed to the
            // viewer. Nothing happens for a null file or reader ID, an unknown reader, or a name
            // with none of these endings.
            string l_strSourcePath = null;
            string l_strCmd = null;
            string l_strAppPath = null;
            string l_strSeparator = ",";
            IStorageReader l_objStorageReader = null;
            try
            {
                if (p_objFile != null && p_objReaderID != null)
                {
                    if (this.m_dictReaderIDToReaderObjMap != null && this.m_dictReaderIDToReaderObjMap.ContainsKey(p_objReaderID))
                    {
                        l_objStorageReader = this.m_dictReaderIDToReaderObjMap[p_objReaderID];
                    }
                    if (l_objStorageReader == null)
                    {
                        return; //no proper reader to preview selected file.
                    }

                    l_objStorageReader.FileToPreview = p_objFile;

                    l_strSourcePath = l_objStorageReader.FilePath;

                    l_strAppPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                    l_strAppPath = l_strAppPath.Substring(0, l_strAppPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar));

                    #region if PST-------------------------------------------------------
                    // EndsWith is checked without a dot, so any name ending in those letters
                    // matches, such as one ending in backup_pst.
                    if (p_objFile.Name != null && p_objFile.Name.ToLower().EndsWith("PST".ToLower()))
                    {
                        LaunchViewer(p_objFile, l_strSourcePath, ref l_strAppPath, ref l_strCmd, l_strSeparator, "OutlookViewer", "OutlookViewer.exe");
                    }
                    #endregion
                    #region If OST-------------------------------------------------------
                    else if (p_objFile.Name != null && p_objFile.Name.ToLower().EndsWith("OST".ToLower()))
                    {
                        LaunchViewer(p_objFile, l_strSourcePath, ref l_strAppPath, ref l_strCmd, l_strSeparator, "OSTViewer", "OSTViewer.exe");
                    }
                    #endregion
                    #region Id EDB-------------------------------------------------------
                    else if (p_objFile.Name != null && p_objFile.Name.ToLower().EndsWith("EDB".ToLower()))
                    {
                        LaunchViewer(p_objFile, l_strSourcePath, ref l_strAppPath, ref l_strCmd, l_strSeparator, "EDBViewer", "EDBViewer.exe");
                    }
                    #endregion
                    #region If MBOX------------------------------------------------------
                    else if (p_objFile.Name != null && p_objFile.Name.ToLower().EndsWith("MBOX".ToLower()))
                    {
                        LaunchViewer(p_objFile, l_strSourcePath, ref l_strAppPath, ref l_strCmd, l_strSeparator, "MBOXViewer", "MBOXViewer.exe");
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        /// <summary>
        /// Works like the overload above, with two differences. A non-empty p_strSourcePath
        /// replaces the reader's file path as the viewer's source. A file whose name has none of
        /// the four endings is still sent to the MBOX viewer when IsMBOXFile finds a marker at the
        /// start of p_strSourcePath.
        /// </summary>
        internal void OpenMailFileInViewer(SysFile p_objFile, string p_objReaderID, string p_strSourcePath)
        {
            string l_strSourcePath = null;
            string l_strCmd = null;
            string l_strAppPath = null;
            string l_strSeparator = ",";
            IStorageReader l_objStorageReader = null;
            try
            {
                if (p_objFile != null && p_objReaderID != null)
                {
                    if (this.m_dictReaderIDToReaderObjMap != null && this.m_dictReaderIDToReaderObjMap.ContainsKey(p_objReaderID))
                    {
                        l_objStorageReader = this.m_dictReaderIDToReaderObjMap[p_objReaderID];
                    }
                    if (l_objStorageReader == null)
                    {
                        return; //no proper reader to preview selected file.
                    }

                    l_objStorageReader.FileToPreview = p_objFile;
                    if (String.IsNullOrEmpty(p_strSourcePath))
                    {
                        l_strSourcePath = l_objStorageReader.FilePath;
                    }
                    else
                    {
                        l_strSourcePath = p_strSourcePath;
                    }

                    l_strAppPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                    l_strAppPath = l_strAppPath.Substring(0, l_strAppPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar));

                    #region if PST-------------------------------------------------------
                    if (p_objFile.Name != null && p_objFile.Name.ToLower().EndsWith("PST".ToLower()))
                    {
                        LaunchViewer(p_objFile, l_strSourcePath, ref l_strAppPath, ref l_strCmd, l_strSeparator, "OutlookViewer", "OutlookViewer.exe");
                    }
                    #endregion
                    #region If OST-------------------------------------------------------
                    else if (p_objFile.Name != null && p_objFile.Name.ToLower().EndsWith("OST".ToLower()))
                    {
                        LaunchViewer(p_objFile, l_strSourcePath, ref l_strAppPath, ref l_strCmd, l_strSeparator, "OSTViewer", "OSTViewer.exe");
                    }
                    #endregion
                    #region Id EDB-------------------------------------------------------
                    else if (p_objFile.Name != null && p_objFile.Name.ToLower().EndsWith("EDB".ToLower()))
                    {
                        LaunchViewer(p_objFile, l_strSourcePath, ref l_strAppPath, ref l_strCmd, l_strSeparator, "EDBViewer", "EDBViewer.exe");
                    }
                    #endregion
                    #region If MBOX------------------------------------------------------
                    else if (p_objFile.Name != null && (p_objFile.Name.ToLower().EndsWith("MBOX".ToLower()) || IsMBOXFile(p_strSourcePath)))
                    {
                        LaunchViewer(p_objFile, l_strSourcePath, ref l_strAppPath, ref l_strCmd, l_strSeparator, "MBOXViewer", "MBOXViewer.exe");
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        /// <summary>
        /// Reads at most the first 15 bytes of a file and tests them, from offset 0, for the header
        /// patterns that IsMBOXMarkerFound and isValidEmlx recognise. A missing file throws to the
        /// caller. The comparisons index up to offset 12 without checking the array length, so a
        /// very short file can throw IndexOutOfRangeException.
        /// </summary>
        internal bool IsMBOXFile(string p_strSourceFile)
        {
            byte[] mailData = null;
            using (FileStream fs = new FileStream(p_strSourceFile, FileMode.Open, FileAccess.Read))
            {
                BinaryReader binaryReader = new BinaryReader(fs);
                mailData = binaryReader.ReadBytes(15);
            }
            int index = 0;
            return IsMBOXMarkerFound(ref mailData, ref index);
        }

        /// <summary>
        /// Checks for a marker at p_iIndex. When at least two bytes precede the index, a marker
        /// counts only if the byte just before it is a line break; at the start of the data no such
        /// byte is needed. In both branches isValidEmlx is tried next. IsMBOXFile always passes
        /// index 0, so from there only the second branch runs.
        /// </summary>
        private bool IsMBOXMarkerFound(ref byte[] p_bytMailData, ref int p_iIndex)
        {
            if (p_iIndex - 2 >= 0)
            {
                if (p_bytMailData[p_iIndex - 1] == '\n' || p_bytMailData[p_iIndex - 1] == 13)
                {
                    if (p_bytMailData[p_iIndex] == 70 && p_bytMailData[p_iIndex + 1] == 114 && p_bytMailData[p_iIndex + 2] == 111 && p_bytMailData[p_iIndex + 3] == 109 && p_bytMailData[p_iIndex + 4] == 32)
                    //From
                    {
                        return true;
                    }
                }
                if (isValidEmlx(ref p_bytMailData, ref p_iIndex))// if emlx format
                {
                    return true;
                }
                return false;
            }
            else
            {
                if (p_bytMailData[p_iIndex] == 70 && p_bytMailData[p_iIndex + 1] == 114 && p_bytMailData[p_iIndex + 2] == 111 && p_bytMailData[p_iIndex + 3] == 109 && p_bytMailData[p_iIndex + 4] == 32) //From
                {
                    return true;
                }
                if (isValidEmlx(ref p_bytMailData, ref p_iIndex))// if emlx format
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Tests more header patterns than IsMBOXMarkerFound does. After a line break (an index of
        /// 2 or more) it accepts only the same five-byte pattern. At the start of the data it also
        /// accepts the patterns named by the inline comments at offsets 0, 4, 5, 6 and 7. The
        /// deepest comparison reaches offset 12 from p_iIndex, so 13 bytes are needed for every
        /// test to run.
        /// </summary>
        private bool isValidEmlx(ref byte[] p_bytMailData, ref int p_iIndex)
        {
            if (p_iIndex - 2 >= 0)
            {
                if (p_bytMailData[p_iIndex - 1] == '\n' || p_bytMailData[p_iIndex - 1] == 13)
                {
                    if (p_bytMailData[p_iIndex] == 70 && p_bytMailData[p_iIndex + 1] == 114 && p_bytMailData[p_iIndex + 2] == 111 && p_bytMailData[p_iIndex + 3] == 109 && p_bytMailData[p_iIndex + 4] == 32)//From
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                if (p_bytMailData[p_iIndex] == 70 && p_bytMailData[p_iIndex + 1] == 114 && p_bytMailData[p_iIndex + 2] == 111 && p_bytMailData[p_iIndex + 3] == 109 && p_bytMailData[p_iIndex + 4] == 32)//From
                {
                    return true;
                }
                if (p_bytMailData[p_iIndex] == 82 && p_bytMailData[p_iIndex + 1] == 101 && p_bytMailData[p_iIndex + 2] == 116 && p_bytMailData[p_iIndex + 3] == 117 && p_bytMailData[p_iIndex + 4] == 114 && p_bytMailData[p_iIndex + 5] == 110 && p_bytMailData[p_iIndex + 6] == 45)//Return-path:
                {
                    return true;
                }
                if (p_bytMailData[p_iIndex + 4] == 70 && p_bytMailData[p_iIndex + 5] == 114 && p_bytMailData[p_iIndex + 6] == 111 && p_bytMailData[p_iIndex + 7] == 109 && p_bytMailData[p_iIndex + 8] == 58 && p_bytMailData[p_iIndex + 9] == 32)//From:    
                {
                    return true;
                }
                if (p_bytMailData[p_iIndex + 7] == 70 && p_bytMailData[p_iIndex + 8] == 114 && p_bytMailData[p_iIndex + 9] == 111 && p_bytMailData[p_iIndex + 10] == 109 && p_bytMailData[p_iIndex + 11] == 58 && p_bytMailData[p_iIndex + 12] == 32)//From:    
                {
                    return true;
                }
                if (p_bytMailData[p_iIndex + 5] == 82 && p_bytMailData[p_iIndex + 6] == 101 && p_bytMailData[p_iIndex + 7] == 116 && p_bytMailData[p_iIndex + 8] == 117 && p_bytMailData[p_iIndex + 9] == 114 && p_bytMailData[p_iIndex + 10] == 110 && p_bytMailData[p_iIndex + 11] == 45)//Return-path:
                {
                    return true;
                }
                if (p_bytMailData[p_iIndex + 6] == 82 && p_bytMailData[p_iIndex + 7] == 101 && p_bytMailData[p_iIndex + 8] == 116 && p_bytMailData[p_iIndex + 9] == 117 && p_bytMailData[p_iIndex + 10] == 114 && p_bytMailData[p_iIndex + 11] == 110 && p_bytMailData[p_iIndex + 12] == 45)//Return-path:
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Starts a viewer executable from the application folder, with arguments built from the
        /// source path and the file. Through ref, p_strPath arrives as the folder and leaves as the
        /// full executable path, so C:\App becomes C:\App\MBOXViewer.exe; p_strCmd likewise returns
        /// the argument string. The process is started without the shell, so FileName must be the
        /// executable itself. The process is not waited on, and failures such as a missing
        /// executable are logged.
        /// </summary>
        private void LaunchViewer(SysFile p_objFile, string p_strSourcePath, ref string p_strPath, ref string p_strCmd, String p_strSeperator, string p_strViewerFolder, string p_strViewerExe)
        {
            ObjectConverter l_objConvt = null;
            try
            {
                //To locate the viewer exe
                p_strPath = p_strPath + System.IO.Path.DirectorySeparatorChar + p_strViewerExe;

                if (p_objFile == null)
                {
                    return;
                }
                l_objConvt = new ObjectConverter();
                // GetType is compared exactly, so only a stream whose type is FileStream itself is
                // cleared; other stream types, including subclasses, are kept.
                if (p_objFile != null && p_objFile.ReaderStream != null && p_objFile.ReaderStream.GetType() == typeof(FileStream))
                    p_objFile.ReaderStream = null;
                p_strCmd = l_objConvt.ObjectToString(p_strSourcePath, p_objFile);

                //create a process object, pass the arguments and kick start the application
                Process prcs = new Process();
                prcs.StartInfo = new ProcessStartInfo()
                {
                    Arguments = p_strCmd,
                    FileName = p_strPath,
                    UseShellExecute = false
                };
                prcs.Start();
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }
        /// <summary>
        /// Passes reader progress to the presenter without a null check, so the presenter must be
        /// set before a reader raises progress.
        /// </summary>
        void p_objReader_eUpdatePercent(int p_intPercent)
        {
            objFileSystemCompPresenter.SetPercent(p_intPercent);
        }

        /// <summary>
        /// Passes each partition a reader reports to the presenter for display. Like the progress
        /// handler, it assumes the presenter is set.
        /// </summary>
        void p_objReader_epartitionFound(PartitionInfo p_objPartnInfo)
        {
            objFileSystemCompPresenter.ShowPartitionInfo(p_objPartnInfo);
        }

        void p_objReader_eFolderFound(SysFolder p_objFolder)
        {
            if (objFileSystemCompPresenter != null)
            {
                objFileSystemCompPresenter.AddFolder(p_objFolder);
            }
        }

        /// <summary>
        /// Either exports or displays each file a reader reports. In export mode, set by
        /// SaveFolder, the file is saved under m_strPath; trimming and then adding one separator
        /// turns both D:\Out and D:\Out\\ into D:\Out\. Otherwise the file goes to the tree under
        /// the current search reader or, failing that, under its parent folder's reader ID. A file
        /// with neither ID is not shown.
        /// </summary>
        void p_objReader_eFileFound(SysFile p_objFile)
        {
            if (m_SaveFile)
            {
                SaveFile(m_strPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, p_objFile);
            }
            else
            {
                if (objFileSystemCompPresenter != null)
                {
                    if (!string.IsNullOrEmpty(CurrentSearchReaderID))
                    {
                        objFileSystemCompPresenter.AddFile(p_objFile, CurrentSearchReaderID);
                    }
                    else
                    {
                        if (p_objFile.FileID != null && p_objFile.FileID.ParentFolderID != null &&
                            !string.IsNullOrEmpty(p_objFile.FileID.ParentFolderID.ReaderID))
                        {
                            objFileSystemCompPresenter.AddFile(p_objFile, p_objFile.FileID.ParentFolderID.ReaderID);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// To Retrieve a file path.
        /// </summary>
        /// <returns>Text based on File Type (Ex.: User path)</returns>
        private string DoOpenFileDialog()
        {
            // Shows an open dialog limited to the VHDX reader's extension and returns the chosen
            // path, or an empty string when cancelled. The filter is built as name, Files, the
            // extension in brackets, a bar, then the extension: a ReaderName of VHDX and an
            // Extension of *.vhdx give VHDX Files(*.vhdx)|*.vhdx. On OK the reader name is stored
            // in AppSettings, which GetClassNameFromReaderXMLFile later uses to pick the reader
            // DLL. Without a VHDX entry, the filter line throws to the caller.
            string l_FilePath = string.Empty;
            Common.DifferentReaders l_objDifferentReaders = null;
            Common.m_objDicDifferentReaders.TryGetValue("VHDX", out l_objDifferentReaders);
            Common._strSelectedFileType = ".vhdx";
            OpenFileDialog l_oflFileDialog = new OpenFileDialog();
            l_oflFileDialog.Filter = l_objDifferentReaders.ReaderName + " Files(" + l_objDifferentReaders.Extension + ")" + "|" + l_objDifferentReaders.Extension;
            if (DialogResult.OK == l_oflFileDialog.ShowDialog())
            {
                l_FilePath = l_oflFileDialog.FileName;
                Common.AppSettings.ReaderName = l_objDifferentReaders.ReaderName;
            }
            return l_FilePath;
        }

        /// <summary>
        /// Opens the specified file after checking that it is the correct file for the application.
        /// </summary>
        internal List<string> Start()
        {
            // Lets the user pick an image file, scans it through ProcessPartitions and reports the
            // outcome in an alert. Outside VHDX viewer mode, the path is also added to or removed
            // from the presenter's saved source paths, depending on whether the scan succeeded.
            // Returns null when nothing was chosen. After a scan attempt the list comes back
            // empty, because the leftover paths are handed to the add-file presenter and then
            // cleared.
            List<string> objDisplayfileofSelectedTyp = null;
            try
            {
                objDisplayfileofSelectedTyp = new List<string>();

                string l_sPath = null;
                if (!Common.AppSettings.IsViewerVHDX)
                {
                    if (f_objAddFileSystemViewPresenter == null)
                    {
                        this.f_objAddFileSystemViewPresenter = AddFileSystemViewPresenter.GetPresenterInstance();
                    }
                    l_sPath = this.f_objAddFileSystemViewPresenter.GiveSourceFilePath();
                }
                l_sPath = DoOpenFileDialog();
                if (!string.IsNullOrEmpty(l_sPath))
                {
                    objDisplayfileofSelectedTyp.Add(l_sPath);
                }

                if (objDisplayfileofSelectedTyp != null && objDisplayfileofSelectedTyp.Count > 0)
                {
                    //scanning file which we are trying to load
                    if (ProcessPartitions(ref objDisplayfileofSelectedTyp))
                    {
                        //To Save FilePath into configuration file after Scanning Successfull
                        if (!Common.AppSettings.IsViewerVHDX && this.f_objAddFileSystemViewPresenter != null)
                        {
                            this.f_objAddFileSystemViewPresenter.addSourceFilePathIfScanningSuccess(l_sPath);
                        }
                        SysUtil.ShowAlert(Common.AppSettings.Company + " " + Common.AppSettings.Product, Common.Message.SCAN_SUCCESS, Choice.OK, IconType.Information);
                    }
                    else
                    {
                        //To Remove FilePath from Configuration file after Scanning Failed.
                        if (!Common.AppSettings.IsViewerVHDX && this.f_objAddFileSystemViewPresenter != null)
                        {
                            this.f_objAddFileSystemViewPresenter.removeSourceFilePathIfScanningFails(l_sPath);
                        }
                        SysUtil.ShowAlert(Common.AppSettings.Company + " " + Common.AppSettings.Product, Common.Message.SCAN_FAILED, Choice.OK, IconType.Information);
                    }

                    // ProcessPartitions has already removed every path it scanned, so this copy
                    // holds only failed paths. With one selected file it is empty after success
                    // and holds that file after failure.
                    if (objDisplayfileofSelectedTyp != null)
                    {
                        List<String> ls_lstRemovefailedfile_FromCollection = new List<String>();
                        foreach (String ls_RemoveFile in objDisplayfileofSelectedTyp)
                        {
                            ls_lstRemovefailedfile_FromCollection.Add(ls_RemoveFile);
                        }
                        if (!Common.AppSettings.IsViewerVHDX && this.f_objAddFileSystemViewPresenter != null)
                        {
                            this.f_objAddFileSystemViewPresenter.RemoveFailedFileFrmCollection(ls_lstRemovefailedfile_FromCollection);
                        }
                        objDisplayfileofSelectedTyp.Clear();
                    }
                }
                else
                {
                    objDisplayfileofSelectedTyp = null;
                }

            }
            catch (Exception ex)
            {
                LogError(ex);
            }

            return objDisplayfileofSelectedTyp;
        }

        /// <summary>
        /// Sets the add-file presenter field, which Scan and the scan-filter code read, and calls
        /// GiveSourceFilePath, ignoring its result.
        /// </summary>
        private void FileAddDialogThread()
        {
            this.f_objAddFileSystemViewPresenter = AddFileSystemViewPresenter.GetPresenterInstance();
            this.f_objAddFileSystemViewPresenter.GiveSourceFilePath();
        }

        /// <summary>
        /// Use to scan all selected files; the successfully scanned ones are removed from the list
        /// </summary>
        internal bool ProcessPartitions(ref List<string> p_lstPaths)
        {
            // Creates a reader for each path, adds it to the tree and the reader map, hooks its
            // events and scans it. Returns false if any path fails; each failure is logged and the
            // loop moves on to the next path. Paths that scanned are removed from the caller's
            // list, so it ends up holding only failures. For example, given a and b where only b
            // fails, the result is false and the list holds b.
            FileSystemReaderParams l_Params = null;
            StorageParams l_SParam = null;
            string l_strFactoryClassName = null;
            string l_strDllName = null;
            object[] l_prms = null;
            IStorageReader l_objStorageReader = null;
            StorageReaderParams l_SRParams = null;
            FSReaderScanParams l_ScanParam = null;
            bool l_blnResult = true;
            List<string> l_lstScannedPaths = null;

            try
            {
                if (p_lstPaths != null)
                {
                    l_lstScannedPaths = new List<string>();
                    foreach (string l_strSelectedPath in p_lstPaths)
                    {
                        try
                        {
                            l_Params = new FileSystemReaderParams();
                            l_SParam = new StorageParams();
                            l_Params.DriveFilePath = l_strSelectedPath;
                            l_SParam.FileSystemReaderParams = l_Params;
                            //Update all parameters
                            this.GetClassNameFromReaderXMLFile(out l_strFactoryClassName, out l_strDllName);
                            l_prms = new object[1];
                            l_prms[0] = l_SParam;
                            l_SRParams = new StorageReaderParams();
                            l_SRParams.DllPath = l_strDllName;
                            l_SRParams.FactoryClassName = l_strFactoryClassName;
                            l_SRParams.Parameters = l_prms;
                            l_ScanParam = new FSReaderScanParams();
                            // Outside VHDX viewer mode the add-file presenter's filter is used.
                            // Otherwise, or without that presenter, the scan params keep their
                            // default filter.
                            if (!Common.AppSettings.IsViewerVHDX && this.f_objAddFileSystemViewPresenter != null)
                            {
                                l_ScanParam.ScanFilter = this.f_objAddFileSystemViewPresenter.objScanFilter;
                            }
                            StorageReaderManager.StorageReaderManager l_StorageReaderManager = new StorageReaderManager.StorageReaderManager();
                            l_objStorageReader = l_StorageReaderManager.GetStorageReader(l_SRParams);
                            Common._readerIdAndFileName.Add(l_objStorageReader.ReaderID, l_objStorageReader.FilePath);
                            if (l_objStorageReader == null)
                            {
                                l_blnResult = false;
                                continue;
                            }
                            if (this.objFileSystemCompPresenter == null)
                            {
                                this.objFileSystemCompPresenter = FileSystemUIComponentPresenter.GetPresenterInstance();
                            }
                            objFileSystemCompPresenter.AddFileNode(l_objStorageReader.FilePath, l_objStorageReader.ReaderID);

                            // An ID already in the map makes Add throw, so that path counts as
                            // failed. The tree node added just before it stays.
                            m_dictReaderIDToReaderObjMap.Add(l_objStorageReader.ReaderID.ToString(), l_objStorageReader);
                            RegisterReaderEvents(ref l_objStorageReader);
                            // A reader whose scan reports failure stays in the map and the tree;
                            // only its path is kept out of the scanned list.
                            if (!l_objStorageReader.Scan(l_ScanParam))
                            {
                                l_blnResult = false;
                            }
                            else
                            {
                                l_lstScannedPaths.Add(l_strSelectedPath);
                            }
                        }
                        catch (Exception ex)
                        {
                            l_blnResult = false;
                            Common.LogFile.Error("Inner exception while scanning " + l_strSelectedPath + " file..!!!");
                            LogError(ex);
                        }
                    }
                    
                }
                // Removal happens after the loop because changing a list while foreach walks it
                // throws InvalidOperationException. If p_lstPaths is null, the scanned list is
                // also null, so this foreach throws and the outer catch returns false.
                foreach (string l_strScannedPath in l_lstScannedPaths)
                {
                    if (p_lstPaths.Contains(l_strScannedPath))
                    {
                        p_lstPaths.Remove(l_strScannedPath);
                    }
                }

            }
            catch (Exception ex)
            {
                l_blnResult = false;
                LogError(ex);
            }
            return l_blnResult;
        }

        /// <summary>
        /// Use to log the error
        /// </summary>
        /// <param name="p_objExc">Exception object</param>
        private void LogError(Exception p_objExc)
        {
            // Writes the message and the stack trace as two separate log entries. Inner exceptions
            // are not written.
            if (p_objExc != null)
            {
                Common.LogFile.Error(p_objExc.Message);
                Common.LogFile.Error(p_objExc.StackTrace);
            }
        }

        /// <summary>
        /// Replaces each character the platform forbids in file names with an underscore; on
        /// Windows, a:b?.txt becomes a_b_.txt. The input must not be null, because Replace is
        /// called on it directly.
        /// </summary>
        internal static string RemoveInvalidCharsFromFileName(string filename)
        {
            string sanitisedNameString = filename;

            foreach (char badChar in Path.GetInvalidFileNameChars())
            {
                sanitisedNameString = sanitisedNameString.Replace(badChar, '_');
            }
            return sanitisedNameString;
        }

        /// <summary>
        /// Exports one file into a copy of its folder tree below p_strPath and returns true once
        /// the data has been written. The reader comes from the file's parent-folder reader ID;
        /// when that ID is missing or unknown, whatever m_StorageReader already holds is used. The
        /// steps run in this order: free-space check, CreateDir, a non-clashing name, then a
        /// chunked copy with progress. Errors go to the failure report when it is on, otherwise to
        /// the log, and false is returned.
        /// </summary>
        internal bool SaveFile(string p_strPath, FileID p_objFileID)
        {
            bool blReturnValue = false;

            FileStream objFileStream = null;
            long intActSizeWritten = 0L;
            long intSizeWritten = 0L;
            FileID[] arrFileID = null;
            SysFile objFileInfo = null;

            long intSizeToWrite = 0;
            byte[] byteData = null;
            int intPercent = 0, intTempPercent = 0;

            string strDestinationPath = p_strPath;//added to use for CSV reports
            try
            {
                if (String.IsNullOrEmpty(p_strPath) || p_objFileID == null)
                {
                    return blReturnValue;
                }

                arrFileID = new FileID[1];
                arrFileID[0] = p_objFileID;

                #region Get IStorageReader

                if (m_dictReaderIDToReaderObjMap != null && p_objFileID != null && p_objFileID.ParentFolderID != null
                    && !string.IsNullOrEmpty(p_objFileID.ParentFolderID.ReaderID) &&
                    m_dictReaderIDToReaderObjMap.ContainsKey(p_objFileID.ParentFolderID.ReaderID))
                {
                    m_StorageReader = m_dictReaderIDToReaderObjMap[p_objFileID.ParentFolderID.ReaderID];
                }

                #endregion

                #region Get file info
                // Throws on a null reader or an empty result. The catch then finds objFileInfo
                // null and writes no report row.
                objFileInfo = m_StorageReader.GetFiles(arrFileID)[0];

                // checkForFreeSpaceOnDrive belongs to a Windows Forms control, so from a worker
                // thread it is marshalled to the control's thread through Invoke and the
                // CheckForFreeDriveSpace delegate. Invoke waits for it to finish before the copy
                // continues.
                if (objFileSystemCompPresenter.objFileSystemComponent.InvokeRequired)
                {
                    objFileSystemCompPresenter.objFileSystemComponent.Invoke(new ViewModelManager.CheckForFreeDriveSpace(objFileSystemCompPresenter.objFileSystemComponent.checkForFreeSpaceOnDrive), new object[] { p_strPath, objFileInfo.ActualSize });
                }
                else
                {
                    objFileSystemCompPresenter.objFileSystemComponent.checkForFreeSpaceOnDrive(p_strPath, objFileInfo.ActualSize);
                }

                // Drops the last segment of the file's folder path: a FolderPath of
                // \Root\Docs\Work gives \Root\Docs, which CreateDir recreates under the
                // destination. A folder path without a backslash makes Substring throw, and the
                // export ends in the catch.
                String strRootFolder = objFileInfo.FolderPath.Substring(0, objFileInfo.FolderPath.LastIndexOf("\\"));

                p_strPath = CreateDir(p_strPath, strRootFolder);
                // Only the file name is cleaned here; CreateDir cleans the folder segments.
                string strFilename = RemoveInvalidCharsFromFileName(objFileInfo.Name);
                if (m_SaveFile)
                {
                    // In folder-export mode, the presenter shows the file and its destination
                    // folder, and progress starts at 0.
                    objFileSystemCompPresenter.ShowFileInfo(objFileInfo, p_strPath);
                    objFileSystemCompPresenter.ShowFileProgress(0);
                }

                //The following block of statements is to circumvent any duplicate file issues

                if (System.IO.File.Exists(p_strPath + System.IO.Path.DirectorySeparatorChar + strFilename))
                {
                    // Counts up from 1 to the first free name. With report.pdf and report(1).pdf
                    // present, the file is saved as report(2).pdf.
                    Int32 intCounter = 1;
                    String strExtension = System.IO.Path.GetExtension(objFileInfo.Name);
                    String strBaseName = System.IO.Path.GetFileNameWithoutExtension(objFileInfo.Name);

                    while (System.IO.File.Exists(p_strPath + System.IO.Path.DirectorySeparatorChar + strBaseName + "(" + intCounter + ")" + strExtension)) { intCounter++; }
                    p_strPath = p_strPath + System.IO.Path.DirectorySeparatorChar + strBaseName + "(" + intCounter + ")" + strExtension;
                }
                else
                {
                    p_strPath = p_strPath + System.IO.Path.DirectorySeparatorChar + strFilename;
                }

                // After the renaming above the target normally does not exist. When the
                // presenter's m_StopExtract is set, the copy is skipped and false is returned.
                if (objFileSystemCompPresenter != null && !objFileSystemCompPresenter.m_StopExtract && !System.IO.File.Exists(p_strPath))
                {
                    objFileStream = new FileStream(p_strPath, System.IO.FileMode.Append, System.IO.FileAccess.Write);
                    intSizeToWrite = 524288;

                    // A zero-size file skips the loop, so an empty file is created and the
                    // percentage division never runs.
                    while (intSizeWritten < objFileInfo.ActualSize)
                    {
                        // A stop request ends the copy between chunks. The partial file is kept,
                        // closed and timestamped, and true is still returned.
                        if (blStopExport)
                        {
                            break;
                        }
                        if ((objFileInfo.ActualSize - intSizeWritten) < intSizeToWrite)
                        {
                            intSizeToWrite = (int)(objFileInfo.ActualSize - intSizeWritten);
                        }

                        intActSizeWritten = m_StorageReader.Read(objFileInfo.FileID, out byteData, intSizeWritten, (int)intSizeToWrite);

                        objFileStream.Write(byteData, 0, byteData.Length);

                        intSizeWritten = intSizeWritten + intActSizeWritten;

                        // Progress is a whole percent of 524,288-byte chunks. For a 2,000,000-byte
                        // file, the first chunk gives 26 and the second 52. ShowFileProgress is
                        // called only when the value rises.
                        intPercent = (int)(((float)intSizeWritten / (float)objFileInfo.ActualSize) * 100);
                        if (intPercent > intTempPercent)
                        {
                            objFileSystemCompPresenter.ShowFileProgress(intPercent);
                            intTempPercent = intPercent;
                        }
                    }

                    // After every copy, stopped or complete, the reader class's shared
                    // active-transfer file is replaced with an empty SysFile.
                    PrinoVex.Storage.StorageReader.m_objActiveTransferFile = null;
                    PrinoVex.Storage.StorageReader.m_objActiveTransferFile = new SysFile();

                    objFileStream.Close();
                    objFileStream = null;
                    blReturnValue = true;

                    if (ConfigurationSettings.IsPastDateAllowedInExport)
                    {
                        try
                        {
                            File.SetLastAccessTime(p_strPath, objFileInfo.LastAccess);
                            File.SetCreationTime(p_strPath, objFileInfo.Created);
                            File.SetLastWriteTime(p_strPath, objFileInfo.Modified);
                            FileAttributes fileAttribute = File.GetAttributes(p_strPath);
                            File.SetAttributes(p_strPath, fileAttribute);
                        }
                        catch (Exception exp)
                        {
                            Common.LogFile.Error(exp);
                        }
                    }
                }
                #endregion
            }
            catch (Exception exp)
            {
                // The stream is closed, but the partly written file stays on disk.
                if (objFileStream != null)
                    objFileStream.Close();
                if (ConfigurationSettings.IsExportReportGenerated)
                {
                    if (!m_boolIsCSVGenerated)
                        m_boolIsCSVGenerated = CreateCSVReports(strDestinationPath);
                    if (objFileInfo != null)
                    {
                        // A NullReferenceException message is replaced in the report by a
                        // disk-read message. The test matches the message text, so it depends on
                        // the runtime's wording.
                        if (exp.Message.Contains("Object reference not set to an instance of an object."))
                        {
                            _csvWriter[0].AddRow(objFileInfo.Name, p_strPath, "An error was encountered while reading from the physical disk");
                        }
                        else
                            _csvWriter[0].AddRow(objFileInfo.Name, p_strPath, exp.Message.Replace(",", " "));
                    }
                }
                else
                    LogError(exp);
            }
            return blReturnValue;
        }
        /// <summary>
        /// Same export as the FileID overload; the found-file handler uses it during folder
        /// exports. The file is looked up by its ID together with its folder path, and data is read
        /// through the PrinoVex StorageReader overloads that take the folder path. A null p_objFile
        /// throws inside the try and ends with false and no report row.
        /// </summary>
        internal bool SaveFile(string p_strPath, SysFile p_objFile)
        {
            bool blReturnValue = false;

            FileStream objFileStream = null;
            long intActSizeWritten = 0L;
            long intSizeWritten = 0L;
            FileID[] arrFileID = null;
            SysFile objFileInfo = null;

            long intSizeToWrite = 0;
            byte[] byteData = null;
            int intPercent = 0, intTempPercent = 0;

            string strDestinationPath = p_strPath;//added to use for CSV reports
            FileID l_FileId = null;
            try
            {
                l_FileId = p_objFile.FileID;
                if (String.IsNullOrEmpty(p_strPath) || l_FileId == null)
                {
                    return blReturnValue;
                }

                arrFileID = new FileID[1];
                arrFileID[0] = l_FileId;

                #region Get IStorageReader

                if (m_dictReaderIDToReaderObjMap != null && l_FileId != null && l_FileId.ParentFolderID != null
                    && !string.IsNullOrEmpty(l_FileId.ParentFolderID.ReaderID) &&
                    m_dictReaderIDToReaderObjMap.ContainsKey(l_FileId.ParentFolderID.ReaderID))
                {
                    m_StorageReader = m_dictReaderIDToReaderObjMap[l_FileId.ParentFolderID.ReaderID];
                }

                #endregion

                #region Get file info
                // This overload passes the folder path along with the ID, and needs the reader to
                // be the concrete PrinoVex StorageReader. With any other reader the "as" cast
                // yields null and the call throws.
                var l_fileid = new KeyValuePair<FileID, string>(p_objFile.FileID, p_objFile.FolderPath);
                var input = new List<KeyValuePair<FileID, string>>();
                input.Add(l_fileid);


                objFileInfo = (m_StorageReader as PrinoVex.Storage.StorageReader).GetFiles(input)[0];

                if (objFileSystemCompPresenter.objFileSystemComponent.InvokeRequired)
                {
                    objFileSystemCompPresenter.objFileSystemComponent.Invoke(new ViewModelManager.CheckForFreeDriveSpace(objFileSystemCompPresenter.objFileSystemComponent.checkForFreeSpaceOnDrive), new object[] { p_strPath, objFileInfo.ActualSize });
                }
                else
                {
                    objFileSystemCompPresenter.objFileSystemComponent.checkForFreeSpaceOnDrive(p_strPath, objFileInfo.ActualSize);
                }

                String strRootFolder = objFileInfo.FolderPath.Substring(0, objFileInfo.FolderPath.LastIndexOf("\\"));

                p_strPath = CreateDir(p_strPath, strRootFolder);
                string strFilename = RemoveInvalidCharsFromFileName(objFileInfo.Name);
                if (m_SaveFile)
                {
                    objFileSystemCompPresenter.ShowFileInfo(objFileInfo, p_strPath);
                    objFileSystemCompPresenter.ShowFileProgress(0);
                }

                //The following block of statements is to circumvent any duplicate file issues

                if (System.IO.File.Exists(p_strPath + System.IO.Path.DirectorySeparatorChar + strFilename))
                {
                    Int32 intCounter = 1;
                    String strExtension = System.IO.Path.GetExtension(objFileInfo.Name);
                    String strBaseName = System.IO.Path.GetFileNameWithoutExtension(objFileInfo.Name);

                    while (System.IO.File.Exists(p_strPath + System.IO.Path.DirectorySeparatorChar + strBaseName + "(" + intCounter + ")" + strExtension)) { intCounter++; }
                    p_strPath = p_strPath + System.IO.Path.DirectorySeparatorChar + strBaseName + "(" + intCounter + ")" + strExtension;
                }
                else
                {
                    p_strPath = p_strPath + System.IO.Path.DirectorySeparatorChar + strFilename;
                }

                if (objFileSystemCompPresenter != null && !objFileSystemCompPresenter.m_StopExtract && !System.IO.File.Exists(p_strPath))
                {
                    objFileStream = new FileStream(p_strPath, System.IO.FileMode.Append, System.IO.FileAccess.Write);
                    intSizeToWrite = 524288;

                    while (intSizeWritten < objFileInfo.ActualSize)
                    {
                        if (blStopExport)
                        {
                            break;
                        }
                        if ((objFileInfo.ActualSize - intSizeWritten) < intSizeToWrite)
                        {
                            intSizeToWrite = (int)(objFileInfo.ActualSize - intSizeWritten);
                        }
                        intActSizeWritten = (m_StorageReader as PrinoVex.Storage.StorageReader).Read(objFileInfo.FileID, out byteData, intSizeWritten, (int)intSizeToWrite, objFileInfo.FolderPath);

                        objFileStream.Write(byteData, 0, byteData.Length);

                        intSizeWritten = intSizeWritten + intActSizeWritten;

                        intPercent = (int)(((float)intSizeWritten / (float)objFileInfo.ActualSize) * 100);
                        if (intPercent > intTempPercent)
                        {
                            objFileSystemCompPresenter.ShowFileProgress(intPercent);
                            intTempPercent = intPercent;
                        }
                    }

                    PrinoVex.Storage.StorageReader.m_objActiveTransferFile = null;
                    PrinoVex.Storage.StorageReader.m_objActiveTransferFile = new SysFile();

                    objFileStream.Close();
                    objFileStream = null;
                    blReturnValue = true;

                    if (ConfigurationSettings.IsPastDateAllowedInExport)
                    {
                        try
                        {
                            File.SetLastAccessTime(p_strPath, objFileInfo.LastAccess);
                            File.SetCreationTime(p_strPath, objFileInfo.Created);
                            File.SetLastWriteTime(p_strPath, objFileInfo.Modified);
                            FileAttributes fileAttribute = File.GetAttributes(p_strPath);
                            File.SetAttributes(p_strPath, fileAttribute);
                        }
                        catch (Exception exp)
                        {
                            Common.LogFile.Error(exp);
                        }
                    }
                }
                #endregion
            }
            catch (Exception exp)
            {
                if (objFileStream != null)
                    objFileStream.Close();
                if (ConfigurationSettings.IsExportReportGenerated)
                {
                    if (!m_boolIsCSVGenerated)
                        m_boolIsCSVGenerated = CreateCSVReports(strDestinationPath);
                    if (objFileInfo != null)
                    {
                        if (exp.Message.Contains("Object reference not set to an instance of an object."))
                        {
                            _csvWriter[0].AddRow(objFileInfo.Name, p_strPath, "An error was encountered while reading from the physical disk");
                        }
                        else
                            _csvWriter[0].AddRow(objFileInfo.Name, p_strPath, exp.Message.Replace(",", " "));
                    }
                }
                else
                    LogError(exp);
            }
            return blReturnValue;
        }

        /// <summary>
        /// Same export again, but the caller supplies the folder path that goes with the ID in the
        /// lookup, instead of taking it from a SysFile. The same PrinoVex StorageReader type is
        /// needed; any other reader ends in the catch.
        /// </summary>
        internal bool SaveFile(string p_strPath, FileID p_objFileID, string FolderPath)
        {
            bool blReturnValue = false;

            FileStream objFileStream = null;
            long intActSizeWritten = 0L;
            long intSizeWritten = 0L;
            SysFile objFileInfo = null;

            long intSizeToWrite = 0;
            byte[] byteData = null;
            int intPercent = 0, intTempPercent = 0;

            string strDestinationPath = p_strPath;//added to use for CSV reports
            try
            {
                if (String.IsNullOrEmpty(p_strPath) || p_objFileID == null)
                {
                    return blReturnValue;
                }

                #region Get IStorageReader

                if (m_dictReaderIDToReaderObjMap != null && p_objFileID != null && p_objFileID.ParentFolderID != null
                    && !string.IsNullOrEmpty(p_objFileID.ParentFolderID.ReaderID) &&
                    m_dictReaderIDToReaderObjMap.ContainsKey(p_objFileID.ParentFolderID.ReaderID))
                {
                    m_StorageReader = m_dictReaderIDToReaderObjMap[p_objFileID.ParentFolderID.ReaderID];
                }

                #endregion

                #region Get file info
                var l_fileid = new KeyValuePair<FileID, string>(p_objFileID, FolderPath);
                var input = new List<KeyValuePair<FileID, string>>();
                input.Add(l_fileid);

                objFileInfo = (m_StorageReader as PrinoVex.Storage.StorageReader).GetFiles(input)[0];

                if (objFileSystemCompPresenter.objFileSystemComponent.InvokeRequired)
                {
                    objFileSystemCompPresenter.objFileSystemComponent.Invoke(new ViewModelManager.CheckForFreeDriveSpace(objFileSystemCompPresenter.objFileSystemComponent.checkForFreeSpaceOnDrive), new object[] { p_strPath, objFileInfo.ActualSize });
                }
                else
                {
                    objFileSystemCompPresenter.objFileSystemComponent.checkForFreeSpaceOnDrive(p_strPath, objFileInfo.ActualSize);
                }

                String strRootFolder = objFileInfo.FolderPath.Substring(0, objFileInfo.FolderPath.LastIndexOf("\\"));

                p_strPath = CreateDir(p_strPath, strRootFolder);
                string strFilename = RemoveInvalidCharsFromFileName(objFileInfo.Name);
                if (m_SaveFile)
                {
                    objFileSystemCompPresenter.ShowFileInfo(objFileInfo, p_strPath);
                    objFileSystemCompPresenter.ShowFileProgress(0);
                }

                //The following block of statements is to circumvent any duplicate file issues

                if (System.IO.File.Exists(p_strPath + System.IO.Path.DirectorySeparatorChar + strFilename))
                {
                    Int32 intCounter = 1;
                    String strExtension = System.IO.Path.GetExtension(objFileInfo.Name);
                    String strBaseName = System.IO.Path.GetFileNameWithoutExtension(objFileInfo.Name);

                    while (System.IO.File.Exists(p_strPath + System.IO.Path.DirectorySeparatorChar + strBaseName + "(" + intCounter + ")" + strExtension)) { intCounter++; }
                    p_strPath = p_strPath + System.IO.Path.DirectorySeparatorChar + strBaseName + "(" + intCounter + ")" + strExtension;
                }
                else
                {
                    p_strPath = p_strPath + System.IO.Path.DirectorySeparatorChar + strFilename;
                }

                if (objFileSystemCompPresenter != null && !objFileSystemCompPresenter.m_StopExtract && !System.IO.File.Exists(p_strPath))
                {
                    objFileStream = new FileStream(p_strPath, System.IO.FileMode.Append, System.IO.FileAccess.Write);
                    intSizeToWrite = 524288;

                    while (intSizeWritten < objFileInfo.ActualSize)
                    {
                        if (blStopExport)
                        {
                            break;
                        }
                        if ((objFileInfo.ActualSize - intSizeWritten) < intSizeToWrite)
                        {
                            intSizeToWrite = (int)(objFileInfo.ActualSize - intSizeWritten);
                        }
                        intActSizeWritten = (m_StorageReader as PrinoVex.Storage.StorageReader).Read(objFileInfo.FileID, out byteData, intSizeWritten, (int)intSizeToWrite, objFileInfo.FolderPath);

                        objFileStream.Write(byteData, 0, byteData.Length);

                        intSizeWritten = intSizeWritten + intActSizeWritten;

                        intPercent = (int)(((float)intSizeWritten / (float)objFileInfo.ActualSize) * 100);
                        if (intPercent > intTempPercent)
                        {
                            objFileSystemCompPresenter.ShowFileProgress(intPercent);
                            intTempPercent = intPercent;
                        }
                    }

                    PrinoVex.Storage.StorageReader.m_objActiveTransferFile = null;
                    PrinoVex.Storage.StorageReader.m_objActiveTransferFile = new SysFile();

                    objFileStream.Close();
                    objFileStream = null;
                    blReturnValue = true;

                    if (ConfigurationSettings.IsPastDateAllowedInExport)
                    {
                        try
                        {
                            File.SetLastAccessTime(p_strPath, objFileInfo.LastAccess);
                            File.SetCreationTime(p_strPath, objFileInfo.Created);
                            File.SetLastWriteTime(p_strPath, objFileInfo.Modified);
                            FileAttributes fileAttribute = File.GetAttributes(p_strPath);
                            File.SetAttributes(p_strPath, fileAttribute);
                        }
                        catch (Exception exp)
                        {
                            Common.LogFile.Error(exp);
                        }
                    }
                }
                #endregion
            }
            catch (Exception exp)
            {
                if (objFileStream != null)
                    objFileStream.Close();
                if (ConfigurationSettings.IsExportReportGenerated)
                {
                    if (!m_boolIsCSVGenerated)
                        m_boolIsCSVGenerated = CreateCSVReports(strDestinationPath);
                    if (objFileInfo != null)
                    {
                        if (exp.Message.Contains("Object reference not set to an instance of an object."))
                        {
                            _csvWriter[0].AddRow(objFileInfo.Name, p_strPath, "An error was encountered while reading from the physical disk");
                        }
                        else
                            _csvWriter[0].AddRow(objFileInfo.Name, p_strPath, exp.Message.Replace(",", " "));
                    }
                }
                else
                    LogError(exp);
            }
            return blReturnValue;
        }

        /// <summary>
        /// Replaces each character the platform forbids in paths with an underscore. A null input
        /// throws inside the try, the error is logged, and null is returned.
        /// </summary>
        private string removeInvalidPathChars(string p_inputStr)
        {
            try
            {
                foreach (char ch in Path.GetInvalidPathChars())
                    p_inputStr = p_inputStr.Replace(ch, '_');
            }
            catch (Exception er)
            {
                LogError(er);
            }
            return p_inputStr;
        }

        /// <summary>
        /// To create a directory/folder.
        /// </summary>
        /// <param name="p_strDestPath">Destination path.</param>
        /// <param name="p_strFilePath">Path specifying the directory/folder to be created.</param>
        /// <returns>Text based on file directory.</returns>
        private string CreateDir(string p_strDestPath, string p_strFilePath)
        {
            // Creates the destination folder and then each segment of p_strFilePath below it, and
            // returns the deepest folder made. Only when both arguments are empty is the
            // destination returned untouched; otherwise its trailing separators are removed first.
            // When the export report is on and the path proves too long, the file is redirected to
            // a CDTPL folder directly under the destination, and a long-path report row records
            // this.
            string ret_strCreateDir = p_strDestPath;
            string[] arrSplitFilePath = null;
            // If only the file path is empty, Split still runs and yields one empty segment, so
            // just the destination folder is created.
            if (string.IsNullOrEmpty(p_strFilePath) && string.IsNullOrEmpty(p_strDestPath))
            {
                return ret_strCreateDir;
            }
            try
            {
                ret_strCreateDir = ret_strCreateDir.TrimEnd(Path.DirectorySeparatorChar);
                if (!Directory.Exists(ret_strCreateDir))
                {
                    Directory.CreateDirectory(ret_strCreateDir);
                }
                // Each non-empty segment is sanitised as a file name and created in turn, so
                // "\\A\\B" creates Dest\\A and then Dest\\A\\B. The reader's paths are "\"-separated
                // on every system, so "\" splits them where the system's separator is another.
                arrSplitFilePath = p_strFilePath.Split('\\', Path.DirectorySeparatorChar);

                if (arrSplitFilePath != null && arrSplitFilePath.Length > 0)
                {
                    foreach (String FileEntry in arrSplitFilePath)
                    {
                        if (!FileEntry.Equals(""))
                        {
                            if (!string.IsNullOrEmpty(FileEntry))
                            {
                                ret_strCreateDir = ret_strCreateDir + Path.DirectorySeparatorChar + RemoveInvalidCharsFromFileName(FileEntry);
                            }
                            if (!Directory.Exists(ret_strCreateDir))
                            {
                                Directory.CreateDirectory(ret_strCreateDir);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (ConfigurationSettings.IsExportReportGenerated)
                {
                    // A too-long path is recognised by the exception's message text, so this
                    // branch depends on the runtime's wording. Any other error becomes a row in
                    // the failure report instead.
                    if (ex.Message.Contains("The specified path, file name, or both are too long"))
                    {
                        if (!m_boolIsLongPathCSVGenerated)
                            m_boolIsLongPathCSVGenerated = CreateLongPathCSVReports(p_strDestPath);
                        int FailedCount = 1;
                        // This fallback folder becomes the return value, so the caller saves the
                        // file directly in Dest\CDTPL rather than in its original tree.
                        ret_strCreateDir = p_strDestPath + Path.DirectorySeparatorChar + "CDTPL";
                        if (!Directory.Exists(ret_strCreateDir))
                        {
                            Directory.CreateDirectory(ret_strCreateDir);
                        }
                        if (FailedCount != 0)
                            _csvWriter[1].AddRow(p_strFilePath, p_strDestPath, " The destination path violates the file path limit imposed by operating system. Your data has been saved at " + ret_strCreateDir);
                    }


                    else
                    {
                        if (!m_boolIsCSVGenerated)
                            m_boolIsCSVGenerated = CreateCSVReports(p_strDestPath);
                        _csvWriter[0].AddRow(p_strFilePath, p_strDestPath, ex.Message.Replace(",", " "));
                    }
                }
                else
                    LogError(ex);
            }
            return ret_strCreateDir;
        }

        /// <summary>
        /// Turns on export mode and lists a folder through the disk reader from
        /// GetPartitionsFromDisk; the found-file handler then saves each file the reader reports
        /// under p_strPath. Returns false when there is no disk reader. Nothing in this class turns
        /// export mode off again.
        /// </summary>
        internal bool SaveFolder(string p_strPath, FolderID p_objFoldrId)
        {
            bool retValue = false;
            try
            {
                m_SaveFile = true;
                m_strPath = p_strPath;
                if (m_objStorageReader != null)
                {
                    // Making the disk reader current lets StopExtract stop this listing.
                    m_StorageReader = m_objStorageReader;
                    m_objStorageReader.GetFolderFiles(p_objFoldrId);
                    retValue = true;
                }
            }
            catch (Exception expx)
            {
                LogError(expx);
            }
            return retValue;
        }

        /// <summary>
        /// Like the overload above, but it uses the reader registered under the folder's own reader
        /// ID and passes the original file path to the PrinoVex StorageReader listing. A reader of
        /// another type makes the cast null; the resulting exception is logged and false is
        /// returned. Export mode is switched on even when no reader is found.
        /// </summary>
        internal bool SaveFolder(string p_strPath, FolderID p_objFoldrId, string p_OriginalFilePath)
        {
            bool retValue = false;
            try
            {
                m_SaveFile = true;
                m_strPath = p_strPath;
                // The folder is listed by the reader that found it (a disk or an opened file).
                IStorageReader l_objReader;
                // The reader ID is checked for null first, because TryGetValue throws on a null
                // key.
                if (p_objFoldrId.ReaderID != null && m_dictReaderIDToReaderObjMap.TryGetValue(p_objFoldrId.ReaderID, out l_objReader))
                {
                    m_StorageReader = l_objReader;
                    (l_objReader as PrinoVex.Storage.StorageReader).GetFolderFiles(p_objFoldrId, p_OriginalFilePath);
                    retValue = true;
                }
            }
            catch (Exception expx)
            {
                LogError(expx);
            }
            return retValue;
        }

        /// <summary>
        /// Ends a running export after its current chunk and asks the current reader to stop
        /// scanning. This class never clears blStopExport itself.
        /// </summary>
        internal void StopExtract()
        {
            blStopExport = true;
            if (m_StorageReader != null)
            {
                m_StorageReader.StopScan();
            }
        }

        internal void ReadAppSettings()
        {
        }

        internal void InitializeResourceIcons()
        {
            Common.ResourceIcons.InitializeResourceIcons();
        }


        #region Scanning

        /// <summary>
        /// Builds a reader for p_strPath with the given scan type and scans it with default scan
        /// params. The reader is neither put in the map nor hooked to events, so only Scan's return
        /// value reaches the caller. Exceptions are logged and give false.
        /// </summary>
        internal bool ProcessScan(string p_strPath, ScanType p_ScanType, SCAN_FILTER p_ScanFilter)
        {
            bool l_blnssucess = false;
            StorageReaderManager.StorageReaderManager l_objStorageReaderManager = null;
            StorageReaderParams l_objStorageReaderParams = null;
            StorageParams l_objStorageParams = null;
            FileSystemReaderParams l_objFileSytemReaderParams = null;
            string l_strFactoryClassName = null, l_strDllName = null;
            object[] l_prms = null;
            FSReaderScanParams l_objFSReaderScanParams = null;
            try
            {
                //Update all parameters
                l_objFileSytemReaderParams = new FileSystemReaderParams();
                l_objStorageParams = new StorageParams();
                l_objFileSytemReaderParams.DriveFilePath = p_strPath;
                l_objStorageParams.FileSystemReaderParams = l_objFileSytemReaderParams;
                this.GetClassNameFromReaderXMLFile(out l_strFactoryClassName, out l_strDllName);
                l_prms = new object[1];
                l_prms[0] = l_objStorageParams;

                l_objStorageReaderParams = new StorageReaderParams();
                l_objStorageReaderParams.DllPath = l_strDllName;
                l_objStorageReaderParams.FactoryClassName = l_strFactoryClassName;
                l_objStorageReaderParams.Parameters = l_prms;
                l_objStorageReaderParams.ScanType = p_ScanType;
                l_objStorageReaderParams.StorageParams = l_objStorageParams;

                l_objStorageReaderManager = new StorageReaderManager.StorageReaderManager();
                IStorageReader l_objStorageReader = l_objStorageReaderManager.GetStorageReader(l_objStorageReaderParams);
                l_objFSReaderScanParams = new FSReaderScanParams();
                l_blnssucess = l_objStorageReader.Scan(l_objFSReaderScanParams);
            }
            catch (System.Exception ex)
            {
                this.LogError(ex);
            }
            return l_blnssucess;
        }

        /// <summary>
        /// Use to return the FactoryClassname,dllname from xml file
        /// </summary>
        /// <param name="p_FactoryClassName"></param>
        /// <param name="p_DllName"></param>
        private void GetClassNameFromReaderXMLFile(out string p_FactoryClassName, out string p_DllName)
        {
            // Picks the reader factory class and DLL from XML\StorageReader.xml in the executing
            // assembly's folder. Each Reader element with Name and Extensions attributes is
            // checked in order, and the first match wins. When AppSettings.ScanFileExt is set,
            // Extensions must contain it and Name must equal AppSettings.ReaderName; otherwise
            // Name alone must equal ReaderName. Both comparisons ignore case. A missing file
            // leaves both outputs empty.
            XmlNodeList list = null;
            string xmlPath = null;
            string _DllName = null;
            p_FactoryClassName = string.Empty;
            p_DllName = string.Empty;
            try
            {
                xmlPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                xmlPath = xmlPath.Substring(0, xmlPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
                xmlPath = xmlPath + System.IO.Path.DirectorySeparatorChar + "XML" + System.IO.Path.DirectorySeparatorChar + "StorageReader.xml";
                if (System.IO.File.Exists(xmlPath))
                {
                    XmlDocument document = new XmlDocument();
                    StringBuilder decrypted = new StringBuilder();

                    decrypted.Append(DecryptXMLFile(xmlPath));
                    if (!string.IsNullOrEmpty(decrypted.ToString()))
                    {
                        document.LoadXml(decrypted.ToString());
                        list = document.GetElementsByTagName("Reader");
                        if (list != null && list.Count > 0)
                        {
                            foreach (System.Xml.XmlNode node in list)
                            {
                                if (node != null)
                                {
                                    if (node.Name.ToLower() == "Reader".ToLower())
                                    {
                                        if (node.Attributes["Name"] != null && node.Attributes["Extensions"] != null)
                                        {
                                            if (!string.IsNullOrEmpty(Common.AppSettings.ScanFileExt))
                                            {
                                                // Contains is a substring test, so a ScanFileExt of
                                                // .vhd also matches an Extensions value of .vhdx. A
                                                // set ScanFileExt with a null ReaderName throws; the
                                                // error is logged and both outputs stay empty.
                                                if (node.Attributes["Extensions"].Value.ToLower().Contains(Common.AppSettings.ScanFileExt.ToLower()) &&
                                                    Common.AppSettings.ReaderName.ToLower() == node.Attributes["Name"].Value.ToLower())
                                                {
                                                    p_FactoryClassName = node.Attributes["ClassName"].Value;
                                                    p_DllName = node.Attributes["Dll"].Value;
                                                    break;
                                                }

                                            }

                                            else if (!string.IsNullOrEmpty(Common.AppSettings.ReaderName))
                                            {
                                                if (node.Attributes["Name"].Value.ToLower() == Common.AppSettings.ReaderName.ToLower())
                                                {
                                                    p_FactoryClassName = node.Attributes["ClassName"].Value;
                                                    p_DllName = node.Attributes["Dll"].Value;
                                                    break;
                                                }
                                            }                                             
                                        }
                                    }

                                }

                            }
                        }
                    }
                    // The DLL name is made absolute against the assembly folder even when no
                    // element matched. In that case the DLL path is just that folder followed by a
                    // separator.
                    _DllName = System.Reflection.Assembly.GetExecutingAssembly().Location;
                    _DllName = _DllName.Substring(0, _DllName.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
                    _DllName = _DllName + System.IO.Path.DirectorySeparatorChar + p_DllName;
                    p_DllName = _DllName;
                }
            }
            catch (Exception ex)
            {
                this.LogError(ex);
            }
            finally
            {
                list = null;
            }

        }
        #endregion

        /// <summary>
        /// Search in content based on selected filter criteria
        /// </summary>
        /// <param name="p_objSearchParams">Holds information required for search</param>
        internal void Search(Common.SearchParams p_objSearchParams)
        {
            // Runs a search on each reader named in the selected-folders map, passing the filter
            // type, the From and To bounds, the text and that reader's folders. Results come back
            // as found-file events. CurrentSearchReaderID is set before each reader's search so
            // the handler files results under that reader. IDs not in the reader map are skipped,
            // and an error on one reader is logged without stopping the others.
            if (p_objSearchParams == null || p_objSearchParams.ReaderIDToSelectedFoldersMap == null)
            {
                return;
            }
            IStorageReader l_objStorageReader = null;
            Dictionary<string, List<object>> l_dicReaderIDToSelectedFoldersMap = p_objSearchParams.ReaderIDToSelectedFoldersMap;
            SearchReaderParams l_objSearchReaderParams = null;
            try
            {
                foreach (string l_strSession in l_dicReaderIDToSelectedFoldersMap.Keys)
                {
                    try
                    {
                        if (m_dictReaderIDToReaderObjMap.ContainsKey(l_strSession))
                        {
                            this.CurrentSearchReaderID = l_strSession;
                            l_objStorageReader = m_dictReaderIDToReaderObjMap[l_strSession];
                            if (l_objStorageReader != null)
                            {
                                l_objSearchReaderParams = new SearchReaderParams();
                                l_objSearchReaderParams.FilterType = p_objSearchParams.FilterType;
                                l_objSearchReaderParams.From = p_objSearchParams.From;
                                if (!string.IsNullOrEmpty(p_objSearchParams.TextToSearch))
                                {
                                    l_objSearchReaderParams.TextToSearch = p_objSearchParams.TextToSearch;
                                }
                                else
                                {
                                    l_objSearchReaderParams.TextToSearch = null;
                                }
                                l_objSearchReaderParams.To = p_objSearchParams.To;
                                l_objSearchReaderParams.FoldersToSearch = p_objSearchParams.ReaderIDToSelectedFoldersMap[l_strSession];
                                l_objStorageReader.Search(l_objSearchReaderParams);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Common.LogFile.Error("Inner exception...!!!");
                        LogError(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        /// <summary>
        /// Asks a reader to list its root directory; the items arrive through its events. An
        /// unknown ID does nothing, but a null ID makes ContainsKey throw, and nothing here catches
        /// it.
        /// </summary>
        internal void GetRootDirectoryItems(string p_strReaderID)
        {
            IStorageReader l_objStorageReader = null;
            if (m_dictReaderIDToReaderObjMap != null && m_dictReaderIDToReaderObjMap.ContainsKey(p_strReaderID))
            {
                l_objStorageReader = m_dictReaderIDToReaderObjMap[p_strReaderID];

            }
            if (l_objStorageReader != null)
            {
                l_objStorageReader.GetRootDirectoryFiles();
            }
        }

        /// <summary>
        /// Creates the disk reader with no file path, keeps it in m_objStorageReader and in the
        /// reader map, and returns its partitions. It also fetches the tree presenter if it is not
        /// yet set, which scanPartition relies on. Returns null on any error, including a reader ID
        /// already in the map, where Add throws.
        /// </summary>
        internal PartitionInfo[] GetPartitionsFromDisk()
        {
            PartitionInfo[] pardiskInfoRst = null;
            FileSystemReaderParams l_Params = null;
            StorageParams l_SParam = null;
            object[] l_prms = null;
            StorageReaderParams l_SRParams = null;
            FSReaderScanParams l_ScanParam = null;
            StorageReaderManager.StorageReaderManager l_StorageReaderManager = null;
            string l_strFactoryClassName = null, l_strDllName = null;
            try
            {
                l_Params = new FileSystemReaderParams();
                l_SParam = new StorageParams();

                l_SParam.FileSystemReaderParams = l_Params;

                //Update all parameters
                this.GetClassNameFromReaderXMLFile(out l_strFactoryClassName, out l_strDllName);
                l_prms = new object[1];
                l_prms[0] = l_SParam;
                l_SRParams = new StorageReaderParams();
                l_SRParams.DllPath = l_strDllName;
                l_SRParams.FactoryClassName = l_strFactoryClassName;
                l_SRParams.Parameters = l_prms;
                l_ScanParam = new FSReaderScanParams();
                if (!Common.AppSettings.IsViewerVHDX && this.f_objAddFileSystemViewPresenter != null)
                {
                    l_ScanParam.ScanFilter = this.f_objAddFileSystemViewPresenter.objScanFilter;
                }
                l_StorageReaderManager = new StorageReaderManager.StorageReaderManager();
                this.m_objStorageReader = l_StorageReaderManager.GetStorageReader(l_SRParams);
                if (this.objFileSystemCompPresenter == null)
                {
                    this.objFileSystemCompPresenter = FileSystemUIComponentPresenter.GetPresenterInstance();
                }

                m_dictReaderIDToReaderObjMap.Add(this.m_objStorageReader.ReaderID.ToString(), this.m_objStorageReader);

                pardiskInfoRst = this.m_objStorageReader.GetPartitions();
            }
            catch (Exception ex)
            {
                LogError(ex);
                return null;
            }
            return pardiskInfoRst;
        }

        /// <summary>
        /// Scans one partition with the disk reader from GetPartitionsFromDisk, which must have run
        /// first; otherwise the null reader throws and false is returned. Any running scan is
        /// stopped and events are hooked again before a tree node is added, named from label and
        /// letter, so label Data and letter D give Data (D). Formatted scans use
        /// ScanType.FromFormatted, and all others use ScanType.MFTOnly.
        /// </summary>
        public bool scanPartition(PartitionInfo p_PartInfo, Boolean p_FormattedScan)
        {
            bool l_retVal = false;
            try
            {
                this.m_objStorageReader.StopScan();
                RegisterReaderEvents(ref this.m_objStorageReader);
                objFileSystemCompPresenter.AddFileNode(p_PartInfo.PartitionLabel + " (" + p_PartInfo.PartitionLetter + ")", this.m_objStorageReader.ReaderID);
                FSReaderScanParams ScanParam = new FSReaderScanParams();
                // ALL is set on the shared filter object, so the value carries over to later
                // scans.
                m_ObjScanFilter.ALL = true;
                ScanParam.ScanFilter = m_ObjScanFilter;

                if (p_FormattedScan)
                {
                    ScanParam.ScanType = ScanType.FromFormatted;
                }
                else
                {
                    ScanParam.ScanType = ScanType.MFTOnly;
                }

                ScanParam.CurrentPartitionInfoToScan = p_PartInfo;
                this.m_PartitionInfo = p_PartInfo;
                this.m_objStorageReader.Scan(ScanParam);
                this.m_StorageReader = this.m_objStorageReader;
                l_retVal = true;
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            finally
            {
                // Setting m_StorageReader in finally means StopExtract reaches the disk reader
                // even when Scan threw.
                this.m_StorageReader = this.m_objStorageReader;
            }

            return l_retVal;
        }
        #endregion

        /// <summary>
        /// Matches checkForFreeSpaceOnDrive, so the SaveFile overloads can pass it to
        /// Control.Invoke when they run off the UI thread.
        /// </summary>
        internal delegate void CheckForFreeDriveSpace(string p_strPath, long p_FileSize);
    }
}
