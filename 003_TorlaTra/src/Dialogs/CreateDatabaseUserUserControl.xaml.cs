/*
 * Supplies the title, opening message and input checks for a dialog that collects a new database
 * user name and password. The entered values are read back through the UserName and Password
 * properties. ValidateData returns null when every check passes, otherwise the ErrorType of the
 * first failing check, with a message and the control to flag.
 */
using System;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using TorlaTra.Public;
using TorlaTra.DataObjects;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for CreateDatabaseUserUserControl.xaml
    /// </summary>
    public partial class CreateDatabaseUserUserControl : RenneLorUserControl
    {
        public CreateDatabaseUserUserControl()
        {
            this.InitializeComponent();
        }

        public override string GetTitle()
        {
            return "Create Repository User";
        }

        public override string GetInitialMessage()
        {
            return "Use this form to Create a new database user/schema";
        }

        public override ErrorType ValidateData()
        {
            // Checks run in order and stop at the first failure; because of Trim, a name made only
            // of spaces is rejected.
            if (String.IsNullOrEmpty(this.txtUserName.Text.Trim()))
                return new ErrorType("User name must be entered", this.txtUserName);

            if (String.IsNullOrEmpty(this.txtPassword.Password.Trim()))
                return new ErrorType("Password must be entered", this.txtPassword);

            // An empty confirmation is reported as a mismatch and flags the confirmation box,
            // while a differing confirmation flags the password box.
            if (String.IsNullOrEmpty(this.txtConfirmPassword.Password.Trim()))
                return new ErrorType("Passwords entered do not match", this.txtConfirmPassword);

            // The comparison uses trimmed values, so "pw " and "pw" pass.
            if (!this.txtPassword.Password.Trim().Equals(this.txtConfirmPassword.Password.Trim()))
                return new ErrorType("Passwords entered do not match", this.txtPassword);

            return null;
        }

        public String UserName
        {
            get
            {
                // Returns the raw text with any surrounding spaces kept, even though validation
                // looked at the trimmed value.
                return this.txtUserName.Text;
            }
        }

        public String Password
        {
            get
            {
                // Returns the password as typed, without trimming.
                return this.txtPassword.Password;
            }
        }

        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Puts the cursor in the user name box once the control has loaded.
            this.txtUserName.Focus();
        }

    }//Class
}//Namespace
