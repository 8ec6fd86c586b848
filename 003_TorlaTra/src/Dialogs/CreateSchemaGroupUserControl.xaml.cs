/*
 * Provides the dialog body that either creates a new schema group or renames an existing one. An
 * empty SchemaGroupGuid on the held object marks create mode, which chooses both the title and the
 * initial message. ValidateData checks the entered name and then saves it through the shared
 * database manager, with a null result meaning the input was accepted.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using TorlaTra.DataObjects;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
  /// <summary>
  /// Interaction logic for CreateSchemaGroupUserControl.xaml
  /// </summary>
  public partial class CreateSchemaGroupUserControl : RenneLorUserControl
  {
    private SchemaGroupDOType _schemaGroupDO;

    public CreateSchemaGroupUserControl(SchemaGroupDOType schemaGroupDO)
    {
      InitializeComponent();

      _schemaGroupDO = schemaGroupDO;

      // A null argument means create mode, and the empty object keeps every later member free of
      // null checks on _schemaGroupDO.
      if (_schemaGroupDO == null)
      {
        _schemaGroupDO = new SchemaGroupDOType();
      }
    }

    public override string GetTitle()
    {
      if (string.IsNullOrEmpty(_schemaGroupDO.SchemaGroupGuid))
      {
        return "Create Schema Group";
      }
      else
      {
        return "Edit Schema Group";
      }
    }

    public override string GetInitialMessage()
    {
      if (string.IsNullOrEmpty(_schemaGroupDO.SchemaGroupGuid))
      {
        return "Use this dialog to create a new Schema Group.";
      }
      else
      {
        return "Use this dialog to edit Schema Group.";
      }
    }

    public override ErrorType ValidateData()
    {
      //validate
      if (string.IsNullOrEmpty(txtSchemaGroupName.Text.Trim()))
      {
        return new ErrorType("Schema Group Name must be entered", txtSchemaGroupName);
      }

      // Only in edit mode, trimmed names are compared ignoring case, so entering "Sales " over
      // "sales" counts as unchanged and is rejected.
      if ((!string.IsNullOrEmpty(_schemaGroupDO.SchemaGroupGuid)) && (_schemaGroupDO.Name.Trim().Equals(txtSchemaGroupName.Text.Trim(), StringComparison.CurrentCultureIgnoreCase)))
      {
        return new ErrorType("Schema Group Name you entered is same as original name.", txtSchemaGroupName);
      }

      //save
      ErrorType error = this.SaveSchemaGroup();
      if (error != null) return error;

      return null;
    }

    /// <summary>
    /// Method to save Schema Group.
    /// </summary>
    private ErrorType SaveSchemaGroup()
    {
      // The trimmed name is stored on the object before the save call.
      _schemaGroupDO.Name = txtSchemaGroupName.Text.Trim();

      GlobalData.DbManager.SaveSchemaGroup(_schemaGroupDO);

      return null;
    }

  }
}
