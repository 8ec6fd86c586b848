/*
 * Code-behind for a user control that builds its content from the XAML in its constructor and adds
 * no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for ConnectionTabItemUserControl1.xaml
    /// </summary>
    public partial class ConnectionTabItemUserControl1 : UserControl
    {
        public ConnectionTabItemUserControl1()
        {
            InitializeComponent();
        }
    }
}
