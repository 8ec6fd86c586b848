/*
 * Supplies the content of the attach-database dialog: a title, an opening message, three text
 * boxes for the database name, data file path and log file path, and two browse buttons. Each
 * button fills its path box from a WinForms OpenFileDialog. ValidateData checks the boxes in a
 * fixed order and reports only the first empty one.
 */
using System;
using System.Windows.Forms;
using System.Windows.Controls;

using TorlaTra.Dialogs;
using TorlaTra.Public;

using Solvofen.Shared;

namespace RenneLorSQLServerPlugIn
{
/// <summary>
/// Interaction logic for AttachDatabaseUserControl.xaml
/// </summary>
public partial class AttachDatabaseUserControl : RenneLorUserControl
	{
	public AttachDatabaseUserControl()
		{
		InitializeComponent();
		}

	// ============================================================================================
	public override string GetTitle() => "Attach Database";

	// ============================================================================================
	public override string GetInitialMessage() => "Use this form to attach an existing SQLServer database to this server";

	// ============================================================================================
	public override ErrorType ValidateData()
		{
		// A value made only of whitespace counts as empty. The name is checked before both paths,
		// so with all three boxes blank the name error is the one returned.
		if (this.tbDatabaseName.Text == null || this.tbDatabaseName.Text.Trim().Length == 0)
			return new ErrorType(UIConstants.DatabaseNameIsMandatory);

		if (this.tbDatabasePathName.Text == null || this.tbDatabasePathName.Text.Trim().Length == 0)
			return new ErrorType(UIConstants.DatabasePathNameIsMandatory);

		if (this.tbDatabaseLogPathName.Text == null || this.tbDatabaseLogPathName.Text.Trim().Length == 0)
			return new ErrorType(UIConstants.DatabaseLogPathNameIsMandatory);

		return null;
		}

	/// <summary>
	/// These return the raw, untrimmed text; ValidateData trims only to test for emptiness.
	/// </summary>
	internal string DatabaseName => this.tbDatabaseName.Text;

	internal string DatabasePathName => this.tbDatabasePathName.Text;

	internal string DatabaseLogPathName => this.tbDatabaseLogPathName.Text;

	private void btnOpenFileDlg_Click(object sender, System.Windows.RoutedEventArgs e)
		{
		OpenFileDialog dlg = new OpenFileDialog();
		dlg.CheckFileExists = true;
		dlg.AddExtension = true;
		dlg.DefaultExt = ".mdf";
		dlg.Filter = "mdf|*.mdf|All files|*.*";
		// The dialog starts at the path already typed. Because CheckFileExists is set, only an
		// existing file can be confirmed, and on cancel the box keeps its text.
		dlg.FileName = this.tbDatabasePathName.Text;

		if (dlg.ShowDialog() == DialogResult.OK)
			{
			var fileName = dlg.FileName;
			this.tbDatabasePathName.Text = fileName;
			}
		}

	private void btnOpenLogFileDlg_Click(object sender, System.Windows.RoutedEventArgs e)
		{
		OpenFileDialog dlg = new OpenFileDialog();
		dlg.CheckFileExists = true;
		dlg.AddExtension = true;
		dlg.DefaultExt = ".ldf";
		dlg.Filter = "ldf|*.ldf|All files|*.*";
		// Same flow as the data-file browser, but defaulting to .ldf log files.
		dlg.FileName = this.tbDatabaseLogPathName.Text;

		if (dlg.ShowDialog() == DialogResult.OK)
			{
			var fileName = dlg.FileName;
			this.tbDatabaseLogPathName.Text = fileName;
			}
		}
	}
}
