using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using TORTEZA.FileSystemItems;
using TORTEZA.FileSystemUIComponent.Classes;

namespace TORTEZA.FileSystemUIComponent
{
    /// <summary>
    /// Settings, message texts, shared state and parameter types of the component.
    /// </summary>
    public class Common
    {
        #region Settings

        /// <summary>
        /// The application settings, read from the appSettings of the configuration file.
        /// </summary>
        public static class AppSettings
        {
            public static string Company { get { return Settings.GetSettingValue("Company"); } }
            public static string Product { get { return Settings.GetSettingValue("Product"); } }
            public static string VersionSequence { get { return Settings.GetSettingValue("Version"); } }
            public static string ProductWebsite { get { return Settings.GetSettingValue("BuyWebsite"); } }
            public static string AppLanguage { get { return Settings.GetSettingValue("AppLanguage"); } }
            public static bool IsViewerVHDX { get { return GetBool("IsViewerVHDX"); } }
            public static bool IsViewerVHDXSplashShown { get { return GetBool("IsViewerVHDXSplashShown"); } }
            public static bool IsPromotingViewShown { get { return GetBool("IsPromotingViewShown"); } }
            public static long MaxFileSizeToPreview { get { return long.Parse(Settings.GetSettingValue("MaxFileSizeToPreview")); } }

            /// <summary>
            /// The reader entry of XML\StorageReader.xml in use; the open dialog sets it to the reader it chose.
            /// </summary>
            public static string ReaderName = Settings.GetSettingValue("ReaderName");

            /// <summary>
            /// The extension a reader must list to be chosen; none is set.
            /// </summary>
            public static string ScanFileExt;

            private static bool GetBool(string p_strKey)
            {
                return string.Equals(Settings.GetSettingValue(p_strKey), "true", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// The message texts of the alerts.
        /// </summary>
        public static class Message
        {
            public static readonly string COMPANY_NAME = AppSettings.Company;
            public static readonly string PRODUCT_NAME = AppSettings.Product;
            public const string ANOTHER_APP_RUNNING = "Another copy of the application is already running.";
            public const string FILESYSTEMUICOMPONENT_CLOSE_ALERT = "Please close the opened file before opening another one.";
            public const string FILESYSTEMUICOMPONENT_EXPORT_SELECT_FOLDRS = "Please select the folders to extract.";
            public const string FILESYSTEMUICOMPONENT_EXPORT_SELECT_FILES = "Please select the files to extract.";
            public const string FILESYSTEMUICOMPONENT_EXPORT_COMPLETE = "Extraction completed.";
            public const string CLOSE_CONFIRMATION = "Are you sure you want to exit?";
            public const string SCAN_SUCCESS = "The file was opened successfully.";
            public const string SCAN_FAILED = "The file could not be opened. It is not a valid VHDX file.";
            public const string PREVIEW_LARGESIZE_MEESAGE = "The file is too large to preview.";
        }

        /// <summary>
        /// Image keys of the tree views' image list.
        /// </summary>
        public static class IconKeys
        {
            public const string FolderIcon = "FolderIcon";
            public const string PartitionIcon = "PartitionIcon";
            public const string FileNodeIcon = "FileNodeIcon";
        }

        /// <summary>
        /// The icons shown in the Type column of the file grid.
        /// </summary>
        public static class ResourceIcons
        {
            public static Icon Access, Word, PowerPoint, Excel, Exe, PDF, Text, Xml, Images, Bat, Eml, Msg, Edb, Olm, Ost, Pst, Others;

            static ResourceIcons()
            {
                InitializeResourceIcons();
            }

            public static void InitializeResourceIcons()
            {
                // The resources hold no icon per file type: every type shows the document icon.
                Access = Word = PowerPoint = Excel = Exe = PDF = Text = Xml = Images = Bat = Eml = Msg = Edb = Olm = Ost = Pst = Others = Properties.Resources.text_document;
            }
        }

        public static bool IsDemoVersion = true;
        public static string MessageBoxLinkText = "Buy now";
        public static string WelcomeImageName = "Welcome.png";
        public static string NoPrevAvailImageName = "NoPreview.png";
        public static string PreViewFolderPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Previews");
        public static string TempFolderPathForCommandLineDMG = Path.Combine(Path.GetTempPath(), "FileSystemUIComponent");

        /// <summary>
        /// The error log, a file beside the executable.
        /// </summary>
        public static readonly ILog LogFile = CreateLog();

        #endregion Settings

        #region Shared state

        public static Dictionary<int, string> _ShortcutKeys = new Dictionary<int, string>();
        public static Dictionary<string, DifferentReaders> m_objDicDifferentReaders = new Dictionary<string, DifferentReaders>();
        public static Dictionary<string, string> _readerIdAndFileName = new Dictionary<string, string>();
        public static List<string> _m_LstFolderId = new List<string>();
        public static int _folderItemCount;
        public static int _SearchItemCount;
        public static int _resetItemCount;
        public static string _strSelectedFileType;

        #endregion Shared state

        #region Parameter types

        /// <summary>
        /// A reader entry of XML\StorageReader.xml, offered by the open dialog.
        /// </summary>
        public class DifferentReaders
        {
            public string ReaderName;
            public string Extension;
        }

        /// <summary>
        /// A file to extract for preview.
        /// </summary>
        public class ExtractFileParams
        {
            public FileID objFileID { get; set; }
            public string strFileName;
            public string strReaderID;
            public bool blExtractAndPreview;
            public bool blIsPartial;
        }

        /// <summary>
        /// What the export worker extracts, and where to.
        /// </summary>
        public class ExportParams
        {
            public string strDestPath;
            public List<KeyValuePair<FileID, string>> listFileIdsAndPath;
            public List<KeyValuePair<FolderID, string>> listFolderIdsAndPath;
            public ArrayList arrListFileIds;
            public ArrayList arrListFoldrIds;
        }

        /// <summary>
        /// What the search panel searches for, and in which folders of which reader.
        /// </summary>
        public class SearchParams
        {
            public Dictionary<string, List<object>> ReaderIDToSelectedFoldersMap;
            public string TextToSearch;
            public TORTEZA.Storage.DATE_FILTER FilterType;
            public DateTime From;
            public DateTime To;
        }

        #endregion Parameter types

        /// <summary>
        /// Reads the reader entries of an XML file of the XML folder into m_objDicDifferentReaders.
        /// </summary>
        public static void ReadXmlFile(string p_strFileName)
        {
            try
            {
                XmlDocument l_objDocument = new XmlDocument();
                l_objDocument.Load(Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML"), p_strFileName));
                foreach (XmlNode l_objNode in l_objDocument.GetElementsByTagName("Reader"))
                {
                    string l_strName = l_objNode.Attributes["Name"].Value;
                    m_objDicDifferentReaders[l_strName] = new DifferentReaders { ReaderName = l_strName, Extension = "*" + l_objNode.Attributes["Extensions"].Value };
                }
            }
            catch (Exception ex)
            {
                LogFile.Error(ex);
            }
        }

        private static ILog CreateLog()
        {
            FileAppender l_objAppender = new FileAppender();
            l_objAppender.File = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FileSystemUIComponent.log");
            l_objAppender.Layout = new PatternLayout("%date %-5level %message%newline");
            l_objAppender.ActivateOptions();
            BasicConfigurator.Configure(LogManager.GetRepository(Assembly.GetExecutingAssembly()), l_objAppender);
            return LogManager.GetLogger(typeof(Common));
        }
    }
}
