/*
 * Wraps the view create-or-edit control, built from the given view and mode, in the base dialog
 * and sets its help link.
 */
namespace TorlaTra.Dialogs
{
    public class CreateOrEditViewDLG : TorlaTra.Dialogs.BaseDialog
    {
        // Constructors
        public CreateOrEditViewDLG(Solvofen.Shared.ViewDOType viewDO, ViewModeEnumType viewModeEnum)
            : base(new CreateOrEditViewUserControl(viewDO, viewModeEnum))
        {
            this.HelpLinkID = NonUIConstants.HELP_ID_DLG_CREATE_OR_EDIT_VIEW;
        }
    }
}
