/*
 * Builds and drives the schema explorer tree for one connection tab. It creates a root node for
 * the connection and a separate root holding provider metadata collection nodes. It fills child
 * nodes when a node is expanded, and it responds to node selection and to context-menu clicks. The
 * three entry points, ExpandNode, DbxTreeNodeSelected and ContextMenuItemClicked, bracket their
 * work with the main window's PreProcessUseCase and PostProcessUseCase and report exceptions as
 * error messages. Before dispatching on node type, they copy the catalog, schema, table, view,
 * query and column set found above the node into the tab's current-context properties, which the
 * use cases run through UIManager then read. Live metadata comes from the plug-in, and saved
 * queries, filters, relations and column sets come from GlobalData.DbManager.
 */
namespace TorlaTra
{
	using System;
	using System.Collections.Generic;
	using System.Data.Common;
	using System.Linq;
	using System.Windows;
	using System.Windows.Input;
	using System.Windows.Controls;
	using System.Data;

	using TorlaTra.Dialogs;
	using TorlaTra.DataObjects;
	using TorlaTra.Public;
	using Solvofen.Shared;

	/// <summary>
	/// Holds no tree state of its own beyond the two root nodes: every other node lives in the WPF
	/// tree and carries its meaning in NodeType, NodeText and Tag. Lazy loading depends on one
	/// convention: a node whose only child is a Dummy node has not been loaded yet, so the expand
	/// handlers replace that placeholder with real children.
	/// </summary>
	internal class TreeViewManager
	{
		/// <summary>
		/// The tab whose tvSchemaExplorer tree, active results grid and current-context properties
		/// (catalog, schema, table, view, query, column set) this manager reads and writes.
		/// </summary>
		private ConnectionTabItemUserControl _connectionTabItemUserControl = null;
		/// <summary>
		/// Source of all live database data: connection title and GUID, capability flags, catalog
		/// and schema names, table, view, index and column lists, metadata collections, and raw
		/// SELECT execution.
		/// </summary>
		private PlugInInterface _plugInImpl = null;

		/// <summary>
		/// Root of the browsable tree; created with the connection title and given a Dummy child so
		/// the first expand loads catalogs, schemas or schema objects.
		/// </summary>
		private DbxTreeNode _tviSchemaObjectsRoot = null;
		/// <summary>
		/// Filled by the constructor with one child node per metadata collection the plug-in
		/// supports; the constructor adds only the schema root to the tree view, not this one.
		/// </summary>
		private DbxTreeNode _tviDotNetCollectionsRoot = null;
		/// <summary>
		/// Starts false and is only read in this class; with false, table nodes are listed without
		/// row counts and RefreshTable skips its count query.
		/// </summary>
		private bool _showRowCount = false;

		/// <summary>
		/// The constructor requires both arguments, because it reads the connection title and
		/// capabilities from the plug-in and the tree view from the control before returning.
		/// </summary>
		public TreeViewManager(ConnectionTabItemUserControl connectionTabItemUserControl, PlugInInterface plugInImpl)
		{
			_connectionTabItemUserControl = connectionTabItemUserControl;
			_plugInImpl = plugInImpl;

			_tviSchemaObjectsRoot = new DbxTreeNode(DbxNodeType.ConnectionTag, _plugInImpl.GetConnectionTitle());
			// The placeholder makes the tree show an expander on the connection node before
			// anything is queried; ExpandConnectionTagNode later recognises and replaces it.
			AddDummyNode(_tviSchemaObjectsRoot);

			_tviDotNetCollectionsRoot = new DbxTreeNode(DbxNodeType.DotNetCollectionsTag, GetStringResource("DotNetCollections"));
			// Queries plug-in capabilities immediately, so which collection nodes exist is fixed
			// for the life of this manager.
			AddCollections(_tviDotNetCollectionsRoot);

			// Only the schema root is put into the visible tree; the collections root is built but
			// left out of tvSchemaExplorer here.
			_connectionTabItemUserControl.tvSchemaExplorer.Items.Add(_tviSchemaObjectsRoot);
		}

		/// <summary>
		/// Handles a tree node being expanded: it updates the tab's current context from the node's
		/// ancestors, then loads children for the node types that load on expand. Failures are
		/// shown to the user instead of propagating to the WPF event handler.
		/// </summary>
		internal void ExpandNode(DbxTreeNode nodeToExpand)
		{
			// Returns before the try, so neither PreProcessUseCase nor PostProcessUseCase runs for
			// a null node and the pair stays balanced.
			if (nodeToExpand == null)
			{
				return;
			}

			try
			{
				((MainWindow)Application.Current.MainWindow).PreProcessUseCase();

				// A false result means the tab did not accept the node's catalog or schema. The
				// node is then collapsed and flagged so later context-menu clicks on it do
				// nothing; the early return still runs the finally block.
				if (UpdateViewFromNode(nodeToExpand) == false)
				{
					nodeToExpand.IsExpanded = false;
					nodeToExpand.UserHasAccess = false;
					return;
				}
				// Recorded on success so that ContextMenuItemClicked, which checks this flag,
				// accepts menu actions for the node.
				nodeToExpand.UserHasAccess = true;

				// Only these seven node types load anything on expand; other types, such as
				// ViewsTag and View, expand with whatever children they already hold.
				switch (nodeToExpand.NodeType)
				{
					case DbxNodeType.ConnectionTag:
						ExpandConnectionTagNode(nodeToExpand);
						break;
					case DbxNodeType.CatalogsTag:
						ExpandCatalogsTagNode(nodeToExpand);
						break;
					case DbxNodeType.Catalog:
						ExpandCatalogNode(nodeToExpand);
						break;
					case DbxNodeType.SchemasTag:
						ExpandSchemasTagNode(nodeToExpand);
						break;
					case DbxNodeType.Schema:
						ExpandSchemaNode(nodeToExpand);
						break;
					case DbxNodeType.TablesTag:
						// Unlike the other cases, this reloads the table list on every expand,
						// because ExpandTablesTagNode clears the children first rather than
						// testing for a placeholder.
						ExpandTablesTagNode(nodeToExpand, _showRowCount);
						break;
					case DbxNodeType.Table:
						ExpandTableNode(nodeToExpand);
						break;
				}
			}
			catch (Exception ex)
			{
				// Only the message text is shown; the exception is not rethrown, so a failing
				// plug-in call leaves the tree in whatever state it reached.
				ShowMessage.ShowError(ex.Message);
			}
			finally
			{
				((MainWindow)Application.Current.MainWindow).PostProcessUseCase();
			}
		}

		/// <summary>
		/// Handles selection of a tree node: it updates the tab's current context, then fills the
		/// active results grid or runs a use case according to the node type. Node types not listed
		/// in the switch only get the context update.
		/// </summary>
		internal void DbxTreeNodeSelected(DbxTreeNode dbxTreeNode)
		{
			try
			{
				((MainWindow)Application.Current.MainWindow).PreProcessUseCase();

				// Same access gate as ExpandNode: a rejected catalog or schema collapses the node
				// and marks it inaccessible before anything is queried.
				if (UpdateViewFromNode(dbxTreeNode) == false)
				{
					dbxTreeNode.IsExpanded = false;
					dbxTreeNode.UserHasAccess = false;
					return;
				}
				dbxTreeNode.UserHasAccess = true;


				// Collection tag nodes show connection-wide provider collections, folder tags such
				// as TablesTag or FiltersTag list their objects in the grid, and leaf nodes such
				// as Query, Table, View, Filter and ColumnSet run an action on that object.
				switch (dbxTreeNode.NodeType)
				{
					case DbxNodeType.MetaDataCollectionsCollectionTag:
						MetaDataCollectionsCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.RestrictionsCollectionTag:
						RestrictionsCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.DataSourceInformationCollectionTag:
						DataSourceInformationCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.DataTypesCollectionTag:
						DataTypesCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.ReservedWordsCollectionTag:
						ReservedWordsCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.CatalogsCollectionTag:
						CatalogsCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.SchemasCollectionTag:
						SchemasCollectionTagNodeSelected(dbxTreeNode);
						break;

					case DbxNodeType.TablesCollectionTag:
						TablesCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.TableColumnsCollectionTag:
						TableColumnsCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.FunctionsCollectionTag:
						FunctionsCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.IndexesCollectionTag:
						IndexesCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.IndexColumnsCollectionTag:
						IndexColumnsCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.PrimaryKeysCollectionTag:
						PrimaryKeysCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.ProceduresCollectionTag:
						ProceduresCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.ProcedureParametersCollectionTag:
						ProcedureParametersCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.SequencesCollectionTag:
						SequencesCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.SynonymsCollectionTag:
						SynonymsCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.ViewsCollectionTag:
						ViewsCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.ViewColumnsCollectionTag:
						ViewColumnsCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.ForeignKeysCollectionTag:
						ForeignKeysCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.ForeignKeyColumnsCollectionTag:
						ForeignKeyColumnsCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.TriggersCollectionTag:
						TriggersCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.UDFsCollectionTag:
						UDFCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.UniqueKeysCollectionTag:
						UniqueKeysCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.UsersCollectionTag:
						UsersCollectionTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.CatalogsTag:
						CatalogsTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.SchemasTag:
						SchemasTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.QueriesTag:
						QueriesTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.TablesTag:
						TablesTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.ViewsTag:
						ViewsTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.ProceduresTag:
						ProceduresTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.TriggersTag:
						TriggersTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.UsersTag:
						UsersTagNodeSelected(dbxTreeNode);
						break;

					// BrowseTable reads CurrentTable, which UpdateViewFromNode has just set from
					// this node's Table ancestor.
					case DbxNodeType.TableRowsTag:
						UIManager.Instance.ExecuteUseCase(UseCaseID.BrowseTable);
						break;
					case DbxNodeType.TableColumnsTag:
						TableColumnsTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.PrimaryKeysTag:
						PrimaryKeyTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.IndexesTag:
						IndexesTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.FiltersTag:
						FiltersTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.RelationsTag:
						RelationsTagNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.ColumnSetsTag:
						ColumnSetsTagNodeSelected(dbxTreeNode);
						break;

					case DbxNodeType.Query:
						QueryNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.Table:
						TableNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.View:
						ViewNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.Filter:
						FilterNodeSelected(dbxTreeNode);
						break;
					case DbxNodeType.ColumnSet:
						ColumnSetNodeSelected(dbxTreeNode);
						break;
				}
			}
			catch (Exception ex)
			{
				// Selection failures are reported the same way as expand failures, and
				// PostProcessUseCase still runs afterwards.
				ShowMessage.ShowError(ex.Message);
			}
			finally
			{
				((MainWindow)Application.Current.MainWindow).PostProcessUseCase();
			}
		}

		/// <summary>
		/// Handles a click on any item of a tree node's context menu. It finds the node the menu
		/// belongs to, resets and refills the tab's current context from that node's ancestors,
		/// then hands the clicked item to the handler for the node's type. Each handler matches the
		/// item by its header text.
		/// </summary>
		internal void ContextMenuItemClicked(MenuItem miClicked)
		{
			try
			{
				((MainWindow)Application.Current.MainWindow).PreProcessUseCase();

				// Submenu items have a MenuItem as parent, so the loop climbs until it reaches the
				// owning ContextMenu. An intermediate parent that is not a MenuItem makes the cast
				// throw, which the catch below reports.
				Object contextMenuOwner = miClicked.Parent;
				while (!(contextMenuOwner is ContextMenu))
				{
					contextMenuOwner = ((MenuItem)contextMenuOwner).Parent;
				}

				// The ContextMenu's Tag must hold the DbxTreeNode the menu was opened for;
				// anything else throws an InvalidCastException here.
				DbxTreeNode dbxTreeNode = (DbxTreeNode)((ContextMenu)contextMenuOwner).Tag;
				// Nodes rejected earlier by UpdateViewFromNode ignore menu actions; the return
				// still passes through the finally block.
				if (dbxTreeNode.UserHasAccess == false)
				{
					return;
				}

				// Unlike the expand and select paths, this clears every current-context property
				// first and does not check the catalog and schema setters, so stale values from a
				// previous node cannot leak into the use case.
				SetConnectionTabItemProperties(dbxTreeNode);

				switch (dbxTreeNode.NodeType)
				{
					case DbxNodeType.ConnectionTag:
						ConnectionTagContextMenuItemClicked(miClicked, dbxTreeNode);
						break;
					case DbxNodeType.CatalogsTag:
						CatalogsTagContextMenuItemClicked(miClicked, dbxTreeNode);
						break;
					case DbxNodeType.Catalog:
						CatalogContextMenuItemClicked(miClicked, dbxTreeNode);
						break;
					case DbxNodeType.SchemasTag:
						SchemasTagContextMenuItemClicked(miClicked, dbxTreeNode);
						break;
					case DbxNodeType.Schema:
						SchemaContextMenuItemClicked(miClicked, dbxTreeNode);
						break;
					case DbxNodeType.TablesTag:
						TablesTagContextMenuItemClicked(miClicked, dbxTreeNode);
						break;
					case DbxNodeType.Table:
						TableContextMenuItemClicked(miClicked, dbxTreeNode);
						break;
					case DbxNodeType.ViewsTag:
						ViewsTagContextMenuItemClicked(miClicked, dbxTreeNode);
						break;
					case DbxNodeType.View:
						ViewContextMenuItemClicked(miClicked, dbxTreeNode);
						break;
					case DbxNodeType.TableColumnsTag:
						TableColumnsTagContextMenuItemClicked(miClicked, dbxTreeNode);
						break;
					case DbxNodeType.QueriesTag:
						QueriesTagContextMenuItemClicked(miClicked, dbxTreeNode);
						break;
					case DbxNodeType.Query:
						QueryContextMenuItemClicked(miClicked, dbxTreeNode);
						break;
					case DbxNodeType.FiltersTag:
						FiltersTagContextMenuItemClicked(miClicked, dbxTreeNode);
						break;
					case DbxNodeType.Filter:
						FilterContextMenuItemClicked(miClicked, dbxTreeNode);
						break;
					case DbxNodeType.RelationsTag:
						RelationsTagContextMenuItemClicked(miClicked, dbxTreeNode);
						break;
					case DbxNodeType.Relation:
						RelationContextMenuItemClicked(miClicked, dbxTreeNode);
						break;
					case DbxNodeType.ColumnSetsTag:
						ColumnSetsTagContextMenuItemClicked(miClicked, dbxTreeNode);
						break;
					case DbxNodeType.ColumnSet:
						ColumnSetContextMenuItemClicked(miClicked, dbxTreeNode);
						break;

					// These node types accept the click and do nothing, so their menus have no
					// effect here.
					case DbxNodeType.DotNetCollectionsTag:
					case DbxNodeType.ProceduresTag:
					case DbxNodeType.Procedure:
					case DbxNodeType.TriggersTag:
					case DbxNodeType.Trigger:
					case DbxNodeType.UDFsTag:
					case DbxNodeType.UDF:
					case DbxNodeType.UsersTag:
					case DbxNodeType.Users:
					case DbxNodeType.TableRowsTag:
						break;
				}
			}
			catch (Exception ex)
			{
				// Menu action errors, including failures inside use cases or refreshes, end up
				// here as a single error message.
				ShowMessage.ShowError(ex.Message);
			}
			finally
			{
				((MainWindow)Application.Current.MainWindow).PostProcessUseCase();
			}
		}

