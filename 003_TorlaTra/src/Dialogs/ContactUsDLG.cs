/*
 * Wraps a new ContactUsUserControl in BaseDialog, with a minimum width of 750 units and its own
 * help link ID.
 */
using System.Windows;
using TorlaTra.DataObjects;

namespace TorlaTra.Dialogs
{
    internal class ContactUsDLG : BaseDialog
    {
        internal ContactUsDLG()
            : base(new ContactUsUserControl())
        {
            this.MinWidth = 750;
            HelpLinkID = NonUIConstants.HELP_ID_DLG_CONTACT_US;
        }
    }
}
