/*
 * Wraps a CreateOrEditTableUserControl, built from the given table definition, in BaseDialog and
 * sets the dialog's help link ID.
 */
using System.Windows;
using Solvofen.Shared;

namespace TorlaTra.Dialogs
{
    public class CreateOrEditTableDLG : BaseDialog
    {
        public CreateOrEditTableDLG(TableDefinitionType tableDef)
            : base(new CreateOrEditTableUserControl(tableDef)) 
        { HelpLinkID = NonUIConstants.HELP_ID_DLG_CREATE_OR_EDIT_TABLE; }
    }
}
