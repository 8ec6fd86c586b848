namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Adds no behaviour; it only limits the content to a RenneLorUserControl.
    /// </summary>
    public class RenneLorBaseDialog : BaseDialog
    {
		public RenneLorBaseDialog(RenneLorUserControl userControl) : base(userControl)
		{
		}
    }
}
