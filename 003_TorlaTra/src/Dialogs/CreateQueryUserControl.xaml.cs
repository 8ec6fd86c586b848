/*
 * Lets a user create or edit a named SQL query, starting from a QueryDOType that the constructor
 * creates when none is given. Verify Only, Save Only and ValidateData each run part of one
 * pipeline. ValidateInputs checks the three text boxes. VerifyQuery builds a QueryData from them
 * and runs it through GlobalData.CurrentOwner. SaveQuery deletes any record with the same guid and
 * adds it again, putting back the snapshot taken at construction if the add fails. Messages go to
 * the parent dialog, which is read from Tag in Loaded, so the handlers need Loaded to have run
 * first.
 */
using System;
using System.Windows.Forms;
using TorlaTra.DataObjects;
using TorlaTra.Public;
using Button = System.Windows.Controls.Button;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for CreateQueryUserControl.xaml
    /// </summary>
    public partial class CreateQueryUserControl : RenneLorUserControl
    {
        /// <summary>
        /// Null until CreateQueryUserControl_Loaded reads it from Tag; every ShowMessage call
        /// depends on it.
        /// </summary>
        CreateQueryDLG parentForm;
        /// <summary>
        /// True when the query had no guid; it only chooses the title text.
        /// </summary>
        bool inCreateMode;
        /// <summary>
        /// Values as they were at construction; SaveQuery re-adds these if replacing an existing
        /// query fails.
        /// </summary>
        QueryDOType storedQuery;

        public QueryDOType queryDO { get; set; }

        public CreateQueryUserControl(QueryDOType queryDO)
        {
            InitializeComponent();
            if(queryDO == null)
            {
                this.queryDO = new QueryDOType();
            }
            else
            {
                this.queryDO = queryDO;
            }
            if(string.IsNullOrEmpty(this.queryDO.QueryGuid))  inCreateMode = true;
            else inCreateMode = false;
            // Taken before DataContext is set, so the copy holds the starting values rather than a
            // shared reference.
            storedQuery = CopyQuery(this.queryDO);

            DataContext = this.queryDO;
        }

        /// <summary>
        /// Field-by-field copy of all seven properties into a new object.
        /// </summary>
        private static QueryDOType CopyQuery(QueryDOType source)
        {
            return new QueryDOType
                       {
                           QueryGuid = source.QueryGuid,
                           Title = source.Title,
                           Description = source.Description,
                           SQLCmd = source.SQLCmd,
                           ConnectionGuid = source.ConnectionGuid,
                           CatalogName = source.CatalogName,
                           SchemaName = source.SchemaName
                       };
        }

        public override string GetTitle()
        {
            return inCreateMode ? "Create Query" : "Edit Query";
        }

        public override string GetInitialMessage()
        {
            return "A Query is any executable SQL statement stored under a given name. \n\rQueries are public entities and are thus, visible to all repository users.";
        }

        /// <summary>
        /// Reads only existingButtons[0] and [1], so at least two must be passed; they keep
        /// whatever handlers the parent gave them. The result is ordered Verify Only, Save Only,
        /// Verify &amp; Save, Cancel, Help.
        /// </summary>
        public override Button[] GetButtons(Button[] existingButtons)
        {
            var buttons = new Button[5];
            var verifyOnlyBtn = CreateDefaultButton();
            verifyOnlyBtn.Content = "Verify Only";
            verifyOnlyBtn.Click += verifyOnlyBtn_Click;

            var saveOnlyBtn = CreateDefaultButton();
            saveOnlyBtn.Content = "Save Only";
            saveOnlyBtn.Click += saveOnlyBtn_Click;

            var verifyAndSaveBtn = existingButtons[0];
            verifyAndSaveBtn.Content = "Verify & Save";
            SetButtonDefaults(verifyAndSaveBtn);

            var cancelBtn = existingButtons[1];
            SetButtonDefaults(cancelBtn);

            var helpBtn = CreateDefaultButton();
            helpBtn.Content = "Help";
            helpBtn.Click += help_Click;

            buttons[0] = verifyOnlyBtn;
            buttons[1] = saveOnlyBtn;
            buttons[2] = verifyAndSaveBtn;
            buttons[3] = cancelBtn;
            buttons[4] = helpBtn;

             
            return buttons;
        }

        /// <summary>
        /// Validates, then executes, but never saves or closes; the success message comes from
        /// VerifyQuery itself.
        /// </summary>
        void verifyOnlyBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ErrorType error = ValidateInputs();
            if(error != null)
            {
                parentForm.ShowMessage(error.Message, MessageType.Error);
                return;
            }
            error = VerifyQuery();

            if(error != null)
            {
                parentForm.ShowMessage(error.Message, MessageType.Error);
                return;
            }
        }

        void saveOnlyBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ErrorType error = ValidateInputs();
            if(error != null)
            {
                parentForm.ShowMessage(error.Message, MessageType.Error);
                return;
            }
            error = SaveQuery();

            if(error != null)
            {
                parentForm.ShowMessage(error.Message, MessageType.Error);
                return;
            }
            // Reached only after a successful save; a failed save leaves the dialog open with the
            // error shown.
            parentForm.DialogResult = true;
        }

        /// <summary>
        /// Full Verify &amp; Save path: stops at the first error, so a query that fails to run is
        /// never saved; null means it was saved.
        /// </summary>
        public override ErrorType ValidateData()
        {
            ErrorType error = ValidateInputs();
            if(error != null)
            {
                return error;
            }
            error = VerifyQuery();
            if(error != null)
            {
                return error;
            }
            return SaveQuery();
        }

        /// <summary>
        /// Parameter-name errors are returned unprefixed. Execution errors, whether on qd, on
        /// SQLStatementExecuted or thrown, get the "Query execution failed" prefix. Exceptions
        /// inside the try become an ErrorType instead of escaping.
        /// </summary>
        private ErrorType VerifyQuery()
        {
            ErrorType error = null;
            QueryData qd = GetQueryData();

            try
            {
                qd.ExtractQueryParameterNames();
                if(!string.IsNullOrEmpty(qd.ErrorMessage))
                {
                    return new ErrorType(qd.ErrorMessage);
                }
                GlobalData.CurrentOwner.ExecuteQuery(qd);
                if(!string.IsNullOrEmpty(qd.ErrorMessage))
                {
                    error = new ErrorType(string.Format("Query execution failed with error message: {0}", qd.ErrorMessage));
                }
                else if(!string.IsNullOrEmpty(qd.SQLStatementExecuted.ErrorMessage))
                {
                    error = new ErrorType(string.Format("Query execution failed with error message: {0}", qd.SQLStatementExecuted.ErrorMessage));
                }
                else
                {
                    // Shown only when both the query and the executed statement report no error
                    // message.
                    parentForm.ShowMessage("Verification Succesful", MessageType.Success);
                }
            }
            catch(Exception ex)
            {
                error = new ErrorType(string.Format("Query execution failed with error message: {0}", ex.Message));
            }
            return error;
        }

        /// <summary>
        /// Turns the bool result into the ErrorType convention: null on success, a generic message
        /// on failure.
        /// </summary>
        private ErrorType SaveQuery()
        {
            QueryData qd = GetQueryData();
            if(SaveQuery(qd))
            {
                parentForm.ShowMessage("Query successfully saved", MessageType.Success);
                return null;
            }
            else
            {
                return new ErrorType("Query could not be saved");
            }
        }

        /// <summary>
        /// Replaces by delete-then-add. A blank or whitespace guid gets a fresh one and nothing to
        /// restore. Otherwise the construction snapshot is kept, so if guid X is deleted and
        /// AddQuery returns false or throws, the finally block re-adds the old X record.
        /// </summary>
        private bool SaveQuery(QueryData qd)
        {
            QueryDOType previous = null;
            if(qd.QueryGuid == null || qd.QueryGuid.Trim().Length == 0)
            {
                qd.QueryGuid = Guid.NewGuid().ToString();
            }
            else
            {
                previous = storedQuery;
                GlobalData.DbManager.DeleteQuery(qd.QueryGuid);
            }

             GlobalData.FindPlugInDO(GlobalData.CurrentOwner);
             // SQL text comes from the text box, and the connection comes from the current owner
             // rather than from the original query.
             var query = new QueryDOType
                             {
                                 QueryGuid = qd.QueryGuid,
                                 Title = qd.Title,
                                 Description = qd.Description,
                                 SQLCmd = qd.SqlStatement,
                                 ConnectionGuid = GlobalData.CurrentOwner.GetConnectionGuid(),
                                 CatalogName = qd.Catalog,
                                 SchemaName = qd.Schema
                             };
            bool added = false;
            try
            {
                added = GlobalData.DbManager.AddQuery(query);
            }
            finally
            {
                // Runs on failure and on exceptions; a thrown exception still propagates after the
                // restore.
                if(!added && previous != null) GlobalData.DbManager.AddQuery(previous);
            }
            return added;
        }

        private void help_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Path is built from the Windows Forms startup folder, which is why
            // System.Windows.Forms is imported.
            string helpFile = Application.StartupPath + "\\Help\\Creating Parameterized Queries.html";
            var frm = new DisplayHelpForm(helpFile);
            frm.Show();
        }

        /// <summary>
        /// Checks title, then description, then SQL, returning only the first failure, so one
        /// message is shown at a time.
        /// </summary>
        internal ErrorType ValidateInputs()
        {
            ErrorType error = null;
            error = ValidateTitle();
            if(error != null)  return error;

            error = ValidateDescription();
            if(error != null) return error;

            return error = ValidateSQLStatement();
        }

        internal ErrorType ValidateTitle()
        {
            ErrorType error = null;
            // Trimmed first, so whitespace-only text counts as empty; the text box is passed to
            // ErrorType with the message.
            if(string.IsNullOrEmpty(txtTitle.Text.Trim()))
            {
                error = new ErrorType("You must enter a unique title for the query", txtTitle);
                return error;
            }
            if(txtTitle.Text.Trim().Contains(";"))
            {
                error = new ErrorType("Title must not contain a semi-colon", txtTitle);
                return error;
            }
            return error;
        }

        internal ErrorType ValidateDescription()
        {
            ErrorType error = null;
            if(string.IsNullOrEmpty(txtDescription.Text.Trim()))
            {
                error = new ErrorType("You must enter a desciption for the query", txtDescription);
                return error;
            }
            if(txtDescription.Text.Trim().Contains(";"))
            {
                error = new ErrorType("Description must not contain a semi-colon", txtDescription);
                return error;
            }
            return error;
        }

        internal ErrorType ValidateSQLStatement()
        {
            ErrorType error = null;
            if(string.IsNullOrEmpty(txtSQLStatement.Text.Trim()))
            {
                error = new ErrorType("You must enter the SQL Statement for the query", txtSQLStatement);
                return error;
            }
            // Any semicolon is rejected, even a trailing one: "SELECT 1;" fails because Trim
            // removes only whitespace.
            if(txtSQLStatement.Text.Trim().Contains(";"))
            {
                error = new ErrorType("SQL Statement must not contain a semi-colon", txtSQLStatement);
                return error;
            }
            return error;
        }

        private void CreateQueryUserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Tag must hold a CreateQueryDLG, or this cast throws.
            parentForm = (CreateQueryDLG)Tag;
            txtTitle.Focus();
        }

        /// <summary>
        /// Guid, catalog and schema come from the bound queryDO. Title, description and SQL come
        /// untrimmed from the text boxes, and the connection comes from the current owner.
        /// </summary>
        private QueryData GetQueryData()
        {
            return new QueryData
                       {
                           QueryGuid = queryDO.QueryGuid,
                           ConnectionGuid = GlobalData.CurrentOwner.GetConnectionGuid(),
                           Catalog = queryDO.CatalogName,
                           Schema = queryDO.SchemaName,
                           Title = txtTitle.Text,
                           Description = txtDescription.Text,
                           SqlStatement = txtSQLStatement.Text
                       };
        }
    }
}
