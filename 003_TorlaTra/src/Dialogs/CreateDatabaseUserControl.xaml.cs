/*
 * Dialog content that asks for the name of a new database or, when built with getSchemaName true,
 * a new schema. That single flag, chosen at construction, drives the title, the opening message,
 * the validation error text and the field label.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using TorlaTra.Public;


namespace TorlaTra.Dialogs
{
	public partial class CreateDatabaseUserControl : RenneLorUserControl
	{
		#region Private Fields

		/// <summary>
		/// Fixed for the control's lifetime; the parameterless constructor leaves it false, so the
		/// database wording is used.
		/// </summary>
		private readonly bool _getSchemaName;

		#endregion

		#region Constructors

		public CreateDatabaseUserControl()
		{
			InitializeComponent();
			_getSchemaName = false;
		}

		public CreateDatabaseUserControl(bool getSchemaName)
		{
			InitializeComponent();
			this._getSchemaName = getSchemaName;
		}

		#endregion

		#region Public Methods

		public override string GetTitle()
		{
			if (_getSchemaName)
				return "Create Schema";
			else
				return "Create Database";
		}

		public override string GetInitialMessage()
		{
			if (_getSchemaName)
				return "Use this form to Create a new schema";
			else
				return "Use this form to Create a new database";
		}

		public override ErrorType ValidateData()
		{
			// Trimming first means a name made only of spaces is rejected too; the null return
			// below signals valid input.
			if(string.IsNullOrEmpty(txtDatabaseName.Text.Trim()))
			{
				if (_getSchemaName)
					return new ErrorType(string.Format("The name of the {0} to create must be entered", "schema"), txtDatabaseName);
				else
					return new ErrorType(string.Format("The name of the {0} to create must be entered", "database"), txtDatabaseName);
			}

			return null;
		}

		#endregion

		private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// The label is changed only in schema mode; database mode keeps the text set in
			// markup.
			if(_getSchemaName)
				lblDatabaseName.Content = "Schema Name";

			txtDatabaseName.Focus();
		}
	}
}
