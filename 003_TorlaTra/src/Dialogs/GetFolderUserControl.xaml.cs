/*
 * A dialog page that lets the user pick a folder, either by typing a path or by browsing, and
 * refuses an empty entry when validated.
 */
using System.Diagnostics.CodeAnalysis;


using System.Windows;

using System.ComponentModel;

using System.Windows.Controls;







using System.Windows.Shapes;

using System.Windows.Forms;

using TorlaTra.Public;





namespace TorlaTra.Dialogs

	{
	/// <summary>

	/// Interaction logic for GetFolderUserControl.xaml

	/// </summary>

	public partial class GetFolderUserControl : RenneLorUserControl
		{

		/// <summary>
		/// Shown both as the page's initial message and as the browser's description, so the two
		/// always match.
		/// </summary>
		string description;



		public GetFolderUserControl(string description = null)
			{

			InitializeComponent();

			this.description = description;
		
			}



		public override string GetTitle()
			{

			return "Select Folder";
		
			}



		public override string GetInitialMessage()
			{

			return description;

			}



		private void btnSelectFolder_Click(object sender, RoutedEventArgs e)
			{

			FolderBrowserDialog f = new FolderBrowserDialog { ShowNewFolderButton = true };

			f.Description = description;

			// Opening the browser at the typed path lets it start from the current choice.
			f.SelectedPath = txtSelectedPath.Text;

			// If the user cancels, the typed path stays as it was.
			if (f.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

			txtSelectedPath.Text = f.SelectedPath;



			}



		public override ErrorType ValidateData()
			{

			ErrorType e = null;

			// Trimming first makes a path of only spaces count as blank.
			if (string.IsNullOrEmpty(txtSelectedPath.Text.Trim()))
				{

				e = new ErrorType("Path can not be left blank", txtSelectedPath);
				
				}

			return e;

			}



		/// <summary>
		/// Reads and writes the text box directly, so there is no separate stored value to keep in
		/// sync.
		/// </summary>
		internal string SelectedPath
			{

			set
				{

				txtSelectedPath.Text = value;

				}

			get
				{
				return txtSelectedPath.Text;
				}
			}
		}
	}
