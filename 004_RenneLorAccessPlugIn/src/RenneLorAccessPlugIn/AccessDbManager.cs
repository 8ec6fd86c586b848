/*
 * Implements the Access-specific database manager on top of RenneLorBaseDbManager. Metadata is
 * read from OleDb schema tables, while table and column properties, passwords and compaction go
 * through DAO, ADOX, ADODB and JRO COM objects. Most readers open a fresh connection through
 * GetConnection, read one schema table, close it, and then reshape the rows into data objects:
 * tables sorted by name, and columns and index fields sorted by ordinal position.
 * GetTableColumnsEx adds primary-key flags, type names resolved through the cached provider type
 * table, and auto-increment flags from DAO field attributes. EditTable diffs the stored columns
 * against a new definition and runs one ALTER TABLE per change, with description updates before
 * and after. The openInExclusiveMode flag is state shared between ChangePassword and
 * GetConnection.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Access.Dao;
using TorlaTra.Public;
using Solvofen.Shared;

namespace RenneLorAccessPlugIn
{
    /// <summary>
    /// All db related code is here
    /// </summary>
    internal class AccessDbManager : RenneLorBaseDbManager
    {
        private const string DOT = ".";
        private const string DOT_MDB = ".mdb";
        /// <summary>
        /// Pieces that CreateNewDatabase and CompactDatabase join into a provider connection string
        /// for a new file. JET_ENGINE_TYPE goes last and carries no trailing semicolon.
        /// </summary>
        private const string  PROVIDER_EQUALS = "Provider=";
        private const string DATASOURCE_EQUALS = "Data Source=";
        private const string JET_ENGINE_TYPE = "Jet OLEDB:Engine Type=5";

        /// <summary>
        /// Provider name used only when building strings for new or compacted files; the normal
        /// connection string comes from the connection parameters.
        /// </summary>
        private const string ACCESS_DOTNET_PROVIDER = "Microsoft.ACE.OLEDB.12.0";

        /// <summary>
        /// Appended verbatim to the stored connection string by GetConnection. It begins with its
        /// own semicolon so that it forms a separate key.
        /// </summary>
        private const string OPEN_EXCLUSIVE_MODE = ";Mode=12"; 

        /// <summary>
        /// Read on every GetConnection call. ChangePassword sets it and clears it in a finally
        /// block, so only connections opened during its statement carry the exclusive suffix.
        /// </summary>
        private bool openInExclusiveMode;

        #region Constructor
        /// <summary>
         /// Sets up the database configuration
         /// </summary>
        private void SetupDbConfig()
        {
            // Advertises which features this manager supports. Identifiers are wrapped in square
            // brackets, and parameters are written as @p with their position appended.
            DbConfig.SupportsStoredProcedures = true;
            DbConfig.SupportsTableComments = true;
            DbConfig.SupportsColumnComments = true;
            DbConfig.SupportsAddingTableColumn = true;
            DbConfig.SupportsEditingTableColumn = true;
            DbConfig.SupportsDeletingTableColumn = true;
            DbConfig.SupportsRenameTable = true;
            DbConfig.SupportsTruncateTable = true;
            DbConfig.SupportsChangeDatabasePassword = true;
            DbConfig.SupportsRepairDatabase = true;
            DbConfig.SupportsCompactDatabase = true;
            DbConfig.IdentifierPrefix = "[";
            DbConfig.IdentifierSuffix = "]";
            DbConfig.SqlParameterMarker = "@p";
            DbConfig.AppendSQLParameterPosition = true;
        }

        /// <summary>
        /// Kept here so the DAO, ADOX and JRO paths can read FilePath, Password and
        /// ConnectionString directly. It is the same object the base constructor receives.
        /// </summary>
        private ConnectionParamsType _connectionParams = null;

        /// <summary>
        /// Passes a fresh DbConfigType to the base and then fills it in SetupDbConfig, so the
        /// capability flags are set by the time construction finishes.
        /// </summary>
        internal AccessDbManager(ConnectionParamsType cp):base(cp, new DbConfigType(),null)
        {
            _connectionParams = cp;
            SetupDbConfig();
        }

        internal ConnectionParamsType ConnectionParams { get { return _connectionParams; } }
        #endregion


        #region GetConnection
        /// <summary>
        /// Creates and opens a connection. Tries three times if needed before giving up
        /// </summary>
        /// <returns></returns>
        public override DbConnection GetConnection()
        {
            const int MAX_TIMES_TO_TRY_CONNECTION = 3;

            int i = 0;
            // Cleared first so that an error from an earlier call does not bring up the error
            // dialog at the end of this one.
            this.LastErrorMessage = string.Empty;
            OleDbConnection conn = null;

            // The exclusive suffix is added once, outside the loop, so all three attempts use the
            // same string.
            string connString = _connectionParams.ConnectionString;
            if (openInExclusiveMode)
            {
                connString = connString + OPEN_EXCLUSIVE_MODE;
            }

            // Repeats until a connection opens or three attempts have failed. Each failure waits
            // one second, so a database that never opens blocks the caller for about three seconds
            // before null comes back.
            while (i < MAX_TIMES_TO_TRY_CONNECTION && conn == null)
            {
                try
                {
                    conn = new OleDbConnection(connString);
                    conn.Open();
                    // Clears any message left by an earlier failed attempt, so a success on the
                    // second or third try shows no error.
                    this.LastErrorMessage = string.Empty;
                }
                catch (Exception e)
                {
                    LastErrorMessage = e.Message;

                    // Dropping the failed object keeps the loop condition true, so another attempt
                    // is made.
                    conn = null;

                    // Sleep Some time before trying again
                    System.Threading.Thread.Sleep(1000);
                }
                i++;
            }

            // Non-empty only when every attempt failed, because a successful open clears the
            // message.
            if (!string.IsNullOrEmpty(LastErrorMessage))
            {
                ShowMessage.ShowError(LastErrorMessage);
            }

            // Null after three failures. Callers are expected to test for null, as most schema
            // readers below do right inside their using block.
            return conn;
        }

        /// <summary>
        /// Static, so it needs no connection parameters. It builds a provider, data-source and
        /// engine-type string and lets ADOX create the file. Any exception is logged and reported
        /// as false.
        /// </summary>
        internal static bool CreateNewDatabase(string databaseName)
        {
            try
            {
                // For a databaseName of new.mdb the three parts join to Provider=…;Data
                // Source=new.mdb;Jet OLEDB:Engine Type=5, with the provider constant in the first
                // slot.
                string connString = PROVIDER_EQUALS + ACCESS_DOTNET_PROVIDER + ";";
                connString += DATASOURCE_EQUALS + databaseName + ";";
                connString += JET_ENGINE_TYPE;

                ADOX.Catalog catalog = new ADOX.Catalog();
                catalog.Create(connString);

                return true;
            }
            catch(Exception ex)
            {
                Utils.LogIt(ex);
            }

            return false;
        }
        #endregion

        #region Metadata related methods

        /// <summary>
        /// Turns the name-sorted rows from GetTables into table data objects. Descriptions, row
        /// counts and column lists are each optional, and both counts and columns cost extra
        /// queries per table.
        /// </summary>
        internal ListOfTablesDOType[] GetTablesEx(string catalog, string schema, 
            bool fillColumnDetails = true, bool fillRowCounts=true, bool getTableComments = true, string tableName = null)
        {
            DataTable listOfTables = GetTables(catalog, schema, tableName);
            // Null means no connection could be opened, which callers can tell apart from an empty
            // array for a database with no tables.
            if (listOfTables == null)
                return null;
            ListOfTablesDOType[] retVal = new ListOfTablesDOType[listOfTables.Rows.Count];

            int i = 0;

            foreach (DataRow dr in listOfTables.Rows)
            {
                ListOfTablesDOType tableDO = new ListOfTablesDOType();

                // The slot is filled before its fields, so every schema row yields exactly one
                // element even if a later step fails.
                retVal[i++] = tableDO;

                tableDO.CatalogName = Convert.ToString(dr["TABLE_CATALOG"]);
                tableDO.SchemaName = Convert.ToString(dr["TABLE_SCHEMA"]);
                tableDO.TableName = Convert.ToString(dr["TABLE_NAME"]);

                tableDO.TableDefinition = String.Empty;

                if (getTableComments)
                {
                    tableDO.Description = Convert.ToString(dr["DESCRIPTION"]); 
                }

                if (fillRowCounts)
                {
                    // A failing count query is recorded as zero rows instead of aborting the whole
                    // listing.
                    try
                    {
                        tableDO.NumberOfRows = ExecuteCountSQL(tableDO.CatalogName, tableDO.SchemaName, tableDO.TableName);
                    }
                    catch (Exception)
                    {
                        tableDO.NumberOfRows = 0;
                    }
                }

                if (fillColumnDetails)
                {
                    // Any failure while fetching or counting columns leaves NumberOfColumns at
                    // zero. The table entry itself is still returned.
                    try
                    {
                        tableDO.SetColumns(GetTableColumnsEx(tableDO.CatalogName,
                        tableDO.SchemaName,
                        tableDO.TableName));
                        tableDO.NumberOfColumns = tableDO.GetColumns().Count;
                    }
                    catch (Exception)
                    {
                        tableDO.NumberOfColumns = 0;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns Columns Details
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public override List<ListOfColumnsDOType> GetTableColumnsEx(string catalog, string schema, string tableName, string columnNamePattern = null, bool populateOnlyColumnNames = false)
        {
            // With a table name the rows arrive in ordinal order. With none, they span every table
            // unsorted. columnNamePattern is applied inside GetTableColumns as a case-insensitive
            // substring filter.
            DataTable columns = GetTableColumns(catalog, schema, tableName, columnNamePattern);

            if (columns == null)
            {
                return null;
            }

            


            // With a table name, primary keys are fetched once up front. With none, they are
            // fetched per row further down, because rows can belong to different tables. A
            // names-only request skips both.
            IndexDO primaryKeys = null;

            if (!populateOnlyColumnNames)
            {
                if (!string.IsNullOrEmpty(tableName))
                {
                    primaryKeys = GetPrimaryKeys(catalog, schema, tableName);
                }
            }



            List<ListOfColumnsDOType> retVal = new List<ListOfColumnsDOType>(columns.Rows.Count);

            foreach (DataRow dr in columns.Rows)
            {
                ListOfColumnsDOType columnDO = new ListOfColumnsDOType();
                retVal.Add(columnDO);

                columnDO.CatalogName = Convert.ToString(dr["TABLE_CATALOG"]);
                columnDO.SchemaName = Convert.ToString(dr["TABLE_SCHEMA"]);
                columnDO.TableName = Convert.ToString(dr["TABLE_NAME"]);

                columnDO.ColumnName = Convert.ToString(dr["COLUMN_NAME"]);

                if (!populateOnlyColumnNames)
                {
                    // Everything beyond the four name fields is read only for full details. A
                    // names-only list leaves these properties at their defaults and later gets
                    // only the auto-increment flag.
                    columnDO.OrdinalPosition = Convert.ToInt32(dr["ORDINAL_POSITION"]);

                    columnDO.HasDefault = Convert.ToBoolean(dr["COLUMN_HASDEFAULT"]);

                    if (columnDO.HasDefault)
                    {
                        // COLUMN_DEFAULT is read only when the provider reports a default, so a
                        // column without one gets null rather than an empty string.
                        columnDO.DefaultValue = Convert.ToString(dr["COLUMN_DEFAULT"]);
                    }
                    else
                    {
                        columnDO.DefaultValue = null;
                    }

                    columnDO.ColumnFlags = Convert.ToInt64(dr["COLUMN_FLAGS"]);

                    columnDO.IsNullable = Convert.ToBoolean(dr["IS_NULLABLE"]);
                    columnDO.DataType = Convert.ToString(dr["DATA_TYPE"]);
                    columnDO.TypeGuid = Convert.ToString(dr["TYPE_GUID"]);

                    // The DBNull checks leave a property at its default wherever the provider
                    // reports no length, precision, scale or description. For example, a text
                    // column has a character length but no numeric precision.
                    if (dr["CHARACTER_MAXIMUM_LENGTH"] != System.DBNull.Value)
                    {
                        columnDO.CharacterMaxLength = Convert.ToInt64(dr["CHARACTER_MAXIMUM_LENGTH"]);
                    }

                    if (dr["CHARACTER_OCTET_LENGTH"] != System.DBNull.Value)
                    {
                        columnDO.CharacterOctetLength = Convert.ToInt64(dr["CHARACTER_OCTET_LENGTH"]);
                    }

                    if (dr["NUMERIC_PRECISION"] != System.DBNull.Value)
                    {
                        columnDO.NumericPrecision = Convert.ToInt64(dr["NUMERIC_PRECISION"]);
                    }

                    if (dr["NUMERIC_SCALE"] != System.DBNull.Value)
                    {
                        columnDO.NumericScale = Convert.ToInt64(dr["NUMERIC_SCALE"]);
                    }

                    if (dr["DATETIME_PRECISION"] != System.DBNull.Value)
                    {
                        columnDO.DateTimePrecision = Convert.ToInt64(dr["DATETIME_PRECISION"]);
                    }

                    if (dr["DESCRIPTION"] != System.DBNull.Value)
                    {
                        columnDO.Description = Convert.ToString(dr["DESCRIPTION"]);
                    }

                    // IsPrimaryKey
                    columnDO.IsPrimaryKey = false;

                    // When columns are listed for all tables, primary keys are re-queried for each
                    // row, which opens one more connection per column.
                    if (string.IsNullOrEmpty(tableName))
                    {
                        primaryKeys = GetPrimaryKeys(columnDO.CatalogName, columnDO.SchemaName, columnDO.TableName);
                    }

                    if (primaryKeys != null)
                    {
                        // The comparison lower-cases both sides, so a key field named Id marks a
                        // column named ID.
                        foreach (IndexField indexField in primaryKeys.GetIndexFields())
                        {
                            if (indexField.ColumnName.ToLower().Equals(columnDO.ColumnName.ToLower()))
                            {
                                columnDO.IsPrimaryKey = true;
                                break;
                            }
                        }
                    }

                    string netDataType = string.Empty;

                    // A maximum length is passed only when the provider gave one, so
                    // GetDataTypeName can separate sized text and binary types from unsized ones.
                    if (dr["CHARACTER_MAXIMUM_LENGTH"] != System.DBNull.Value)
                    {
                        columnDO.TypeName = GetDataTypeName(columnDO.DataType,columnDO.CharacterMaxLength, out netDataType);
                    }
                    else
                    {
                        columnDO.TypeName = GetDataTypeName(columnDO.DataType, null, out netDataType);
                    }

                    // The .NET type name comes from the same provider type row that supplied
                    // TypeName, or from the last row whose native code matched.
                    columnDO.NetDataType = netDataType;
                }
            }

            // DAO is opened once for the whole list to set IsAutoIncrement. This runs even when
            // only names were requested.
            SetColumnProperties(retVal);
            
            return retVal;
        }

        /// <summary>
        /// Sets Column Properties from DAO
        /// </summary>
        /// <param name="listOfColumnsDOs"></param>
        /// <returns></returns>
        private bool SetColumnProperties(List<ListOfColumnsDOType> listOfColumnsDOs)
        {
            // Both COM references start as null so the finally block releases only what was
            // actually created.
            DBEngine dbEngine = null;
            Database db = null;

            try
            {
                dbEngine = new DBEngine();

                // The password goes into the DAO connect string only when one is set. The two
                // false arguments are DAO OpenDatabase's exclusive and read-only flags.
                if(string.IsNullOrEmpty(_connectionParams.Password)) 
                {
                    db = dbEngine.OpenDatabase(_connectionParams.FilePath);
                }
                else
                {
                    db = dbEngine.OpenDatabase(_connectionParams.FilePath,false,false,"MS Access;pwd=" + _connectionParams.Password);
                }

                foreach (ListOfColumnsDOType columnDO in listOfColumnsDOs)
                {
                    // Each column is looked up by its own table and column name, so a list
                    // spanning several tables works. A name DAO cannot find throws, which ends the
                    // loop and leaves later columns unflagged.
                    Field columnFld = db.TableDefs[columnDO.TableName].Fields[columnDO.ColumnName];
                    Property attributeProp = columnFld.Properties["Attributes"];

                    // Attributes is a bit mask. Any value with the dbAutoIncrField bit set gives a
                    // non-zero AND and flags the column, whatever other bits are present.
                    if ((Convert.ToInt32(attributeProp.Value) & (Int32)DAOFieldAttributeEnum.dbAutoIncrField) > 0)
                    {
                        columnDO.IsAutoIncrement = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.LogIt(ex);
            }
            finally
            {
                // The database is closed and released before the engine that opened it is
                // released.
                if (db != null)
                {
                    db.Close();
                    ReleaseComObject(db);
                }

                if (dbEngine != null)
                {
                    ReleaseComObject(dbEngine);
                }
            }

            // Returns true in every case; failures show up only in the log.
            return true;
        }

        /// <summary>
        /// Sets Column Properties from DAO
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="listOfColumnsDOs"></param>
        /// <returns></returns>
        private bool SetColumnProperties(string tableName, List<ColumnDefinitionType> listOfColumnsDOs)
        {
            // Same DAO walk as the overload above, but for column definitions of one named table,
            // and it sets IsIdentity. GetColumnDefsForExistingColumns uses it so EditTable can
            // compare identity flags.
            DBEngine dbEngine = null;
            Database db = null;

            try
            {
                dbEngine = new DBEngine();

                if(string.IsNullOrEmpty(_connectionParams.Password)) 
                {
                    db = dbEngine.OpenDatabase(_connectionParams.FilePath);
                }
                else
                {
                    db = dbEngine.OpenDatabase(_connectionParams.FilePath,false,false,"MS Access;pwd=" + _connectionParams.Password);
                }

                foreach (ColumnDefinitionType columnDef in listOfColumnsDOs)
                {
                    // Every definition is looked up in the single table passed in. An unknown
                    // column name throws, which stops the flags for the rest of the list.
                    Field columnFld = db.TableDefs[tableName].Fields[columnDef.ColumnName];
                    Property attributeProp = columnFld.Properties["Attributes"];

                    if ((Convert.ToInt32(attributeProp.Value) & (Int32)DAOFieldAttributeEnum.dbAutoIncrField) > 0)
                    {
                        columnDef.IsIdentity = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.LogIt(ex);
            }
            finally
            {
                if (db != null)
                {
                    db.Close();
                    ReleaseComObject(db);
                }

                if (dbEngine != null)
                {
                    ReleaseComObject(dbEngine);
                }
            }

            return true;
        }


        /// <summary>
        /// Built from GetTableColumnsEx rather than raw schema rows, so the result inherits
        /// resolved type names, primary-key detection and auto-increment flags.
        /// </summary>
        public override TableDefinitionType GetTableDefinition(string catalog, string schema, string tableName)
        {
            // The table rows are fetched only for the description read at the end.
            DataTable tables = GetTables(catalog, schema, tableName);
            List<ListOfColumnsDOType> listOfColumns =  GetTableColumnsEx(catalog, schema, tableName);

            List<ColumnDefinitionType> colDefs = new List<ColumnDefinitionType>(listOfColumns.Count);

            foreach (ListOfColumnsDOType columnDO in listOfColumns)
            {
                ColumnDefinitionType colDef = new ColumnDefinitionType();
                colDefs.Add(colDef);

                colDef.ColumnName = columnDO.ColumnName;
                // Precision types report their size in NumericPrecision and other types in
                // CharacterMaxLength. A column created as (18,4) gets MaxSize 18 and DecimalDigits
                // 4, while a length type of 50 gets MaxSize 50.
                colDef.MaxSize = IsPrecisionType(columnDO.TypeName) ? columnDO.NumericPrecision : columnDO.CharacterMaxLength;
                colDef.DecimalDigits = Convert.ToInt32(columnDO.NumericScale);
                colDef.DataTypeName = columnDO.TypeName;
                colDef.IsNullable = columnDO.IsNullable;
                colDef.DefaultValue = columnDO.DefaultValue;
                colDef.Description = columnDO.Description;
                colDef.OrdinalPosition = columnDO.OrdinalPosition;
                colDef.IsIdentity = columnDO.IsAutoIncrement;
            }

            TableDefinitionType retVal = new TableDefinitionType(catalog, schema, tableName, colDefs);
            // Rows[0] requires GetTables to have found the table, so a name that does not exist
            // throws here.
            retVal.Description = Convert.ToString(tables.Rows[0]["DESCRIPTION"]);
            return retVal;
        }

        /// <summary>
        /// Matches the name case-insensitively against the cached provider type rows and reports
        /// whether that row's CreateParameters mention precision. A null or unknown name gives
        /// false.
        /// </summary>
        private bool IsPrecisionType(string typeName)
        {
            foreach (DataRow dr in GetDataTypes().Rows)
            {
                if (typeName != null && typeName.Equals(Convert.ToString(dr["TypeName"]), StringComparison.CurrentCultureIgnoreCase))
                {
                    return Convert.ToString(Utils.Field(dr, "CreateParameters")).Contains("precision");
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a definition straight from raw schema rows, without primary-key or identity flags
        /// and without going through GetTableColumnsEx.
        /// </summary>
        public TableDefinitionType GetTableDefinitionOLD(string catalog, string schema, string tableName)
        {
            DataTable tables = GetTables(catalog, schema, tableName);
            DataTable columns = GetTableColumns(catalog, schema, tableName, null);

            // Convert to Dictionary For Faster Access
            Dictionary<int, DataRow> columnsDict = new Dictionary<int, DataRow>(columns.Rows.Count);

            // Rows are keyed by ordinal position so the loop below can read positions 1, 2, 3 in
            // order. This requires the positions to run from 1 to the row count with no gaps or
            // repeats, or Add or the lookup throws.
            foreach (DataRow dr in columns.Rows)
            {
                object ordinalPositionObj = Utils.Field(dr, "ORDINAL_POSITION");
                columnsDict.Add(Convert.ToInt32(ordinalPositionObj), dr);
            }

            List<ColumnDefinitionType> colDefs = new List<ColumnDefinitionType>(columns.Rows.Count);

            for (int i = 0; i < columns.Rows.Count; i++)
            {
                DataRow dr = columnsDict[i + 1];

                ColumnDefinitionType colDef = new ColumnDefinitionType();
                colDefs.Add(colDef);

                colDef.ColumnName = (string)Utils.Field(dr, "COLUMN_NAME");
                Int64 dataTypeCode = Convert.ToInt64(Utils.Field(dr, "DATA_TYPE"));

                object charMaxLenObj = null;

                // A length that cannot be converted is ignored. DecimalDigits is set to 0 only for
                // columns that have a length.
                try
                {
                    charMaxLenObj = Utils.Field(dr, "CHARACTER_MAXIMUM_LENGTH");

                    if (charMaxLenObj != null)
                    {
                        colDef.MaxSize = Convert.ToInt32(charMaxLenObj);
                        colDef.DecimalDigits = 0;
                    }
                }
                catch (Exception)
                {

                }

                string netDataType = string.Empty;
                colDef.DataTypeName = GetDataTypeName(dataTypeCode, charMaxLenObj, out netDataType);

                colDef.IsNullable = Convert.ToBoolean(Utils.Field(dr, "IS_NULLABLE"));

                // A default is copied only when the field yields a non-null value; otherwise
                // DefaultValue keeps its initial value.
                if (Utils.Field(dr, "COLUMN_DEFAULT") != null)
                {
                    colDef.DefaultValue = Convert.ToString(Utils.Field(dr, "COLUMN_DEFAULT"));
                }

                try
                {
                    colDef.Description = Convert.ToString(Utils.Field(dr, "DESCRIPTION"));
                }
                catch (Exception)
                {

                }

                colDef.OrdinalPosition = Convert.ToInt64(Utils.Field(dr, "ORDINAL_POSITION"));
            }

            TableDefinitionType retVal = new TableDefinitionType(catalog, schema, tableName, colDefs);
            retVal.Description = Convert.ToString(tables.Rows[0]["DESCRIPTION"]);
            return retVal;
        }

        /// <summary>
        /// Maps an OleDb DATA_TYPE code and an optional length to a provider type name, and returns
        /// the matching .NET type name through netDataType. Among cached type rows whose
        /// NativeDataType equals the code, the first whose ProviderDbType also equals it wins.
        /// Failing that, the first row with CreateParameters and a ColumnSize at least the length
        /// wins. If no row matches, a few binary and wide-character codes are mapped by hand;
        /// anything else returns null.
        /// </summary>
        private string GetDataTypeName(object dataTypeObj, object characterMaximumLength, out string netDataType)
        {
            string dataTypeName = null;
            netDataType = null;

            // Fills the shared dataTypes cache on first use, so later calls here and in
            // GetDataTypes reuse the same table.
            if (dataTypes == null)
            {
                dataTypes = GetDataTypes();
            }

            Int64 dataTypeCode = Convert.ToInt64(dataTypeObj);
            // -1 stands for no length given. It fails the sized-row test below, and it also fails
            // every fallback branch, since those need exactly 0 or a value above 0.
            Int64 charMaxLen = -1;

            if (characterMaximumLength != null)
            {
                // This is a direct unbox, so the caller must pass a boxed Int64. A boxed int would
                // raise InvalidCastException.
                charMaxLen = (Int64)characterMaximumLength;
            }

            foreach (DataRow dr in dataTypes.Rows)
            {
                // The unboxing casts require these type-table columns to hold exactly these CLR
                // types.
                string typeName = (string)Utils.Field(dr, "TypeName");
                string dataType = (string)Utils.Field(dr, "DataType");
                Int64 columnSize = (Int64)Utils.Field(dr, "ColumnSize");
                Int16 nativeDataType = (Int16)Utils.Field(dr, "NativeDataType");
                int paramDataType = (int)Utils.Field(dr, "ProviderDbType");
                string createParameters = null;

                if (Utils.Field(dr, "CreateParameters") != null)
                {
                    createParameters = Convert.ToString(Utils.Field(dr, "CreateParameters"));
                }

                if (dataTypeCode == nativeDataType)
                {
                    // netDataType is set at the first native-code match, before any name is
                    // chosen, so it can be non-null even when the returned name is null.
                    netDataType = dataType;
                    
                    // Exact Match
                    if (dataTypeCode == paramDataType)
                    {
                        dataTypeName = typeName;
                        break;
                    }

                    // Sized match example: with a length of 50, a row with the same native code,
                    // CreateParameters present and ColumnSize 255 is chosen, because 50 <= 255.
                    if (charMaxLen > 0 && createParameters != null && charMaxLen <= columnSize)
                    {
                        dataTypeName = typeName;
                        break;
                    }
                }
            }

            if (dataTypeName == null)
            {
                // ACE OLEDB returns a DATA_TYPE:ADODB.DataTypeEnum enumeration and NOT one of the values it gave in
                // GetDataTypes()
                // The following code is an attempt to try and fix this problem...

                if (dataTypeCode == 128 /* adBinary */&& charMaxLen == 0) 
                {
                    dataTypeName = "LongBinary";
                }
                else if (dataTypeCode == 128 /* adBinary */ && charMaxLen > 0)
                {
                    if (charMaxLen > 510)
                    {
                        dataTypeName = "BigBinary"; // Too large to fit in a varbinary
                    }
                    else
                    {
                        dataTypeName = "VarBinary";
                    }
                }
                else if (dataTypeCode == 130 /* adWChar */ && charMaxLen == 0) 
                {
                    dataTypeName = "LongText";
                }
                else if (dataTypeCode == 130 /* adWChar */&& charMaxLen > 0)
                {
                    dataTypeName = "VarChar";
                }
            }
        
            return dataTypeName;
        }

        /// <summary>
        /// Builds a CREATE TABLE statement from a definition. The provider type rows decide whether
        /// each type takes a (length) suffix or a (precision,scale) suffix.
        /// </summary>
        public override string GenerateCreateTableSQL(TableDefinitionType tableDef)
        {
            // Keys are lower-cased type names so the lookups below ignore case. Two provider names
            // that differ only by case would make Add throw.
            Dictionary<string, DataRow> dataTypeCodes = new Dictionary<string, DataRow>();

            DataTable dataTypes = GetDataTypes();

            foreach (DataRow dr in dataTypes.Rows)
            {
                string typeName = (string)Utils.Field(dr, "TypeName");
                dataTypeCodes.Add(typeName.ToLower(), dr);
            }

            // The table name is wrapped only by the schema separator helpers, so no catalog or
            // schema qualifier is written.
            string createTableSQL = Environment.NewLine + @"CREATE TABLE " + GetSchemaSeparatorPrefix() +
                tableDef.TableName +
                GetSchemaSeparatorSuffix() + " (" + Environment.NewLine;
            int colCount = 0;
            DataRow dataTypeDR = null;
            
            foreach (ColumnDefinitionType colDef in tableDef.ColumnDefinitions)
            {
                string colName = colDef.ColumnName;

                string isNullStatement = "NOT NULL";

                if (colDef.IsNullable)
                {
                    isNullStatement = "NULL";
                }

                string dataTypeName = colDef.DataTypeName;

                // maxSize and charMaxLen both come from MaxSize. The first is used for precision
                // types and the second for length types.
                long maxSize = 0;
                try
                {
                    maxSize = colDef.MaxSize;
                }
                catch (Exception)
                {

                }

                // ColumnSize
                Int64 charMaxLen = 0;

                try
                {
                    charMaxLen = colDef.MaxSize;
                }
                catch (Exception)
                {

                }

                Int64 scale = 0;
                try
                {
                    scale = colDef.DecimalDigits;
                }
                catch (Exception)
                {

                }

                // A comma and line break go before every column except the first.
                if (colCount > 0)
                {
                    createTableSQL += "," + Environment.NewLine;
                }

                createTableSQL = createTableSQL + "\t" + GetSchemaSeparatorPrefix() + colName + GetSchemaSeparatorSuffix() + " ";

                // An identity column is written as AUTOINCREMENT in place of its type, so its type
                // name, size and precision are not emitted.
                if (colDef.IsIdentity)
                {
                    createTableSQL = createTableSQL + "AUTOINCREMENT";
                }
                else
                {
                    createTableSQL = createTableSQL + dataTypeName;
                    // An unknown type name leaves the type written bare. TryGetValue sets
                    // dataTypeDR to null on a miss, so a row found for an earlier column does not
                    // carry over.
                    dataTypeCodes.TryGetValue(colDef.DataTypeName.ToLower(), out dataTypeDR);

                    if (dataTypeDR != null)
                    {
                        string createParameters = null;

                        if (Utils.Field(dataTypeDR, "CreateParameters") != null)
                        {
                            createParameters = Convert.ToString(Utils.Field(dataTypeDR, "CreateParameters"));
                        }

                        if (createParameters != null)
                        {
                            // Examples: a length type with MaxSize 50 gives (50). A precision type
                            // with MaxSize 18 and DecimalDigits 4 gives (18,4), and with
                            // DecimalDigits 0 just (18). A size of 0 or less adds nothing.
                            if (createParameters.Contains("length"))
                            {
                                if (charMaxLen > 0)
                                {
                                    createTableSQL = createTableSQL + "(" + charMaxLen + ")";
                                }
                            }
                            else if (createParameters.Contains("precision"))
                            {
                                if (maxSize > 0)
                                {
                                    createTableSQL = createTableSQL + "(" + maxSize;

                                    if(scale > 0)
                                    {
                                        createTableSQL = createTableSQL + "," + scale;
                                    }

                                    createTableSQL = createTableSQL + ")";
                                }
                            }
                        }
                    }
                }

                createTableSQL = createTableSQL + " " + isNullStatement;

                // Default value
                if (colDef.DefaultValue != null && colDef.DefaultValue.Length > 0)
                {
                    createTableSQL = createTableSQL + " DEFAULT " + colDef.DefaultValue;
                }

                colCount++;
            }

            // The closing parenthesis ends the column list; no statement terminator is added.
            createTableSQL = createTableSQL + ")" + Environment.NewLine;

            return createTableSQL;
        }

        /// <summary>
        /// Only the table description is written here; column descriptions go through
        /// UpdateColumnComments.
        /// </summary>
        internal void UpdateTableComments(TableDefinitionType tableDef)
        {
            SetTableDescription(tableDef.TableName,  tableDef.Description);
        }

        /// <summary>
        /// Sets or removes a table's Description property through DAO. The name is matched
        /// case-insensitively against every TableDef, and the loop ends at the first match.
        /// </summary>
        private void SetTableDescription(string tableName, string description)
        {
            DBEngine dbEngine = null;
            Database db = null;

            try
            {
                dbEngine = new DBEngine();

                if (string.IsNullOrEmpty(_connectionParams.Password))
                {
                    db = dbEngine.OpenDatabase(_connectionParams.FilePath);
                }
                else
                {
                    db = dbEngine.OpenDatabase(_connectionParams.FilePath, false, false, "MS Access;pwd=" + _connectionParams.Password);
                }

                foreach (TableDef td in db.TableDefs)
                {
                    if (tableName.Equals(td.Name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // An empty or null description removes the property. If the removal
                        // throws, the loop still ends and nothing else changes.
                        if (string.IsNullOrEmpty(description))
                        {
                            // Delete The Description
                            try
                            {
                                td.Properties.Delete("Description");
                                break;
                            }
                            catch (Exception ex)
                            {
                                break;
                            }
                        }

                        // Assigning to an existing Description property succeeds and ends the
                        // search. If the assignment throws, control falls through to create and
                        // append a new property.
                        try
                        {
                            td.Properties["Description"].Value = description;
                            break;
                        }
                        catch (Exception ex)
                        {

                        }

                        // The new property is created as DAO text holding the description, and
                        // appending it attaches it to the table.
                        Property prop = td.CreateProperty("Description", DataTypeEnum.dbText, description, Type.Missing);
                        td.Properties.Append(prop);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.LogIt(ex);
            }
            finally
            {
                if (db != null)
                {
                    db.Close();
                    ReleaseComObject(db);
                }

                if (dbEngine != null)
                {
                    ReleaseComObject(dbEngine);
                }
            }
        }

        /// <summary>
        /// Writes each definition's column description through ADOX over an ADODB connection. Any
        /// error is logged and stops the remaining columns, while the columns already written keep
        /// their new descriptions.
        /// </summary>
        internal void UpdateColumnComments(TableDefinitionType tableDef)
        {
            ADODB.Connection conn = new ADODB.Connection();

            try
            {
                // Opened with the stored connection string, and with the password passed as
                // ADODB's separate password argument.
                conn.Open(_connectionParams.ConnectionString, null, _connectionParams.Password, 0);

                ADOX.Catalog cat = new ADOX.Catalog();
                cat.ActiveConnection = conn;

                ADOX.Table tbl = cat.Tables[tableDef.TableName];

                for (int i = 0; i < tableDef.ColumnDefinitions.Count; i++)
                {
                    ColumnDefinitionType colDef = tableDef.ColumnDefinitions[i];
                    ADOX.Column col = tbl.Columns[colDef.ColumnName];
                    // Every column in the definition is written, including columns whose
                    // description did not change.
                    col.Properties["Description"].Value = colDef.Description;
                }
            }
            catch (Exception ex)
            {
                Utils.LogIt(ex);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Fully releases the runtime wrapper for a COM object and then forces a garbage
        /// collection. Errors during release are ignored.
        /// </summary>
        private static void ReleaseComObject(object obj)
        {
            try
            {
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(obj);
                obj = null;
            }
            catch (Exception)
            {

            }
            finally
            {
                GC.Collect();
            }
        }

        /// <summary>
        /// Gets Tables Definition
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        internal DataTable GetTables(string catalog, string schema, string tableName = null)
        {
            // Reads the OleDb Tables schema filtered to the TABLE type and an optional table name,
            // then returns the rows sorted by name.
            DataTable tables = null;

            using (OleDbConnection connection = (OleDbConnection) GetConnection())
            {
                // Returns null when no connection opens; GetTablesEx and GetTableDefinition
                // receive that null.
                if (connection == null)
                    return null;
                // The restrictions are catalog, schema, table name and table type. The slots left
                // null apply no filter.
                string[] restrictions = new string[4];

                restrictions[2] = tableName;
                restrictions[3] = "TABLE";               

                tables = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, restrictions);
            }

            // Clone copies the columns only, giving an empty table to import rows into in sorted
            // order.
            DataTable retVal = tables.Clone();

            string[] tableNames = new string[tables.Rows.Count];

            Dictionary<string, DataRow> dict = new Dictionary<string, DataRow>(tables.Rows.Count);
            int i = 0;
            foreach (DataRow dr in tables.Rows) 
            {
                string tbName = (string)dr["TABLE_NAME"];
                tableNames[i++] = tbName;
                // Table names are dictionary keys, so a repeated name would make Add throw.
                // Array.Sort on strings uses the current culture's ordering.
                dict.Add(tbName, dr);
            }

            Array.Sort(tableNames);

            foreach (string name in tableNames)
            {
                DataRow dr = dict[name];
                retVal.ImportRow(dr);
            }

            return retVal;
        }

        /// <summary>
        /// Returns Columns Details
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        internal DataTable GetTableColumns(string catalog, string schema, string tableName, string columnNamePattern = null)
        {
            // Reads the OleDb Columns schema for one table or, with a null name, for all tables,
            // then applies the name filter and sorts.
            DataTable columns = null;

            using (OleDbConnection connection = (OleDbConnection) GetConnection())
            {
                if (connection == null)
                    return null;
                // Only the table-name slot is set, so catalog and schema are not used to filter.
                string[] restrictions = new string[4];
                restrictions[2] = tableName;

                columns = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, restrictions);
            }

            // Cleanup based on the columnNamepattern. Do it Manually since Column restriction doeesn't work
            if (!string.IsNullOrEmpty(columnNamePattern))
            {
                // Walks backwards so that RemoveAt does not shift rows still to be visited. With
                // the pattern id, columns Id and CustomerID stay and Name is dropped.
                for (int i = columns.Rows.Count - 1; i >= 0; i--)
                {
                    DataRow dr = columns.Rows[i];
                    string columnName = Convert.ToString(dr["COLUMN_NAME"]);

                    if (columnName.IndexOf(columnNamePattern, StringComparison.CurrentCultureIgnoreCase) == -1)
                    {
                        // Not Matched - Delete this row
                        columns.Rows.RemoveAt(i);
                    }
                }
            }

            // If Table Name is not specified, Return all
            if (string.IsNullOrEmpty(tableName))
            {
                // Rows from several tables are returned unsorted, since their ordinal positions
                // would collide in the dictionary below.
                return columns;
            }

            // Sort properly. This has to match exactly with how it was presented when creating
            // i.e. BY Ordinal_Position

            DataTable retVal = columns.Clone();

            // Ordinal positions are the keys; within a single table each position occurs once.
            Dictionary<int, DataRow> dict = new Dictionary<int, DataRow>(columns.Rows.Count);
            int minOrdPos = System.Int32.MaxValue;
            int ordPos = 0;

            foreach (DataRow dr in columns.Rows)
            {
                ordPos = Convert.ToInt32(dr["ORDINAL_POSITION"]);

                if (ordPos < minOrdPos)
                {
                    minOrdPos = ordPos;
                }
                dict.Add(ordPos, dr);
            }

            ordPos = minOrdPos;

            // Rows are imported in ascending ordinal order, so gaps left by the name filter are
            // skipped. Three columns at 1, 2 and 3 import in that order.
            List<int> ordinals = new List<int>(dict.Keys);
            ordinals.Sort();
            foreach (int j in ordinals)
            {
                DataRow dr = dict[j];
                retVal.ImportRow(dr);
            }

            return retVal;
        }

        public override bool TruncateTable(string catalog, string schema, string tableName)
        {
            // Empties the table with an unconditional DELETE through the base ExecuteSQL. True is
            // returned whenever no exception escapes.
            string sql = @"DELETE FROM " + GetFullyQualifiedTableName(catalog, schema, tableName);

            ExecuteSQL(sql);
            return true;
        }

        public void TruncateAllTables(string catalog, string schema)
        {
            // The listing skips column details and row counts to save queries. Tables are then
            // emptied one statement at a time in name order.
            ListOfTablesDOType[] tables = GetTablesEx(catalog, schema, false, false);
            foreach (ListOfTablesDOType tbl in tables)
            {
                TruncateTable(catalog, schema, tbl.TableName);
            }
        }

        public void DropAllTables(string catalog, string schema)
        {
            // Drops each table from the name-sorted listing, one base DropTable call per table.
            ListOfTablesDOType[] tables = GetTablesEx(catalog, schema, false, false);
            foreach (ListOfTablesDOType tbl in tables)
            {
                DropTable(catalog, schema, tbl.TableName);
            }
        }

        /// <summary>
        /// Cache shared by GetDataTypes, GetDataTypeName and IsPrecisionType. It is filled once per
        /// manager and never refreshed.
        /// </summary>
        private DataTable dataTypes;

        public override DataTable GetDataTypes()
        {
            if(this.dataTypes != null)
            {
                return this.dataTypes;
            }

            // This local shadows the field, so the field is assigned only after a successful read.
            // A failed connection returns null and leaves the cache empty, so a later call tries
            // again.
            DataTable dataTypes = null;

            using (OleDbConnection connection = (OleDbConnection)GetConnection())
            {
                if (connection == null)
                    return null;
                dataTypes = connection.GetSchema("DataTypes");
            }

            this.dataTypes = dataTypes;

            return dataTypes;
        }

        /// <summary>
        /// Converts each cached provider type row into a data object. The helpers below return 0
        /// for ColumnSize and false for IsFixedLength when a value cannot be converted.
        /// </summary>
        internal List<DataTypeDOType> GetDataTypesEx()
        {
            DataTable dataTypeDT = GetDataTypes();

            List<DataTypeDOType> retVal = new List<DataTypeDOType>(dataTypeDT.Rows.Count);

            foreach (DataRow dataTypeRow in dataTypeDT.Rows)
            {
                
                DataTypeDOType dto = new DataTypeDOType();
                retVal.Add(dto);

                dto.TypeName = GetTypeName(dataTypeRow);
                dto.DataType = GetDataType(dataTypeRow);
                dto.ColumnSize = GetColumnSizeForDataType(dataTypeRow);
                dto.CreateParameters = GetCreateParamsForDataType(dataTypeRow);
                dto.IsFixedLength = GetIsDataTypeFixedLength(dataTypeRow);
            }

            return retVal;
        }

        private string GetTypeName(DataRow dataTypeRow)
        {
            return Convert.ToString(dataTypeRow["TypeName"]);
        }

        private string GetDataType(DataRow dataTypeRow)
        {
            // A direct cast, so the field must be a string or null.
            return (string) Utils.Field(dataTypeRow, "DataType");
        }

        private Int64 GetColumnSizeForDataType(DataRow dataTypeRow)
        {
            try
            {
                return Convert.ToInt64(Utils.Field(dataTypeRow, "ColumnSize"));
            }
            catch (Exception)
            {

            }

            return 0;
        }

        private string GetCreateParamsForDataType(DataRow dataTypeRow)
        {
            return Convert.ToString(Utils.Field(dataTypeRow, "CreateParameters"));
        }

        private bool GetIsDataTypeFixedLength(DataRow dataTypeRow)
        {
            try
            {
                return Convert.ToBoolean(Utils.Field(dataTypeRow, "IsFixedLength"));
            }
            catch (Exception)
            {

            }

            return false;
        }

        /// <summary>
        /// Renames a Table
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        /// <returns></returns>
        internal bool RenameTable(string oldName, string newName)
        {
            // ADOX sets its own active connection from the connection string. The OleDb connection
            // from GetConnection is only held open for the duration and then closed by the using
            // block.
            using (DbConnection cn = GetConnection())
            {
                ADOX.Catalog cat = new ADOX.Catalog();
                cat.let_ActiveConnection(_connectionParams.ConnectionString);
                // If oldName cannot be found, the ADOX lookup throws before any change is made, so
                // true comes back only when the rename was applied.
                ADOX.Table tbl = cat.Tables[oldName];
                tbl.Name = newName;
            }

            return true;
        }

        /// <summary>
        /// A primary key is emitted as ALTER TABLE … ADD CONSTRAINT … PRIMARY KEY (…) instead of an
        /// index statement. Every other index uses the base class's SQL.
        /// </summary>
        public override string GetCreateIndexSQL(IndexDO indexDO, bool supportsAscDescClause = true)
        {
            string commandText = string.Empty;

            if (indexDO.IsPrimary)
            {
                commandText = "ALTER TABLE " + GetSchemaSeparatorPrefix() + indexDO.TableName +
                        GetSchemaSeparatorSuffix() + " ADD CONSTRAINT " +
                        GetSchemaSeparatorPrefix() + indexDO.IndexName +
                        GetSchemaSeparatorSuffix() + " PRIMARY KEY (";

                commandText += indexDO.IndexFields;

                commandText += ")";
            }
            else
            {
                commandText = base.GetCreateIndexSQL(indexDO, supportsAscDescClause);
            }

            return commandText;
        }

        /// <summary>
        /// Builds one IndexDO per index of a table. GetIndexes supplies one row per index, and
        /// GetIndexColumns is queried per index for its columns in ordinal order.
        /// </summary>
        internal List<IndexDO> GetIndexesEx(string catalog, string schema, string tableName)
        {
            DataTable listOfIndexes = GetIndexes(catalog, schema, tableName);
            List<IndexDO> retVal = new List<IndexDO>(listOfIndexes.Rows.Count);

            foreach (DataRow dr in listOfIndexes.Rows)
            {
                IndexDO indexDO = new IndexDO(GetColumnNamePrefix(), GetColumnNameSuffix());
                retVal.Add(indexDO);

                indexDO.Catalog = catalog;
                indexDO.Schema = schema;
                indexDO.TableName = tableName;

                indexDO.IndexName = Convert.ToString(Utils.Field(dr, "INDEX_NAME"));
                indexDO.IsPrimary = Convert.ToBoolean(Utils.Field(dr, "PRIMARY_KEY"));
                indexDO.IsUnique = Convert.ToBoolean(Utils.Field(dr, "UNIQUE"));
                // Each index costs one more connection and one more schema query.
                DataTable columnsInIndex = GetIndexColumns(catalog, schema, tableName, indexDO.IndexName);
                
                foreach (DataRow indexDr in columnsInIndex.Rows)
                {
                    IndexField indexField = new IndexField();
                    indexField.ColumnName = Convert.ToString(Utils.Field(indexDr, "COLUMN_NAME"));
                    indexField.OrdinalPosition = Convert.ToInt64(Utils.Field(indexDr, "ORDINAL_POSITION"));
                    indexDO.AddIndexField(indexField);
                }
            }

            return retVal;
        }

        /// <summary>
        /// The Indexes schema returns one row per column of each index. Keeping only the rows at
        /// ordinal position 1 leaves one row per index.
        /// </summary>
        internal DataTable GetIndexes(string catalog, string schema, string tableName)
        {
            DataTable indexTable = null;

            using (OleDbConnection connection = (OleDbConnection) GetConnection())
            {
                if (connection == null)
                    return null;
                // The restrictions are catalog, schema, index name, type and table name; only the
                // table slot is filled.
                string[] restrictions = new string[5]; 

                restrictions[4] = tableName;

                indexTable = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Indexes, restrictions);
            }

            DataTable retVal = indexTable.Clone();

            foreach (DataRow dr in indexTable.Rows)
            {
                // An index over two columns yields rows at positions 1 and 2, and only the first
                // is imported.
                if (Convert.ToInt64(dr["ORDINAL_POSITION"]) == 1)
                {
                    retVal.ImportRow(dr);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets the foreign keys of a table, one row for each column of each key
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        internal DataTable GetForeignKeys(string catalog, string schema, string tableName)
        {
            DataTable foreignKeys = null;

            using (OleDbConnection connection = (OleDbConnection) GetConnection())
            {
                if (connection == null)
                    return null;
                // The Foreign_Keys restrictions are PK catalog, schema and table, then FK catalog,
                // schema and table; position 5 picks the keys declared on this table.
                string[] restrictions = new string[6];

                restrictions[5] = tableName;

                foreignKeys = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Foreign_Keys, restrictions);
            }

            // The rows are returned as the provider gives them, one per key column.
            return foreignKeys;
        }

        /// <summary>
        /// Gets Columns In Index - The Sequence may not be correct
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <param name="indexName"></param>
        /// <returns></returns>
        internal DataTable GetIndexColumns(string catalog, string schema, string tableName, string indexName)
        {
            // Starts as an empty table, so a failed read still yields an empty result rather than
            // null.
            DataTable indexTable = new DataTable();

            try
            {
                // Any exception, including a null connection reaching GetOleDbSchemaTable, is
                // swallowed and leaves the empty table in place.
                using (OleDbConnection connection = (OleDbConnection) GetConnection())
                {
                    string[] restrictions = new string[5]; 

                    // Index name and table name together narrow the rows to the columns of one
                    // index.
                    restrictions[2] = indexName;
                    restrictions[4] = tableName;

                    indexTable = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Indexes, restrictions);
                }
            }
            catch (Exception ex)
            {
            }

            // This sorting is mandatory since ColumnNames Should be Same as they appear in the Table
            return SortListOfColumnsInIndexByOrdinalPos(indexTable); 
        }

        /// <summary>
        /// Needed for Indexes
        /// </summary>
        /// <param name="listOfColumnsInIndex"></param>
        /// <returns></returns>
        internal static DataTable SortListOfColumnsInIndexByOrdinalPos(DataTable listOfColumnsInIndex)
        {
            // Rebuilds the table with its rows in ascending ORDINAL_POSITION, so rows at positions
            // 2 and 1 come out as 1, 2. A repeated position makes Add throw.
            DataTable retVal = listOfColumnsInIndex.Clone();

            int[] ordinalPositions = new int[listOfColumnsInIndex.Rows.Count];
            Dictionary<int, DataRow> dict = new Dictionary<int, DataRow>(listOfColumnsInIndex.Rows.Count);

            int i = 0;
            foreach (DataRow dr in listOfColumnsInIndex.Rows)
            {
                int ordPos = Convert.ToInt32(Utils.Field(dr, "ORDINAL_POSITION"));
                ordinalPositions[i++] = ordPos;
                dict.Add(ordPos, dr);
            }

            Array.Sort(ordinalPositions);

            foreach (int c in ordinalPositions)
            {
                DataRow dr = dict[c];
                retVal.ImportRow(dr);
            }

            return retVal;
        }

        internal DataTable GetDataSourceInformation()
        {
            DataTable dataTypes = null;

            using (OleDbConnection connection = (OleDbConnection) GetConnection())
            {
                if (connection == null)
                    return null;
                // Returns the provider's DataSourceInformation collection uncached, on a fresh
                // connection each call.
                dataTypes = connection.GetSchema("DataSourceInformation");
            }

            return dataTypes;
        }

        /// <summary>
        /// GetCollection - Not Used Now
        /// </summary>
        /// <param name="collectionIdEnum"></param>
        /// <returns></returns>
        internal DataTable GetCollection(CollectionIdEnumType collectionIdEnum)
        {
            // Dispatches to the matching reader. Each reader opens its own connection, so the
            // connection here is opened and closed around the call without being used. Kinds
            // without a case return null.
            DataTable dt = null;

            using (OleDbConnection connection = (OleDbConnection)GetConnection())
            {
                switch (collectionIdEnum)
                {
                    case CollectionIdEnumType.MetaDataCollections:
                        dt = GetMetaDataCollections();
                        break;
                    case CollectionIdEnumType.Restrictions:
                        dt = GetRestrictions();
                        break;
                    case CollectionIdEnumType.DataSourceInformation:
                        dt = GetDataSourceInformation();
                        break;
                    case CollectionIdEnumType.DataTypes:
                        dt = GetDataTypes();
                        break;
                    case CollectionIdEnumType.ReservedWords:
                        dt = GetReservedWords();
                        break;
                    case CollectionIdEnumType.Columns:
                        // Null restrictions make these readers return rows for every table, index,
                        // procedure or view.
                        dt = GetTableColumns(null, null, null);
                        break;
                    case CollectionIdEnumType.Indexes:
                        dt = GetIndexes(null, null, null);
                        break;
                    case CollectionIdEnumType.Procedures:
                        dt = GetStoredProcedures(null, null);
                        break;
                    case CollectionIdEnumType.Tables:
                        dt = GetTables(null, null, null);
                        break;
                    case CollectionIdEnumType.Views:
                         dt = GetViews(null, null, null);
                         break;
                    case CollectionIdEnumType.Users:
                    case CollectionIdEnumType.ViewColumns:
                    case CollectionIdEnumType.ForeignKeys:
                    case CollectionIdEnumType.PrimaryKeys:
                    default:
                        break;
                }
            }

            return dt;
        }

        internal DataTable GetMetaDataCollections()
        {
            DataTable dataTypes = null;

            using (OleDbConnection connection = (OleDbConnection) GetConnection())
            {
                if (connection == null)
                    return null;
                // GetSchema with no argument returns the provider's list of schema collections.
                dataTypes = connection.GetSchema();
            }

            return dataTypes;
        }

        internal DataTable GetRestrictions()
        {
            DataTable dataTypes = null;

            using (OleDbConnection connection = (OleDbConnection) GetConnection())
            {
                if (connection == null)
                    return null;
                // The restrictions collection lists which restriction slots each schema collection
                // accepts.
                dataTypes = connection.GetSchema("Restrictions");
            }

            return dataTypes;
        }

        
        internal DataTable GetReservedWords()
        {
            DataTable dataTypes = null;

            using (OleDbConnection connection = (OleDbConnection) GetConnection())
            {
                if (connection == null)
                    return null;
                // Reserved words come straight from the provider on every call; they are not
                // cached.
                dataTypes = connection.GetSchema("ReservedWords");
            }

            return dataTypes;
        }

        internal DataTable GetViews(string catalog, string schema, string viewName)
        {
            // Use GetViews for views. DataSet DataTableCollection.GetViews does not work

            DataTable views = null;

            using (OleDbConnection connection = (OleDbConnection) GetConnection())
            {
                if (connection == null)
                    return null;
                // The three arguments pass straight through as the restrictions, and a null means
                // no filter.
                string [] restrictions  = new string[3]  {catalog, schema, viewName};

                views = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Views, restrictions);
            }

            return views;
        }

        internal List<ViewDOType> GetViewsEx(string catalog, string schema, string viewName)
        {
            // Null from GetViews, meaning no connection, is passed on rather than turned into an
            // empty list.
            DataTable viewsDT = GetViews(catalog, schema, viewName);

            if (viewsDT == null)
            {
                return null;
            }

            List<ViewDOType> retVal = new List<ViewDOType>();

            foreach (DataRow dr in viewsDT.Rows)
            {
                ViewDOType viewDo = new ViewDOType();

                viewDo.CatalogName = Convert.ToString(dr["TABLE_CATALOG"]);
                viewDo.SchemaName = Convert.ToString(dr["TABLE_SCHEMA"]);
                viewDo.ViewName = Convert.ToString(dr["TABLE_NAME"]);
                // VIEW_DEFINITION carries the view's SQL text.
                viewDo.ViewSQL = Convert.ToString(dr["VIEW_DEFINITION"]);

                retVal.Add(viewDo);
            }

            return retVal;
        }

        internal DataTable GetViewColumns(string catalog, string schema, string viewName)
        {
            return null;
        }

        internal DataTable GetStoredProcedures(string catalog, string schema)
        {
            DataTable spTable = null;

            using (OleDbConnection connection = (OleDbConnection) GetConnection())
            {
                if (connection == null)
                    return null;
                // Three null restrictions return every procedure; the catalog and schema arguments
                // are not applied.
                object[] restrictions = new object[3];

                spTable = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Procedures, restrictions);
            }

            return spTable;
        }

        internal void ChangePassword(string newPassword, string oldPassword)
        {
            // Setting the flag makes the connection opened by ExecuteSQL carry the exclusive
            // suffix. The finally block clears it even if the statement fails.
            openInExclusiveMode = true;

            try
            {
                // A null password becomes a pair of double-quote characters. Setting a first
                // password therefore gives ALTER DATABASE PASSWORD [newpw] [""].
                newPassword = newPassword == null ? "\"\"" : newPassword;

                oldPassword = oldPassword == null ? "\"\"" : oldPassword;

                // Both passwords are placed between square brackets exactly as given.
                string sql = "ALTER DATABASE PASSWORD [" + newPassword + "] [" + oldPassword + "]";

                ExecuteSQL(sql);
            }
            finally
            {
                openInExclusiveMode = false;
            }
        }

        internal void CompactDatabase()
        {
            // Compacts into a temporary file under the user's application-data folder and then
            // swaps files. The original is renamed to FilePath plus .bak, and the compacted copy
            // takes its place.
            string tempDatabaseName = Application.UserAppDataPath + @"\tempdb.mdb";
            string backupDatabaseName = _connectionParams.FilePath + ".bak";

            // Files left over from an earlier run are deleted first, because the compaction target
            // and both Move destinations must not already exist.
            if (System.IO.File.Exists(tempDatabaseName))
            {
                System.IO.File.Delete(tempDatabaseName);
            }

            if (System.IO.File.Exists(backupDatabaseName))
            {
                System.IO.File.Delete(backupDatabaseName);
            }

            JRO.JetEngine jetEngine = new JRO.JetEngine();

            // The source is the stored connection string. The target string is built fresh, so the
            // compacted file gets the same engine type as CreateNewDatabase uses.
            jetEngine.CompactDatabase(_connectionParams.ConnectionString,
                "Provider=" + ACCESS_DOTNET_PROVIDER + ";Data Source=" + tempDatabaseName +
                ";" + JET_ENGINE_TYPE);

            // If compaction throws, neither move runs and the original file stays in place,
            // although the previous .bak has already been deleted by then.
            System.IO.File.Move(_connectionParams.FilePath, backupDatabaseName);
            System.IO.File.Move(tempDatabaseName, _connectionParams.FilePath);
        }

        /// <summary>
        /// Compares the table's current columns with a new definition and applies the difference as
        /// separate ALTER TABLE statements. It returns the text of every statement it ran.
        /// </summary>
        internal string EditTable(TableDefinitionType newTableDef)
        {
            DataTable existingColumns = GetTableColumns(newTableDef.Catalog, newTableDef.Schema, 
                newTableDef.TableName);

           // The existing columns are converted to the same definition type, with identity flags
           // read from DAO, so the comparison below is like for like.
           List<ColumnDefinitionType> existingColumnDefs = GetColumnDefsForExistingColumns(newTableDef.TableName, existingColumns);

            List<ColumnDefinitionType> newColumnDefs = newTableDef.ColumnDefinitions;

            // Both hashtables are keyed on lower-cased column names, so a name that differs only
            // by case counts as the same column. Two new columns differing only by case make Add
            // throw.
            Hashtable existingColumnHash = new Hashtable();

            foreach (ColumnDefinitionType colDef in existingColumnDefs)
            {
                existingColumnHash.Add(colDef.ColumnName.ToLower(), colDef);
            }

            Hashtable newColumnHash = new Hashtable();

            foreach (ColumnDefinitionType colDef in newColumnDefs)
            {
                newColumnHash.Add(colDef.ColumnName.ToLower(), colDef);
            }

            // Example: existing A, B, C and new B, C, D give A as deleted, D as inserted, and B
            // and C checked for changes.
            List<string> deletedColumnList = new List<string>();

            foreach (string columnName in existingColumnHash.Keys)
            {
                if (!newColumnHash.ContainsKey(columnName.ToLower()))
                {
                    deletedColumnList.Add(columnName); // To use Strongly Typed List - know what else is in hashtable
                }
            }

            List<string> insertedColumnList = new List<string>();

            foreach (ColumnDefinitionType colDef in newColumnDefs)
            {
                if (!existingColumnHash.ContainsKey(colDef.ColumnName.ToLower()))
                {
                    insertedColumnList.Add(colDef.ColumnName);
                }
            }

            List<string> modifiedColumnList = new List<string>();

            foreach (string columnName in existingColumnHash.Keys)
            {
                if (newColumnHash.ContainsKey(columnName.ToLower()))
                {
                    // Continue only if it is present
                    ColumnDefinitionType existingColumn = (ColumnDefinitionType)existingColumnHash[columnName.ToLower()];
                    ColumnDefinitionType columnToCheck = (ColumnDefinitionType)newColumnHash[columnName.ToLower()];
                    bool changed = IsColumnChanged(existingColumn, columnToCheck);

                    if (changed)
                    {
                        modifiedColumnList.Add(columnName);
                    }
                }
            }

            // Statements are collected in a fixed order: drops first, then additions, then
            // alterations.
            List<string> sqlStmts = new List<string>();

            // The table description is written before any column statement runs, so it persists
            // even if a later statement fails.
            UpdateTableComments(newTableDef);

            // Sql For Deleted Columns
            foreach (string colName in deletedColumnList)
            {
                sqlStmts.Add(GetDropColumnSql(colName));
            }

            foreach (string columnName in insertedColumnList)
            {
                ColumnDefinitionType colDef = newColumnHash[columnName.ToLower()] as ColumnDefinitionType;
                sqlStmts.Add(GetAddColumnSql(colDef));
            }

            foreach (string columnName in modifiedColumnList)
            {
                ColumnDefinitionType colDef = newColumnHash[columnName.ToLower()] as ColumnDefinitionType;
                ColumnDefinitionType existingColDef = existingColumnHash[columnName.ToLower()] as ColumnDefinitionType;

                sqlStmts.Add(GetModifiedColumnSql(colDef, existingColDef));
            }

            StringBuilder sb = new StringBuilder(sqlStmts.Count*100);

            foreach (string sqlStmt in sqlStmts)
            {
                string actualSql = "ALTER TABLE " + GetSchemaSeparatorPrefix() + 
                    newTableDef.TableName + GetSchemaSeparatorSuffix() + " " + Environment.NewLine + "\t" +  sqlStmt;

                // Each statement is appended to the returned text before it is executed, so a
                // statement that fails is included in the text.
                sb.Append(actualSql).Append(Environment.NewLine);

                // Each statement runs on its own. A failure is logged and passed on to the caller,
                // so the statements after it do not run and the table can end up partly changed.
                try
                {
                    ExecuteSQL(actualSql);
                }
                catch (Exception ex)
                {
                    Utils.LogIt(ex);
                    throw;
                }
            }

            // Column descriptions are written only after every statement has succeeded; a failing
            // statement skips this step.
            UpdateColumnComments(newTableDef);

            return sb.ToString(); // As of now return the SQL Stmt for informaion
        }

        /// <summary>
        /// Compares name, type, size, scale, nullability, default, identity and description. The
        /// first difference found returns true.
        /// </summary>
        private bool IsColumnChanged(ColumnDefinitionType existingColumn, ColumnDefinitionType columnToCheck)
        {
            // EditTable pairs columns by their lower-cased names, so this check normally passes
            // for its calls.
            if (!existingColumn.ColumnName.Equals(columnToCheck.ColumnName, StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }

            if (!existingColumn.DataTypeName.Equals(columnToCheck.DataTypeName, StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }

            if (existingColumn.MaxSize != columnToCheck.MaxSize)
            {
                return true;
            }

            if (existingColumn.DecimalDigits != columnToCheck.DecimalDigits)
            {
                return true;
            }

            if (existingColumn.IsNullable != columnToCheck.IsNullable)
            {
                return true;
            }

            // Defaults are compared with string !=, an ordinal comparison, so a null default and
            // an empty one count as different.
            if (existingColumn.DefaultValue != columnToCheck.DefaultValue)
            {
                return true;
            }

            if (existingColumn.IsIdentity != columnToCheck.IsIdentity)
            {
                return true;
            }

            if (string.IsNullOrEmpty(existingColumn.Description))
            {
                if (string.IsNullOrEmpty(columnToCheck.Description))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            if (string.IsNullOrEmpty(columnToCheck.Description))
            {
                return true;
            }

            if (existingColumn.Description != columnToCheck.Description)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Turns raw OleDb column rows into column definitions with resolved type names, sizes for
        /// length types, nullability, defaults, descriptions and identity flags.
        /// </summary>
        private List<ColumnDefinitionType> GetColumnDefsForExistingColumns(string tableName, DataTable existingColumns)
        {
            // Convert DataTypes into a MAP for better Performance
            Dictionary<string, DataRow> dataTypeMap = new Dictionary<string, DataRow>();

            DataTable dataTypes = GetDataTypes();

            foreach (DataRow typeRow in dataTypes.Rows)
            {
                // Keys are the exact type names, so the lookup below is case-sensitive, unlike the
                // lower-cased map in GenerateCreateTableSQL.
                string typeName = (string)Utils.Field(typeRow, "TYPENAME");
                dataTypeMap.Add(typeName, typeRow);
            }

            List<ColumnDefinitionType> colDefs = new List<ColumnDefinitionType>(existingColumns.Rows.Count);
            ColumnDefinitionType colDef;
            DataRow dataTypeDR = null;

            foreach (DataRow dr in existingColumns.Rows)
            {
                colDef = new ColumnDefinitionType();
                colDef.ColumnName = (string)Utils.Field(dr, "COLUMN_NAME");
                colDef.DefaultValue = null;
                if (Utils.Field(dr, "COLUMN_DEFAULT") != null)
                {
                    colDef.DefaultValue = Convert.ToString(Utils.Field(dr, "COLUMN_DEFAULT"));
                }

                object isNullableObj = Utils.Field(dr, "IS_NULLABLE");
                // IS_NULLABLE may arrive as a bool or as text. Text is parsed as true or false
                // where possible; otherwise it counts as nullable only when it reads YES, ignoring
                // case.
                if (isNullableObj.GetType() == typeof(bool))
                {
                    colDef.IsNullable = (bool)isNullableObj;
                }
                else if (isNullableObj.GetType() == typeof(string))
                {
                    string isNullValue = (string)isNullableObj;

                    try
                    {
                        colDef.IsNullable = (bool.Parse(isNullValue));
                    }
                    catch (Exception e)
                    {
                        if (isNullValue.Equals("YES", StringComparison.CurrentCultureIgnoreCase))
                        {
                            colDef.IsNullable = true;
                        }
                        else
                        {
                            colDef.IsNullable = false;
                        }
                    }
                }

                object dataTypeCode = Utils.Field(dr, "DATA_TYPE");

                object charMaxLen  = Utils.Field(dr, "CHARACTER_MAXIMUM_LENGTH");
                
                object numPrecision = Utils.Field(dr, "NUMERIC_PRECISION");

                object numericScale = Utils.Field(dr, "NUMERIC_SCALE");

                colDef.Description = null;
                if (Utils.Field(dr, "DESCRIPTION") != null)
                {
                    colDef.Description = Convert.ToString(Utils.Field(dr, "DESCRIPTION"));
                }

                string netDataType = string.Empty;
                // The name comes from the same mapping that GetTableColumnsEx uses, so both sides
                // of the EditTable comparison name types the same way.
                colDef.DataTypeName = GetDataTypeName(dataTypeCode, charMaxLen, out netDataType);

                dataTypeMap.TryGetValue(colDef.DataTypeName, out dataTypeDR);

                if (dataTypeDR != null)
                {
                    string createParameters = null;

                    if (Utils.Field(dataTypeDR, "CreateParameters") != null)
                    {
                        createParameters = Convert.ToString(Utils.Field(dataTypeDR, "CreateParameters"));
                    }

                    if (createParameters != null)
                    {
                        // For a length type, MaxSize is copied from CHARACTER_MAXIMUM_LENGTH, for
                        // example 50 for a column created with length 50.
                        if(createParameters.Contains("length"))
                        {
                            if (charMaxLen != null)
                            {
                                colDef.MaxSize =  Convert.ToInt64(charMaxLen);
                            }
                        }
                        else if(createParameters.Contains("precision"))
                        {
                        }
                    }
                }

                colDefs.Add(colDef);
            }

            // Identity flags are filled in last through DAO, using the table name passed in.
            SetColumnProperties(tableName, colDefs);

            return colDefs;
        }

        private string GetDropColumnSql(string columnName)
        {
            // Only the clause that follows ALTER TABLE is built here; EditTable adds that prefix.
            string sql = "DROP COLUMN " + GetSchemaSeparatorPrefix() + columnName + GetSchemaSeparatorSuffix() + "";

            return sql;
        }

        private string GetAddColumnSql(ColumnDefinitionType columnDef)
        {
            string isNullStatement = "NOT NULL";

            if (columnDef.IsNullable)
            {
                isNullStatement = "NULL";
            }

            // A size appears only when MaxSize is positive: MaxSize 10 with DecimalDigits 2 gives
            // (10,2), and MaxSize 50 with DecimalDigits 0 gives (50). The default is appended
            // verbatim whenever it is not null, even when empty.
            string sql = @"ADD COLUMN " + GetSchemaSeparatorPrefix() + columnDef.ColumnName + 
                         GetSchemaSeparatorSuffix() + " " + columnDef.DataTypeName + " " + 
                         (columnDef.MaxSize <= 0 ? "" :  
                         (columnDef.DecimalDigits <= 0 ? "(" + columnDef.MaxSize + ") " : "(" + columnDef.MaxSize + "," + 
                         columnDef.DecimalDigits + ") ")) + isNullStatement + 
                         (columnDef.DefaultValue == null ? "" : " DEFAULT " + columnDef.DefaultValue);

            return sql;
        }

        private string GetModifiedColumnSql(ColumnDefinitionType columnDef, ColumnDefinitionType existingColumnDef)
        {
            string isNullStatement = "NOT NULL";

            if (columnDef.IsNullable)
            {
                isNullStatement = "NULL";
            }

            // For an identity column the type name is left out and AUTOINCREMENT follows any size;
            // other columns keep their type name. A nullable, non-identity VarChar with MaxSize
            // 100 gives ALTER COLUMN, the wrapped name, VarChar (100) NULL.
            string sql = @"ALTER COLUMN " + GetSchemaSeparatorPrefix() + columnDef.ColumnName + 
                         GetSchemaSeparatorSuffix() + " " + (columnDef.IsIdentity ? "" : columnDef.DataTypeName) + " " + 
                         (columnDef.MaxSize <= 0 ? "" : 
                         (columnDef.DecimalDigits <= 0 ? "(" + columnDef.MaxSize + ") " : "(" + columnDef.MaxSize + "," + 
                         columnDef.DecimalDigits + ") ")) + 
                         (columnDef.IsIdentity? "AUTOINCREMENT " : "") +
                         isNullStatement + 
                         (columnDef.DefaultValue == null ? "" : " DEFAULT " + columnDef.DefaultValue);

            return sql;
        }

        /// <summary>
        /// Returns the table's primary key as a single IndexDO. Null comes back when no connection
        /// opens or the table has no primary key.
        /// </summary>
        public override IndexDO GetPrimaryKeys(string catalog, string schema, string tableName)
        {
            DataTable primaryKeys = null;

            using (OleDbConnection connection = (OleDbConnection) GetConnection())
            {
                if (connection == null)
                    return null;
                // The restrictions are catalog, schema and table name; only the table slot is
                // filled.
                string[] restrictions = new string[3]; 

                restrictions[2] = tableName;

                // Currently the Catalog or Schema didn't work

                primaryKeys = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Primary_Keys, restrictions);
            }

            if (primaryKeys == null || primaryKeys.Rows.Count == 0)
            {
                return null;
            }

            // Table and key names come from the first row. Each row then adds one key column, in
            // the order the provider returned the rows.
            DataRow dr = primaryKeys.Rows[0];

            IndexDO indexDO = new IndexDO(GetColumnNamePrefix(), GetColumnNameSuffix());
            
            indexDO.Catalog = Convert.ToString(dr["TABLE_CATALOG"]);
            indexDO.Schema = Convert.ToString(dr["TABLE_SCHEMA"]);
            indexDO.TableName = Convert.ToString(dr["TABLE_NAME"]);
            indexDO.IndexName = Convert.ToString(dr["PK_NAME"]);
            indexDO.IsPrimary = true;
            indexDO.IsUnique = true; // OLEDB Doesn't returns UNIQUE column

            foreach (DataRow indexDr in primaryKeys.Rows)
            {
                IndexField indexField = new IndexField();
                indexField.ColumnName = Convert.ToString(Utils.Field(indexDr, "COLUMN_NAME"));
                indexField.OrdinalPosition = Convert.ToInt64(Utils.Field(indexDr, "ORDINAL")); // NOT ORDINAL_POSITION
                indexDO.AddIndexField(indexField);
            }

            return indexDO;
        }
        #endregion

        /// <summary>
        /// Both DELETE prototypes use DELETE FROM with the table-name placeholder; every other SQL
        /// type comes from the base class.
        /// </summary>
        public override string GetSQLPrototype(SQLType sqlType, string selectedCatalog, string selectedSchema, string selectedTable)
        {
            string retVal = string.Empty;

            switch (sqlType)
            {
                case SQLType.DELETE:
                    retVal =  "DELETE FROM " + NonUIConstants.AUTOTEXT_TABLE_NAME + " WHERE <Condition>";
                    break;
                case SQLType.DELETE_ALL:
                    retVal = "DELETE FROM " + NonUIConstants.AUTOTEXT_TABLE_NAME;
                    break;
                default:
                    retVal =  base.GetSQLPrototype(sqlType, selectedCatalog, selectedSchema, selectedTable);
                    break;                         
            }

            return retVal;
        }

        /// <summary>
        /// Tells the base class to include FROM when it generates DELETE statements, matching the
        /// prototypes above.
        /// </summary>
        public override bool IsFromClauseRequiredInDeleteStatement()
        {
            return true;
        }

        public override DbCommandBuilder GetCommandBuilder()
        {
            // The builder is created without an adapter; callers attach one before using it.
            return new OleDbCommandBuilder();
        }

        public override DbDataAdapter GetDbDataAdapter(IDbCommand selectCommand)
        {
            // The as cast turns any command that is not an OleDbCommand into null before it
            // reaches the adapter.
            return new OleDbDataAdapter(selectCommand as OleDbCommand);
        }

        /// <summary>
        /// SETIDENTITY_INSERT is not needed 
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="tableName"></param>
        public override void SetIdentityInsertON(DbConnection conn, string tableName)
        {
            // Do Nothing
        }

        public override string GetConnectionString()
        {
            // Returns the stored string without the exclusive suffix that GetConnection may add.
            return _connectionParams.ConnectionString;
        }

        public override DbProviderFactory GetFactory()
        {
            // Base-class code that obtains objects through this factory receives OleDb types.
            return OleDbFactory.Instance;
        }
    }
}
