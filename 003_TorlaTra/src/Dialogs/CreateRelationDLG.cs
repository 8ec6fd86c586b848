/*
 * Dialog that hosts a CreateRelationUserControl built from the given table relation object and
 * sets its help link.
 */
namespace TorlaTra.Dialogs
{
    internal class CreateRelationDLG : BaseDialog
    {
        internal CreateRelationDLG(DataObjects.TableRelationDOType tableRelationDO) : base(new CreateRelationUserControl(tableRelationDO))
        {
            HelpLinkID = NonUIConstants.HELP_ID_DLG_CREATE_RELATION;
        }
    }
}
