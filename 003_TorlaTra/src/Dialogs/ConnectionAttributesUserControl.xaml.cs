/*
 * WPF code-behind for a user control that hides its public checkbox whenever the global edition is
 * anything other than the team edition.
 */
using TorlaTra.DataObjects;
using TorlaTra.RenneLorWebServices;
using System;
using System.CodeDom.Compiler;
using System.Windows;

namespace TorlaTra.Dialogs
{
    #region ConnectionAttributesUserControl
    public partial class ConnectionAttributesUserControl : System.Windows.Controls.UserControl
    {
        #region Constructors
        public ConnectionAttributesUserControl()
        {
            // This builds the XAML-defined elements, including chkIsPublic, so it must run before
            // the handler below touches them.
            InitializeComponent();
        }
        #endregion

        #region Form Event Handlers
        #region UserControl_Loaded
        private void UserControl_Loaded(Object sender, RoutedEventArgs e)
        {
            if (GlobalData.Edition != EditionType.TeamEdition)
            {
                // Collapsed takes the checkbox out of the layout as well, and nothing here shows
                // it again.
                chkIsPublic.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        #endregion
        #endregion
    }
    #endregion
}
