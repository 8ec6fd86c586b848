/*
 * Shows a data type mapping page and, unless only the mapper is wanted, a copy options page, one
 * page at a time. All pages are kept in an array, and only the selected one sits in the tab
 * control. Next and Previous buttons, built here and handed to the host through GetButtons, move
 * the shared selectedTabIdx, and setNextPrevBtnState then updates whether each button is enabled.
 * ValidateData checks the mapping page before the copy options page and switches to whichever page
 * reports an error. The host passes mappings in with SetDataMappings and reads back the mappings
 * and copy settings through properties that read from the child controls.
 */
using System;
using System.Collections.Generic;
using TorlaTra.Public;
using System.Windows.Controls;
using System.Windows;
using TorlaTra.DbManager;
using System.Diagnostics.CodeAnalysis;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for CopyDatabaseOptionsUserControl.xaml
    /// </summary>
    public partial class CopyDatabaseOptionsUserControl : RenneLorUserControl
    {
        #region Member Variables

        /// <summary>
        /// Every page taken out of the tab control, in its original order; selectedTabIdx indexes
        /// into this array.
        /// </summary>
        private TabItem[] tabPages;
        /// <summary>
        /// Starts at the int default of 0, so the constructor shows the first page.
        /// </summary>
        private int selectedTabIdx;
        private Button btnNext;
        private Button btnPrevious;

        #endregion

        #region Constructors

        public CopyDatabaseOptionsUserControl(bool showOnlyMapper)
            : base()
        {
            InitializeComponent();

            // These buttons are used for navigation of the tab pages within this User Control
            btnNext = CreateDefaultButton();
            btnNext.Content = "Next";
            btnNext.Click += new System.Windows.RoutedEventHandler(this.btnNext_Click);

            btnPrevious = CreateDefaultButton();
            btnPrevious.Content = "Previous";
            btnPrevious.Click += new System.Windows.RoutedEventHandler(this.btnPrevious_Click);

            // The copy options tab is removed before the array is built, so in mapper-only mode
            // tabPages has one entry, and index 0 is then both the first and the last page.
            if (showOnlyMapper)
            {
                // We don't want to show the Next/Prev buttons                
                btnNext.Visibility = Visibility.Collapsed;
                btnPrevious.Visibility = Visibility.Collapsed;

                // Remove the CopyOptions TabPage
                tabControl1.Items.Remove(this.tabCopyOptions);
            }
   
            // Add the tab pages of the Tab Control to the Tab Pages array.
            // Clear the Items collection of the Tab Control.
            this.tabPages = new TabItem[this.tabControl1.Items.Count];
            // The pages are copied out before Items.Clear, because clearing empties the collection
            // this loop reads from.
            for (int i = 0; i < this.tabControl1.Items.Count; i++)
            {
                this.tabPages[i] = (TabItem)this.tabControl1.Items[i];
            }
            this.tabControl1.Items.Clear();

            // Initialize the Selected Tab (first tab)
            this.tabControl1.Items.Add(this.tabPages[this.selectedTabIdx]);
            // Runs after the first page is added, so the buttons start in the right state: with
            // two pages Previous is off and Next is on; with one page both are off.
            setNextPrevBtnState();
        }

        #endregion

        #region RenneLorUserControl overrides

        public override string GetTitle()
        {
            return "Select Options for Database Copy";
        }

        public override string GetInitialMessage()
        {
            return "Each data type supported by the source database must be mapped to a suitable data type for the target database. \r" +
                "The table below shows the system generated data type mapping. \r" +
                "Please ensure that the data types are compatible. \n\r" +
                "If a source data type could not be auto-mapped, then, you must select an appropriate target data type and size (if applicable) for it.\n\r" +
                "Depending on your Operating System, you may have to click twice to select a 'New Target Type Name'.";
        }

        public override Button[] GetButtons(Button[] existingButtons)
        {
            // With OK and Close passed in, the result has four entries: Next, Previous, OK and
            // Close. existingButtons needs at least one element, because index 2 is given a wider
            // left margin below.
            Button[] allButtons = new Button[existingButtons.Length + 2];
            allButtons[0] = this.btnNext;
            allButtons[1] = this.btnPrevious;
            for (int i = 2; i <= (allButtons.Length - 1); i++)
            {
                allButtons[i] = existingButtons[i - 2];
                // Only the host's buttons get SetButtonDefaults here; Next and Previous already
                // came from CreateDefaultButton.
                SetButtonDefaults(allButtons[i]);
            }

            // Move then Ok and Close Buttons to the right a bit.
            allButtons[2].Margin = new Thickness(100, 0, 0, 10);

            return allButtons;
        }

        public override ErrorType ValidateData()
        {
            // A null result means the page is valid. The mapping page is checked first, so its
            // error is the one reported when both pages fail.
            ErrorType myErrorType = this.dataTypeMappingUserControl.ValidateData();
            if (myErrorType != null)
            {
                // Switch to the Data Type Mapping Tab
                this.selectedTabIdx = 0;
                // Switching pages always means clearing the tab control and adding the one chosen
                // page from tabPages.
                this.tabControl1.Items.Clear();
                this.tabControl1.Items.Add(this.tabPages[this.selectedTabIdx]);
                this.tabControl1.Items.Refresh();

                setNextPrevBtnState();

                return myErrorType;
            }

            // Reached only when the mapping page passed.
            myErrorType = this.copyOptionsUserControl.ValidateData();
            if (myErrorType != null)
            {
                // Switch to the Copy Options Tab
                this.selectedTabIdx = 1;
                this.tabControl1.Items.Clear();
                this.tabControl1.Items.Add(this.tabPages[this.selectedTabIdx]);
                this.tabControl1.Items.Refresh();

                setNextPrevBtnState();

                return myErrorType;
            }

            return null;
        }

        #endregion

        #region Internal Methods

        internal
        void SetDataMappings(
            IDictionary<DataTypeDOType, DataTypeDOType> sourceToTargetTypeNameMap,
            List<DataTypeDOType> availableTargetTypeNames,
            PlugInInterface source,
            PlugInInterface target)
        {
            this.dataTypeMappingUserControl.SetDataMappings(sourceToTargetTypeNameMap, availableTargetTypeNames, source, target);
        }
        #endregion

        #region Internal Properties

        /// <summary>
        /// Keyed by source type name, read directly from the mapping control.
        /// </summary>
        internal IDictionary<string, DataObjects.DataTypeMappingDOType> GetDataMappings
        {
            get { return this.dataTypeMappingUserControl.SourceTypeNameToDataTypeMappingDO; }
        }

        internal int CommitSize
        {
            get { return copyOptionsUserControl.CommitSize; }
        }

        internal int TableCopyErrorThreshold
        {
            get { return copyOptionsUserControl.TableCopyErrorThreshold; }
        }

        internal CopyModeEnum CopyMode
        {
            get { return copyOptionsUserControl.CopyMode; }
        }

        internal CopyModeEnum CopyModeIfTableDoesNotExist
        {
            get { return copyOptionsUserControl.CopyModeIfTableDoesNotExist; }
        }

        internal string LogPath
        {
            get { return copyOptionsUserControl.LogPath; }
            // The setter passes the path straight to the copy options control.
            set { copyOptionsUserControl.LogPath = value; }
        }

        #endregion                

        #region Event Handlers

        private
        void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // With two pages, moving forward from index 1 gives 2, which is not less than Length,
            // so it wraps to 0.
            this.selectedTabIdx++;
            // If already at the end roll-over to the beginning
            if (this.selectedTabIdx >= this.tabPages.Length)
            {
                this.selectedTabIdx = 0;
            }

            // Set the Tab control to the selected Page
            this.tabControl1.Items.Clear();
            this.tabControl1.Items.Add(this.tabPages[this.selectedTabIdx]);
            // The tab control holds just the one page that was added, so index 0 selects it.
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Items.Refresh();

            setNextPrevBtnState();
        } 

        private
        void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            // With two pages, moving back from 0 gives -1, which wraps to 1, the last index.
            this.selectedTabIdx--;
            // If already at the beginning roll-over to the end.
            if (this.selectedTabIdx < 0)
            {
                this.selectedTabIdx = this.tabPages.Length - 1;
            }

            // Set the Tab control to the selected Page
            this.tabControl1.Items.Clear();
            this.tabControl1.Items.Add(this.tabPages[this.selectedTabIdx]);
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Items.Refresh();

            setNextPrevBtnState();
        }

        #endregion

        #region Private Methods

        private
        void setNextPrevBtnState()
        {
            // The first page disables Previous and the last page disables Next. A single page
            // matches both conditions.
            if (this.selectedTabIdx == 0)
            {
                btnPrevious.IsEnabled = false;
            }
            else
            {
                btnPrevious.IsEnabled = true;
            }

            if (this.selectedTabIdx == tabPages.Length - 1)
            {
                btnNext.IsEnabled = false;
            }
            else
            {
                btnNext.IsEnabled = true;
            }
        }

        #endregion                       
    }
}
