/*
 * Dialog content that collects a column name and a match mode (exact, containing or starting) for
 * a table search. It exposes the entered text and the chosen mode through internal properties to
 * the code that runs the search.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using TorlaTra.Public;


namespace TorlaTra.Dialogs
{
	public partial class SearchTablesByColumnNameUserControl : RenneLorUserControl
	{
		#region Constructors

		public SearchTablesByColumnNameUserControl()
		{
			InitializeComponent();
		}

		#endregion

		#region Public Methods

		public override string GetTitle()
		{
			return "Search Tables By Column Name";
		}

		public override string GetInitialMessage()
		{
			return
				"Use this form to find tables with column names that \r" +
				"satisfy the search criterion you specify below.";
		}

		public override Button[] GetButtons(Button[] existingButtons)
		{
			// Only relabels the first existing button in place and returns the same array, so no
			// buttons are added.
			existingButtons[0].Content = "Find";
			return existingButtons;
		}

		public override ErrorType ValidateData()
		{
			if (string.IsNullOrEmpty(txtColumnName.Text.Trim()))
				return new ErrorType("Column name to search must be entered", txtColumnName);

			return null;
		}

		#endregion

		#region Internal Properties

		internal bool SearchExact
		{
			// IsChecked is a nullable bool, so comparing it with true maps an unset state to
			// false.
			get { return rbExact.IsChecked == true; }
		}

		internal bool SearchContaining
		{
			get { return rbContaining.IsChecked == true; }
		}

		internal bool SearchStarting
		{
			get { return rbStarting.IsChecked == true; }
		}

		internal string SearchString
		{
			// Trimmed the same way ValidateData checks it, so leading and trailing spaces never
			// reach the search.
			get { return txtColumnName.Text.Trim(); }
		}

		#endregion

		private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
		{
			txtColumnName.Focus();
		}
	}
}
