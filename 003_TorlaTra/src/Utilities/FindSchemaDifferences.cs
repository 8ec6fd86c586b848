/*
 * Compares the tables and columns of two data sources, a base one and a later one, each reached
 * through its own plug-in object, and records what the later one added, dropped or changed.
 * FindDifferences drives the run: it points each plug-in at its catalog or schema, fetches both
 * table lists, runs the table comparison, and then compares columns only for tables present in
 * both. Results build up in this instance's lists and are read afterwards through the TablesAdded,
 * TablesDeleted and Columns* properties. Names are matched case-insensitively by upper-casing
 * them. Between steps the message loop is pumped, and the run returns early once Stop is set,
 * which leaves the lists only partly filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using System.Collections;

using Solvofen.Shared;

using TorlaTra.Public;
using TorlaTra.DataObjects;
using TorlaTra.DbManager;

namespace TorlaTra.Utilities
{
    internal class FindSchemaDifferences
    {
        #region Fields

        /// <summary>
        /// Everything is reported relative to the base plug-in, so "added" means present only
        /// through the later plug-in and "deleted" means present only through the base one.
        /// </summary>
        private PlugInInterface baseVersionPlugInObj = null;
        private PlugInInterface laterVersionPlugInObj = null;

        /// <summary>
        /// These hold upper-cased table names as strings. The TablesAdded and TablesDeleted
        /// properties copy them out as string arrays.
        /// </summary>
        private ArrayList listOfTablesAddedInLater = new ArrayList();
        private ArrayList listOfTablesDeletedInLater = new ArrayList();

        /// <summary>
        /// Each entry is a TableDefinitionType for one table that has at least one affected column,
        /// and its column list holds only those affected columns.
        /// </summary>
        private ArrayList listOfColumnsAddedLater = new ArrayList();
        private ArrayList listOfColumnsDeletedLater = new ArrayList();
        private ArrayList listOfColumnsModifiedLater = new ArrayList();

        /// <summary>
        /// Set through Stop and read after each Application.DoEvents call. Because DoEvents lets UI
        /// event handlers run, a handler can set it in the middle of a run.
        /// </summary>
        private bool stop = false;

        /// <summary>
        /// Original-case table names, sorted. FindTableName searches these to get back the spelling
        /// each source uses, since the comparison keys are upper-cased.
        /// </summary>
        private string[] baseListOfTableNames = null;
        private string[] laterListOfTableNames = null;

        /// <summary>
        /// Upper-cased names of tables found in both sources. FindTableDifferences fills it, and
        /// the column comparison walks it.
        /// </summary>
        private ArrayList listOfCommonTableNames = new ArrayList();

        /// <summary>
        /// Keyed by upper-cased table name. Dictionary.Add throws ArgumentException if one source
        /// returns two tables whose names differ only in case. Nothing clears these maps or the
        /// result lists, so one instance serves one comparison.
        /// </summary>
        private IDictionary<string, ListOfTablesDOType> mapOfBaseTableNameToRow = new Dictionary<string, ListOfTablesDOType>();
        private IDictionary<string, ListOfTablesDOType> mapOfLaterTableNameToRow = new Dictionary<string, ListOfTablesDOType>();

        #endregion

        #region Constructor

        internal FindSchemaDifferences(PlugInInterface baseVersionPlugInObj, PlugInInterface laterVersionPlugInObj)
        {
            this.baseVersionPlugInObj = baseVersionPlugInObj;
            this.laterVersionPlugInObj = laterVersionPlugInObj;
        } // FindSchemaDifferences()

        #endregion

        #region Internal Methods

        /// <summary>
        /// Setting this to true makes a running FindDifferences return at its next check. A
        /// GetTablesEx or GetTableDefinition call that is already running is not interrupted.
        /// </summary>
        internal bool Stop
        {
            set
            {
                stop = value;
            }

            get
            {
                return stop;
            }
        } // Stop

        /// <summary>
        /// The catalog and schema arguments are passed straight to the plug-ins. When mappings is
        /// null, base columns are compared without any mapping.
        /// </summary>
        internal void FindDifferences(string baseCatalog,
            string baseSchema, string laterCatalog, string laterSchema,
            IDictionary<string, DataTypeMappingDOType> mappings)
        {
            // Processes pending window messages so the UI stays responsive and a Stop set by a
            // handler is seen here, before any plug-in call is made.
            Application.DoEvents();
            if (stop)
            {
                return;
            }
            
            // SupportsCatalogs takes precedence; when a source has both capabilities, only the
            // catalog is set.
            if (baseVersionPlugInObj.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                baseVersionPlugInObj.SetCurrentCatalogName(
                        baseCatalog);
            }

            else if (baseVersionPlugInObj.HasCapability(DataSourceCapability.SupportsSchemas))
            {
                baseVersionPlugInObj.SetCurrentSchemaName(baseSchema);
            }

            // A null result from GetTablesEx becomes an empty array. For example, if the base
            // returns null and the later source has T1 and T2, both are reported as added.
            ListOfTablesDOType[] baseListOfTables =
                    baseVersionPlugInObj.GetTablesEx(
                    baseCatalog, baseSchema, false, false, false, null) ?? new ListOfTablesDOType[0];

            Application.DoEvents();
            if (stop)
            {
                return;
            }

            // The later source is set up the same way: catalog first, otherwise schema, then its
            // table list is fetched.
            if (laterVersionPlugInObj.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                laterVersionPlugInObj.SetCurrentCatalogName(
                        laterCatalog);
            }

            else if (laterVersionPlugInObj.HasCapability(DataSourceCapability.SupportsSchemas))
            {
                laterVersionPlugInObj.SetCurrentSchemaName(laterSchema);
            }

            ListOfTablesDOType[] laterListOfTables =
                       laterVersionPlugInObj.GetTablesEx(
                        laterCatalog, laterSchema, false, false, false, null) ?? new ListOfTablesDOType[0];

            Application.DoEvents();
            if (stop)
            {
                return;
            }
            
            // This must run before the column comparison, because it fills listOfCommonTableNames
            // and the sorted name arrays that FindColumnDifferences reads.
            FindTableDifferences(
                    baseListOfTables, laterListOfTables);
            
            Application.DoEvents();
            if (stop)
            {
                return;
            }
            
            // Only tables present in both sources reach the column comparison. Added or deleted
            // tables never contribute column entries.
            FindColumnDifferences(baseCatalog,
                    baseSchema, laterCatalog, laterSchema, mappings);
        } // FindDifferences()

        //////////////////////////////////////////////////////
        //
        // The next property collects the list of tables which 
        // have been added after 'baseVersion'
        //
        internal string[] TablesAdded
        {
            get
            {
                // ArrayList.ToArray(Type) builds a string array that the cast accepts. The names
                // are upper-cased and follow the sorted order of the later source's names.
                return (string[])listOfTablesAddedInLater.ToArray(
                    typeof(System.String));
            }
        } // TablesAdded

        //////////////////////////////////////////////////////
        //
        // The next property collects the list of tables which 
        // have been deleted after 'baseVersion'.
        //
        internal string[] TablesDeleted
        {
            get
            {
                return (string[])listOfTablesDeletedInLater.ToArray(
                    typeof(System.String));
            }
        } // TablesDeleted

        //////////////////////////////////////////////////////
        //
        // The next property collects the list of columns which 
        // have been added after 'baseVersion'
        //
        internal TableDefinitionType[] ColumnsAdded
        {
            get
            {
                // Each element names a table by its later catalog, schema and name, and lists only
                // the columns that are new in it.
                return (TableDefinitionType[])listOfColumnsAddedLater.ToArray(
                                            typeof(TableDefinitionType));
            }
        } // ColumnsAdded

        //////////////////////////////////////////////////////
        //
        // The next property collects the list of columns which 
        // have been deleted after 'baseVersion'.
        //
        internal TableDefinitionType[] ColumnsDeleted
        {
            get
            {
                // Each element carries the later source's catalog, schema and table name, but its
                // column definitions come from the base source, because those columns no longer
                // exist in the later one.
                return (TableDefinitionType[])listOfColumnsDeletedLater.ToArray(
                                            typeof(TableDefinitionType));
            }
        } // ColumnsDeleted

        //////////////////////////////////////////////////////
        //
        // The next property collects the list of columns which 
        // have been modified after 'baseVersion'
        //
        internal TableDefinitionType[] ColumnsModified
        {
            get
            {
                // The column list holds the later definitions. Tag holds a list of the matching
                // base definitions, in the same order.
                return (TableDefinitionType[])listOfColumnsModifiedLater.ToArray(
                                            typeof(TableDefinitionType));
            }
        } // ColumnsModified

        #endregion

        #region Private Methods

        //////////////////////////////////////////////////////
        /// <summary>
        /// Note that the variables 'listOfTablesAddedInLater' and 
        /// 'listOfTablesDeletedInLater' are updated as and when we
        /// identify newly added tables and tables which have been
        /// dropped.
        ///
        /// 'listOfCommonTableNames' is updated to list the name of
        /// the tables which are present in both the schemas.
        ///
        /// The list of table names in DB schemas (both the base DB
        /// schema and later DB schema) are sorted in the alphabetical
        /// order.
        /// </summary>
        ///
        /// <param name="baseListOfTables">
        /// This will be list of tables present in 'base' schema.
        /// </param>
        ///
        ///<param name="laterListOfTables">
        /// This will be list of tables present in 'later' schema.
        /// </param>
        private void FindTableDifferences(
                ListOfTablesDOType[] baseListOfTables,
                ListOfTablesDOType[] laterListOfTables)
        {
            // Create sorted list of table names in base Schema
            baseListOfTableNames = new string[baseListOfTables.Length];
            // i fills the name array by position while the same loop fills the upper-cased lookup
            // map.
            int i = 0;
			foreach (ListOfTablesDOType rowObj in baseListOfTables)
			{
				baseListOfTableNames[i++] = rowObj.TableName;
                // The upper-cased key makes later lookups case-insensitive. Two base tables
                // differing only in case make Add throw.
                mapOfBaseTableNameToRow.Add(rowObj.TableName.ToUpper(), rowObj);
			} // foreach (ListOfTablesDOType rowObj in baseListOfTables)
            
            // Array.Sort uses the default string comparer, and this order decides the order of the
            // deleted list.
            Array.Sort(baseListOfTableNames);

            Application.DoEvents();
            if (stop)
            {
                return;
            }
            
            // Create sorted list of table names in later Schema
            laterListOfTableNames = new string[laterListOfTables.Length];
            i = 0;
			foreach (ListOfTablesDOType rowObj in laterListOfTables)
			{
				laterListOfTableNames[i++] = rowObj.TableName;
                mapOfLaterTableNameToRow.Add(rowObj.TableName.ToUpper(), rowObj);
			} // foreach (ListOfTablesDOType rowObj in laterListOfTables)

            Array.Sort(laterListOfTableNames);

            Application.DoEvents();
            if (stop)
            {
                return;
            }
            
		    // Each later table is classified once. For example, base {Orders, CUSTOMERS} and later
		    // {customers, Items} give added ITEMS and common CUSTOMERS.
		    foreach (string tableName in laterListOfTableNames)
            {
                string tableNameToFind = tableName.ToUpper();

                if (! mapOfBaseTableNameToRow.ContainsKey(tableNameToFind))
                {
                    listOfTablesAddedInLater.Add(tableNameToFind);
                }

                else
                {
                    listOfCommonTableNames.Add(tableNameToFind);
                }
            } // foreach (string tableName in laterListOfTableNames)

            Application.DoEvents();
            if (stop)
            {
                return;
            }
            
		    // Continuing that example, ORDERS is missing from the later map and is recorded as
		    // deleted. Common tables were already collected, so this pass only looks for
		    // deletions.
		    foreach (string tableName in baseListOfTableNames)
            {
                string tableNameToFind = tableName.ToUpper();
                if (! mapOfLaterTableNameToRow.ContainsKey(tableNameToFind))
                {
                    listOfTablesDeletedInLater.Add(tableNameToFind);
                }
            } // foreach (string tableName in baseListOfTableNames)
        } // private void FindTableDifferences(...)
        //////////////////////////////////////////////////////

        //////////////////////////////////////////////////////
        // Note that the variables 'listOfColumnsAddedLater',
        // 'listOfColumnsDeletedLater' and 'listOfColumnsModifiedLater'
        // are updated as and when we identify newly added, dropped
        // and modified columns.
        //
        // This procedure is called ONLY for the tables which are
        // present in BOTH the schemas. That list is in 
        // 'listOfCommonTableNames'.
        private void FindColumnDifferences(
            string baseCatalog, string baseSchema,
            string laterCatalog, string laterSchema, 
            IDictionary<string, DataTypeMappingDOType> mappings)
        {
            // The common list is in the sorted order of later names, so the column results follow
            // that order.
            foreach (string commonTableName in listOfCommonTableNames)
            {
                // Pick the actual table name as in base DB and later DB.
                string table1 = FindTableName(commonTableName, baseListOfTableNames);
                // The plug-ins receive each source's own spelling of the name, not the upper-cased
                // key. For example, CUSTOMERS resolves to "CUSTOMERS" in the base and "customers"
                // in the later source.
                string table2 = FindTableName(commonTableName, laterListOfTableNames);

                FindColumnDifferences(baseCatalog, baseSchema, table1, 
                        laterCatalog, laterSchema, table2, mappings);
            } // foreach (string commonTableName in listOfCommonTableNames)
        } // private void FindColumnDifferences(...)
        //////////////////////////////////////////////////////

        //////////////////////////////////////////////////////
        private string FindTableName(string tableName,
            string[] listOfTableNames)
		{
			// Does a linear scan with a culture-aware, case-insensitive comparison and returns the
			// first match, or null when nothing matches.
			foreach (string table in listOfTableNames)
			{
				if (table.Equals(tableName, StringComparison.CurrentCultureIgnoreCase))
				{
					return table;
				}
			} // foreach (string table in listOfTableNames)

			return null;
		} // private string FindTableName(...)
        //////////////////////////////////////////////////////

        //////////////////////////////////////////////////////
        private void FindColumnDifferences(string baseCatalog,
            string baseSchema, string baseTableName, string laterCatalog,
            string laterSchema, string laterTableName,
            IDictionary<string, DataTypeMappingDOType> mappings)
        {
            // This check runs once per common table, so Stop takes effect between tables.
            Application.DoEvents();
            if (stop)
            {
                return;
            }
            
            TableDefinitionType baseTableDefinition = 
                    baseVersionPlugInObj.GetTableDefinition(baseCatalog,
                        baseSchema, baseTableName);
            List<ColumnDefinitionType> listOfBaseColumnDefs =
                    baseTableDefinition.ColumnDefinitions;

            if (mappings != null)
            {
                // When mappings are given, the base column list is replaced by what
                // Dms.MapSourceColumns returns for both plug-ins. Every check below then works on
                // those mapped definitions.
                listOfBaseColumnDefs = 
                    Dms.MapSourceColumns(listOfBaseColumnDefs, 
                    baseVersionPlugInObj, laterVersionPlugInObj, mappings);
            }

            List<ColumnDefinitionType> listOfLaterColumnDefs =
            laterVersionPlugInObj.GetTableDefinition(laterCatalog,
                laterSchema, laterTableName).ColumnDefinitions;

            // Both column maps are keyed by upper-cased column name. Two columns in one table that
            // differ only in case make Add throw.
            IDictionary<string, ColumnDefinitionType> mapOfBaseColumnDefs =
                new Dictionary<string, ColumnDefinitionType>(listOfBaseColumnDefs.Count);

            foreach (ColumnDefinitionType columnDef in listOfBaseColumnDefs)
            {
                mapOfBaseColumnDefs.Add(columnDef.ColumnName.ToUpper(), columnDef);
            } // foreach (ColumnDefinitionType columnDef in listOfBaseColumnDefs)
            
            IDictionary<string, ColumnDefinitionType> mapOfLaterColumnDefs =
                        new Dictionary<string, ColumnDefinitionType>(listOfLaterColumnDefs.Count);
            
            foreach (ColumnDefinitionType columnDef in listOfLaterColumnDefs)
            {
                mapOfLaterColumnDefs.Add(columnDef.ColumnName.ToUpper(), columnDef);
            } // foreach (ColumnDefinitionType columnDef in listOfLaterColumnDefs)
            
            // A first pass counts the later columns missing from the base and remembers the names
            // found in both. For example, base {ID, NAME} and later {id, Name, EMAIL} give a count
            // of 1 and names to verify [ID, NAME].
            int addedColumnCount = 0;
            ArrayList explicitColumnsToVerify = new ArrayList();
            foreach (ColumnDefinitionType columnDef in listOfLaterColumnDefs)
            {
                string columnName = columnDef.ColumnName.ToUpper();
                if (! mapOfBaseColumnDefs.ContainsKey(columnName))
                {
                    ++ addedColumnCount;
                }

                else
                {
                    explicitColumnsToVerify.Add(columnName);
                }
            } // foreach (ColumnDefinitionType columnDef in listOfColumnDefs)
            
            // The list is built in a second pass only when something was added, so tables without
            // new columns get no entry.
            if (addedColumnCount > 0)
            {
                List<ColumnDefinitionType> listOfColumnDefsAdded =
                        new List<ColumnDefinitionType>(addedColumnCount);
            
                foreach (ColumnDefinitionType columnDef in listOfLaterColumnDefs)
                {
                    string columnName = columnDef.ColumnName.ToUpper();
                    if (! mapOfBaseColumnDefs.ContainsKey(columnName))
                    {
                        listOfColumnDefsAdded.Add(columnDef);
                    }
                } // foreach (ColumnDefinitionType columnDef in listOfColumnDefs)
                
                // The entry is labelled with the later catalog, schema and table name.
                TableDefinitionType tableInformation = new TableDefinitionType(laterCatalog,
                    laterSchema, laterTableName, listOfColumnDefsAdded);
                listOfColumnsAddedLater.Add(tableInformation);
            } // if (addedColumnCount > 0)
            
            // Deletions use the same count-then-collect pattern, over the base columns this time.
            // In the example above no base column is missing, so no deleted entry is made.
            int deletedColumnCount = 0;
            foreach (ColumnDefinitionType columnDef in listOfBaseColumnDefs)
            {
                string columnName = columnDef.ColumnName.ToUpper();
                if (! mapOfLaterColumnDefs.ContainsKey(columnName))
                {
                    ++ deletedColumnCount;
                }
            } // foreach (ColumnDefinitionType columnDef in listOfColumnDefs)
            
            if (deletedColumnCount > 0)
            {
                List<ColumnDefinitionType> listOfColumnDefsDeleted =
                        new List<ColumnDefinitionType>(deletedColumnCount);
            
                foreach (ColumnDefinitionType columnDef in listOfBaseColumnDefs)
                {
                    string columnName = columnDef.ColumnName.ToUpper();
                    if (! mapOfLaterColumnDefs.ContainsKey(columnName))
                    {
                        listOfColumnDefsDeleted.Add(columnDef);
                    }
                } // foreach (ColumnDefinitionType columnDef in listOfColumnDefs)
                
                // The deleted base columns are filed under the later table's name, as for
                // additions.
                TableDefinitionType tableInformation = new TableDefinitionType(laterCatalog, 
                    laterSchema, laterTableName, listOfColumnDefsDeleted);
                listOfColumnsDeletedLater.Add(tableInformation);
            } // if (deletedColumnCount > 0)
            
            // Descriptions are compared only when both sources report TableCommentsAreSupported.
            // Otherwise, columns that differ only in description count as the same.
            bool verifyComments = baseVersionPlugInObj.HasCapability(
                DataSourceCapability.TableCommentsAreSupported) && 
                laterVersionPlugInObj.HasCapability(
                DataSourceCapability.TableCommentsAreSupported);

            // Each common column is compared once to count the changes. The second loop below
            // repeats the comparison to collect the pairs only when the count is above zero.
            int modifiedColumnCount = 0;
            foreach (string columnName in explicitColumnsToVerify)
            {
                ColumnDefinitionType baseColumnDef = mapOfBaseColumnDefs[columnName];
                ColumnDefinitionType laterColumnDef = mapOfLaterColumnDefs[columnName];
                
                if (! AreColumnsSame(baseColumnDef, laterColumnDef, verifyComments))
                {
                    ++ modifiedColumnCount;
                }
            } // foreach (string columnName in explicitColumnsToVerify)

            if (modifiedColumnCount > 0)
            {
				// The two lists grow in step, so index k of each refers to the same column in the
				// base and later sources.
				List<ColumnDefinitionType> listOfBaseColumnDefsModified =
                        new List<ColumnDefinitionType>(modifiedColumnCount);

				List<ColumnDefinitionType> listOfLaterColumnDefsModified =
                        new List<ColumnDefinitionType>(modifiedColumnCount);

                foreach (string columnName in explicitColumnsToVerify)
                {
                    // The names in explicitColumnsToVerify are already upper-cased, so ToUpper
                    // here leaves the key unchanged.
                    ColumnDefinitionType baseColumnDef = 
                        mapOfBaseColumnDefs[columnName.ToUpper()];
                    
                    ColumnDefinitionType laterColumnDef = 
                        mapOfLaterColumnDefs[columnName.ToUpper()];

                    if (! AreColumnsSame(baseColumnDef, laterColumnDef, verifyComments))
                    {
                        listOfBaseColumnDefsModified.Add(baseColumnDef);
						listOfLaterColumnDefsModified.Add(laterColumnDef);
                    }
                } // foreach (ColumnDefinitionType columnDef in listOfColumnDefs)
                
                // The later definitions form the entry's column list, and the base definitions go
                // into Tag just below.
                TableDefinitionType tableInformation = new TableDefinitionType(laterCatalog, 
                    laterSchema, laterTableName, listOfLaterColumnDefsModified);
                
				// Save the source table column defs
                tableInformation.Tag = listOfBaseColumnDefsModified;
                
                listOfColumnsModifiedLater.Add(tableInformation);
            } // if (modifiedColumnCount > 0)
        } // private void FindColumnDifferences(...)
        //////////////////////////////////////////////////////

        //////////////////////////////////////////////////////
        private bool AreColumnsSame(ColumnDefinitionType baseColumnDef, ColumnDefinitionType laterColumnDef,
            bool verifyCommentsAlso = true)
        {
            // The checks form an else-if chain, so only the first difference found matters, and
            // the rest are skipped once same is false.
            bool same = true;

            // The checks run in this order: nullability, data type name (compared ignoring case,
            // so "int" equals "INT"), decimal digits, default value, maximum size, identity.
            if (baseColumnDef.IsNullable != laterColumnDef.IsNullable)
            {
                same = false;
            }
            
            else if (! baseColumnDef.DataTypeName.Equals(laterColumnDef.DataTypeName, StringComparison.CurrentCultureIgnoreCase))
            {
                same = false;
            }
            
            else if (baseColumnDef.DecimalDigits != laterColumnDef.DecimalDigits)
            {
                same = false;
            }
            
            else if (baseColumnDef.DefaultValue != laterColumnDef.DefaultValue)
            {
                same = false;
            }
            
            else if (baseColumnDef.MaxSize != laterColumnDef.MaxSize)
            {
                same = false;
            }

            else if (baseColumnDef.IsIdentity != laterColumnDef.IsIdentity)
            {
                same = false;
            }

            // The description is compared last, and only when comments are requested and no
            // earlier property differed. The one caller here always passes verifyComments
            // explicitly, so the default of true is not used.
            if (verifyCommentsAlso)
            {
                if (same)
                {
                    if (baseColumnDef.Description != laterColumnDef.Description)
                    {
                        same = false;
                    }
                }
            }

            return same;
        } // private bool AreColumnsSame(...)
        //////////////////////////////////////////////////////

        #endregion
    }
}
