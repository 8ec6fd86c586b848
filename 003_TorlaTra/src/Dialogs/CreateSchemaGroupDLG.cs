/*
 * Wraps a CreateSchemaGroupUserControl, built from the given schema group object, in BaseDialog
 * and sets the matching help link ID.
 */
using System.Windows;
using TorlaTra.DataObjects;

namespace TorlaTra.Dialogs
{
    public class CreateSchemaGroupDLG : BaseDialog
    {
        public CreateSchemaGroupDLG(SchemaGroupDOType schemaGroupDO)
            : base(new CreateSchemaGroupUserControl(schemaGroupDO))
        { HelpLinkID = NonUIConstants.HELP_ID_DLG_CREATE_SCHEMA_GROUP; }
    }
}
