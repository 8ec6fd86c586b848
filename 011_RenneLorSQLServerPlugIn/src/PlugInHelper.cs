/*
 * Wraps the owner's DbManager operations (server details, attach, detach, backup and restore) in
 * the dialogs they need, and keeps exceptions from leaving these methods. Each operation reads
 * owner.DbManager at call time, so the owner must have a manager in place before any of them runs.
 * Failures are ignored, turned into a false result, or shown to the user as an error message.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using System.Windows.Controls;
using System.Windows;
using System.Windows.Forms;
using TorlaTra.Public;
using TorlaTra.Dialogs;

namespace RenneLorSQLServerPlugIn
{
    class PlugInHelper
    {
        PlugInImpl owner = null;
        internal PlugInHelper(PlugInImpl owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Any exception, including one from a missing manager, is swallowed and nothing is shown.
        /// </summary>
        private void ServerDetailsButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var serverDetails = owner.DbManager.GetServerDetails();
                DbxFrameworkImpl.Instace.ShowDataInGrid(serverDetails, "Server Details");
            }
            catch (Exception)
            {
                // handled
            }
        }
        private void AttachDatabaseButton_Click(object sender, RoutedEventArgs e)
        {
            this.AttachDatabase();
        }
       internal bool AttachDatabase()
        {
            try
            {
                AttachDatabaseForm frm = new AttachDatabaseForm();
                var dr = frm.ShowDialog();
                // ShowDialog returns a nullable bool; false and null both count as cancel, so
                // nothing is attached.
                if (dr == false || dr == null)
                {
                    return false;
                }
                return owner.DbManager.AttachDatabase(frm.DatabaseName, frm.DatabasePathName, frm.DatabaseLogPathName);
            }
            catch (Exception)
            {
                // handled
            }
            // Reached only when an exception was caught.
            return false;
            
        }
        internal bool DetachDatabase(string databaseName)
        {
            try
            {
               // Returns the manager's result, or false if it throws.
               return owner.DbManager.DetachDatabase(databaseName);
            }
            catch (Exception)
            {
                // handled
            }
            return false;
           
        }
        internal void BackupDatabase(string databaseName)
        {
            try
            {
                string fileName = this.GetFileName(false);
                // An empty name means the file dialog was cancelled.
                if (string.IsNullOrEmpty(fileName)) return; ;

                StatusDLG.Instance.ShowCloseButton = true;
                StatusDLG.Instance.Show();
                StatusDLG.Instance.Message = "Backing up database: " + databaseName;
                owner.DbManager.BackupDatabase(databaseName, fileName);
                // The status dialog is hidden here on success and again in the catch, so a failed
                // backup does not leave it open.
                StatusDLG.Instance.Hide();
            }
            catch (Exception ex)
            {
                // handled
                StatusDLG.Instance.Hide();
                ShowMessage.ShowError("Backup failed: " + ex.Message);
            }
        }
        internal void RestoreDatabase(string databaseName)
        {
            try
            {
                string fileName = this.GetFileName(true);
                if (string.IsNullOrEmpty(fileName)) return;
                //
                // if it is a zip file, unzip it to .BAK fiel forst
                //
                if (Utils.IsZipFile(fileName))
                {
                    // Only a .zip holding exactly one .bak is accepted; after extraction files[0]
                    // is taken as that .bak and the restore runs on the extracted copy.
                    if(Utils.EnsureZipHasSingleBAKFile(fileName) == false)
                    {
                        ShowMessage.ShowError("The .ZIP file must contain one and only one .BAK file in order for Restore process to proceed");
                        return;
                    }
                    StatusDLG.Instance.Message = "Extracting backup file from archive";
                    var files = Utils.UnzipFile(fileName);
                    fileName = files[0]; // the has the bak file
                }
                owner.DbManager.RestoreDatabase(databaseName, fileName);
            }
            catch (Exception ex)
            {
                // handled
                ShowMessage.ShowError("Restore failed: " + ex.Message);
            }
        }
        private string GetFileName(bool toRestore)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            if (toRestore)
            {
                dlg.Title = "Select file to restore from";
            }
            else
            {
                dlg.Title = "Select file in which to backup the database";
            }
            // Turned off so that a backup can name a file that does not exist yet; the same dialog
            // also serves restore.
            dlg.CheckFileExists = false;
            dlg.AddExtension = false;
            dlg.DefaultExt = ".bak";
            dlg.Filter = "bak|*.bak|zip|*.zip|All files|*.*";
            
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return dlg.FileName;
            }
            // Returns an empty string, not null, on cancel; callers test the result with
            // IsNullOrEmpty.
            return string.Empty;
        }
        internal static string GetAssemblyPath()
        {
            string name = System.Reflection.Assembly.GetExecutingAssembly().Location;
            // Drops everything from the last backslash on, so C:\Tools\Plug.dll gives C:\Tools; a
            // path with no backslash makes LastIndexOf return -1 and Remove throw.
            return name.Remove(name.LastIndexOf("\\"));
        }
    }
}
