/*
 * Dialog hosting the column-set management control for one table, named by catalog, schema and
 * table name. It can start on a given column set, and sets its help link.
 */
namespace TorlaTra.Dialogs
{
    using System.Windows;
    using System.Windows.Controls;
    using TorlaTra.DataObjects;
    using TorlaTra.Public;
    using Solvofen.Shared;

	public class ManageColumnSetsDLG : BaseDialog
	{
		// Constructors
        public ManageColumnSetsDLG(string catalog, string schema, string tableName, string columnSetName = null)
            : base(new ManageColumnSetsUserControl(catalog, schema, tableName, columnSetName))
		{
            HelpLinkID = TorlaTra.NonUIConstants.HELP_ID_DLG_MANAGE_COLUMNSETS;
		}
	}
}
