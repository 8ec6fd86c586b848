using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

using Solvofen.Shared;

namespace TorlaTra.DbManager
{
    internal class SystemDbManager : BaseDbManagerType
    {
        ConnectionParamsType _connectionParams;
        DbConfigType _dbConfig;
        bool _isLocalRepository;
        bool _isNewRepository;

        internal SystemDbManager(ConnectionParamsType connectionParams, DbConfigType dbConfig, LogManagerType logManager = null, bool isLocalRepository = true) : base (connectionParams, dbConfig, logManager)
        {
            _connectionParams = connectionParams;
            _dbConfig = dbConfig;
            _isLocalRepository = isLocalRepository;

            if (System.IO.File.Exists(connectionParams.FilePath))
            {
                _isNewRepository = false;
                return; //file already exists, so do not recreate
            }
            else
                _isNewRepository = true;
            
            //create the new file and grant permissions as required
            System.IO.FileStream fs = System.IO.File.Create(connectionParams.FilePath);
            fs.Close();

            SetPermissionsOnFile(connectionParams.FilePath);

            //Note: we will create tables later, only if they do not exist
        }

        void SetPermissionsOnFile(string filePath)
        {
        }

        #region "public methods outside of Base"

        internal bool IsLocalRepository
        {
            get
            {
                return _isLocalRepository;
            }
        }

        internal bool IsNewRepository
        {
            get
            {
                return _isNewRepository;
            }
        }

        internal bool AddUser(TorlaTra.DataObjects.UserDOType userDO)
        {
            bool isUserCreationSuccessful = false;
            long numUsers = GetNumberOfUsers();
            if (numUsers <= 0)
                userDO.IsAdmin = true; /* this is the first user to be creted, and must be a admin */

            userDO.CreationTime = DateTime.Now;
            string userCreationSQL = GetInsertSQL(null, null, "Users");

            object[] paramValues = new object[] {userDO.UserID,
                userDO.Pwd, userDO.Salt, userDO.IsAdmin, userDO.CreationTime};

            SQLStatementType sqlStmtType = new SQLStatementType(userCreationSQL, paramValues);

            ExecuteSQL(sqlStmtType);

            isUserCreationSuccessful = (sqlStmtType.RecordsImpacted > 0) ? true : false;
            return isUserCreationSuccessful;
        }

        internal bool EditUser(TorlaTra.DataObjects.UserDOType userDO)
        {
            bool isUserEditSuccessful = false;
            string[] columns = new string[] { "IsAdmin" };
            string[] parameters = new string[] { "UserId" };

            string userEditSQL = GetUpdateSQL(null, null, "Users", columns, parameters);

            object[] paramValues = new object[] { userDO.IsAdmin, userDO.UserID};

            SQLStatementType sqlStmtType = new SQLStatementType(userEditSQL, paramValues);

            ExecuteSQL(sqlStmtType);

            isUserEditSuccessful = (sqlStmtType.RecordsImpacted > 0) ? true : false;
            return isUserEditSuccessful;
        }

        internal bool DeleteUser(string userID)
        {
            bool isUserDeleteSuccessful = false;
            string[] parameters = new string[] { "UserId" };

            string userDeleteSQL = GetDeleteSQL(null, null, "Users", parameters);

            object[] paramValues = new object[] { userID };

            SQLStatementType sqlStmtType = new SQLStatementType(userDeleteSQL, paramValues);

            ExecuteSQL(sqlStmtType);

            isUserDeleteSuccessful = (sqlStmtType.RecordsImpacted > 0) ? true : false;
            return isUserDeleteSuccessful;
        }
        internal bool LoginUser(TorlaTra.DataObjects.UserDOType userDO)
        {
            bool isLoginDetailsCorrect = false;

            string userCheckSQL = "SELECT * FROM Users WHERE UserID = @p1 AND Salt = @p2";

            object[] paramValues = new object[] { userDO.UserID, userDO.Salt };

            SQLStatementType sqlStmtType = new SQLStatementType (userCheckSQL, paramValues);

            DataTable userTableOrg = ExecuteSQL(sqlStmtType);

            if ((userTableOrg == null) || (userTableOrg.Rows.Count == 0)) //user/pwd not correct
                return isLoginDetailsCorrect;

            DataRow userTableRow = userTableOrg.Rows[0];
            userDO.IsAdmin = Convert.ToBoolean(userTableRow["ISADMIN"]);

            return true; //login details are correct
        }

        internal List<TorlaTra.DataObjects.UserDOType> GetAllUsers()
        {
            string sqlCmd = "SELECT * FROM Users";
            SQLStatementType sqlStmtType = new SQLStatementType(sqlCmd);

            DataTable dataTable = ExecuteSQL(sqlStmtType);

            if (dataTable == null)
                return null;

            return CreateDOsAsList<TorlaTra.DataObjects.UserDOType>(dataTable);
        }

        internal long GetNumberOfUsers()
        {
            string sqlCmd = "SELECT COUNT(*) FROM Users";
            SQLStatementType sqlStmtType = new SQLStatementType(sqlCmd);

            DataTable dataTable = ExecuteSQL(sqlStmtType);

            if ((dataTable == null) || (dataTable.Rows.Count == 0)) //No users, hence error
                return -1;

            return Convert.ToInt64(dataTable.Rows[0][0]);
        }


        internal TorlaTra.Public.ConnectionDOType[] GetConnectionsAvailable()
        {
            DataTable connectionsDataTable = GetConnectionsAvailableAsDataTable();

            return CreateDOs<TorlaTra.Public.ConnectionDOType>(connectionsDataTable);
        }

        DataTable GetConnectionsAvailableAsDataTable()
        {
            string sqlCmd = "SELECT * FROM Connections WHERE IsPublic OR CreatedBy = @p1 ORDER BY Title";
            object[] parameters = new object[1];
            if (_isLocalRepository)
                parameters[0] = TorlaTra.DataObjects.GlobalData.WindowsUserName;
            else
                parameters[0] = TorlaTra.DataObjects.GlobalData.CurrentUser;

            SQLStatementType sqlStmtType = new SQLStatementType(sqlCmd, parameters);

            return ExecuteSQL(sqlStmtType);
        }

        internal TorlaTra.Public.ConnectionDOType[] GetAllConnections()
        {
            DataTable connectionsDataTable = GetAllConnectionsAsDataTable();

            return CreateDOs<TorlaTra.Public.ConnectionDOType>(connectionsDataTable);
        }

        DataTable GetAllConnectionsAsDataTable()
        {
            string sqlCmd = "SELECT * FROM Connections ORDER BY Title";
            SQLStatementType sqlStmtType = new SQLStatementType(sqlCmd);

            return ExecuteSQL(sqlStmtType);
        }

        TorlaTra.Public.ConnectionDOType[] GetAllUnSyncedConnections()
        {
            DataTable connectionsDataTable = GetAllUnSyncedConnectionsAsDataTable();

            return CreateDOs<TorlaTra.Public.ConnectionDOType>(connectionsDataTable);
        }

        DataTable GetAllUnSyncedConnectionsAsDataTable()
        {
            string sqlCmd = "SELECT * FROM Connections WHERE LastSyncedEndTime IS NULL ORDER BY Title";
            SQLStatementType sqlStmtType = new SQLStatementType(sqlCmd);

            return ExecuteSQL(sqlStmtType);
        }

        TorlaTra.Public.ConnectionDOType GetConnectionByConnectionGuid(string connectionGuid)
        {
            DataTable connectionsDataTable = GetConnectionByConnectionGuidAsDataTable(connectionGuid);
            if ((connectionsDataTable == null) || (connectionsDataTable.Rows.Count == 0))
                return null;

            return CreateDO<TorlaTra.Public.ConnectionDOType>(connectionsDataTable.Rows[0]);
        }

        DataTable GetConnectionByConnectionGuidAsDataTable(string connectionGuid)
        {
            string sqlCmd = "SELECT * FROM Connections WHERE ConnectionGuid = @p1";

            object[] parameters = new object[1];
            int j = 0;
            parameters[j++] = connectionGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(sqlCmd, parameters);

            return ExecuteSQL(sqlStmtType);
        }

        internal DataTable GetConnectionByConnectionStringAsDataTable(string connectionString)
        {
            string sqlCmd = "SELECT * FROM Connections WHERE ConnectionString = @p1";

            object[] parameters = new object[1];
            int j = 0;
            parameters[j++] = connectionString;

            SQLStatementType sqlStmtType = new SQLStatementType(sqlCmd, parameters);

            return ExecuteSQL(sqlStmtType);
        }

