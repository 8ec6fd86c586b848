using TorlaTra.DbManager;
using TorlaTra.Public;
using TorlaTra.RenneLorWebServices;
using Solvofen.Shared;

namespace TorlaTra.DataObjects
{
    /// <summary>
    /// Application-wide state, set up by MainWindow and AppInitializerType at start.
    /// </summary>
    internal static class GlobalData
    {
        // Version and edition of this copy, and the ones found in the local repository
        internal static EditionType Edition { get; set; }
        internal static ReleaseTypeEnum ReleaseType { get; set; }
        internal static string Version { get; set; }
        internal static int MajorVersion { get; set; }
        internal static int MinorVersion { get; set; }
        internal static EditionType PreviousEdition { get; set; }
        internal static int PreviousMajorVersion { get; set; }
        internal static int PreviousMinorVersion { get; set; }

        // Start-up flags
        internal static bool LoggingEnabled { get; set; }
        internal static LogManagerType LogManager { get; set; }
        internal static bool IgnoreConnectionErrors { get; set; }
        internal static bool WebSvcIsDown { get; set; }
        internal static bool RunningUnRegisteredCopy { get; set; }
        internal static bool RunningUnitTests { get; set; }

        // Registration
        internal static string WindowsUserName { get; set; }
        internal static long CustomerId { get; set; }
        internal static long CorpId { get; set; }

        // User preferences (see SettingID)
        internal static int ExecutionTimeOut { get; set; }
        internal static long MaxRecordsToShowWhileBrowsingTable { get; set; }
        internal static long SystemFontSize { get; set; }

        // Repositories: the local one always, the shared one in the Team Edition
        internal static DataSourceEnumType LocalSysDbConnectionType { get { return DataSourceEnumType.SQLite; } }
        internal static DataSourceEnumType SharedSysDbConnectionType { get { return DataSourceEnumType.SQLite; } }
        internal static SystemDbManager LocalSysDbManager { get; set; }
        internal static SystemDbManager SharedSysDbManager { get; set; }
        internal static bool ConnectedToRepository { get; set; }
        internal static bool LoggedInToRepository { get; set; }
        internal static string RepositoryGuid { get; set; }
        internal static string RepositoryUNCPath { get; set; }
        internal static string RepositoryTitle { get; set; }
        internal static string CurrentUser { get; set; }
        internal static string Salt { get; set; }
        internal static bool IsAdministrator { get; set; }

        /// <summary>
        /// The repository in use: the shared one while connected to it, else the local one.
        /// </summary>
        internal static SystemDbManager DbManager
        {
            get { return ConnectedToRepository ? SharedSysDbManager : LocalSysDbManager; }
        }

        // Plug-ins
        internal static PlugInDOType[] PlugInDOs { get; set; }
        internal static PlugInInterface CurrentOwner { get; set; }

        /// <summary>
        /// Returns null when no installed plug-in has that assembly GUID.
        /// </summary>
        internal static PlugInDOType FindPlugInDOByGUID(string assemblyGuid)
        {
            foreach (PlugInDOType plugInDO in PlugInDOs)
            {
                if (string.Equals(plugInDO.AssemblyGUID, assemblyGuid, System.StringComparison.OrdinalIgnoreCase))
                    return plugInDO;
            }
            return null;
        }

        internal static PlugInDOType FindPlugInDO(PlugInInterface plugIn)
        {
            return FindPlugInDOByGUID(Utils.AssemblyGuidString(plugIn.GetType().Assembly));
        }
    }
}
