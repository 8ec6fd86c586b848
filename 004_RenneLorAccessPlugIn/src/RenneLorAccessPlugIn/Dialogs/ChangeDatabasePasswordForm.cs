/*
 * Places a ChangeDatabasePasswordUserControl, built for the given plug-in, inside a BaseDialog and
 * passes on the dialog's result.
 */
using TorlaTra.Dialogs;
using System;
using System.Windows;

namespace RenneLorAccessPlugIn.Dialogs
{
    /// <summary>
    /// Displays a change subordinate form
    /// </summary>
    internal class ChangeDatabasePasswordForm
    {
        /// <summary>
        /// Created once in the constructor, so repeated ShowDialog calls on one form reuse this
        /// same dialog.
        /// </summary>
        BaseDialog baseDialog;

        internal ChangeDatabasePasswordForm(PlugInImpl owner)
        {
            baseDialog = new BaseDialog(new ChangeDatabasePasswordUserControl(owner));
        }

        internal Nullable<bool> ShowDialog()
        {
            return baseDialog.ShowDialog();
        }

    }
}
