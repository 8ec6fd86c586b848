/*
 * Window that shows help by sending its embedded web browser to a URL given at construction.
 */
namespace TorlaTra.Dialogs
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Solvofen.Shared;
    using System.Diagnostics.CodeAnalysis;

    // The class that is responsible for displaying help
    public partial class DisplayHelpForm : Window
    {
        public DisplayHelpForm(string url)
        {
            this.InitializeComponent();

            // A relative or malformed URL makes the Uri constructor throw here.
            webBrowserHelp.Navigate(new Uri(url));
        }
    }
}
