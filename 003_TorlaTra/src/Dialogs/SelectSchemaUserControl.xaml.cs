/*
 * Builds the content of a dialog where the user picks one schema or catalog name from a sorted
 * drop-down. The constructor fixes the wording: a custom term replaces the default noun in the
 * label and initial message. The caller sets the connection label, fills the list through
 * AddSchemas, then reads SelectedSchema.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace TorlaTra.Dialogs
{
    #region SelectSchemaUserControl
    /// <summary>
    /// Interaction logic for SelectSchemaUserControl.xaml
    /// </summary>
    public partial class SelectSchemaUserControl : RenneLorUserControl
    {
        bool showsCatalogs;
        string _catalogTerm;

        public SelectSchemaUserControl(bool showsCatalogs, string catalogTerm)
        {
            InitializeComponent();

            this.showsCatalogs = showsCatalogs;
            _catalogTerm = catalogTerm;

            // A non-empty term wins over the flag, so the term "Database" gives "Select Database:
            // " whichever flag is set.
            if (string.IsNullOrEmpty(_catalogTerm))
            {
                if (this.showsCatalogs)
                {
                    lblSelectSchema.Content = "Select Catalog: ";
                }
                else
                {
                    lblSelectSchema.Content = "Select Schema: ";
                }
            }
            else
            {
                lblSelectSchema.Content = "Select " + _catalogTerm + ": ";
            }
        }
        
        /// <summary>
        /// Unlike the label and message, the title ignores the custom term and depends only on the
        /// catalog flag.
        /// </summary>
        public override string GetTitle()
        {
            if (showsCatalogs)
            {
                return "Select Catalog";
            }
            else
            {
                return "Select Schema";
            }
        }

        public override string GetInitialMessage()
        {
            if (string.IsNullOrEmpty(_catalogTerm))
            {
                if (showsCatalogs)
                {
                    return "Select a catalog";
                }
                else
                {
                    return "Select a schema";
                }
            }
            else
            {
                return "Select a " + _catalogTerm;
            }
        }

        internal string ConnectionTitle
        {
            set
            {
                lblConnectionTitle.Text = value;
            }
        }

        internal void AddSchemas(string[] schemas)
        {
            // Sorts the caller's array in place before binding, so the caller's array takes the
            // new order as well.
            Array.Sort(schemas);
            cmbSchemas.ItemsSource = schemas;
        }

        internal string SelectedSchema
        {
            get
            {
                // Null until the user picks an item.
                return (string)cmbSchemas.SelectedItem;
            }
        }
    }
    #endregion 
}
