/*
 * Dialog hosting the registration-info recovery control, with its help link ID assigned.
 */
using System.Windows;
using System.Windows.Controls;

namespace TorlaTra.Dialogs
{
  class RecoverRegistrationInfoDLG : BaseDialog
  {
    public RecoverRegistrationInfoDLG() : base(new RecoverRegistrationInfoUserControl())
    {
      HelpLinkID = 5340;
    }
  }
}
