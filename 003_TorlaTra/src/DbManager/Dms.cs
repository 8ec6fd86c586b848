/*
 * Copies tables from a source plug-in database to a target one, posting progress to a dialog and
 * writing an HTML log at the end. CopyDbObjectsInBkgnd is the entry point: it copies every table
 * of the source catalog and schema when SourceTableName is empty, otherwise just that table. For
 * each table, CopyTableInBkgnd uses the target's state and the copy modes to drop and recreate,
 * truncate, skip or create the table, then copies rows and builds indexes, checking for
 * cancellation between steps. The fields srcTableName, dbCopyStatus and message carry the current
 * table between methods, so one instance works on one table at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using TorlaTra.DataObjects;
using TorlaTra.Dialogs;
using TorlaTra.Public;
using TorlaTra.Table;
using TorlaTra.Xml;
using Solvofen.Shared;

namespace TorlaTra.DbManager
{
    internal class Dms
    {
        //  constants
        const int BULK_COPY_COMMIT_SIZE = 500;
        /// <summary>
        /// These substrings are matched case-insensitively against exception messages in
        /// CreateIndex to choose how to retry a failed index.
        /// </summary>
        static string NAME_IS_ALREADY_IN_USE = "name is already used";
        static string IDENTIFIER_TOO_LONG = "identifier is too long";
        static string ALREADY_EXISTS = "already exists";
        static string PRIMARY = "PRIMARY";

        //  fields
        int commitSize = BULK_COPY_COMMIT_SIZE;
        /// <summary>
        /// Applies when the target table was missing and had to be created: by default only the
        /// empty table is made and no rows are copied.
        /// </summary>
        CopyModeEnum copyModeIfTableDoesNotExistEnum = CopyModeEnum.CreateTableOnly;

        PlugInInterface source;
        PlugInInterface target;
        string srcCatalog;
        string srcSchema;
        string srcTableName;
        string tarCatalog;
        string tarSchema;
        IDictionary<string, DataTypeMappingDOType> mappings;
        int tableCopyErrorThreshold;
        CopyModeEnum copyModeEnum;
        string logPath;
        ProgressDLG progressForm;
        string originalSrcTableName;
        /// <summary>
        /// Holds one DbCopyStatus per table attempted, in order; CreateHtmlLog turns each entry
        /// into one row of the log.
        /// </summary>
        ArrayList dbCopyStatuses = new ArrayList();
        /// <summary>
        /// Status of the table in progress, replaced at the start of each table and written to by
        /// every step of its copy.
        /// </summary>
        DbCopyStatus dbCopyStatus;
        string message;
        int nbrOfTablesToExport;
        int nbrOfTablesExported;

        //  constructors
        internal Dms(PlugInInterface source, PlugInInterface target)
        {
            this.source = source;
            this.target = target;
        }

        //  properties
        internal string SourceCatalog { get { return this.srcCatalog; } set { this.srcCatalog = value; } }
        internal string SourceSchema { get { return this.srcSchema; } set { this.srcSchema = value; } }
        /// <summary>
        /// CopyAllTablesInBkgnd assigns srcTableName directly, so after a full copy this field
        /// holds the last table's name, and a later call to CopyDbObjectsInBkgnd takes the
        /// single-table path.
        /// </summary>
        internal string SourceTableName { get { return this.srcTableName; } set { this.srcTableName = value; this.originalSrcTableName = value; } }
        internal string TargetCatalog { get { return this.tarCatalog; } set { this.tarCatalog = value; } }
        internal string TargetSchema { get { return this.tarSchema; } set { this.tarSchema = value; } }
        internal IDictionary<string, DataTypeMappingDOType> Mappings { get { return this.mappings; } set { this.mappings = value; } }
        internal int CommitSize { get { return this.commitSize; } set { this.commitSize = value; } }
        internal int TableCopyErrorThreshold { get { return this.tableCopyErrorThreshold; } set { this.tableCopyErrorThreshold = value; } }
        internal CopyModeEnum CopyMode { get { return this.copyModeEnum; } set { this.copyModeEnum = value; } }
        internal CopyModeEnum CopyModeIfTableDoesNotExist { get { return copyModeIfTableDoesNotExistEnum; } set { this.copyModeIfTableDoesNotExistEnum = value; } }
        internal string LogPath { get { return this.logPath; } set { this.logPath = value; } }
        internal ProgressDLG ProgressForm { get { return this.progressForm; } set { this.progressForm = value; } }
        /// <summary>
        /// Appends a backslash and a fixed file name to LogPath, e.g. LogPath "logs" gives
        /// "logs\LogOfDbCopy.html".
        /// </summary>
        internal string LogFileName { get { return this.logPath + "\\LogOfDbCopy.html"; } }
        internal string Message { get { return message; } }
        internal int NumberOfTablesToExport { get { return this.nbrOfTablesToExport; } }
        internal int NumberOfTablesExported { get { return this.nbrOfTablesExported; } }

        //  methods
        internal void CopyDbObjectsInBkgnd()
        {
            if (string.IsNullOrEmpty(this.srcTableName))
            {
                this.CopyAllTablesInBkgnd();
            }
            else
            {
                this.CopySpecifiedTableInBkgnd();
            }
            // Runs after a cancel or after failures too, so the log lists every status recorded up
            // to that point.
            this.CreateHtmlLog();
        }

        void CopyAllTablesInBkgnd()
        {
            ListOfTablesDOType[] listOfTables;

            message = "Reading list of tables from source database...";
            progressForm.DisplayStatus(message);
            // Replacing null with an empty array makes the loop run zero times and sets the table
            // count to 0.
            listOfTables = source.GetTablesEx(srcCatalog, srcSchema, false, false, false, null) ?? new ListOfTablesDOType[0]; // plug-ins give null for no tables

            nbrOfTablesToExport = listOfTables.Length;

            foreach (ListOfTablesDOType tableDO in listOfTables)
            {
                // A cancel stops before the next table begins, and that table gets no status
                // entry.
                if (progressForm.IsCancelled)
                {
                    return;
                }

                dbCopyStatus = new DbCopyStatus();
                // The status is added before the copy starts, so a table that throws still appears
                // in the log along with its error.
                dbCopyStatuses.Add(dbCopyStatus);

                try
                {
                    this.srcTableName = tableDO.TableName;
                    dbCopyStatus.TableName = this.srcTableName;
                    // Exceptions are caught per table, so one failing table doesn't stop the rest;
                    // the error text is appended after a newline.
                    this.CopyTableInBkgnd();
                }
                catch (Exception ex)
                {
                    dbCopyStatus.Message += (Environment.NewLine + ex.Message);
                }

                // Counts every table attempted, including skipped and failed ones.
                nbrOfTablesExported++;
            }
        }

        void CopySpecifiedTableInBkgnd()
        {
            // The single-table path records errors the same way but doesn't touch the table
            // counters, so NumberOfTablesToExport stays 0.
            dbCopyStatus = new DbCopyStatus();
            dbCopyStatuses.Add(dbCopyStatus);

            try
            {
                dbCopyStatus.TableName = this.srcTableName;
                this.CopyTableInBkgnd();
            }
            catch (Exception ex)
            {
                dbCopyStatus.Message += (Environment.NewLine + ex.Message);
            }
        }

        void CopyTableInBkgnd()
        {
            //  see if target table yet exists
            message = "Preparing for copying table: " + this.srcTableName + "...";
            progressForm.DisplayStatus(message);
            // The target table always takes the source table's name; only catalog and schema can
            // differ.
            bool tgtTableExists = target.DoesTableExist(tarCatalog, tarSchema, this.srcTableName);

            //  if so, if drop and re-create confirmed, drop table
            if (tgtTableExists == true)
            {
                // Only DropAndRecreate, Truncate and DoNothing are handled for an existing table;
                // any other CopyMode falls through and appends the rows to what the table already
                // holds.
                if (this.copyModeEnum == CopyModeEnum.DropAndRecreate)
                {
                    message = "Dropping table: " + this.srcTableName + " from target database...";
                    progressForm.DisplayStatus(message);
                    target.DropTable(tarCatalog, tarSchema, this.srcTableName);

                    message = "Creating table: " + this.srcTableName + " in target database...";
                    progressForm.DisplayStatus(message);
                    this.CreateTableInTargetDb();

                    // CreateTable can return without throwing yet leave no table; this re-check
                    // records that in the status and stops before any data is copied.
                    if (target.DoesTableExist(tarCatalog, tarSchema, this.srcTableName) == false)
                    {
                        this.message = "Error Creating table: " + this.srcTableName + " in target database...";
                        this.dbCopyStatus.Message += Environment.NewLine + this.message;
                        progressForm.DisplayStatus(this.message);
                        return;
                    }
                }
                else if (copyModeEnum == CopyModeEnum.Truncate)
                {
                    message = "Truncating table: " + this.srcTableName + " in target database...";
                    progressForm.DisplayStatus(message);
                    target.TruncateTable(tarCatalog, tarSchema, this.srcTableName);
                }
                else if (copyModeEnum == CopyModeEnum.DoNothing)
                {
                    message = "Skipping table: " + this.srcTableName + " in target database...";
                    progressForm.DisplayStatus(message);
                    return;
                }
            }
            else
            {
                this.message = "Creating table: " + this.srcTableName + " in target database...";
                progressForm.DisplayStatus(this.message);
                this.CreateTableInTargetDb();

                if (target.DoesTableExist(tarCatalog, tarSchema, this.srcTableName) == false)
                {
                    this.message = "Error Creating table: " + this.srcTableName + " in target database...";
                    this.dbCopyStatus.Message += Environment.NewLine + this.message;
                    progressForm.DisplayStatus(this.message);
                    return;
                }
                else if (this.copyModeIfTableDoesNotExistEnum == CopyModeEnum.CreateTableOnly)
                {
                    // With the default CreateTableOnly a newly created table is left empty; any
                    // other value continues into the data copy below.
                    return;
                }
            }

            // Cancellation is checked between phases, so a cancelled table keeps whatever earlier
            // phases already did, such as a created or truncated table.
            if (progressForm.IsCancelled)
            {
                return;
            }

            message = "Copying table: " + this.srcTableName + " started...";
            progressForm.DisplayStatus(message);
            this.CopyTableData();
            message = "Copying table: " + this.srcTableName + " ended...";
            progressForm.DisplayStatus(message);

            if (progressForm.IsCancelled)
            {
                return;
            }

            message = "Createing Defaults for table: " + this.srcTableName + " started...";
            progressForm.DisplayStatus(message);
            this.CreateAllDefaults();
            message = "Createing Defaults for table: " + this.srcTableName + " ended...";
            progressForm.DisplayStatus(message);

            if (progressForm.IsCancelled)
            {
                return;
            }

            message = "Creating indexes for table: " + this.srcTableName + " started...";
            progressForm.DisplayStatus(message);
            // Indexes are built after the rows are loaded, so the bulk insert isn't slowed by
            // index upkeep.
            this.CreateTableIndexes();
            message = "Creating indexes for table: " + this.srcTableName + " ended...";
            progressForm.DisplayStatus(message);
        }

        /// <summary>
        /// Builds the target definition from the source table: columns mapped through
        /// MapSourceColumns, primary-key columns forced non-nullable, the description and primary
        /// key carried over. The generated CREATE SQL is stored in the status before the table is
        /// created.
        /// </summary>
        void CreateTableInTargetDb()
        {
            //  get table definition
            TableDefinitionType tableDef = this.source.GetTableDefinition(srcCatalog, srcSchema, this.srcTableName);
            List<ColumnDefinitionType> srcColumns = tableDef.ColumnDefinitions;

            //  map the columns
            List<ColumnDefinitionType> colsToCreate = MapSourceColumns(srcColumns, this.source, this.target, this.mappings);
            IndexDO pks = this.source.GetPrimaryKeys(srcCatalog, srcSchema, this.srcTableName);
            if (pks != null)
            {
                foreach (IndexField pk in pks.GetIndexFields())
                {
                    foreach (ColumnDefinitionType colToCreate in colsToCreate)
                    {
                        // Columns are matched to key fields by exact, case-sensitive name; the
                        // break stops at the first column with that name.
                        if (colToCreate.ColumnName.Equals(pk.ColumnName))
                        {
                            colToCreate.IsNullable = false;
                            break;
                        }
                    }
                }
            }

            //create the parameters
            string lTableName = this.srcTableName;

            TableDefinitionType tblDef = null;
            tblDef = new TableDefinitionType(this.tarCatalog, this.tarSchema, lTableName, colsToCreate);
            tblDef.Description = tableDef.Description;
            if (pks != null)
            {
                // The primary key is the only index created with the table; the others are added
                // later by CreateTableIndexes.
                tblDef.Indexes = new List<IndexDO>();
                tblDef.Indexes.Add(pks);
            }
            else
            {
                tblDef.Indexes = null;
            }

            // The SQL is stored before creation is tried, so the log shows it even when creation
            // fails.
            dbCopyStatus.CreateTableSQL = this.target.GenerateCreateTableSQL(tblDef);
            try
            {
                this.target.CreateTable(tblDef);
            }
            catch (Exception)
            {
                //  This try catch is only for catching DEFAULT errors.
                //  Some databases report errors on defaults even though
                //  the table actually got created ok.
                //  So test for that use case here.
                if (this.target.DoesTableExist(tarCatalog, tarSchema, this.srcTableName) == true)
                {
                    return;
                }
                // Retries with every default removed; if this second CreateTable throws, the
                // exception reaches the per-table catch in the caller.
                RemoveAllDefaults(tblDef);
                this.target.CreateTable(tblDef);
                // This assigns rather than appends, replacing any earlier message in the status.
                dbCopyStatus.Message = "Warning! Table created without any column Defaults";
            }
        }

        /// <summary>
        /// Returns one new column per source column, in the same order. Each column's type is
        /// looked up in mappings by its source type name, so a type with no entry makes the indexer
        /// throw. A non-empty NewTargetTypeName overrides TargetTypeName.
        /// </summary>
        internal static List<ColumnDefinitionType> MapSourceColumns(List<ColumnDefinitionType> srcColumns, PlugInInterface source, PlugInInterface target, IDictionary<string, DataTypeMappingDOType> mappings)
        {
            List<ColumnDefinitionType> colsToCreate = new List<ColumnDefinitionType>(srcColumns.Count);
            foreach (ColumnDefinitionType srcCol in srcColumns)
            {
                ColumnDefinitionType colToCreate = new ColumnDefinitionType();
                colsToCreate.Add(colToCreate);
                colToCreate.ColumnName = srcCol.ColumnName;

                //  first need to find a source data type mapping
                colToCreate.DataTypeName = srcCol.DataTypeName;

                //  jump from srcTypeName to targetTypeName (via newTargetTypeName if exists.)
                if (string.IsNullOrEmpty(mappings[srcCol.DataTypeName].NewTargetTypeName) == true)
                {
                    colToCreate.DataTypeName = mappings[srcCol.DataTypeName].TargetTypeName;
                }
                else
                {
                    colToCreate.DataTypeName = mappings[srcCol.DataTypeName].NewTargetTypeName;
                }

                colToCreate.MaxSize = srcCol.MaxSize;
                colToCreate.DecimalDigits = srcCol.DecimalDigits;
                // A non-empty TargetDataSize overrides the source sizes: "10,2" gives MaxSize 10
                // and DecimalDigits 2, while "255" gives 255 and 0.
                if (string.IsNullOrEmpty(mappings[srcCol.DataTypeName].TargetDataSize) == false)
                {
                    string csDelimitedSize = mappings[srcCol.DataTypeName].TargetDataSize;
                    // Empty entries are dropped, so ",5" yields MaxSize 5; a part that isn't a
                    // number makes Convert.ToInt32 throw a FormatException.
                    string[] sizes = csDelimitedSize.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    int maxSize = Convert.ToInt32(sizes[0]);
                    int decimalDigitsSize = 0;
                    if (sizes.Length > 1)
                    {
                        decimalDigitsSize = Convert.ToInt32(sizes[1]);
                    }

                    colToCreate.MaxSize = maxSize;
                    colToCreate.DecimalDigits = decimalDigitsSize;
                }

                colToCreate.IsNullable = srcCol.IsNullable;
                colToCreate.Description = srcCol.Description;
                colToCreate.IsIdentity = srcCol.IsIdentity;
                colToCreate.IdentitySeed = srcCol.IdentitySeed;
                colToCreate.IdentityIncrement = srcCol.IdentityIncrement;
                colToCreate.DefaultValue = srcCol.DefaultValue;
                colToCreate.IsCaseSensitive = srcCol.IsCaseSensitive;
            }
            return colsToCreate;
        }

        void RemoveAllDefaults(TableDefinitionType tableDef)
        {
            foreach (ColumnDefinitionType colDef in tableDef.ColumnDefinitions)
            {
                colDef.DefaultValue = null;
            }
        }

        void CreateAllDefaults()
        {
        }

        /// <summary>
        /// Returns the first key whose TypeName equals typeName, ignoring case under the current
        /// culture; keys with a null TypeName are skipped, and null is returned when nothing
        /// matches.
        /// </summary>
        static DataTypeDOType FindSourceDataTypeRow(string typeName, IDictionary<DataTypeDOType, DataTypeDOType> mappings)
        {
            DataTypeDOType srcType = null;

            foreach (DataTypeDOType mapping in mappings.Keys)
            {
                if ((mapping.TypeName != null) && (mapping.TypeName.Equals(typeName, StringComparison.CurrentCultureIgnoreCase)))
                {
                    srcType = mapping;
                    break;
                }
            }

            return srcType;
        }

        /// <summary>
        /// Reads every row of the source table through a reader and hands it to the target
        /// plug-in's ImportData, along with the commit size, error threshold, status and progress
        /// form. ImportData fills in the read, written and error counts shown afterwards.
        /// </summary>
        void CopyTableData()
        {
            //  read the data
            string srcSql = "SELECT * FROM " + source.GetFullyQualifiedTableName(srcCatalog, srcSchema, srcTableName);

            using (DbConnection conn = source.GetConnection())
            {
                DbDataReader reader = source.GetReader(srcSql, conn);

                //  write the data
                target.ImportData(tarCatalog, tarSchema, srcTableName, reader, commitSize, tableCopyErrorThreshold, dbCopyStatus, progressForm);
                // The reader is closed inside the using block, before its connection is disposed.
                reader.Close();
            }

            //  display copy completion
            this.progressForm.DisplayStatus("# of recs read from " + this.srcTableName + ": " + dbCopyStatus.NumberRead +
                ", inserted: " + dbCopyStatus.NumberWritten + ", in error: " + dbCopyStatus.NumberInError +
                ", Time Elapsed: " + dbCopyStatus.TimeTaken);
        }

        void CreateTableIndexes()
        {
            List<IndexDO> indexes = source.GetIndexesEx(srcCatalog, srcSchema, srcTableName);
            string createIndexSql;

            foreach (IndexDO indexDO in indexes)
            {
                // The source index objects are changed in place to point at the target catalog and
                // schema before the SQL is generated.
                indexDO.Catalog = tarCatalog;
                indexDO.Schema = tarSchema;
                createIndexSql = this.CreateIndex(indexDO);
                // CreateIndex returns null on success. The ORA-01408 case returns an empty string,
                // which still passes this test and adds a blank line.
                if (createIndexSql != null)
                {
                    this.dbCopyStatus.Message += Environment.NewLine + createIndexSql;
                    this.progressForm.DisplayStatus(createIndexSql);
                }
            }
        }

        /// <summary>
        /// Tries up to three times to create the index, renaming or shortening it between tries
        /// according to the error text. Returns null on success, when the plug-in produces no SQL,
        /// or when the error mentions "already exists"; otherwise it returns the last error
        /// message.
        /// </summary>
        string CreateIndex(IndexDO indexDO)
        {
            string errorMessage = null;
            string createIndexSql = null;

            int nbrTries = 0;
            int maxNbrTries = 3;

            while (nbrTries < maxNbrTries)
            {
                ++nbrTries;
                try
                {
                    createIndexSql = target.GetCreateIndexSQL(indexDO);
                    // Empty SQL means the target plug-in has nothing to create for this index, so
                    // the loop ends with no error.
                    if (string.IsNullOrEmpty(createIndexSql) == true)
                    {
                        break;
                    }

                    target.ExecuteSQL(createIndexSql);
                    // Success clears any error left by an earlier try, and the break at the loop's
                    // end exits.
                    errorMessage = null;
                }
                catch (Exception ex)
                {
                    errorMessage = "Error creating index: " + indexDO.IndexName +
                        " on table: " + this.srcTableName + " in target database. SQL: " + createIndexSql +
                        Environment.NewLine + ", exception: " + ex.Message;

                    // Gives 0 to 99, seeded by the current second, e.g. "IX_Orders" becomes
                    // "IX_Orders42" on the next try; two errors in the same second get the same
                    // suffix.
                    int random = new Random(DateTime.Now.Second).Next(100);
                    // The tests run in order: "name is already used" or "PRIMARY" appends the
                    // suffix and retries, "already exists" stops, and "identifier is too long"
                    // halves the name (40 characters become 20) and retries. Because "already
                    // exists" is checked before "PRIMARY", a message containing both stops the
                    // loop.
                    if (ex.Message.ToLower().Contains(NAME_IS_ALREADY_IN_USE.ToLower()) == true)
                    {
                        //  MS SQL Server
                        indexDO.IndexName += random;
                    }
                    else if (ex.Message.ToLower().Contains(ALREADY_EXISTS.ToLower()) == true)
                    {
                        //MySql 
                        //  Duplicate key name
                        break;
                    }
                    else if (ex.Message.ToLower().Contains(PRIMARY.ToLower()) == true)
                    {
                        //MySql 
                        //When an index was named "PRIMARY", rename it.
                        indexDO.IndexName += random;
                    }
                    else if (ex.Message.ToLower().Contains(IDENTIFIER_TOO_LONG.ToLower()) == true)
                    {
                        //Oracle.
                        indexDO.IndexName = indexDO.IndexName.Substring(0, indexDO.IndexName.Length/2);
                    }
                    else if (ex.Message.ToLower().Contains("ORA-01408".ToLower()) == true)
                    {
                        //ORA-01408: such column list already indexed
                        //For example: non-unique index on PK with same name

                        errorMessage = string.Empty;
                        // An empty message marks this as a non-failure, since the same columns are
                        // already indexed.
                        break;
                    }
                    else
                    {
                        // Any other error stops retrying and keeps its message.
                        break;
                    }
                    // Retries with the changed name; after the third try the loop ends and the
                    // last error stands.
                    continue;
                }
                break;
            }

            if (errorMessage != null)
            {
                // Any error mentioning "already exists", in any case, is dropped here and never
                // reported.
                if (errorMessage.ToLower().Contains(ALREADY_EXISTS.ToLower()) == true)
                {
                    errorMessage = null;
                }
            }            

            return errorMessage;
        }

        /// <summary>
        /// Builds one column for each public property of DbCopyStatus, in the order GetProperties
        /// returns them, and one row per recorded status. Properties whose value is null leave
        /// their cell unset. The table is then turned into XML and saved to LogFileName.
        /// </summary>
        void CreateHtmlLog()
        {
            //  create the new table
            TorlaTra.Table.Table table = new TorlaTra.Table.Table();

            //  add the columns to the table
            Type type = typeof(DbCopyStatus);
            PropertyInfo[] propertyInfos = type.GetProperties();
            foreach (PropertyInfo info in propertyInfos)
            {
                table.AddColumn(info.Name);
            }

            //  iterate through all the records in the data copy statuses array
            //  adding a record to the table for each one.
            for (int i = 0; i < dbCopyStatuses.Count; ++i)
            {
                Row tableRow = table.AddRow();
                for (int j = 0; j < propertyInfos.Length; j++)
                {
                    PropertyInfo info = propertyInfos[j];
                    if (info.GetValue(dbCopyStatuses[i], null) != null)
                    {
                        tableRow.Cell(j).Value = info.GetValue(dbCopyStatuses[i], null).ToString();
                    }
                }
            }

            //  create the xml from the table
            XmlModel model = new XmlModel(table);
            System.Xml.XmlDocument doc = model.GetTableAsXmlDocumnet();

            //  save the model as an xml file
            model.SaveDocumentToFile(doc, this.LogFileName, true);
        }
    }
}