		#region Private Methods
		/// <summary>
		/// Points the tab at the node's position before any action: it clears the results tab's
		/// table context, writes the ancestor catalog and schema names into the tab, and reads each
		/// back. It returns false when a property read back does not equal the value just written,
		/// which the control's setter decides. Only on success are the table, view, query and
		/// column set set from matching ancestors (or cleared). Example: for a Filter node under
		/// Catalog "Sales", Schema "dbo", Table "Orders", the catalog and schema become "Sales" and
		/// "dbo", CurrentTable becomes the Orders table object, and view, query and column set
		/// become null.
		/// </summary>
		private bool UpdateViewFromNode(DbxTreeNode dbxTreeNode)
		{
			bool retVal = true;

			_connectionTabItemUserControl.GetActiveResultsTab().ClearTableContext(null, null, null);

			string[] strCatalogAndSchema = GetCatalogAndSchema(dbxTreeNode);

			// FindParentNodeOfType starts at the node itself, so a Table node counts as its own
			// table ancestor.
			DbxTreeNode tablesTreeNode = FindParentNodeOfType(DbxNodeType.Table, dbxTreeNode);
			DbxTreeNode viewsTreeNode = FindParentNodeOfType(DbxNodeType.View, dbxTreeNode);
			DbxTreeNode queriesTreeNode = FindParentNodeOfType(DbxNodeType.Query, dbxTreeNode);
			DbxTreeNode columnSetsTreeNode = FindParentNodeOfType(DbxNodeType.ColumnSet, dbxTreeNode);

			string catalogNameCurent = _connectionTabItemUserControl.CurrentCatalogName;
			string schemaNameCurrent = _connectionTabItemUserControl.CurrentSchemaName;

			// Assigning and then comparing is how rejection is detected; when the catalog is not
			// kept, the schema is not assigned at all and the result is false.
			_connectionTabItemUserControl.CurrentCatalogName = strCatalogAndSchema[0];
			if (_connectionTabItemUserControl.CurrentCatalogName == strCatalogAndSchema[0])
			{
				_connectionTabItemUserControl.CurrentSchemaName = strCatalogAndSchema[1];
				if (_connectionTabItemUserControl.CurrentSchemaName != strCatalogAndSchema[1])
				{
					retVal = false;
				}
			}
			else
			{
				retVal = false;
			}

			// On failure, the table, view, query and column set keep whatever values they had from
			// the previous node.
			if (retVal == true)
			{
				if (tablesTreeNode != null)
				{
					// Table nodes carry a ListOfTablesDOType in Tag, set by ExpandTablesTagNode; a
					// Table node with another Tag type throws here.
					_connectionTabItemUserControl.CurrentTable = (ListOfTablesDOType)tablesTreeNode.Tag;
				}
				else
				{
					_connectionTabItemUserControl.CurrentTable = null;
				}
				if (viewsTreeNode != null)
				{
					_connectionTabItemUserControl.CurrentView = (ViewDOType)viewsTreeNode.Tag;
				}
				else
				{
					_connectionTabItemUserControl.CurrentView = null;
				}
				if (queriesTreeNode != null)
				{
					_connectionTabItemUserControl.CurrentQuery = (QueryDOType)queriesTreeNode.Tag;
				}
				else
				{
					_connectionTabItemUserControl.CurrentQuery = null;
				}
				if (columnSetsTreeNode != null)
				{
					_connectionTabItemUserControl.CurrentColumnSet = (ColumnSetDOType)columnSetsTreeNode.Tag;
				}
				else
				{
					_connectionTabItemUserControl.CurrentColumnSet = null;
				}
			}

			return retVal;
		}

		/// <summary>
		/// The placeholder has empty text and exists only to give a parent an expander and to mark
		/// it as not yet loaded.
		/// </summary>
		private void AddDummyNode(DbxTreeNode parent)
		{
			parent.AddNode(DbxNodeType.Dummy, string.Empty);
		}

		/// <summary>
		/// Loads the connection's first level only once: the children are built only while the sole
		/// child is the Dummy placeholder. Reloading goes through RefreshConnectionTagNode, which
		/// calls AddToConnectionTagNode directly.
		/// </summary>
		private void ExpandConnectionTagNode(DbxTreeNode connectionTagNode)
		{
			if (connectionTagNode.Items.Count == 1)
			{
				DbxTreeNode node = (DbxTreeNode)connectionTagNode.Items[0];
				if (node.NodeType == DbxNodeType.Dummy)
				{
					AddToConnectionTagNode(connectionTagNode);
				}
			}
		}

		/// <summary>
		/// Does nothing; the catalog nodes below this tag are added by AddCatalogs when the
		/// connection node is loaded.
		/// </summary>
		private void ExpandCatalogsTagNode(DbxTreeNode catalogsTagNode)
		{
		}

		/// <summary>
		/// Loads a catalog's children on first expand only, using the same sole-Dummy-child test as
		/// the connection node.
		/// </summary>
		private void ExpandCatalogNode(DbxTreeNode catalogNode)
		{
			if (catalogNode.Items.Count == 1)
			{
				DbxTreeNode node = (DbxTreeNode)catalogNode.Items[0];
				if (node.NodeType == DbxNodeType.Dummy)
				{
					AddToCatalogNode(catalogNode);
				}
			}
		}

		/// <summary>
		/// Does nothing; schema nodes below this tag are added by AddSchemas when the parent
		/// connection or catalog is loaded.
		/// </summary>
		private void ExpandSchemasTagNode(DbxTreeNode schemasTagNode)
		{
		}

		/// <summary>
		/// Loads the folder tags (queries, tables, views and so on) for a schema on its first
		/// expand; RefreshSchema restores the placeholder to force a reload.
		/// </summary>
		private void ExpandSchemaNode(DbxTreeNode schemaNode)
		{
			if (schemaNode.Items.Count == 1)
			{
				DbxTreeNode node = (DbxTreeNode)schemaNode.Items[0];
				if (node.NodeType == DbxNodeType.Dummy)
				{
					// The placeholder is removed before the real children are added, so the Dummy
					// node never appears beside them.
					schemaNode.Items.Clear();
					AddFirstLevelSchemaObjects(schemaNode);
				}
			}
		}

		/// <summary>
		/// Rebuilds the table list below a Tables tag from scratch each time it is called. By the
		/// names ShowTables gives these flags, it asks the plug-in for no column details and for
		/// row counts only when withCounts is true. Each table node gets its ListOfTablesDOType as
		/// Tag and a placeholder child, and the tag's Count becomes the number of tables.
		/// </summary>
		private void ExpandTablesTagNode(DbxTreeNode tablesTagNode, bool withCounts = false)
		{
			// Clearing first makes this safe to call repeatedly, including straight after a caller
			// added a placeholder.
			tablesTagNode.Items.Clear();

			string[] strCatalogAndSchema = GetCatalogAndSchema(tablesTagNode);
			var lTables = _plugInImpl.GetTablesEx(strCatalogAndSchema[0], strCatalogAndSchema[1], false, withCounts, false, null);
			// A null result leaves the tag empty with a count of 0 rather than throwing.
			if (lTables == null)
			{
				tablesTagNode.Count = 0;
				return;
			}

			foreach (ListOfTablesDOType lTable in lTables)
			{
				DbxTreeNode tableNode = tablesTagNode.AddNode(DbxNodeType.Table, lTable.TableName);
				tableNode.Tag = lTable;
				if (withCounts)
				{
					// Per-table counts are copied only when requested; otherwise table nodes keep
					// their default Count.
					tableNode.Count = lTable.NumberOfRows;
				}

				// The placeholder lets ExpandTableNode load the table's sub-objects only when the
				// user opens that table.
				AddDummyNode(tableNode);
			}
			// Example: a schema with 12 tables ends up with 12 Table children and a Count of 12.
			tablesTagNode.Count = lTables.Length;
		}

		/// <summary>
		/// Rebuilds the view list below a Views tag, storing each ViewDOType in the node's Tag for
		/// UpdateViewFromNode and SetConnectionTabItemProperties. View nodes are added without a
		/// placeholder child.
		/// </summary>
		private void ExpandViewsTagNode(DbxTreeNode viewsTagNode)
		{
			viewsTagNode.Items.Clear();

			string[] strCatalogAndSchema = GetCatalogAndSchema(viewsTagNode);
			var lViews = _plugInImpl.GetViewsEx(strCatalogAndSchema[0], strCatalogAndSchema[1], null);
			// A null list leaves the tag empty with a count of 0.
			if (lViews == null)
			{
				viewsTagNode.Count = 0;
				return;
			}

			foreach (ViewDOType lView in lViews)
			{
				DbxTreeNode viewNode = viewsTagNode.AddNode(DbxNodeType.View, lView.ViewName);
				viewNode.Tag = lView;
			}
			// The views come back as a list, hence Count here against Length for the table array.
			viewsTagNode.Count = lViews.Count;
		}

		/// <summary>
		/// Loads a table's sub-object tags on first expand only, replacing the single Dummy child;
		/// RefreshTable re-adds the placeholder to force a reload.
		/// </summary>
		private void ExpandTableNode(DbxTreeNode tableNode)
		{
			if (tableNode.Items.Count == 1)
			{
				DbxTreeNode node = (DbxTreeNode)tableNode.Items[0];
				if (node.NodeType == DbxNodeType.Dummy)
				{
					tableNode.Items.Clear();
					AddTableSubObjects(tableNode);
				}
			}
		}

		/// <summary>
		/// Loads a view's sub-nodes while its only child is the placeholder; within this class it
		/// is reached from RefreshView, which adds that placeholder first.
		/// </summary>
		private void ExpandViewNode(DbxTreeNode viewNode)
		{
			if (viewNode.Items.Count == 1)
			{
				DbxTreeNode node = (DbxTreeNode)viewNode.Items[0];
				if (node.NodeType == DbxNodeType.Dummy)
				{
					viewNode.Items.Clear();
					AddViewSubObjects(viewNode);
				}
			}
		}

