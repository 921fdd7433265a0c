using System;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;
using TORTEZA.FileSystemItems;

namespace TORTEZA.FileSystemUIComponent.Classes
{
    /// <summary>
    /// Keeps the folders that hold files of a partition's scan in Storage\&lt;partition id&gt;_&lt;scan type&gt;.sqlite,
    /// so that a later scan of the same partition can load them.
    /// </summary>
    public class DataBaseManager
    {
        /// <summary>
        /// The id that ends a scan's list of folders and commits it.
        /// </summary>
        internal const long END_OF_FOLDERS = -100;

        /// <summary>
        /// The database file of the scan that runs now; the scan's start sets it.
        /// </summary>
        public string m_strDatabasePath;

        private SqliteConnection m_objConnection;
        private SqliteTransaction m_objTransaction;

        /// <summary>
        /// The folder ids saved by an earlier scan of the partition with that scan type, one row each.
        /// </summary>
        public DataTable getAllFolderItemContent(PartitionId p_objPartitionId, ScanType p_enmScanType)
        {
            DataTable l_dtFolders = new DataTable();
            string l_strPath = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar + "Storage" + Path.DirectorySeparatorChar + p_objPartitionId.PartitionIdOrOffset + "_" + p_enmScanType + ".sqlite";
            using (SqliteConnection l_objConnection = Open(l_strPath))
            using (SqliteDataAdapter l_objAdapter = new SqliteDataAdapter("SELECT FolderID FROM FolderItem", l_objConnection))
            {
                l_objAdapter.Fill(l_dtFolders);
            }
            return l_dtFolders;
        }

        /// <summary>
        /// Adds a folder id to the scan's database; END_OF_FOLDERS commits the scan's ids.
        /// </summary>
        public void InsertIntoFolderItem(long p_lngFolderId)
        {
            if (m_objTransaction == null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(m_strDatabasePath));
                m_objConnection = Open(m_strDatabasePath);
                m_objTransaction = m_objConnection.BeginTransaction();
                using (SqliteCommand l_objCommand = new SqliteCommand("DELETE FROM FolderItem", m_objConnection, m_objTransaction))
                    l_objCommand.ExecuteNonQuery();
            }
            if (p_lngFolderId == END_OF_FOLDERS)
            {
                m_objTransaction.Commit();
                Close();
                return;
            }
            using (SqliteCommand l_objCommand = new SqliteCommand("INSERT INTO FolderItem (FolderID) VALUES (@id)", m_objConnection, m_objTransaction))
            {
                l_objCommand.Parameters.AddWithValue("@id", p_lngFolderId);
                l_objCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Drops the ids not yet committed, and the database file they were going to.
        /// </summary>
        public void Stoptransactions()
        {
            if (m_objTransaction == null)
                return;
            m_objTransaction.Rollback();
            Close();
            File.Delete(m_strDatabasePath);
        }

        private static SqliteConnection Open(string p_strPath)
        {
            SqliteConnection l_objConnection = new SqliteConnection("Data Source=" + p_strPath);
            l_objConnection.Open();
            using (SqliteCommand l_objCommand = new SqliteCommand("CREATE TABLE IF NOT EXISTS FolderItem (FolderID INTEGER)", l_objConnection))
                l_objCommand.ExecuteNonQuery();
            return l_objConnection;
        }

        private void Close()
        {
            m_objTransaction.Dispose();
            m_objTransaction = null;
            m_objConnection.Dispose();
            m_objConnection = null;
        }
    }
}
