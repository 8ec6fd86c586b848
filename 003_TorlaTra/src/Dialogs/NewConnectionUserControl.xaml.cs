using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Solvofen.Shared;
using System.Diagnostics.CodeAnalysis;
using TorlaTra.Public;
using TorlaTra.DataObjects;

namespace TorlaTra.Dialogs
{
  /// <summary>
  /// Interaction logic for NewConnectionUserControl.xaml
  /// </summary>
  public partial class NewConnectionUserControl : RenneLorUserControl
  {
    #region Private Member Variables

    /// <summary>
    /// /// The custom form title passed in by the client or null to use the default
    /// </summary>
    private string _formTitle;

    /// <summary>
    /// True to hide the connection title and autopen controls
    /// </summary>
    private bool _hideConnectionTitle;

    /// <summary>
    /// The created connection parameters
    /// </summary>
    private ConnectionParamsType _connectionParams;

    /// <summary>
    /// The created PlugIn object
    /// </summary>
    private PlugInInterface _plugInImplObj;

    /// <summary>
    /// The ConnectionDO for the new connection
    /// </summary>
    private ConnectionDOType _newConnectionDO;

    #endregion // Private Member Variables

    #region Properties

    /// <summary>
    /// The ConnectionDO for the new connection
    /// </summary>
    internal ConnectionDOType NewConnectionDO
    {
      // Null until ValidateData saves a connection with the title controls shown.
      get { return _newConnectionDO; }
    }

    /// <summary>
    /// Filled once in the constructor, one entry per plug-in. Each plug-in DO must be unique,
    /// because Dictionary.Add throws on a duplicate key.
    /// </summary>
    private readonly IDictionary<PlugInDOType, UserControl> _mapOfPlugInDOToNewConnectionUserControl = new Dictionary<PlugInDOType, UserControl>();
    private readonly IDictionary<PlugInDOType, PlugInInterface> _mapOfPlugInDOToImplObj = new Dictionary<PlugInDOType, PlugInInterface>();
    #endregion // Properties

    #region Constructor

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="formTitle">The custom form title or null to use the default</param>
    /// <param name="hideConnectionTitle">True to hide the connection title and autopen controls</param>
    public NewConnectionUserControl(string formTitle = null, bool hideConnectionTitle = false)
    {
      // Must run first so that tabControl exists.
      InitializeComponent();

      _formTitle = formTitle;
      _hideConnectionTitle = hideConnectionTitle;

      tabControl.Items.Clear();

      // One tab per installed plug-in. The implementation created here is reused later by
      // ValidateData.
      foreach (PlugInDOType plugInDO in GlobalData.PlugInDOs)
      {
        PlugInInterface plugInObj = plugInDO.CreateImplementation();

        _mapOfPlugInDOToImplObj.Add(plugInDO, plugInObj);

        UserControl connectionParamsControl = plugInObj.GetConnectionParamsControl();

        _mapOfPlugInDOToNewConnectionUserControl.Add(plugInDO, connectionParamsControl);

        Grid grid = new Grid();

        if (!hideConnectionTitle)
        {
          AddConnectionAttributesUserControlToGrid(grid, connectionParamsControl);
        }
        else
        {
          grid.Children.Add(connectionParamsControl);
        }

        TabItem tabItem = new TabItem();
        tabItem.Header = plugInObj.GetName();
        tabItem.Content = grid;
        // ValidateData uses this Tag to find the plug-in's implementation and key.
        tabItem.Tag = plugInDO;
        tabItem.HorizontalAlignment = HorizontalAlignment.Stretch;
        tabItem.VerticalAlignment = VerticalAlignment.Stretch;

        tabControl.Items.Add(tabItem);
      }
    }
    #endregion // Constructor

    #region Public Properties

    /// <summary>
    /// Gets the PlugIn implementation that created the connection
    /// </summary>
    internal PlugInInterface PlugInImpl
    {
      get { return _plugInImplObj; }
    }
    #endregion // Public Properties

    #region Public Methods

    /// <summary>
    /// Gets the form title
    /// </summary>
    /// <returns>The form title</returns>
    public override string GetTitle()
    {
      // A null or empty title falls back to the default.
      return string.IsNullOrEmpty(_formTitle) ? "Create Connection" : _formTitle;
    }

    /// <summary>
    /// Gets the initial informative message
    /// </summary>
    /// <returns>The initial message to display</returns>
    public override string GetInitialMessage()
    {
      // Only Personal edition gets the short text without the PUBLIC connection notes.
      if (GlobalData.Edition == RenneLorWebServices.EditionType.PersonalEdition)
      {
        return "This form allows you to connect to any of the datasources for which \r" +
          "a plugin was installed during initial installation.";
      }
      return "This form allows you to connect to any of the datasources for which \r" +
          "a plugin was installed during initial installation.\n\r" +
          "Please note that for PUBLIC connections, the connection information is shared among all repository users.\n\r" +
          "In order for other repository users to be able to successfully connect to a PUBLIC datasource, \r" +
          "you must ensure that all path information you enter is valid for all repository users.\n\r" +
          "This means you must avoid using local and mapped drive letters to make a connection.";
    }

