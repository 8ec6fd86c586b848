/*
 * Dialog hosting the system information control, at least 750 units wide, with its help link.
 */
namespace TorlaTra.Dialogs
{
    using System.Windows;

    internal class SystemInfoDLG : TorlaTra.Dialogs.BaseDialog
    {
        // Constructors
        internal SystemInfoDLG()
            : base(new SystemInfoUserControl())
        {
            this.MinWidth = 750;
            HelpLinkID = NonUIConstants.HELP_ID_DLG_SYSTEM_INFO;
        }
    }
}
