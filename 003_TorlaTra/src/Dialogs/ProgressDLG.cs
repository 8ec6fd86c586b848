namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Shows the progress of a long operation (opened with Show()); its single button cancels.
    /// </summary>
    public class ProgressDLG : BaseDialog
    {
        public ProgressDLG()
            : base(new ProgressUserControl())
        {
            HelpLinkID = NonUIConstants.HELP_ID_DLG_PROGRESS;
        }

        internal bool IsCancelled
        {
            get { return ((ProgressUserControl)UserControl).IsCancelled; }
        }

        internal void DisplayStatus(string message)
        {
            ((ProgressUserControl)UserControl).DisplayStatus(message);
        }
    }
}
