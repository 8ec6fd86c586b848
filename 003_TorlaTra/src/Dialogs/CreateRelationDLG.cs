namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Passes the relation object straight to its user control and adds only the help link.
    /// </summary>
    internal class CreateRelationDLG : BaseDialog
    {
        internal CreateRelationDLG(DataObjects.TableRelationDOType tableRelationDO) : base(new CreateRelationUserControl(tableRelationDO))
        {
            HelpLinkID = 5160;
        }
    }
}
