/*
 * Hosts the license-key entry control in a BaseDialog; the private constructor means only this
 * class can create one.
 */
using System.Windows;

namespace TorlaTra.Dialogs
{
    class EnterLicenseKeyDLG : BaseDialog
    {
        private EnterLicenseKeyDLG() : base(new EnterLicenseKeyUserControl())
        {
            HelpLinkID = 5095;
        }
    }
}