    /// <summary>
    /// Validate the input data
    /// </summary>
    /// <returns>True if the data on this form has been validated</returns>
    public override ErrorType ValidateData()
    {
      try
      {
        // With no tab selected, tabItem is null. The resulting exception is caught below and
        // returned as an error.
        TabItem tabItem = (TabItem)tabControl.SelectedItem;
        PlugInDOType plugInDO = (PlugInDOType)tabItem.Tag;
        PlugInInterface plugInObj = _mapOfPlugInDOToImplObj[plugInDO];

        ErrorType error = null;
        Grid grid = (Grid)tabItem.Content;
        // Child 0 is always the plug-in's own control. AddConnectionAttributesUserControlToGrid
        // and the hidden-title branch both keep that position.
        UserControl connectionParamsControl = (UserControl)grid.Children[0];

				bool isConnectionPathUNC;

				// The plug-in validates first. On error we return before anything is written to
				// the repository.
				plugInObj.ValidateConnectionParamsControl(connectionParamsControl, out error, out _connectionParams, out isConnectionPathUNC);
				if (error != null)
				{
					return error;
				}

        // With the title controls hidden, nothing is saved and NewConnectionDO stays null. Only
        // PlugInImpl is set.
        if (!_hideConnectionTitle)
        {
          ConnectionAttributesUserControl connectionAttributesUserControl = (ConnectionAttributesUserControl)grid.Children[1];

          if (string.IsNullOrEmpty(connectionAttributesUserControl.txtConnectionTitle.Text.Trim()))
          {
            return new ErrorType("A title for this connection must be entered", connectionAttributesUserControl.txtConnectionTitle);
          }

          _connectionParams.Title = connectionAttributesUserControl.txtConnectionTitle.Text.Trim();
          // IsChecked is a bool?. A null (indeterminate) box counts as unchecked.
          _connectionParams.AutoOpenAtStartup = (connectionAttributesUserControl.chkAutoOpen.IsChecked.GetValueOrDefault() && connectionAttributesUserControl.chkAutoOpen.IsChecked.HasValue);

          // Only TEAM edition customers can set this property
          if (GlobalData.Edition != RenneLorWebServices.EditionType.TeamEdition)
          {
            _connectionParams.IsPublic = false;
          }
          else
          {
            _connectionParams.IsPublic = (connectionAttributesUserControl.chkIsPublic.IsChecked.GetValueOrDefault() && connectionAttributesUserControl.chkIsPublic.IsChecked.HasValue);
          }

					// This check runs after IsPublic is decided and before saving, so a rejected
					// public connection leaves the repository untouched.
					if (_connectionParams.IsPublic && !isConnectionPathUNC)
					{
						return new ErrorType("Public connections must use UNC path names");
					}

          // Save our connection information to our local repository
          SaveConnectionToLocalRepository(plugInDO);

          // Add to the list of auto open connections to our local repository
          if (_connectionParams.AutoOpenAtStartup)
          {
            // The auto-open entry refers to the connection only by its guid. It is added after the
            // connection itself.
            AutoOpenConnectionDOType autoOpenConnectionDO = new AutoOpenConnectionDOType();
            autoOpenConnectionDO.ConnectionGuid = _connectionParams.ConnectionGuid;
            GlobalData.DbManager.AddAutoOpenConnection(autoOpenConnectionDO);
          }

        }
        // PlugInImpl is set only when validation succeeds, so it stays null after any error.
        _plugInImplObj = plugInObj;
			}
			catch (Exception exc)
      {
        // Any exception, from the plug-in or the repository, is turned into an error carrying its
        // message.
        return new ErrorType(exc.Message);
      }

      // Null means the data is valid.
      return null;
    }
    #endregion // Public Methods

    #region Private Methods

    /// <summary>
    /// Install our connection to our local repository by saving away our data
    /// </summary>
    /// <param name="plugInDO">The DO for the PlugIn object that created the connection</param>
    private void SaveConnectionToLocalRepository(PlugInDOType plugInDO)
    {
      // A new DO is built on each call. AutoOpenAtStartup is not stored here; ValidateData records
      // it in the auto-open list.
      _newConnectionDO = new ConnectionDOType();
      _newConnectionDO.AssemblyGuid = plugInDO.AssemblyGUID;
      _newConnectionDO.ConnectionGuid = _connectionParams.ConnectionGuid;
      _newConnectionDO.ConnectionString = _connectionParams.ConnectionString;
      _newConnectionDO.Title = _connectionParams.Title;
      _newConnectionDO.IsPublic = _connectionParams.IsPublic;

      // Add our connection to our local repository
      GlobalData.DbManager.AddConnection(_newConnectionDO);
    }

    /// <summary>
    /// Add our ConnectionAttributesUserControl
    /// </summary>
    /// <param name="grid">The target grid</param>
    /// <param name="newConnectionUserControlForPlugIn">The connection params user control for the PlugIn object we are being managed by this object</param>
    private void AddConnectionAttributesUserControlToGrid(Grid grid, UserControl newConnectionUserControlForPlugIn)
    {
      // Both rows are auto-sized. The plug-in control goes in row 0 and the attributes control in
      // row 1. They are added in that order because ValidateData reads them by child index.
      ConnectionAttributesUserControl connectionAttributesUserControl = new ConnectionAttributesUserControl();

      // Use new row definitions to provide another row of controls
      RowDefinition rowDef1 = new RowDefinition();
      RowDefinition rowDef2 = new RowDefinition();
      rowDef1.Height = GridLength.Auto;
      rowDef2.Height = GridLength.Auto;
      grid.RowDefinitions.Add(rowDef1);
      grid.RowDefinitions.Add(rowDef2);

      newConnectionUserControlForPlugIn.SetValue(Grid.RowProperty, 0);
      connectionAttributesUserControl.SetValue(Grid.RowProperty, 1);

      grid.Children.Add(newConnectionUserControlForPlugIn);
      grid.Children.Add(connectionAttributesUserControl);
    }
    #endregion // Private Methods
  }
}
