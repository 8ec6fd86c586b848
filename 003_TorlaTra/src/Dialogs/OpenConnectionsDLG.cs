/*
 * Wraps an OpenConnectionsUserControl built from the caller's list of available connections, and
 * hands the control's ConnectionsToOpen list back to the caller through the property of the same
 * name.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using TorlaTra.Public;
using TorlaTra.Utilities;

namespace TorlaTra.Dialogs
{
	internal class OpenConnectionsDLG : BaseDialog
	{
		internal OpenConnectionsDLG(List<ConnectionDOType> availableConnections) : base(new OpenConnectionsUserControl(availableConnections))
		{
			HelpLinkID = NonUIConstants.HELP_ID_DLG_OPEN_CONNECTIONS;
		}

		internal List<ConnectionDOType> ConnectionsToOpen
		{
			get
			{
				return ((OpenConnectionsUserControl)UserControl).ConnectionsToOpen;
			}
		}
	}
}