		/// <summary>
		/// Adds one child per provider metadata collection, in a fixed display order. Nine
		/// collections are added unconditionally and sixteen more only when the plug-in reports the
		/// matching capability, so a data source lacking, say, SupportsSequences shows no Sequences
		/// entry. Selecting these nodes is handled by the *CollectionTagNodeSelected methods.
		/// </summary>
		private void AddCollections(DbxTreeNode parent)
		{
			parent.AddNode(DbxNodeType.MetaDataCollectionsCollectionTag, GetStringResource("MetaDataCollections"));
			parent.AddNode(DbxNodeType.RestrictionsCollectionTag, GetStringResource("Restrictions"));
			parent.AddNode(DbxNodeType.DataSourceInformationCollectionTag, GetStringResource("DataSourceInformation"));
			parent.AddNode(DbxNodeType.DataTypesCollectionTag, GetStringResource("DataTypes"));
			parent.AddNode(DbxNodeType.ReservedWordsCollectionTag, GetStringResource("ReservedWords"));
			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsCatalogs))
			{
				parent.AddNode(DbxNodeType.CatalogsCollectionTag, GetStringResource("Catalogs"));
			}
			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsSchemas))
			{
				parent.AddNode(DbxNodeType.SchemasCollectionTag, GetStringResource("Schemas"));
			}
			parent.AddNode(DbxNodeType.TablesCollectionTag, GetStringResource("Tables"));
			parent.AddNode(DbxNodeType.TableColumnsCollectionTag, GetStringResource("TableColumns"));
			parent.AddNode(DbxNodeType.ViewsCollectionTag, GetStringResource("Views"));
			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsViewColumns))
			{
				parent.AddNode(DbxNodeType.ViewColumnsCollectionTag, GetStringResource("ViewColumns"));
			}
			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsStoredProcedures))
			{
				parent.AddNode(DbxNodeType.ProceduresCollectionTag, GetStringResource("Procedures"));
			}
			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsProcedureParameters))
			{
				parent.AddNode(DbxNodeType.ProcedureParametersCollectionTag, GetStringResource("ProcedureParameters"));
			}
			parent.AddNode(DbxNodeType.IndexesCollectionTag, GetStringResource("Indexes"));
			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsIndexColumns))
			{
				parent.AddNode(DbxNodeType.IndexColumnsCollectionTag, GetStringResource("IndexColumns"));
			}
			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsPrimaryKeys))
			{
				parent.AddNode(DbxNodeType.PrimaryKeysCollectionTag, GetStringResource("PrimaryKeys"));
			}
			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsUniqueKeys))
			{
				parent.AddNode(DbxNodeType.UniqueKeysCollectionTag, GetStringResource("UniqueKeys"));
			}
			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsForeignKeys))
			{
				parent.AddNode(DbxNodeType.ForeignKeysCollectionTag, GetStringResource("ForeignKeys"));
			}
			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsForeignKeyColumns))
			{
				parent.AddNode(DbxNodeType.ForeignKeyColumnsCollectionTag, GetStringResource("ForeignKeyColumns"));
			}
			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsSequences))
			{
				parent.AddNode(DbxNodeType.SequencesCollectionTag, GetStringResource("Sequences"));
			}
			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsSynonyms))
			{
				parent.AddNode(DbxNodeType.SynonymsCollectionTag, GetStringResource("Synonyms"));
			}
			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsTriggers))
			{
				parent.AddNode(DbxNodeType.TriggersCollectionTag, GetStringResource("Triggers"));
			}
			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsUDFs))
			{
				parent.AddNode(DbxNodeType.UDFsCollectionTag, GetStringResource("UDFs"));
			}
			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsFunctions))
			{
				parent.AddNode(DbxNodeType.FunctionsCollectionTag, GetStringResource("Functions"));
			}
			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsUsers))
			{
				parent.AddNode(DbxNodeType.UsersCollectionTag, GetStringResource("Users"));
			}
		}

		/// <summary>
		/// Shows the connection's catalog names as a one-column grid and stores their number in the
		/// tag's Count.
		/// </summary>
		private void CatalogsTagNodeSelected(DbxTreeNode dbxTreeNode)
		{
			SolvofenDataTable dtGrid = null;
			try
			{
				dtGrid = new SolvofenDataTable();
				DataColumn dc1 = new DataColumn("Catalog", typeof(string));
				dtGrid.Columns.Add(dc1);

				// The names are copied into a list before they are used to fill rows.
				List<string> lCatalogs = new List<string>(_plugInImpl.GetCatalogNames());
				if (lCatalogs != null)
				{
					foreach (string catalog in lCatalogs)
					{
						// Each catalog name becomes one row; ItemArray order must match the single
						// "Catalog" column defined above.
						DataRow row = dtGrid.NewRow();
						row.ItemArray = new object[] { catalog };
						dtGrid.Rows.Add(row);
					}

					// The grid binds to a view over the table, so the grid's column comes from the
					// DataColumn added above.
					_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtGrid.AsDataView();
					dbxTreeNode.Count = dtGrid.Rows.Count;
				}
				else
				{
					_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
					dbxTreeNode.Count = 0;
				}
			}
			finally
			{
				dtGrid.Dispose();
			}
		}

		/// <summary>
		/// Shows the schema names for the nearest Catalog ancestor, or for no catalog when there is
		/// none, as a one-column grid, and records their number in Count.
		/// </summary>
		private void SchemasTagNodeSelected(DbxTreeNode dbxTreeNode)
		{
			string catalogName = null;
			try
			{
				// Without a Catalog ancestor, FindParentNodeOfType returns null and reading
				// NodeText throws; the empty catch leaves catalogName null, which is then passed
				// on to GetSchemaNames.
				catalogName = FindParentNodeOfType(DbxNodeType.Catalog, dbxTreeNode).NodeText;
			}
			catch (Exception)
			{
			}

			SolvofenDataTable dtGrid = new SolvofenDataTable();
			DataColumn dc1 = new DataColumn("Schema", typeof(string));
			dtGrid.Columns.Add(dc1);

			string[] schemaNames = _plugInImpl.GetSchemaNames(catalogName);
			// The null test guards the List constructor, which throws on a null source.
			List<string> lSchemas = (schemaNames != null) ? new List<string>(schemaNames) : null;
			if (lSchemas != null)
			{
				foreach (string schema in lSchemas)
				{
					DataRow row = dtGrid.NewRow();
					row.ItemArray = new object[] { schema };
					dtGrid.Rows.Add(row);
				}
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtGrid.AsDataView();
				dbxTreeNode.Count = dtGrid.Rows.Count;
			}
			else
			{
				// When the plug-in returns no array, the grid is emptied and the count reset to 0.
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
				dbxTreeNode.Count = 0;
			}
		}

		// Collection Nodes Selected
		#region Collection Nodes Selected

		private void MetaDataCollectionsCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			// Every handler in this region ignores the node it receives and shows a
			// connection-wide provider collection, so selecting one of these nodes gives the same
			// result wherever it sits.
			ShowMetaDataCollections();
		}

		private void RestrictionsCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			ShowRestrictions();
		}

		private void DataSourceInformationCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			ShowDataSourceInformation();
		}

		private void DataTypesCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			ShowDataTypes();
		}

		private void ReservedWordsCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			ShowReservedWords();
		}

		private void CatalogsCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			try
			{
				// Any exception from the collection call is swallowed and the grid is emptied, so
				// these failures never reach the error message in DbxTreeNodeSelected.
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.Catalogs);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		private void SchemasCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.Schemas);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		private void TablesCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			ShowTablesCollection(treeNode);
		}

		private void TableColumnsCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			ShowTableColumnsCollection(treeNode);
		}

		private void IndexesCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			ShowIndexesCollection(treeNode);
		}

		private void IndexColumnsCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			ShowIndexColumnsCollection(treeNode);
		}

		private void ForeignKeysCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			ShowForeignKeysCollection(treeNode);
		}

		private void ForeignKeyColumnsCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			ShowForeignKeyColumnsCollection(treeNode);
		}

		private void FunctionsCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			ShowFunctionsCollection(treeNode);
		}

		private void ProceduresCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			ShowProceduresCollection(treeNode);
		}

		private void PrimaryKeysCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			ShowPrimaryKeysCollection(treeNode);
		}

		private void ProcedureParametersCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			ShowProcedureParametersCollection(treeNode);
		}

		private void ViewsCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			ShowViewsCollection(treeNode);
		}

		private void ViewColumnsCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			ShowViewColumnsCollection(treeNode);
		}

		private void SequencesCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			ShowSequencesCollection(treeNode);
		}

		private void SynonymsCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			ShowSynonymsCollection(treeNode);
		}

		private void TriggersCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			ShowTriggersCollection(treeNode);
		}

		private void UDFCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			ShowUDFsCollection(treeNode);
		}

		private void UniqueKeysCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			ShowUniqueKeysCollection(treeNode);
		}

		private void UsersCollectionTagNodeSelected(DbxTreeNode treeNode)
		{
			ShowUsersCollection(treeNode);
		}
		#endregion

		/// <summary>
		/// Adds the folder tags for one schema (or catalog or connection when deeper levels are not
		/// supported) in display order: Queries, Tables, Views, then Procedures, Triggers and Users
		/// when the plug-in supports them. Most of these helpers query the data source straight
		/// away, so opening a schema runs several metadata calls at once.
		/// </summary>
		private void AddFirstLevelSchemaObjects(DbxTreeNode parent)
		{
			// Clearing here drops the placeholder or previous folders, so the method doubles as a
			// rebuild.
			parent.Items.Clear();

			AddQueriesTagNode(parent);

			AddTablesTagNode(parent);
			AddViewsTagNode(parent);
			AddProceduresTagNode(parent);
			AddTriggersTagNode(parent);
			// AddUDFsTagNode adds nothing, so no UDFs folder appears below a schema.
			AddUDFsTagNode(parent);
			AddUsersTagNode(parent);
		}

		/// <summary>
		/// Chooses the connection's first level by capability, in this precedence: a Catalogs tag
		/// when catalogs are supported, else a Schemas tag when schemas are supported, else the
		/// schema object folders directly. Example: a data source supporting both catalogs and
		/// schemas gets a Catalogs tag, and schema nodes appear one level deeper under each catalog
		/// through AddToCatalogNode.
		/// </summary>
		private void AddToConnectionTagNode(DbxTreeNode connectionTagNode)
		{
			// Clearing removes the placeholder on first load and the old subtree on refresh, so
			// both paths share this method.
			connectionTagNode.Items.Clear();

			// Allow catalog selection
			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsCatalogs))
			{
				DbxTreeNode catalogsTagNode = AddCatalogsTagNode(connectionTagNode);
				this.AddCatalogs(catalogsTagNode);
				return;
			}

			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsSchemas))
			{
				DbxTreeNode schemasTagNode = AddSchemasTagNode(connectionTagNode);
				AddSchemas(schemasTagNode);

				return;
			}

			this.AddFirstLevelSchemaObjects(connectionTagNode);
		}

		private DbxTreeNode AddCatalogsTagNode(DbxTreeNode connectionTagNode)
		{
			DbxTreeNode catalogsTagNode = connectionTagNode.AddNode(DbxNodeType.CatalogsTag, GetStringResource("Catalogs"));
			return catalogsTagNode;
		}

		/// <summary>
		/// Replaces the catalog list with one Catalog node per name, each with a placeholder so its
		/// schemas load on demand, and sets Count to the number of names.
		/// </summary>
		private void AddCatalogs(DbxTreeNode catalogsTagNode)
		{
			catalogsTagNode.Items.Clear();

			var lCatalogs = _plugInImpl.GetCatalogNames();
			foreach (string catalog in lCatalogs)
			{
				DbxTreeNode connectionNode = catalogsTagNode.AddNode(DbxNodeType.Catalog, catalog);
				this.AddDummyNode(connectionNode);
			}
			catalogsTagNode.Count = lCatalogs.Length;
		}

		/// <summary>
		/// Builds a catalog's children: a Schemas tag filled for this catalog when schemas are
		/// supported, otherwise the schema object folders directly under the catalog.
		/// </summary>
		private void AddToCatalogNode(DbxTreeNode catalogNode)
		{
			catalogNode.Items.Clear();

			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsSchemas))
			{
				DbxTreeNode schemasTagNode = AddSchemasTagNode(catalogNode);
				// The catalog's own text is passed so that only schemas of this catalog are
				// listed.
				AddSchemas(schemasTagNode, catalogNode.NodeText);
				return;
			}

			AddFirstLevelSchemaObjects(catalogNode);
		}

		private DbxTreeNode AddSchemasTagNode(DbxTreeNode parent)
		{
			DbxTreeNode schemasTagNode = parent.AddNode(DbxNodeType.SchemasTag, GetStringResource("Schemas"));
			return schemasTagNode;
		}

		/// <summary>
		/// Replaces the children with one Schema node per name for the given catalog, or for no
		/// catalog when catalogName is null, each with a placeholder for lazy loading.
		/// </summary>
		private void AddSchemas(DbxTreeNode parent, string catalogName = null)
		{
			parent.Items.Clear();

			string[] lSchemas = _plugInImpl.GetSchemaNames(catalogName);
			// On a null list the children stay cleared and Count keeps whatever value it had
			// before.
			if (lSchemas == null)
			{
				return;
			}

			foreach (string schema in lSchemas)
			{
				DbxTreeNode schemaNode = parent.AddNode(DbxNodeType.Schema, schema);
				this.AddDummyNode(schemaNode);
			}

			parent.Count = lSchemas.Length;
		}

		/// <summary>
		/// Exposes the connection root node that the constructor placed in the tab's tree.
		/// </summary>
		public DbxTreeNode SchemaObjectsRoot
		{
			get
			{
				return _tviSchemaObjectsRoot;
			}
		}

		/// <summary>
		/// Adds the Tables tag and fills it immediately rather than lazily, so the table list is
		/// queried as soon as the parent schema opens.
		/// </summary>
		private DbxTreeNode AddTablesTagNode(DbxTreeNode parent)
		{
			string[] strCatalogAndSchema = GetCatalogAndSchema(parent);
			DbxTreeNode tablesTagNode = parent.AddNode(DbxNodeType.TablesTag, GetStringResource("Tables"));

			// ExpandTablesTagNode works out catalog and schema itself by walking up from the new
			// tag node through the parent.
			this.ExpandTablesTagNode(tablesTagNode, _showRowCount);

			return tablesTagNode;
		}

		/// <summary>
		/// Adds the Views tag and fills it at once. The tag's Count is taken from the separate
		/// GetViews table: the final assignment overrides the count ExpandViewsTagNode set from the
		/// view list, so with 5 rows in that table the tag shows 5.
		/// </summary>
		private DbxTreeNode AddViewsTagNode(DbxTreeNode parent)
		{
			string[] strCatalogAndSchema = GetCatalogAndSchema(parent);
			DbxTreeNode viewsTagNode = parent.AddNode(DbxNodeType.ViewsTag, GetStringResource("Views"));

			DataTable dtViews = _plugInImpl.GetViews(strCatalogAndSchema[0], strCatalogAndSchema[1], null);

			this.ExpandViewsTagNode(viewsTagNode);
			viewsTagNode.Count = dtViews.Rows.Count;

			return viewsTagNode;
		}

		/// <summary>
		/// Adds a Procedures tag with only a count and no child nodes; returns null and adds
		/// nothing when stored procedures are not supported. Selecting the tag shows the procedures
		/// in the grid.
		/// </summary>
		private DbxTreeNode AddProceduresTagNode(DbxTreeNode parent)
		{
			DbxTreeNode proceduresTagNode = null;

			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsStoredProcedures))
			{
				string[] strCatalogAndSchema = GetCatalogAndSchema(parent);
				proceduresTagNode = parent.AddNode(DbxNodeType.ProceduresTag, GetStringResource("Procedures"));

				DataTable dtProcedures = _plugInImpl.GetStoredProcedures(strCatalogAndSchema[0], strCatalogAndSchema[1]);
				// The count is the number of rows in the procedures table returned for this
				// catalog and schema.
				proceduresTagNode.Count = dtProcedures.Rows.Count;
			}

			return proceduresTagNode;
		}

		/// <summary>
		/// Adds a Triggers tag holding only a trigger count, when the plug-in supports triggers;
		/// otherwise it adds nothing and returns null.
		/// </summary>
		private DbxTreeNode AddTriggersTagNode(DbxTreeNode parent)
		{
			DbxTreeNode triggersTagNode = null;

			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsTriggers))
			{
				string[] strCatalogAndSchema = GetCatalogAndSchema(parent);
				triggersTagNode = parent.AddNode(DbxNodeType.TriggersTag, GetStringResource("Triggers"));

				DataTable dtTriggers = _plugInImpl.GetTriggers(strCatalogAndSchema[0], strCatalogAndSchema[1]);
				triggersTagNode.Count = dtTriggers.Rows.Count;
			}

			return triggersTagNode;
		}

		/// <summary>
		/// Adds no node and returns null in every case.
		/// </summary>
		private DbxTreeNode AddUDFsTagNode(DbxTreeNode parent)
		{
			return null;
		}

		/// <summary>
		/// Adds a Users tag holding only a user count, when the plug-in supports users; otherwise
		/// it adds nothing and returns null.
		/// </summary>
		private DbxTreeNode AddUsersTagNode(DbxTreeNode parent)
		{
			DbxTreeNode usersTagNode = null;

			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsUsers))
			{
				string[] strCatalogAndSchema = GetCatalogAndSchema(parent);
				usersTagNode = parent.AddNode(DbxNodeType.UsersTag, GetStringResource("Users"));

				DataTable dtUsers = _plugInImpl.GetUsers(strCatalogAndSchema[0], strCatalogAndSchema[1]);
				usersTagNode.Count = dtUsers.Rows.Count;
			}

			return usersTagNode;
		}

		/// <summary>
		/// Adds the Queries tag and fills it at once with the saved queries for this connection
		/// position.
		/// </summary>
		private DbxTreeNode AddQueriesTagNode(DbxTreeNode parent)
		{
			DbxTreeNode queriesTagNode = parent.AddNode(DbxNodeType.QueriesTag, GetStringResource("Queries"));
			this.AddQueryNodes(queriesTagNode);

			return queriesTagNode;
		}

		/// <summary>
		/// Rebuilds the saved-query nodes below a Queries tag. Queries are looked up in DbManager
		/// by the connection's GUID plus the catalog and schema above the tag. Each Query node
		/// keeps its QueryDOType in Tag, which UpdateViewFromNode and ExecuteQuery read back.
		/// </summary>
		private DbxTreeNode AddQueryNodes(DbxTreeNode queriesTagNode)
		{
			queriesTagNode.Items.Clear();

			string[] strCatalogAndSchema = GetCatalogAndSchema(queriesTagNode);
			List<QueryDOType> lAllQueriesForConnection = GlobalData.DbManager.GetAllQueriesForConnection(_plugInImpl.GetConnectionGuid(),
				strCatalogAndSchema[0], strCatalogAndSchema[1], false);

			// The count is set before the loop from the list size; e.g. 3 saved queries give Count
			// 3 and three Query children.
			queriesTagNode.Count = lAllQueriesForConnection.Count;
			foreach (QueryDOType q in lAllQueriesForConnection)
			{
				DbxTreeNode queryNode = queriesTagNode.AddNode(DbxNodeType.Query, q.Title);
				queryNode.Tag = q;
			}

			return queriesTagNode;
		}

		/// <summary>
		/// Rebuilds the saved column-set nodes for the table above this tag, keyed by connection
		/// GUID, catalog, schema and table name. The tag must sit under a Table node, since a
		/// missing Table ancestor makes the NodeText read throw. Each node keeps its
		/// ColumnSetDOType in Tag for execution, editing and deletion.
		/// </summary>
		private void AddColumnSetNodes(DbxTreeNode columnSetsTagNode)
		{
			columnSetsTagNode.Items.Clear();

			string[] strCatalogAndSchema = GetCatalogAndSchema(columnSetsTagNode);
			DbxTreeNode tableNode = FindParentNodeOfType(DbxNodeType.Table, columnSetsTagNode);
			string tableName = tableNode.NodeText;

			List<ColumnSetDOType> lAllColumnSetsForConnection = GlobalData.DbManager.GetColumnSetsForTable(_plugInImpl.GetConnectionGuid(),
				strCatalogAndSchema[0], strCatalogAndSchema[1], tableName, false);

			columnSetsTagNode.Count = lAllColumnSetsForConnection.Count;
			foreach (ColumnSetDOType r in lAllColumnSetsForConnection)
			{
				DbxTreeNode columnSetNode = columnSetsTagNode.AddNode(DbxNodeType.ColumnSet, r.Name);
				columnSetNode.Tag = r;
			}
		}

		/// <summary>
		/// Rebuilds one TableColumn node per column of the table above this tag, named after the
		/// column and with no Tag. The tag's Count is the number of columns returned.
		/// </summary>
		private void AddTableColumnNodes(DbxTreeNode tableColumnsTagNode)
		{
			tableColumnsTagNode.Items.Clear();

			string[] strCatalogAndSchema = GetCatalogAndSchema(tableColumnsTagNode);
			DbxTreeNode tableNode = FindParentNodeOfType(DbxNodeType.Table, tableColumnsTagNode);
			string tableName = tableNode.NodeText;

			var lColumns = _plugInImpl.GetTableColumnsEx(strCatalogAndSchema[0], strCatalogAndSchema[1], tableName, null, true);
			tableColumnsTagNode.Count = lColumns.Count;

			foreach (ListOfColumnsDOType lColumn in lColumns)
			{
				DbxTreeNode columnNode = tableColumnsTagNode.AddNode(DbxNodeType.TableColumn, lColumn.ColumnName);
			}
		}

		private void AddViewColumnNodes(DbxTreeNode viewColumnsTagNode)
		{
			// Without view-column support this returns at once, leaving the tag's children
			// untouched.
			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsViewColumns) == false)
			{
				return;
			}

			viewColumnsTagNode.Items.Clear();

			string[] strCatalogAndSchema = GetCatalogAndSchema(viewColumnsTagNode);
			DbxTreeNode viewNode = FindParentNodeOfType(DbxNodeType.View, viewColumnsTagNode);
			string viewName = viewNode.NodeText;
		}

		/// <summary>
		/// Adds at most one child: the primary key's index name. Count is 1 when the plug-in
		/// returns a key and 0 when it returns null.
		/// </summary>
		private void AddPrimaryKeyNode(DbxTreeNode primaryKeyTagNode)
		{
			primaryKeyTagNode.Items.Clear();

			string[] strCatalogAndSchema = GetCatalogAndSchema(primaryKeyTagNode);
			DbxTreeNode tableNode = FindParentNodeOfType(DbxNodeType.Table, primaryKeyTagNode);
			string tableName = tableNode.NodeText;

			IndexDO primaryKey = _plugInImpl.GetPrimaryKeys(strCatalogAndSchema[0], strCatalogAndSchema[1], tableName);
			if (primaryKey == null)
			{
				primaryKeyTagNode.Count = 0;
				return;
			}

			primaryKeyTagNode.Count = 1;
			primaryKeyTagNode.AddNode(DbxNodeType.PrimaryKey, primaryKey.IndexName);
		}

		/// <summary>
		/// Rebuilds one Index node per index of the table above this tag, each with its IndexDO in
		/// Tag; the count includes the primary key's index when the plug-in lists it.
		/// </summary>
		private void AddIndexNodes(DbxTreeNode indexesTagNode)
		{
			indexesTagNode.Items.Clear();

			string[] strCatalogAndSchema = GetCatalogAndSchema(indexesTagNode);
			DbxTreeNode tableNode = FindParentNodeOfType(DbxNodeType.Table, indexesTagNode);
			string tableName = tableNode.NodeText;

			var lIndexes = _plugInImpl.GetIndexesEx(strCatalogAndSchema[0], strCatalogAndSchema[1], tableName);
			indexesTagNode.Count = lIndexes.Count;

			foreach (IndexDO lIndex in lIndexes)
			{
				DbxTreeNode indexNode = indexesTagNode.AddNode(DbxNodeType.Index, lIndex.IndexName);
				indexNode.Tag = lIndex;
			}
		}

		/// <summary>
		/// Rebuilds the saved filter nodes for the table above this tag from DbManager. Each Filter
		/// node stores its FilterDOType in Tag, which ExecuteFilter and the filter context menu
		/// read back.
		/// </summary>
		private void AddFilterNodes(DbxTreeNode filtersTagNode)
		{
			filtersTagNode.Items.Clear();

			string[] strCatalogAndSchema = GetCatalogAndSchema(filtersTagNode);
			DbxTreeNode tableNode = FindParentNodeOfType(DbxNodeType.Table, filtersTagNode);
			string tableName = tableNode.NodeText;

			List<FilterDOType> lAllFiltersForConnection = GlobalData.DbManager.GetAllFiltersForTable(_plugInImpl.GetConnectionGuid(),
				strCatalogAndSchema[0], strCatalogAndSchema[1], tableName, false);

			filtersTagNode.Count = lAllFiltersForConnection.Count;
			foreach (FilterDOType f in lAllFiltersForConnection)
			{
				DbxTreeNode filterNode = filtersTagNode.AddNode(DbxNodeType.Filter, f.Title);
				filterNode.Tag = f;
			}
		}

		/// <summary>
		/// Rebuilds the saved relation nodes for which the table above this tag is the source
		/// table, storing each TableRelationDOType in Tag for editing and deletion.
		/// </summary>
		private void AddRelationNodes(DbxTreeNode relationsTagNode)
		{
			relationsTagNode.Items.Clear();

			string[] strCatalogAndSchema = GetCatalogAndSchema(relationsTagNode);
			DbxTreeNode tableNode = FindParentNodeOfType(DbxNodeType.Table, relationsTagNode);
			string tableName = tableNode.NodeText;

			List<TableRelationDOType> lAllRelationsForConnection = GlobalData.DbManager.GetAllRelationsForSourceTable(_plugInImpl.GetConnectionGuid(),
				strCatalogAndSchema[0], strCatalogAndSchema[1], tableName, false);

			relationsTagNode.Count = lAllRelationsForConnection.Count;
			foreach (TableRelationDOType r in lAllRelationsForConnection)
			{
				DbxTreeNode relationNode = relationsTagNode.AddNode(DbxNodeType.Relation, r.Title);
				relationNode.Tag = r;
			}
		}

		/// <summary>
		/// Builds the six sub-tags of a table in display order: Rows, Columns, Primary Keys,
		/// Indexes, Filters, Relations, Column Sets. Each tag except Rows is filled straight away,
		/// so opening one table runs a count query, several plug-in metadata calls and three
		/// DbManager lookups.
		/// </summary>
		private void AddTableSubObjects(DbxTreeNode tableNode)
		{
			string[] strCatalogAndSchema = GetCatalogAndSchema(tableNode);
			// The plug-in builds the qualified name from catalog, schema and table, so quoting and
			// separators follow the data source's own rules.
			String tableName = _plugInImpl.GetFullyQualifiedTableName(strCatalogAndSchema[0], strCatalogAndSchema[1], tableNode.NodeText);

			string strSQL = "Select count(*) from " + tableName;
			SolvofenDataTable rowCounter = _plugInImpl.ExecuteSelectSQL(strSQL, null);

			DbxTreeNode rowTagNode = tableNode.AddNode(DbxNodeType.TableRowsTag, GetStringResource("TableRows"));
			// The count is set only when the query returned a row. Convert.ToInt64 accepts
			// whatever numeric type the provider returns, e.g. an int or decimal 1500 becomes
			// 1500L.
			if ((rowCounter != null) && (rowCounter.Rows.Count > 0))
			{
				rowTagNode.Count = Convert.ToInt64(rowCounter.Rows[0].ItemArray[0]);
			}

			DbxTreeNode columnsTagNode = tableNode.AddNode(DbxNodeType.TableColumnsTag, GetStringResource("TableColumns"));
			AddTableColumnNodes(columnsTagNode);

			DbxTreeNode primaryKeyTagNode = tableNode.AddNode(DbxNodeType.PrimaryKeysTag, GetStringResource("PrimaryKeys"));
			AddPrimaryKeyNode(primaryKeyTagNode);

			DbxTreeNode indexesTagNode = tableNode.AddNode(DbxNodeType.IndexesTag, GetStringResource("Indexes"));
			AddIndexNodes(indexesTagNode);

			DbxTreeNode filtersTagNode = tableNode.AddNode(DbxNodeType.FiltersTag, GetStringResource("Filters"));
			AddFilterNodes(filtersTagNode);

			DbxTreeNode relationsTagNode = tableNode.AddNode(DbxNodeType.RelationsTag, GetStringResource("Relations"));
			AddRelationNodes(relationsTagNode);

			DbxTreeNode columnSetsTagNode = tableNode.AddNode(DbxNodeType.ColumnSetsTag, GetStringResource("ColumnSets"));
			AddColumnSetNodes(columnSetsTagNode);
		}

		/// <summary>
		/// Adds a ViewColumns tag under the view only when the plug-in supports view columns;
		/// otherwise the view gets no children.
		/// </summary>
		private void AddViewSubObjects(DbxTreeNode viewNode)
		{
			if (_plugInImpl.HasCapability(DataSourceCapability.SupportsViewColumns) == false)
			{
				return;
			}

			DbxTreeNode columnsTagNode = viewNode.AddNode(DbxNodeType.ViewColumnsTag, GetStringResource("ViewColumns"));
			AddViewColumnNodes(columnsTagNode);
		}

		// Node selected
		#region Node selected

		private void QueriesTagNodeSelected(DbxTreeNode dbxTreeNode)
		{
			// Lists the saved queries for this catalog and schema in the grid and refreshes the
			// tag's count.
			ShowQueries(dbxTreeNode);
		}

		/// <summary>
		/// Selecting the Tables tag leaves the grid unchanged; table statistics come from the
		/// DisplayStats menu item, which calls ShowTables.
		/// </summary>
		private void TablesTagNodeSelected(DbxTreeNode dbxTreeNode)
		{
		}

		private void ViewsTagNodeSelected(DbxTreeNode dbxTreeNode)
		{
			ShowViews(dbxTreeNode);
		}

		private void ProceduresTagNodeSelected(DbxTreeNode dbxTreeNode)
		{
			ShowProcedures(dbxTreeNode);
		}

		private void TriggersTagNodeSelected(DbxTreeNode dbxTreeNode)
		{
			ShowTriggers(dbxTreeNode);
		}

		private void UsersTagNodeSelected(DbxTreeNode dbxTreeNode)
		{
			ShowUsers(dbxTreeNode);
		}

		private void QueryNodeSelected(DbxTreeNode queryNode)
		{
			// Runs the saved query stored in this node's Tag.
			ExecuteQuery(queryNode);
		}

		private void TableNodeSelected(DbxTreeNode tableNode)
		{
			// BrowseTable takes the table from CurrentTable, already set by UpdateViewFromNode
			// from this node.
			UIManager.Instance.ExecuteUseCase(UseCaseID.BrowseTable);
		}

		private void ViewNodeSelected(DbxTreeNode tableNode)
		{
			// ExecuteView takes the view from CurrentView, set by UpdateViewFromNode from this
			// node's Tag.
			UIManager.Instance.ExecuteUseCase(UseCaseID.ExecuteView);
		}

		// Table Sub nodes selected
		private void TableColumnsTagNodeSelected(DbxTreeNode dbxTreeNode)
		{
			// Shows the column details of the table above the selected Columns tag.
			ShowTableColumns(dbxTreeNode);
		}

		private void PrimaryKeyTagNodeSelected(DbxTreeNode dbxTreeNode)
		{
			ShowPrimaryKey(dbxTreeNode);
		}

		private void IndexesTagNodeSelected(DbxTreeNode dbxTreeNode)
		{
			ShowIndexes(dbxTreeNode);
		}

		private void FiltersTagNodeSelected(DbxTreeNode dbxTreeNode)
		{
			// Lists the saved filters for the table above the tag in the grid.
			ShowFilters(dbxTreeNode);
		}

		private void FilterNodeSelected(DbxTreeNode filterNode)
		{
			// Runs the saved filter held in the node's Tag against its table.
			ExecuteFilter(filterNode);
		}

		private void RelationsTagNodeSelected(DbxTreeNode dbxTreeNode)
		{
			ShowRelations(dbxTreeNode);
		}

		private void ColumnSetsTagNodeSelected(DbxTreeNode dbxTreeNode)
		{
			ShowColumnSets(dbxTreeNode);
		}

		private void ColumnSetNodeSelected(DbxTreeNode columnSetNode)
		{
			// Requires a Table ancestor; a column set outside a table makes this Tag read throw,
			// which DbxTreeNodeSelected reports as an error.
			_connectionTabItemUserControl.CurrentTable = (ListOfTablesDOType)FindParentNodeOfType(DbxNodeType.Table, columnSetNode).Tag;
			ExecuteColumnSet(columnSetNode);
		}
		#endregion

		/// <summary>
		/// Shows the provider's list of metadata collections; any failure empties the grid instead
		/// of reporting an error. The following Show* collection methods use the same pattern with
		/// a different collection id.
		/// </summary>
		private void ShowMetaDataCollections()
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.MetaDataCollections);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		private void ShowRestrictions()
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.Restrictions);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		private void ShowDataSourceInformation()
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.DataSourceInformation);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		private void ShowDataTypes()
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.DataTypes);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		private void ShowReservedWords()
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.ReservedWords);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		/// <summary>
		/// Shows the saved queries for the node's catalog and schema, binding the QueryDOType list
		/// directly to the grid, and updates the tag's count; a null list empties the grid and sets
		/// the count to 0.
		/// </summary>
		private void ShowQueries(DbxTreeNode queriesTagNode)
		{
			string[] strCatalogAndSchema = GetCatalogAndSchema(queriesTagNode);
			List<QueryDOType> lAllQueriesForConnection = GlobalData.DbManager.GetAllQueriesForConnection(_plugInImpl.GetConnectionGuid(),
				strCatalogAndSchema[0], strCatalogAndSchema[1], false);

			if (lAllQueriesForConnection != null)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = lAllQueriesForConnection;
				queriesTagNode.Count = lAllQueriesForConnection.Count;
			}
			else
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
				queriesTagNode.Count = 0;
			}
		}

		/// <summary>
		/// Shows table statistics in the grid for the node's catalog and schema. For each table it
		/// sets whether an auto-increment column exists, counts the non-primary indexes and copies
		/// the primary key's fields. It then hides fixed grid columns by position, with the row and
		/// column count columns shown only when the matching flag was requested.
		/// </summary>
		private void ShowTables(DbxTreeNode tablesTagNode, bool fillColumnDetails = false, bool fillRowCounts = false)
		{
			string[] strCatalogAndSchema = GetCatalogAndSchema(tablesTagNode);

			// The third flag is true here and false in ExpandTablesTagNode; fillColumnDetails and
			// fillRowCounts are passed through unchanged.
			ListOfTablesDOType[] lTables = _plugInImpl.GetTablesEx(strCatalogAndSchema[0], strCatalogAndSchema[1], fillColumnDetails, fillRowCounts, true, null);

			if ((lTables != null) && (lTables.Length > 0))
			{
				// Update flags for HasIdentityColumn and NumberOfIndexes
				foreach (ListOfTablesDOType tableDO in lTables)
				{
					// Reads the columns fetched with the table, so the flag reflects only the
					// columns the plug-in returned for this call.
					tableDO.HasAutoIncrementColumn = HasIdentityColumn(tableDO.GetColumns());

					// One index query per table, so a schema with N tables costs N additional
					// plug-in calls.
					List<IndexDO> lIndexes = _plugInImpl.GetIndexesEx(strCatalogAndSchema[0], strCatalogAndSchema[1], tableDO.TableName);
					tableDO.NumberOfIndexes = lIndexes.Count;
					foreach (IndexDO index in lIndexes)
					{
						// The primary key index is not counted among the indexes: e.g. 3 indexes
						// of which one is primary give NumberOfIndexes 2 and PrimaryKeyColumns
						// taken from that primary index. Only the first primary index found is
						// used.
						if (index.IsPrimary)
						{
							tableDO.PrimaryKeyColumns = index.IndexFields;
							tableDO.NumberOfIndexes--;
							break;
						}
					}
				}

				// Columns are hidden by index, so these positions must keep matching the order in
				// which the grid generates columns for ListOfTablesDOType.
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = lTables;
				_connectionTabItemUserControl.GetActiveResultsGrid().Columns[0].Visibility = Visibility.Collapsed;
				_connectionTabItemUserControl.GetActiveResultsGrid().Columns[1].Visibility = Visibility.Collapsed;
				_connectionTabItemUserControl.GetActiveResultsGrid().Columns[2].Visibility = Visibility.Collapsed;
				_connectionTabItemUserControl.GetActiveResultsGrid().Columns[3].Visibility = Visibility.Collapsed;
				_connectionTabItemUserControl.GetActiveResultsGrid().Columns[5].Visibility = Visibility.Collapsed;
				_connectionTabItemUserControl.GetActiveResultsGrid().Columns[6].Visibility = Visibility.Collapsed;
				if (!fillRowCounts)
				{
					_connectionTabItemUserControl.GetActiveResultsGrid().Columns[7].Visibility = Visibility.Collapsed; // NumberRows
				}
				if (!fillColumnDetails)
				{
					_connectionTabItemUserControl.GetActiveResultsGrid().Columns[8].Visibility = Visibility.Collapsed; // NumberColumns
				}

				// The count is set only for a non-empty result; a null or empty array empties the
				// grid and sets it to 0.
				tablesTagNode.Count = lTables.Length;
			}
			else
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
				tablesTagNode.Count = 0;
			}
		}

		/// <summary>
		/// Returns true as soon as one column is auto-increment; an empty list returns false.
		/// </summary>
		private bool HasIdentityColumn(List<ListOfColumnsDOType> columns)
		{
			bool retVal = false;

			foreach (ListOfColumnsDOType c in columns)
			{
				if (c.IsAutoIncrement == true)
				{
					retVal = true;
					break;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Shows the catalogs table from the plug-in's GetCatalogs rather than from GetCollection;
		/// a failure empties the grid.
		/// </summary>
		private void ShowCatalogsCollection(DbxTreeNode tablesTagNode)
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCatalogs();
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		/// <summary>
		/// Shows the provider's Tables collection for the whole connection, not just the node's
		/// schema.
		/// </summary>
		private void ShowTablesCollection(DbxTreeNode tablesTagNode)
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.Tables);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		/// <summary>
		/// Shows the views of the node's catalog and schema as returned by GetViews and updates the
		/// tag's count; null empties the grid and sets the count to 0.
		/// </summary>
		private void ShowViews(DbxTreeNode viewsTagNode)
		{
			string[] strCatalogAndSchema = GetCatalogAndSchema(viewsTagNode);
			DataTable dtTables = _plugInImpl.GetViews(strCatalogAndSchema[0], strCatalogAndSchema[1], null);

			if (dtTables != null)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtTables.AsDataView();
				viewsTagNode.Count = dtTables.Rows.Count;
			}
			else
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
				viewsTagNode.Count = 0;
			}
		}

		private void ShowViewsCollection(DbxTreeNode viewsTagNode)
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.Views);
				// Binds the table's DefaultView, where the sibling methods create a view with
				// AsDataView; either way the grid shows the collection's rows.
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.DefaultView;
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		private void ShowViewColumnsCollection(DbxTreeNode viewsTagNode)
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.ViewColumns);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		private void ShowTriggersCollection(DbxTreeNode viewsTagNode)
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.Triggers);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}
		private void ShowUDFsCollection(DbxTreeNode viewsTagNode)
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.UDF);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}
		private void ShowUsersCollection(DbxTreeNode viewsTagNode)
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.Users);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		/// <summary>
		/// Shows the stored procedures for the node's catalog and schema and refreshes the count
		/// held on the Procedures tag.
		/// </summary>
		private void ShowProcedures(DbxTreeNode proceduresTagNode)
		{
			string[] strCatalogAndSchema = GetCatalogAndSchema(proceduresTagNode);
			DataTable dtProcedures = _plugInImpl.GetStoredProcedures(strCatalogAndSchema[0], strCatalogAndSchema[1]);

			if (dtProcedures != null)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtProcedures.AsDataView();
				proceduresTagNode.Count = dtProcedures.Rows.Count;
			}
			else
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
				proceduresTagNode.Count = 0;
			}
		}

		private void ShowProceduresCollection(DbxTreeNode proceduresTagNode)
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.Procedures);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		private void ShowProcedureParametersCollection(DbxTreeNode proceduresTagNode)
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.ProcedureParameters);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		/// <summary>
		/// Unlike the sibling methods, a failure here leaves the grid bound to whatever it showed
		/// before.
		/// </summary>
		private void ShowPrimaryKeysCollection(DbxTreeNode triggersTagNode)
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.PrimaryKeys);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
			}
		}


		/// <summary>
		/// Shows the triggers for the node's catalog and schema; unlike ShowProcedures it does not
		/// update the tag's count.
		/// </summary>
		private void ShowTriggers(DbxTreeNode triggersTagNode)
		{
			string[] strCatalogAndSchema = GetCatalogAndSchema(triggersTagNode);
			DataTable dtTriggers = _plugInImpl.GetTriggers(strCatalogAndSchema[0], strCatalogAndSchema[1]);

			_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtTriggers.AsDataView();
		}

		/// <summary>
		/// Shows the users for the node's catalog and schema and refreshes the count held on the
		/// Users tag; null empties the grid and sets the count to 0.
		/// </summary>
		private void ShowUsers(DbxTreeNode usersTagNode)
		{
			string[] strCatalogAndSchema = GetCatalogAndSchema(usersTagNode);
			DataTable dtUsers = _plugInImpl.GetUsers(strCatalogAndSchema[0], strCatalogAndSchema[1]);
			if (dtUsers != null)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtUsers.AsDataView();
				usersTagNode.Count = dtUsers.Rows.Count;
			}
			else
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
				usersTagNode.Count = 0;
			}
		}

		/// <summary>
		/// Sets the tab's catalog, schema and table explicitly from the node and its Tag, then runs
		/// BrowseTable, which reads those values.
		/// </summary>
		private void BrowseTable(DbxTreeNode tableNode)
		{
			string[] strCatalogAndSchema = GetCatalogAndSchema(tableNode);

			ListOfTablesDOType tableDo = (ListOfTablesDOType)tableNode.Tag;

			_connectionTabItemUserControl.CurrentCatalogName = strCatalogAndSchema[0];
			_connectionTabItemUserControl.CurrentSchemaName = strCatalogAndSchema[1];
			_connectionTabItemUserControl.CurrentTable = tableDo;

			UIManager.Instance.ExecuteUseCase(UseCaseID.BrowseTable);
		}

		/// <summary>
		/// Shows column details for the table above the tag. When a table name is found, the typed
		/// column list from GetTableColumnsEx is bound; when it is missing or empty, the DataTable
		/// from GetTableColumns is bound instead with that same name.
		/// </summary>
		private void ShowTableColumns(DbxTreeNode tableColumnsTagNode)
		{
			string[] strCatalogAndSchema = GetCatalogAndSchema(tableColumnsTagNode);

			string strTableName = null;
			try
			{
				// A missing Table ancestor throws on NodeText; the empty catch leaves the name
				// null, which selects the second branch below.
				strTableName = FindParentNodeOfType(DbxNodeType.Table, tableColumnsTagNode).NodeText;
			}
			catch (Exception)
			{
			}

			if (!string.IsNullOrEmpty(strTableName))
			{
				// The last flag is false here and true in AddTableColumnNodes.
				var lColumns = _plugInImpl.GetTableColumnsEx(strCatalogAndSchema[0], strCatalogAndSchema[1], strTableName, null, false);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = lColumns;
			}
			else
			{
				DataTable Columns = _plugInImpl.GetTableColumns(strCatalogAndSchema[0], strCatalogAndSchema[1], strTableName);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = Columns.AsDataView();
			}
		}

		private void ShowTableColumnsCollection(DbxTreeNode tableColumnsTagNode)
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.Columns);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		/// <summary>
		/// Shows the fields of the primary key of the table above the tag, or empties the grid when
		/// the plug-in returns no primary key.
		/// </summary>
		private void ShowPrimaryKey(DbxTreeNode primaryKeyTagNode)
		{
			string[] strCatalogAndSchema = GetCatalogAndSchema(primaryKeyTagNode);

			string strTableName = null;
			try
			{
				// A missing Table ancestor leaves strTableName null, and that null name is passed
				// to GetPrimaryKeys.
				strTableName = FindParentNodeOfType(DbxNodeType.Table, primaryKeyTagNode).NodeText;
			}
			catch (Exception)
			{
			}

			IndexDO primaryKey = _plugInImpl.GetPrimaryKeys(strCatalogAndSchema[0], strCatalogAndSchema[1], strTableName);

			if (primaryKey == null)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
				return;
			}

			_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = primaryKey.GetIndexFields();
		}

		/// <summary>
		/// Shows the indexes of the table above the tag as the typed IndexDO list when a table name
		/// is found, otherwise as the DataTable from GetIndexes.
		/// </summary>
		private void ShowIndexes(DbxTreeNode indexesTagNode)
		{
			string[] strCatalogAndSchema = GetCatalogAndSchema(indexesTagNode);

			string strTableName = null;
			try
			{
				strTableName = FindParentNodeOfType(DbxNodeType.Table, indexesTagNode).NodeText;
			}
			catch (Exception)
			{
			}

			if (!string.IsNullOrEmpty(strTableName))
			{
				var lIndexes = _plugInImpl.GetIndexesEx(strCatalogAndSchema[0], strCatalogAndSchema[1], strTableName);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = lIndexes;
			}
			else
			{
				DataTable indexes = _plugInImpl.GetIndexes(strCatalogAndSchema[0], strCatalogAndSchema[1], strTableName);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = indexes.AsDataView();
			}
		}

		private void ShowIndexesCollection(DbxTreeNode indexesTagNode)
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.Indexes);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		private void ShowIndexColumnsCollection(DbxTreeNode indexesTagNode)
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.IndexColumns);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		private void ShowForeignKeysCollection(DbxTreeNode indexesTagNode)
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.ForeignKeys);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		private void ShowForeignKeyColumnsCollection(DbxTreeNode indexesTagNode)
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.ForeignKeyColumns);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		private void ShowFunctionsCollection(DbxTreeNode parentNode)
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.Functions);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		private void ShowSequencesCollection(DbxTreeNode parentNode)
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.Sequences);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		private void ShowSynonymsCollection(DbxTreeNode parentNode)
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.Synonyms);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		private void ShowUniqueKeysCollection(DbxTreeNode parentNode)
		{
			try
			{
				DataTable dtCollection = _plugInImpl.GetCollection(CollectionIdEnumType.UniqueKeys);
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = dtCollection.AsDataView();
			}
			catch (Exception)
			{
				_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = null;
			}
		}

		/// <summary>
		/// Lists the saved filters for the table above the tag; a missing Table ancestor makes the
		/// NodeText read throw, which the caller reports.
		/// </summary>
		private void ShowFilters(DbxTreeNode filtersTagNode)
		{
			string[] strCatalogAndSchema = GetCatalogAndSchema(filtersTagNode);
			string tableName = FindParentNodeOfType(DbxNodeType.Table, filtersTagNode).NodeText;

			List<FilterDOType> lAllFiltersForConnection = GlobalData.DbManager.GetAllFiltersForTable(_plugInImpl.GetConnectionGuid(),
				strCatalogAndSchema[0], strCatalogAndSchema[1], tableName, false);

			_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = lAllFiltersForConnection;
		}

		/// <summary>
		/// Lists the saved relations whose source is the table above the tag.
		/// </summary>
		private void ShowRelations(DbxTreeNode relationsTagNode)
		{
			string[] strCatalogAndSchema = GetCatalogAndSchema(relationsTagNode);
			string tableName = FindParentNodeOfType(DbxNodeType.Table, relationsTagNode).NodeText;

			List<TableRelationDOType> lAllRelationsForConnection = GlobalData.DbManager.GetAllRelationsForSourceTable(_plugInImpl.GetConnectionGuid(),
				strCatalogAndSchema[0], strCatalogAndSchema[1], tableName, false);

			_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = lAllRelationsForConnection;
		}

		/// <summary>
		/// Lists the saved column sets of the table above the tag.
		/// </summary>
		private void ShowColumnSets(DbxTreeNode columnSetsTagNode)
		{
			string[] strCatalogAndSchema = GetCatalogAndSchema(columnSetsTagNode);
			string tableName = FindParentNodeOfType(DbxNodeType.Table, columnSetsTagNode).NodeText;

			List<ColumnSetDOType> lColumnSetsForTable = GlobalData.DbManager.GetColumnSetsForTable(_plugInImpl.GetConnectionGuid(),
				strCatalogAndSchema[0], strCatalogAndSchema[1], tableName, false);

			_connectionTabItemUserControl.GetActiveResultsGrid().ItemsSource = lColumnSetsForTable;
		}

		/// <summary>
		/// Sets the tab's catalog, schema, table and column set from the node and its ancestors,
		/// then runs ExecuteColumnSet. The context must be set first because the use case reads it
		/// from the tab.
		/// </summary>
		private void ExecuteColumnSet(DbxTreeNode columnSetNode)
		{
			string[] strCatalogAndSchema = GetCatalogAndSchema(columnSetNode);
			_connectionTabItemUserControl.CurrentCatalogName = strCatalogAndSchema[0];
			_connectionTabItemUserControl.CurrentSchemaName = strCatalogAndSchema[1];
			_connectionTabItemUserControl.CurrentTable = (ListOfTablesDOType)FindParentNodeOfType(DbxNodeType.Table, columnSetNode).Tag;

			_connectionTabItemUserControl.CurrentColumnSet = (ColumnSetDOType)columnSetNode.Tag;

			UIManager.Instance.ExecuteUseCase(UseCaseID.ExecuteColumnSet);
		}

		/// <summary>
		/// Points the tab at the node's catalog and schema and at the QueryDOType in its Tag before
		/// running ExecuteQuery, which reads those values.
		/// </summary>
		private void ExecuteQuery(DbxTreeNode queryNode)
		{
			string[] strCatalogAndSchema = GetCatalogAndSchema(queryNode);
			_connectionTabItemUserControl.CurrentCatalogName = strCatalogAndSchema[0];
			_connectionTabItemUserControl.CurrentSchemaName = strCatalogAndSchema[1];

			_connectionTabItemUserControl.CurrentQuery = (QueryDOType)queryNode.Tag;

			UIManager.Instance.ExecuteUseCase(UseCaseID.ExecuteQuery);
		}

		/// <summary>
		/// Sets the tab's context and hands the FilterDOType straight to the tab's ExecuteFilter
		/// instead of going through UIManager.
		/// </summary>
		private void ExecuteFilter(DbxTreeNode filterNode)
		{
			string[] strCatalogAndSchema = GetCatalogAndSchema(filterNode);
			_connectionTabItemUserControl.CurrentCatalogName = strCatalogAndSchema[0];
			_connectionTabItemUserControl.CurrentSchemaName = strCatalogAndSchema[1];
			_connectionTabItemUserControl.CurrentTable = (ListOfTablesDOType)FindParentNodeOfType(DbxNodeType.Table, filterNode).Tag;

			FilterDOType f = (FilterDOType)filterNode.Tag;
			_connectionTabItemUserControl.ExecuteFilter(f);
		}


		/// <summary>
		/// Menu items are recognised by comparing their header text with resource strings, so each
		/// header must be exactly that resource's text; a header matching none of them does
		/// nothing. Creating a database rebuilds the catalog list afterwards so a new catalog
		/// appears.
		/// </summary>
		private void CatalogsTagContextMenuItemClicked(MenuItem miClicked, DbxTreeNode catalogsTagNode)
		{
			string menuName = miClicked.Header.ToString();
			string contextMenuCreateDatabase = Application.Current.FindResource("CreateDatabase").ToString();
			string contextMenuRefreshText = Application.Current.FindResource("Refresh").ToString();

			if (menuName.Equals(contextMenuCreateDatabase))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.CreateDatabase);

				this.RefreshCatalogsTagNode(catalogsTagNode);
			}
			else if (menuName.Equals(contextMenuRefreshText))
			{
				RefreshCatalogsTagNode(catalogsTagNode);
			}
		}

		/// <summary>
		/// Handles the connection node's menu. Operations that change databases (create, drop,
		/// rename, backup, restore, attach, detach, password, repair, compact) rebuild the
		/// connection's first level after the use case returns. HTML generation, schema comparison
		/// and user creation leave the tree as it is.
		/// </summary>
		private void ConnectionTagContextMenuItemClicked(MenuItem miClicked, DbxTreeNode connectionTagNode)
		{
			string menuName = miClicked.Header.ToString();
			string contextMenuCreateDatabase = Application.Current.FindResource("CreateDatabase").ToString();
			string contextMenuDropDatabase = Application.Current.FindResource("DropDatabase").ToString();
			string contextMenuRenameDatabase = Application.Current.FindResource("RenameDatabase").ToString();

			string contextMenuBackupDatabase = Application.Current.FindResource("BackupDatabase").ToString();
			string contextMenuRestoreDatabase = Application.Current.FindResource("RestoreDatabase").ToString();

			string contextMenuAttachDatabase = Application.Current.FindResource("AttachDatabase").ToString();
			string contextMenuDetachDatabase = Application.Current.FindResource("DetachDatabase").ToString();

			string contextMenuChangeDatabasePassword = Application.Current.FindResource("ChangeDatabasePassword").ToString();

			string contextMenuRepairDatabaseText = Application.Current.FindResource("RepairDatabase").ToString();
			string contextMenuCompactDatabaseText = Application.Current.FindResource("CompactDatabase").ToString();
			string contextMenuGenerateSchemaHTMLText = Application.Current.FindResource("GenerateSchemaHTML").ToString();
			string contextMenuFindSchemaDifferences = Application.Current.FindResource("FindSchemaDifferences").ToString();
			string contextMenuCreateDatabaseUser = Application.Current.FindResource("CreateDatabaseUser").ToString();

			string contextMenuRefreshText = Application.Current.FindResource("Refresh").ToString();

			// Branches are tested in order, so if two resources had the same text, the first
			// matching branch would run.
			if (menuName.Equals(contextMenuCreateDatabase))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.CreateDatabase);

				this.RefreshConnectionTagNode(connectionTagNode);
			}
			else if (menuName.Equals(contextMenuDropDatabase))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.DropDatabase);

				this.RefreshConnectionTagNode(connectionTagNode);
			}
			else if (menuName.Equals(contextMenuRenameDatabase))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.RenameDatabase);

				this.RefreshConnectionTagNode(connectionTagNode);
			}
			else if (menuName.Equals(contextMenuBackupDatabase))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.BackupDatabase);

				this.RefreshConnectionTagNode(connectionTagNode);
			}
			else if (menuName.Equals(contextMenuRestoreDatabase))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.RestoreDatabase);

				this.RefreshConnectionTagNode(connectionTagNode);
			}
			else if (menuName.Equals(contextMenuAttachDatabase))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.AttachDatabase);

				this.RefreshConnectionTagNode(connectionTagNode);
			}
			else if (menuName.Equals(contextMenuDetachDatabase))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.DetachDatabase);

				this.RefreshConnectionTagNode(connectionTagNode);
			}
			else if (menuName.Equals(contextMenuChangeDatabasePassword))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.ChangeDatabasePassword);

				this.RefreshConnectionTagNode(connectionTagNode);
			}
			else if (menuName.Equals(contextMenuRepairDatabaseText))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.RepairDatabase);

				this.RefreshConnectionTagNode(connectionTagNode);
			}
			else if (menuName.Equals(contextMenuCompactDatabaseText))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.CompactDatabase);

				this.RefreshConnectionTagNode(connectionTagNode);
			}
			else if (menuName.Equals(contextMenuGenerateSchemaHTMLText))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.GenerateHTML);
			}
			else if (menuName.Equals(contextMenuFindSchemaDifferences))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.FindSchemaDifferences);
			}
			else if (menuName.Equals(contextMenuCreateDatabaseUser))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.CreateDatabaseUser);
			}
			else if (menuName.Equals(contextMenuRefreshText))
			{
				RefreshConnectionTagNode(connectionTagNode);
			}
		}

		/// <summary>
		/// Handles a catalog node's menu. Changing operations rebuild the whole Catalogs tag above
		/// the node, which always exists because AddCatalogs creates catalog nodes only under that
		/// tag. Refresh rebuilds only this catalog.
		/// </summary>
		private void CatalogContextMenuItemClicked(MenuItem miClicked, DbxTreeNode catalogNode)
		{
			string menuName = miClicked.Header.ToString();
			string contextMenuDropDatabase = Application.Current.FindResource("DropDatabase").ToString();
			string contextMenuRenameDatabase = Application.Current.FindResource("RenameDatabase").ToString();

			string contextMenuBackupDatabase = Application.Current.FindResource("BackupDatabase").ToString();
			string contextMenuRestoreDatabase = Application.Current.FindResource("RestoreDatabase").ToString();

			string contextMenuAttachDatabase = Application.Current.FindResource("AttachDatabase").ToString();
			string contextMenuDetachDatabase = Application.Current.FindResource("DetachDatabase").ToString();
			string contextMenuChangeDatabasePassword = Application.Current.FindResource("ChangeDatabasePassword").ToString();

			string contextMenuRepairDatabaseText = Application.Current.FindResource("RepairDatabase").ToString();
			string contextMenuCompactDatabaseText = Application.Current.FindResource("CompactDatabase").ToString();
			string contextMenuCreateDatabaseUser = Application.Current.FindResource("CreateDatabaseUser").ToString();
			string contextMenuGenerateSchemaHTMLText = Application.Current.FindResource("GenerateSchemaHTML").ToString();
			string contextMenuFindSchemaDifferences = Application.Current.FindResource("FindSchemaDifferences").ToString();

			string contextMenuRefreshText = Application.Current.FindResource("Refresh").ToString();

			if (menuName.Equals(contextMenuDropDatabase))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.DropDatabase);

				this.RefreshCatalogsTagNode(FindParentNodeOfType(DbxNodeType.CatalogsTag, catalogNode));
			}
			else if (menuName.Equals(contextMenuRenameDatabase))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.RenameDatabase);

				this.RefreshCatalogsTagNode(FindParentNodeOfType(DbxNodeType.CatalogsTag, catalogNode));
			}
			else if (menuName.Equals(contextMenuBackupDatabase))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.BackupDatabase);

				this.RefreshCatalogsTagNode(FindParentNodeOfType(DbxNodeType.CatalogsTag, catalogNode));
			}
			else if (menuName.Equals(contextMenuRestoreDatabase))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.RestoreDatabase);

				this.RefreshCatalogsTagNode(FindParentNodeOfType(DbxNodeType.CatalogsTag, catalogNode));
			}
			else if (menuName.Equals(contextMenuAttachDatabase))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.AttachDatabase);

				this.RefreshCatalogsTagNode(FindParentNodeOfType(DbxNodeType.CatalogsTag, catalogNode));
			}
			else if (menuName.Equals(contextMenuDetachDatabase))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.DetachDatabase);

				this.RefreshCatalogsTagNode(FindParentNodeOfType(DbxNodeType.CatalogsTag, catalogNode));
			}
			else if (menuName.Equals(contextMenuChangeDatabasePassword))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.ChangeDatabasePassword);

				this.RefreshCatalogsTagNode(FindParentNodeOfType(DbxNodeType.CatalogsTag, catalogNode));
			}
			else if (menuName.Equals(contextMenuRepairDatabaseText))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.RepairDatabase);

				this.RefreshCatalogsTagNode(FindParentNodeOfType(DbxNodeType.CatalogsTag, catalogNode));
			}
			else if (menuName.Equals(contextMenuCompactDatabaseText))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.CompactDatabase);

				this.RefreshCatalogsTagNode(FindParentNodeOfType(DbxNodeType.CatalogsTag, catalogNode));
			}
			else if (menuName.Equals(contextMenuCreateDatabaseUser))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.CreateDatabaseUser);

				this.RefreshCatalogsTagNode(FindParentNodeOfType(DbxNodeType.CatalogsTag, catalogNode));
			}
			else if (menuName.Equals(contextMenuGenerateSchemaHTMLText))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.GenerateHTML);
			}
			else if (menuName.Equals(contextMenuFindSchemaDifferences))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.FindSchemaDifferences);
			}
			else if (menuName.Equals(contextMenuRefreshText))
			{
				// Rebuilds just this catalog's schemas or folders via AddToCatalogNode.
				RefreshCatalog(catalogNode);
			}
		}

		/// <summary>
		/// Handles the Schemas tag menu; creating a database or schema rebuilds the schema list
		/// afterwards so the new entry appears.
		/// </summary>
		private void SchemasTagContextMenuItemClicked(MenuItem miClicked, DbxTreeNode schemasTagNode)
		{
			string menuName = miClicked.Header.ToString();
			string contextMenuCreateDatabase = Application.Current.FindResource("CreateDatabase").ToString();
			string contextMenuCreateSchema = Application.Current.FindResource("CreateSchema").ToString();
			string contextMenuRefreshText = Application.Current.FindResource("Refresh").ToString();

			if (menuName.Equals(contextMenuCreateDatabase))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.CreateDatabase);

				this.RefreshSchemasTagNode(schemasTagNode);
			}
			else if (menuName.Equals(contextMenuCreateSchema))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.CreateSchema);

				this.RefreshSchemasTagNode(schemasTagNode);
			}
			else if (menuName.Equals(contextMenuRefreshText))
			{
				RefreshSchemasTagNode(schemasTagNode);
			}
		}

		/// <summary>
		/// Handles a schema node's menu. A drop rebuilds the parent Schemas tag, which exists
		/// because AddSchemas creates schema nodes under it; refresh reloads only this schema's
		/// folders.
		/// </summary>
		private void SchemaContextMenuItemClicked(MenuItem miClicked, DbxTreeNode schemaNode)
		{
			string menuName = miClicked.Header.ToString();
			string contextMenuDropDatabase = Application.Current.FindResource("DropDatabase").ToString();
			string contextMenuGenerateSchemaHTMLText = Application.Current.FindResource("GenerateSchemaHTML").ToString();
			string contextMenuFindSchemaDifferences = Application.Current.FindResource("FindSchemaDifferences").ToString();
			string contextMenuCreateDatabaseUser = Application.Current.FindResource("CreateDatabaseUser").ToString();
			string contextMenuRefreshText = Application.Current.FindResource("Refresh").ToString();

			if (menuName.Equals(contextMenuDropDatabase))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.DropDatabase);

				this.RefreshSchemasTagNode(FindParentNodeOfType(DbxNodeType.SchemasTag, schemaNode));
			}
			else if (menuName.Equals(contextMenuGenerateSchemaHTMLText))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.GenerateHTML);
			}
			else if (menuName.Equals(contextMenuFindSchemaDifferences))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.FindSchemaDifferences);
			}
			else if (menuName.Equals(contextMenuCreateDatabaseUser))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.CreateDatabaseUser);
			}
			else if (menuName.Equals(contextMenuRefreshText))
			{
				RefreshSchema(schemaNode);
			}
		}

		/// <summary>
		/// Handles the Tables tag menu. Create, truncate-all and drop-all rebuild the table list
		/// afterwards. DisplayStats shows full statistics, with row and column counts, through
		/// ShowTables. Refresh also reloads the tab's tables combo.
		/// </summary>
		private void TablesTagContextMenuItemClicked(MenuItem miClicked, DbxTreeNode tablesTagNode)
		{
			string menuName = miClicked.Header.ToString();
			string contextMenuCreateTable = Application.Current.FindResource("CreateTable").ToString();
			string contextMenuTruncateALLTables = Application.Current.FindResource("TruncateALLTables").ToString();
			string contextMenuDropALLTables = Application.Current.FindResource("DropALLTables").ToString();
			string contextMenuExportTables = Application.Current.FindResource("ExportTables").ToString();
			string contextMenuSearchTablesByColumnName = Application.Current.FindResource("SearchTablesByColumnName").ToString();
			string contextMenuGenerateCSharpEntityClasses = Application.Current.FindResource("GenerateCSharpEntityClasses").ToString();
			string contextMenuAssociateWithSchemaGroup = Application.Current.FindResource("AssociateWithSchemaGroup").ToString();
			string contextMenuGetTableStats = Application.Current.FindResource("DisplayStats").ToString();
			string contextMenuRefreshText = Application.Current.FindResource("Refresh").ToString();

			if (menuName.Equals(contextMenuCreateTable))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.CreateTable);

				this.RefreshTablesTagNode(tablesTagNode);
			}
			else if (menuName.Equals(contextMenuTruncateALLTables))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.TruncateAllTablesInSchema);

				this.RefreshTablesTagNode(tablesTagNode);
			}
			else if (menuName.Equals(contextMenuDropALLTables))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.DropAllTablesInSchema);

				this.RefreshTablesTagNode(tablesTagNode);
			}
			else if (menuName.Equals(contextMenuExportTables))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.ExportAllTablesInSchema);
			}
			else if (menuName.Equals(contextMenuSearchTablesByColumnName))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.SearchTablesByColumnName);
			}
			else if (menuName.Equals(contextMenuGenerateCSharpEntityClasses))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.GenerateCSharpEntityClasses);
			}
			else if (menuName.Equals(contextMenuAssociateWithSchemaGroup))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.AssociateWithSchemaGroup);
			}
			else if (menuName.Equals(contextMenuGetTableStats))
			{
				// Both flags true, so the grid keeps its row count and column count columns
				// visible.
				this.ShowTables(tablesTagNode, true, true);
			}
			else if (menuName.Equals(contextMenuRefreshText))
			{
				this._connectionTabItemUserControl.RefreshTablesCombo();

				RefreshTablesTagNode(tablesTagNode);
			}
		}

		/// <summary>
		/// Handles the Views tag menu; creating a view or dropping all views rebuilds the view list
		/// afterwards.
		/// </summary>
		private void ViewsTagContextMenuItemClicked(MenuItem miClicked, DbxTreeNode viewsTagNode)
		{
			string menuName = miClicked.Header.ToString();
			string contextMenuCreateView = Application.Current.FindResource("CreateView").ToString();
			string contextMenuDropALLViews = Application.Current.FindResource("DropALLViews").ToString();
			string contextMenuRefreshText = Application.Current.FindResource("Refresh").ToString();

			if (menuName.Equals(contextMenuCreateView))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.CreateView);

				this.RefreshViewsTagNode(viewsTagNode);
			}
			else if (menuName.Equals(contextMenuDropALLViews))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.DropAllViewsInSchema);

				this.RefreshViewsTagNode(viewsTagNode);
			}
			else if (menuName.Equals(contextMenuRefreshText))
			{
				RefreshViewsTagNode(viewsTagNode);
			}
		}

		/// <summary>
		/// Handles a view node's menu. Rename and drop rebuild the parent Views tag, replacing this
		/// node, while execute and edit leave the tree unchanged.
		/// </summary>
		private void ViewContextMenuItemClicked(MenuItem miClicked, DbxTreeNode viewNode)
		{
			string menuName = miClicked.Header.ToString();
			string contextMenuExecuteView = Application.Current.FindResource("ExecuteView").ToString();
			string contextMenuEditView = Application.Current.FindResource("EditView").ToString();
			string contextMenuRenameView = Application.Current.FindResource("RenameView").ToString();
			string contextMenuDropView = Application.Current.FindResource("DropView").ToString();
			string contextMenuRefreshText = Application.Current.FindResource("Refresh").ToString();

			if (menuName.Equals(contextMenuExecuteView))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.ExecuteView);
			}
			else if (menuName.Equals(contextMenuEditView))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.EditView);
			}
			else if (menuName.Equals(contextMenuRenameView))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.RenameView);

				this.RefreshViewsTagNode(FindParentNodeOfType(DbxNodeType.ViewsTag, viewNode));
			}
			else if (menuName.Equals(contextMenuDropView))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.DropView);

				this.RefreshViewsTagNode(FindParentNodeOfType(DbxNodeType.ViewsTag, viewNode));
			}
			else if (menuName.Equals(contextMenuRefreshText))
			{
				RefreshView(viewNode);
			}
		}

		/// <summary>
		/// Only the ManageEnums item is handled for the table columns tag.
		/// </summary>
		private void TableColumnsTagContextMenuItemClicked(MenuItem miClicked, DbxTreeNode tableColumnsTagNode)
		{
			string menuName = miClicked.Header.ToString();
			string contextMenuManageEnum = Application.Current.FindResource("ManageEnums").ToString();

			if (menuName.Equals(contextMenuManageEnum))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.ManageEnums);
			}
		}

		/// <summary>
		/// Handles a table node's menu. The fourteen SQL_* items select a statement type and
		/// generate SQL. The remaining items run table use cases. Rename and drop rebuild the whole
		/// Tables tag, replacing this node, while truncate, the manage items and refresh rebuild
		/// only this table's sub-tags.
		/// </summary>
		private void TableContextMenuItemClicked(MenuItem miClicked, DbxTreeNode tableNode)
		{
			var menuName = miClicked.Header.ToString();
			var contextMenuSQLSelect = Application.Current.FindResource("SQL_Select").ToString();
			var contextMenuSQLInsert = Application.Current.FindResource("SQL_Insert").ToString();
			var contextMenuSQLUpdate = Application.Current.FindResource("SQL_Update").ToString();
			var contextMenuSQLDelete = Application.Current.FindResource("SQL_Delete").ToString();
			var contextMenuSQLCreatTable = Application.Current.FindResource("SQL_CreateTable").ToString();

			var contextMenuSQLDropTable = Application.Current.FindResource("SQL_DropTable").ToString();
			var contextMenuSQLTruncateTable = Application.Current.FindResource("SQL_TruncateTable").ToString();
			var contextMenuSQLAddColumn = Application.Current.FindResource("SQL_AddColumn").ToString();

			var contextMenuSQLDropColumn = Application.Current.FindResource("SQL_DropColumn").ToString();
			var contextMenuSQLAddIndex = Application.Current.FindResource("SQL_AddIndex").ToString();
			var contextMenuSQLAddUniqueIndex = Application.Current.FindResource("SQL_AddUniqueIndex").ToString();

			var contextMenuSQLDropIndex = Application.Current.FindResource("SQL_DropIndex").ToString();
			var contextMenuSQLAddPrimaryKey = Application.Current.FindResource("SQL_AddPrimaryKey").ToString();
			var contextMenuSQLDropPrimaryKey = Application.Current.FindResource("SQL_DropPrimaryKey").ToString();

			var contextMenuBrowseTable = Application.Current.FindResource("BrowseTable").ToString();
			var contextMenuInsertRecords = Application.Current.FindResource("InsertRecords").ToString();
			var contextMenuEditTable = Application.Current.FindResource("EditTable").ToString();

			var contextMenuRenameTable = Application.Current.FindResource("RenameTable").ToString();

			var contextMenuTruncateTable = Application.Current.FindResource("TruncateTable").ToString();
			var contextMenuDropTable = Application.Current.FindResource("DropTable").ToString();
			var contextMenuExportTable = Application.Current.FindResource("ExportData").ToString();

			var contextMenuFindDataDifferences = Application.Current.FindResource("FindDataDifferences").ToString();
			var contextMenuGenerateCSharpEntity = Application.Current.FindResource("GenerateCSharpEntityClass").ToString();

			var contextMenuManageQueries = Application.Current.FindResource("ManageQueries").ToString();
			var contextMenuManageFilters = Application.Current.FindResource("ManageFilters").ToString();
			var contextMenuManageRelations = Application.Current.FindResource("ManageRelations").ToString();
			var contextMenuRefreshText = Application.Current.FindResource("Refresh").ToString();

			// Each name passed to GenerateSQL must equal the text of an item in the tab's
			// statement combo; a name with no matching item generates nothing.
			if (menuName.Equals(contextMenuSQLSelect))
			{
				GenerateSQL("Select");
			}
			else if (menuName.Equals(contextMenuSQLInsert))
			{
				GenerateSQL("Insert");
			}
			else if (menuName.Equals(contextMenuSQLUpdate))
			{
				GenerateSQL("Update");
			}
			else if (menuName.Equals(contextMenuSQLDelete))
			{
				GenerateSQL("Delete");
			}
			else if (menuName.Equals(contextMenuSQLCreatTable))
			{
				GenerateSQL("Create Table");
			}
			else if (menuName.Equals(contextMenuSQLDropTable))
			{
				GenerateSQL("Drop Table");
			}
			else if (menuName.Equals(contextMenuSQLTruncateTable))
			{
				GenerateSQL("Truncate Table");
			}
			else if (menuName.Equals(contextMenuSQLAddColumn))
			{
				GenerateSQL("Add Column");
			}
			else if (menuName.Equals(contextMenuSQLDropColumn))
			{
				GenerateSQL("Drop Column");
			}
			else if (menuName.Equals(contextMenuSQLAddIndex))
			{
				GenerateSQL("Add Index");
			}
			else if (menuName.Equals(contextMenuSQLAddUniqueIndex))
			{
				GenerateSQL("Add Unique Index");
			}
			else if (menuName.Equals(contextMenuSQLDropIndex))
			{
				GenerateSQL("Drop Index");
			}
			else if (menuName.Equals(contextMenuSQLAddPrimaryKey))
			{
				GenerateSQL("Add Primary Key");
			}
			else if (menuName.Equals(contextMenuSQLDropPrimaryKey))
			{
				GenerateSQL("Drop Primary Key");
			}

			else if (menuName.Equals(contextMenuBrowseTable))
			{
				// BrowseTable reads CurrentTable, set just before by
				// SetConnectionTabItemProperties from this node.
				UIManager.Instance.ExecuteUseCase(UseCaseID.BrowseTable);
			}
			else if (menuName.Equals(contextMenuInsertRecords))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.InsertIntoTable);
			}
			else if (menuName.Equals(contextMenuEditTable))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.EditTable);
			}
			else if (menuName.Equals(contextMenuRenameTable))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.RenameTable);

				// The table node being renamed or dropped is replaced when its Tables tag is
				// rebuilt, so the parent is refreshed rather than the node.
				this.RefreshTablesTagNode(FindParentNodeOfType(DbxNodeType.TablesTag, tableNode));
			}
			else if (menuName.Equals(contextMenuTruncateTable))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.TruncateTable);

				this.RefreshTable(tableNode);
			}
			else if (menuName.Equals(contextMenuDropTable))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.DropTable);

				this.RefreshTablesTagNode(FindParentNodeOfType(DbxNodeType.TablesTag, tableNode));
			}
			else if (menuName.Equals(contextMenuExportTable))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.ExportTable);
			}
			else if (menuName.Equals(contextMenuFindDataDifferences))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.FindDataDifferences);
			}
			else if (menuName.Equals(contextMenuGenerateCSharpEntity))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.GenerateCSharpEntityClass);
			}
			else if (menuName.Equals(contextMenuManageQueries))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.ManageQueries);
				// RefreshTable rebuilds all of this table's sub-tags, so saved items changed in
				// the dialog show up under the table.
				this.RefreshTable(tableNode);
			}
			else if (menuName.Equals(contextMenuManageFilters))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.ManageFilters);
				this.RefreshTable(tableNode);
			}
			else if (menuName.Equals(contextMenuManageRelations))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.ManageRelations);
				this.RefreshTable(tableNode);
			}

			else if (menuName.Equals(contextMenuRefreshText))
			{
				RefreshTable(tableNode);
			}
		}

		/// <summary>
		/// Handles the Queries tag menu; after managing queries the saved query nodes are reloaded
		/// from DbManager.
		/// </summary>
		private void QueriesTagContextMenuItemClicked(MenuItem miClicked, DbxTreeNode queriesTagNode)
		{
			string menuName = miClicked.Header.ToString();
			string contextMenuManageQueries = Application.Current.FindResource("ManageQueries").ToString();
			string contextMenuRefreshText = Application.Current.FindResource("Refresh").ToString();

			if (menuName.Equals(contextMenuManageQueries))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.ManageQueries);
				RefreshQueriesTag(queriesTagNode);
			}
			else if (menuName.Equals(contextMenuRefreshText))
			{
				RefreshQueriesTag(queriesTagNode);
			}
		}

		/// <summary>
		/// Handles a saved query's menu. Execute and Edit rely on CurrentQuery, which
		/// SetConnectionTabItemProperties set from this node's Tag; Delete also reloads the parent
		/// Queries tag.
		/// </summary>
		private void QueryContextMenuItemClicked(MenuItem miClicked, DbxTreeNode queryNode)
		{
			string menuName = miClicked.Header.ToString();
			string contextMenuExecute = Application.Current.FindResource("Execute").ToString();
			string contextMenuEdit = Application.Current.FindResource("Edit").ToString();
			string contextMenuDelete = Application.Current.FindResource("Delete").ToString();

			if (menuName.Equals(contextMenuExecute))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.ExecuteQuery);
			}
			else if (menuName.Equals(contextMenuEdit))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.EditQuery);
			}
			else if (menuName.Equals(contextMenuDelete))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.DeleteQuery);

				RefreshQueriesTag(FindParentNodeOfType(DbxNodeType.QueriesTag, queryNode));
			}
		}

		/// <summary>
		/// Handles the Filters tag menu; after managing filters the filter nodes are reloaded from
		/// DbManager.
		/// </summary>
		private void FiltersTagContextMenuItemClicked(MenuItem miClicked, DbxTreeNode filtersTagNode)
		{
			string menuName = miClicked.Header.ToString();
			string contextMenuManageFilters = Application.Current.FindResource("ManageFilters").ToString();
			string contextMenuRefreshText = Application.Current.FindResource("Refresh").ToString();

			if (menuName.Equals(contextMenuManageFilters))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.ManageFilters);
				RefreshFiltersTag(filtersTagNode);
			}
			else if (menuName.Equals(contextMenuRefreshText))
			{
				RefreshFiltersTag(filtersTagNode);
			}
		}

		/// <summary>
		/// Handles a saved filter's menu using the FilterDOType from the node's Tag. Edit reloads
		/// the Filters tag only when the dialog returns true. Delete asks for confirmation, with No
		/// as the default button, and removes the filter by its GUID before reloading the tag.
		/// </summary>
		private void FilterContextMenuItemClicked(MenuItem miClicked, DbxTreeNode filterNode)
		{
			string menuName = miClicked.Header.ToString();
			FilterDOType f = filterNode.Tag as FilterDOType;

			string contextMenuExecute = Application.Current.FindResource("Execute").ToString();
			string contextMenuEdit = Application.Current.FindResource("Edit").ToString();
			string contextMenuDelete = Application.Current.FindResource("Delete").ToString();

			if (menuName.Equals(contextMenuExecute))
			{
				this._connectionTabItemUserControl.ExecuteFilter(f);
			}
			else if (menuName.Equals(contextMenuEdit))
			{
				CreateFilterDLG dlgFilter = new CreateFilterDLG(f);
				bool? dialogResult = dlgFilter.ShowDialog();
				// A cancelled or closed dialog returns false or null, and in both cases the tree
				// is left unchanged.
				if ((dialogResult == false) || (dialogResult == null))
				{
					return;
				}

				this.RefreshFiltersTag(FindParentNodeOfType(DbxNodeType.FiltersTag, filterNode));
			}
			else if (menuName.Equals(contextMenuDelete))
			{
				// The status dialog is hidden before the confirmation box appears and shown again
				// only once the user has agreed.
				StatusDLG.Instance.Hide();
				var confirmResult = MessageBox.Show("Are you sure you want to delete Filter titled:\n\r" + f.Title,
																					"Confirm",
																					MessageBoxButton.YesNo,
																					MessageBoxImage.Question,
																					 MessageBoxResult.No);
				if (confirmResult != MessageBoxResult.Yes)
				{
					return;
				}
				StatusDLG.Instance.Show();
				// The filter is removed from DbManager by its GUID, then the parent Filters tag is
				// rebuilt so the node disappears.
				GlobalData.DbManager.DeleteFilter(f.FilterGuid);

				this.RefreshFiltersTag(FindParentNodeOfType(DbxNodeType.FiltersTag, filterNode));
			}
		}

		private void RelationsTagContextMenuItemClicked(MenuItem miClicked, DbxTreeNode relationsTagNode)
		{
			string menuName = miClicked.Header.ToString();
			string contextMenuManageRelations = Application.Current.FindResource("ManageRelations").ToString();
			string contextMenuRefreshText = Application.Current.FindResource("Refresh").ToString();

			if (menuName.Equals(contextMenuManageRelations))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.ManageRelations);
				RefreshRelationsTag(relationsTagNode);
			}
			else if (menuName.Equals(contextMenuRefreshText))
			{
				RefreshRelationsTag(relationsTagNode);
			}
		}

		/// <summary>
		/// Handles a saved relation's menu: Edit opens the relation dialog and reloads the
		/// Relations tag on success, and Delete confirms, removes the relation by GUID and reloads
		/// the tag.
		/// </summary>
		private void RelationContextMenuItemClicked(MenuItem miClicked, DbxTreeNode relationNode)
		{
			string menuName = miClicked.Header.ToString();
			TableRelationDOType r = relationNode.Tag as TableRelationDOType;

			string contextMenuEdit = Application.Current.FindResource("Edit").ToString();
			string contextMenuDelete = Application.Current.FindResource("Delete").ToString();

			if (menuName.Equals(contextMenuEdit))
			{
				CreateRelationDLG dlgRelation = new CreateRelationDLG(r);
				bool? dialogResult = dlgRelation.ShowDialog();
				if ((dialogResult == false) || (dialogResult == null))
				{
					return;
				}

				this.RefreshRelationsTag(FindParentNodeOfType(DbxNodeType.RelationsTag, relationNode));
			}
			else if (menuName.Equals(contextMenuDelete))
			{
				StatusDLG.Instance.Hide();
				var confirmResult = MessageBox.Show("Are you sure you want to delete Relation titled:\n\r" + r.Title,
																					"Confirm",
																					MessageBoxButton.YesNo,
																					MessageBoxImage.Question,
																					 MessageBoxResult.No);
				if (confirmResult != MessageBoxResult.Yes)
				{
					return;
				}
				StatusDLG.Instance.Show();
				GlobalData.DbManager.DeleteRelation(r.RelationGuid);
				this.RefreshRelationsTag(FindParentNodeOfType(DbxNodeType.RelationsTag, relationNode));
			}

		}

		/// <summary>
		/// Handles the Column Sets tag menu; after managing column sets the nodes are reloaded from
		/// DbManager.
		/// </summary>
		private void ColumnSetsTagContextMenuItemClicked(MenuItem miClicked, DbxTreeNode columnSetsTagNode)
		{
			string menuName = miClicked.Header.ToString();
			string contextMenuManageColumnSets = Application.Current.FindResource("ManageColumnSets").ToString();
			string contextMenuRefreshText = Application.Current.FindResource("Refresh").ToString();

			if (menuName.Equals(contextMenuManageColumnSets))
			{
				UIManager.Instance.ExecuteUseCase(UseCaseID.ManageColumnSets);
				RefreshColumnSetsTag(columnSetsTagNode);
			}
			else if (menuName.Equals(contextMenuRefreshText))
			{
				RefreshColumnSetsTag(columnSetsTagNode);
			}
		}

		/// <summary>
		/// Handles a saved column set's menu. Edit opens the management dialog for the set's own
		/// catalog, schema, table and name; Delete confirms and removes it by GUID. Either path
		/// reloads the parent Column Sets tag once the action has gone through.
		/// </summary>
		private void ColumnSetContextMenuItemClicked(MenuItem miClicked, DbxTreeNode columnSetNode)
		{
			string menuName = miClicked.Header.ToString();
			ColumnSetDOType r = columnSetNode.Tag as ColumnSetDOType;

			string contextMenuEdit = Application.Current.FindResource("Edit").ToString();
			string contextMenuDelete = Application.Current.FindResource("Delete").ToString();

			if (menuName.Equals(contextMenuEdit))
			{
				ManageColumnSetsDLG dlgManageColumnSets = new ManageColumnSetsDLG(r.Catalog, r.Schema, r.TableName, r.Name);
				bool? dialogResult = dlgManageColumnSets.ShowDialog();
				if ((dialogResult == false) || (dialogResult == null))
				{
					return;
				}

				this.RefreshColumnSetsTag(FindParentNodeOfType(DbxNodeType.ColumnSetsTag, columnSetNode));
			}
			else if (menuName.Equals(contextMenuDelete))
			{
				StatusDLG.Instance.Hide();
				var confirmResult = MessageBox.Show("Are you sure you want to delete ColumnSet titled:\n\r" + r.Name,
																					"Confirm",
																					MessageBoxButton.YesNo,
																					MessageBoxImage.Question,
																					 MessageBoxResult.No);
				if (confirmResult != MessageBoxResult.Yes)
				{
					return;
				}
				StatusDLG.Instance.Show();
				GlobalData.DbManager.DeleteColumnSetByColumnSetGuid(r.ColumnSetGuid);
				this.RefreshColumnSetsTag(FindParentNodeOfType(DbxNodeType.ColumnSetsTag, columnSetNode));
			}
		}

		/// <summary>
		/// Selects the tab's statement-type combo item whose text equals the given name, then runs
		/// GenerateSQL, which takes the statement type from that selection. The order matters, and
		/// only the first matching item is used. Every combo item must be a ComboBoxItem, or the
		/// loop's cast throws.
		/// </summary>
		private void GenerateSQL(string menuName)
		{
			// Pick right SQL type and call use-case
			foreach (ComboBoxItem comboBoxItem in _connectionTabItemUserControl.cmbGenerateDefaultSQLStmts.Items)
			{
				string comboBoxItemName = comboBoxItem.Content.ToString();

				if (menuName.Equals(comboBoxItemName))
				{
					_connectionTabItemUserControl.cmbGenerateDefaultSQLStmts.SelectedItem = comboBoxItem;

					UIManager.Instance.ExecuteUseCase(UseCaseID.GenerateSQL);
					break;
				}
			}
		}

		/// <summary>
		/// Rebuilds the connection's first level (catalogs, schemas or schema folders), which
		/// discards every expanded node below it.
		/// </summary>
		private void RefreshConnectionTagNode(DbxTreeNode connectionTagNode)
		{
			AddToConnectionTagNode(connectionTagNode);
		}

		private void RefreshCatalogsTagNode(DbxTreeNode catalogsTagNode)
		{
			// Rebuilds the catalog nodes, each returning to its unloaded placeholder state.
			AddCatalogs(catalogsTagNode);
		}

		private void RefreshCatalog(DbxTreeNode catalogNode)
		{
			AddToCatalogNode(catalogNode);
		}

		/// <summary>
		/// Rebuilds the schema list for the catalog above the tag, or for no catalog when the tag
		/// hangs directly under the connection.
		/// </summary>
		private void RefreshSchemasTagNode(DbxTreeNode schemasTagNode)
		{
			var catalogNode = FindParentNodeOfType(DbxNodeType.Catalog, schemasTagNode);
			schemasTagNode.Items.Clear();
			AddSchemas(schemasTagNode, catalogNode != null ? catalogNode.NodeText : null);
		}

		/// <summary>
		/// Resets a schema to a single placeholder and reloads it; the placeholder is needed
		/// because ExpandSchemaNode only loads when it finds one.
		/// </summary>
		private void RefreshSchema(DbxTreeNode schemaNode)
		{
			schemaNode.Items.Clear();
			AddDummyNode(schemaNode);
			this.ExpandSchemaNode(schemaNode);
		}

		/// <summary>
		/// Reloads the table list. The placeholder is cleared again at once by ExpandTablesTagNode,
		/// which rebuilds the list without checking for one.
		/// </summary>
		private void RefreshTablesTagNode(DbxTreeNode tablesTagNode)
		{
			tablesTagNode.Items.Clear();
			AddDummyNode(tablesTagNode);
			this.ExpandTablesTagNode(tablesTagNode, this._showRowCount);
		}

		/// <summary>
		/// Reloads the view list; ExpandViewsTagNode clears the placeholder along with everything
		/// else before adding view nodes.
		/// </summary>
		private void RefreshViewsTagNode(DbxTreeNode viewsTagNode)
		{
			viewsTagNode.Items.Clear();
			AddDummyNode(viewsTagNode);
			this.ExpandViewsTagNode(viewsTagNode);
		}

		/// <summary>
		/// Reloads a table's sub-tags by restoring the placeholder so ExpandTableNode's check
		/// passes. When row counts are enabled, it also stores the table's row count on the node,
		/// but only when the count query returns exactly one row.
		/// </summary>
		private void RefreshTable(DbxTreeNode tableNode)
		{
			string[] strCatalogAndSchema = GetCatalogAndSchema(tableNode);

			tableNode.Items.Clear();
			AddDummyNode(tableNode);
			ExpandTableNode(tableNode);

			if (this._showRowCount == true)
			{
				string strSQL = "Select count(0) from " + _plugInImpl.GetFullyQualifiedTableName(strCatalogAndSchema[0], strCatalogAndSchema[1], tableNode.NodeText);
				SolvofenDataTable rowCounter = _plugInImpl.ExecuteSelectSQL(strSQL, null);
				if ((rowCounter != null) && (rowCounter.Rows.Count == 1))
				{
					// Example: a single result row holding 42 sets the table node's Count to 42; a
					// missing or multi-row result leaves Count unchanged.
					tableNode.Count = Convert.ToInt64(rowCounter.Rows[0].ItemArray[0]);
				}
			}
		}

		/// <summary>
		/// Restores the placeholder and reloads the view through ExpandViewNode, which adds view
		/// sub-nodes only when view columns are supported.
		/// </summary>
		private void RefreshView(DbxTreeNode viewNode)
		{
			string[] strCatalogAndSchema = GetCatalogAndSchema(viewNode);

			viewNode.Items.Clear();
			AddDummyNode(viewNode);
			ExpandViewNode(viewNode);
		}

		private void RefreshQueriesTag(DbxTreeNode queriesTagNode)
		{
			AddQueryNodes(queriesTagNode);
		}

		private void RefreshFiltersTag(DbxTreeNode filtersTagNode)
		{
			AddFilterNodes(filtersTagNode);
		}

		private void RefreshRelationsTag(DbxTreeNode relationsTagNode)
		{
			AddRelationNodes(relationsTagNode);
		}

		private void RefreshColumnSetsTag(DbxTreeNode columnSetsTagNode)
		{
			AddColumnSetNodes(columnSetsTagNode);
		}

		/// <summary>
		/// Returns a two-element array, catalog name first and schema name second, taken from the
		/// nearest Catalog and Schema nodes at or above the node; either entry is null when no such
		/// node exists. Example: a table under Catalog "Sales" and Schema "dbo" gives {"Sales",
		/// "dbo"}, and under a schema directly below the connection gives {null, "dbo"}.
		/// </summary>
		private string[] GetCatalogAndSchema(DbxTreeNode dbxTreeNode)
		{
			DbxTreeNode catalogNode = FindParentNodeOfType(DbxNodeType.Catalog, dbxTreeNode);
			DbxTreeNode schemaNode = FindParentNodeOfType(DbxNodeType.Schema, dbxTreeNode);

			string strCatalogName = null;
			string strSchemaName = null;
			if (catalogNode != null)
			{
				strCatalogName = catalogNode.NodeText;
			}
			if (schemaNode != null)
			{
				strSchemaName = schemaNode.NodeText;
			}
			
			return new string[] { strCatalogName, strSchemaName };
		}

		/// <summary>
		/// Walks up through ParentNode starting with the node itself and returns the first node of
		/// the requested type, or null when the walk reaches the top without a match or the start
		/// node is null.
		/// </summary>
		private DbxTreeNode FindParentNodeOfType(DbxNodeType nodeType, DbxTreeNode forNode)
		{
			DbxTreeNode nodeToReturn = null;
			while (forNode != null)
			{
				if (forNode.NodeType == nodeType)
				{
					nodeToReturn = forNode;
					break;
				}
				forNode = forNode.ParentNode;
			}
			return nodeToReturn;
		}

		/// <summary>
		/// Clears all six current-context properties, then sets each from the matching ancestor.
		/// Each lookup has its own try so a missing ancestor, which throws on the null result, or
		/// an unexpected Tag type only leaves that one property null. Example: for a Filter node
		/// under a table, the catalog, schema and table are set while view, query and column set
		/// stay null.
		/// </summary>
		private void SetConnectionTabItemProperties(DbxTreeNode dbxTreeNode)
		{
			DbxTreeNode tempTreeNode = null;

			_connectionTabItemUserControl.CurrentCatalogName = null;
			_connectionTabItemUserControl.CurrentSchemaName = null;
			_connectionTabItemUserControl.CurrentTable = null;
			_connectionTabItemUserControl.CurrentView = null;
			_connectionTabItemUserControl.CurrentQuery = null;
			_connectionTabItemUserControl.CurrentColumnSet = null;

			try
			{
				tempTreeNode = FindParentNodeOfType(DbxNodeType.Catalog, dbxTreeNode);
				_connectionTabItemUserControl.CurrentCatalogName = tempTreeNode.NodeText;
			}
			catch (Exception)
			{
			}
			try
			{
				tempTreeNode = FindParentNodeOfType(DbxNodeType.Schema, dbxTreeNode);
				_connectionTabItemUserControl.CurrentSchemaName = tempTreeNode.NodeText;
			}
			catch (Exception)
			{
			}

			try
			{
				tempTreeNode = FindParentNodeOfType(DbxNodeType.Table, dbxTreeNode);
				_connectionTabItemUserControl.CurrentTable = (ListOfTablesDOType)tempTreeNode.Tag;
			}
			catch (Exception)
			{
			}

			try
			{
				tempTreeNode = FindParentNodeOfType(DbxNodeType.View, dbxTreeNode);
				_connectionTabItemUserControl.CurrentView = (ViewDOType)tempTreeNode.Tag;
			}
			catch (Exception)
			{
			}
			try
			{
				tempTreeNode = FindParentNodeOfType(DbxNodeType.Query, dbxTreeNode);
				_connectionTabItemUserControl.CurrentQuery = (QueryDOType)tempTreeNode.Tag;
			}
			catch (Exception)
			{
			}
			try
			{
				tempTreeNode = FindParentNodeOfType(DbxNodeType.ColumnSet, dbxTreeNode);
				_connectionTabItemUserControl.CurrentColumnSet = (ColumnSetDOType)tempTreeNode.Tag;
			}
			catch (Exception)
			{
			}
		}
		#endregion

		/// <summary>
		/// Looks up an application resource by key and returns its text; FindResource throws when
		/// the key is not found, so every key used for node titles must exist in the application's
		/// resources.
		/// </summary>
		private string GetStringResource(object resourceKeyName)
		{
			return Application.Current.FindResource(resourceKeyName).ToString();
		}
	}
}
