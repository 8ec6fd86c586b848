/*
 * Dialog hosting the enum management control for a connection, catalog and schema, with an
 * optional default table, and sets its help link.
 */
namespace TorlaTra.Dialogs
{
	internal class ManageEnumsDLG : TorlaTra.Dialogs.BaseDialog
	{
		// Constructors
        public ManageEnumsDLG(string connectionGuid, string catalogName, string schemaName, string defaultTableName = null)
            : base(new ManageEnumsUserControl(connectionGuid, catalogName, schemaName, defaultTableName))
		{
            HelpLinkID = NonUIConstants.HELP_ID_DLG_MANAGE_ENUMS;
		}
	}
}
