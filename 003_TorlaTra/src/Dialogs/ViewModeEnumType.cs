namespace TorlaTra.Dialogs
{
    /// <summary>
    /// What CreateOrEditViewUserControl does with the view it is given.
    /// </summary>
    public enum ViewModeEnumType
    {
        Create,
        Edit,
        Rename,
        Drop
    }
}
