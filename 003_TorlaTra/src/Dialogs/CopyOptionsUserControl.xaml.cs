/*
 * A WPF user control that collects options for copying tables and exposes them as read-only
 * properties, except for the writable log path. Each property reads its controls at the moment it
 * is called. The commit size and error threshold are parsed from text, and radio buttons choose
 * the copy modes for existing and missing tables. The log folder can be typed or picked through a
 * folder browser.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TorlaTra;
using TorlaTra.DbManager;
using TorlaTra.Public;
using System.Data.Common;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for CopyOptionsUserControl.xaml
    /// </summary>
    public partial class CopyOptionsUserControl : RenneLorUserControl
    {
        #region Constructor

        public CopyOptionsUserControl()
            : base()
        {
            InitializeComponent();
            // Preselects the "500" entry, so CommitSize reads 500 until the user picks another
            // value, provided an item equal to that string exists.
            this.cmbCommitSize.SelectedItem = "500";
        }

        #endregion Constructor

        #region Public Properties

        internal int CommitSize
        {
            get
            {
                // Parsed on each read with no guard, unlike the threshold below, so non-numeric
                // text throws a FormatException to the caller.
                return Convert.ToInt32(this.cmbCommitSize.Text);
            }
        }

        internal int TableCopyErrorThreshold
        {
            get
            {
                int value = 0;
                // Any parse failure leaves 0, and negatives are clamped to 0; for example "-5" and
                // "abc" both give 0, while "12" gives 12.
                try
                {
                    value = Convert.ToInt32(this.txtTableCopyErrorThreshold.Text);
                    if ( value < 0 )
                    {
                        value = 0;
                    }
                }
                catch (Exception) { }

                return value;
            }
        }

        internal TorlaTra.DbManager.CopyModeEnum CopyMode
        {
            get
            {
                // The buttons are tested in the order Append, Truncate, Drop, and "== true" treats
                // a null IsChecked as unchecked. With none checked the result is DoNothing.
                if (this.rbAppend.IsChecked == true)
                {
                    return TorlaTra.DbManager.CopyModeEnum.Append;
                }
                else if (this.rbTruncate.IsChecked == true)
                {
                    return TorlaTra.DbManager.CopyModeEnum.Truncate;
                }
                else if (this.rbDrop.IsChecked == true)
                {
                    return TorlaTra.DbManager.CopyModeEnum.DropAndRecreate;
                }
                else
                {
                    return TorlaTra.DbManager.CopyModeEnum.DoNothing;
                }
            }
        }

        internal TorlaTra.DbManager.CopyModeEnum CopyModeIfTableDoesNotExist
        {
            get
            {
                // Any state other than rbCreateOnly being checked, including no selection, yields
                // CreateAndAppend.
                if (this.rbCreateOnly.IsChecked == true)
                {
                    return TorlaTra.DbManager.CopyModeEnum.CreateTableOnly;
                }
                else
                {
                    return TorlaTra.DbManager.CopyModeEnum.CreateAndAppend;
                }
            }
        }

        internal string LogPath
        {
            get
            {
                return this.txtLogPath.Text;
            }
            set
            {
                this.txtLogPath.Text = value;
            }
        }

        #endregion Public Properties

        #region Event Handlers For All Controls

        private void btnSelectPath_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            // The browser opens at the current path, and Cancel leaves the text unchanged.
            dlg.SelectedPath = this.txtLogPath.Text;
            dlg.ShowNewFolderButton = true;
            dlg.Description = "Select directory to store the log files";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }

            this.txtLogPath.Text = dlg.SelectedPath;
        }

        #endregion Event Handlers For All Controls

        public override TorlaTra.Public.ErrorType ValidateData()
        {
            return null;
        }
    }
}
