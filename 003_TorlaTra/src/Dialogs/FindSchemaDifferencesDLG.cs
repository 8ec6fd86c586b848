/*
 * Wraps a new FindSchemaDifferencesUserControl in BaseDialog, with a minimum width of 500 units
 * and the matching help link ID.
 */
using System.Windows;
using TorlaTra.Public;
using TorlaTra.DataObjects;

namespace TorlaTra.Dialogs
{
    internal class FindSchemaDifferencesDLG : BaseDialog
    {
        internal FindSchemaDifferencesDLG()
            : base(new FindSchemaDifferencesUserControl()) 
        {
            this.MinWidth = 500;
            HelpLinkID = NonUIConstants.HELP_ID_DLG_FIND_SCHEMA_DIFFERENCES;
        }
    }
}
