/*
 * Status view for compacting a database, titled "Compact Database", whose only dialog button is a
 * Close button that starts disabled. GetButtons reuses the first of the host's buttons and keeps
 * it in closeButton, and EnableCloseButton later switches it on, so GetButtons must run first.
 */
using System.Windows;
using System.Windows.Controls;
using TorlaTra.Dialogs;

namespace RenneLorAccessPlugIn.Dialogs
{
    /// <summary>
    /// Interaction logic for CompactDatabaseStatusUserControl.xaml
    /// </summary>
    public partial class CompactDatabaseStatusUserControl : RenneLorUserControl
    {
        #region Private Members
        private Button closeButton;
        #endregion Private Members

        #region Constructors
        public CompactDatabaseStatusUserControl()
        {
            InitializeComponent();
        }
        #endregion Constructors

        #region Private Methods

        #endregion Private Methods

        #region IRenneLorDlg implementations
        public override string GetTitle()
        {
            return "Compact Database";
        }

        /// <summary>
        /// Needs at least one existing button; any further buttons are left out of the returned
        /// array.
        /// </summary>
        public override Button[] GetButtons(Button[] existingButtons)
        {
            Button[] buttons = new Button[1];

            buttons[0] = existingButtons[0];
            buttons[0].Content = "Close";
            buttons[0].IsEnabled = false;

            closeButton = buttons[0];

            return buttons;
        }
        #endregion IRenneLorDlg implementations
        #region Public Methods
        internal void EnableCloseButton()
        {
            closeButton.IsEnabled = true;
        }
        #endregion Public Methods

      
    }
}
