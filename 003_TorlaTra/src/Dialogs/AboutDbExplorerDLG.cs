/*
 * Builds the About dialog on the base dialog with its own user control and links it to the
 * matching help topic.
 */
using TorlaTra.Public;
using System.Windows;
using System.Windows.Controls;
using TorlaTra.DataObjects;

namespace TorlaTra.Dialogs
{
    class AboutDbExplorerDLG : BaseDialog
    {
        internal AboutDbExplorerDLG()
            : base(new AboutDbExplorerUserControl())
        {
            this.HelpLinkID = NonUIConstants.HELP_ID_DLG_ABOUT_DBEXPLORER;
        }

        
    }
}
