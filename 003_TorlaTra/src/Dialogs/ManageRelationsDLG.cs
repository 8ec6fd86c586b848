/*
 * Hosts a ManageRelationsUserControl in a BaseDialog, forwarding the source connection, catalog,
 * schema and optional table name, which is null when omitted, then sets the help link.
 */
using System.Windows;
using System.Windows.Controls;

namespace TorlaTra.Dialogs
{
    public class ManageRelationsDLG : BaseDialog
    {
        public ManageRelationsDLG(string srcConnectionGuid, string srcCatalogName, 
                                  string srcSchemaName, string srcTableName=null)
            : base(new ManageRelationsUserControl(srcConnectionGuid, srcCatalogName,
                                                  srcSchemaName, srcTableName))
        {
            HelpLinkID = NonUIConstants.HELP_ID_DLG_MANAGE_RELATIONS;
        }
    }
}
