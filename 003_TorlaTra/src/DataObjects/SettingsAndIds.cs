namespace TorlaTra.DataObjects
{
    /// <summary>
    /// Ids of the rows in the repository table UserSettings. A setting is stored under the id's
    /// number as text, e.g. "19", so a member's value must never change once released.
    /// </summary>
    public enum SettingID
    {
        CustomerId = 1,
        CorpId = 2,
        PreviousVersionEdition = 3,
        PreviousVersionMajor = 4,
        PreviousVersionMinor = 5,
        CurrentVersionEdition = 6,
        CurrentVersionMajor = 7,
        CurrentVersionMinor = 8,
        OracleLicenseKey = 9,
        MySQLLicenseKey = 10,
        PostgreSQLLicenseKey = 11,
        IBMDB2LicenseKey = 12,
        AccessLicenseKey = 13,
        SQLServerLicenseKey = 14,
        Access2007LicenseKey = 15,
        SQLiteLicenseKey = 16,
        ExecutionTimeOut = 17,
        MaxRecordsToShowWhileBrowsingTable = 18,
        /// <summary>
        /// ResultsTabItemUserControl.SortGridColumnsByName reads this setting.
        /// </summary>
        AutoSortResultGridColumns = 19,
        SystemFontSize = 20,
        AutoOpenBehaviour = 21,
        EditorTextForConnection = 22,
        ConnectionOpenOnAppClose = 23,
        WindowSizeAndPosition = 24,
        EmailConfig = 25,
        HelpVersion = 26,
        /// <summary>
        /// Base of the help links: the link with id N is stored under UserDefinedHelp + N.
        /// </summary>
        UserDefinedHelp = 10000,
    }

    /// <summary>
    /// Stored as its number under SettingID.AutoOpenBehaviour.
    /// </summary>
    public enum AutoOpenBehaviourType
    {
        AutoOpenAsMarked = 0,
        AutoOpenAtLastClose = 1,
    }

    /// <summary>
    /// What AppInitializerType finds when it compares this copy with the version stored in the
    /// local repository.
    /// </summary>
    internal enum RunMode
    {
        NoChange,
        NewInstall,
        UpgradingEdition,
        DowngradingEdition,
        UpgradingVersion,
        DowngradingVersion,
    }

    /// <summary>
    /// Commands run by UIManager.ExecuteUseCase and ConnectionTabItemUserControl.ExecuteUseCase.
    /// </summary>
    internal enum UseCaseID
    {
        OpenConnections, ManageConnections, CloseAllConnections, CloseConnection,
        RefreshConnections, ExecuteSQL, DoCut, DoCopy,
        DoPaste, DoUndo, DoRedo, DoChangeFont,
        DoClear, LoadFromFile, SaveToFile, DoInsertTableName,
        DoInsertDataType, DoSelectAndInsertColumns, DoSelectAndInsertWhereColumns, ShowMetadataCollections,
        ShowRestrictions, ShowDataSourceInformation, ShowDataTypes, ShowReservedWords,
        ShowCatalogs, ShowSchemas, ShowTables, ShowViews,
        ShowStoredProcedures, ShowTriggers, ShowUsers, CreateDatabase,
        CreateSchema, DropDatabase, RenameDatabase, BackupDatabase,
        RestoreDatabase, AttachDatabase, DetachDatabase, ChangeDatabasePassword,
        RepairDatabase, CompactDatabase, CreateDatabaseUser, RefreshCatalogs,
        GenerateHTML, FindSchemaDifferences, RefreshSchemas, GenerateSQL,
        BrowseTable, InsertIntoTable, CreateTable, EditTable,
        ShowTableColumns, ShowTableIndexes, TruncateTable, DropTable,
        RenameTable, ExportTable, FindDataDifferences, GenerateCSharpEntityClass,
        TruncateAllTablesInSchema, DropAllTablesInSchema, ExportAllTablesInSchema, SearchTablesByColumnName,
        GenerateCSharpEntityClasses, AssociateWithSchemaGroup, RefreshTables, CreateView,
        DropAllViewsInSchema, ExecuteView, EditView, RenameView,
        DropView, ManageEnums, ManageQueries, ExecuteQuery,
        CreateQuery, EditQuery, DeleteQuery, RefreshQueries,
        ManageFilters, RefreshFilters, ManageRelations, RefreshRelations,
        GenerateSQLForColumnSet, ManageColumnSets, RefreshColumnSets, ExecuteColumnSet,
        ConnectOrCreateRepository, ManageRepositoryUsers, ChangeRepositoryPassword, CreateCorporateAccount,
        AccountsPendingApproval, ManageLicenses, MyPreferences, RefreshHelpLinks,
        AddNewResultsTab, RemoveCurrentResultsTab, HelpFilter, HelpRelation,
        ExecuteFilter, HelpQuery, CreateFilter, EditFilter,
        DeleteFilter, CreateRelation, EditRelation, DeleteRelation,
    }

    /// <summary>
    /// Kind of a node in the connection tree (DbxTreeNode).
    /// </summary>
    internal enum DbxNodeType
    {
        ConnectionTag, DotNetCollectionsTag, CatalogsTag, Catalog,
        SchemasTag, Schema, TablesTag, Table,
        MetaDataCollectionsCollectionTag, RestrictionsCollectionTag, DataSourceInformationCollectionTag, DataTypesCollectionTag,
        ReservedWordsCollectionTag, CatalogsCollectionTag, SchemasCollectionTag, TablesCollectionTag,
        TableColumnsCollectionTag, FunctionsCollectionTag, IndexesCollectionTag, IndexColumnsCollectionTag,
        PrimaryKeysCollectionTag, ProceduresCollectionTag, ProcedureParametersCollectionTag, SequencesCollectionTag,
        SynonymsCollectionTag, ViewsCollectionTag, ViewColumnsCollectionTag, ForeignKeysCollectionTag,
        ForeignKeyColumnsCollectionTag, TriggersCollectionTag, UDFsCollectionTag, UniqueKeysCollectionTag,
        UsersCollectionTag, QueriesTag, ViewsTag, ProceduresTag,
        TriggersTag, UsersTag, TableRowsTag, TableColumnsTag,
        PrimaryKeysTag, IndexesTag, FiltersTag, RelationsTag,
        ColumnSetsTag, Query, View, Filter,
        ColumnSet, Relation, Procedure, Trigger,
        UDFsTag, UDF, Users, Dummy,
        TableColumn, PrimaryKey, Index, ViewColumnsTag,
    }

    /// <summary>
    /// One column of a column set (ColumnSetDOType), in display order.
    /// </summary>
    public class ColumnSetColumnNameDOType
    {
        public string ColumnSetGuid { get; set; }
        public int DisplayIndex { get; set; }
        public string ColumnName { get; set; }
    }
}