        internal bool AddConnection(TorlaTra.Public.ConnectionDOType connectionDO)
        {
            if (_isLocalRepository)
                connectionDO.CreatedBy = TorlaTra.DataObjects.GlobalData.WindowsUserName;
            else
                connectionDO.CreatedBy = TorlaTra.DataObjects.GlobalData.CurrentUser;

            connectionDO.CreationTime = DateTime.Now;
            string insertSQL = GetInsertSQL(null, null, "Connections");

            object[] parameters = new object[12];
            int i = 0;

            parameters[i++] = connectionDO.ConnectionGuid;
            parameters[i++] = connectionDO.Title;
            parameters[i++] = connectionDO.ConnectionString;
            parameters[i++] = connectionDO.AssemblyGuid;
            parameters[i++] = connectionDO.IsPublic;
            parameters[i++] = connectionDO.CreatedBy;
            parameters[i++] = connectionDO.CreationTime;
            parameters[i++] = connectionDO.LastModifiedBy;
            if (connectionDO.LastModificationTime != DateTime.MinValue)
                parameters[i++] = connectionDO.LastModificationTime;
            else
                parameters[i++] = DBNull.Value;
            parameters[i++] = connectionDO.LastSyncedBy;
            if (connectionDO.LastSyncedStartTime != DateTime.MinValue)
                parameters[i++] = connectionDO.LastSyncedStartTime;
            else
                parameters[i++] = DBNull.Value;
            if (connectionDO.LastSyncedEndTime != DateTime.MinValue)
                parameters[i++] = connectionDO.LastSyncedEndTime;
            else
                parameters[i++] = DBNull.Value;

            SQLStatementType sqlStmtType = new SQLStatementType(insertSQL, parameters);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal bool UpdateConnection(TorlaTra.Public.ConnectionDOType connectionDO)
        {
            if (_isLocalRepository)
                connectionDO.LastModifiedBy = TorlaTra.DataObjects.GlobalData.WindowsUserName;
            else
                connectionDO.LastModifiedBy = TorlaTra.DataObjects.GlobalData.CurrentUser;

            connectionDO.LastModificationTime = DateTime.Now;

            string[] parameters = new string[] { "ConnectionGuid", "CreatedBy" };

            string updateSQL = GetUpdateSQL(null, null, "Connections", parameters);

            object[] values = new object[12];

            int i = 0;

            values[i++] = connectionDO.Title;
            values[i++] = connectionDO.ConnectionString;
            values[i++] = connectionDO.AssemblyGuid;
            values[i++] = connectionDO.IsPublic;
            values[i++] = connectionDO.CreationTime;
            values[i++] = connectionDO.LastModifiedBy;
            if (connectionDO.LastModificationTime != DateTime.MinValue)
                values[i++] = connectionDO.LastModificationTime;
            else
                values[i++] = DBNull.Value;
            values[i++] = connectionDO.LastSyncedBy;
            if (connectionDO.LastSyncedStartTime != DateTime.MinValue)
                values[i++] = connectionDO.LastSyncedStartTime;
            else
                values[i++] = DBNull.Value;
            if (connectionDO.LastSyncedEndTime != DateTime.MinValue)
                values[i++] = connectionDO.LastSyncedEndTime;
            else
                values[i++] = DBNull.Value;
            values[i++] = connectionDO.ConnectionGuid;
            if (_isLocalRepository)
                values[i++] = TorlaTra.DataObjects.GlobalData.WindowsUserName;
            else
                values[i++] = TorlaTra.DataObjects.GlobalData.CurrentUser;

            SQLStatementType sqlStmtType = new SQLStatementType(updateSQL, values);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal bool DeleteConnection(string connectionGuid)
        {
            string[] parameters;
            if (TorlaTra.DataObjects.GlobalData.IsAdministrator)
            {
                parameters = new string[] { "ConnectionGuid" };
            }
            else
            {
                parameters = new string[] { "ConnectionGuid", "CreatedBy" };
            }

            string deleteSQL = GetDeleteSQL(null, null, "Connections", parameters);

            object[] values = new object[parameters.Length];
            int i = 0;

            values[i++] = connectionGuid;

            if (!TorlaTra.DataObjects.GlobalData.IsAdministrator)
            {
                if (_isLocalRepository)
                    values[i++] = TorlaTra.DataObjects.GlobalData.WindowsUserName;
                else
                    values[i++] = TorlaTra.DataObjects.GlobalData.CurrentUser;
            }

            SQLStatementType sqlStmtType = new SQLStatementType(deleteSQL, values);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal List<TorlaTra.DataObjects.AutoOpenConnectionDOType> GetAutoOpenConnectionsForUser()
        {
            string userID = string.Empty;
            if (_isLocalRepository)
                userID = TorlaTra.DataObjects.GlobalData.WindowsUserName;
            else
                userID = TorlaTra.DataObjects.GlobalData.CurrentUser;

            DataTable autoOpenConnectionsTable = GetAutoOpenConnectionsForUserAsDataTable(userID);

            return CreateDOsAsList<TorlaTra.DataObjects.AutoOpenConnectionDOType>(autoOpenConnectionsTable);
        }

        internal DataTable GetAutoOpenConnectionsForUserAsDataTable(string userID)
        {
            string selectSQL = "SELECT * FROM AutoOpenConnections";
            object[] parameters = null;
            int i;

            if (!string.IsNullOrEmpty(userID))
            {
                selectSQL += " WHERE UserID = @p1";

                parameters = new object[1];
                i = 0;

                parameters[i++] = userID;
            }
            
            SQLStatementType sqlStmtType = new SQLStatementType(selectSQL, parameters);

            return ExecuteSQL(sqlStmtType);
        }

        internal bool AddAutoOpenConnection(DataObjects.AutoOpenConnectionDOType autoOpenConnectionDO)
        {
            if (_isLocalRepository)
                autoOpenConnectionDO.UserID = TorlaTra.DataObjects.GlobalData.WindowsUserName;
            else
                autoOpenConnectionDO.UserID = TorlaTra.DataObjects.GlobalData.CurrentUser;

            string insertSQL = GetInsertSQL(null, null, "AutoOpenConnections");

            object[] parameters = new object[2];
            int i = 0;

            parameters[i++] = autoOpenConnectionDO.UserID;
            parameters[i++] = autoOpenConnectionDO.ConnectionGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(insertSQL, parameters);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal bool DeleteAllAutoOpenConnectionsForCurrentUser()
        {
            string userID;

            if (_isLocalRepository)
                userID = TorlaTra.DataObjects.GlobalData.WindowsUserName;
            else
                userID = TorlaTra.DataObjects.GlobalData.CurrentUser;

            string[] parameters = new string[] { "UserID"};

            string deleteSQL = GetDeleteSQL(null, null, "AutoOpenConnections", parameters);

            object[] values = new object[1];
            int i = 0;

            values[i++] = userID;

            SQLStatementType sqlStmtType = new SQLStatementType(deleteSQL, values);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal bool DeleteAutoOpenConnection(DataObjects.AutoOpenConnectionDOType autoOpenConnectionDO)
        {
            if (_isLocalRepository)
                autoOpenConnectionDO.UserID = TorlaTra.DataObjects.GlobalData.WindowsUserName;
            else
                autoOpenConnectionDO.UserID = TorlaTra.DataObjects.GlobalData.CurrentUser;

            string[] parameters = new string[] { "UserID", "ConnectionGuid" };

            string deleteSQL = GetDeleteSQL(null, null, "AutoOpenConnections", parameters);

            object[] values = new object[2];
            int i = 0;

            values[i++] = autoOpenConnectionDO.UserID;
            values[i++] = autoOpenConnectionDO.ConnectionGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(deleteSQL, values);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal DataObjects.QueryDOType[] GetAllQueries()
        {
            DataTable queriesDataTable = GetAllQueriesAsDataTable();

            return CreateDOs<DataObjects.QueryDOType>(queriesDataTable);
        }

        internal DataTable GetAllQueriesAsDataTable()
        {
            string sqlCmd = "SELECT * FROM Queries ORDER BY Title";
            SQLStatementType sqlStmtType = new SQLStatementType(sqlCmd);

            return ExecuteSQL(sqlStmtType);
        }

        internal List<DataObjects.QueryDOType> GetAllQueriesForConnection
            (string connectionGuid, string catalogName, string schemaName, bool includeGroupMembers = false)
        {
            DataObjects.SchemaGroupMembersDOType[] schemaGroupMembers = null;
            if (includeGroupMembers)
                schemaGroupMembers = GetGroupMembers(connectionGuid, catalogName, schemaName);

            if (schemaGroupMembers == null)
            {
                DataObjects.SchemaGroupMembersDOType sgmDO = new DataObjects.SchemaGroupMembersDOType();
                sgmDO.ConnectionGuid = connectionGuid;
                sgmDO.CatalogName = catalogName;
                sgmDO.SchemaName = schemaName;

                schemaGroupMembers = new DataObjects.SchemaGroupMembersDOType[1] { sgmDO };
            }

            DataTable queriesDataTable = null;
            foreach (DataObjects.SchemaGroupMembersDOType sgmDO in schemaGroupMembers)
            {
                DataTable tmpTable = GetAllQueriesForConnectionAsDataTable(sgmDO.ConnectionGuid, sgmDO.CatalogName, sgmDO.SchemaName);
                if (tmpTable != null)
                {
                    if (queriesDataTable == null)
                        queriesDataTable = tmpTable;
                    else
                        queriesDataTable.Merge(tmpTable);
                }
            }

            List<DataObjects.QueryDOType> queryDOs = new List<DataObjects.QueryDOType>(CreateDOs<DataObjects.QueryDOType>(queriesDataTable));
            foreach (DataObjects.QueryDOType queryDO in queryDOs)
            {
                queryDO.ConnectionGuid = connectionGuid;
                queryDO.CatalogName = catalogName;
                queryDO.SchemaName = schemaName;
            }

            return queryDOs;
        }

        internal DataTable GetAllQueriesForConnectionAsDataTable(string connectionGuid, string catalogName, string schemaName)
        {
            string[] parameters = new string[] { "ConnectionGuid", "CatalogName", "SchemaName" };

            string sqlCmd = GetSelectSQL(null, null, "Queries", parameters);
            sqlCmd += " ORDER BY Title";
            
            object[] values = new object[3];
            int i = 0;
            values[i++] = connectionGuid;
            values[i++] = SetEmptyIfNull(catalogName);
            values[i++] = SetEmptyIfNull(schemaName);
            
            SQLStatementType sqlStmtType = new SQLStatementType(sqlCmd, values);

            return ExecuteSQL(sqlStmtType);
        }

        internal bool AddQuery(DataObjects.QueryDOType queryDO)
        {
            if (_isLocalRepository)
                queryDO.CreatedBy = TorlaTra.DataObjects.GlobalData.WindowsUserName;
            else
                queryDO.CreatedBy = TorlaTra.DataObjects.GlobalData.CurrentUser;
            
            queryDO.CreationTime = DateTime.Now;

            string insertSQL = GetInsertSQL(null, null, "Queries");

            object[] parameters = new object[11];
            int i = 0;
            parameters[i++] = queryDO.QueryGuid;
            parameters[i++] = queryDO.Title;
            parameters[i++] = queryDO.Description;
            parameters[i++] = queryDO.SQLCmd;
            parameters[i++] = queryDO.ConnectionGuid;
            parameters[i++] = SetEmptyIfNull(queryDO.CatalogName);
            parameters[i++] = SetEmptyIfNull(queryDO.SchemaName);
            parameters[i++] = queryDO.CreatedBy;
            parameters[i++] = queryDO.CreationTime;
            parameters[i++] = queryDO.LastModifiedBy;
            parameters[i++] = queryDO.LastModificationTime;

            SQLStatementType sqlStmtType = new SQLStatementType(insertSQL, parameters);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal bool UpdateQuery(DataObjects.QueryDOType queryDO)
        {
            if (_isLocalRepository)
                queryDO.LastModifiedBy = TorlaTra.DataObjects.GlobalData.WindowsUserName;
            else
                queryDO.LastModifiedBy = TorlaTra.DataObjects.GlobalData.CurrentUser;
            
            queryDO.LastModificationTime = DateTime.Now;

            string[] parameters = new string[] { "QueryGuid" };

            string updateSQL = GetUpdateSQL(null, null, "Queries", parameters);

            object[] values = new object[11];

            int i = 0;

            values[i++] = queryDO.Title;
            values[i++] = queryDO.Description;
            values[i++] = queryDO.SQLCmd;
            values[i++] = queryDO.ConnectionGuid;
            values[i++] = SetEmptyIfNull(queryDO.CatalogName);
            values[i++] = SetEmptyIfNull(queryDO.SchemaName);
            values[i++] = queryDO.CreatedBy;
            values[i++] = queryDO.CreationTime;
            values[i++] = queryDO.LastModifiedBy;
            values[i++] = queryDO.LastModificationTime;
            values[i++] = queryDO.QueryGuid;


            SQLStatementType sqlStmtType = new SQLStatementType(updateSQL, values);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal bool DeleteQuery(string queryGuid)
        {
            string[] parameters = new string[] { "QueryGuid" };

            string deleteSQL = GetDeleteSQL(null, null, "Queries", parameters);

            object[] values = new object[1];
            int i = 0;

            values[i++] = queryGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(deleteSQL, values);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal List<DataObjects.FilterDOType> GetAllFiltersForTable
                (string connectionGuid, string catalogName, string schemaName, string tableName, bool includeGroupMembers = true)
        {
            DataObjects.SchemaGroupMembersDOType[] schemaGroupMembers = null;
            if (includeGroupMembers)
                schemaGroupMembers = GetGroupMembers(connectionGuid, catalogName, schemaName);

            if (schemaGroupMembers == null)
            {
                DataObjects.SchemaGroupMembersDOType sgmDO = new DataObjects.SchemaGroupMembersDOType();
                sgmDO.ConnectionGuid = connectionGuid;
                sgmDO.CatalogName = catalogName;
                sgmDO.SchemaName = schemaName;

                schemaGroupMembers = new DataObjects.SchemaGroupMembersDOType[1] { sgmDO };
            }

            DataTable queriesDataTable = null;
            foreach (DataObjects.SchemaGroupMembersDOType sgmDO in schemaGroupMembers)
            {
                DataTable tmpTable = GetAllFiltersForTableAsDataTable(sgmDO.ConnectionGuid, sgmDO.CatalogName, sgmDO.SchemaName, tableName);
                if (tmpTable != null)
                {
                    if (queriesDataTable == null)
                        queriesDataTable = tmpTable;
                    else
                        queriesDataTable.Merge(tmpTable);
                }
            }

            List<DataObjects.FilterDOType> queryDOs = new List<DataObjects.FilterDOType>(CreateDOs<DataObjects.FilterDOType>(queriesDataTable));
            foreach (DataObjects.FilterDOType queryDO in queryDOs)
            {
                queryDO.ConnectionGuid = connectionGuid;
                queryDO.CatalogName = catalogName;
                queryDO.SchemaName = schemaName;
            }

            return queryDOs;
        }

        DataObjects.SchemaGroupMembersDOType[] GetGroupMembers(string connectionGuid, string catalogName, string schemaName)
        {
            if (TorlaTra.DataObjects.GlobalData.Edition != RenneLorWebServices.EditionType.TeamEdition)
                return null;

            DataObjects.SchemaGroupMembersDOType[] schemaGroupMembers;
            DataObjects.SchemaGroupMembersDOType schemaGroupMembersDO = GetSchemaGroupMembershipDetailsForMember(connectionGuid, catalogName, schemaName);
            if (schemaGroupMembersDO == null)
            {
                schemaGroupMembersDO = new DataObjects.SchemaGroupMembersDOType();
                schemaGroupMembersDO.ConnectionGuid = connectionGuid;
                schemaGroupMembersDO.CatalogName = catalogName;
                schemaGroupMembersDO.SchemaName = schemaName;

                schemaGroupMembers = new DataObjects.SchemaGroupMembersDOType[1] { schemaGroupMembersDO };
            }
            else
            {
                string schemaGroupGuid = schemaGroupMembersDO.SchemaGroupGuid;

                schemaGroupMembers = GetMembersInSchemaGroup(schemaGroupGuid);
            }

            return schemaGroupMembers;
        }

        internal DataTable GetAllFiltersForTableAsDataTable 
            (string connectionGuid, string catalogName, string schemaName , string tableName)
        {
            string[] parameters = new string[] { "ConnectionGuid", "CatalogName", "SchemaName", "TableName" };

            string sqlCmd = GetSelectSQL(null, null, "Filters", parameters);
            sqlCmd += " ORDER BY Title";
            object[] values = new object[4];
            int i = 0;
            values[i++] = connectionGuid;
            values[i++] = SetEmptyIfNull(catalogName);
            values[i++] = SetEmptyIfNull(schemaName);
            values[i++] = SetEmptyIfNull(tableName);

            SQLStatementType sqlStmtType = new SQLStatementType(sqlCmd, values);

            return ExecuteSQL(sqlStmtType);
        }

        internal bool AddFilter(DataObjects.FilterDOType filterDO)
        {
            if (_isLocalRepository)
                filterDO.CreatedBy = TorlaTra.DataObjects.GlobalData.WindowsUserName;
            else
                filterDO.CreatedBy = TorlaTra.DataObjects.GlobalData.CurrentUser;
            
            filterDO.CreationTime = DateTime.Now;
            
            string insertSQL = GetInsertSQL(null, null, "Filters");

            object[] parameters = new object[12];
            int i = 0;
            filterDO.FilterGuid = Guid.NewGuid().ToString();
            parameters[i++] = filterDO.FilterGuid;
            parameters[i++] = filterDO.Title;
            parameters[i++] = filterDO.ConnectionGuid;
            parameters[i++] = SetEmptyIfNull(filterDO.CatalogName);
            parameters[i++] = SetEmptyIfNull(filterDO.SchemaName);
            parameters[i++] = SetEmptyIfNull(filterDO.TableName);
            parameters[i++] = filterDO.WhereClause;
            parameters[i++] = filterDO.ColumnSetGuid;
            parameters[i++] = filterDO.CreatedBy;
            parameters[i++] = filterDO.CreationTime;
            parameters[i++] = filterDO.LastModifiedBy;
            parameters[i++] = filterDO.LastModificationTime;

            SQLStatementType sqlStmtType = new SQLStatementType(insertSQL, parameters);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal bool UpdateFilter(DataObjects.FilterDOType filterDO)
        {
            if (_isLocalRepository)
                filterDO.LastModifiedBy = TorlaTra.DataObjects.GlobalData.WindowsUserName;
            else
                filterDO.LastModifiedBy = TorlaTra.DataObjects.GlobalData.CurrentUser;
            
            filterDO.LastModificationTime = DateTime.Now;

            string[] parameters = new string[] { "FilterGuid" };

            string updateSQL = GetUpdateSQL(null, null, "Filters", parameters);

            object[] values = new object[12];

            int i = 0;

            values[i++] = filterDO.Title;
            values[i++] = filterDO.ConnectionGuid;
            values[i++] = SetEmptyIfNull(filterDO.CatalogName);
            values[i++] = SetEmptyIfNull(filterDO.SchemaName);
            values[i++] = SetEmptyIfNull(filterDO.TableName);
            values[i++] = filterDO.WhereClause;
            values[i++] = filterDO.ColumnSetGuid;
            values[i++] = filterDO.CreatedBy;
            values[i++] = filterDO.CreationTime;
            values[i++] = filterDO.LastModifiedBy;
            values[i++] = filterDO.LastModificationTime;
            values[i++] = filterDO.FilterGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(updateSQL, values);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal bool DeleteFilter(string filterGuid)
        {
            string[] parameters = new string[] { "FilterGuid" };

            string deleteSQL = GetDeleteSQL(null, null, "Filters", parameters);

            object[] values = new object[1];
            int i = 0;

            values[i++] = filterGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(deleteSQL, values);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal List<DataObjects.TableRelationDOType> GetAllRelationsForSourceTable
                (string srcConnectionGuid, string srcCatalogName, string srcSchemaName, string srcTableName, bool includeGroupMembers = true)
        {

            DataObjects.SchemaGroupMembersDOType[] schemaGroupMembers = null;
            if (includeGroupMembers)
                schemaGroupMembers = GetGroupMembers(srcConnectionGuid, srcCatalogName, srcSchemaName);

            if (schemaGroupMembers == null)
            {
                DataObjects.SchemaGroupMembersDOType sgmDO = new DataObjects.SchemaGroupMembersDOType();
                sgmDO.ConnectionGuid = srcConnectionGuid;
                sgmDO.CatalogName = srcCatalogName;
                sgmDO.SchemaName = srcSchemaName;

                schemaGroupMembers = new DataObjects.SchemaGroupMembersDOType[1] { sgmDO };
            }

            DataTable queriesDataTable = null;
            foreach (DataObjects.SchemaGroupMembersDOType sgmDO in schemaGroupMembers)
            {
                DataTable tmpTable = GetAllRelationsForSourceTableAsDataTable(sgmDO.ConnectionGuid, sgmDO.CatalogName, sgmDO.SchemaName, srcTableName);
                if (tmpTable != null)
                {
                    if (queriesDataTable == null)
                        queriesDataTable = tmpTable;
                    else
                        queriesDataTable.Merge(tmpTable);
                }
            }

            List<DataObjects.TableRelationDOType> queryDOs = new List<DataObjects.TableRelationDOType>(CreateDOs<DataObjects.TableRelationDOType>(queriesDataTable));
            foreach (DataObjects.TableRelationDOType queryDO in queryDOs)
            {
                queryDO.SrcConnectionGuid = srcConnectionGuid;
                queryDO.SrcCatalogName = srcCatalogName;
                queryDO.SrcSchemaName = srcSchemaName;

                queryDO.TarConnectionGuid = srcConnectionGuid;
                queryDO.TarCatalogName = srcCatalogName;
                queryDO.TarSchemaName = srcSchemaName;
            }

            return queryDOs;
        }

        internal DataTable GetAllRelationsForSourceTableAsDataTable
            (string srcConnectionGuid, string srcCatalogName, string srcSchemaName, string srcTableName)
        {
            string[] parameters = new string[] { "SrcConnectionGuid", "SrcCatalogName", "SrcSchemaName", "SrcTableName"};

            string sqlCmd = GetSelectSQL(null, null, "Relations", parameters);
            sqlCmd += " ORDER BY Title";

            object[] values = new object[4];
            int i = 0;
            values[i++] = srcConnectionGuid;
            values[i++] = SetEmptyIfNull(srcCatalogName);
            values[i++] = SetEmptyIfNull(srcSchemaName);
            values[i++] = SetEmptyIfNull(srcTableName);

            SQLStatementType sqlStmtType = new SQLStatementType(sqlCmd, values);

            return ExecuteSQL(sqlStmtType);
        }

        internal bool AddRelation (DataObjects.TableRelationDOType tableRelationDO)
        {
            if (_isLocalRepository)
                tableRelationDO.CreatedBy = TorlaTra.DataObjects.GlobalData.WindowsUserName;
            else
                tableRelationDO.CreatedBy = TorlaTra.DataObjects.GlobalData.CurrentUser;
            
            tableRelationDO.CreationTime = DateTime.Now;

            string insertSQL = GetInsertSQL(null, null, "Relations");

            object[] parameters = new object[15];
            int i = 0;
            tableRelationDO.RelationGuid = Guid.NewGuid().ToString();
            parameters[i++] = tableRelationDO.RelationGuid;
            parameters[i++] = tableRelationDO.Title;
            parameters[i++] = tableRelationDO.SrcConnectionGuid;
            parameters[i++] = SetEmptyIfNull(tableRelationDO.SrcCatalogName);
            parameters[i++] = SetEmptyIfNull(tableRelationDO.SrcSchemaName);
            parameters[i++] = SetEmptyIfNull(tableRelationDO.SrcTableName);
            parameters[i++] = tableRelationDO.TarConnectionGuid;
            parameters[i++] = SetEmptyIfNull(tableRelationDO.TarCatalogName);
            parameters[i++] = SetEmptyIfNull(tableRelationDO.TarSchemaName);
            parameters[i++] = SetEmptyIfNull(tableRelationDO.TarTableName);
            parameters[i++] = tableRelationDO.SrcWhereClause;
            parameters[i++] = tableRelationDO.CreatedBy;
            parameters[i++] = tableRelationDO.CreationTime;
            parameters[i++] = tableRelationDO.LastModifiedBy;
            parameters[i++] = tableRelationDO.LastModificationTime;
            
            bool isSaveSuccessful = false;
            //We need to use a SQL transaction, since we need to Add to two tables simultaneously and they need to behave as a single unit
            using (DbConnection connection = GetConnection())
            {
                DbTransaction transaction = null;
                try
                {
                    if (connection.State != ConnectionState.Open)
                        connection.Open();

                    transaction = connection.BeginTransaction();
                    SQLStatementType sqlStmtType = new SQLStatementType(insertSQL, parameters);
                    sqlStmtType.Connection = connection;
                    sqlStmtType.Transaction = transaction;
                    ExecuteSQL(sqlStmtType);

                    //Save the child Relation Field records along with the parent record passed to us
                    for (i = 0; i < tableRelationDO.RelationFields.Count; i++)
                    {
                        tableRelationDO.RelationFields[i].RelationGuid = tableRelationDO.RelationGuid;
                        tableRelationDO.RelationFields[i].Sno = i + 1; //SNo starts from 1
                    }
                    AddRelationFieldsForRelation(tableRelationDO.RelationFields, connection, transaction);

                    transaction.Commit();
                    isSaveSuccessful = true;
                }
                catch (Exception)
                {
                    if (transaction != null)
                        transaction.Rollback();
                }
            }

            return isSaveSuccessful;
        }

        internal bool UpdateRelation(DataObjects.TableRelationDOType tableRelationDO)
        {
            if (_isLocalRepository)
                tableRelationDO.LastModifiedBy = TorlaTra.DataObjects.GlobalData.WindowsUserName;
            else
                tableRelationDO.LastModifiedBy = TorlaTra.DataObjects.GlobalData.CurrentUser;
            
            tableRelationDO.LastModificationTime = DateTime.Now;

            string[] parameters = new string[] { "RelationGuid" };

            string updateSQL = GetUpdateSQL(null, null, "Relations", parameters);

            object[] values = new object[15];

            int i = 0;

            values[i++] = tableRelationDO.Title;
            values[i++] = tableRelationDO.SrcConnectionGuid;
            values[i++] = SetEmptyIfNull(tableRelationDO.SrcCatalogName);
            values[i++] = SetEmptyIfNull(tableRelationDO.SrcSchemaName);
            values[i++] = SetEmptyIfNull(tableRelationDO.SrcTableName);
            values[i++] = tableRelationDO.TarConnectionGuid;
            values[i++] = SetEmptyIfNull(tableRelationDO.TarCatalogName);
            values[i++] = SetEmptyIfNull(tableRelationDO.TarSchemaName);
            values[i++] = SetEmptyIfNull(tableRelationDO.TarTableName);
            values[i++] = tableRelationDO.SrcWhereClause;
            values[i++] = tableRelationDO.CreatedBy;
            values[i++] = tableRelationDO.CreationTime;
            values[i++] = tableRelationDO.LastModifiedBy;
            values[i++] = tableRelationDO.LastModificationTime;
            values[i++] = tableRelationDO.RelationGuid;
            
            SQLStatementType sqlStmtType = new SQLStatementType(updateSQL, values);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal bool DeleteRelation(string relationGuid)
        {
            bool isSaveSuccessful = false;
            //We need to use a SQL transaction, since we need to delete two records simultaneously and they need to behave as a single unit
            using (DbConnection connection = GetConnection())
            {
                DbTransaction transaction = null;
                try
                {
                    if (connection.State != ConnectionState.Open)
                        connection.Open();

                    transaction = connection.BeginTransaction();
                    string[] columns = new string[] { "RelationGuid" };
                    string deleteSQL = GetDeleteSQL(null, null, "Relations", columns);
                    object[] values = new object[1];
                    int i = 0;
                    values[i++] = relationGuid;

                    SQLStatementType sqlStmtType = new SQLStatementType(deleteSQL, values);
                    sqlStmtType.Connection = connection;
                    sqlStmtType.Transaction = transaction;
                    ExecuteSQL(sqlStmtType);

                    //Delete the Relation Field associated with this Relation
                    DeleteRelationFieldsForRelation(relationGuid, connection, transaction);

                    transaction.Commit();
                    isSaveSuccessful = true;
                }
                catch (Exception)
                {
                    if (transaction != null)
                        transaction.Rollback();
                }
            }

            return isSaveSuccessful;
        }

        internal List<DataObjects.TableRelationFieldDOType> GetAllRelationsFieldsForRelation(string relationGuid)
        {
            DataTable queriesDataTable = GetAllRelationsFieldsForRelationAsDataTable(relationGuid);
            return new List<DataObjects.TableRelationFieldDOType>(CreateDOs<DataObjects.TableRelationFieldDOType>(queriesDataTable));
        }

        internal DataTable GetAllRelationsFieldsForRelationAsDataTable(string relationGuid)
        {
            string[] parameters = new string[] { "RelationGuid" };

            string sqlCmd = GetSelectSQL(null, null, "RelationFields", parameters);
            sqlCmd += " ORDER BY Sno";

            object[] values = new object[1];
            int i = 0;
            values[i++] = relationGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(sqlCmd, values);

            return ExecuteSQL(sqlStmtType);
        }

        internal void AddRelationFieldsForRelation (List<DataObjects.TableRelationFieldDOType> tableRelationFieldDOs
            , DbConnection connection = null, DbTransaction transaction = null)
        {
            string insertSQL = GetInsertSQL(null, null, "RelationFields");

            foreach (DataObjects.TableRelationFieldDOType fieldDO in tableRelationFieldDOs)
            {
                object[] parameters = new object[5];
                int i = 0;
                parameters[i++] = fieldDO.RelationGuid;
                parameters[i++] = fieldDO.Sno;
                parameters[i++] = SetEmptyIfNull(fieldDO.TarColumnName);
                parameters[i++] = SetEmptyIfNull(fieldDO.SrcColumnName);
                parameters[i++] = fieldDO.TarColumnValue;
            
                SQLStatementType sqlStmtType = new SQLStatementType(insertSQL, parameters);
                sqlStmtType.Connection = connection;
                sqlStmtType.Transaction = transaction;

                ExecuteSQL(sqlStmtType);
            }

            return;
        }

        internal bool DeleteRelationFieldsForRelation (string relationGuid
            , DbConnection connection = null, DbTransaction transaction = null)
        {
            string[] parameters = new string[] { "RelationGuid" };

            string deleteSQL = GetDeleteSQL(null, null, "RelationFields", parameters);

            object[] values = new object[parameters.Length];
            int i = 0;

            values[i++] = relationGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(deleteSQL, values);
            sqlStmtType.Connection = connection;
            sqlStmtType.Transaction = transaction;

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal List<DataObjects.ColumnSetDOType> GetColumnSetsForTable
                (string connectionGuid, string catalog, string schema, string tableName, bool includeGroupMembers = false)
        {
            DataObjects.SchemaGroupMembersDOType[] schemaGroupMembers = null;
            if (includeGroupMembers)
                schemaGroupMembers = GetGroupMembers(connectionGuid, catalog, schema);

            if (schemaGroupMembers == null)
            {
                DataObjects.SchemaGroupMembersDOType sgmDO = new DataObjects.SchemaGroupMembersDOType();
                sgmDO.ConnectionGuid = connectionGuid;
                sgmDO.CatalogName = catalog;
                sgmDO.SchemaName = schema;

                schemaGroupMembers = new DataObjects.SchemaGroupMembersDOType[1] { sgmDO };
            }

            DataTable columnSetsDataTable = null;
            foreach (DataObjects.SchemaGroupMembersDOType sgmDO in schemaGroupMembers)
            {
                DataTable tmpTable = GetColumnSetsForTableAsDataTable(sgmDO.ConnectionGuid, sgmDO.CatalogName, sgmDO.SchemaName, tableName);
                if (tmpTable != null)
                {
                    if (columnSetsDataTable == null)
                        columnSetsDataTable = tmpTable;
                    else
                        columnSetsDataTable.Merge(tmpTable);
                }
            }

            List<DataObjects.ColumnSetDOType> columnSetDOs = new List<DataObjects.ColumnSetDOType>(CreateDOs<DataObjects.ColumnSetDOType>(columnSetsDataTable));
            foreach (DataObjects.ColumnSetDOType columnSetDO in columnSetDOs)
            {
                columnSetDO.ConnectionGuid = connectionGuid;
                columnSetDO.Catalog = catalog;
                columnSetDO.Schema = schema;
            }

            return columnSetDOs;
        }

        internal DataTable GetColumnSetsForTableAsDataTable
            (string connectionGuid, string catalog, string schema, string tableName)
        {
            string sqlCmd = "SELECT * FROM ColumnSets WHERE ConnectionGuid = @p1 AND (Catalog IS NULL OR Catalog = @p2) AND (Schema IS NULL OR Schema = @p3) " +
                " AND TableName = @p4 ORDER BY Name";
                       
            object[] values = new object[4];
            int i = 0;
            values[i++] = connectionGuid;
            values[i++] = SetEmptyIfNull(catalog);
            values[i++] = SetEmptyIfNull(schema);
            values[i++] = SetEmptyIfNull(tableName);

            SQLStatementType sqlStmtType = new SQLStatementType(sqlCmd, values);

            return ExecuteSQL(sqlStmtType);
        }

        internal DataObjects.ColumnSetDOType GetColumnSetByColumnSetGuid(string columnSetGuid)
        {
            DataTable listOfTablesDataTable = GetColumnSetByColumnSetGuidAsDataTable(columnSetGuid);
            if ((listOfTablesDataTable == null) || (listOfTablesDataTable.Rows.Count == 0))
                return null;

            return CreateDO<DataObjects.ColumnSetDOType>(listOfTablesDataTable.Rows[0]);
        }

        internal DataTable GetColumnSetByColumnSetGuidAsDataTable(string columnSetGuid)
        {
            string sqlCmd = "SELECT * FROM ColumnSets WHERE ColumnSetGuid = @p1";

            object[] parameters = new object[1];
            int j = 0;
            parameters[j++] = columnSetGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(sqlCmd, parameters);

            return ExecuteSQL(sqlStmtType);
        }

        internal bool SaveColumnSet (DataObjects.ColumnSetDOType columnSetDO)
        {
            DataTable columnSetDataTable = GetColumnSetByColumnSetGuidAsDataTable(columnSetDO.ColumnSetGuid);
            if (columnSetDataTable == null || columnSetDataTable.Rows.Count == 0)
                return AddColumnSet(columnSetDO);
            else
                return UpdateColumnSet(columnSetDO);
        }

        internal bool AddColumnSet (DataObjects.ColumnSetDOType columnSetDO)
        {
            DbConnection connection = GetConnection();
            DbTransaction transaction = null;
            bool isSaveSuccessful = false;
            try
            {
                if (connection.State != ConnectionState.Open)
                    connection.Open();

                transaction = connection.BeginTransaction();

                //Save the master record
                if (_isLocalRepository)
                    columnSetDO.CreatedBy = TorlaTra.DataObjects.GlobalData.WindowsUserName;
                else
                    columnSetDO.CreatedBy = TorlaTra.DataObjects.GlobalData.CurrentUser;
            
                columnSetDO.CreationTime = DateTime.Now;

                string insertSQL = GetInsertSQL(null, null, "ColumnSets");

                object[] parameters = new object[10];
                int i = 0;
	            parameters[i++] = columnSetDO.ColumnSetGuid ;
	            parameters[i++] = columnSetDO.Name ;
                parameters[i++] = columnSetDO.ConnectionGuid;
	            parameters[i++] =  SetEmptyIfNull(columnSetDO.Catalog);
	            parameters[i++] =  SetEmptyIfNull(columnSetDO.Schema); 
	            parameters[i++] =  SetEmptyIfNull(columnSetDO.TableName);
	            parameters[i++] = columnSetDO.CreatedBy;
	            parameters[i++] =  columnSetDO.CreationTime;
	            parameters[i++] = columnSetDO.LastModifiedBy;
	            parameters[i++] =  columnSetDO.LastModificationTime;

                SQLStatementType sqlStmtType = new SQLStatementType(insertSQL, parameters);
                sqlStmtType.Connection = connection;
                sqlStmtType.Transaction = transaction;

                ExecuteSQL(sqlStmtType);

                //Save the child Column data
                int displayIndex = 1;
                foreach (ListOfColumnsDOType colDO in columnSetDO.SelectedColumns)
                {
                    DataObjects.ColumnSetColumnNameDOType columnSetColumnNameDO = new DataObjects.ColumnSetColumnNameDOType();
                    columnSetColumnNameDO.ColumnSetGuid = columnSetDO.ColumnSetGuid;
                    columnSetColumnNameDO.DisplayIndex = displayIndex++;
                    columnSetColumnNameDO.ColumnName = colDO.ColumnName;
                    AddColumnSetColumnName(columnSetColumnNameDO, connection, transaction);
                }

                isSaveSuccessful = true;
            }
            finally
            {
                if (transaction != null)
                {
                    if (isSaveSuccessful)
                        transaction.Commit();
                    else
                        transaction.Rollback();
                }

                if (connection != null)
                    connection.Close();
            }

            return isSaveSuccessful;
        }

        internal bool UpdateColumnSet (DataObjects.ColumnSetDOType columnSetDO)
        {
            DbConnection connection = GetConnection();
            DbTransaction transaction = null;
            bool isSaveSuccessful = false;
            try
            {
                if (connection.State != ConnectionState.Open)
                    connection.Open();

                transaction = connection.BeginTransaction();

                //First save the main record
                if (_isLocalRepository)
                    columnSetDO.LastModifiedBy = TorlaTra.DataObjects.GlobalData.WindowsUserName;
                else
                    columnSetDO.LastModifiedBy = TorlaTra.DataObjects.GlobalData.CurrentUser;

                columnSetDO.LastModificationTime = DateTime.Now;

                string[] parameters = new string[] { "ColumnSetGuid" };

                string updateSQL = GetUpdateSQL(null, null, "ColumnSets", parameters);

                object[] values = new object[10];

                int i = 0;

                values[i++] = columnSetDO.Name;
                values[i++] = columnSetDO.ConnectionGuid;
                values[i++] = SetEmptyIfNull(columnSetDO.Catalog);
                values[i++] = SetEmptyIfNull(columnSetDO.Schema);
                values[i++] = SetEmptyIfNull(columnSetDO.TableName);
                values[i++] = columnSetDO.CreatedBy;
                values[i++] = columnSetDO.CreationTime;
                values[i++] = columnSetDO.LastModifiedBy;
                values[i++] = columnSetDO.LastModificationTime;
                values[i++] = columnSetDO.ColumnSetGuid;

                SQLStatementType sqlStmtType = new SQLStatementType(updateSQL, values);
                sqlStmtType.Connection = connection;
                sqlStmtType.Transaction = transaction;

                ExecuteSQL(sqlStmtType);

                //Now save the child column data
                DeleteAllColumnSetColumnNamesByColumnSetGuid(columnSetDO.ColumnSetGuid, connection, transaction);

                int displayIndex = 1;
                foreach (ListOfColumnsDOType colDO in columnSetDO.SelectedColumns)
                {
                    DataObjects.ColumnSetColumnNameDOType columnSetColumnNameDO = new DataObjects.ColumnSetColumnNameDOType();
                    columnSetColumnNameDO.ColumnSetGuid = columnSetDO.ColumnSetGuid;
                    columnSetColumnNameDO.DisplayIndex = displayIndex++;
                    columnSetColumnNameDO.ColumnName = colDO.ColumnName;
                    AddColumnSetColumnName(columnSetColumnNameDO, connection, transaction);
                }

                isSaveSuccessful = true;
            }
            finally
            {
                if (transaction != null)
                {
                    if (isSaveSuccessful)
                        transaction.Commit();
                    else
                        transaction.Rollback();
                }

                if (connection != null)
                    connection.Close();
            }

            return isSaveSuccessful;
        }

        internal bool DeleteColumnSetByColumnSetGuid(string columnSetGuid)
        {
            DbConnection connection = GetConnection();
            DbTransaction transaction = null;
            bool isSaveSuccessful = false;
            try
            {
                if (connection.State != ConnectionState.Open)
                    connection.Open();

                transaction = connection.BeginTransaction();

                //delete to main record
                string[] columns = new string[] { "ColumnSetGuid" };
                string deleteSQL = GetDeleteSQL(null, null, "ColumnSets", columns);
                object[] values = new object[1];
                int i = 0;
                values[i++] = columnSetGuid;

                SQLStatementType sqlStmtType = new SQLStatementType(deleteSQL, values);
                sqlStmtType.Connection = connection;
                sqlStmtType.Transaction = transaction;

                ExecuteSQL(sqlStmtType);

                //Now delete the associated child records
                DeleteAllColumnSetColumnNamesByColumnSetGuid(columnSetGuid, connection, transaction);

                isSaveSuccessful = true;
            }
            finally
            {
                if (transaction != null)
                {
                    if (isSaveSuccessful)
                        transaction.Commit();
                    else
                        transaction.Rollback();
                }

                if (connection != null)
                    connection.Close();
            }

            return isSaveSuccessful;
        }

        internal DataObjects.ColumnSetColumnNameDOType[] GetColumnSetColumnNamesByColumnSetGuid(string columnSetGuid)
        {
            DataTable listOfTablesDataTable = GetColumnSetColumnNamesByColumnSetGuidAsDataTable(columnSetGuid);

            return CreateDOs<DataObjects.ColumnSetColumnNameDOType>(listOfTablesDataTable);
        }

        internal DataTable GetColumnSetColumnNamesByColumnSetGuidAsDataTable(string columnSetGuid)
        {
            string sqlCmd = "SELECT * FROM ColumnSetColumnNames WHERE ColumnSetGuid = @p1 ORDER BY DisplayIndex";

            object[] parameters = new object[1];
            int j = 0;
            parameters[j++] = columnSetGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(sqlCmd, parameters);

            return ExecuteSQL(sqlStmtType);
        }

        internal bool AddColumnSetColumnName(DataObjects.ColumnSetColumnNameDOType columnSetColumnNameDO,
            DbConnection connection = null, DbTransaction transaction = null)
        {
            string insertSQL = GetInsertSQL(null, null, "ColumnSetColumnNames");

            object[] parameters = new object[3];
            int i = 0;
            parameters[i++] = columnSetColumnNameDO.ColumnSetGuid;
            parameters[i++] = columnSetColumnNameDO.DisplayIndex;
            parameters[i++] = SetEmptyIfNull(columnSetColumnNameDO.ColumnName);

            SQLStatementType sqlStmtType = new SQLStatementType(insertSQL, parameters);
            sqlStmtType.Connection = connection;
            sqlStmtType.Transaction = transaction;

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal bool DeleteAllColumnSetColumnNamesByColumnSetGuid 
            (string columnSetGuid, DbConnection connection = null, DbTransaction transaction = null)
        {

            string[] columns = new string[] { "ColumnSetGuid" };
            
            string deleteSQL = GetDeleteSQL(null, null, "ColumnSetColumnNames", columns);

            object[] values = new object[1];
            int i = 0;

            values[i++] = columnSetGuid;
            
            SQLStatementType sqlStmtType = new SQLStatementType(deleteSQL, values);
            sqlStmtType.Connection = connection;
            sqlStmtType.Transaction = transaction;

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted >= 0) ? true : false;
        }

        internal DataObjects.UserSettingsDOType[] GetUserSettings(DataObjects.SettingID settingID, string connectionGuid = null, string userID = null)
        {
            return GetUserSettings((int)settingID, connectionGuid, userID);
        }

        internal DataObjects.UserSettingsDOType[] GetUserSettings(int settingID, string connectionGuid = null, string userID = null)
        {
            return GetUserSettings(settingID.ToString(), connectionGuid, userID);

        }

        internal DataObjects.UserSettingsDOType[] GetUserSettings(string settingID, string connectionGuid = null, string userID = null)
        {
            DataTable mySettingsDataTable = GetUserSettingsAsDataTable(settingID, connectionGuid, userID);

            return CreateDOs<DataObjects.UserSettingsDOType>(mySettingsDataTable);
        }

        DataTable GetUserSettingsAsDataTable(string settingID, string connectionGuid = null, string userID = null)
        {
            string[] parameters = new string[] { "UserID", "SettingID", "ConnectionGuid" };

            string selectSQL = GetSelectSQL(null, null, "UserSettings", parameters);

            object[] values = new object[4];
            int i = 0;
            if (_isLocalRepository)
                values[i++] = TorlaTra.DataObjects.GlobalData.WindowsUserName;
            else
                values[i++] = TorlaTra.DataObjects.GlobalData.CurrentUser;
            values[i++] = settingID;
            if (string.IsNullOrEmpty(connectionGuid))
                values[i++] = string.Empty;
            else
                values[i++] = connectionGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(selectSQL, values);

            return ExecuteSQL(sqlStmtType);
        }

        internal bool SaveUserSettings(string settingID, string value)
        {
            DataObjects.UserSettingsDOType userSettingsDO = new DataObjects.UserSettingsDOType();
            userSettingsDO.SettingID = settingID;
            userSettingsDO.Value = value;

            return SaveUserSettings(userSettingsDO);
        }

        internal bool SaveUserSettings(DataObjects.SettingID settingID, string value)
        {
            DataObjects.UserSettingsDOType userSettingsDO = new DataObjects.UserSettingsDOType();
            userSettingsDO.SettingID = ((int)settingID).ToString(); //Convert to string
            userSettingsDO.Value = value;

            return SaveUserSettings(userSettingsDO);
        }

        internal bool SaveUserSettings(DataObjects.SettingID settingID, string value, string connectionGuid)
        {
            DataObjects.UserSettingsDOType userSettingsDO = new DataObjects.UserSettingsDOType();
            userSettingsDO.SettingID = ((int)settingID).ToString();
            userSettingsDO.Value = value;
            userSettingsDO.ConnectionGuid = connectionGuid;

            return SaveUserSettings(userSettingsDO);
        }

        internal bool SaveUserSettings(DataObjects.UserSettingsDOType userSettingsDO)
        {
            bool isUpdateSuccessful = UpdateUserSettings(userSettingsDO);
            if (!isUpdateSuccessful)
                isUpdateSuccessful = AddUserSettings(userSettingsDO);

            return isUpdateSuccessful;
        }

        bool AddUserSettings(DataObjects.UserSettingsDOType mySettingsDO)
        {
            string insertSQL = GetInsertSQL(null, null, "UserSettings");

            object[] parameters = new object[4];
            int i = 0;
            if (_isLocalRepository)
                parameters[i++] = TorlaTra.DataObjects.GlobalData.WindowsUserName;
            else
                parameters[i++] = TorlaTra.DataObjects.GlobalData.CurrentUser;
            parameters[i++] = mySettingsDO.SettingID;
            if (string.IsNullOrEmpty(mySettingsDO.ConnectionGuid))
                parameters[i++] = string.Empty;
            else
                parameters[i++] = mySettingsDO.ConnectionGuid;
            parameters[i++] = mySettingsDO.Value;

            SQLStatementType sqlStmtType = new SQLStatementType(insertSQL, parameters);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        bool UpdateUserSettings(DataObjects.UserSettingsDOType mySettingsDO)
        {
            string[] parameters = new string[] { "UserID", "SettingID", "ConnectionGuid" };
            //Value is the only column that needs to be updated
            string updateSQL = GetUpdateSQL(null, null, "UserSettings", parameters);

            object[] values = new object[4];

            int i = 0;

            values[i++] = mySettingsDO.Value;
            if (_isLocalRepository)
                values[i++] = TorlaTra.DataObjects.GlobalData.WindowsUserName;
            else
                values[i++] = TorlaTra.DataObjects.GlobalData.CurrentUser;
            values[i++] = mySettingsDO.SettingID;
            if (string.IsNullOrEmpty(mySettingsDO.ConnectionGuid))
                values[i++] = string.Empty;
            else
                values[i++] = mySettingsDO.ConnectionGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(updateSQL, values);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;

        }

        internal bool DeleteUserSettings(DataObjects.SettingID settingID, string connectionGuid)
        {
            DataObjects.UserSettingsDOType mySettingsDO = new DataObjects.UserSettingsDOType();
            mySettingsDO.SettingID = ((int)settingID).ToString();
            mySettingsDO.ConnectionGuid = connectionGuid;

            return DeleteUserSettings(mySettingsDO);
        }

        internal bool DeleteUserSettings(DataObjects.UserSettingsDOType mySettingsDO)
        {
            bool isConnectionGuidSpecified = false;

            if (!string.IsNullOrEmpty(mySettingsDO.ConnectionGuid))
                isConnectionGuidSpecified = true;

            string[] parameters = null;

            if (isConnectionGuidSpecified)
                parameters = new string[] { "UserID", "SettingID", "ConnectionGuid" };
            else
                parameters = new string[] { "UserID", "SettingID" };

            string deleteSQL = GetDeleteSQL(null, null, "UserSettings", parameters);

            object[] values = new object[parameters.Length];
            int i = 0;

            if (_isLocalRepository)
                values[i++] = TorlaTra.DataObjects.GlobalData.WindowsUserName;
            else
                values[i++] = TorlaTra.DataObjects.GlobalData.CurrentUser;
            values[i++] = mySettingsDO.SettingID;
            if (isConnectionGuidSpecified)
                values[i++] = mySettingsDO.ConnectionGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(deleteSQL, values);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal DataObjects.UserDataTypeMappingsDOType GetUserDefinedMappingForSourceTypeName (
            DataObjects.UserDataTypeMappingsDOType userDataTypeMappingsDO)
        {
            DataTable userDataTypeMappingsDataTable = GetUserDefinedMappingForSourceTypeNameAsDataTable(userDataTypeMappingsDO);
            if ((userDataTypeMappingsDataTable == null) || (userDataTypeMappingsDataTable.Rows.Count == 0))
                return null;

            return CreateDO<DataObjects.UserDataTypeMappingsDOType>(userDataTypeMappingsDataTable.Rows[0]);
        }


        internal DataTable GetUserDefinedMappingForSourceTypeNameAsDataTable (
            DataObjects.UserDataTypeMappingsDOType userDataTypeMappingsDO)
        {
            string[] parameters = new string[] { "SourceAssemblyGuid", "TargetAssemblyGuid", "SourceTypeName" };

            string selectSQL = GetSelectSQL(null, null, "UserDataTypeMappings", parameters);
            object[] values = new object[3];
            int i = 0;
            values[i++] = userDataTypeMappingsDO.SourceAssemblyGuid;
            values[i++] = userDataTypeMappingsDO.TargetAssemblyGuid;
            values[i++] = userDataTypeMappingsDO.SourceTypeName;

            SQLStatementType sqlStmtType = new SQLStatementType(selectSQL, values);

            return ExecuteSQL(sqlStmtType);
        }

        internal bool SaveUserDefinedMapping(DataObjects.UserDataTypeMappingsDOType userDataTypeMappingsDO)
        {
            bool isUpdateSuccessful = UpdateUserDefinedMapping(userDataTypeMappingsDO);
            if (!isUpdateSuccessful)
                isUpdateSuccessful = AddUserDefinedMapping(userDataTypeMappingsDO);

            return isUpdateSuccessful;
        }

        bool AddUserDefinedMapping(DataObjects.UserDataTypeMappingsDOType userDataTypeMappingsDO)
        {
            string insertSQL = GetInsertSQL(null, null, "UserDataTypeMappings");

            object[] parameters = new object[6];
            int i = 0;
            parameters[i++] = userDataTypeMappingsDO.SourceAssemblyGuid;
            parameters[i++] = userDataTypeMappingsDO.TargetAssemblyGuid;
            parameters[i++] = userDataTypeMappingsDO.SourceTypeName;
            parameters[i++] = userDataTypeMappingsDO.SourceDataType;
            parameters[i++] = userDataTypeMappingsDO.TargetTypeName;
            parameters[i++] = userDataTypeMappingsDO.TargetDataSize;

            SQLStatementType sqlStmtType = new SQLStatementType(insertSQL, parameters);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        bool UpdateUserDefinedMapping(DataObjects.UserDataTypeMappingsDOType userDataTypeMappingsDO)
        {
            string[] parameters = new string[] { "SourceAssemblyGuid", "TargetAssemblyGuid", "SourceTypeName" };
            
            string updateSQL = GetUpdateSQL(null, null, "UserDataTypeMappings", parameters);

            object[] values = new object[6];

            int i = 0;

            values[i++] = userDataTypeMappingsDO.SourceDataType;
            values[i++] = userDataTypeMappingsDO.TargetTypeName;
            values[i++] = userDataTypeMappingsDO.TargetDataSize;
            values[i++] = userDataTypeMappingsDO.SourceAssemblyGuid;
            values[i++] = userDataTypeMappingsDO.TargetAssemblyGuid;
            values[i++] = userDataTypeMappingsDO.SourceTypeName;

            SQLStatementType sqlStmtType = new SQLStatementType(updateSQL, values);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;

        }

        internal bool DeleteUserDefinedMapping(DataObjects.UserDataTypeMappingsDOType userDataTypeMappingsDO)
        {
            string[] parameters = new string[] {  "SourceAssemblyGuid", "TargetAssemblyGuid", "SourceTypeName" };

            string deleteSQL = GetDeleteSQL(null, null, "UserDataTypeMappings", parameters);

            object[] values = new object[3];
            int i = 0;

            values[i++] = userDataTypeMappingsDO.SourceAssemblyGuid;
            values[i++] = userDataTypeMappingsDO.TargetAssemblyGuid;
            values[i++] = userDataTypeMappingsDO.SourceTypeName;

            SQLStatementType sqlStmtType = new SQLStatementType(deleteSQL, values);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal List<DataObjects.MyRepositoryDOType> GetMyRepositories()
        {
            DataTable reposDataTable = GetMyRepositoriesAsDataTable();

            return CreateDOsAsList<DataObjects.MyRepositoryDOType>(reposDataTable);
        }

        internal DataTable GetMyRepositoriesAsDataTable()
        {
            string sqlCmd = GetSelectSQL(null, null, "MyRepositories", null);
            sqlCmd += " ORDER BY TITLE";
            SQLStatementType sqlStmtType = new SQLStatementType(sqlCmd);

            DataTable reposDataTable = ExecuteSQL(sqlStmtType);

            return reposDataTable;
        }

        internal bool SaveMyRepository(DataObjects.MyRepositoryDOType myRepositoryDO)
        {
            bool isUpdateSuccessful = UpdateMyRepository(myRepositoryDO);
            if (!isUpdateSuccessful)
                isUpdateSuccessful = AddMyRepository(myRepositoryDO);

            return isUpdateSuccessful;
        }

        internal bool AddMyRepository(DataObjects.MyRepositoryDOType myRepositoryDO)
        {
            DataTable reposDataTable = GetMyRepositoriesAsDataTable();
            if (reposDataTable.Rows.Count == 0)
                myRepositoryDO.IsDefault = true;

            myRepositoryDO.RepositoryGuid = Guid.NewGuid().ToString();
            string insertSQL = GetInsertSQL(null, null, "MyRepositories");

            object[] parameters = new object[6];
            int i = 0;
            parameters[i++] = myRepositoryDO.RepositoryGuid;
            parameters[i++] = myRepositoryDO.UNCPath;
            parameters[i++] = myRepositoryDO.UserID;
            parameters[i++] = myRepositoryDO.Salt;
            parameters[i++] = myRepositoryDO.Title;
            parameters[i++] = myRepositoryDO.IsDefault;

            SQLStatementType sqlStmtType = new SQLStatementType(insertSQL, parameters);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        bool UpdateMyRepository(DataObjects.MyRepositoryDOType myRepositoryDO)
        {
            string[] parameters = new string[] { "RepositoryGuid" };

            string updateSQL = GetUpdateSQL(null, null, "MyRepositories", parameters);

            object[] values = new object[6];

            int i = 0;
            values[i++] = myRepositoryDO.UNCPath;
            values[i++] = myRepositoryDO.UserID;
            values[i++] = myRepositoryDO.Salt;
            values[i++] = myRepositoryDO.Title;
            values[i++] = myRepositoryDO.IsDefault;
            values[i++] = myRepositoryDO.RepositoryGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(updateSQL, values);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;

        }

        internal bool SetDefaultRepository(string repositoryGuid)
        {
            List<SQLStatementType> parameterSQLs = new List<SQLStatementType>();

            //first update all other repositories to not to be default ones
            string sqlCmd = "UPDATE MyRepositories SET IsDefault = 0";
            parameterSQLs.Add(new SQLStatementType(sqlCmd));

            //now update the passed repo to be default
            string[] columns = new string[] { "IsDefault" };
            string[] parameters = new string[] { "RepositoryGuid" };
            sqlCmd = GetUpdateSQL(null, null, "MyRepositories", columns, parameters);
            object[] values = new object[6];
            int i = 0;
            values[i++] = true;
            values[i++] = repositoryGuid;

            parameterSQLs.Add(new SQLStatementType(sqlCmd, values));

            return ExecuteBatch(parameterSQLs);
        }

        internal bool UpdateRepositoryPassword (string repositoryGuid, string newPassword)
        {
            //Due to forgot password issue, we had to store the salt as encrypted string, not hash value, hence we
            //use a encryption at runtime and not a hash function
            string sqlCmd = "UPDATE MyRepositories SET Salt = @p1 WHERE RepositoryGuid = @p2";           
            object[] values = new object[2];
            int i = 0;
            values[i++] = TorlaTra.Public.Utils.EncryptString(newPassword);
            values[i++] = repositoryGuid;
            SQLStatementType sqlStmtType = new SQLStatementType(sqlCmd, values);
            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal bool SaveListOfTables(string connectionGuid, TorlaTra.Public.ListOfTablesDOType[] listOfTablesDOs)
        {
            TorlaTra.Public.ListOfTablesDOType[] listOfTablesOrg = GetListOfTablesForConnection(connectionGuid);

            List<TorlaTra.Public.ListOfTablesDOType> docsToBeDeleted = new List<TorlaTra.Public.ListOfTablesDOType>();
            List<TorlaTra.Public.ListOfTablesDOType> docsToBeAdded = new List<TorlaTra.Public.ListOfTablesDOType>();
            List<TorlaTra.Public.ListOfTablesDOType> docsToBeUpdated = new List<TorlaTra.Public.ListOfTablesDOType>();

            //Using a dictionary just to improve speed. Instead of traversing the array list in each select query, relatively much faster.
            IDictionary<string, TorlaTra.Public.ListOfTablesDOType> newTables =
                new Dictionary<string, TorlaTra.Public.ListOfTablesDOType>();
            foreach (TorlaTra.Public.ListOfTablesDOType doRec in listOfTablesDOs)
            {
                string combined = doRec.CatalogName + "." + doRec.SchemaName + "." + doRec.TableName;
                newTables.Add(combined, doRec); //this should not fail, since all keys are unique
            }

            //Now find out which records need to be added/deleted and which need to be updated
            {
                IDictionary<string, TorlaTra.Public.ListOfTablesDOType> oldTables = 
                   new Dictionary<string, TorlaTra.Public.ListOfTablesDOType>();

                if (listOfTablesOrg != null)
                {
                    foreach (TorlaTra.Public.ListOfTablesDOType orgDoRec in listOfTablesOrg)
                    {
                        string combined = orgDoRec.CatalogName + "." + orgDoRec.SchemaName + "." + orgDoRec.TableName;
                        oldTables.Add(combined, orgDoRec); //this should not fail, since all keys are unique

                        if (!newTables.ContainsKey(combined)) //old record does not exist any more, needs to be deleted
                        {
                            docsToBeDeleted.Add(orgDoRec);
                        }
                        else //old record exists, still no one knows if updation is required
                        {
                            //since we are updating, we need to pass the ListOfTables Guid, hence re-assign it
                            TorlaTra.Public.ListOfTablesDOType newDORec = newTables[combined];
                            newDORec.TableGuid = orgDoRec.TableGuid;
                            docsToBeUpdated.Add(newDORec); //update them all for now, since we wont be able to diffenretiate
                            //since we are saving Description as part of this record, and we wont be able
                            //to save the Description seperately, hence we need to Update records always
                        }
                    }
                }
                
                //now add those new records which do not exist in the old ones
                foreach (TorlaTra.Public.ListOfTablesDOType recDO in listOfTablesDOs)
                {
                    string combined = recDO.CatalogName + "." + recDO.SchemaName + "." + recDO.TableName;
                    if (!oldTables.ContainsKey(combined))
                    {
                        recDO.TableGuid = System.Guid.NewGuid().ToString();
                        docsToBeAdded.Add(recDO);
                    }
                }

                //Now perform the actual DB tasks
                TorlaTra.Public.ListOfTablesDOType[] DOsToBeAdded = docsToBeAdded.ToArray<TorlaTra.Public.ListOfTablesDOType>();
                TorlaTra.Public.ListOfTablesDOType[] DOsToBeUpdated = docsToBeUpdated.ToArray<TorlaTra.Public.ListOfTablesDOType>();

                bool isSaveSuccessful = true;
                bool isCommitRequired = false;
                DbConnection connection = null;
                DbTransaction transaction = null;
                try
                {
                    connection = GetConnection();
                    if (connection.State != ConnectionState.Open)
                        connection.Open();

                    transaction = connection.BeginTransaction();

                    if (isSaveSuccessful)
                    {
                        foreach (TorlaTra.Public.ListOfTablesDOType doRec in DOsToBeAdded)
                        {
                            if (!AddListOfTables(doRec, connection, transaction))
                            {
                                isSaveSuccessful = false;
                                break;
                            }
                        }
                    }

                    if (isSaveSuccessful)
                    {
                        foreach (TorlaTra.Public.ListOfTablesDOType doRec in DOsToBeUpdated)
                        {
                            if (!UpdateListOfTables(doRec, connection, transaction))
                            {
                                isSaveSuccessful = false;
                                break;
                            }
                        }
                    }

                    isCommitRequired = true;
                }
                finally
                {
                    if (transaction != null)
                    {
                        if (isCommitRequired)
                            transaction.Commit();
                        else
                            transaction.Rollback();
                    }
                    if (connection != null)
                        connection.Close();
                }

                return isSaveSuccessful;
            }
        }
        
        internal TorlaTra.Public.ListOfTablesDOType[] GetListOfTablesForConnection
            (string connectionGuid, DbConnection connection = null, DbTransaction transaction = null)
        {
            DataTable listOfTablesDataTable = GetListOfTablesForConnectionAsDataTable(connectionGuid, connection, transaction);

            if ((listOfTablesDataTable == null) || (listOfTablesDataTable.Rows.Count == 0))
                return null;

            return CreateDOs<TorlaTra.Public.ListOfTablesDOType>(listOfTablesDataTable);
        }

        internal DataTable GetListOfTablesForConnectionAsDataTable
            (string connectionGuid, DbConnection connection = null, DbTransaction transaction = null)
        {
            string[] parameters = new string[] { "ConnectionGuid" };

            string selectSQL = GetSelectSQL(null, null, "ListOfTables", parameters);

            object[] values = new object[parameters.Length];
            int i = 0;
            values[i++] = connectionGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(selectSQL, values);
            sqlStmtType.Connection = connection;
            sqlStmtType.Transaction = transaction;

            return ExecuteSQL(sqlStmtType);
        }

        internal TorlaTra.Public.ListOfTablesDOType GetListOfTables
            (string tableGuid, DbConnection connection = null , DbTransaction transaction = null)
        {
            DataTable listOfTablesDataTable = GetListOfTablesAsDataTable(tableGuid, connection, transaction);
            if ((listOfTablesDataTable == null) || (listOfTablesDataTable.Rows.Count == 0))
                return null;

            return CreateDO<TorlaTra.Public.ListOfTablesDOType>(listOfTablesDataTable.Rows[0]);
        }

        internal DataTable GetListOfTablesAsDataTable
            (string tableGuid, DbConnection connection = null, DbTransaction transaction = null)
        {
            string[] parameters = new string[] { "TableGuid" };

            string selectSQL = GetSelectSQL(null, null, "ListOfTables", parameters);

            object[] values = new object[parameters.Length];
            int i = 0;
            values[i++] = tableGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(selectSQL, values);
            sqlStmtType.Connection = connection;
            sqlStmtType.Transaction = transaction;

            return ExecuteSQL(sqlStmtType);
        }

        internal bool AddListOfTables(TorlaTra.Public.ListOfTablesDOType listOfTablesDO, DbConnection connection = null,
                DbTransaction transaction = null)
        {
            string insertSQL = GetInsertSQL(null, null, "ListOfTables");

            object[] parameters = new object[9];
            int i = 0;
            parameters[i++] = listOfTablesDO.TableGuid;
            parameters[i++] = listOfTablesDO.ConnectionGuid;
            parameters[i++] = SetEmptyIfNull(listOfTablesDO.CatalogName);
            parameters[i++] = SetEmptyIfNull(listOfTablesDO.SchemaName);
            parameters[i++] = SetEmptyIfNull(listOfTablesDO.TableName);
            parameters[i++] = listOfTablesDO.TableDefinition;
            parameters[i++] = listOfTablesDO.Description;
            parameters[i++] = listOfTablesDO.NumberOfRows;
            parameters[i++] = listOfTablesDO.NumberOfColumns;

            SQLStatementType sqlStmtType = new SQLStatementType(insertSQL, parameters);
            sqlStmtType.Connection = connection;
            sqlStmtType.Transaction = transaction;

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal bool UpdateListOfTables(TorlaTra.Public.ListOfTablesDOType listOfTablesDO, DbConnection connection = null,
            DbTransaction transaction = null)
        {

            string[] parameters = new string[] { "TableGuid" };

            string updateSQL = GetUpdateSQL(null, null, "ListOfTables", parameters);

            object[] values = new object[9];

            int i = 0;

            values[i++] = listOfTablesDO.ConnectionGuid;
            values[i++] = SetEmptyIfNull(listOfTablesDO.CatalogName);
            values[i++] = SetEmptyIfNull(listOfTablesDO.SchemaName);
            values[i++] = SetEmptyIfNull(listOfTablesDO.TableName);
            values[i++] = listOfTablesDO.TableDefinition;
            values[i++] = listOfTablesDO.NumberOfRows;
            values[i++] = listOfTablesDO.NumberOfColumns;
            values[i++] = listOfTablesDO.Description;
            values[i++] = listOfTablesDO.TableGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(updateSQL, values);
            sqlStmtType.Connection = connection;
            sqlStmtType.Transaction = transaction;

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal bool DeleteListOfTables(TorlaTra.Public.ListOfTablesDOType listOfTablesDO, DbConnection connection = null, 
            DbTransaction transaction = null)
        {

            string[] parameters = new string[] { "TableGuid" };

            string deleteSQL = GetDeleteSQL(null, null, "ListOfTables", parameters);

            object[] values = new object[parameters.Length];
            int i = 0;

            values[i++] = listOfTablesDO.TableGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(deleteSQL, values);
            sqlStmtType.Connection = connection;
            sqlStmtType.Transaction = transaction;

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal bool SaveListOfColumnsForTable(string tableGuid, List<ListOfColumnsDOType> listOfColumnsDOs)
        {
            List<ListOfColumnsDOType> listOfColumnsOrg = GetListOfColumnsForTable(tableGuid);

            List<ListOfColumnsDOType> docsToBeDeleted = new List<ListOfColumnsDOType>();
            List<ListOfColumnsDOType> docsToBeAdded = new List<ListOfColumnsDOType>();
            List<ListOfColumnsDOType> docsToBeUpdated = new List<ListOfColumnsDOType>();

            //Using a dictionary just to improve speed. Instead of traversing the array list in each select query, relatively much faster.
            IDictionary<string, ListOfColumnsDOType> newColumns =
                new Dictionary<string, ListOfColumnsDOType>();
            foreach (ListOfColumnsDOType doRec in listOfColumnsDOs)
            {
                string combined = doRec.ColumnName;
                newColumns.Add(combined, doRec); //this should not fail, since all keys are unique
            }

            //Now find out which records need to be added/deleted and which need to be updated
            {
                IDictionary<string, ListOfColumnsDOType> oldColumns =
                   new Dictionary<string, ListOfColumnsDOType>();

                if (listOfColumnsOrg != null)
                {
                    foreach (ListOfColumnsDOType orgDoRec in listOfColumnsOrg)
                    {
                        string combined = orgDoRec.ColumnName;
                        oldColumns.Add(combined, orgDoRec); //this should not fail, since all keys are unique

                        if (!newColumns.ContainsKey(combined)) //old record does not exist any more, needs to be deleted
                        {
                            docsToBeDeleted.Add(orgDoRec);
                        }
                        else //old record exists, still no one knows if updation is required
                        {
                            ListOfColumnsDOType newDORec = newColumns[combined];
                            //we wont have any columns like Description, just defaults that always need to be updated
                            docsToBeUpdated.Add(newDORec); //update them all for now, since we wont be able to diffenretiate
                        }
                    }
                }

                //now add those new records which do not exist in the old ones
                foreach (ListOfColumnsDOType recDO in listOfColumnsDOs)
                {
                    string combined = recDO.ColumnName;
                    if (!oldColumns.ContainsKey(combined))
                    {
                        docsToBeAdded.Add(recDO);
                    }
                }

                //Now perform the actual DB tasks
                ListOfColumnsDOType[] DOsToBeAdded = docsToBeAdded.ToArray<ListOfColumnsDOType>();
                ListOfColumnsDOType[] DOsToBeUpdated = docsToBeUpdated.ToArray<ListOfColumnsDOType>();

                bool isSaveSuccessful = true;
                bool isCommitRequired = false;
                DbConnection connection = null;
                DbTransaction transaction = null;
                try
                {
                    connection = GetConnection();
                    if (connection.State != ConnectionState.Open)
                        connection.Open();

                    transaction = connection.BeginTransaction();

                    foreach (ListOfColumnsDOType doRec in docsToBeDeleted)
                    {
                        if (!DeleteListOfColumns(tableGuid, doRec.ColumnName, connection, transaction))
                        {
                            isSaveSuccessful = false;
                            break;
                        }
                    }

                    if (isSaveSuccessful)
                    {
                        foreach (ListOfColumnsDOType doRec in DOsToBeAdded)
                        {
                            if (!AddListOfColumns(doRec, connection, transaction))
                            {
                                isSaveSuccessful = false;
                                break;
                            }
                        }
                    }

                    if (isSaveSuccessful)
                    {
                        foreach (ListOfColumnsDOType doRec in DOsToBeUpdated)
                        {
                            if (!UpdateListOfColumns(doRec, connection, transaction))
                            {
                                isSaveSuccessful = false;
                                break;
                            }
                        }
                    }

                    isCommitRequired = true;
                }
                finally
                {
                    if (transaction != null)
                    {
                        if (isCommitRequired)
                            transaction.Commit();
                        else
                            transaction.Rollback();
                    }
                    if (connection != null)
                        connection.Close();
                }

                return isSaveSuccessful;
            }
        }
        
        internal List<ListOfColumnsDOType> GetListOfColumnsForTable
            (string tableGuid, DbConnection connection = null, DbTransaction transaction = null)
        {
            DataTable listOfColumnsDataTable = GetListOfColumnsForTableAsDataTable(tableGuid, connection, transaction);
            if ((listOfColumnsDataTable == null) || (listOfColumnsDataTable.Rows.Count == 0))
                return null;

            return CreateDOsAsList<ListOfColumnsDOType>(listOfColumnsDataTable);
        }

        internal DataTable GetListOfColumnsForTableAsDataTable
            (string tableGuid, DbConnection connection = null, DbTransaction transaction = null)
        {
            string[] parameters = new string[] { "TableGuid" };

            string selectSQL = GetSelectSQL(null, null, "ListOfColumns", parameters);
            
            object[] values = new object[parameters.Length];
            int i = 0;
            values[i++] = tableGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(selectSQL, values);
            sqlStmtType.Connection = connection;
            sqlStmtType.Transaction = transaction;

            return ExecuteSQL(sqlStmtType);
        }

        internal ListOfColumnsDOType GetListOfColumns
            (string tableGuid, string columnName, DbConnection connection = null, DbTransaction transaction = null)
        {
            DataTable listOfColumnsDataTable = GetListOfColumnsAsDataTable(tableGuid, columnName, connection, transaction);
            if ((listOfColumnsDataTable == null) || (listOfColumnsDataTable.Rows.Count == 0))
                return null;

            return CreateDO<ListOfColumnsDOType>(listOfColumnsDataTable.Rows[0]);
        }

        internal DataTable GetListOfColumnsAsDataTable
            (string tableGuid, string columnName, DbConnection connection = null, DbTransaction transaction = null)
        {
            string[] parameters = new string[] { "TableGuid", "ColumnName" };

            string selectSQL = GetSelectSQL(null, null, "ListOfColumns", parameters);

            object[] values = new object[2];
            int i = 0;
            values[i++] = tableGuid;
            values[i++] = SetEmptyIfNull(columnName);

            SQLStatementType sqlStmtType = new SQLStatementType(selectSQL, values);
            sqlStmtType.Connection = connection;
            sqlStmtType.Transaction = transaction;

            return ExecuteSQL(sqlStmtType);
        }

        internal bool AddListOfColumns(ListOfColumnsDOType listOfColumnsDO, DbConnection connection = null,
            DbTransaction transaction = null)
        {
            string insertSQL = GetInsertSQL(null, null, "ListOfColumns");

            object[] parameters = new object[21];
            int i = 0;
            parameters[i++] = listOfColumnsDO.TableGuid;
            parameters[i++] = SetEmptyIfNull(listOfColumnsDO.ColumnName);
            parameters[i++] = listOfColumnsDO.OrdinalPosition;
            parameters[i++] = listOfColumnsDO.HasDefault;
            parameters[i++] = listOfColumnsDO.DefaultValue;
            parameters[i++] = listOfColumnsDO.ColumnFlags;
            parameters[i++] = listOfColumnsDO.IsNullable;
            parameters[i++] = listOfColumnsDO.DataType;
            parameters[i++] = listOfColumnsDO.TypeGuid;
            parameters[i++] = listOfColumnsDO.CharacterMaxLength;
            parameters[i++] = listOfColumnsDO.CharacterOctetLength;
            parameters[i++] = listOfColumnsDO.NumericPrecision;
            parameters[i++] = listOfColumnsDO.NumericScale;
            parameters[i++] = listOfColumnsDO.DateTimePrecision;
            parameters[i++] = listOfColumnsDO.Description;
            parameters[i++] = listOfColumnsDO.IsPrimaryKey;
            parameters[i++] = listOfColumnsDO.EDMType;
            parameters[i++] = listOfColumnsDO.IsAutoIncrement;
            parameters[i++] = listOfColumnsDO.IsUnique;
            parameters[i++] = listOfColumnsDO.TypeName;
            parameters[i++] = listOfColumnsDO.NetDataType;

            SQLStatementType sqlStmtType = new SQLStatementType(insertSQL, parameters);
            sqlStmtType.Connection = connection;
            sqlStmtType.Transaction = transaction;

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal bool UpdateListOfColumns(ListOfColumnsDOType listOfColumnsDO, DbConnection connection = null,
            DbTransaction transaction = null)
        {

            string[] parameters = new string[] { "TableGuid", "ColumnName" };

            string updateSQL = GetUpdateSQL(null, null, "ListOfColumns", parameters);

            object[] values = new object[21];

            int i = 0;

            values[i++] = listOfColumnsDO.OrdinalPosition;
            values[i++] = listOfColumnsDO.HasDefault;
            values[i++] = listOfColumnsDO.DefaultValue;
            values[i++] = listOfColumnsDO.ColumnFlags;
            values[i++] = listOfColumnsDO.IsNullable;
            values[i++] = listOfColumnsDO.DataType;
            values[i++] = listOfColumnsDO.TypeGuid;
            values[i++] = listOfColumnsDO.CharacterMaxLength;
            values[i++] = listOfColumnsDO.CharacterOctetLength;
            values[i++] = listOfColumnsDO.NumericPrecision;
            values[i++] = listOfColumnsDO.NumericScale;
            values[i++] = listOfColumnsDO.DateTimePrecision;
            values[i++] = listOfColumnsDO.Description;
            values[i++] = listOfColumnsDO.IsPrimaryKey;
            values[i++] = listOfColumnsDO.EDMType;
            values[i++] = listOfColumnsDO.IsAutoIncrement;
            values[i++] = listOfColumnsDO.IsUnique;
            values[i++] = listOfColumnsDO.TypeName;
            values[i++] = listOfColumnsDO.NetDataType;
            values[i++] = listOfColumnsDO.TableGuid;
            values[i++] = SetEmptyIfNull(listOfColumnsDO.ColumnName);

            SQLStatementType sqlStmtType = new SQLStatementType(updateSQL, values);
            sqlStmtType.Connection = connection;
            sqlStmtType.Transaction = transaction;

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal bool DeleteListOfColumns (string tableGuid, string columnName, 
            DbConnection connection = null, DbTransaction transaction = null)
        {

            string[] parameters = new string[] { "TableGuid", "ColumnName" };

            string deleteSQL = GetDeleteSQL(null, null, "ListOfColumns", parameters);

            object[] values = new object[parameters.Length];
            int i = 0;

            values[i++] = tableGuid;
            values[i++] = SetEmptyIfNull(columnName);

            SQLStatementType sqlStmtType = new SQLStatementType(deleteSQL, values);
            sqlStmtType.Connection = connection;
            sqlStmtType.Transaction = transaction;

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal bool DeleteAllListOfColumnsForTable(string tableGuid,
            DbConnection connection = null, DbTransaction transaction = null)
        {
            string[] parameters = new string[] { "TableGuid" };

            string deleteSQL = GetDeleteSQL(null, null, "ListOfColumns", parameters);

            object[] values = new object[parameters.Length];
            int i = 0;

            values[i++] = tableGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(deleteSQL, values);
            sqlStmtType.Connection = connection;
            sqlStmtType.Transaction = transaction;

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal List<EnumDescriptionDOType> GetEnumDescriptionsForColumn(string connectionGuid, string catalog, string schema, 
            string tableName, string columnName, bool includeGroupMembers = true)
        {
            DataObjects.SchemaGroupMembersDOType[] schemaGroupMembers = null;
            if (includeGroupMembers)
                schemaGroupMembers = GetGroupMembers(connectionGuid, catalog, schema);

            if (schemaGroupMembers == null)
            {
                DataObjects.SchemaGroupMembersDOType sgmDO = new DataObjects.SchemaGroupMembersDOType();
                sgmDO.ConnectionGuid = connectionGuid;
                sgmDO.CatalogName = catalog;
                sgmDO.SchemaName = schema;

                schemaGroupMembers = new DataObjects.SchemaGroupMembersDOType[1] { sgmDO };
            }

            DataTable enumDescriptionsDataTable = null;
            foreach (DataObjects.SchemaGroupMembersDOType sgmDO in schemaGroupMembers)
            {
                DataTable tmpTable = GetEnumDescriptionsForColumnAsDataTable(sgmDO.ConnectionGuid, sgmDO.CatalogName, sgmDO.SchemaName,
                    tableName, columnName);
                if (tmpTable != null)
                {
                    if (enumDescriptionsDataTable == null)
                        enumDescriptionsDataTable = tmpTable;
                    else
                        enumDescriptionsDataTable.Merge(tmpTable);
                }
            }

            if ((enumDescriptionsDataTable == null) || (enumDescriptionsDataTable.Rows.Count == 0))
                return null;

            return CreateDOsAsList<EnumDescriptionDOType> (enumDescriptionsDataTable);
        }

        internal DataTable GetEnumDescriptionsForColumnAsDataTable(string connectionGuid, string catalog, string schema, 
            string tableName, string columnName)
        {
            string[] parameters = new string[] { "ConnectionGuid", "CatalogName", "SchemaName", "TableName", "ColumnName" };

            string selectSQL = GetSelectSQL(null, null, "EnumDescriptions", parameters);

            object[] values = new object[parameters.Length];
            int i = 0;
            values[i++] = connectionGuid;
            values[i++] = SetEmptyIfNull(catalog);
            values[i++] = SetEmptyIfNull(schema);
            values[i++] = tableName;
            values[i++] = columnName;

            SQLStatementType sqlStmtType = new SQLStatementType(selectSQL, values);

            return ExecuteSQL(sqlStmtType);
        }

        internal List<EnumDescriptionDOType> GetEnumDescriptionsForTable(string connectionGuid, string catalog, string schema,
            string tableName, bool includeGroupMembers = true)
        {
            DataObjects.SchemaGroupMembersDOType[] schemaGroupMembers = null;
            if (includeGroupMembers)
                schemaGroupMembers = GetGroupMembers(connectionGuid, catalog, schema);

            if (schemaGroupMembers == null)
            {
                DataObjects.SchemaGroupMembersDOType sgmDO = new DataObjects.SchemaGroupMembersDOType();
                sgmDO.ConnectionGuid = connectionGuid;
                sgmDO.CatalogName = catalog;
                sgmDO.SchemaName = schema;

                schemaGroupMembers = new DataObjects.SchemaGroupMembersDOType[1] { sgmDO };
            }

            DataTable enumDescriptionsDataTable = null;
            foreach (DataObjects.SchemaGroupMembersDOType sgmDO in schemaGroupMembers)
            {
                DataTable tmpTable = GetEnumDescriptionsForTableAsDataTable(sgmDO.ConnectionGuid, sgmDO.CatalogName, sgmDO.SchemaName, tableName);
                if (tmpTable != null)
                {
                    if (enumDescriptionsDataTable == null)
                        enumDescriptionsDataTable = tmpTable;
                    else
                        enumDescriptionsDataTable.Merge(tmpTable);
                }
            }

            if ((enumDescriptionsDataTable == null) || (enumDescriptionsDataTable.Rows.Count == 0))
                return null;

            return CreateDOsAsList<EnumDescriptionDOType>(enumDescriptionsDataTable);
        }


        internal DataTable GetEnumDescriptionsForTableAsDataTable(string connectionGuid, string catalog, string schema, string tableName)
        {
            string[] parameters = new string[] { "ConnectionGuid", "CatalogName", "SchemaName", "TableName"};

            string selectSQL = GetSelectSQL(null, null, "EnumDescriptions", parameters);

            object[] values = new object[parameters.Length];
            int i = 0;
            values[i++] = connectionGuid;
            values[i++] = SetEmptyIfNull(catalog);
            values[i++] = SetEmptyIfNull(schema);
            values[i++] = tableName;

            SQLStatementType sqlStmtType = new SQLStatementType(selectSQL, values);

            return ExecuteSQL(sqlStmtType);
        }

        internal bool SaveEnumDescriptions(string connectionGuid, string catalog, string schema, string tableName, string columnName 
            , List<EnumDescriptionDOType> enumDescriptions)
        {
            const bool success = true;

            bool isSaveSuccessful = false;
            DbConnection connection = null;
            DbTransaction transaction = null;
            try
            {
                connection = GetConnection();
                if (connection.State != ConnectionState.Open)
                    connection.Open();

                transaction = connection.BeginTransaction();

                DeleteAllEnumDescriptions(connectionGuid, catalog, schema, tableName, columnName, connection, transaction);
                if (enumDescriptions != null)
                {
                    foreach (EnumDescriptionDOType doRec in enumDescriptions)
                    {
                        AddEnumDescription(connectionGuid, catalog, schema, tableName, columnName, doRec, connection, transaction);
                    }
                }

                isSaveSuccessful = true;
            }
            finally
            {
                if (transaction != null)
                {
                    if (isSaveSuccessful)
                       transaction.Commit();
                    else
                       transaction.Rollback();
                }
                if (connection != null)
                   connection.Close();
             }

            return success;
        }

        private void DeleteAllEnumDescriptions(string connectionGuid, string catalog, string schema, string tableName, string columnName,
            DbConnection connection = null, DbTransaction transaction = null)
        {
            string[] parameters = new string[] { "ConnectionGuid", "CatalogName", "SchemaName", "TableName", "ColumnName" };

            string deleteSQL = GetDeleteSQL(null, null, "EnumDescriptions", parameters);

            object[] values = new object[parameters.Length];
            int i = 0;
            values[i++] = connectionGuid;
            values[i++] = SetEmptyIfNull(catalog);
            values[i++] = SetEmptyIfNull(schema);
            values[i++] = tableName;
            values[i++] = columnName;

            SQLStatementType sqlStmtType = new SQLStatementType(deleteSQL, values);
            sqlStmtType.Connection = connection;
            sqlStmtType.Transaction = transaction;

            ExecuteSQL(sqlStmtType);

            return;
        }

        private void AddEnumDescription (string connectionGuid, string catalog, string schema, string tableName, string columnName
            , EnumDescriptionDOType enumDescriptionDO
            , DbConnection connection = null , 
            DbTransaction transaction = null)
        {
            string insertSQL = GetInsertSQL(null, null, "EnumDescriptions");

            object[] parameters = new object[21];
            int i = 0;

            parameters[i++] = connectionGuid;
            parameters[i++] = SetEmptyIfNull(catalog);
            parameters[i++] =  SetEmptyIfNull(schema);
            parameters[i++] =  SetEmptyIfNull(tableName);
            parameters[i++] = SetEmptyIfNull(columnName);
            parameters[i++] = SetEmptyIfNull(enumDescriptionDO.Value);
            parameters[i++] = SetEmptyIfNull(enumDescriptionDO.Description);

            SQLStatementType sqlStmtType = new SQLStatementType(insertSQL, parameters);
            sqlStmtType.Connection = connection;
            sqlStmtType.Transaction = transaction;

            ExecuteSQL(sqlStmtType);

            return;
        }

#endregion

#region "Private Utility Methods"

        internal void CreateSystemTablesIfRequired ()
        {
            if (TorlaTra.DataObjects.GlobalData.Edition == RenneLorWebServices.EditionType.TeamEdition)
            {
                if (_isLocalRepository)
                {
                    CreateTable_MyRepositories();
                    CreateTable_UserSettings();
                }
                else
                {
                    CreateTable_Users();
                    CreateTable_UserSettings();
                    CreateTable_Connections(); //Table containing all Maintained Connections
                    CreateTable_AutoOpenConnections(); //Table containing a list of Connections which need to be auto opened
                    CreateTable_SchemaGroups(); //table containing the data of various table groups;
                    CreateTable_SchemaGroupMembers(); //Table containing all members of a group, i.e. a Collection of Table Guids
                    CreateTable_Queries(); //Table containing all user defined queries
                    CreateTable_Relations(); //Contains Master relation data
                    CreateTable_RelationFields(); //Contains child relation data
                    CreateTable_Filters(); //Contains all user defined query
                    CreateTable_ColumnSets();
                    CreateTable_ColumnSetColumnNames();                    
                    CreateTable_ListOfTables(); //Table containing all Tables over all databases
                    CreateTable_ListOfColumns(); //Table containing all Columns in all tables in all databases
                    CreateTable_UserDataTypeMappings(); //Table contaning all User Defined DataTypeMappings
                    CreateTable_EnumDescriptions();
                }
            }
            else
            {
                CreateTable_UserSettings();
                CreateTable_Connections(); //Table containing all Maintained Connections
                CreateTable_AutoOpenConnections(); //Table containing a list of Connections which need to be auto opened
                CreateTable_SchemaGroups(); //table containing the data of various table groups;
                CreateTable_SchemaGroupMembers(); //Table containing all members of a group, i.e. a Collection of Table Guids
                CreateTable_Queries(); //Table containing all user defined queries
                CreateTable_Relations(); //Contains Master relation data
                CreateTable_RelationFields(); //Contains child relation data
                CreateTable_Filters(); //Contains all user defined query
                CreateTable_ColumnSets();
                CreateTable_ColumnSetColumnNames();                
                CreateTable_ListOfTables(); //Table containing all Tables over all databases
                CreateTable_ListOfColumns(); //Table containing all Columns in all tables in all databases
                CreateTable_UserDataTypeMappings(); //Table contaning all User Defined DataTypeMappings
                CreateTable_EnumDescriptions();
            }
        }

        private string CreateTable_Users()
        {
            TableDefinitionType table = new TableDefinitionType();
            table.Catalog = null;
            table.Schema = null;
            table.TableName = "Users";

            ColumnDefinitionType col = null;
            col = new ColumnDefinitionType("UserID", "nvarchar", 15, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("Pwd", "nvarchar", 20, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("Salt", "nvarchar", 1000, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("IsAdmin", "bit", 0, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("CreationTime", "datetime", 0, 0, false, null, false);
            table.AddColumn(col);
            
            PrimaryOrUniqueKeyConstraintType primaryKeyConstraint = new PrimaryOrUniqueKeyConstraintType(_dbConfig, true);
            primaryKeyConstraint.ConstraintName = "PK_" + table.TableName;
            primaryKeyConstraint.TableName = table.TableName;
            primaryKeyConstraint.IsClustered = false;
            primaryKeyConstraint.ColumnNames = new String[] { "UserID" };
            
            table.AddConstraint(primaryKeyConstraint);

            return CreateTable(table);
        }

        private string CreateTable_Connections()
        {
            TableDefinitionType table = new TableDefinitionType();
            table.Catalog = null;
            table.Schema = null;
            table.TableName = "Connections";

            ColumnDefinitionType col = null;
            col = new ColumnDefinitionType("ConnectionGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("Title", "nvarchar", 50, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("ConnectionString", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("AssemblyGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("IsPublic", "bit", 0, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("CreatedBy", "nvarchar", 15, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("CreationTime", "datetime", 0, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("LastModifiedBy", "nvarchar", 15, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("LastModificationTime", "datetime", 0, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("LastSyncedBy", "nvarchar", 15, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("LastSyncedStartTime", "datetime", 0, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("LastSyncedEndTime", "datetime", 0, 0, true, null, false);
            table.AddColumn(col);

            PrimaryOrUniqueKeyConstraintType primaryKeyConstraint = new PrimaryOrUniqueKeyConstraintType(_dbConfig, true);
            primaryKeyConstraint.ConstraintName = "PK_" + table.TableName;
            primaryKeyConstraint.TableName = table.TableName;
            primaryKeyConstraint.IsClustered = false;
            primaryKeyConstraint.ColumnNames = new String[] { "ConnectionGuid" };

            table.AddConstraint(primaryKeyConstraint);

            return CreateTable(table);
        }

        private string CreateTable_Queries()
        {
            TableDefinitionType table = new TableDefinitionType();
            table.Catalog = null;
            table.Schema = null;
            table.TableName = "Queries";

            ColumnDefinitionType col = null;
            col = new ColumnDefinitionType("QueryGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("Title", "nvarchar", 50, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("Description", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("SQLCmd", "ntext", 0, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("ConnectionGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("CatalogName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("SchemaName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("CreatedBy", "nvarchar", 15, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("CreationTime", "datetime", 0, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("LastModifiedBy", "nvarchar", 15, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("LastModificationTime", "datetime", 0, 0, true, null, false);
            table.AddColumn(col);

            PrimaryOrUniqueKeyConstraintType primaryKeyConstraint = new PrimaryOrUniqueKeyConstraintType(_dbConfig, true);
            primaryKeyConstraint.ConstraintName = "PK_" + table.TableName;
            primaryKeyConstraint.TableName = table.TableName;
            primaryKeyConstraint.IsClustered = false;
            primaryKeyConstraint.ColumnNames = new String[] { "QueryGuid" };

            table.AddConstraint(primaryKeyConstraint);

            return CreateTable(table);
        }

        private string CreateTable_Filters()
        {
            TableDefinitionType table = new TableDefinitionType();
            table.Catalog = null;
            table.Schema = null;
            table.TableName = "Filters";

            ColumnDefinitionType col = null;
            col = new ColumnDefinitionType("FilterGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("Title", "nvarchar", 50, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("ConnectionGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("CatalogName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("SchemaName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("TableName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("WhereClause", "ntext", 0, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("ColumnSetGuid", "nvarchar", 100, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("CreatedBy", "nvarchar", 15, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("CreationTime", "datetime", 0, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("LastModifiedBy", "nvarchar", 15, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("LastModificationTime", "datetime", 0, 0, true, null, false);
            table.AddColumn(col);

            PrimaryOrUniqueKeyConstraintType primaryKeyConstraint = new PrimaryOrUniqueKeyConstraintType(_dbConfig, true);
            primaryKeyConstraint.ConstraintName = "PK_" + table.TableName;
            primaryKeyConstraint.TableName = table.TableName;
            primaryKeyConstraint.IsClustered = false;
            primaryKeyConstraint.ColumnNames = new String[] { "FilterGuid" };

            table.AddConstraint(primaryKeyConstraint);

            return CreateTable(table);
        }

        private string CreateTable_Relations()
        {
            TableDefinitionType table = new TableDefinitionType();
            table.Catalog = null;
            table.Schema = null;
            table.TableName = "Relations";

            ColumnDefinitionType col = null;
            col = new ColumnDefinitionType("RelationGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("Title", "nvarchar", 50, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("SrcConnectionGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("SrcCatalogName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("SrcSchemaName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("SrcTableName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("TarConnectionGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("TarCatalogName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("TarSchemaName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("TarTableName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("SrcWhereClause", "ntext", 0, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("CreatedBy", "nvarchar", 15, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("CreationTime", "datetime", 0, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("LastModifiedBy", "nvarchar", 15, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("LastModificationTime", "datetime", 0, 0, true, null, false);
            table.AddColumn(col);

            PrimaryOrUniqueKeyConstraintType primaryKeyConstraint = new PrimaryOrUniqueKeyConstraintType(_dbConfig, true);
            primaryKeyConstraint.ConstraintName = "PK_" + table.TableName;
            primaryKeyConstraint.TableName = table.TableName;
            primaryKeyConstraint.IsClustered = false;
            primaryKeyConstraint.ColumnNames = new String[] { "RelationGuid" };

            table.AddConstraint(primaryKeyConstraint);

            return CreateTable(table);
        }

        private string CreateTable_RelationFields()
        {
            TableDefinitionType table = new TableDefinitionType();
            table.Catalog = null;
            table.Schema = null;
            table.TableName = "RelationFields";

            ColumnDefinitionType col = null;
            col = new ColumnDefinitionType("RelationGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("Sno", "int", 0, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("TarColumnName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("SrcColumnName", "nvarchar", 1000, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("TarColumnValue", "ntext", 0, 0, true, null, false);
            table.AddColumn(col);

            PrimaryOrUniqueKeyConstraintType primaryKeyConstraint = new PrimaryOrUniqueKeyConstraintType(_dbConfig, true);
            primaryKeyConstraint.ConstraintName = "PK_" + table.TableName;
            primaryKeyConstraint.TableName = table.TableName;
            primaryKeyConstraint.IsClustered = false;
            primaryKeyConstraint.ColumnNames = new String[] { "RelationGuid" , "Sno"};

            table.AddConstraint(primaryKeyConstraint);

            return CreateTable(table);
        }

        private string CreateTable_AutoOpenConnections()
        {
            TableDefinitionType table = new TableDefinitionType();
            table.Catalog = null;
            table.Schema = null;
            table.TableName = "AutoOpenConnections";

            ColumnDefinitionType col = null;
            col = new ColumnDefinitionType("UserID", "nvarchar", 15, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("ConnectionGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);

            PrimaryOrUniqueKeyConstraintType primaryKeyConstraint = new PrimaryOrUniqueKeyConstraintType(_dbConfig, true);
            primaryKeyConstraint.ConstraintName = "PK_" + table.TableName;
            primaryKeyConstraint.TableName = table.TableName;
            primaryKeyConstraint.IsClustered = false;
            primaryKeyConstraint.ColumnNames = new String[] { "UserID", "ConnectionGuid" };

            table.AddConstraint(primaryKeyConstraint);

            return CreateTable(table);
        }

        private string CreateTable_ColumnSets()
        {
            TableDefinitionType table = new TableDefinitionType();
            table.Catalog = null;
            table.Schema = null;
            table.TableName = "ColumnSets";

            ColumnDefinitionType col = null;
            col = new ColumnDefinitionType("ColumnSetGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("Name", "nvarchar", 50, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("ConnectionGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("Catalog", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("Schema", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("TableName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("CreatedBy", "nvarchar", 15, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("CreationTime", "datetime", 0, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("LastModifiedBy", "nvarchar", 15, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("LastModificationTime", "datetime", 0, 0, true, null, false);
            table.AddColumn(col);

            PrimaryOrUniqueKeyConstraintType primaryKeyConstraint = new PrimaryOrUniqueKeyConstraintType(_dbConfig, true);
            primaryKeyConstraint.ConstraintName = "PK_" + table.TableName;
            primaryKeyConstraint.TableName = table.TableName;
            primaryKeyConstraint.IsClustered = false;
            primaryKeyConstraint.ColumnNames = new String[] { "ColumnSetGuid" };
            table.AddConstraint(primaryKeyConstraint);

            return CreateTable(table);
        }

        private string CreateTable_ColumnSetColumnNames()
        {
            TableDefinitionType table = new TableDefinitionType();
            table.Catalog = null;
            table.Schema = null;
            table.TableName = "ColumnSetColumnNames";

            ColumnDefinitionType col = null;
            col = new ColumnDefinitionType("ColumnSetGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("DisplayIndex", "int", 0, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("ColumnName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);

            PrimaryOrUniqueKeyConstraintType primaryKeyConstraint = new PrimaryOrUniqueKeyConstraintType(_dbConfig, true);
            primaryKeyConstraint.ConstraintName = "PK_" + table.TableName;
            primaryKeyConstraint.TableName = table.TableName;
            primaryKeyConstraint.IsClustered = false;
            primaryKeyConstraint.ColumnNames = new String[] { "ColumnSetGuid", "ColumnName" };

            PrimaryOrUniqueKeyConstraintType uniqueKeyConstraint = new PrimaryOrUniqueKeyConstraintType(_dbConfig, false);
            uniqueKeyConstraint.ConstraintName = "UK_" + table.TableName;
            uniqueKeyConstraint.TableName = table.TableName;
            uniqueKeyConstraint.IsClustered = false;
            uniqueKeyConstraint.ColumnNames = new String[] { "ColumnSetGuid", "DisplayIndex" };

            table.AddConstraint(primaryKeyConstraint);
            table.AddConstraint(uniqueKeyConstraint);

            return CreateTable(table);
        }

        private string CreateTable_UserSettings()
        {
            TableDefinitionType table = new TableDefinitionType();
            table.Catalog = null;
            table.Schema = null;
            table.TableName = "UserSettings";

            ColumnDefinitionType col = null;
            col = new ColumnDefinitionType("UserID", "nvarchar", 15, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("SettingID", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("ConnectionGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("Value", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);

            PrimaryOrUniqueKeyConstraintType primaryKeyConstraint = new PrimaryOrUniqueKeyConstraintType(_dbConfig, true);
            primaryKeyConstraint.ConstraintName = "PK_" + table.TableName;
            primaryKeyConstraint.TableName = table.TableName;
            primaryKeyConstraint.IsClustered = false;
            primaryKeyConstraint.ColumnNames = new String[] { "UserID", "SettingID", "ConnectionGuid" };

            table.AddConstraint(primaryKeyConstraint);

            return CreateTable(table);
        }

        private string CreateTable_SchemaGroups()
        {
            TableDefinitionType table = new TableDefinitionType();
            table.Catalog = null;
            table.Schema = null;
            table.TableName = "SchemaGroups";

            ColumnDefinitionType col = null;
            col = new ColumnDefinitionType("SchemaGroupGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("Name", "nvarchar", 50, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("ParentSchemaGroupGuid", "nvarchar", 100, 0, true, null, false);
            table.AddColumn(col);

            PrimaryOrUniqueKeyConstraintType primaryKeyConstraint = new PrimaryOrUniqueKeyConstraintType(_dbConfig, true);
            primaryKeyConstraint.ConstraintName = "PK_" + table.TableName;
            primaryKeyConstraint.TableName = table.TableName;
            primaryKeyConstraint.IsClustered = false;
            primaryKeyConstraint.ColumnNames = new String[] { "SchemaGroupGuid" };

            PrimaryOrUniqueKeyConstraintType uniqueKeyConstraint = new PrimaryOrUniqueKeyConstraintType(_dbConfig, false);
            uniqueKeyConstraint.ConstraintName = "UK1_" + table.TableName;
            uniqueKeyConstraint.TableName = table.TableName;
            uniqueKeyConstraint.IsClustered = false;
            uniqueKeyConstraint.ColumnNames = new String[] { "Name" };

            table.AddConstraint(primaryKeyConstraint);
            table.AddConstraint(uniqueKeyConstraint);

            return CreateTable(table);
        }

        private string CreateTable_SchemaGroupMembers()
        {
            TableDefinitionType table = new TableDefinitionType();
            table.Catalog = null;
            table.Schema = null;
            table.TableName = "SchemaGroupMembers";

            ColumnDefinitionType col = null;
            col = new ColumnDefinitionType("ConnectionGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("CatalogName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("SchemaName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("SchemaGroupGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);

            PrimaryOrUniqueKeyConstraintType primaryKeyConstraint = new PrimaryOrUniqueKeyConstraintType(_dbConfig, true);
            primaryKeyConstraint.ConstraintName = "PK_" + table.TableName;
            primaryKeyConstraint.TableName = table.TableName;
            primaryKeyConstraint.IsClustered = false;
            primaryKeyConstraint.ColumnNames = new String[] { "ConnectionGuid", "CatalogName", "SchemaName"};

            table.AddConstraint(primaryKeyConstraint);

            return CreateTable(table);
        }

        private string CreateTable_ListOfTables()
        {
            TableDefinitionType table = new TableDefinitionType();
            table.Catalog = null;
            table.Schema = null;
            table.TableName = "ListOfTables";

            ColumnDefinitionType col = null;
            col = new ColumnDefinitionType("TableGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("ConnectionGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("CatalogName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("SchemaName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("TableName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("TableDefinition", "ntext", 0, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("Description", "ntext", 0, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("NumberOfRows", "bigint", 0, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("NumberOfColumns", "bigint", 0, 0, true, null, false);
            table.AddColumn(col);

            PrimaryOrUniqueKeyConstraintType primaryKeyConstraint = new PrimaryOrUniqueKeyConstraintType(_dbConfig, true);
            primaryKeyConstraint.ConstraintName = "PK_" + table.TableName;
            primaryKeyConstraint.TableName = table.TableName;
            primaryKeyConstraint.IsClustered = false;
            primaryKeyConstraint.ColumnNames = new String[] { "TableGuid"};

            PrimaryOrUniqueKeyConstraintType uniqueKeyConstraint = new PrimaryOrUniqueKeyConstraintType(_dbConfig, false);
            uniqueKeyConstraint.ConstraintName = "UK1_" + table.TableName;
            uniqueKeyConstraint.TableName = table.TableName;
            uniqueKeyConstraint.IsClustered = false;
            uniqueKeyConstraint.ColumnNames = new String[] { "ConnectionGuid", "CatalogName", "SchemaName", "TableName" };

            table.AddConstraint(primaryKeyConstraint);
            table.AddConstraint(uniqueKeyConstraint);

            return CreateTable(table);
        }

        private string CreateTable_ListOfColumns()
        {
            TableDefinitionType table = new TableDefinitionType();
            table.Catalog = null;
            table.Schema = null;
            table.TableName = "ListOfColumns";

            ColumnDefinitionType col = null;
            col = new ColumnDefinitionType("TableGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("ColumnName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("OrdinalPosition", "int", 0, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("HasDefault", "bit", 0, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("DefaultValue", "nvarchar", 1000, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("ColumnFlags", "bigint", 0, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("IsNullable", "bit", 0, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("DataType", "nvarchar", 1000, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("TypeGuid", "nvarchar", 1000, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("CharacterMaxLength", "bigint", 0, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("CharacterOctetLength", "bigint", 0, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("NumericPrecision", "bigint", 0, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("NumericScale", "bigint", 0, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("DateTimePrecision", "bigint", 0, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("Description", "ntext", 0, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("IsPrimaryKey", "bit", 0, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("EDMType", "nvarchar", 1000, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("IsAutoIncrement", "bit", 0, 0, true, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("IsUnique", "bit", 0, 0, true, null, false);
            table.AddColumn(col);

            PrimaryOrUniqueKeyConstraintType primaryKeyConstraint = new PrimaryOrUniqueKeyConstraintType(_dbConfig, true);
            primaryKeyConstraint.ConstraintName = "PK_" + table.TableName;
            primaryKeyConstraint.TableName = table.TableName;
            primaryKeyConstraint.IsClustered = false;
            primaryKeyConstraint.ColumnNames = new String[] { "TableGuid", "ColumnName" };

            PrimaryOrUniqueKeyConstraintType uniqueKeyConstraint = new PrimaryOrUniqueKeyConstraintType(_dbConfig, false);
            uniqueKeyConstraint.ConstraintName = "UK1_" + table.TableName;
            uniqueKeyConstraint.TableName = table.TableName;
            uniqueKeyConstraint.IsClustered = false;
            uniqueKeyConstraint.ColumnNames = new String[] { "TableGuid", "OrdinalPosition" };

            table.AddConstraint(primaryKeyConstraint);
            table.AddConstraint(uniqueKeyConstraint);

            return CreateTable(table);
        }

        private string CreateTable_UserDataTypeMappings()
        {
            TableDefinitionType table = new TableDefinitionType();
            table.Catalog = null;
            table.Schema = null;
            table.TableName = "UserDataTypeMappings";

            ColumnDefinitionType col = null;
            col = new ColumnDefinitionType("SourceAssemblyGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("TargetAssemblyGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("SourceTypeName", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("SourceDataType", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("TargetTypeName", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("TargetDataSize", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);

            PrimaryOrUniqueKeyConstraintType primaryKeyConstraint = new PrimaryOrUniqueKeyConstraintType(_dbConfig, true);
            primaryKeyConstraint.ConstraintName = "PK_" + table.TableName;
            primaryKeyConstraint.TableName = table.TableName;
            primaryKeyConstraint.IsClustered = false;
            primaryKeyConstraint.ColumnNames = new String[] { "SourceAssemblyGuid", "TargetAssemblyGuid", "SourceTypeName" };

            table.AddConstraint(primaryKeyConstraint);

            return CreateTable(table);
        }

        private string CreateTable_MyRepositories()
        {
            TableDefinitionType table = new TableDefinitionType();
            table.Catalog = null;
            table.Schema = null;
            table.TableName = "MyRepositories";

            ColumnDefinitionType col = null;
            col = new ColumnDefinitionType("RepositoryGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("UNCPath", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("UserID", "nvarchar", 15, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("Salt", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("Title", "nvarchar", 50, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("IsDefault", "bit", 0, 0, false, null, false);
            table.AddColumn(col);

            PrimaryOrUniqueKeyConstraintType primaryKeyConstraint = new PrimaryOrUniqueKeyConstraintType(_dbConfig, true);
            primaryKeyConstraint.ConstraintName = "PK_" + table.TableName;
            primaryKeyConstraint.TableName = table.TableName;
            primaryKeyConstraint.IsClustered = false;
            primaryKeyConstraint.ColumnNames = new String[] { "RepositoryGuid" };

            PrimaryOrUniqueKeyConstraintType uniqueKeyConstraint1 = new PrimaryOrUniqueKeyConstraintType(_dbConfig, false);
            uniqueKeyConstraint1.ConstraintName = "UK1_" + table.TableName;
            uniqueKeyConstraint1.TableName = table.TableName;
            uniqueKeyConstraint1.IsClustered = false;
            uniqueKeyConstraint1.ColumnNames = new String[] { "UNCPath" };
            PrimaryOrUniqueKeyConstraintType uniqueKeyConstraint2 = new PrimaryOrUniqueKeyConstraintType(_dbConfig, false);
            uniqueKeyConstraint2.ConstraintName = "UK2_" + table.TableName;
            uniqueKeyConstraint2.TableName = table.TableName;
            uniqueKeyConstraint2.IsClustered = false;
            uniqueKeyConstraint2.ColumnNames = new String[] { "Title" };

            table.AddConstraint(primaryKeyConstraint);
            table.AddConstraint(uniqueKeyConstraint1);
            table.AddConstraint(uniqueKeyConstraint2);

            return CreateTable(table);
        }

        private string CreateTable_EnumDescriptions()
        {
            TableDefinitionType table = new TableDefinitionType();
            table.Catalog = null;
            table.Schema = null;
            table.TableName = "EnumDescriptions";

            ColumnDefinitionType col = null;
            col = new ColumnDefinitionType("ConnectionGuid", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("CatalogName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("SchemaName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("TableName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("ColumnName", "nvarchar", 1000, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("Value", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);
            col = new ColumnDefinitionType("Description", "nvarchar", 100, 0, false, null, false);
            table.AddColumn(col);

            PrimaryOrUniqueKeyConstraintType uniqueKeyConstraint = new PrimaryOrUniqueKeyConstraintType(_dbConfig, false);
            uniqueKeyConstraint.ConstraintName = "UK1_" + table.TableName;
            uniqueKeyConstraint.TableName = table.TableName;
            uniqueKeyConstraint.IsClustered = false;
            uniqueKeyConstraint.ColumnNames = new String[] { "ConnectionGuid", "CatalogName", "SchemaName", "TableName", "ColumnName", "Value" };

            table.AddConstraint(uniqueKeyConstraint);

            return CreateTable(table);
        }

        internal static void SaveLicenseKeyForPlugInInLocalRepository (string plugInGUID, string licenseKey)
        {
            TorlaTra.DataObjects.UserSettingsDOType userSettingsDO = new DataObjects.UserSettingsDOType();
            userSettingsDO.UserID = TorlaTra.DataObjects.GlobalData.WindowsUserName;
            userSettingsDO.SettingID = GetLicenseKeySettingIdForPlugGuid(plugInGUID);
            userSettingsDO.Value = licenseKey;

            TorlaTra.DataObjects.GlobalData.LocalSysDbManager.SaveUserSettings(userSettingsDO);
        }

        internal static string GetLicenseKeyForPlugInFromLocalRepository(string plugInGUID)
        {
            string settingId = GetLicenseKeySettingIdForPlugGuid(plugInGUID);

            DataObjects.UserSettingsDOType[] userSettings =
                TorlaTra.DataObjects.GlobalData.LocalSysDbManager.GetUserSettings(settingId, null, TorlaTra.DataObjects.GlobalData.WindowsUserName);

            if ((userSettings == null) || (userSettings.Length == 0))
                return string.Empty;
            else
                return userSettings[0].Value;
        }

        static string GetLicenseKeySettingIdForPlugGuid(string plugInGUID)
        {
            int settingId = -1;
            if ("ba0310c5-6ee0-4114-ad2b-933ae12ec84b".Equals(plugInGUID))
                settingId = (int)TorlaTra.DataObjects.SettingID.OracleLicenseKey;
            else if ("6c900562-d74c-476d-bbac-ea80f1cba933".Equals(plugInGUID))
                settingId = (int)TorlaTra.DataObjects.SettingID.MySQLLicenseKey;
            else if ("98ed16fb-c513-4935-ab7e-c1cedb0eb37a".Equals(plugInGUID))
                settingId = (int)TorlaTra.DataObjects.SettingID.PostgreSQLLicenseKey;
            else if ("e38544b5-f4fc-4b26-bce9-12359df45138".Equals(plugInGUID))
                settingId = (int)TorlaTra.DataObjects.SettingID.IBMDB2LicenseKey;
            else if ("e1256dd8-3076-452c-a496-5c7a0d125ba1".Equals(plugInGUID))
                settingId = (int)TorlaTra.DataObjects.SettingID.AccessLicenseKey;
            else if ("c15d16e7-12e1-4977-9c12-8f618df14b1e".Equals(plugInGUID))
                settingId = (int)TorlaTra.DataObjects.SettingID.SQLServerLicenseKey;

            //We need to convert the final string to string, since this combined string is used as the lookup key, and it is of type string
            return settingId.ToString() + "," + 
                TorlaTra.DataObjects.GlobalData.MajorVersion.ToString()
                + "," + TorlaTra.DataObjects.GlobalData.MinorVersion.ToString() + "," +
                ((int)TorlaTra.DataObjects.GlobalData.Edition).ToString() + "," +
                ((int)TorlaTra.DataObjects.GlobalData.ReleaseType).ToString();
        }

#endregion

#region "Overriden methods"

        public override DbConnection GetConnection()
        {
            DbConnection connection = null;

            if (_connectionParams.DataSourceType == DataSourceEnumType.MicrosoftSqlServer)
                connection = new SqlConnection(_connectionParams.ConnectionString);
            else if (_connectionParams.DataSourceType == DataSourceEnumType.SQLite)
            {
                connection = new System.Data.SQLite.SQLiteConnection(_connectionParams.ConnectionString);

                if (_isLocalRepository)
                    ((System.Data.SQLite.SQLiteConnection)connection).SetPassword(NonUIConstants.LOCAL_SQLITE_ENC_KEY);
                else
                    ((System.Data.SQLite.SQLiteConnection)connection).SetPassword(NonUIConstants.SHARED_SQLITE_ENC_KEY);
            }
  
            return connection;
        }

        #region "SchemaGroups"

        internal List<DataObjects.SchemaGroupDOType> GetAllSchemaGroups()
        {
            DataTable dataTable = GetAllSchemaGroupsAsDataTable();

            return new List<DataObjects.SchemaGroupDOType>(CreateDOs<DataObjects.SchemaGroupDOType>(dataTable));
        }

        internal DataTable GetAllSchemaGroupsAsDataTable()
        {
            string sqlCmd = "SELECT * FROM SchemaGroups ORDER BY Name";
            SQLStatementType sqlStmtType = new SQLStatementType(sqlCmd);

            return ExecuteSQL(sqlStmtType);
        }

        //Primary Key is the SchemaGroupGuid
        //if it blank then Add else update
        internal bool SaveSchemaGroup(DataObjects.SchemaGroupDOType _schemaGroupDO)
        {
            if (string.IsNullOrEmpty(_schemaGroupDO.SchemaGroupGuid))
                return AddSchemaGroup(_schemaGroupDO);
            else
                return UpdateSchemaGroup(_schemaGroupDO);
        }

        internal bool AddSchemaGroup(DataObjects.SchemaGroupDOType schemaGroupDO)
        {
            string insertSQL = GetInsertSQL(null, null, "SchemaGroups");

            object[] parameters = new object[3];
            int i = 0;
            schemaGroupDO.SchemaGroupGuid = Guid.NewGuid().ToString();
            parameters[i++] = schemaGroupDO.SchemaGroupGuid;
            parameters[i++] = schemaGroupDO.Name;
            parameters[i++] = schemaGroupDO.ParentSchemaGroupGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(insertSQL, parameters);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal bool UpdateSchemaGroup(DataObjects.SchemaGroupDOType schemaGroupDO)
        {
            string[] parameters = new string[] { "SchemaGroupGuid" };

            string updateSQL = GetUpdateSQL(null, null, "SchemaGroups", parameters);

            object[] values = new object[3];

            int i = 0;
            values[i++] = schemaGroupDO.Name;
            values[i++] = schemaGroupDO.ParentSchemaGroupGuid;
            values[i++] = schemaGroupDO.SchemaGroupGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(updateSQL, values);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;

        }

        internal bool DeleteSchemaGroup(string schemaGroupGuid)
        {
            string[] parameters = new string[] { "SchemaGroupGuid" };

            string deleteSQL = GetDeleteSQL(null, null, "SchemaGroups", parameters);

            object[] values = new object[1];
            int i = 0;

            values[i++] = schemaGroupGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(deleteSQL, values);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal DataObjects.SchemaGroupMembersDOType GetSchemaGroupMembershipDetailsForMember
            (string connectionGuid, string catalogName, string schemaName)
        {
            DataTable dataTable = GetSchemaGroupMembershipDetailsForMemberAsDataTable(connectionGuid, catalogName, schemaName);

            if (dataTable.Rows.Count == 0)
                return null;

            return CreateDO<DataObjects.SchemaGroupMembersDOType>(dataTable.Rows[0]);
        }

        DataTable GetSchemaGroupMembershipDetailsForMemberAsDataTable
            (string connectionGuid, string catalogName, string schemaName)
        {
            string[] parameters = new string[] { "ConnectionGuid", "CatalogName", "SchemaName" };

            string selectSQL = GetSelectSQL(null, null, "SchemaGroupMembers", parameters);
            object[] values = new object[3];
            int i = 0;
            values[i++] = connectionGuid;
            values[i++] = SetEmptyIfNull(catalogName);
            values[i++] = SetEmptyIfNull(schemaName);

            SQLStatementType sqlStmtType = new SQLStatementType(selectSQL, values);

            return ExecuteSQL(sqlStmtType);
        }

        internal DataObjects.SchemaGroupMembersDOType[] GetMembersInSchemaGroup(string schemaGroupGuid)
        {
            DataTable dataTable = GetMembersInSchemaGroupAsDataTable(schemaGroupGuid);

            return CreateDOs<DataObjects.SchemaGroupMembersDOType>(dataTable);
        }

        DataTable GetMembersInSchemaGroupAsDataTable(string schemaGroupGuid)
        {
            string[] parameters = new string[] { "SchemaGroupGuid" };

            string selectSQL = GetSelectSQL(null, null, "SchemaGroupMembers", parameters);
            object[] values = new object[1];
            int i = 0;
            values[i++] = schemaGroupGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(selectSQL, values);

            return ExecuteSQL(sqlStmtType);
        }

        internal bool SaveSchemaGroupMember(DataObjects.SchemaGroupMembersDOType schemaGroupMembersDO)
        {
            string[] parameters = new string[] { "ConnectionGuid", "CatalogName", "SchemaName" };

            object[] values = new  object[3];
            values[0] = schemaGroupMembersDO.ConnectionGuid;
            values[1] = SetEmptyIfNull(schemaGroupMembersDO.CatalogName);
            values[2] = SetEmptyIfNull(schemaGroupMembersDO.SchemaName);
            
            string selectSQL = GetSelectSQL(null, null, "SchemaGroupMembers", parameters);

            DataTable dataTable = ExecuteSelectSQL(selectSQL, values);

            if ((dataTable != null) && (dataTable.Rows.Count > 0))
                return UpdateSchemaGroupMembershipForMember(schemaGroupMembersDO);
            else
                return AddSchemaGroupMember(schemaGroupMembersDO);
        }
        
        internal bool AddSchemaGroupMember(DataObjects.SchemaGroupMembersDOType schemaGroupMembersDO)
        {
            string insertSQL = GetInsertSQL(null, null, "SchemaGroupMembers");

            object[] parameters = new object[4];
            int i = 0;
            parameters[i++] = schemaGroupMembersDO.ConnectionGuid;
            parameters[i++] = SetEmptyIfNull(schemaGroupMembersDO.CatalogName);
            parameters[i++] = SetEmptyIfNull(schemaGroupMembersDO.SchemaName);
            parameters[i++] = schemaGroupMembersDO.SchemaGroupGuid;
            
            SQLStatementType sqlStmtType = new SQLStatementType(insertSQL, parameters);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

        internal bool UpdateSchemaGroupMembershipForMember(DataObjects.SchemaGroupMembersDOType schemaGroupMembersDO)
        {
            string[] parameters = new string[] { "ConnectionGuid" , "CatalogName", "SchemaName"};

            string updateSQL = GetUpdateSQL(null, null, "SchemaGroupMembers", parameters);

            object[] values = new object[4];

            int i = 0;

            values[i++] = schemaGroupMembersDO.SchemaGroupGuid;
            values[i++] = schemaGroupMembersDO.ConnectionGuid;
            values[i++] = SetEmptyIfNull(schemaGroupMembersDO.CatalogName);
            values[i++] = SetEmptyIfNull(schemaGroupMembersDO.SchemaName);
            
            SQLStatementType sqlStmtType = new SQLStatementType(updateSQL, values);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;

        }

        internal bool DeleteAllSchemaGroupMembersForSchemaGroup(string schemaGroupGuid)
        {
            string[] parameters = new string[4] { "SchemaGroupGuid", null, null, null };

            string deleteSQL = GetDeleteSQL(null, null, "SchemaGroupMembers", parameters);

            object[] values = new object[1];
            int i = 0;

            values[i++] = schemaGroupGuid;

            SQLStatementType sqlStmtType = new SQLStatementType(deleteSQL, values);

            ExecuteSQL(sqlStmtType);

            return (sqlStmtType.RecordsImpacted > 0) ? true : false;
        }

#endregion

        private string SetEmptyIfNull(string inStr, bool toUpper = false)
        {
            if (inStr == null)
                return string.Empty;
            else
            {
                if (toUpper == false)
                    return inStr;
                else
                    return inStr.ToUpper();
            }
        }

        DataTable GetTableColumns(string catalog, string schema, string tableName)
        {
            DataTable columnsUnsorted = null;
            using (System.Data.SQLite.SQLiteConnection connection = (System.Data.SQLite.SQLiteConnection)GetConnection())
            {
                connection.Open();

                string[] dataTypesFieldCriteria = new string[] { null, null, tableName, null };
                columnsUnsorted = connection.GetSchema("Columns", dataTypesFieldCriteria);
            }

            //Now create a new DataTable whose Row Collection contains the required rows in an incresing order of keys
            DataTable columnsSorted = columnsUnsorted.Clone(); //Copy structure of input table

            Dictionary<int, DataRow> columnsDictionary = new Dictionary<int, DataRow>(columnsUnsorted.Rows.Count);
            foreach (DataRow columnRow in columnsUnsorted.Rows)
            {
                object ordinalPos = TorlaTra.Public.Utils.Field(columnRow, "ORDINAL_POSITION");
                columnsDictionary.Add(Convert.ToInt32(ordinalPos), columnRow);
            }

            for (int i = 0; i < columnsUnsorted.Rows.Count; i++)
            {
                DataRow columnRow = columnsDictionary[i];
                columnsSorted.ImportRow(columnRow);
            }

            return columnsSorted;
        }

        public override TableDefinitionType GetTableDefinition(string catalog, string schema, string tableName)
        {
            DataTable columns = GetTableColumns(catalog, schema, tableName);

            IDictionary<int, DataRow> columnInfo = new Dictionary<int, DataRow>(columns.Rows.Count);
            foreach (DataRow row in columns.Rows)
            {
                object ordinalPosObj = TorlaTra.Public.Utils.Field(row, "ORDINAL_POSITION");
                columnInfo.Add(Convert.ToInt32(ordinalPosObj), row);
            }

            //Construct a table definition
            List<ColumnDefinitionType> colDefs = new List<ColumnDefinitionType>(columns.Rows.Count);
            for (int i = 0; i < columns.Rows.Count; i++)
            {
                DataRow colRow = columnInfo[i];

                ColumnDefinitionType columnDef = new ColumnDefinitionType();
                colDefs.Add(columnDef);

                columnDef.ColumnName = Convert.ToString(TorlaTra.Public.Utils.Field(colRow, "COLUMN_NAME"));
                columnDef.DataTypeName = Convert.ToString(TorlaTra.Public.Utils.Field(colRow, "DATA_TYPE"));
                try
                {
                    columnDef.MaxSize = Convert.ToInt64(TorlaTra.Public.Utils.Field(colRow, "CHARACTER_MAXIMUM_LENGTH"));
                    columnDef.DecimalDigits = 0;
                }
                catch (System.Exception)
                {
                    columnDef.MaxSize = Convert.ToInt64(TorlaTra.Public.Utils.Field(colRow, "NUMERIC_PRECISION"));
                    columnDef.DecimalDigits = Convert.ToInt32(TorlaTra.Public.Utils.Field(colRow, "NUMERIC_SCALE"));
                }
                columnDef.IsNullable = (Convert.ToString(TorlaTra.Public.Utils.Field(colRow, "IS_NULLABLE")) == "YES") ? true : false;
                if (TorlaTra.Public.Utils.Field(colRow, "COLUMN_DEFAULT") != null)
                    columnDef.DefaultValue = Convert.ToString(TorlaTra.Public.Utils.Field(colRow, "COLUMN_DEFAULT"));
                columnDef.Description = GetColumnComments(catalog, schema, tableName);
                columnDef.OrdinalPosition = Convert.ToInt64(TorlaTra.Public.Utils.Field(colRow, "ORDINAL_POSITION"));
            }

            TableDefinitionType tableDef = new TableDefinitionType(catalog, schema, tableName, colDefs);
            return tableDef;
        }

        string GetColumnComments(string schema, string tableName, string columnName)
        {
            return null;
        }

        public override string GenerateCreateTableSQL(TableDefinitionType tableDefinition)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("CREATE TABLE " + GetFullyQualifiedTableName(tableDefinition.Catalog, tableDefinition.Schema,
                tableDefinition.TableName));
            sb.Append("(");
            bool firstCol = true;
            foreach (ColumnDefinitionType col in tableDefinition.ColumnDefinitions)
            {
                if (!firstCol)
                    sb.Append(",");
                else
                    firstCol = false;

                string colStr = GetColumnDefAsString(col);
                sb.Append(colStr);
            }

            //Conditional constraints are not supported, other than foreign keys, and we dont support them anyway
            //Constraints other than Primary Key and Unique key are not supported. But the Apps never uses them
            if ((tableDefinition.TableConstraints != null) && (tableDefinition.TableConstraints.Count > 0))
            {
                foreach (TableConstraintType constraint in tableDefinition.TableConstraints)
                {
                    if ((constraint.ConstraintType == ConstraintTypeEnum.PrimaryKey) || (constraint.ConstraintType == ConstraintTypeEnum.UniqueKey))
                    {
                        PrimaryOrUniqueKeyConstraintType primaryOrUniqueKeyConstraint = (PrimaryOrUniqueKeyConstraintType)constraint;

                        sb.Append(", ");
                        sb.Append(GeneratePrimaryOrUniqueKeyConstraintSQL(primaryOrUniqueKeyConstraint));
                    }
                }
            }

            sb.Append(")");

            return sb.ToString();
        }

        private string GetColumnDefAsString(ColumnDefinitionType columnDefinition)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(_dbConfig.IdentifierPrefix + columnDefinition.ColumnName + _dbConfig.IdentifierSuffix);

            sb.Append(_dbConfig.IdentifierPrefix + columnDefinition.DataTypeName + _dbConfig.IdentifierSuffix);

            if (columnDefinition.MaxSize > 0) //Even varchar(max) will give max value in MaxSize
            {
                sb.Append("(");
                sb.Append(columnDefinition.MaxSize.ToString());
                if (columnDefinition.DecimalDigits > 0)
                    sb.Append(("," + columnDefinition.DecimalDigits));
                sb.Append(")");
            }

            if (columnDefinition.IsNullable)
                sb.Append(" NULL ");
            else
                sb.Append(" NOT NULL ");

            if (columnDefinition.IsIdentity)
                sb.Append("IDENTITY (" + columnDefinition.IdentitySeed.ToString() + ", " + columnDefinition.IdentityIncrement + ")");

            if (!columnDefinition.IsCaseSensitive)
                sb.Append(" collate nocase");

            return sb.ToString();
        }


        private StringBuilder GeneratePrimaryOrUniqueKeyConstraintSQL(PrimaryOrUniqueKeyConstraintType constraint)
        {
            //See http://msdn.microsoft.com/en-us/library/ms174979(SQL.90).aspx
            //http://www.firebirdsql.org/manual/isql-create-table.html for definition of constraints
            StringBuilder sb = new StringBuilder();

            sb.Append("CONSTRAINT " + _dbConfig.IdentifierPrefix + constraint.ConstraintName + _dbConfig.IdentifierSuffix);
            if (constraint.ConstraintType == ConstraintTypeEnum.PrimaryKey)
                sb.Append(" PRIMARY KEY ");
            else
                sb.Append(" UNIQUE ");

            if (constraint.IsClustered == true)
                sb.Append(" CLUSTERED ");

            sb.Append("(");
            int i = 1;
            foreach (string colName in constraint.ColumnNames)
            {
                if (i > 1)
                    sb.Append(",");

                sb.Append(_dbConfig.IdentifierPrefix + colName + _dbConfig.IdentifierSuffix);

                if ((constraint.IsAscending != null) && (constraint.IsAscending[i - 1] == false))
                    sb.Append(" DESC");
                else
                    sb.Append(" ASC");

                i++;
            }
            sb.Append(")");

            return sb;
        }

        public override List<ListOfColumnsDOType> GetTableColumnsEx(string catalog, string schema, string tableName,
            string columnNamePattern = null, bool populateOnlyColumnNames = false)
        {
            DataTable dataTable = GetTableColumns(catalog, schema, tableName);
            if ((dataTable == null) || (dataTable.Rows.Count == 0))
                return null;

            List<ListOfColumnsDOType> listOfColumnsDO = new List<ListOfColumnsDOType>(dataTable.Rows.Count);
            foreach (DataRow dr in dataTable.Rows)
            {
                ListOfColumnsDOType columnDO = new ListOfColumnsDOType();
                listOfColumnsDO.Add(columnDO);

                columnDO.ColumnName = Convert.ToString(dr["COLUMN_NAME"]);
                columnDO.OrdinalPosition = Convert.ToInt32(dr["ORDINAL_POSITION"]);
                columnDO.HasDefault = Convert.ToBoolean(dr["COLUMN_HASDEFAULT"]);
                if (columnDO.HasDefault)
                    columnDO.DefaultValue = Convert.ToString(dr["COLUMN_DEFAULT"]);
                if (dr["COLUMN_FLAGS"] != DBNull.Value)
                    columnDO.ColumnFlags = Convert.ToInt64(dr["COLUMN_FLAGS"]);
                columnDO.IsNullable = Convert.ToBoolean(dr["IS_NULLABLE"]);
                columnDO.DataType = Convert.ToString(dr["DATA_TYPE"]);
                columnDO.TypeGuid = Convert.ToString(dr["TYPE_GUID"]);
                if (dr["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value)
                    columnDO.CharacterMaxLength = Convert.ToInt64(dr["CHARACTER_MAXIMUM_LENGTH"]);
                if (dr["CHARACTER_OCTET_LENGTH"] != DBNull.Value)
                    columnDO.CharacterOctetLength = Convert.ToInt64(dr["CHARACTER_OCTET_LENGTH"]);
                if (dr["NUMERIC_PRECISION"] != DBNull.Value)
                    columnDO.NumericPrecision = Convert.ToInt64(dr["NUMERIC_PRECISION"]);
                if (dr["NUMERIC_SCALE"] != DBNull.Value)
                    columnDO.NumericScale = Convert.ToInt64(dr["NUMERIC_SCALE"]);
                if (dr["DATETIME_PRECISION"] != DBNull.Value)
                    columnDO.DateTimePrecision = Convert.ToInt64(dr["DATETIME_PRECISION"]);
                columnDO.Description = Convert.ToString(dr["DESCRIPTION"]);
                columnDO.IsPrimaryKey = Convert.ToBoolean(dr["PRIMARY_KEY"]);
                columnDO.EDMType = Convert.ToString(dr["EDM_TYPE"]);
                columnDO.IsAutoIncrement = Convert.ToBoolean(dr["AUTOINCREMENT"]);
                columnDO.IsUnique = Convert.ToBoolean(dr["UNIQUE"]);

                columnDO.TypeName = columnDO.DataType; //Initial estimate
                columnDO.NetDataType = columnDO.DataType;
            }

            return listOfColumnsDO;
        }

        public override int GetExecutionTimeOut()
        {
            return TorlaTra.DataObjects.GlobalData.ExecutionTimeOut;
        }

        public override Solvofen.Shared.IndexDO GetPrimaryKeys (String catalog, String schema, String tableName)
        {
            Solvofen.Shared.IndexDO primaryKeyIndex = null;
            List<Solvofen.Shared.IndexDO> indexes = GetIndexesEx(catalog, schema, tableName);

            foreach (Solvofen.Shared.IndexDO index in indexes)
            {
                if (index.IsPrimary)
                {
                    primaryKeyIndex = index;
                    break;
                }
            }

            return primaryKeyIndex;
        }

        internal List<Solvofen.Shared.IndexDO> GetIndexesEx(string catalog, string schema, string tableName)
        {
            DataTable indexes = GetIndexes(catalog, schema, tableName);

            List<Solvofen.Shared.IndexDO> indexDOs = new List<Solvofen.Shared.IndexDO>(indexes.Rows.Count);

            foreach (DataRow indexRow in indexes.Rows)
            {
                Solvofen.Shared.IndexDO indexDO = new Solvofen.Shared.IndexDO (GetColumnNamePrefix(), GetColumnNameSuffix ());
                indexDOs.Add(indexDO);

                indexDO.Catalog = catalog;
                indexDO.Schema = schema;
                indexDO.TableName = tableName;
                indexDO.IndexName = Convert.ToString(TorlaTra.Public.Utils.Field(indexRow, "INDEX_NAME"));
                indexDO.IsPrimary = Convert.ToBoolean(TorlaTra.Public.Utils.Field(indexRow, "PRIMARY_KEY"));
                indexDO.IsUnique = Convert.ToBoolean(TorlaTra.Public.Utils.Field(indexRow, "UNIQUE"));

                DataTable indexColumns = GetIndexColumns(catalog, schema, tableName, indexDO.IndexName);
                foreach (DataRow indexColumn in indexColumns.Rows)
                {
                    Solvofen.Shared.IndexField iField = new Solvofen.Shared.IndexField();
                    iField.ColumnName = Convert.ToString(TorlaTra.Public.Utils.Field(indexColumn, "COLUMN_NAME"));
                    iField.OrdinalPosition = Convert.ToInt64(TorlaTra.Public.Utils.Field(indexColumn, "ORDINAL_POSITION"));
                    indexDO.AddIndexField(iField);
                }
            }

            return indexDOs;
        }

        private DataTable GetIndexes(string catalog, string schema, string tableName)
        {
            DataTable indexes = null;
            using (System.Data.SQLite.SQLiteConnection connection = (System.Data.SQLite.SQLiteConnection)GetConnection())
            {
                string[] dataTypesFieldCriteria = new string[] { null, null, tableName, null };
                indexes = connection.GetSchema("Indexes", dataTypesFieldCriteria);
            }

            return indexes;
        }

        private DataTable GetIndexColumns(string catalog, string schema, string tableName, string indexName)
        {
            DataTable indexColumns = null;
            using (System.Data.SQLite.SQLiteConnection connection = (System.Data.SQLite.SQLiteConnection)GetConnection())
            {
                string[] dataTypesFieldCriteria = new string[] { null, null, tableName, indexName };
                indexColumns = connection.GetSchema("IndexColumns", dataTypesFieldCriteria);
            }

            return SortListOfColumnsInIndexByOrdinalPos(indexColumns);
        }

        //Since we need to add the Indexes in DisplayIndex ASC order, we need to arrange it so, wont hinder the DataAccess layer logic
        private static DataTable SortListOfColumnsInIndexByOrdinalPos(DataTable listOfColumnsInIndex)
        {
            DataTable listOfColumnsInIndexSorted = listOfColumnsInIndex.Clone(); //Copy structure of input table

            int[] ordinalPositions = new int[listOfColumnsInIndex.Rows.Count];
            Dictionary<int, DataRow> dict = new Dictionary<int, DataRow>(listOfColumnsInIndex.Rows.Count);
            int j = 0;
            foreach (DataRow indexRec in listOfColumnsInIndex.Rows)
            {
                int ordinalPosn = (Int32)TorlaTra.Public.Utils.Field(indexRec, "ORDINAL_POSITION");
                ordinalPositions[j] = ordinalPosn;
                dict.Add(ordinalPosn, indexRec);

                j++;
            }

            Array.Sort(ordinalPositions);
            foreach (int ordPos in ordinalPositions)
            {
                DataRow dr = dict[ordPos];
                listOfColumnsInIndexSorted.ImportRow(dr);
            }

            return listOfColumnsInIndexSorted;
        }

        internal static string GetConnectionString (Solvofen.Shared.ConnectionParamsType cp, bool forDisplay = true)
        {
            StringBuilder connString = new StringBuilder();
            connString.Append("Data Source=" + cp.FilePath + ";");

            if (forDisplay)
                return connString.ToString();

            if (!string.IsNullOrEmpty(cp.Password))
                connString.Append("Password=" + cp.Password + ";");

            return connString.ToString();
        }


        public override bool IsFromClauseRequiredInDeleteStatement ()
        {
            return true;
        }

        public override DbCommandBuilder GetCommandBuilder ()
        {
            return new System.Data.SQLite.SQLiteCommandBuilder();
        }

        public override DbDataAdapter GetDbDataAdapter(IDbCommand selectCommand)
        {
            return new System.Data.SQLite.SQLiteDataAdapter(selectCommand as System.Data.SQLite.SQLiteCommand);
        }

#endregion

    }
}
