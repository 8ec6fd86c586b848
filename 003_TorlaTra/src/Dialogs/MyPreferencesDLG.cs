/*
 * Shows the my-preferences control as a dialog with its own help id.
 */
namespace TorlaTra.Dialogs
{
    public class MyPreferencesDLG : BaseDialog
    {
        public MyPreferencesDLG()
            : base(new MyPreferencesUserControl())
        {
            HelpLinkID = NonUIConstants.HELP_ID_DLG_MY_PREFERENCES;
        }
    }
}
