/*
 * Shows compaction progress in a BaseDialog that wraps a CompactDatabaseStatusUserControl. Callers
 * can update two message lines and enable closing while their own work continues. Each update
 * writes to the control and then calls Utils.DoEvents.
 */
using System.Windows;
using TorlaTra.Dialogs;
using TorlaTra.Public;

namespace RenneLorAccessPlugIn.Dialogs {
    internal class CompactDatabaseStatusForm {
        
        private BaseDialog baseDialog;

        internal CompactDatabaseStatusForm() {
            this.baseDialog = new BaseDialog(new CompactDatabaseStatusUserControl());
            // Setting the same minimum and maximum fixes the width at 500.
            this.baseDialog.MaxWidth = 500;
            this.baseDialog.MinWidth = 500;
        }

        internal void Show() {
            Utils.DoEvents();
            this.baseDialog.Show();
        }

        internal void UpdateLayout() {
            this.baseDialog.UpdateLayout();
        }

        /// <summary>
        /// Each setter casts UserControl back to the control type created in the constructor.
        /// </summary>
        internal void SetMessage1(string message) {
            ((CompactDatabaseStatusUserControl)this.baseDialog.UserControl).txtMessage1.Text = message;
            Utils.DoEvents();
        }

        internal void SetMessage2(string message) {
            ((CompactDatabaseStatusUserControl)this.baseDialog.UserControl).txtMessage2.Text = message;
            Utils.DoEvents();
        }

        internal void EnableCloseButton() {
            ((CompactDatabaseStatusUserControl)this.baseDialog.UserControl).EnableCloseButton();
            Utils.DoEvents();
        }

    }
}
