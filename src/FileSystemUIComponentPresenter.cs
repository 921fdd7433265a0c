/*
 * Connects a file-system browsing form to the shared view-model manager. Clicks for scan, start,
 * folder display, search and extract go to the manager. What the manager finds (partitions,
 * folders, files, progress) comes back to the form, using the form's Invoke when the caller is not
 * on its UI thread. All display text is looked up by key and app language through a resource
 * manager that the first label-reading method creates, so later type and description lookups need
 * that call to have happened. Checked folders are tracked per reader ID, and extraction walks file
 * then folder lists, checking for stop or cancel before each item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using TORTEZA.FileSystemItems;
using DevComponents.DotNetBar.SuperGrid;
using SYSLocalLibrary;
using SysFramework;
using System.Reflection;
namespace TORTEZA.FileSystemUIComponent
{
    /// <summary>
    /// Used either as the lazily created instance from GetPresenterInstance, which starts without a
    /// form, or built directly around the form it drives.
    /// </summary>
    internal class FileSystemUIComponentPresenter
    {
        /// <summary>
        /// Both constructors set this from ViewModelManager.GetManagerInstance. Some methods
        /// null-check it before use; CloseFile, StopExtract, Extract, ProcessSearch and the
        /// partition methods call it directly.
        /// </summary>
        internal ViewModelManager objViewModelManager;
        /// <summary>
        /// Stays null until ReadMailFileDataViewLabelsFromResource or
        /// ReadFormLabelsFromResourceFile runs. Before that, GetResourceName returns an empty
        /// string, and the type and description lookups throw inside their try blocks, log, and
        /// leave the text unset or null.
        /// </summary>
        private ClassResourceManager objResourceManager;
        /// <summary>
        /// Declares the Objects used accross for the File system component
        /// </summary>
        internal MailFileDataView objMailFileDataView;
        /// <summary>
        /// The form being driven. The second constructor sets it and ShowPartitions creates one if
        /// missing; the parameterless constructor leaves it null, so methods that use it without a
        /// check need it set first.
        /// </summary>
        internal FileSystemUIComponent objFileSystemComponent;
        /// <summary>
        /// Backing field for GetPresenterInstance. SetPercent also reads it to fetch the localised
        /// scanning label, rather than going through this.
        /// </summary>
        private static FileSystemUIComponentPresenter objFSUICompPresenter;

        /// <summary>
        /// Set by StopExtract and read by Extract before each item. Extract sets it back to false
        /// when it acts on it, so one stop request ends exactly one run.
        /// </summary>
        public bool m_StopExtract = false;

        /// <summary>
        /// Key is the reader ID taken from a tree root's tag; value is the SysFolder objects
        /// checked under that root. NodeChecked keeps it up to date and drops a key once its list
        /// is empty. CheckIfAnyFolderSelected reads it.
        /// </summary>
        internal Dictionary<string, List<object>> ReaderIDToSelectedFoldersMap;

        /// <summary>
        /// These delegates are passed to Control.Invoke so worker-thread callers can run form
        /// updates on the UI thread. Each signature matches the form or presenter method it wraps.
        /// </summary>
        public delegate void AddFileInfo(SysFile p_SysFile, string p_strReaderID);
        public delegate void AddFileNode_Del(string p_strPath, string p_strReaderId);
        public delegate void AddFolder_Del(SysFolder p_sysFolder);
        public delegate void UpdateDataBase_Del();
        public delegate void UpdateTree_Del();
        public delegate void UpdateValue(int p_iValue, string p_strVal);

        public FileSystemUIComponentPresenter()
        {
            // App settings are read again on every construction, including the one made by
            // GetPresenterInstance.
            objViewModelManager = ViewModelManager.GetManagerInstance();
            objViewModelManager.ReadAppSettings();
            ReaderIDToSelectedFoldersMap = new Dictionary<string, List<object>>();
        }

        /// <summary>
        /// Same setup as the parameterless constructor, plus the form reference, so form-dependent
        /// methods can work straight away.
        /// </summary>
        public FileSystemUIComponentPresenter(FileSystemUIComponent p_objUIComponent)
        {
            objFileSystemComponent = p_objUIComponent;
            objViewModelManager = ViewModelManager.GetManagerInstance();
            objViewModelManager.ReadAppSettings();
            ReaderIDToSelectedFoldersMap = new Dictionary<string, List<object>>();
        }

        /// <summary>
        /// The first call builds the instance with the parameterless constructor. That instance has
        /// no form until objFileSystemComponent is assigned or ShowPartitions creates one. Every
        /// later call returns the same object.
        /// </summary>
        internal static FileSystemUIComponentPresenter GetPresenterInstance()
        {
            if (objFSUICompPresenter == null)
            {
                objFSUICompPresenter = new FileSystemUIComponentPresenter();
            }
            return objFSUICompPresenter;
        }

        /// <summary>
        /// This method will hide the controls on the Form in case of Demo Version
        /// </summary>
        internal void hideControls()
        {
            // Does nothing when no form is attached.
            if (objFileSystemComponent != null)
                objFileSystemComponent.hideControls();
        }

        /// <summary>
        /// Resolves the ID through the manager, like GetFileFromID, but returns only the Name. A
        /// null ID, an empty reader ID or a null manager gives null.
        /// </summary>
        internal string GetFileNameFromID(FileID p_objID, string p_objReaderID)
        {
            string strFileNm = null;
            if (p_objID == null || string.IsNullOrEmpty(p_objReaderID))
            {
                return strFileNm;
            }
            if (objViewModelManager != null)
            {
                strFileNm = objViewModelManager.GetFileObjFromFileID(p_objID, p_objReaderID).Name;
            }
            return strFileNm;
        }
        /// <summary>
        /// Returns SysFile Object from Viewmodel manager
        /// </summary>
        /// <param name="p_objID"></param>
        /// <param name="p_objReaderID"></param>
        /// <returns></returns>
        internal SysFile GetFileFromID(FileID p_objID, string p_objReaderID)
        {
            // Returns the manager's SysFile for this ID within the given reader, or null when an
            // input is missing or no manager exists.
            SysFile objSelectedMailFile = null;
            if (p_objID == null || string.IsNullOrEmpty(p_objReaderID))
            {
                return objSelectedMailFile;
            }
            if (objViewModelManager != null)
            {
                objSelectedMailFile = objViewModelManager.GetFileObjFromFileID(p_objID, p_objReaderID);
            }
            return objSelectedMailFile;
        }

        /// <summary>
        /// Close Reader Associated to File
        /// </summary>
        internal void CloseFile(string p_strReaderID)
        {
            // The reader ID goes straight to the manager with no empty or null check here.
            objViewModelManager.CloseFileObject(p_strReaderID);
        }
        /// <summary>
        /// Displays the file Information in the MailDataView Control
        /// </summary>
        /// <param name="p_objMailDataView"></param>
        /// <param name="p_objFileID"></param>
        internal void SetMailDataView(ref MailFileDataView p_objMailDataView, FileID p_objFileID, string p_strReaderID)
        {
            SysFile objFile = null;
            // The panel stays untouched unless the file ID, the panel and the reader ID are all
            // present. The ref parameter is never reassigned; only its properties are set.
            if (p_objFileID == null || p_objMailDataView == null || string.IsNullOrEmpty(p_strReaderID))
            {
                return;
            }
            try
            {
                if (objViewModelManager != null)
                {
                    objFile = objViewModelManager.GetFileObjFromFileID(p_objFileID, p_strReaderID);
                    if (objFile != null)
                    {
                        p_objMailDataView.NameText = objFile.Name;
                        p_objMailDataView.TypeText = GetFileType(objFile.Name);
                        // Only the first entry of the file's path collection is shown.
                        p_objMailDataView.FilePathText = objFile.FilePath[0].ToString();
                        SetDescription(p_objMailDataView, objFile);
                        // The size appears as the raw value followed by that value divided by 1024
                        // as KB. For example, 5120 gives "5120 (5KB)".
                        p_objMailDataView.SizeOnDiskText = objFile.SizeOnDisk.ToString() + " (" + (objFile.SizeOnDisk / 1024).ToString() + "KB)";
                        // Only edb, pst and ost files get a new icon; for other types the panel
                        // keeps whatever icon it already had.
                        SetIconImage(ref p_objMailDataView, objFile);
                        // The panel keeps the file and reader ID so its own actions, such as
                        // viewing contents, can refer back to them.
                        p_objMailDataView.m_objFile = objFile;
                        if (!string.IsNullOrEmpty(p_strReaderID))
                        {
                            p_objMailDataView.m_strReaderID = p_strReaderID;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // An exception partway through leaves the fields set before it in place, so the
                // panel can show a mix of this file and the previous one.
                LogError(ex);
            }
        }

        /// <summary>
        /// Same steps as the three-argument overload, except the MBOX flag goes to the type and
        /// description helpers. A file flagged as MBOX therefore gets MBOX type text whatever its
        /// extension.
        /// </summary>
        internal void SetMailDataView(ref MailFileDataView p_objMailDataView, FileID p_objFileID, string p_strReaderID, bool p_blIsMBOX)
        {
            SysFile objFile = null;
            if (p_objFileID == null || p_objMailDataView == null || string.IsNullOrEmpty(p_strReaderID))
            {
                return;
            }
            try
            {
                if (objViewModelManager != null)
                {
                    objFile = objViewModelManager.GetFileObjFromFileID(p_objFileID, p_strReaderID);
                    if (objFile != null)
                    {
                        p_objMailDataView.NameText = objFile.Name;
                        p_objMailDataView.TypeText = GetFileType(objFile.Name, p_blIsMBOX);
                        p_objMailDataView.FilePathText = objFile.FilePath[0].ToString();
                        SetDescription(p_objMailDataView, objFile, p_blIsMBOX);
                        p_objMailDataView.SizeOnDiskText = objFile.SizeOnDisk.ToString() + " (" + (objFile.SizeOnDisk / 1024).ToString() + "KB)";
                        SetIconImage(ref p_objMailDataView, objFile);
                        p_objMailDataView.m_objFile = objFile;
                        if (!string.IsNullOrEmpty(p_strReaderID))
                        {
                            p_objMailDataView.m_strReaderID = p_strReaderID;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        
        /// <summary>
        /// this method sets the file description
        /// </summary>
        /// <param name="p_objMailDataView"></param>
        /// <param name="p_objFile"></param>
        private void SetDescription(MailFileDataView p_objMailDataView, SysFile p_objFile)
        {

            // The description comes from the name's ending, tested in this order: ost, pst, edb,
            // then eml or emlx. A name matching none leaves FileDescText as it was.
            try
            {
                if (!string.IsNullOrEmpty(p_objFile.Name))
                {
                    // EndsWith is tested without a leading dot, so the match is on the final
                    // characters of the name, not a parsed extension.
                    if (p_objFile.Name.ToLower().EndsWith("ost"))
                    {
                        p_objMailDataView.FileDescText = objResourceManager.GetString("OST_FILE_DESC", Common.AppSettings.AppLanguage);
                    }
                    else if (p_objFile.Name.ToLower().EndsWith("pst"))
                    {
                        p_objMailDataView.FileDescText = objResourceManager.GetString("PST_FILE_DESC", Common.AppSettings.AppLanguage);
                    }
                    else if (p_objFile.Name.ToLower().EndsWith("edb"))
                    {
                        p_objMailDataView.FileDescText = objResourceManager.GetString("EDB_FILE_DESC", Common.AppSettings.AppLanguage);
                    }
                    else if (p_objFile.Name.ToLower().EndsWith("eml") || p_objFile.Name.ToLower().EndsWith("emlx"))
                    {
                        // The emlx test is needed because a name such as "note.emlx" does not end
                        // with "eml".
                        p_objMailDataView.FileDescText = objResourceManager.GetString("EML_FILE_DESC", Common.AppSettings.AppLanguage);
                    }
                }
            }
            catch (Exception ex)
            {
                // With objResourceManager still null the lookup throws here and only the log
                // records it; the panel keeps its old description.
                LogError(ex);
            }
        }

        /// <summary>
        /// this method sets the file description
        /// </summary>
        /// <param name="p_objMailDataView"></param>
        /// <param name="p_objFile"></param>
        private void SetDescription(MailFileDataView p_objMailDataView, SysFile p_objFile, bool p_blIsMBOX)
        {

            // Same ending tests and order as the two-argument overload, with one more fallback for
            // files flagged as MBOX.
            try
            {
                if (!string.IsNullOrEmpty(p_objFile.Name))
                {
                    if (p_objFile.Name.ToLower().EndsWith("ost"))
                    {
                        p_objMailDataView.FileDescText = objResourceManager.GetString("OST_FILE_DESC", Common.AppSettings.AppLanguage);
                    }
                    else if (p_objFile.Name.ToLower().EndsWith("pst"))
                    {
                        p_objMailDataView.FileDescText = objResourceManager.GetString("PST_FILE_DESC", Common.AppSettings.AppLanguage);
                    }
                    else if (p_objFile.Name.ToLower().EndsWith("edb"))
                    {
                        p_objMailDataView.FileDescText = objResourceManager.GetString("EDB_FILE_DESC", Common.AppSettings.AppLanguage);
                    }
                    else if (p_objFile.Name.ToLower().EndsWith("eml") || p_objFile.Name.ToLower().EndsWith("emlx"))
                    {
                        p_objMailDataView.FileDescText = objResourceManager.GetString("EML_FILE_DESC", Common.AppSettings.AppLanguage);
                    }
                    else if (p_blIsMBOX)
                    {
                        // The MBOX flag is only checked after every extension test fails. A
                        // flagged file named "box.pst" still gets the PST description.
                        p_objMailDataView.FileDescText = objResourceManager.GetString("MBOX_FILE_DESC", Common.AppSettings.AppLanguage);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        /// <summary>
        /// this method sets the file associated with the extension
        /// </summary>
        /// <param name="p_objMailDataView"></param>
        /// <param name="p_objFile"></param>
        private void SetIconImage(ref MailFileDataView p_objMailDataView, SysFile f_objFile)
        {
            // Unlike SetDescription, these tests include the leading dot, for example ".pst". A
            // file named "box.mbox" or "a.eml" gets no icon change.
            if (f_objFile != null && !string.IsNullOrEmpty(f_objFile.Name))
            {
                if (f_objFile.Name.ToLower().EndsWith(".edb"))
                {
                    p_objMailDataView.IconImage = TORTEZA.FileSystemUIComponent.Properties.Resources.edb;
                }
                else if (f_objFile.Name.ToLower().EndsWith(".pst"))
                {
                    p_objMailDataView.IconImage = TORTEZA.FileSystemUIComponent.Properties.Resources.pst;
                }
                else if (f_objFile.Name.ToLower().EndsWith(".ost"))
                {
                    p_objMailDataView.IconImage = TORTEZA.FileSystemUIComponent.Properties.Resources.ost;
                }
            }
        }

        /// <summary>
        /// this method displays the mailbox in mailstore2 viewer
        /// </summary>
        /// <param name="p_objFile"></param>
        internal void MailFileViewClick(SysFile p_objFile, string p_objReaderID)
        {
            if (objViewModelManager != null)
            {
                // Forwards the file and reader ID to the manager, which opens the mailbox in the
                // viewer. Nothing happens without a manager.
                objViewModelManager.OpenMailFileInViewer(p_objFile, p_objReaderID);
            }
        }

        /// <summary>
        /// this method displays the mailbox in mailstore2 viewer
        /// </summary>
        /// <param name="p_objFile"></param>
        /// <param name="p_strSourcePath"></param>
        internal void MailFileViewClick(SysFile p_objFile, string p_objReaderID, string p_strSourcePath)
        {
            if (objViewModelManager != null)
            {
                // Same as the two-argument overload but also passes a source path through to the
                // manager.
                objViewModelManager.OpenMailFileInViewer(p_objFile, p_objReaderID, p_strSourcePath);
            }
        }

        /// <summary>
        /// Gets the file type from the file name extension
        /// </summary>
        /// <param name="p_strName"></param>
        /// <returns></returns>
        private string GetFileType(string p_strName)
        {
            string strType = null;
            string strExtn = null;

            // Null or empty names return null without touching the resource manager.
            if (string.IsNullOrEmpty(p_strName))
            {
                return strType;
            }
            try
            {
                // The extension is everything from the last dot, lowercased. "Mail.Backup.PST"
                // becomes ".pst" and maps to PST_INFO. A name with no dot makes Substring throw;
                // that is logged and null is returned.
                strExtn = p_strName.Substring(p_strName.LastIndexOf('.'));
                strExtn = strExtn.ToLower();
                // Any extension not listed leaves strType null.
                switch (strExtn)
                {
                    case ".pst":
                        strType = objResourceManager.GetString("PST_INFO", Common.AppSettings.AppLanguage);
                        break;
                    case ".ost":
                        strType = objResourceManager.GetString("OST_INFO", Common.AppSettings.AppLanguage);
                        break;
                    case ".edb":
                        strType = objResourceManager.GetString("EDB_INFO", Common.AppSettings.AppLanguage);
                        break;
                    case ".mbox":
                        strType = objResourceManager.GetString("MBOX_INFO", Common.AppSettings.AppLanguage);
                        break;
                    // In this overload both .eml and .emlx map to the MBOX_INFO key. The flagged
                    // overload maps them to EML_INFO instead.
                    case ".eml":
                    case ".emlx":
                        strType = objResourceManager.GetString("MBOX_INFO", Common.AppSettings.AppLanguage);
                        break;
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return strType;
        }

        /// <summary>
        /// Gets the file type from the file name extension
        /// </summary>
        /// <param name="p_strName"></param>
        /// <returns></returns>
        private string GetFileType(string p_strName, bool p_blIsMBOXFile)
        {
            string strType = null;
            string strExtn = null;

            if (string.IsNullOrEmpty(p_strName))
            {
                return strType;
            }
            try
            {
                // The flag short-circuits before the extension is parsed, so even a name with no
                // dot gets MBOX_INFO.
                if (p_blIsMBOXFile)
                {
                    strType = objResourceManager.GetString("MBOX_INFO", Common.AppSettings.AppLanguage);
                    return strType;
                }
                strExtn = p_strName.Substring(p_strName.LastIndexOf('.'));
                strExtn = strExtn.ToLower();
                switch (strExtn)
                {
                    case ".pst":
                        strType = objResourceManager.GetString("PST_INFO", Common.AppSettings.AppLanguage);
                        break;
                    case ".ost":
                        strType = objResourceManager.GetString("OST_INFO", Common.AppSettings.AppLanguage);
                        break;
                    case ".edb":
                        strType = objResourceManager.GetString("EDB_INFO", Common.AppSettings.AppLanguage);
                        break;
                    case ".mbox":
                        strType = objResourceManager.GetString("MBOX_INFO", Common.AppSettings.AppLanguage);
                        break;
                    case ".eml":
                    case ".emlx":
                        strType = objResourceManager.GetString("EML_INFO", Common.AppSettings.AppLanguage);
                        break;
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return strType;
        }

        /// <summary>
        /// Start Scanning the file on clicking the Start button
        /// </summary>
        internal void StartClick()
        {
            // The manager starts first, then the form hides its task labels. The form reference is
            // used without a null check.
            if (objViewModelManager != null)
            {
                objViewModelManager.Start();
            }
            objFileSystemComponent.HideTaskLabels();
        }

        private void ScanWorker_DoWork(object sender, DoWorkEventArgs e)
        {
        }

        /// <summary>
        /// Called when the export button is clicked
        /// </summary>
        internal void ExportClick()
        {
        }

        /// <summary>
        /// Called when the close button is clicked
        /// </summary>
        internal void CloseClick()
        {
        }

        /// <summary>
        /// Called when the exit button is clicked
        /// </summary>
        internal void ExitClick()
        {
        }

        /// <summary>
        /// Clicking on the Buy link
        /// </summary>
        internal void BuyClick()
        {
        }


        /// <summary>
        /// Clicking on help
        /// </summary>
        internal void HelpClick()
        {
            
        }
        /// <summary>
        /// Clicking on About US
        /// </summary>
        internal void AboutUsClick()
        {
            
        }

        /// <summary>
        /// Checks whether all the prerequisite is Ok... and shows the result to the user
        /// </summary>
        /// <param name="p_blSilent">If true - It will not show the "Prerequisite validated message box"
        /// If false - It will show the message box</param>

        internal void CheckPreRequisiteClick(bool p_blSilent)
        {
            try
            {
                // Only file-system access is requested as a prerequisite. The silent flag is
                // passed on to decide whether success is shown to the user.
                SysFramework.Tools.Requisite objReq = new SysFramework.Tools.Requisite();
                objReq.AccessToFileSystem = true;
                SysFramework.Tools.SysUtil.CheckPrerequisite(objReq, p_blSilent);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }
        /// <summary>
        /// This method will get the root node of the given node
        /// </summary>
        /// <param name="p_objNode"></param>
        /// <returns></returns>
        internal TreeNode GetRoot(TreeNode p_objNode)
        {
            TreeNode objTmpNode = p_objNode;

            // A null node comes back as null; otherwise Parent is followed until a node at level 0
            // is reached.
            if (p_objNode == null)
            {
                return p_objNode;
            }
            // The level-0 node's Tag holds the reader ID that NodeChecked uses as its dictionary
            // key.
            while (objTmpNode.Level != 0)
            {
                objTmpNode = objTmpNode.Parent;
            }
            return objTmpNode;
        }

        /// <summary>
        /// A settable holder for the search tree view currently in use.
        /// </summary>
        public SysFramework.Tools.SysTreeView.SysTreeView CurrentSearchTreeView { get; set; }

        /// <summary>
        /// Updates ReaderIDToSelectedFoldersMap when a tree node's check state changes. Only
        /// SysFolder tags are ever added, while unchecking removes the tag whatever its type. Any
        /// cast or lookup failure is logged and the map is left as it was before the failing step.
        /// </summary>
        internal void NodeChecked(TreeNode p_objCheckedNode)
        {
            TagProperies objTag = null;
            string strReaderId = null;
            List<object> lstObj = null;

            if (p_objCheckedNode == null)
            {
                return;
            }
            try
            {
                // The root's TagProperies.objTag must be a string reader ID. A root with a
                // different tag type throws InvalidCastException, which is caught and logged.
                strReaderId = (string)((TagProperies)GetRoot(p_objCheckedNode).Tag).objTag;
                objTag = (TagProperies)p_objCheckedNode.Tag;
                if (p_objCheckedNode.Checked)
                {
                    // The first checked item for a reader creates its list. If that item is not a
                    // folder, no key is added, so an empty list is never stored.
                    if (!this.ReaderIDToSelectedFoldersMap.ContainsKey(strReaderId.ToString()))
                    {
                        lstObj = new List<object>();
                        // The check compares the lowercased full type name. Only objects whose
                        // runtime type is exactly SysFolder are recorded; checked file nodes and
                        // derived types are skipped.
                        if (objTag.objTag.GetType().ToString().ToLower().Equals("torteza.filesystemitems.sysfolder"))
                        {
                            lstObj.Add(objTag.objTag);
                            this.ReaderIDToSelectedFoldersMap.Add(strReaderId.ToString(), lstObj);

                        }
                    }
                    else
                    {
                        lstObj = ReaderIDToSelectedFoldersMap[strReaderId.ToString()];
                        if (objTag.objTag.GetType().ToString().ToLower().Equals("torteza.filesystemitems.sysfolder"))
                        {
                            // There is no duplicate check. Checking the same folder twice stores
                            // it twice, and one later uncheck removes only one copy.
                            lstObj.Add(objTag.objTag);
                            ReaderIDToSelectedFoldersMap[strReaderId.ToString()] = lstObj;
                        }
                    }
                }
                else
                {
                    if (this.ReaderIDToSelectedFoldersMap.ContainsKey(strReaderId.ToString()))
                    {
                        lstObj = ReaderIDToSelectedFoldersMap[strReaderId.ToString()];
                        // List.Remove takes out the first equal entry, if any. When the list
                        // becomes empty its key is dropped, so a reader with no checked folders
                        // has no entry.
                        lstObj.Remove(objTag.objTag);
                        ReaderIDToSelectedFoldersMap[strReaderId.ToString()] = lstObj;
                        if (lstObj.Count == 0)
                        {
                            ReaderIDToSelectedFoldersMap.Remove(strReaderId.ToString());
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        /// <summary>
        /// Stops at the first reader whose list has entries and returns true. A null or empty map
        /// returns false at once.
        /// </summary>
        internal bool CheckIfAnyFolderSelected()
        {
            bool blAnyFolderSelected = false;
            List<object> lstObj = null;
            if (ReaderIDToSelectedFoldersMap == null || ReaderIDToSelectedFoldersMap.Count == 0)
            {
                return blAnyFolderSelected;
            }
            try
            {
                foreach (string strReaderID in ReaderIDToSelectedFoldersMap.Keys)
                {
                    lstObj = ReaderIDToSelectedFoldersMap[strReaderID];
                    if (lstObj != null && lstObj.Count > 0)
                    {
                        blAnyFolderSelected = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return blAnyFolderSelected;
        }

        /// <summary>
        /// This method will be invoked by the doworker event of background worker thread
        /// for processing the Search
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void ProcessSearch(object sender, DoWorkEventArgs e)
        {
            Common.SearchParams objSearchParams;

            // This cast is outside the try, so a wrong argument type escapes to the
            // BackgroundWorker, which reports it as the Error of its completed event.
            objSearchParams = (Common.SearchParams)e.Argument;
            if (objSearchParams == null)
            {
                return;
            }
            try
            {
                // The save flag is cleared before binding, as the folder-listing paths also do;
                // Extract is the only method here that sets it true.
                objViewModelManager.m_SaveFile = false;
                objFileSystemComponent.m_objSrchUsrCntrl.BindDataTableToGridview(objSearchParams);
                // The result is the static count in Common._SearchItemCount, read after binding
                // finishes.
                e.Result = Common._SearchItemCount;
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        #region Load MailStore File

        /// <summary>
        /// This function is clicked when a partition is double clicked
        /// </summary>
        /// <param name="p_objPartitionToScan"></param>
        internal void ScanClick(PartitionInfo p_objPartitionToScan)
        {
            // Forwards a double-clicked partition to the manager for scanning.
            if (objViewModelManager != null)
            {
                objViewModelManager.Scan(p_objPartitionToScan);
            }
        }

        /// <summary>
        /// This method is called to Add Partitions to the Treeview. 
        /// This method uses a method from FileSystemUIComponent
        /// </summary>
        /// <param name="p_objPartitions"></param>
        internal void ShowPartitions(PartitionInfo[] p_objPartitions)
        {
            // Creates a bare form if none is attached, so partitions always have a tree to go
            // into. Showing that form is left to other code.
            if (objFileSystemComponent == null)
            {
                objFileSystemComponent = new FileSystemUIComponent();
            }
            // Delegates to the form method that adds partitions to its tree view.
            objFileSystemComponent.AddPartitionsToTreeView(p_objPartitions);
        }

        /// <summary>
        /// This method will log the Error Message in the Error file
        /// </summary>
        /// <param name="p_objExc"></param>
        private void LogError(Exception p_objExc)
        {
            // Message and stack trace are written as two separate error entries. A null exception
            // writes nothing.
            if (p_objExc != null)
            {
                Common.LogFile.Error(p_objExc.Message);
                Common.LogFile.Error(p_objExc.StackTrace);
            }
        }
        /// <summary>
        /// This method adds the Files from Partition
        /// </summary>
        /// <param name="p_strPath"></param>
        /// <param name="p_objReaderID"></param>
        internal void AddFileNode(string p_strPath, string p_objReaderID)
        {
            if (objFileSystemComponent != null)
            {
                // Invoke is synchronous, so a worker thread waits here until the UI thread has
                // added the node.
                if (objFileSystemComponent.InvokeRequired)
                {
                    objFileSystemComponent.Invoke(new AddFileNode_Del(objFileSystemComponent.AddFileNodeToTreeView), new object[] { p_strPath, p_objReaderID });
                }
                else
                {
                    objFileSystemComponent.AddFileNodeToTreeView(p_strPath, p_objReaderID);
                }
            }
        }

        #endregion
        /// <summary>
        /// This method will read the Labels to be displayed on the MailFileDataView 
        /// Control from [FileSystemUIComponent/en-us] XML (resource) file
        /// </summary>
        /// <param name="p_strDefaultNamespace"></param>
        /// <param name="p_objAssembly"></param>
        internal void ReadMailFileDataViewLabelsFromResource(string p_strDefaultNamespace, Assembly p_objAssembly)
        {
            try
            {
                // The resource manager is created only once. Later calls reuse it even if they
                // pass a different namespace or assembly.
                if (objResourceManager == null)
                {
                    objResourceManager = new ClassResourceManager(p_strDefaultNamespace, p_objAssembly);
                }
                // objMailFileDataView is not assigned anywhere in this class, so the caller must
                // set it first. Otherwise the first assignment throws, the error is logged, and no
                // label is set.
                objMailFileDataView.LabelFileInfo = objResourceManager.GetString("MAILFILEDATAVIEW_TITLE", Common.AppSettings.AppLanguage);
                objMailFileDataView.LabelFileDesc = objResourceManager.GetString("MAILFILEDATAVIEW_LABEL_FILE_DESC", Common.AppSettings.AppLanguage);
                objMailFileDataView.LabelFileName = objResourceManager.GetString("MAILFILEDATAVIEW_LABEL_NAME", Common.AppSettings.AppLanguage);
                objMailFileDataView.LabelFileType = objResourceManager.GetString("MAILFILEDATAVIEW_LABEL_TYPE", Common.AppSettings.AppLanguage);
                objMailFileDataView.LabelFilePath = objResourceManager.GetString("MAILFILEDATAVIEW_LABEL_FILE_PATH", Common.AppSettings.AppLanguage);
                objMailFileDataView.LabelSizeOnDisk = objResourceManager.GetString("MAILFILEDATAVIEW_LABEL_SIZEONDISK", Common.AppSettings.AppLanguage);
                objMailFileDataView.LabelView = objResourceManager.GetString("MAILFILEDATAVIEW_LABEL_VIEWCONTENTS", Common.AppSettings.AppLanguage);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        /// <summary>
        /// Returns an empty string, not null, while the resource manager has not been created.
        /// </summary>
        internal string GetResourceName(string p_strKey)
        {
            if (objResourceManager != null)
            {
                return objResourceManager.GetString(p_strKey, Common.AppSettings.AppLanguage);
            }
            return string.Empty;
        }

        /// <summary>
        /// This method will read the Labels to be displayed on the FileSystemUIComponent
        /// Control from [FileSystemUIComponent/en-us] XML (resource) file
        /// </summary>
        internal void ReadFormLabelsFromResourceFile()
        {
            try
            {
                if (objResourceManager == null)
                {
                    // The resource base name is this class's namespace plus
                    // ".FileSystemUIComponent", loaded from the form's assembly.
                    objResourceManager = new ClassResourceManager(this.GetType().Namespace + ".FileSystemUIComponent", typeof(FileSystemUIComponent).Assembly);
                }
                // The shortcut-key dictionary loaded with the resources is published globally
                // through Common.
                Common._ShortcutKeys = objResourceManager.m_dictShortcutKeys;
                /// Reading  the objects of the partition 
                /// Right Click Tool Strip
                objFileSystemComponent.TreeViewContextMenuExpandAll = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_EXPANDALL", Common.AppSettings.AppLanguage);
                objFileSystemComponent.TreeViewContextMenuExpand = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_EXPAND", Common.AppSettings.AppLanguage);
                objFileSystemComponent.TreeViewContextMenuCollapseAll = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_COLLAPSEALL", Common.AppSettings.AppLanguage);
                objFileSystemComponent.TreeViewContextMenuCollapse = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_COLLAPSE", Common.AppSettings.AppLanguage);
                objFileSystemComponent.TreeViewContextMenuCloseAll = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_CLOSEALL", Common.AppSettings.AppLanguage);
                objFileSystemComponent.TreeViewContextMenuClose = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_CLOSE", Common.AppSettings.AppLanguage);
                /// Initialize the File ToolStripMenu Item
                objFileSystemComponent.FileToolStripMenuItemText = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_FILE", Common.AppSettings.AppLanguage);
                objFileSystemComponent.HelpToolStripMenuItemText = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_HELP", Common.AppSettings.AppLanguage);
                // The shortcut hints and their padding spaces are fixed text appended after the
                // localised label. They are not translated.
                objFileSystemComponent.ScanFileToolStripMenuItemText = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_OPEN", Common.AppSettings.AppLanguage) + "      (Alt+O)";
                objFileSystemComponent.ExtractToolStripMenuItemText = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_EXTRACT", Common.AppSettings.AppLanguage) + "        (Ctrl+S)";
                objFileSystemComponent.ExtractAsOriginalToolStripMenuItemText = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_EXTRACTASORGNL", Common.AppSettings.AppLanguage);
                objFileSystemComponent.BuyToolStripMenuItemText = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_BUY", Common.AppSettings.AppLanguage) + "       (Alt+B)";
                objFileSystemComponent.ExitToolStripMenuItemText = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_EXIT", Common.AppSettings.AppLanguage) + "          (Alt+F4)";
                /// Other ToolStripMenu Items
                objFileSystemComponent.HelpToolStripMenuItemText = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_HELP", Common.AppSettings.AppLanguage);
                objFileSystemComponent.AboutUsToolStripMenuItemText = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_ABOUTUS", Common.AppSettings.AppLanguage);
                objFileSystemComponent.HelpContentsToolStripMenuItemText = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_HELPCONTENTS", Common.AppSettings.AppLanguage) + "                    (F1)";
                objFileSystemComponent.ActivateToolStripMenuItemText = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_ACTIVATE", Common.AppSettings.AppLanguage);
                objFileSystemComponent.CheckPreToolStripMenuItemText = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_CHECKPREREQUISITE", Common.AppSettings.AppLanguage);

                /// Initilize the Tool Bar ToolStrip Buttons
                objFileSystemComponent.ScanToolStripButtonText = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_OPEN", Common.AppSettings.AppLanguage);
                objFileSystemComponent.ExtractToolStripButtonText = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_EXTRACT", Common.AppSettings.AppLanguage);
                objFileSystemComponent.ExtractAsOriginalToolStripButtonText = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_EXTRACTASORGNL", Common.AppSettings.AppLanguage);
                objFileSystemComponent.UpgradeToProToolStripButtonText = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIPBTN_UGRADE_TO_PRO", Common.AppSettings.AppLanguage);
                objFileSystemComponent.BuyToolStripButtonText = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_BUY", Common.AppSettings.AppLanguage);
                objFileSystemComponent.ActivateToolStripButtonText = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_ACTIVATE", Common.AppSettings.AppLanguage);
                objFileSystemComponent.ExitToolStripButtonText = objResourceManager.GetString("FILESYSTEMUICOMPONENT_TOOLSTRIP_EXIT", Common.AppSettings.AppLanguage);

                /// Initialize the Labels
                objFileSystemComponent.LabelDeleted = objResourceManager.GetString("FILESYSTEMUICOMPONENT_LABEL_DELETED", Common.AppSettings.AppLanguage);
                objFileSystemComponent.LabelScanning = objResourceManager.GetString("FILESYSTEMUICOMPONENT_LABEL_SCANNING", Common.AppSettings.AppLanguage);


            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        /// <summary>
        /// Adds the Partition information to the tree
        /// </summary>
        /// <param name="p_Partition"></param>
        internal void ShowPartitionInfo(PartitionInfo p_Partition)
        {
            // Unlike ShowPartitions, this does not create a form when none is attached.
            objFileSystemComponent.AddPartitionsToTreeView(p_Partition);
        }


        internal void ShowFolderItems(string p_strReaderID, SysFolder p_objFolder)
        {
            if (objViewModelManager != null)
            {
                objViewModelManager.m_SaveFile = false;
                // The explore grid's header checkbox and selected rows are reset before rebinding,
                // so selections from the previous folder do not carry over. The reader ID
                // parameter is not read here.
                objFileSystemComponent.m_objExploreUsrCntrl.HeaderCheckboxVal = false;
                objFileSystemComponent.m_objExploreUsrCntrl.m_SelectedRows.Clear();
                objFileSystemComponent.m_objExploreUsrCntrl.BindDataTableToGridview(p_objFolder);
            }
        }
        /// <summary>
        /// Show Folder Items in List view as a Background thread
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ShowFolderItems(object sender, DoWorkEventArgs e)
        {
            // The argument must be an object array with the folder at index 1; index 0 is not read
            // here. If index 1 is not a SysFolder, the as-cast gives null, and that is what gets
            // bound.
            if (e.Argument != null && e.Argument is object[])
            {
                SysFolder objFolder = ((object[])e.Argument)[1] as SysFolder;

                if (objViewModelManager != null)
                {
                    objViewModelManager.m_SaveFile = false;
                    objFileSystemComponent.m_objExploreUsrCntrl.HeaderCheckboxVal = false;
                    objFileSystemComponent.m_objExploreUsrCntrl.m_SelectedRows.Clear();
                    objFileSystemComponent.m_objExploreUsrCntrl.BindDataTableToGridview(objFolder);
                }
            }
        }


        /// <summary>
        /// Asks the explore grid to bind its new data grid in the UI.
        /// </summary>
        public void BindNewDataGridInUI()
        {
            objFileSystemComponent.m_objExploreUsrCntrl.BindNewDataGridInUI();
        }

        /// <summary>
        /// Asks the manager for the root directory items of the given reader. The results are
        /// expected to come back through AddFolder and AddFile.
        /// </summary>
        internal void ShowPartitionItems(string p_strReaderID)
        {
            if (objViewModelManager != null)
            {
                objViewModelManager.GetRootDirectoryItems(p_strReaderID);
            }
        }

        internal void SetPercent(int p_intPercent)
        {
            string strVal = null;
            try
            {
                // Loading mode uses the fixed prefix "Loading : ", while scanning uses the
                // localised label through the static presenter. For example, 42 in loading mode
                // becomes "Loading : 42%".
                if (objFileSystemComponent.m_ObjScanLoadingMode)
                    strVal = "Loading : ";
                else
                    strVal = objFSUICompPresenter.GetResourceName("FILESYSTEMUICOMPONENT_LABEL_SCANNING");

                // The full text is stored in m_setPercentage before the label is updated, so other
                // code can read the latest progress string.
                m_setPercentage = strVal + p_intPercent.ToString() + "%";
                if (objFileSystemComponent.InvokeRequired)
                {
                    // From a worker thread the label update is marshalled with a synchronous
                    // Invoke, so the caller waits for it.
                    objFileSystemComponent.Invoke(new UpdateValue(UpdateLabel), p_intPercent, strVal);
                }
                else
                {
                    objFileSystemComponent.LabelScanning = strVal + p_intPercent.ToString() + "%";
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        private static int previousPercentage;
        internal string m_setPercentage = string.Empty;
        
        /// <summary>
        /// Runs on the UI thread through Invoke. DoEvents then processes pending window messages so
        /// the new text can repaint during a long operation.
        /// </summary>
        private void UpdateLabel(int p_intPercent, string strlblValue)
        {
            objFileSystemComponent.LabelScanning = "";
            objFileSystemComponent.LabelScanning = strlblValue + p_intPercent.ToString() + "%";
            Application.DoEvents();
        }

        /// <summary>
        /// Adds folders in Partition
        /// </summary>
        /// <param name="p_objFolder"></param>
        internal void AddFolder(SysFolder p_objFolder)
        {
            if (objFileSystemComponent != null)
            {
                // Like AddFileNode, this waits for the UI thread whenever the call comes from
                // another thread.
                if (objFileSystemComponent.InvokeRequired)
                {
                    objFileSystemComponent.Invoke(new AddFolder_Del(objFileSystemComponent.AddFolderToTreeView), new object[] { p_objFolder });
                }
                else
                {
                    objFileSystemComponent.AddFolderToTreeView(p_objFolder);
                }
            }
        }

        /// <summary>
        /// Returns true for any non-empty name; the name's content is not inspected.
        /// </summary>
        internal bool IsEMailFile(string p_strFileName)
        {
            bool blMailFile = false;
            if (!string.IsNullOrEmpty(p_strFileName))
            {
                blMailFile = true;
            }
            return blMailFile;
        }
        /// <summary>
        /// Adds files in Partition
        /// </summary>
        /// <param name="p_objFile"></param>
        /// <param name="p_strReaderID"></param>
        internal void AddFile(SysFile p_objFile, string p_strReaderID)
        {
            if (objFileSystemComponent != null)
            {
                // A file found for a listing becomes a row of the grid that asked for it.
                if (objFileSystemComponent.m_objExploreUsrCntrl != null)
                    objFileSystemComponent.m_objExploreUsrCntrl.AddFoundFile(p_objFile, p_strReaderID);
                // Both grid AddFoundFile calls run on the caller's thread. Only the AddFileInfo
                // call below is marshalled to the UI thread.
                if (objFileSystemComponent.m_objSrchUsrCntrl != null)
                    objFileSystemComponent.m_objSrchUsrCntrl.AddFoundFile(p_objFile, p_strReaderID);
                if (objFileSystemComponent.InvokeRequired)
                {
                    objFileSystemComponent.Invoke(new AddFileInfo(objFileSystemComponent.AddFileInfo), new object[] { p_objFile, p_strReaderID });
                }
                else
                {
                    objFileSystemComponent.AddFileInfo(p_objFile, p_strReaderID);
                }
            }
        }

        #region FILE EXTRACTION

        /// <summary>
        /// Update File Information As on File Extraction
        /// </summary>
        /// <param name="p_objFile"></param>
        /// <param name="p_strDestPath"></param>
        internal void ShowFileInfo(SysFile p_objFile, string p_strDestPath)
        {
            // Passes the file and destination path to the form. The presenter does no thread
            // marshalling here.
            objFileSystemComponent.UpdateFileInfo(p_objFile, p_strDestPath);
        }

        /// <summary>
        /// Update Progress Bar while File Extraction
        /// </summary>
        /// <param name="p_intPercent"></param>
        internal void ShowFileProgress(int p_intPercent)
        {
            // Hands the percentage to the form with no marshalling or range check in the
            // presenter.
            objFileSystemComponent.UpdatePercent(p_intPercent);
        }

        /// <summary>
        /// This will contain the action for Clicking on a file
        /// </summary>
        /// <param name="p_objFileID"></param>
        /// <param name="p_strFileName"></param>
        internal void FileClick(FileID p_objFileID, string p_strFileName)
        {
        }


        
        /// <summary>
        /// The local flag is only noticed by Extract between items, so a SaveFile or SaveFolder
        /// call already in progress is left to the manager's own stop handling.
        /// </summary>
        internal void StopExtract()
        {
            m_StopExtract = true;
            objViewModelManager.StopExtract();
        }

        /// <summary>
        /// To Extract the given set of files and folders on the destination path specified.
        /// </summary>
        /// <param name="e"></param>
        internal bool Extract(DoWorkEventArgs e)
        {
            // Returns true only when every supplied list was walked without a stop or cancel. A
            // stop returns false without setting e.Cancel, while worker cancellation sets
            // e.Cancel. Files are processed before folders.
            bool blExport = false;

            Common.ExportParams objParams = (Common.ExportParams)e.Argument;
            string strDestPath = objParams.strDestPath;
            List<KeyValuePair<FileID, string>> objFileIdPathLst = objParams.listFileIdsAndPath;
            List<KeyValuePair<FolderID, string>> objFolderIdPathLst = objParams.listFolderIdsAndPath;

            // Clears any earlier stop state on the manager before a new run, and lets the run's
            // first failure start the failure report in this run's destination.
            objViewModelManager.blStopExport = false;
            objViewModelManager.m_boolIsCSVGenerated = false;
            // An empty destination, or both lists null, returns false at once. If only one list is
            // null, just the other is processed.
            if (string.IsNullOrEmpty(strDestPath) || (objFileIdPathLst == null && objFolderIdPathLst == null))
            {
                return blExport;
            }
            if (objFileIdPathLst != null)
            {
                // m_SaveFile stays true while files are saved; every way out clears it again.
                objViewModelManager.m_SaveFile = true;

                foreach (KeyValuePair<FileID, string> objFileWithID in objFileIdPathLst)
                {
                    // The stop flag is checked before the cancellation flag, so a pending stop
                    // request wins even if cancellation is also pending.
                    if (m_StopExtract)
                    {
                        m_StopExtract = false;
                        objViewModelManager.m_SaveFile = false;
                        return blExport;
                    }
                    if (objFileSystemComponent.m_objExportWorker.CancellationPending)
                    {
                        e.Cancel = true;
                        objViewModelManager.m_SaveFile = false;
                        return blExport;
                    }
                    // File destinations are normalised to exactly one trailing separator: "D:\Out"
                    // and "D:\Out\\" both become "D:\Out\". Each entry's string value goes to
                    // SaveFile with the ID.
                    objViewModelManager.SaveFile(strDestPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, objFileWithID.Key, objFileWithID.Value);
                }
                objViewModelManager.m_SaveFile = false;
            }
            if (objFolderIdPathLst != null)
            {
                objViewModelManager.m_SaveFile = true;

                foreach (KeyValuePair<FolderID, string> objFolderIdAndPath in objFolderIdPathLst)
                {
                    if (m_StopExtract)
                    {
                        m_StopExtract = false;
                        objViewModelManager.m_SaveFile = false;
                        return blExport;
                    }
                    if (objFileSystemComponent.m_objExportWorker.CancellationPending)
                    {
                        e.Cancel = true;
                        objViewModelManager.m_SaveFile = false;
                        return blExport;
                    }
                    // Folder destinations go to the manager as supplied, without the
                    // trailing-separator normalisation used for files.
                    objViewModelManager.SaveFolder(strDestPath, objFolderIdAndPath.Key, objFolderIdAndPath.Value);
                }
                objViewModelManager.m_SaveFile = false;
            }
            // Reached only after both loops finish, which also means m_SaveFile has been cleared
            // again.
            blExport = true;
            return blExport;
        }

        /// <summary>
        /// Call To save files of on the destination path specified.
        /// Will be called after processing of FileIDs.
        /// </summary>
        /// <param name="p_objFileIdsLst"></param>
        internal void ExtractFiles(ArrayList p_objFileIdsLst)
        {
            // Forwards the untyped list to the form's ExtractFiles.
            objFileSystemComponent.ExtractFiles(p_objFileIdsLst);
        }

        /// <summary>
        /// To Extract the given set of FileIds as on the destination path specified.
        /// </summary>
        /// <param name="p_objFileIdsLst"></param>
        internal void ExtractFiles(List<KeyValuePair<FileID, string>> p_objFileIdsLst)
        {
            // Forwards the ID and path pairs to the form's matching ExtractFiles overload.
            objFileSystemComponent.ExtractFiles(p_objFileIdsLst);
        }

        /// <summary>
        /// Saves the given file into the preview folder and returns its path.
        /// </summary>
        internal string ExtractFileForPreview(string PreViewFolderPath, string p_FileName, FileID p_objSysFileID, string p_strReaderID)
        {
            string strFilepath = null;
            // The folder, file name and reader ID must all be non-empty. The file ID itself is not
            // checked here.
            if (string.IsNullOrEmpty(PreViewFolderPath) ||
                string.IsNullOrEmpty(p_FileName) ||
                string.IsNullOrEmpty(p_strReaderID))
            {
                return strFilepath;
            }
            if (objViewModelManager != null)
            {
                // The manager takes the ID first, then the folder, name and reader, and its
                // returned path is passed straight back. A null manager gives null.
                strFilepath = objViewModelManager.SaveFile(p_objSysFileID, PreViewFolderPath, p_FileName, p_strReaderID);
            }
            return strFilepath;

        }

        /// <summary>
        /// Same checks as the four-argument overload; the partial flag is passed through to the
        /// manager's SaveFile.
        /// </summary>
        internal string ExtractFileForPreview(string PreViewFolderPath, string p_FileName, FileID p_objSysFileID, string p_strReaderID, bool p_blIsPartial)
        {
            string strFilepath = null;
            if (string.IsNullOrEmpty(PreViewFolderPath) ||
                string.IsNullOrEmpty(p_FileName) ||
                string.IsNullOrEmpty(p_strReaderID))
            {
                return strFilepath;
            }
            if (objViewModelManager != null)
            {
                strFilepath = objViewModelManager.SaveFile(p_objSysFileID, PreViewFolderPath, p_FileName, p_strReaderID, p_blIsPartial);
            }
            return strFilepath;

        }

        #endregion

        internal PartitionInfo[] getPartitions()
        {
            PartitionInfo[] objParitions = null;
            try
            {
                // A failure while reading partitions is logged and null is returned, so callers
                // must handle a null array.
                objParitions = objViewModelManager.GetPartitionsFromDisk();
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return objParitions;
        }

        internal bool ScanPartitionOnDemand(PartitionInfo p_PartInfo, bool p_FormattedScan)
        {
            bool Success = false;
            try
            {
                // Success means only that scanPartition returned without throwing. The
                // formatted-scan flag is passed through unchanged.
                objViewModelManager.scanPartition(p_PartInfo, p_FormattedScan);
                Success = true;

            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return Success;
        }
    }


    
}
