/*
 * Builds a SystemDbManager on a fresh temporary SQLite file and installs it in GlobalData as
 * either the local or the shared repository. The constructor sets the GlobalData fields first,
 * then Open sets the encryption key on a new file and creates the system tables, and finally the
 * manager is registered. Dispose clears ConnectedToRepository and deletes the file. The collection
 * definition keeps all tests that use this class from running in parallel.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Solvofen.Shared;
using TorlaTra.DataObjects;
using TorlaTra.DbManager;
using TorlaTra.RenneLorWebServices;
using Xunit;

namespace TorlaTra.Tests.Repository
{
    // GlobalData is static: the repository tests run alone, one after another.
    [CollectionDefinition("Repository", DisableParallelization = true)]
    public class RepositoryCollection { }

    /// <summary>
    /// A repository on a temporary file, made the way AppInitializerType.ConnectToLocalRepository
    /// (local) and ConnectToRepository (shared) make theirs.
    /// </summary>
    internal sealed class TempRepository : IDisposable
    {
        /// <summary>
        /// A new GUID in "N" format gives every instance its own file, so leftovers from one test
        /// never reach another.
        /// </summary>
        internal readonly string FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");
        internal readonly SystemDbManager Manager;

        internal TempRepository(EditionType edition = EditionType.CommunityEdition, bool isLocalRepository = true)
        {
            // what MainWindow and AppInitializerType set before the repository is opened
            GlobalData.Edition = edition;
            GlobalData.WindowsUserName = "winuser";
            GlobalData.LogManager = null;
            GlobalData.IsAdministrator = false;
            GlobalData.ConnectedToRepository = !isLocalRepository;
            // GlobalData must be set before Open, because Open passes GlobalData.LogManager and
            // reads GlobalData.LocalSysDbConnectionType.
            Manager = Open(FilePath, isLocalRepository);
            if (isLocalRepository)
                GlobalData.LocalSysDbManager = Manager;
            else
                GlobalData.SharedSysDbManager = Manager;
        }

        internal static SystemDbManager Open(string filePath, bool isLocalRepository = true)
        {
            ConnectionParamsType connectionParams = new ConnectionParamsType(GlobalData.LocalSysDbConnectionType);
            connectionParams.FilePath = filePath;
            connectionParams.ConnectionString = SystemDbManager.GetConnectionString(connectionParams);
            connectionParams.ConnectionStringForDisplay = SystemDbManager.GetConnectionString(connectionParams, true);
            SystemDbManager manager = new SystemDbManager(connectionParams, DbConfigForSQLite(), GlobalData.LogManager, isLocalRepository);
            // The encryption key is set only on a newly created file. The key used depends on
            // whether the repository is local or shared.
            if (manager.IsNewRepository)
            {
                using (SQLiteConnection sqlConn = (SQLiteConnection)manager.GetConnection())
                {
                    sqlConn.Open();
                    sqlConn.ChangePassword(isLocalRepository ? NonUIConstants.LOCAL_SQLITE_ENC_KEY : NonUIConstants.SHARED_SQLITE_ENC_KEY);
                }
            }
            // The tables are created after the key is set, so they are written into the encrypted
            // file.
            manager.CreateSystemTablesIfRequired();
            return manager;
        }

        // AppInitializerType.SetupDbConfigForSQLite itself (private; its body names no WPF type)
        static DbConfigType DbConfigForSQLite()
        {
            // GetUninitializedObject skips AppInitializerType's constructor. This works only while
            // SetupDbConfigForSQLite reads no instance fields that the constructor would have set.
            object initializer = RuntimeHelpers.GetUninitializedObject(typeof(AppInitializerType));
            MethodInfo setup = typeof(AppInitializerType).GetMethod("SetupDbConfigForSQLite", BindingFlags.Instance | BindingFlags.NonPublic);
            return (DbConfigType)setup.Invoke(initializer, null);
        }

        public void Dispose()
        {
            // Only ConnectedToRepository is reset here. The manager fields in GlobalData keep
            // pointing at this instance until the next TempRepository overwrites them.
            GlobalData.ConnectedToRepository = false;
            File.Delete(FilePath);
        }
    }
}
