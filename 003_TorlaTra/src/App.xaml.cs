using System.Windows;
using TorlaTra.Public;

namespace TorlaTra
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {

        void btnCloseTabItem_Click(object sender, RoutedEventArgs e)
        {
        }


    }
}
