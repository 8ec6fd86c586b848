/*
 * Gathers where and how generated C# class files are saved: a directory, an optional file name and
 * a class-name suffix, which the caller reads back through properties. The directory starts as the
 * user's documents folder and can be changed with a folder browser. ValidateData accepts a blank
 * directory only when no file name is given; otherwise the directory must exist.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using TorlaTra.Public;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for GetOptionsForGeneratedClassFilesUserControl.xaml
    /// </summary>
    public partial class GetOptionsForGeneratedClassFilesUserControl : RenneLorUserControl
    {
        public GetOptionsForGeneratedClassFilesUserControl()
        {
            InitializeComponent();
        }

        public override string GetTitle()
        {
            return "Options for generated class files";
        }

        public override string GetInitialMessage()
        {
            return "Use this form to create C# Data Object Class(es) for the selected table or schema.";
        }

        internal string FileName
        {
            get { return txtFileName.Text; }
            set { txtFileName.Text = value; }
        }

        internal string ClassNameSuffix
        {
            get { return txtClassNameSuffix.Text; }
            set { txtClassNameSuffix.Text = value; }
        }

        /// <summary>
        /// Returns the raw text, while ValidateData checks the trimmed text, so surrounding spaces
        /// reach the caller.
        /// </summary>
        internal string DirectoryName
        {
            get { return txtSaveInDirectory.Text; }
        }

        public override ErrorType ValidateData()
        {
            //Without a directory, a file name must not be entered either
            if (string.IsNullOrEmpty(txtSaveInDirectory.Text.Trim()))
            {
                // A blank directory together with a blank file name passes validation, which
                // returns null here.
                if (!string.IsNullOrEmpty(txtFileName.Text.Trim()))
                {
                    return new ErrorType("When file name is specified, the directory name " +
                                         "must also be specified", txtSaveInDirectory);
                }

                else
                {
                    return null;
                }
            }

            //Make sure that the specified directory exists
            if (!Directory.Exists(txtSaveInDirectory.Text.Trim()))
            {
                return new ErrorType("The specified directory does not exist", txtSaveInDirectory);
            }

            //null indicates that the data entered is valid
            return null;
        }

        private void btnSelectDirectory_Click(object sender, RoutedEventArgs e)
        {
            var folderBrowserDlg = new FolderBrowserDialog
            {
                Description = "Select directory where you want class files to be stored",
                SelectedPath = txtSaveInDirectory.Text,
                ShowNewFolderButton = true
            };

            var ret = folderBrowserDlg.ShowDialog();

            // Cancelling the browser leaves the current directory unchanged.
            if (ret != DialogResult.OK)
            {
                return;
            }

            txtSaveInDirectory.Text = folderBrowserDlg.SelectedPath;
        }

        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loading always replaces the directory text with the documents folder; the file name
            // and suffix set before loading are left untouched.
            txtSaveInDirectory.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            txtSaveInDirectory.Focus();
        }
    }
}
