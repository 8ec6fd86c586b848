/*
 * Dialog that hosts a SelectSchemaGroupUserControl built from the given schema group members and
 * assigns its help link identifier from NonUIConstants.
 */
using System.Windows;
using TorlaTra.Utilities;
using TorlaTra.DataObjects;

namespace TorlaTra.Dialogs
{
    public class SelectSchemaGroupDLG : BaseDialog
    {
        public SelectSchemaGroupDLG(SchemaGroupMembersDOType schemaGroupTablesDO) : 
            base(new SelectSchemaGroupUserControl(schemaGroupTablesDO))
        {
            this.HelpLinkID = NonUIConstants.HELP_ID_DLG_SELECT_SCHEMA_GROUP;
        }
    }
}
