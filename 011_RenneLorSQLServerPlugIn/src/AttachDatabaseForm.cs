/*
 * Wraps AttachDatabaseUserControl in a BaseDialog. ShowDialog runs the dialog, and the three
 * properties then read the entered database name, data file path and log file path back from the
 * control, casting BaseDialog.UserControl on each read.
 */
using System.Windows;
using System.Windows.Controls;

using TorlaTra.Dialogs;
using TorlaTra.Public;

using Solvofen.Shared;

namespace RenneLorSQLServerPlugIn
{
internal class AttachDatabaseForm
	{
	private BaseDialog baseDialog;

	internal AttachDatabaseForm()
		{
		this.baseDialog = new BaseDialog(new AttachDatabaseUserControl());
		}

	internal bool? ShowDialog()
		{
		return this.baseDialog.ShowDialog();
		}

	internal string DatabaseName => ((AttachDatabaseUserControl)this.baseDialog.UserControl).DatabaseName;

	internal string DatabasePathName => ((AttachDatabaseUserControl)this.baseDialog.UserControl).DatabasePathName;

	internal string DatabaseLogPathName => ((AttachDatabaseUserControl)this.baseDialog.UserControl).DatabaseLogPathName;
	}
}
