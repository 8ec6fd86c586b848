using System;
using System.Windows;
using System.Windows.Controls;

namespace RenneLorMySqlPlugIn
{
    /// <summary>
    /// Interaction logic for CreateConnectionUserControl.xaml
    /// </summary>
    public partial class CreateConnectionUserControl : UserControl
    {
        private const string DEFAULT_MYSQL_PORT_NUMBER = "3306";

        public CreateConnectionUserControl()
        {
            InitializeComponent();
            // Defaults the server to the local host name; the user may overwrite it.
            txtComputerName.Text = System.Net.Dns.GetHostName();
        }

        /// <summary>
        /// Reads the 4 input fields on the Form and creates a Connection paramater object and then 
        /// uses it to create a Db Manager object, if those steps are successful, a reference to
        /// the Db Manager object is returned.  Otherwise null is returned and the error paramenter
        /// is filled with an error message.
        /// </summary>
        /// <param name="error">Set when the Db Manager could not connect.</param>
        /// <param name="connectionParams">The connection parameters, set on success.</param>
        /// <param name="useableAsPublic">Always true.</param>
        /// <returns>The Db Manager object, or null on failure.</returns>
        internal MySqlServerDbManager Validate(out TorlaTra.Public.ErrorType error,
                                               out Solvofen.Shared.ConnectionParamsType connectionParams,
                                               out bool useableAsPublic)
        {
            // initialize the output parms
            error = null;
            connectionParams = null;
            // Set unconditionally: every connection made by this control is reported as usable as
            // public.
            useableAsPublic = true;

            Solvofen.Shared.ConnectionParamsType cp = CreateConnectionParams();

            MySqlServerDbManager dbm = CreateDbManager(cp, out error);
            // On failure connectionParams stays null, so callers get either both results or
            // neither.
            if (error != null)
                return null;

            connectionParams = cp;
            return dbm;
        }

        private Solvofen.Shared.ConnectionParamsType CreateConnectionParams()
        {
            Solvofen.Shared.ConnectionParamsType cp;

            // create the object
            cp = new Solvofen.Shared.ConnectionParamsType(Solvofen.Shared.DataSourceEnumType.MySql);

            cp.ServerName = txtComputerName.Text;

            // A blank or whitespace-only port falls back to 3306; any other text is passed on
            // unvalidated.
            if (string.IsNullOrEmpty(txtPortNbr.Text.Trim()))
            {
                cp.ServerPort = DEFAULT_MYSQL_PORT_NUMBER;
            }
            else
            {
                cp.ServerPort = txtPortNbr.Text.Trim();
            }

            cp.LoginId = txtUserId.Text.Trim();
            // Leading and trailing spaces are stripped from the password as well, so a password
            // that really begins or ends with a space cannot be entered.
            cp.Password = txtPassword.Password.Trim();


            // build the connection string
            cp.ConnectionString = PlugInImpl.GetConnectionString(cp, false);
            // The second string is built with the display flag set, kept apart from the one used
            // to connect.
            cp.ConnectionStringForDisplay = PlugInImpl.GetConnectionString(cp, true);
            // A fresh GUID on every call, so validating the same inputs twice yields two distinct
            // connections.
            cp.ConnectionGuid = Guid.NewGuid().ToString();

            return cp;
        }

        internal static MySqlServerDbManager CreateDbManager(Solvofen.Shared.ConnectionParamsType cp,
                                                             out TorlaTra.Public.ErrorType error)
        {
            // initialize the output parms
            error = null;

            // create theo object
            MySqlServerDbManager dbm = new MySqlServerDbManager(cp);

            // try to open a connection
            MySql.Data.MySqlClient.MySqlConnection connection = (MySql.Data.MySqlClient.MySqlConnection)dbm.GetConnection();
            // A null connection is the only failure signal checked here; the reason is read from
            // dbm.LastErrorMessage instead of an exception.
            if (connection == null)
            {
                error = new TorlaTra.Public.ErrorType(dbm.LastErrorMessage);
                return null;
            }
            // Only the connectivity check needs this connection, so it is closed right away; a
            // later connection comes from dbm itself.
            connection.Close();

            // if we got here, it is good
            return dbm;
        }
    }
}
