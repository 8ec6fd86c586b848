/*
 * Drives one dialog that creates, edits, renames or drops a database view. The constructor fixes
 * the mode, remembers the starting name and disables the text boxes that mode must not change, and
 * GetTitle builds the caption from that mode. ValidateData first requires both boxes to be
 * non-empty. It then copies their text into the view object and calls the matching operation on
 * the current owner, returning any exception as an error.
 */
using TorlaTra.Public;
using System;
using System.Windows;
using System.Windows.Controls;
using Solvofen.Shared;

namespace TorlaTra.Dialogs
{
	public partial class CreateOrEditViewUserControl : RenneLorUserControl
	{
		private ViewDOType _viewDO;
		private ViewModeEnumType _viewMode;
		private String oldName = null;

		/// <summary>
		/// If null then a new view object is used
		/// </summary>
		public CreateOrEditViewUserControl(ViewDOType viewDO = null, ViewModeEnumType viewMode = ViewModeEnumType.Create)
		{
			this.InitializeComponent();

			if (viewDO == null)
			{
				_viewDO = new ViewDOType();
			}
			else
			{
				_viewDO = viewDO;
				// Kept so that Rename can pass the name the view had before the box was edited.
				oldName = _viewDO.ViewName;
			}

			_viewMode = viewMode;

			// Create leaves both boxes enabled, so it needs no case.
			switch (viewMode)
			{
				case ViewModeEnumType.Edit:
					this.txtViewName.IsEnabled = false;
					break;
				case ViewModeEnumType.Rename:
					this.txtViewSQL.IsEnabled = false;
					break;
				case ViewModeEnumType.Drop:
					this.txtViewName.IsEnabled = false;
					this.txtViewSQL.IsEnabled = false;
					break;
			}

			this.DataContext = viewDO;
		}

		#region RenneLorUserControl members

		public override String GetTitle()
		{
			String titleBarText = null;

			switch (_viewMode)
			{
				case ViewModeEnumType.Create:
					titleBarText = "Create View";
					break;

				case ViewModeEnumType.Edit:
					titleBarText = "Edit View";
					break;

				case ViewModeEnumType.Rename:
					titleBarText = "Rename View";
					break;

				case ViewModeEnumType.Drop:
					titleBarText = "Drop View";
					break;
			}

			return titleBarText;
		}

		public override String GetInitialMessage()
		{
			return null;
		}

		public override ErrorType ValidateData()
		{
			ErrorType err = null;

			// Only the first empty box is reported, and Drop still requires both boxes to be
			// filled even though neither can be edited.
			if (String.IsNullOrWhiteSpace(txtViewName.Text))
			{
				err = new ErrorType("View name must be entered", txtViewName);
			}
			else if (String.IsNullOrWhiteSpace(this.txtViewSQL.Text))
			{
				err = new ErrorType("View SQL must be entered", txtViewSQL);
			}

			if (err != null)
			{
				return err;
			}

			try
			{
				switch (_viewMode)
				{
					case ViewModeEnumType.Create:
						_viewDO.ViewName = txtViewName.Text;
						_viewDO.ViewSQL = txtViewSQL.Text;
						DataObjects.GlobalData.CurrentOwner.CreateView(_viewDO);
						break;

					case ViewModeEnumType.Edit:
						_viewDO.ViewSQL = txtViewSQL.Text;
						DataObjects.GlobalData.CurrentOwner.EditView(_viewDO);
						break;

					case ViewModeEnumType.Rename:
						// Restores the starting name, because the box text is the new name and is
						// passed separately.
						_viewDO.ViewName = oldName;
						DataObjects.GlobalData.CurrentOwner.RenameView(_viewDO, txtViewName.Text);
						break;

					case ViewModeEnumType.Drop:
						DataObjects.GlobalData.CurrentOwner.DropView(_viewDO);
						break;

				}
			}
			catch (Exception ex)
			{
				// Failures from the owner come back as an error with no control attached.
				err = new ErrorType(ex.Message);
			}

			return err;
		}

		#endregion
	}
}
