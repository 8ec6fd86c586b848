/*
 * Describes one data source's SQL dialect and feature set as plain settable properties. These
 * cover how identifiers are quoted and parameter markers written, followed by Boolean capability
 * flags grouped by schema objects, comments, table and view editing, and database administration.
 * Every flag defaults to false and every string to null until a caller sets it, so an unconfigured
 * instance claims no capabilities.
 */
using System;

namespace Solvofen.Shared
{
    /// <summary>
    /// How a data source writes SQL (identifier quotes, parameter markers) and what it supports;
    /// BaseDbManagerType.HasCapability reads the flags.
    /// </summary>
    public class DbConfigType
    {
        public String SqlParameterMarker { get; set; }
        /// <summary>
        /// A plain flag beside the marker text; nothing in this class combines the two.
        /// </summary>
        public Boolean AppendSQLParameterPosition { get; set; }
        public String IdentifierPrefix { get; set; }
        public String IdentifierSuffix { get; set; }

        /// <summary>
        /// Each flag is independent; nothing here ties a dependent flag, such as
        /// SupportsForeignKeyColumns, to the one it extends.
        /// </summary>
        public Boolean SupportsCatalogs { get; set; }
        public Boolean SupportsSchemas { get; set; }
        public Boolean SupportsForeignKeys { get; set; }
        public Boolean SupportsForeignKeyColumns { get; set; }
        public Boolean SupportsIndexColumns { get; set; }
        public Boolean SupportsPrimaryKeys { get; set; }
        public Boolean SupportsUniqueKeys { get; set; }
        public Boolean SupportsStoredProcedures { get; set; }
        public Boolean SupportsProcedureParameters { get; set; }
        public Boolean SupportsSequences { get; set; }
        public Boolean SupportsSynonyms { get; set; }
        public Boolean SupportsTriggers { get; set; }
        public Boolean SupportsUDFs { get; set; }
        public Boolean SupportsFunctions { get; set; }
        public Boolean SupportsUsers { get; set; }
        public Boolean SupportsViewColumns { get; set; }

        public Boolean SupportsTableComments { get; set; }
        public Boolean SupportsColumnComments { get; set; }

        /// <summary>
        /// The editing flags are separate from the reading flags above, so a source can list an
        /// object type without allowing changes to it.
        /// </summary>
        public Boolean SupportsAddingTableColumn { get; set; }
        public Boolean SupportsEditingTableColumn { get; set; }
        public Boolean SupportsDeletingTableColumn { get; set; }
        public Boolean SupportsRenameTable { get; set; }
        public Boolean SupportsTruncateTable { get; set; }
        public Boolean SupportsEditingView { get; set; }
        public Boolean SupportsRenaminingView { get; set; }

        /// <summary>
        /// Each database-level operation has its own flag, so a source can allow some of them and
        /// not others.
        /// </summary>
        public Boolean SupportsCreateDatabase { get; set; }
        public Boolean SupportsCreateSchema { get; set; }
        public Boolean SupportsDropDatabase { get; set; }
        public Boolean SupportsRenameDatabase { get; set; }
        public Boolean SupportsBackupRestoreDatabase { get; set; }
        public Boolean SupportsAttachDetachDatabase { get; set; }
        public Boolean SupportsChangeDatabasePassword { get; set; }
        public Boolean SupportsRepairDatabase { get; set; }
        public Boolean SupportsCompactDatabase { get; set; }
    }
}
