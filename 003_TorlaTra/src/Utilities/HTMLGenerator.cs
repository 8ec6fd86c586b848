/*
 * Writes database schema metadata as linked HTML pages in one output directory. One entry point
 * publishes an index page and, per table, a column page and an index page. It also writes list
 * pages for tables, views, procedures and triggers, and pages for provider-wide metadata. Other
 * entry points write pages for schema differences, or for row differences between two tables.
 * Every page is built the same way: InitXmlDocument starts a fresh document held in mDocument and
 * mHtmlElement, the Emit helpers and exporters append elements in call order, and
 * SaveDocumentToFile writes it out, so only one page is under construction at a time. Metadata
 * comes from the PlugInInterface owner, and file names and navigation links come from the same
 * GetFileNameFor helpers, which keeps links and saved files in step.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Threading;

using TorlaTra.Dialogs;
using TorlaTra.Public;
using Solvofen.Shared;

namespace TorlaTra.Utilities
{
	/// <summary>
	/// An instance is bound to one owner, output directory and prefix. Its current page, title,
	/// rendering mode and cancel flag live in fields shared by every method, so calls on one
	/// instance must not overlap; each entry point resets the title before it builds pages.
	/// </summary>
	class HTMLGenerator : IDisposable
	{
		/// <summary>
		/// Source of every piece of metadata and of the connection text printed at the top of each
		/// page.
		/// </summary>
		private PlugInInterface mOwner;
		/// <summary>
		/// Always ends with a backslash after construction, so bare file names can be appended to
		/// it directly.
		/// </summary>
		private string mSaveToDirectory;
		/// <summary>
		/// Prepended to every generated file name, so several runs can share one folder under
		/// different prefixes.
		/// </summary>
		private string mPrefix;
		/// <summary>
		/// Set by GetSchemaAsHTML together with mSchema. The list-page file-name helpers read these
		/// two fields instead of parameters, so those names change once a run has stored them.
		/// </summary>
		private string mCatalog;
		private string mSchema;
		/// <summary>
		/// Full path of the index page. The worker thread sets it and the UI thread reads it to
		/// navigate once the worker has ended.
		/// </summary>
		private string mIndexFileName;

		/// <summary>
		/// Copied into the title element of each page when that page is started, so a change
		/// affects only later pages.
		/// </summary>
		private string mDocTitle = "TorlaTra - Schema Objects";

		// Table/Query file name constants
		private static string FN_FOR_TABLES = "ListOfTables";
		/// <summary>
		/// Stems for the per-table pages; the fully qualified table name follows "InTable_" in the
		/// final name.
		/// </summary>
		private static string FN_FOR_TABLE_COLUMNS = "ListOfColumns";
		private static string FN_FOR_TABLE_INDEXES = "ListOfIndexes";
		private static string FN_FOR_VIEWS = "ListOfViews";
		private static string FN_FOR_PROCEDURES = "ListOfProcedures";
		private static string FN_FOR_TRIGGERS = "ListOfTriggers";
		/// <summary>
		/// Stems for the provider-wide pages, whose names use only the prefix and the stem and
		/// never a catalog or schema.
		/// </summary>
		private static string FN_FOR_DSINFO = "DataSourceInfo";
		private static string FN_FOR_DATATYPES = "DataTypes";
		private static string FN_FOR_METADATA_COLLECTIONS = "MetaDataCollections";
		private static string FN_FOR_RESTRICTIONS = "Restrictions";
		private static string FN_FOR_RESERVED_WORDS = "ReservedWords";

		// Schema Diff File names
		internal static string HTML_EXTENSION = ".html";
		/// <summary>
		/// Folder beside the executable from which style1.css is copied into the output directory.
		/// </summary>
		private static string CSS_DIR = "CSSStyles";

		/// <summary>
		/// Stems for the schema-difference pages; the table stems are used as they stand, and the
		/// column stems get "_In_" plus the table name.
		/// </summary>
		private static string FN_FOR_TABLES_ADDED = "TablesAdded";
		private static string FN_FOR_TABLES_DELETED = "TablesDeleted";
		/// <summary>
		/// These column stems contain spaces, so the derived file names and the href values that
		/// link to them contain spaces too.
		/// </summary>
		private static string FN_FOR_COLUMNS_ADDED  = "Columns Added";
		private static string FN_FOR_COLUMNS_MODIFIED = "Columns Modified";
		private static string FN_FOR_COLUMNS_DELETED = "Columns Deleted";

		/// <summary>
		/// XML Document
		/// </summary>
		XmlDocument mDocument;
		
		/// <summary>
		/// XML Doc element corres. to "HTML" tag
		/// </summary>
		XmlElement mHtmlElement;

		/// <summary>
		/// Mode in which HTML is being generated
		/// </summary>
		RenderingMode mRenderingMode;

		/// <summary>
		/// Progress dialog used only by the schema-publishing path; DisplayStatus calls go through
		/// it, so that path relies on GetSchemaAsHTML having created it first.
		/// </summary>
		ProgressDLG mStatusForm;
		/// <summary>
		/// Written by the UI thread's polling loop and read by the worker between steps. A cancel
		/// takes effect only at those checks, so the page being built when it arrives is still
		/// finished and saved.
		/// </summary>
		bool mIsCancelled = false;
		
		/// <summary>
		/// saveToDirectory must not be null, because EndsWith is called on it. Example: "C:\out"
		/// becomes "C:\out\", and "C:\out\" is kept as it is. Only a trailing backslash is tested,
		/// so a path ending in "/" still gets a backslash appended.
		/// </summary>
		internal HTMLGenerator(PlugInInterface owner, string saveToDirectory, string prefix)
		{
			mOwner = owner;
			mSaveToDirectory = saveToDirectory;
			if (!saveToDirectory.EndsWith("\\"))
			{
				mSaveToDirectory += "\\";
			}

			// An omitted prefix becomes the empty string, so names such as "ListOfTables.html"
			// carry no leading text.
			mPrefix = (prefix == null) ? "" : prefix;
		}

		/// <summary>
		/// Read and written on the calling thread. The value is taken by InitXmlDocument, so a page
		/// already started keeps its old title.
		/// </summary>
		internal string DocTitle
		{
			get
			{
				return mDocTitle;
			}
			set
			{
				mDocTitle = value;
			}
		}

		#region Publish Schema Objects as HTML

		/// <summary>
		/// Entry point for schema publishing, called on the UI thread. It blocks until the worker
		/// has written every page or has stopped on cancel or failure. Unless the user cancelled,
		/// it then opens the index page in a maximized window hosting a browser control. Any
		/// exception raised on this thread is swallowed by the outer catch, so nothing reaches the
		/// caller.
		/// </summary>
		internal void GetSchemaAsHTML(string catalog, string schema)
		{
			try
			{
				// Reset here because difference publishing on the same instance sets a different
				// title.
				mDocTitle = "TorlaTra - Schema Objects";

				// Stored before the worker starts, because the worker and the list-page file-name
				// helpers read these fields rather than parameters.
				mCatalog = catalog;
				mSchema = schema;

				// A new dialog for every run, so a cancel from an earlier run does not carry over.
				mStatusForm = new ProgressDLG();
				mStatusForm.Show();

				// Generation runs on a worker thread while this UI thread pumps messages so the
				// progress dialog stays responsive. The worker reads only mIsCancelled to learn
				// about a cancel. A failure ends generation there, pages already written stay on
				// disk, and its message is shown once the dialog has closed.
				Exception workerError = null;
				ThreadStart generateSchemaAsHtml = new ThreadStart(() =>
				{
					try
					{
						GetSchemaAsHTMLInBkGnd();
					}
					catch (Exception ex)
					{
						workerError = ex;
					}
				});
				// A default foreground thread. The loop below waits for it, so the method does not
				// return while pages are still being written.
				Thread t = new Thread(generateSchemaAsHtml);
				t.Start();
				// Each pass pumps messages, checks whether the worker has ended, copies the cancel
				// flag and spins briefly. A cancel is therefore seen by the worker only on a later
				// pass.
				while (true)
				{
					// Pumping messages lets the dialog repaint and receive its cancel click while
					// this thread waits on the worker.
					System.Windows.Forms.Application.DoEvents();
					// The loop leaves as soon as the worker has finished.
					if (!t.IsAlive)
					{
						break;
					}
					mIsCancelled = mStatusForm.IsCancelled;
					// Spins for 1000 * 10 iterations between polls instead of blocking, so the gap
					// between polls is short and depends on CPU speed.
					Thread.SpinWait(1000 * 10);
				}

				mStatusForm.Close();

				if (workerError != null)
				{
					ShowMessage.ShowError(workerError.Message);
				}

				// Checks the dialog rather than mIsCancelled. The loop can exit before copying the
				// flag, and a click during the final pass must still suppress the browser window.
				if (mStatusForm.IsCancelled)
				{
					return;
				}

				Window window = new Window();

				System.Windows.Controls.WebBrowser mbc = new System.Windows.Controls.WebBrowser();
				// new Uri needs an absolute path here. With a relative output directory the
				// constructor throws, the outer catch absorbs it, and no window appears.
				mbc.Navigate(new Uri(mIndexFileName));
				window.Content = mbc;
				window.WindowState = WindowState.Maximized;
				window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
				window.Title = "TorlaTra - Schema Objects";
				window.Show();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Runs on the worker thread and writes pages in a fixed order. First the index, then each
		/// table's column and index pages followed by the list of tables. Next come views,
		/// procedures, triggers, data source info, data types, metadata collections, restrictions
		/// and reserved words, and finally the stylesheet. A cancelled run keeps every page written
		/// so far but does not copy the stylesheet.
		/// </summary>
		private void GetSchemaAsHTMLInBkGnd()
		{
			// Example: directory "C:\out\" and prefix "p_" give "C:\out\p_index.html".
			mIndexFileName = mSaveToDirectory + mPrefix + "index.html";
			string connStr = GetFullyQualifiedCatalogName(mCatalog, mSchema);

			DisplayStatus("Generating HTML for Index of Schema Objects...");

			// Generate Index of Schema Objects
			InitXmlDocument();

			EmitConnectionString();

			// An empty result means neither catalog nor schema had non-blank text, so the title
			// leaves out the quoted name.
			if ((connStr == null) || (connStr.Length == 0))
			{
				EmitTableTitle("Index of Schema Objects");
			}
			else
			{
				EmitTableTitle(string.Format("Index of Schema Objects in '{0}'", connStr));
			}
			// Navigation row linking to all nine list pages. The targets are only file names, so
			// they exist only once the later steps have run.
			CreateLinks();

			EmitDocumentCreationDate();

			SaveDocumentToFile(mIndexFileName);

			DisplayStatus("Completed HTML Generation for Index of Schema Objects...");

			// Cancel checks sit between steps rather than inside them, so each list page is either
			// written in full or not started.
			if (mIsCancelled)
			{
				return;
			}

			// Generate List of Tables complete with generating Columns and Indexes for each table
			GetTablesAsHTML(mCatalog, mSchema);

			if (mIsCancelled)
			{
				return;
			}

			// Generate List of Views
			GetViewsAsHTML(mCatalog, mSchema);

			if (mIsCancelled)
			{
				return;
			}

			// Generate List of Procedures
			GetProceduresAsHTML(mCatalog, mSchema);

			if (mIsCancelled)
			{
				return;
			}

			// Generate List of Triggers
			GetTriggersAsHTML(mCatalog, mSchema);

			if (mIsCancelled)
			{
				return;
			}

			// Generate Data Source Info
			GetDataSourceInfoAsHTML();

			if (mIsCancelled)
			{
				return;
			}

			// Generate Data Types
			GetDataTypesAsHTML();

			if (mIsCancelled)
			{
				return;
			}

			// Generate Meta Data Collections
			GetMetaDataCollectionsAsHTML();

			if (mIsCancelled)
			{
				return;
			}

			// Generate Restrictions
			GetRestrictionsAsHTML();

			if (mIsCancelled)
			{
				return;
			}

			// Generate Reserved Words
			GetReservedWordsAsHTML();

			if (mIsCancelled)
			{
				return;
			}

			// Copy Style sheets
			DisplayStatus("Generating Style Sheet...");
			// Copied last. Every page refers to style1.css relative to its own folder, so until
			// this runs the pages display without styling.
			CopyStyleSheets();

			DisplayStatus("All Done...");
		}

		/// <summary>
		/// Writes a column page and an index page for each table, then the list page whose
		/// TABLE_NAME cells link to the column pages. A failure while building one table's column
		/// page is ignored, and that table's index page is still attempted. A failure in
		/// GetTablesEx or in the list page itself propagates to the worker's catch and ends the
		/// run.
		/// </summary>
		private void GetTablesAsHTML(string catalog, string schema)
		{
			DisplayStatus("Reading List of Tables...");

			// Generate list of tables
			ListOfTablesDOType[] tables = null;
			tables = mOwner.GetTablesEx(catalog, schema, false, false, false, null) ?? new ListOfTablesDOType[0]; // plug-ins give null for no tables

			// The count comes after the null substitution, so a null from the owner is reported as
			// 0 tables.
			DisplayStatus(string.Format("List of Tables Read. Found {0} tables...", tables.Length) + Environment.NewLine);

			string catalogName, schemaName, tableName;

			// Generate Columns and Indexes for each table
			foreach (ListOfTablesDOType es in tables)
			{
				// Cancel stops before the next table. The check after the loop then skips the list
				// page entirely.
				if (mIsCancelled)
				{
					break;
				}

				// Names come from each returned entry and not from the catalog and schema
				// arguments, so per-table file names follow what the owner reports for that table.
				catalogName = es.CatalogName;
				schemaName = es.SchemaName;
				tableName = es.TableName;

				// Generate Columns for each table
				try
				{
					GetColumnsAsHTML(catalogName, schemaName, tableName);
				}
				catch
				(Exception)
				{
					//We have to live even if Columns for some table cannot be generated
				}
				// Generate Indexes for each table
				try
				{
					GetIndexesAsHTML(catalogName, schemaName, tableName);
				}
				catch (Exception)
				{
					//We have to live even if Indexes for some table cannot be generated
				}
			}

			if (mIsCancelled)
			{
				return;
			}

			// The name is derived from mCatalog and mSchema, not from the parameters; the only
			// caller passes exactly those fields.
			string listOfTablesFileName = mSaveToDirectory + GetFileNameForListOfTables();
			string connStr = GetFullyQualifiedCatalogName(catalog, schema);

			DisplayStatus("Generating HTML for List of Tables..." + Environment.NewLine);

			// List of Tables
			InitXmlDocument();

			EmitConnectionString();

			if ((connStr == null) || (connStr.Length == 0))
			{
				EmitTableTitle("List of Tables");
			}
			else
			{
				EmitTableTitle(string.Format("List of Tables in '{0}'", connStr));
			}

			CreateLinks();

			// Must be set before the export, because BeforeSetCellValue reads it for every cell
			// and turns TABLE_NAME cells into links only in this mode.
			mRenderingMode = RenderingMode.RenderingListOfTables;
			ExportListOfTablesAsHTMLTable(tables, mDocument, mHtmlElement);

			EmitDocumentCreationDate();

			SaveDocumentToFile(listOfTablesFileName);
		}

		/// <summary>
		/// Builds the list-of-views page from the owner's DataTable. A null table gives a page with
		/// title, links and date but no data table, because ExportDataTableAsHTMLTable returns at
		/// once on null.
		/// </summary>
		private void GetViewsAsHTML(string catalog, string schema)
		{
			DataTable dt = mOwner.GetViews(catalog, schema, null);

			string listOfViewsFileName = mSaveToDirectory + GetFileNameForListOfViews();

			string connStr = GetFullyQualifiedCatalogName(catalog, schema);

			DisplayStatus("Generating HTML for List of Views..." + Environment.NewLine);

			// List of Views
			InitXmlDocument();

			EmitConnectionString();

			if ((connStr == null) || (connStr.Length == 0))
			{
				EmitTableTitle("List of Views");
			}
			else
			{
				EmitTableTitle("List of Views in '" + connStr + "'");
			}

			CreateLinks();

			// Any mode other than the list-of-tables one leaves every row and cell to the default
			// rendering.
			mRenderingMode = RenderingMode.RenderingListOfViews;
			ExportDataTableAsHTMLTable(dt, mDocument, mHtmlElement);

			EmitDocumentCreationDate();

			SaveDocumentToFile(listOfViewsFileName);
		}

		/// <summary>
		/// Same page layout as the views page, filled from the owner's stored-procedure table for
		/// this catalog and schema.
		/// </summary>
		private void GetProceduresAsHTML(string catalog, string schema)
		{
			DataTable dt = mOwner.GetStoredProcedures(catalog, schema);

			string listOfProceduresFileName = mSaveToDirectory + GetFileNameForListOfProcedures();

			string connStr = GetFullyQualifiedCatalogName(catalog, schema);

			DisplayStatus("Generating HTML for List of Procedures..." + Environment.NewLine);

			// List of Procedures
			InitXmlDocument();

			EmitConnectionString();

			if ((connStr == null) || (connStr.Length == 0))
			{
				EmitTableTitle("List of Stored Procedures");
			}
			else
			{
				EmitTableTitle("List of Stored Procedures in '" + connStr + "'");
			}

			CreateLinks();

			// Set even though it triggers no custom rendering, so the callbacks never see the
			// list-of-tables mode left over from the previous page.
			mRenderingMode = RenderingMode.RenderingListOfProcedures;
			ExportDataTableAsHTMLTable(dt, mDocument, mHtmlElement);

			EmitDocumentCreationDate();
			SaveDocumentToFile(listOfProceduresFileName);
		}

		/// <summary>
		/// Same layout again, for triggers. Its file name varies with catalog and schema like the
		/// other list pages.
		/// </summary>
		private void GetTriggersAsHTML(string catalog, string schema)
		{
			DataTable dt = mOwner.GetTriggers(catalog, schema);

			string listOfTriggersFileName = mSaveToDirectory + GetFileNameForListOfTriggers();

			string connStr = GetFullyQualifiedCatalogName(catalog, schema);

			DisplayStatus("Generating HTML for List of Triggers..." + Environment.NewLine);

			// List of Triggers
			InitXmlDocument();

			EmitConnectionString();

			if ((connStr == null) || (connStr.Length == 0))
			{
				EmitTableTitle("List of Triggers");
			}
			else
			{
				EmitTableTitle("List of Triggers in '" + connStr + "'");
			}
			CreateLinks();

			mRenderingMode = RenderingMode.RenderingListOfTriggers;
			ExportDataTableAsHTMLTable(dt, mDocument, mHtmlElement);

			EmitDocumentCreationDate();
			SaveDocumentToFile(listOfTriggersFileName);
		}

		/// <summary>
		/// Provider-wide page: neither its title nor its file name includes catalog or schema. Runs
		/// against different schemas that share a folder and prefix therefore replace this file.
		/// </summary>
		private void GetDataSourceInfoAsHTML()
		{
			DataTable dt = mOwner.GetDataSourceInformation();
			string dataSourceInfoFileName = mSaveToDirectory + GetFileNameForDataSourceInfo();
			
			DisplayStatus("Generating HTML for Data Source Information..." + Environment.NewLine);

			// Data Source Info
			InitXmlDocument();

			EmitConnectionString();

			EmitTableTitle("Data Source Information");

			CreateLinks();

			// These provider-wide pages render the owner's DataTable exactly as returned, with
			// column captions (or names) as headers.
			mRenderingMode = RenderingMode.RenderingDataSourceInfo;
			ExportDataTableAsHTMLTable(dt, mDocument, mHtmlElement); 

			EmitDocumentCreationDate();
			SaveDocumentToFile(dataSourceInfoFileName);
		}

		/// <summary>
		/// Provider-wide page listing the owner's data types, built and named like the data source
		/// info page.
		/// </summary>
		private void GetDataTypesAsHTML()
		{
			DataTable dt = mOwner.GetDataTypes();
			string dataTypesFileName = mSaveToDirectory + GetFileNameForDataTypes();

			DisplayStatus("Generating HTML for Data Types..." + Environment.NewLine);

			// Data Types
			InitXmlDocument();

			EmitConnectionString();

			EmitTableTitle("Data Types");

			CreateLinks();

			mRenderingMode = RenderingMode.RenderingDataTypes;
			ExportDataTableAsHTMLTable(dt, mDocument, mHtmlElement);

			EmitDocumentCreationDate();

			SaveDocumentToFile(dataTypesFileName);
		}

		/// <summary>
		/// Provider-wide page for the owner's metadata collections, named by prefix and stem only.
		/// </summary>
		private void GetMetaDataCollectionsAsHTML()
		{
			DataTable dt = mOwner.GetMetaDataCollections();
			string metaDataColsFileName = mSaveToDirectory + GetFileNameForMetaDataCollections();

			DisplayStatus("Generating HTML for Meta Data Collections..." + Environment.NewLine);

			// Meta Data Collections
			InitXmlDocument();

			EmitConnectionString();

			EmitTableTitle("Meta Data Collections");

			CreateLinks();

			mRenderingMode = RenderingMode.RenderingMetaDataCollections;
			ExportDataTableAsHTMLTable(dt, mDocument, mHtmlElement);

			EmitDocumentCreationDate();

			SaveDocumentToFile(metaDataColsFileName);
		}

		/// <summary>
		/// Provider-wide page for the owner's restrictions table.
		/// </summary>
		private void GetRestrictionsAsHTML()
		{
			DataTable dt = mOwner.GetRestrictions();
			string restrictionsFileName = mSaveToDirectory + GetFileNameForRestrictions();

			DisplayStatus("Generating HTML for Restrictions..." + Environment.NewLine);

			// Restrictions
			InitXmlDocument();

			EmitConnectionString();

			EmitTableTitle("Restrictions");

			CreateLinks();

			mRenderingMode = RenderingMode.RenderingRestrictions;
			ExportDataTableAsHTMLTable(dt, mDocument, mHtmlElement);

			EmitDocumentCreationDate();

			SaveDocumentToFile(restrictionsFileName);
		}

		/// <summary>
		/// Provider-wide page for the owner's reserved words. It is the last data page written
		/// before the stylesheet copy.
		/// </summary>
		private void GetReservedWordsAsHTML()
		{
			DataTable dt = mOwner.GetReservedWords();
			string reservedWordsFileName = mSaveToDirectory + GetFileNameForReservedWords();

			DisplayStatus("Generating HTML for Reserved Words..." + Environment.NewLine);

			// Reserved Words
			InitXmlDocument();

			EmitConnectionString();

			EmitTableTitle("Reserved Words");

			CreateLinks();

			mRenderingMode = RenderingMode.RenderingReservedWords;
			ExportDataTableAsHTMLTable(dt, mDocument, mHtmlElement);

			EmitDocumentCreationDate();

			SaveDocumentToFile(reservedWordsFileName);
		}

		/// <summary>
		/// Writes one table's column page. Instead of the nine-link bar it carries two links: back
		/// to the list of tables and across to the same table's index page. The definition is
		/// fetched only after the header is built, so if GetTableDefinition throws, or returns null
		/// and the conversion throws, the page is never saved and GetTablesAsHTML moves on.
		/// </summary>
		private void GetColumnsAsHTML(string catalog, string schema, string tableName)
		{
			string connStr = GetFullyQualifiedCatalogName(catalog, schema);
			string fullyQualifiedTableName = GetFullyQualifiedTableName(catalog, schema, tableName);

			// Example: prefix "p_", catalog "Sales", schema "dbo", table "Orders" give
			// "p_ListOfColumnsInTable_Sales.dbo.Orders.html".
			string listOfColumnsFileName = mSaveToDirectory + GetFileNameForTableColumns(catalog, schema, tableName);

			DisplayStatus(string.Format("Generating HTML for List of Columns in Table: '{0}'", fullyQualifiedTableName) + Environment.NewLine);

			// List of Columns
			InitXmlDocument();

			EmitConnectionString();

			EmitTableTitle(string.Format("List of Columns in Table: '{0}'", fullyQualifiedTableName));

			// Targets are bare file names, resolved relative to this page, which sits in the same
			// output directory as the pages they name.
			EmitLink("Tables", GetFileNameForListOfTables());
			// One space between the two anchors, which are otherwise appended back to back under
			// the html element.
			InsertSpaces(1);
			EmitLink("Indexes", GetFileNameForTableIndexes(catalog, schema, tableName));

			mRenderingMode = RenderingMode.RenderingListOfColumns;

			TableDefinitionType tabDef = mOwner.GetTableDefinition(catalog, schema, tableName);

			// Flattened into a DataTable so the generic exporter renders it, with type and size
			// merged into one column.
			DataTable dtTabDef = ConvertTableDefToDataTable(tabDef);
			ExportDataTableAsHTMLTable(dtTabDef, mDocument, mHtmlElement);

			EmitDocumentCreationDate();

			SaveDocumentToFile(listOfColumnsFileName);
		}

		/// <summary>
		/// Writes one table's index page: a summary table of its indexes, then a title and a column
		/// table for each index. Its two links mirror the column page, pointing back to the table
		/// list and across to the column page.
		/// </summary>
		private void GetIndexesAsHTML(string catalog, string schema, string tableName)
		{
			string connStr = GetFullyQualifiedCatalogName(catalog, schema);
			string fullyQualifiedTableName = GetFullyQualifiedTableName(catalog, schema, tableName);

			string listOfIndexesFileName = mSaveToDirectory + GetFileNameForTableIndexes(catalog, schema, tableName);
			
			DisplayStatus("Generating HTML for List of Indexes for Table: " + fullyQualifiedTableName + Environment.NewLine);

			// List of Indexes
			InitXmlDocument();

			EmitConnectionString();

			EmitTableTitle("List of Indexes for Table: " + fullyQualifiedTableName);

			EmitLink("Tables", GetFileNameForListOfTables());
			InsertSpaces(1);
			EmitLink("Columns", GetFileNameForTableColumns(catalog, schema, tableName));

			List<IndexDO> indexDOs = null;

			mRenderingMode = RenderingMode.RenderingListOfIndexes;
			// A null list makes the export throw. GetTablesAsHTML catches that, so no index page
			// is saved for that table.
			indexDOs = mOwner.GetIndexesEx(catalog, schema, tableName);

			ExportListOfIndexesAsHTMLTable(indexDOs, mDocument, mHtmlElement);

			EmitDocumentCreationDate();

			SaveDocumentToFile(listOfIndexesFileName);
		}

		/// <summary>
		/// Replaces the current page, discarding anything not yet saved, so each page builder must
		/// save before starting the next. It produces html, head, title and a stylesheet link. No
		/// body element is created, so all later content goes directly under html.
		/// </summary>
		internal void InitXmlDocument()
		{
			mDocument = new XmlDocument();

			mHtmlElement = mDocument.CreateElement("html");
			mDocument.AppendChild(mHtmlElement);

			XmlElement headElement = mDocument.CreateElement("head");
			mHtmlElement.AppendChild(headElement);

			XmlElement titleElement = mDocument.CreateElement("title");
			titleElement.InnerText = mDocTitle;
			headElement.AppendChild(titleElement);

			XmlElement styleElement = mDocument.CreateElement("link");
			headElement.AppendChild(styleElement);

			XmlAttribute attrRel = mDocument.CreateAttribute("rel");
			attrRel.InnerText = "stylesheet";
			styleElement.Attributes.Append(attrRel);

			XmlAttribute attrText = mDocument.CreateAttribute("text");
			attrText.InnerText = "text/css";
			styleElement.Attributes.Append(attrText);

			XmlAttribute attrHRef = mDocument.CreateAttribute("href");
			// A relative href, so the page looks for style1.css in its own folder, which is where
			// CopyStyleSheets writes it.
			attrHRef.InnerText = "style1.css";
			styleElement.Attributes.Append(attrHRef);
		}

		/// <summary>
		/// Example: prefix "p_", catalog "Sales", schema "dbo" give
		/// "p_ListOfTablesIn_Sales.dbo.html"; with both blank the result is "p_ListOfTables.html".
		/// The page writer and every navigation link call this, which keeps them in step.
		/// </summary>
		private string GetFileNameForListOfTables()
		{
			string connStr = GetFullyQualifiedCatalogName(mCatalog, mSchema);
			string listOfTablesFileName = null;

			if ((connStr != null) && (connStr.Length > 0))
			{
				listOfTablesFileName = mPrefix + FN_FOR_TABLES + "In_" + connStr + HTML_EXTENSION;
			}
			else
			{
				listOfTablesFileName = mPrefix + FN_FOR_TABLES + HTML_EXTENSION;
			}

			return listOfTablesFileName;
		}

		/// <summary>
		/// Same scheme as the tables name with the views stem, e.g.
		/// "p_ListOfViewsIn_Sales.dbo.html".
		/// </summary>
		private string GetFileNameForListOfViews()
		{
			string connStr = GetFullyQualifiedCatalogName(mCatalog, mSchema);
			string listOfTablesFileName = null;

			if ((connStr != null) && (connStr.Length > 0))
			{
				listOfTablesFileName = mPrefix + FN_FOR_VIEWS + "In_" + connStr + HTML_EXTENSION;
			}
			else
			{
				listOfTablesFileName = mPrefix + FN_FOR_VIEWS + HTML_EXTENSION;
			}

			return listOfTablesFileName;
		}

		/// <summary>
		/// Same scheme with the procedures stem; used both for saving the page and for the
		/// navigation link to it.
		/// </summary>
		private string GetFileNameForListOfProcedures()
		{
			string connStr = GetFullyQualifiedCatalogName(mCatalog, mSchema);
			string listOfTablesFileName = null;

			if ((connStr != null) && (connStr.Length > 0))
			{
				listOfTablesFileName = mPrefix + FN_FOR_PROCEDURES + "In_" + connStr + HTML_EXTENSION;
			}
			else
			{
				listOfTablesFileName = mPrefix + FN_FOR_PROCEDURES + HTML_EXTENSION;
			}

			return listOfTablesFileName;
		}

		/// <summary>
		/// Same scheme with the triggers stem; "In_" and the qualified name are dropped when
		/// catalog and schema are both blank.
		/// </summary>
		private string GetFileNameForListOfTriggers()
		{
			string connStr = GetFullyQualifiedCatalogName(mCatalog, mSchema);
			string listOfTablesFileName = null;

			if ((connStr != null) && (connStr.Length > 0))
			{
				listOfTablesFileName = mPrefix + FN_FOR_TRIGGERS + "In_" + connStr + HTML_EXTENSION;
			}
			else
			{
				listOfTablesFileName = mPrefix + FN_FOR_TRIGGERS + HTML_EXTENSION;
			}

			return listOfTablesFileName;
		}

		/// <summary>
		/// Provider-wide names are the prefix plus a stem, e.g. "p_DataSourceInfo.html".
		/// </summary>
		private string GetFileNameForDataSourceInfo()
		{
			string fileName = mPrefix + FN_FOR_DSINFO + HTML_EXTENSION;

			return fileName;
		}

		private string GetFileNameForDataTypes()
		{
			string fileName = mPrefix + FN_FOR_DATATYPES + HTML_EXTENSION;

			return fileName;
		}

		private string GetFileNameForMetaDataCollections()
		{
			string fileName = mPrefix + FN_FOR_METADATA_COLLECTIONS + HTML_EXTENSION;

			return fileName;
		}

		private string GetFileNameForRestrictions()
		{
			string fileName = mPrefix + FN_FOR_RESTRICTIONS + HTML_EXTENSION;

			return fileName;
		}

		private string GetFileNameForReservedWords()
		{
			string fileName = mPrefix + FN_FOR_RESERVED_WORDS + HTML_EXTENSION;

			return fileName;
		}

		/// <summary>
		/// Shared by the column page writer, the TABLE_NAME link on the list page and the index
		/// page's cross link, so all three produce the same string.
		/// </summary>
		private string GetFileNameForTableColumns(string catalog, string schema, string tableName)
		{
			string fullyQualifiedTableName = GetFullyQualifiedTableName(catalog, schema, tableName);
			return mPrefix + FN_FOR_TABLE_COLUMNS + "InTable_" + fullyQualifiedTableName + HTML_EXTENSION;
		}

		/// <summary>
		/// Example: "p_ListOfIndexesInTable_Sales.dbo.Orders.html"; with blank catalog and schema
		/// it is "p_ListOfIndexesInTable_Orders.html".
		/// </summary>
		private string GetFileNameForTableIndexes(string catalog, string schema, string tableName)
		{
			string fullyQualifiedTableName = GetFullyQualifiedTableName(catalog, schema, tableName);
			return mPrefix + FN_FOR_TABLE_INDEXES + "InTable_" + fullyQualifiedTableName + HTML_EXTENSION;
		}

		/// <summary>
		/// Called for each cell while an ADO.Net DataTable is rendered as an HTML table.
		/// Gives a choice to render the HTML markup for the current column ourselves.
		/// If null is returned, the cell value is rendered the default way;
		/// otherwise the returned markup is written
		/// </summary>
		/// <param name="column"></param>
		/// <param name="row"></param>
		/// <returns></returns>
		private string BeforeSetCellValue(DataColumn column, DataRow row)
		{
			// Only the list-of-tables mode supplies custom cells. Every other mode returns null,
			// so the value is written as encoded text.
			if (mRenderingMode == RenderingMode.RenderingListOfTables)
			{
				return SetTableColumnValues(column, row);
			}
			return null;
		}

		/// <summary>
		/// Called before rendering a row of an ADO.Net DataTable as an HTML table row.
		/// The row is rendered only if this returns true
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
		private bool BeforeRenderingRow(DataRow row)
		{
			// In every mode but the list of tables, each row is rendered.
			if (mRenderingMode == RenderingMode.RenderingListOfTables)
			{
				return SetIfToProcessTable(row);
			}
			return true;
		}

		#region CallbackBeforeSetCellValue
		/// <summary>
		/// Replaces a TABLE_NAME cell with a link to that table's column page. The link text and
		/// file name are escaped because the result is assigned as InnerXml. The file name is built
		/// from the row's CATALOG and SCHEMA values.
		/// </summary>
		private string SetTableColumnValues(DataColumn column, DataRow row)
		{
			// The comparison ignores case. It relies on the DataTable built in
			// ExportListOfTablesAsHTMLTable, which also supplies the CATALOG and SCHEMA columns
			// read next.
			if (column.ColumnName.ToLower() == "table_name")
			{
				// Convert.ToString turns DBNull into an empty string. A missing catalog or schema
				// is then dropped by GetFullyQualifiedCatalogName, just as a null was when the
				// per-table file was named, so the link matches the saved file.
				string catalogName = Convert.ToString(row["CATALOG"]);
				string schemaName = Convert.ToString(row["SCHEMA"]);
				string tableName = Convert.ToString(row["TABLE_NAME"]);

				string fileName = GetFileNameForTableColumns(catalogName, schemaName, tableName);

				// Both parts are escaped because the caller assigns this string as InnerXml.
				// Example: table "A&B" shows as "A&amp;B", and a quote in the file name becomes
				// "&apos;", so it cannot end the single-quoted href early.
				string htmlForTableName = "<a href='" + System.Security.SecurityElement.Escape(fileName) + "'>" + System.Security.SecurityElement.Escape(tableName) + "</a>";

				return htmlForTableName;
			}
			return null;
		}
		#endregion

		#region CallbackBeforeRenderingRow
		private bool SetIfToProcessTable(DataRow row)
		{
			bool opIfToProcessTable = true;

			return opIfToProcessTable;
		}
		#endregion

		/// <summary>
		/// Appends one LinkCell cell holding an anchor to the navigation row. The eight sibling
		/// methods below differ only in link text and in the helper that supplies the href.
		/// </summary>
		private void CreateLinkForTables(XmlElement trElement)
		{
			XmlElement tdGroup = mDocument.CreateElement("td");
			trElement.AppendChild(tdGroup);

			XmlAttribute attrCellClass = mDocument.CreateAttribute("class");
			attrCellClass.InnerText = "LinkCell";
			tdGroup.Attributes.Append(attrCellClass);

			XmlElement anchorGroup = mDocument.CreateElement("a");
			tdGroup.AppendChild(anchorGroup);
			anchorGroup.InnerText = "Tables";

			XmlAttribute attrLinkTarget = mDocument.CreateAttribute("href");
			// The href is set as text, so the DOM escapes characters such as '&' when the page is
			// saved.
			attrLinkTarget.InnerText = GetFileNameForListOfTables();
			anchorGroup.Attributes.Append(attrLinkTarget);
		}

		/// <summary>
		/// The target depends on mCatalog and mSchema, so it names the right page only after
		/// GetSchemaAsHTML has stored them.
		/// </summary>
		private void CreateLinkForViews(XmlElement trElement)
		{
			XmlElement tdGroup = mDocument.CreateElement("td");
			trElement.AppendChild(tdGroup);

			XmlAttribute attrCellClass = mDocument.CreateAttribute("class");
			attrCellClass.InnerText = "LinkCell";
			tdGroup.Attributes.Append(attrCellClass);

			XmlElement anchorGroup = mDocument.CreateElement("a");
			tdGroup.AppendChild(anchorGroup);
			anchorGroup.InnerText = "Views";

			XmlAttribute attrLinkTarget = mDocument.CreateAttribute("href");
			attrLinkTarget.InnerText = GetFileNameForListOfViews();
			anchorGroup.Attributes.Append(attrLinkTarget);
		}

		/// <summary>
		/// Third cell of the navigation row; the target uses the procedures file-name scheme.
		/// </summary>
		private void CreateLinkForProcedures(XmlElement trElement)
		{
			XmlElement tdGroup = mDocument.CreateElement("td");
			trElement.AppendChild(tdGroup);

			XmlAttribute attrCellClass = mDocument.CreateAttribute("class");
			attrCellClass.InnerText = "LinkCell";
			tdGroup.Attributes.Append(attrCellClass);
			XmlElement anchorGroup = mDocument.CreateElement("a");
			tdGroup.AppendChild(anchorGroup);
			anchorGroup.InnerText = "Procedures";

			XmlAttribute attrLinkTarget = mDocument.CreateAttribute("href");
			attrLinkTarget.InnerText = GetFileNameForListOfProcedures();
			anchorGroup.Attributes.Append(attrLinkTarget);
		}

		/// <summary>
		/// Fourth cell; links to the triggers page for the current catalog and schema.
		/// </summary>
		private void CreateLinkForTriggers(XmlElement trElement)
		{
			XmlElement tdGroup = mDocument.CreateElement("td");
			trElement.AppendChild(tdGroup);

			XmlAttribute attrCellClass = mDocument.CreateAttribute("class");
			attrCellClass.InnerText = "LinkCell";
			tdGroup.Attributes.Append(attrCellClass);

			XmlElement anchorGroup = mDocument.CreateElement("a");
			tdGroup.AppendChild(anchorGroup);
			anchorGroup.InnerText = "Triggers";

			XmlAttribute attrLinkTarget = mDocument.CreateAttribute("href");
			attrLinkTarget.InnerText = GetFileNameForListOfTriggers();
			anchorGroup.Attributes.Append(attrLinkTarget);
		}

		/// <summary>
		/// Its target depends only on the prefix, so it is the same on every page of a run.
		/// </summary>
		private void CreateLinkForDataSourceInfo(XmlElement trElement)
		{
			XmlElement tdGroup = mDocument.CreateElement("td");
			trElement.AppendChild(tdGroup);

			XmlAttribute attrCellClass = mDocument.CreateAttribute("class");
			attrCellClass.InnerText = "LinkCell";
			tdGroup.Attributes.Append(attrCellClass);

			XmlElement anchorGroup = mDocument.CreateElement("a");
			tdGroup.AppendChild(anchorGroup);
			anchorGroup.InnerText = "Data Source Info";

			XmlAttribute attrLinkTarget = mDocument.CreateAttribute("href");
			attrLinkTarget.InnerText = GetFileNameForDataSourceInfo();
			anchorGroup.Attributes.Append(attrLinkTarget);
		}

		/// <summary>
		/// Links the provider-wide data-types page.
		/// </summary>
		private void CreateLinkForDataTypes(XmlElement trElement)
		{
			XmlElement tdGroup = mDocument.CreateElement("td");
			trElement.AppendChild(tdGroup);

			XmlAttribute attrCellClass = mDocument.CreateAttribute("class");
			attrCellClass.InnerText = "LinkCell";
			tdGroup.Attributes.Append(attrCellClass);

			XmlElement anchorGroup = mDocument.CreateElement("a");
			tdGroup.AppendChild(anchorGroup);
			anchorGroup.InnerText = "Data Types";

			XmlAttribute attrLinkTarget = mDocument.CreateAttribute("href");
			attrLinkTarget.InnerText = GetFileNameForDataTypes();
			anchorGroup.Attributes.Append(attrLinkTarget);
		}

		/// <summary>
		/// Links the provider-wide metadata-collections page.
		/// </summary>
		private void CreateLinkForMetaDataCollections(XmlElement trElement)
		{
			XmlElement tdGroup = mDocument.CreateElement("td");
			trElement.AppendChild(tdGroup);

			XmlAttribute attrCellClass = mDocument.CreateAttribute("class");
			attrCellClass.InnerText = "LinkCell";
			tdGroup.Attributes.Append(attrCellClass);

			XmlElement anchorGroup = mDocument.CreateElement("a");
			tdGroup.AppendChild(anchorGroup);
			anchorGroup.InnerText = "Meta Data Collections";

			XmlAttribute attrLinkTarget = mDocument.CreateAttribute("href");
			attrLinkTarget.InnerText = GetFileNameForMetaDataCollections();
			anchorGroup.Attributes.Append(attrLinkTarget);
		}

		/// <summary>
		/// Links the provider-wide restrictions page.
		/// </summary>
		private void CreateLinkForRestrictions(XmlElement trElement)
		{
			XmlElement tdGroup = mDocument.CreateElement("td");
			trElement.AppendChild(tdGroup);

			XmlAttribute attrCellClass = mDocument.CreateAttribute("class");
			attrCellClass.InnerText = "LinkCell";
			tdGroup.Attributes.Append(attrCellClass);

			XmlElement anchorGroup = mDocument.CreateElement("a");
			tdGroup.AppendChild(anchorGroup);
			anchorGroup.InnerText = "Restrictions";

			XmlAttribute attrLinkTarget = mDocument.CreateAttribute("href");
			attrLinkTarget.InnerText = GetFileNameForRestrictions();
			anchorGroup.Attributes.Append(attrLinkTarget);
		}

		/// <summary>
		/// Last cell of the navigation row; links the reserved-words page.
		/// </summary>
		private void CreateLinkForReservedWords(XmlElement trElement)
		{
			XmlElement tdGroup = mDocument.CreateElement("td");
			trElement.AppendChild(tdGroup);

			XmlAttribute attrCellClass = mDocument.CreateAttribute("class");
			attrCellClass.InnerText = "LinkCell";
			tdGroup.Attributes.Append(attrCellClass);

			XmlElement anchorGroup = mDocument.CreateElement("a");
			tdGroup.AppendChild(anchorGroup);
			anchorGroup.InnerText = "Reserved Words";

			XmlAttribute attrLinkTarget = mDocument.CreateAttribute("href");
			attrLinkTarget.InnerText = GetFileNameForReservedWords();
			anchorGroup.Attributes.Append(attrLinkTarget);
		}

		/// <summary>
		/// Emits the navigation bar as a one-row table at the current end of the page, so callers
		/// place it right after the title. The cells appear in the order of the calls below.
		/// </summary>
		private void CreateLinks()
		{
			// The Table
			XmlElement tableElement = mDocument.CreateElement("table");
			mHtmlElement.AppendChild(tableElement);
			XmlAttribute attrClass = mDocument.CreateAttribute("class");
			attrClass.InnerText = "TableOfLinks";
			tableElement.Attributes.Append(attrClass);

			// The Table Row
			XmlElement trElement = mDocument.CreateElement("tr");
			tableElement.AppendChild(trElement);

			// One table cell per link
			CreateLinkForTables(trElement);
			CreateLinkForViews(trElement);
			CreateLinkForProcedures(trElement);
			CreateLinkForTriggers(trElement);
			CreateLinkForDataSourceInfo(trElement);
			CreateLinkForDataTypes(trElement);
			CreateLinkForMetaDataCollections(trElement);
			CreateLinkForRestrictions(trElement);
			CreateLinkForReservedWords(trElement);
		}

		/// <summary>
		/// Appends a span holding nbrOfSpaces ordinary spaces; zero or a negative count leaves the
		/// span empty. Example: InsertSpaces(1) puts one space between the "Tables" and "Indexes"
		/// anchors.
		/// </summary>
		private void InsertSpaces(int nbrOfSpaces)
		{
			XmlElement spaceElement = mDocument.CreateElement("span");
			mHtmlElement.AppendChild(spaceElement);

			for (int i = 1; i <= nbrOfSpaces; i++)
			{
				spaceElement.InnerText += " ";
			}
		}

		/// <summary>
		/// Uses local time formatted with the current culture, so the text varies by machine.
		/// Callers invoke it just before saving, so it is always the last element on the page.
		/// </summary>
		private void EmitDocumentCreationDate()
		{
			XmlElement pElement = mDocument.CreateElement("p");
			mHtmlElement.AppendChild(pElement);
			pElement.InnerText = "Document created on: " + System.DateTime.Now.ToString();
			XmlAttribute attrClass = mDocument.CreateAttribute("class");
			attrClass.InnerText = "DocCreationDate";
			pElement.Attributes.Append(attrClass);
		}

		/// <summary>
		/// Prints the owner's display form of the connection, not the catalog or schema. In
		/// difference publishing the owner is the later version, so the line describes that side.
		/// </summary>
		internal void EmitConnectionString()
		{
			XmlElement pElement = mDocument.CreateElement("p");
			mHtmlElement.AppendChild(pElement);
			pElement.InnerText = "Connection String: " + mOwner.GetConnectionStringForDisplay();
			XmlAttribute attrClass = mDocument.CreateAttribute("class");
			attrClass.InnerText = "ConnectionString";
			pElement.Attributes.Append(attrClass);
		}

		/// <summary>
		/// Emits a p element with class TableTitle rather than a heading. InnerText escapes the
		/// title, so names containing '&lt;' or '&amp;' display as written.
		/// </summary>
		internal void EmitTableTitle(string tableTitle)
		{
			XmlElement h3Element = mDocument.CreateElement("p");
			mHtmlElement.AppendChild(h3Element);
			h3Element.InnerText = tableTitle;
			XmlAttribute attrClass = mDocument.CreateAttribute("class");
			attrClass.InnerText = "TableTitle";
			h3Element.Attributes.Append(attrClass);
		}

		/// <summary>
		/// A paragraph with no class attribute.
		/// </summary>
		private void EmitText(string anyText)
		{
			EmitText(anyText, null);
		}

		/// <summary>
		/// When className is null the paragraph gets no class; the difference pages pass
		/// "ItalicRed" for their explanatory notes.
		/// </summary>
		private void EmitText(string anyText, string className)
		{
			XmlElement pElement = mDocument.CreateElement("p");
			mHtmlElement.AppendChild(pElement);
			pElement.InnerText = anyText;
			if (className != null)
			{
				XmlAttribute attrClass = mDocument.CreateAttribute("class");
				attrClass.InnerText = className;
				pElement.Attributes.Append(attrClass);
			}
		}

		/// <summary>
		/// The anchor is appended directly under html with no enclosing paragraph. Callers that
		/// want each link on its own line append an empty p first, as the difference index does.
		/// </summary>
		private void EmitLink(string linkText, string linkTarget)
		{
			XmlElement anchorGroup = mDocument.CreateElement("a");
			mHtmlElement.AppendChild(anchorGroup);
			anchorGroup.InnerText = linkText;

			XmlAttribute attrHRef = mDocument.CreateAttribute("href");
			attrHRef.InnerText = linkTarget;
			anchorGroup.Attributes.Append(attrHRef);
		}

		/// <summary>
		/// Save the XML Document to a file
		/// </summary>
		/// <param name="fileName"></param>
		private void SaveDocumentToFile(string fileName)
		{
			// HTML should be perfectly Unicode
			Encoding encoding = System.Text.Encoding.Unicode;

			// Creates an XML Text Writer
			XmlTextWriter textWriter = new XmlTextWriter(fileName, encoding);

			// Renders the entire document into the file system with 
			// the given encoding.
			mDocument.WriteTo(textWriter);
			// Closing flushes the buffered output. The file is UTF-16 text with no XML
			// declaration, since the document holds none, and an existing file of the same name is
			// replaced.
			textWriter.Close();
		}

		/// <summary>
		/// Copy the stylesheet file from the application directory to the output directory
		/// </summary>
		private void CopyStyleSheets()
		{
			// The source is style1.css in CSS_DIR beside the executable. A missing source throws
			// FileNotFoundException, which in the schema path reaches the worker's catch and is
			// shown as an error.
			string styleSheet = System.Windows.Forms.Application.StartupPath + "\\" + CSS_DIR + "\\style1.css";
			// Overwrite is true, so repeated runs into the same folder succeed.
			System.IO.File.Copy(styleSheet, mSaveToDirectory + "style1.css", true);
		}

		private void DisplayStatus(string message)
		{
			// Called from the worker thread during schema publishing, and requires mStatusForm to
			// have been created.
			mStatusForm.DisplayStatus(message);
		}

		/// <summary>
		/// Export a List of Tables as HTML
		/// </summary>
		/// <param name="dt"></param>
		/// <param name="doc"></param>
		/// <param name="parentElement"></param>
		private void ExportListOfTablesAsHTMLTable(ListOfTablesDOType[] dt, XmlDocument doc, XmlElement parentElement)
		{
			// Columns get no explicit type, so DataColumn stores strings. The column names must
			// stay CATALOG, SCHEMA and TABLE_NAME, because SetTableColumnValues reads those names
			// to build the links.
			DataTable dataTable = new DataTable();
			DataColumn colCatalog = new DataColumn();
			colCatalog.ColumnName = "CATALOG";
			colCatalog.Caption = "Catalog";
									   
			DataColumn colSchema = new DataColumn();
			colSchema.ColumnName = "SCHEMA";
			colSchema.Caption = "Schema";

			DataColumn colTableName = new DataColumn();
			colTableName.ColumnName = "TABLE_NAME";
			colTableName.Caption = "Table Name";

			DataColumn colDescription = new DataColumn();
			colDescription.ColumnName = "DESCRIPTION";
			colDescription.Caption = "Description";

			dataTable.Columns.Add(colCatalog);
			dataTable.Columns.Add(colSchema);
			dataTable.Columns.Add(colTableName);
			dataTable.Columns.Add(colDescription);

			// Rows keep the owner's order. The captions set above, not the column names, become
			// the header cells.
			foreach (ListOfTablesDOType es in dt)
			{
				DataRow row = dataTable.NewRow();
				row.ItemArray = new object[] { es.CatalogName, es.SchemaName, es.TableName, es.Description };
				dataTable.Rows.Add(row);
			}

			ExportDataTableAsHTMLTable(dataTable, doc, parentElement);
		}

		/// <summary>
		/// Export a List of Indexes as HTML
		/// </summary>
		/// <param name="indexDOs"></param>
		/// <param name="mDocument"></param>
		/// <param name="mHtmlElement"></param>
		private void ExportListOfIndexesAsHTMLTable(List<IndexDO> indexDOs, XmlDocument mDocument, XmlElement mHtmlElement)
		{
			// PRIMARY and UNIQUE are string columns, so the boolean flags display as "True" or
			// "False".
			DataTable dataTable = new DataTable();
			DataColumn colCatalog = new DataColumn();
			colCatalog.ColumnName = "CATALOG";
			colCatalog.Caption = "Catalog";

			DataColumn colSchema = new DataColumn();
			colSchema.ColumnName = "SCHEMA";
			colSchema.Caption = "Schema";

			DataColumn colTableName = new DataColumn();
			colTableName.ColumnName = "TABLE_NAME";
			colTableName.Caption = "Table Name";

			DataColumn colIndexName = new DataColumn();
			colIndexName.ColumnName = "INDEX_NAME";
			colIndexName.Caption = "Index Name";

			DataColumn colPrimary = new DataColumn();
			colPrimary.ColumnName = "PRIMARY";
			colPrimary.Caption = "Primary";

			DataColumn colUnique = new DataColumn();
			colUnique.ColumnName = "UNIQUE";
			colUnique.Caption = "Unique";

			dataTable.Columns.Add(colCatalog);
			dataTable.Columns.Add(colSchema);
			dataTable.Columns.Add(colTableName);
			dataTable.Columns.Add(colIndexName);
			dataTable.Columns.Add(colPrimary);
			dataTable.Columns.Add(colUnique);

			foreach (IndexDO indexDO in indexDOs)
			{
				DataRow row = dataTable.NewRow();
				row.ItemArray = new object[] { indexDO.Catalog, indexDO.Schema, indexDO.TableName, indexDO.IndexName, indexDO.IsPrimary, indexDO.IsUnique };
				dataTable.Rows.Add(row);
			}

			ExportDataTableAsHTMLTable(dataTable, mDocument, mHtmlElement);

			// A second pass over the same list, so every per-index table follows the summary table
			// rather than being interleaved with it.
			foreach (IndexDO indexDO in indexDOs)
			{
				// A fresh table for each index, so fields from one index never carry into the
				// next.
				DataTable indxColsDT = CreateDataTableForIndexColumns();
		
				foreach (IndexField indexField in indexDO.GetIndexFields())
				{
					DataRow row = indxColsDT.NewRow();
					// Value order must match the three columns created in
					// CreateDataTableForIndexColumns. Fields appear in the order GetIndexFields
					// returns them.
					row.ItemArray = new object[] { indexField.ColumnName, indexField.OrdinalPosition, indexField.IsDescending };
					indxColsDT.Rows.Add(row);
				}

				EmitTableTitle("List of Columns in Index: " + indexDO.IndexName);
				ExportDataTableAsHTMLTable(indxColsDT, mDocument, mHtmlElement);
			}
		}

		/// <summary>
		/// Create a datatable for the index columns.
		/// This DT is used to render the index columns as HTML table
		/// </summary>
		/// <returns></returns>
		private DataTable CreateDataTableForIndexColumns()
		{
			// Builds an empty three-column table for one index's fields. Callers fill it through
			// ItemArray, so adding or reordering columns here means changing the caller's array
			// too.
			DataTable indxColsDT = new DataTable();
			DataColumn colColName = new DataColumn();
			colColName.ColumnName = "COLUMN_NAME";
			colColName.Caption = "Catalog";

			DataColumn colOrdPos = new DataColumn();
			colOrdPos.ColumnName = "ORDINAL_POSITION";
			colOrdPos.Caption = "OrdinalPosition";

			DataColumn colIsDesc = new DataColumn();
			colIsDesc.ColumnName = "IS_DESCENDING";
			colIsDesc.Caption = "Is Descending";

			indxColsDT.Columns.Add(colColName);
			indxColsDT.Columns.Add(colOrdPos);
			indxColsDT.Columns.Add(colIsDesc);
			return indxColsDT;
		}

		/// <summary>
		/// Generic function to export any ADO.Net DataTable as an HTML Table.
		/// This creates an HTML Table and renders the table column headers
		/// (which become the 1st row of the HTML table). It then reads
		/// each ADO.Net row and renders an HTML table row
		/// </summary>
		/// <param name="dt"></param>
		/// <param name="doc"></param>
		/// <param name="parentElement"></param>
		internal void ExportDataTableAsHTMLTable(DataTable dt, XmlDocument doc, XmlElement parentElement)
		{
			// A null table emits nothing, not even a header row. An empty table gives a header row
			// only.
			if (dt == null)
			{
				return;
			}

			XmlElement tableElement = doc.CreateElement("table");
			parentElement.AppendChild(tableElement);
			XmlAttribute attrClass = doc.CreateAttribute("class");
			attrClass.Value = "DataTable";
			tableElement.Attributes.Append(attrClass);

			// Generate table column headers that become the 1st row of the HTML Table
			XmlElement trElement = RenderDataTableColsAsHTML(dt, doc);
			tableElement.AppendChild(trElement);

			// Indexes dt.Columns in step with ItemArray, which lists values in column order, so
			// the callback gets the column matching each cell.
			int nColPos = 0;
			bool isOdd = true; // we will produce table with alternate colors in the rows

			foreach (DataRow row in dt.Rows)
			{
				// decide whether the row is to be rendered
				bool renderRow = BeforeRenderingRow(row); 

				// produce one HTML Table row for each DataTable row
				if (renderRow)
				{
					trElement = doc.CreateElement("tr");
					XmlAttribute attrTRClass = doc.CreateAttribute("class");
					// Parity changes only for rendered rows, so rows skipped by BeforeRenderingRow
					// do not break the alternation.
					if (isOdd)
					{
						attrTRClass.Value = "OddRow";
					}
					else
					{
						attrTRClass.Value = "EvenRow";
					}
					trElement.Attributes.Append(attrTRClass);
					isOdd = !isOdd;

					nColPos = 0;

					// produce one cell for each column in the DataRow 
					foreach (object ob in row.ItemArray)
					{
						XmlElement tdElement = doc.CreateElement("td");

						XmlAttribute attrTDClass = doc.CreateAttribute("class");
						attrTDClass.Value = "TableCell";
						tdElement.Attributes.Append(attrTDClass);

						try
						{
							string cellValue = null;
							if ((ob != null) && (ob != DBNull.Value))
							{
								// Null, DBNull and the empty string all end up with no cell value,
								// and later as the placeholder character.
								if (ob.ToString().Length > 0)
								{
									// get the DB value as string
									cellValue = ob.ToString();
								}
							}

							// give a chance to provide custom markup for the cell
							string sa = BeforeSetCellValue(dt.Columns[nColPos], row);
							// The callback runs for every cell, including empty ones, so custom
							// markup can still replace a missing value.
							if (sa == null)
							{
								// no custom markup, we can render the value ourselves
								if (cellValue != null)
								{
									// InnerXml parses the encoded text as markup. If parsing
									// fails, the catch below writes the placeholder instead of the
									// value.
									tdElement.InnerXml = Utils.HtmlEncode(cellValue);
								}
								else
								{
									// HTML tds must have indeterminate non-empty value;
									// Empty elements must be given some value - else they will lost placement
									// if yu use the Internet Explorer XML Document Renderer
									tdElement.InnerText = "\uFEFF"; // a meanigless character is fine
								}
							}
							else
							{
								// we should render the value
								tdElement.InnerXml = sa;
							}
						}
						catch (Exception)
						{
							//we write this meaningless character if we run into errors
							tdElement.InnerText = "\uFEFF"; // a meanigless character is fine
						}
						trElement.AppendChild(tdElement);

						nColPos++;
					}
					// The row is appended only after all its cells, so a row is never added to the
					// table half-built.
					tableElement.AppendChild(trElement);
				}
			}
		}

		/// <summary>
		/// Produce an HTML Table row with column captions
		/// </summary>
		/// <param name="dt"></param>
		/// <param name="doc"></param>
		/// <returns></returns>
		private static XmlElement RenderDataTableColsAsHTML(DataTable dt, XmlDocument doc)
		{
			// DataColumn.Caption falls back to ColumnName when no caption was set, so provider
			// tables get their column names as headers.
			XmlElement trElement = doc.CreateElement("tr");
			XmlAttribute attrClass = doc.CreateAttribute("class");
			attrClass.Value = "HeaderRow";
			trElement.Attributes.Append(attrClass);

			foreach (DataColumn dc in dt.Columns)
			{
				XmlElement tdElement = doc.CreateElement("td");
				tdElement.InnerText = dc.Caption;
				trElement.AppendChild(tdElement);

				XmlAttribute attrTDClass = doc.CreateAttribute("class");
				attrTDClass.Value = "HeaderCell";
				tdElement.Attributes.Append(attrTDClass);
			}
			return trElement;
		}

		/// <summary>
		/// Joins the non-blank parts with a dot and never returns null. Examples: ("Sales", "dbo")
		/// gives "Sales.dbo", (null, "dbo") gives "dbo", ("Sales", "  ") gives "Sales", and two
		/// blanks give "". The blank test trims, but the appended value keeps its own spaces.
		/// </summary>
		private string GetFullyQualifiedCatalogName(string catalog, string schema)
		{
			string fullyQualifiedName = "";

			if ((catalog != null) && (catalog.Trim().Length > 0))
			{
				fullyQualifiedName += catalog;
			}

			if ((schema != null) && (schema.Trim().Length > 0))
			{
				if (fullyQualifiedName.Length > 0)
				{
					fullyQualifiedName += ".";
				}
				fullyQualifiedName += schema;
			}

			return fullyQualifiedName;
		}

		/// <summary>
		/// Example: ("Sales", "dbo", "Orders") gives "Sales.dbo.Orders"; with catalog and schema
		/// both blank the result is "Orders". A null table name adds nothing.
		/// </summary>
		private string GetFullyQualifiedTableName(string catalog, string schema, string tableName)
		{
			string fullyQualifiedName = GetFullyQualifiedCatalogName(catalog, schema);

			if (fullyQualifiedName.Length > 0)
			{
				fullyQualifiedName += ".";
			}
			fullyQualifiedName += tableName;

			return fullyQualifiedName;
		}

		/// <summary>
		/// Renders a one-column table: a caption header, then one row per string in array order. A
		/// null array emits nothing, and a null entry shows the placeholder. Values go in as
		/// InnerText, so they are escaped on save.
		/// </summary>
		private void ExportStringArrayAsHTMLTable(string[] strings, string caption, XmlDocument doc, XmlElement parentElement)
		{
			if (strings == null)
			{
				return;
			}

			XmlElement tableElement = doc.CreateElement("table");
			parentElement.AppendChild(tableElement);
			XmlAttribute attrClass = doc.CreateAttribute("class");
			attrClass.Value = "DataTable";
			tableElement.Attributes.Append(attrClass);

			// Generate table column headers that become the 1st row of the HTML Table
			XmlElement trElement = RenderStringArrayCaptionAsHTML(caption, doc);
			tableElement.AppendChild(trElement);

			bool isOdd = true; // we will produce table with alternate colors in the rows

			foreach (string str in strings)
			{
				// produce one HTML Table row for each element in the string array
				trElement = doc.CreateElement("tr");
				XmlAttribute attrTRClass = doc.CreateAttribute("class");
				if (isOdd)
				{
					attrTRClass.Value = "OddRow";
				}
				else
				{
					attrTRClass.Value = "EvenRow";
				}
				trElement.Attributes.Append(attrTRClass);
				isOdd = !isOdd;

				XmlElement tdElement = doc.CreateElement("td");

				XmlAttribute attrTDClass = doc.CreateAttribute("class");
				attrTDClass.Value = "TableCell";
				tdElement.Attributes.Append(attrTDClass);

				if (str != null)
				{
					tdElement.InnerText = str;
				}
				else
				{
					// HTML tds must have indeterminate non-empty value;
					// Empty elements must be given some value - else they will lost placement
					// if you use the Internet Explorer XML Document Renderer
					tdElement.InnerText = "\uFEFF"; // a meanigless character is fine
				}

				trElement.AppendChild(tdElement);
				tableElement.AppendChild(trElement);
			}
		}

		/// <summary>
		/// A single header cell for the string-array table, styled like the DataTable headers.
		/// </summary>
		private XmlElement RenderStringArrayCaptionAsHTML(string caption, XmlDocument doc)
		{
			XmlElement trElement = doc.CreateElement("tr");
			XmlAttribute attrClass = doc.CreateAttribute("class");
			attrClass.Value = "HeaderRow";
			trElement.Attributes.Append(attrClass);

			XmlElement tdElement = doc.CreateElement("td");
			tdElement.InnerText = caption;
			trElement.AppendChild(tdElement);

			XmlAttribute attrTDClass = doc.CreateAttribute("class");
			attrTDClass.Value = "HeaderCell";
			tdElement.Attributes.Append(attrTDClass);

			return trElement;
		}

		/// <summary>
		/// Renders column definitions under an eight-cell header: the name cell, then the seven
		/// detail cells from EmitColumnDetails. When Tag holds a List&lt;ColumnDefinitionType&gt;,
		/// each column with a same-named entry there gets a second row with a blank name cell. That
		/// pairing is what the modified-columns page describes.
		/// </summary>
		private void ExportTableDefAsHTMLTable(TableDefinitionType tableDef, XmlDocument doc, XmlElement parentElement)
		{
			if (tableDef == null)
			{
				return;
			}

			XmlElement tableElement = doc.CreateElement("table");
			parentElement.AppendChild(tableElement);
			XmlAttribute attrClass = doc.CreateAttribute("class");
			attrClass.Value = "DataTable";
			tableElement.Attributes.Append(attrClass);

			// Generate table column headers that become the 1st row of the HTML Table
			XmlElement trElement = RenderTableDefColsAsHTML(tableDef, doc);
			tableElement.AppendChild(trElement);

			bool isOdd = true; // we will produce table with alternate colors in the rows

			List<ColumnDefinitionType> mergeDiff = null;
			if (tableDef.Tag != null)
			{
				try
				{
					// A Tag of another type makes this cast throw. The exception is caught, and
					// the table is rendered without second rows.
					mergeDiff = (List<ColumnDefinitionType>) tableDef.Tag;
				}
				catch (Exception)
				{
				}
			}
			
			foreach (ColumnDefinitionType columnDef in tableDef.ColumnDefinitions)
			{
				// produce one HTML Table row for each column definition
				trElement = doc.CreateElement("tr");
				XmlAttribute attrTRClass = doc.CreateAttribute("class");
				if (isOdd)
				{
					attrTRClass.Value = "OddRow";
				}
				else
				{
					attrTRClass.Value = "EvenRow";
				}
				trElement.Attributes.Append(attrTRClass);
				// Parity flips for main and extra rows alike, so the two rows of a pair always get
				// different row classes.
				isOdd = !isOdd;

				XmlElement tdElement = doc.CreateElement("td");

				XmlAttribute attrTDClass = doc.CreateAttribute("class");
				attrTDClass.Value = "TableCell";
				tdElement.Attributes.Append(attrTDClass);

				if (columnDef.ColumnName != null)
				{
					tdElement.InnerText = columnDef.ColumnName;
				}
				else
				{
					// HTML tds must have indeterminate non-empty value;
					// Empty elements must be given some value - else they will lost placement
					// if you use the Internet Explorer XML Document Renderer
					tdElement.InnerText = "\uFEFF"; // a meanigless character is fine
				}
				trElement.AppendChild(tdElement);
				EmitColumnDetails(columnDef, trElement);

				tableElement.AppendChild(trElement);

				// are there differences to report?
				if (mergeDiff != null)
				{
					// see if we have anything extra
					ColumnDefinitionType columnDef2 = FindColumnDefByName(mergeDiff, columnDef.ColumnName);
					if (columnDef2 != null)
					{
						// render as another row
						trElement = doc.CreateElement("tr");
						attrTRClass = doc.CreateAttribute("class");
						if (isOdd)
						{
							attrTRClass.Value = "OddRow";
						}
						else
						{
							attrTRClass.Value = "EvenRow";
						}
						trElement.Attributes.Append(attrTRClass);
						isOdd = !isOdd;

						tdElement = doc.CreateElement("td");
						attrTDClass = doc.CreateAttribute("class");
						attrTDClass.Value = "TableCell";
						tdElement.Attributes.Append(attrTDClass);

						// HTML tds must have indeterminate non-empty value;
						// Empty elements must be given some value - else they will lost placement
						// if you use the Internet Explorer XML Document Renderer
						tdElement.InnerText = "\uFEFF"; // a meanigless character is fine

						trElement.AppendChild(tdElement);
						EmitColumnDetails(columnDef2, trElement);

						tableElement.AppendChild(trElement);
					}
				} // if we have difference to report
			} // for every column definition we need to render
		}

		/// <summary>
		/// Compares names case-insensitively across the whole list. With duplicate names the last
		/// match wins, and null means no match.
		/// </summary>
		private ColumnDefinitionType FindColumnDefByName(List<ColumnDefinitionType> columnDefs, string columnName)
		{
			ColumnDefinitionType mdf = null;
			foreach (ColumnDefinitionType columnDef in columnDefs)
			{
				if (columnDef.ColumnName.ToLower() == columnName.ToLower())
				{
					mdf = columnDef;
				}
			}
			return mdf;
		}

		/// <summary>
		/// Appends seven cells in the order the header expects after the name. A size or decimal
		/// count of zero or less shows as the placeholder, e.g. MaxSize 0 for an int column. The
		/// nodes are created from mDocument, so trElement must belong to mDocument.
		/// </summary>
		private void EmitColumnDetails(ColumnDefinitionType columnDef, XmlElement trElement)
		{
			XmlElement tdElement = mDocument.CreateElement("td");
			XmlAttribute attrTDClass = mDocument.CreateAttribute("class");
			attrTDClass.Value = "TableCell";
			tdElement.Attributes.Append(attrTDClass);
			if (columnDef.DataTypeName != null)
			{
				tdElement.InnerText = columnDef.DataTypeName;
			}
			else
			{
				// HTML tds must have indeterminate non-empty value;
				// Empty elements must be given some value - else they will lost placement
				// if you use the Internet Explorer XML Document Renderer
				tdElement.InnerText = "\uFEFF"; // a meanigless character is fine
			}
			trElement.AppendChild(tdElement);

			tdElement = mDocument.CreateElement("td");
			attrTDClass = mDocument.CreateAttribute("class");
			attrTDClass.Value = "TableCell";
			tdElement.Attributes.Append(attrTDClass);
			if (columnDef.MaxSize > 0)
			{
				// A number's text parses as plain content, so setting it through InnerXml gives
				// the same cell as InnerText would.
				tdElement.InnerXml = columnDef.MaxSize.ToString();
			}
			else
			{
				// HTML tds must have indeterminate non-empty value;
				// Empty elements must be given some value - else they will lost placement
				// if you use the Internet Explorer XML Document Renderer
				tdElement.InnerText = "\uFEFF"; // a meanigless character is fine
			}
			trElement.AppendChild(tdElement);

			tdElement = mDocument.CreateElement("td");
			attrTDClass = mDocument.CreateAttribute("class");
			attrTDClass.Value = "TableCell";
			tdElement.Attributes.Append(attrTDClass);
			if (columnDef.DecimalDigits > 0)
			{
				tdElement.InnerXml = columnDef.DecimalDigits.ToString();
			}
			else
			{
				// HTML tds must have indeterminate non-empty value;
				// Empty elements must be given some value - else they will lost placement
				// if you use the Internet Explorer XML Document Renderer
				tdElement.InnerText = "\uFEFF"; // a meanigless character is fine
			}
			trElement.AppendChild(tdElement);

			tdElement = mDocument.CreateElement("td");
			attrTDClass = mDocument.CreateAttribute("class");
			attrTDClass.Value = "TableCell";
			tdElement.Attributes.Append(attrTDClass);
			// Booleans are written as "True" or "False".
			tdElement.InnerXml = columnDef.IsNullable.ToString();
			trElement.AppendChild(tdElement);

			tdElement = mDocument.CreateElement("td");
			attrTDClass = mDocument.CreateAttribute("class");
			attrTDClass.Value = "TableCell";
			tdElement.Attributes.Append(attrTDClass);
			tdElement.InnerXml = columnDef.IsIdentity.ToString();
			trElement.AppendChild(tdElement);

			tdElement = mDocument.CreateElement("td");
			attrTDClass = mDocument.CreateAttribute("class");
			attrTDClass.Value = "TableCell";
			tdElement.Attributes.Append(attrTDClass);
			if (columnDef.DefaultValue != null)
			{
				tdElement.InnerText = columnDef.DefaultValue;
			}
			else
			{
				// HTML tds must have indeterminate non-empty value;
				// Empty elements must be given some value - else they will lost placement
				// if you use the Internet Explorer XML Document Renderer
				tdElement.InnerText = "\uFEFF"; // a meanigless character is fine
			}
			trElement.AppendChild(tdElement);

			tdElement = mDocument.CreateElement("td");
			attrTDClass = mDocument.CreateAttribute("class");
			attrTDClass.Value = "TableCell";
			tdElement.Attributes.Append(attrTDClass);
			if (columnDef.Description != null)
			{
				tdElement.InnerText = columnDef.Description;
			}
			else
			{
				// HTML tds must have indeterminate non-empty value;
				// Empty elements must be given some value - else they will lost placement
				// if you use the Internet Explorer XML Document Renderer
				tdElement.InnerText = "\uFEFF"; // a meanigless character is fine
			}
			trElement.AppendChild(tdElement);
		}

		/// <summary>
		/// Header labels in the same order as the cells from ExportTableDefAsHTMLTable and
		/// EmitColumnDetails. Changing one side means changing the other.
		/// </summary>
		private XmlElement RenderTableDefColsAsHTML(TableDefinitionType tableDef, XmlDocument doc)
		{
			XmlElement trElement = doc.CreateElement("tr");
			XmlAttribute attrClass = doc.CreateAttribute("class");
			attrClass.Value = "HeaderRow";
			trElement.Attributes.Append(attrClass);

			XmlElement tdElement = doc.CreateElement("td");
			tdElement.InnerText = "Column name";
			trElement.AppendChild(tdElement);

			XmlAttribute attrTDClass = doc.CreateAttribute("class");
			attrTDClass.Value = "HeaderCell";
			tdElement.Attributes.Append(attrTDClass);

			tdElement = doc.CreateElement("td");
			tdElement.InnerText = "Data Type";
			trElement.AppendChild(tdElement);

			attrTDClass = doc.CreateAttribute("class");
			attrTDClass.Value = "HeaderCell";
			tdElement.Attributes.Append(attrTDClass);

			tdElement = doc.CreateElement("td");
			tdElement.InnerText = "Size";
			trElement.AppendChild(tdElement);

			attrTDClass = doc.CreateAttribute("class");
			attrTDClass.Value = "HeaderCell";
			tdElement.Attributes.Append(attrTDClass);

			tdElement = doc.CreateElement("td");
			tdElement.InnerText = "Decimals";
			trElement.AppendChild(tdElement);

			attrTDClass = doc.CreateAttribute("class");
			attrTDClass.Value = "HeaderCell";
			tdElement.Attributes.Append(attrTDClass);

			tdElement = doc.CreateElement("td");
			tdElement.InnerText = "Nulls Allowed?";
			trElement.AppendChild(tdElement);

			attrTDClass = doc.CreateAttribute("class");
			attrTDClass.Value = "HeaderCell";
			tdElement.Attributes.Append(attrTDClass);

			tdElement = doc.CreateElement("td");
			tdElement.InnerText = "Is Identity?";
			trElement.AppendChild(tdElement);
			attrTDClass = doc.CreateAttribute("class");
			attrTDClass.Value = "HeaderCell";
			tdElement.Attributes.Append(attrTDClass);

			tdElement = doc.CreateElement("td");
			tdElement.InnerText = "Default Value";
			trElement.AppendChild(tdElement);

			attrTDClass = doc.CreateAttribute("class");
			attrTDClass.Value = "HeaderCell";
			tdElement.Attributes.Append(attrTDClass);

			tdElement = doc.CreateElement("td");
			tdElement.InnerText = "Comments";
			trElement.AppendChild(tdElement);

			attrTDClass = doc.CreateAttribute("class");
			attrTDClass.Value = "HeaderCell";
			tdElement.Attributes.Append(attrTDClass);

			return trElement;
		}
#endregion Publish Schema Objects as HTML

#region Publish Schema Changes as HTML
		/// <summary>
		/// Writes the detail pages first and collects their bare file names, then copies the
		/// stylesheet, then writes the index linking to them. Links are emitted in the same order
		/// the arrays were filled, so the i-th link pairs with the i-th table definition. An empty
		/// category gets a sentence instead of a link. All five arrays on fsd must be non-null.
		/// </summary>
		internal void SaveSchemaDifferencesAsHTML(FindSchemaDifferences fsd, PlugInInterface baseVersionPlugInObj, string baseCatalog, string baseSchema, string laterCatalog, string laterSchema)
		{
			mDocTitle = "TorlaTra - Schema Differences";

			string tablesAddedFileName = string.Empty;
			if (fsd.TablesAdded.Length > 0)
			{
				tablesAddedFileName = PublishListOfTablesAddedAsHTML(fsd.TablesAdded);
			}

			string tablesDeletedFileName = string.Empty;
			if (fsd.TablesDeleted.Length > 0)
			{
				tablesDeletedFileName = PublishListOfTablesDeletedAsHTML(fsd.TablesDeleted);
			}

			// Each array is sized to its input and filled in the same iteration order used to emit
			// the links below.
			string[] columnsAddedFileNames = new string[fsd.ColumnsAdded.Length];
			string[] columnsModifiedFileNames = new string[fsd.ColumnsModified.Length];
			string[] columnsDeletedFileNames = new string[fsd.ColumnsDeleted.Length];

			int index = 0;
			foreach (TableDefinitionType tableDef in fsd.ColumnsAdded)
			{
				columnsAddedFileNames[index++] = PublishListOfColumnsAddedAsHTML(tableDef);
			}

			index = 0;
			foreach (TableDefinitionType tableDef in fsd.ColumnsModified)
			{
				columnsModifiedFileNames[index++] = PublishListOfColumnsModifiedAsHTML(tableDef);
			}

			index = 0;
			foreach (TableDefinitionType tableDef in fsd.ColumnsDeleted)
			{
				columnsDeletedFileNames[index++] = PublishListOfColumnsDeletedAsHTML(tableDef);
			}

			CopyStyleSheets();

			// Same name as the schema-objects index, e.g. "p_index.html", so both kinds of output
			// replace each other when they share a folder and prefix.
			string indexFileName = mSaveToDirectory + mPrefix + "index" + HTML_EXTENSION;

			// Index of Schema Differences
			InitXmlDocument();

			EmitConnectionString();

			// Uses the plug-in's own catalog and schema formatting. When that is empty, the
			// display connection string is printed instead.
			string connDetails = mOwner.GetFullyQualifiedCatalogName(laterCatalog, laterSchema);
			if ((connDetails != null) && (connDetails.Length > 0))
			{
				EmitText("Later Version Connection Details: " + connDetails);
			}
			else
			{
				EmitText("Later Version Connection Details: " + mOwner.GetConnectionStringForDisplay());
			}

			// The same choice for the base side, formatted by the base version's owner.
			connDetails = baseVersionPlugInObj.GetFullyQualifiedCatalogName(baseCatalog, baseSchema);
			if ((connDetails != null) && (connDetails.Length > 0))
			{
				EmitText("Base Connection Details: " + connDetails);
			}
			else
			{
				EmitText("Base Connection Details: " + baseVersionPlugInObj.GetConnectionStringForDisplay());
			}

			EmitTableTitle("Index of Schema Differences");

			XmlElement pElement;

			if (fsd.TablesAdded.Length > 0)
			{
				// An empty paragraph before each link acts as a line break, because EmitLink
				// appends the anchor directly under html.
				pElement = mDocument.CreateElement("p");
				mHtmlElement.AppendChild(pElement);
				EmitLink("Tables Added[" + fsd.TablesAdded.Length + "]", tablesAddedFileName);
			}
			else
			{
				EmitText("No new tables were added");
			}

			if (fsd.TablesDeleted.Length > 0)
			{
				pElement = mDocument.CreateElement("p");
				mHtmlElement.AppendChild(pElement);
				EmitLink("Tables Deleted[" + fsd.TablesDeleted.Length + "]", tablesDeletedFileName);
			}
			else
			{
				EmitText("No tables were deleted");
			}

			if (fsd.ColumnsAdded.Length > 0)
			{
				index = 0;
				foreach (TableDefinitionType tableDef in fsd.ColumnsAdded)
				{
					pElement = mDocument.CreateElement("p");
					mHtmlElement.AppendChild(pElement);
					// The target is the bare file name returned by the publisher, resolved
					// relative to this index in the same folder.
					EmitLink("Columns Added in Table: " + tableDef.TableName, columnsAddedFileNames[index++]);
				}
			}
			else
			{
				EmitText("No columns were added to any table");
			}

			if (fsd.ColumnsModified.Length > 0)
			{
				index = 0;
				foreach (TableDefinitionType tableDef in fsd.ColumnsModified)
				{
					pElement = mDocument.CreateElement("p");
					mHtmlElement.AppendChild(pElement);
					EmitLink("Columns Modified in Table: " + tableDef.TableName, columnsModifiedFileNames[index++]);
				}
			}
			else
			{
				EmitText("No columns were modified in any table");
			}

			if (fsd.ColumnsDeleted.Length > 0)
			{
				index = 0;
				foreach (TableDefinitionType tableDef in fsd.ColumnsDeleted)
				{
					pElement = mDocument.CreateElement("p");
					mHtmlElement.AppendChild(pElement);
					EmitLink("Columns Deleted from Table: " + tableDef.TableName, columnsDeletedFileNames[index++]);
				}
			}
			else
			{
				EmitText("No columns were deleted from any table");
			}

			SaveDocumentToFile(indexFileName);
		}

		/// <summary>
		/// Writes the added-tables page under a fixed name such as "p_TablesAdded.html". It returns
		/// the bare name for linking and saves to the full path.
		/// </summary>
		private string PublishListOfTablesAddedAsHTML(string[] tablesAdded)
		{
			string mainFileName = mPrefix + FN_FOR_TABLES_ADDED + HTML_EXTENSION;
			string mainFilePath = mSaveToDirectory + mainFileName;

			// List of Tables added
			InitXmlDocument();

			EmitConnectionString();

			EmitTableTitle("List of tables added");

			ExportStringArrayAsHTMLTable(tablesAdded , "List of tables added", mDocument, mHtmlElement);

			EmitDocumentCreationDate();

			SaveDocumentToFile(mainFilePath);

			return mainFileName;
		}

		/// <summary>
		/// Counterpart for deleted tables, e.g. "p_TablesDeleted.html", with the same return
		/// convention.
		/// </summary>
		private string PublishListOfTablesDeletedAsHTML(string[] tablesDeleted)
		{
			string mainFileName = mPrefix + FN_FOR_TABLES_DELETED + HTML_EXTENSION;
			string mainFilePath = mSaveToDirectory + mainFileName;

			// List of Tables deleted
			InitXmlDocument();

			EmitConnectionString();

			EmitTableTitle("List of tables deleted");

			ExportStringArrayAsHTMLTable(tablesDeleted, "List of tables deleted", mDocument, mHtmlElement);

			EmitDocumentCreationDate();

			SaveDocumentToFile(mainFilePath);

			return mainFileName;
		}

		private string PublishListOfColumnsAddedAsHTML(TableDefinitionType tableDef)
		{
			// Example: prefix "p_" and table "Orders" give "p_Columns Added_In_Orders.html". Only
			// the table name is used, so equal names in different schemas share a file.
			string mainFileName = mPrefix + FN_FOR_COLUMNS_ADDED + "_In_" + tableDef.TableName + HTML_EXTENSION;
			string mainFilePath = mSaveToDirectory + mainFileName;

			// List of Columns added
			InitXmlDocument();

			EmitConnectionString();

			EmitTableTitle("List of columns added in table: " + tableDef.TableName);

			ExportTableDefAsHTMLTable(tableDef, mDocument, mHtmlElement);

			EmitDocumentCreationDate();

			SaveDocumentToFile(mainFilePath);

			return mainFileName;
		}

		private string PublishListOfColumnsModifiedAsHTML(TableDefinitionType tableDef)
		{
			string mainFileName = mPrefix + FN_FOR_COLUMNS_MODIFIED + "_In_" + tableDef.TableName + HTML_EXTENSION;
			string mainFilePath = mSaveToDirectory + mainFileName;

			// List of Columns modified
			InitXmlDocument();

			EmitConnectionString();

			EmitTableTitle("List of columns modified in table: " + tableDef.TableName);

			// The note matches ExportTableDefAsHTMLTable, which places each column's second row,
			// taken from Tag, directly under the first.
			EmitText("For each modified column, the first row shows the current values, the second row shows the values from the base table", "ItalicRed");

			ExportTableDefAsHTMLTable(tableDef, mDocument, mHtmlElement);

			EmitDocumentCreationDate();

			SaveDocumentToFile(mainFilePath);

			return mainFileName;
		}

		private string PublishListOfColumnsDeletedAsHTML(TableDefinitionType tableDef)
		{
			// Counterpart for deleted columns, named "Columns Deleted_In_" plus the table name.
			string mainFileName = mPrefix + FN_FOR_COLUMNS_DELETED + "_In_" + tableDef.TableName + HTML_EXTENSION;
			string mainFilePath = mSaveToDirectory + mainFileName;

			// List of Columns deleted
			InitXmlDocument();

			EmitConnectionString();

			EmitTableTitle("List of columns deleted in table: " + tableDef.TableName);

			ExportTableDefAsHTMLTable(tableDef, mDocument, mHtmlElement);

			EmitDocumentCreationDate();

			SaveDocumentToFile(mainFilePath);

			return mainFileName;
		}

		/// <summary>
		/// Writes three row-difference pages for the compared table, then an index with counts and
		/// links, then the stylesheet, and returns the index path. All three DataTables must be
		/// non-null, because their row counts are read.
		/// </summary>
		internal string EmitTableDifferences(PlugInInterface baseOwner, TableDefinitionType baseTable, PlugInInterface ownerBeingCompared, TableDefinitionType tableBeingCompared, DataTable dtNewRows, DataTable dtModifiedRows, DataTable dtDeletedRows)
		{
			// Page names come from the compared table. The base table appears only in the header
			// text of the index.
			string fileNameNewRows = EmitNewRows(ownerBeingCompared, tableBeingCompared.Catalog, tableBeingCompared.Schema, tableBeingCompared.TableName, dtNewRows);

			string fileNameModifiedRows = EmitModifiedRows(ownerBeingCompared, tableBeingCompared.Catalog, tableBeingCompared.Schema, tableBeingCompared.TableName, dtModifiedRows);

			string fileNameDeletedRows = EmitDeletedRows(ownerBeingCompared, tableBeingCompared.Catalog, tableBeingCompared.Schema, tableBeingCompared.TableName, dtDeletedRows);

			string mainFileName = mSaveToDirectory + "\\index.html";

			// Main file
			HTMLGenerator xmlMergeDeltaPage1 = new HTMLGenerator(ownerBeingCompared, mSaveToDirectory, null);
			xmlMergeDeltaPage1.DocTitle = "Differences between selected tables";
			InitXmlDocument();
			EmitConnectionString();
			EmitText("Table Compared with Base: " + ownerBeingCompared.GetFullyQualifiedTableName(tableBeingCompared.Catalog, tableBeingCompared.Schema, tableBeingCompared.TableName));
			EmitText("Reference/Base Table : " + baseOwner.GetFullyQualifiedTableName(baseTable.Catalog, baseTable.Schema, baseTable.TableName));
			// Link to rows added
			XmlElement trElement = this.mDocument.CreateElement("p");
			this.mHtmlElement.AppendChild(trElement);
			// Targets are the full paths returned by the Emit*Rows methods, not bare names.
			EmitLink("Rows Added [" + dtNewRows.Rows.Count + "]", fileNameNewRows);
			 
			// Link to rows modified
			trElement = this.mDocument.CreateElement("p");
			this.mHtmlElement.AppendChild(trElement);
			// Modified rows arrive as pairs, compared then base, so the count is halved. Example:
			// 6 rows give 3, and 7 also give 3 by integer division.
			EmitLink("Rows Modified [" + (dtModifiedRows.Rows.Count / 2) + "]", fileNameModifiedRows);

			// Link to rows deleted
			trElement = this.mDocument.CreateElement("p");
			this.mHtmlElement.AppendChild(trElement);
			EmitLink("Rows Deleted [" + dtDeletedRows.Rows.Count + "]", fileNameDeletedRows);

			EmitDocumentCreationDate();
			SaveDocumentToFile(mainFileName);

			CopyStyleSheets();

			return mainFileName;
		}

		/// <summary>
		/// The file name uses the bare table name, e.g. "Orders_RowsAdded.html". Catalog and schema
		/// affect only the title, formatted by the given owner.
		/// </summary>
		private string EmitNewRows(PlugInInterface owner, string catalog, string schema, string tableName, DataTable dataTable)
		{
			string title = owner.GetFullyQualifiedTableName(catalog, schema, tableName);
			string fileName = mSaveToDirectory + "\\" + tableName + "_RowsAdded.html";

			InitXmlDocument();

			EmitConnectionString();

			EmitTableTitle("New Rows Added to Table: " + title);

			ExportDataTableAsHTMLTable(dataTable, mDocument, mHtmlElement);

			EmitDocumentCreationDate();
			SaveDocumentToFile(fileName);

			return fileName;
		}

		private string EmitModifiedRows(PlugInInterface owner, string catalog, string schema, string tableName, DataTable dataTable)
		{
			string title = owner.GetFullyQualifiedTableName(catalog, schema, tableName);
			// Named "_RowsModified.html" after the table. The page shows the DataTable as given,
			// so the pair order comes from whoever built it.
			string fileName = mSaveToDirectory + "\\" + tableName + "_RowsModified.html";

			InitXmlDocument();

			EmitConnectionString();

			EmitTableTitle("Rows modified in Table: " + title);

			EmitText("Every difference is shown as a pair of rows. The first one is from the table that is being compared, the next one is from the base/reference table", "ItalicRed");

			ExportDataTableAsHTMLTable(dataTable, mDocument, mHtmlElement);

			EmitDocumentCreationDate();
			SaveDocumentToFile(fileName);

			return fileName;
		}

		private string EmitDeletedRows(PlugInInterface owner, string catalog, string schema, string tableName, DataTable dataTable)
		{
			string title = owner.GetFullyQualifiedTableName(catalog, schema, tableName);
			// Named "_RowsDeleted.html"; the deleted rows are rendered as given, with the default
			// cell handling.
			string fileName = mSaveToDirectory + "\\" + tableName + "_RowsDeleted.html";

			InitXmlDocument();

			EmitConnectionString();

			EmitTableTitle("Rows Deleted From Table: " + title);

			ExportDataTableAsHTMLTable(dataTable, mDocument, mHtmlElement);

			EmitDocumentCreationDate();
			SaveDocumentToFile(fileName);

			return fileName;
		}
#endregion Publish Schema Changes as HTML

		/// <summary>
		/// Convert a TableDefinition object to a DataTable
		/// </summary>
		/// <param name="tableDef"></param>
		/// <returns></returns>
		private DataTable ConvertTableDefToDataTable(TableDefinitionType tableDef)
		{
			// Column order here is the cell order on the column page, and Sno holds
			// OrdinalPosition. Example: type "decimal" with MaxSize 10 and DecimalDigits 2 gives
			// "decimal (10,2)". MaxSize 10 with DecimalDigits 0 gives "varchar (10)". MaxSize 0
			// gives the type name followed by a space, with decimals ignored.
			DataTable dt = new DataTable();
			DataColumn col;
			col = new DataColumn("Sno", typeof(Int32));
			DataColumn col1 = new DataColumn("Column Name", typeof(String));
			DataColumn col2 = new DataColumn("Data Type & Size", typeof(String));
			DataColumn col3 = new DataColumn("Nullable?", typeof(String));
			DataColumn col4 = new DataColumn("Is Identity?", typeof(String));
			DataColumn col5 = new DataColumn("Default Value", typeof(String));
			DataColumn col6 = new DataColumn("Comments", typeof(String));
			dt.Columns.Add(col);
			dt.Columns.Add(col1);
			dt.Columns.Add(col2);
			dt.Columns.Add(col3);
			dt.Columns.Add(col4);
			dt.Columns.Add(col5);
			dt.Columns.Add(col6);

			foreach (ColumnDefinitionType colDef in tableDef.ColumnDefinitions)
			{
				DataRow row = dt.NewRow();
				string dataTypeAndSize = string.Empty;
				if (colDef.MaxSize > 0)
				{
					if (colDef.DecimalDigits > 0)
					{
						dataTypeAndSize += "(" + colDef.MaxSize + "," + colDef.DecimalDigits + ")";
					}
					else
					{
						dataTypeAndSize += "(" + colDef.MaxSize + ")";
					}
				}
				row[0] = colDef.OrdinalPosition;
				row[1] = colDef.ColumnName;
				row[2] = colDef.DataTypeName + " " + dataTypeAndSize;
				// Written into string-typed columns, so the flags display as "True" or "False".
				row[3] = colDef.IsNullable;
				row[4] = colDef.IsIdentity;
				row[5] = colDef.DefaultValue;
				row[6] = colDef.Description;
				dt.Rows.Add(row);
			}
			return dt;
		}

		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion
	}
}
