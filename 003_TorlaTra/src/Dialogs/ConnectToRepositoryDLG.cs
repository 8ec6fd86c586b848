/*
 * Wraps a ConnectToRepositoryUserControl in a BaseDialog with the connect-to-repository help id.
 * It passes through the control's repository guid, UNC path, title and newly-created flag.
 */
namespace TorlaTra.Dialogs
{
    public class ConnectToRepositoryDLG : BaseDialog
    {
        public ConnectToRepositoryDLG()
            : base(new ConnectToRepositoryUserControl())
        {
            HelpLinkID = NonUIConstants.HELP_ID_DLG_CONNECT_TO_REPOSITORY;
        }

        /// <summary>
        /// Each property casts UserControl back to the control type given to the base constructor,
        /// so that cast holds only while the constructor passes a ConnectToRepositoryUserControl.
        /// </summary>
        internal string RepositoryGuid
        {
            get { return ((ConnectToRepositoryUserControl)UserControl).RepositoryGuid; }
        }

        internal string UNCPathHostingTheRepository
        {
            get { return ((ConnectToRepositoryUserControl)UserControl).UNCPathHostingTheRepository; }
        }

        internal string RepositoryTitle
        {
            get { return ((ConnectToRepositoryUserControl)UserControl).RepositoryTitle; }
        }

        internal bool IsNewlyCreated
        {
            get { return ((ConnectToRepositoryUserControl)UserControl).IsNewlyCreated; }
        }
    }
}
