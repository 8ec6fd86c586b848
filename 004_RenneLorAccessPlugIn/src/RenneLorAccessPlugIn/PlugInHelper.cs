/*
 * Runs the plug-in's maintenance commands against the Access database behind the owner's
 * DbManager: password change, repair and compaction. Repair and compaction both reuse the shared
 * StatusDLG and do their work on the calling thread. On success they replace its message; on
 * failure they hide it and report the exception text through ShowMessage. Repair runs JetComp.exe
 * from the plug-in assembly's folder to write a compacted copy beside the database. It then swaps
 * that copy in and keeps the original as .bak.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using TorlaTra.Dialogs;
using TorlaTra.Public;
using RenneLorAccessPlugIn.Dialogs;

namespace RenneLorAccessPlugIn {
    internal class PlugInHelper {
        
        private PlugInImpl owner;
        
        internal PlugInHelper(PlugInImpl owner) {
            this.owner = owner;
        }  

        internal void ChangePassword() {
            
            try {
                ChangeDatabasePasswordForm form = new ChangeDatabasePasswordForm(this.owner);
                // ShowDialog returns a nullable bool, and only an explicit true closes the
                // connection; null and false both leave it open.
                bool ? result = form.ShowDialog();

                if (result == true) {
					DbxFrameworkImpl.Instace.CloseConnection(owner.GetConnectionGuid());
				}
            } catch (Exception e) {
                ShowMessage.ShowError(e.Message);
            }
        }

        internal void RepairDatabase() {
            // StatusDLG is a single shared instance, so its close button, title and message are
            // set again on every use.
            StatusDLG.Instance.ShowCloseButton = true;
            StatusDLG.Instance.Show();
            StatusDLG.Instance.Title = "Repair Database";
            StatusDLG.Instance.Message = "Database reapir in progress...\n\nThis may take a few minutes depending on the size of your database.";

            try {
                this.DoRepairDatabase();
                StatusDLG.Instance.Message = "Database successfully repaired";

            } catch (Exception ex) {

                StatusDLG.Instance.Hide();
                ShowMessage.ShowError(string.Format("Repair Failed:\n{0}", ex.Message));

            }
        }

        private void CompactDatabaseButton_Click(object sender, RoutedEventArgs e) {
            CompactDatabase();
        }

        internal void CompactDatabase() {
            StatusDLG.Instance.ShowCloseButton = true;
            StatusDLG.Instance.Show();
            StatusDLG.Instance.Title = "Compact Database";
            StatusDLG.Instance.Message = "Database compaction in progress...\n\nThis may take a few minutes depending on the size of your database.";

            try {
                this.owner.DbManager.CompactDatabase();
                StatusDLG.Instance.Message = "Database compacted";

            } catch (Exception ex) {

                StatusDLG.Instance.Hide();
                ShowMessage.ShowError(string.Format("An error was encountered while compacting the database.\n{0}", ex.Message));

            }
        }

        private void DoRepairDatabase() {
            String arguments = string.Empty;
            String filePath = this.owner.DbManager.ConnectionParams.FilePath;
            // For C:\Data\app.mdb this gives folder C:\Data, name app.mdb and output
            // C:\Data\Compacted_app.mdb. A path with no backslash gives index -1, so Substring
            // throws and RepairDatabase reports the error.
            int pathSeparatorIndex = filePath.LastIndexOf("\\");
            String fileFolder = filePath.Substring(0, pathSeparatorIndex);
            String fileName = filePath.Substring(pathSeparatorIndex + 1);
            String compactedFilePath = fileFolder + "\\" + "Compacted_" + fileName;
            String backupFile;
            
            arguments = "-src: " + '"' + filePath + '"' + " -dest: " + '"' + compactedFilePath + '"';
            backupFile = filePath + ".bak";
            
            // File.Move throws when the destination exists, so a leftover .bak would block the
            // swap. A leftover Compacted_ file would pass the existence check below even if the
            // tool wrote nothing.
            if (File.Exists(backupFile)) {
                File.Delete(backupFile);
            }

            if (File.Exists(compactedFilePath)) {
                File.Delete(compactedFilePath);
            }
            
            using (Process process = new Process()) {
                var processStartInfo = new ProcessStartInfo();
                processStartInfo.FileName = GetAssemblyPath() + "\\JetComp.exe";
                processStartInfo.Arguments = arguments;
                process.StartInfo = processStartInfo;
                process.Start();
                // Blocks until the tool exits; success is then judged only by whether the output
                // file exists.
                process.WaitForExit();

                //If we got here it means the process compact and repair was successful
                if (File.Exists(compactedFilePath)) {
                    // Moving the original aside first frees its path for the compacted copy.
                    File.Move(filePath, filePath + ".bak");
                    File.Move(compactedFilePath, filePath);
                } else {
                    throw new InvalidOperationException("The repair tool did not produce a repaired database.");
                }
            }
        }

        private static string GetAssemblyPath() {
            String pathToExecutable = Assembly.GetExecutingAssembly().Location;
            // Drops the file name from the assembly location, so C:\Plugins\X.dll becomes
            // C:\Plugins.
            return pathToExecutable.Remove(pathToExecutable.LastIndexOf("\\"));
        }
    }
}
