namespace TorlaTra.Dialogs
{
    public class CreateRepositoryUserDLG : BaseDialog
    {
        /// <summary>
        /// userDO null creates a new repository user; otherwise that user is edited.
        /// </summary>
        public CreateRepositoryUserDLG(DataObjects.UserDOType userDO)
            : base(new CreateRepositoryUserUserControl(userDO))
        {
            HelpLinkID = NonUIConstants.HELP_ID_DLG_CREATE_REPOSITORY_USER;
        }

        internal string UserID
        {
            get { return ((CreateRepositoryUserUserControl)UserControl).UserID; }
        }

        internal string Password
        {
            get { return ((CreateRepositoryUserUserControl)UserControl).Password; }
        }
    }
}
