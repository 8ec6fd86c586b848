/*
 * Lets the user enter the old password and the new one twice, and changes the Access database
 * password inside ValidateData. The title, message and relabeled button come from the overrides.
 * The Loaded handler stores the hosting BaseDialog from Tag so that a success message can be shown
 * there. A null ErrorType means success.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TorlaTra.Dialogs;
using TorlaTra.Public;

namespace RenneLorAccessPlugIn.Dialogs {
    /// <summary>
    /// Interaction logic for ChangeDatabasePasswordUserControl.xaml
    /// </summary>
    public partial class ChangeDatabasePasswordUserControl : RenneLorUserControl {
        
        private PlugInImpl owner;
        private BaseDialog parentDialog;

        /// <summary>
        /// Keeps the plug-in so ValidateData can reach its DbManager; parentDialog stays null until
        /// the Loaded handler runs.
        /// </summary>
        public ChangeDatabasePasswordUserControl(PlugInImpl owner) {
            this.InitializeComponent();
            this.owner = owner;
        }

        public override string GetInitialMessage() {
            return "Use this form to set / reset your Microsoft Access database password. \nOnce your password change is successful, the connection will close. \nIf this database is shared with other users, \nensure that you inform them of the password change!";
        }

        public override string GetTitle() {
            return "Change Database Password";
        }

        public override Button[] GetButtons(Button[] existingButtons) {
            // Relabels the first of the host's buttons, so the array must hold at least one.
            existingButtons[0].Content = "Change Password";
            return existingButtons;
        }

        public override ErrorType ValidateData() {
            ErrorType result = null;

            // A mismatch returns before any database call and points the error at the first
            // new-password box.
            if (this.txtNewPwd.Password != this.txtPwd2.Password) {
                result = new ErrorType("New Passwords do not match", this.txtNewPwd);
                return result;
            }

            try {
                
                // The new password is passed first and the old one second. Any exception thrown
                // here becomes an ErrorType that carries only its message.
                this.owner.DbManager.ChangePassword(this.txtNewPwd.Password, this.txtOldPwd.Password);
                this.parentDialog.ShowMessage("Password successfully set / reset", MessageType.Info);
               
            } catch (Exception e) {
                
                result = new ErrorType(e.Message);
            }

            return result;            
        }

        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e) {
            // Tag is expected to hold the hosting BaseDialog; any other non-null value makes this
            // cast throw.
            this.parentDialog = (BaseDialog)this.Tag;
        }
    }
}
