/*
 * Wraps a RegistrationUserControl in a BaseDialog with a fixed help link ID, and passes the
 * control's AccountInfo out to the caller.
 */
using System.Windows;
using System.Windows.Controls;

using TorlaTra.RenneLorWebServices;
using TorlaTra.Public;
using TorlaTra.Utilities;

namespace TorlaTra.Dialogs
{
	internal class RegistrationDLG : BaseDialog
	{
		internal RegistrationDLG() : base(new RegistrationUserControl())
		{
			HelpLinkID = 5350;
		}

		internal CustomerDOType AccountInfo
		{
			get
			{
				return ((RegistrationUserControl)UserControl).AccountInfo;
			}
		}
	}
}
