/*
 * Supplies the title, opening message and input check for a dialog that changes the current
 * repository's password, reading the repository's title, UNC path and GUID from GlobalData.
 * ValidateData returns null when the two entries agree, otherwise an ErrorType holding a message
 * and the control to flag. UpdatePassword writes the new password through the local system
 * database manager.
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
    /// Interaction logic for ChangeRepositoryPasswordUserControl.xaml
    /// </summary>
    public partial class ChangeRepositoryPasswordUserControl : RenneLorUserControl
    {
        public ChangeRepositoryPasswordUserControl()
        {
            this.InitializeComponent();
        }

        public override string GetTitle()
        {
            return "Change Repository Password";
        }

        public override string GetInitialMessage()
        {
            return "You are changing your account password for the repository:\n\r'" + GlobalData.RepositoryTitle + "'\n\r hosted on \n\r'" + GlobalData.RepositoryUNCPath + "'";
        }

        public override ErrorType ValidateData()
        {
            // Entries are compared after trimming, so "  abc" and "abc " count as a match; when
            // both boxes are empty or whitespace, no branch returns an error and the result is
            // null.
            if (String.IsNullOrEmpty(this.txtPassword.Password.Trim()))
            {
                // A blank first box with a filled second box counts as a mismatch; every error
                // here flags txtPassword, never the second box.
                if(!String.IsNullOrEmpty(this.txtPassword2.Password.Trim()))
                    return new ErrorType("Passwords entered do not match", this.txtPassword);
            }
            else
            {
                if (String.IsNullOrEmpty(this.txtPassword2.Password.Trim()))
                    return new ErrorType("Passwords entered do not match", this.txtPassword);

                if (!this.txtPassword.Password.Trim().Equals(this.txtPassword2.Password.Trim()))
                    return new ErrorType("Passwords entered do not match", this.txtPassword);
            }

            return null;
        }

        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Puts the cursor in the first password box once the control has loaded.
            this.txtPassword.Focus();
        }

        private void UpdatePassword()
        { 
            // Passes the password as typed, without trimming, keyed by the current repository's
            // GUID.
            GlobalData.LocalSysDbManager.UpdateRepositoryPassword(GlobalData.RepositoryGuid, this.txtPassword.Password);
        }

    }//Class
}//Namespace
