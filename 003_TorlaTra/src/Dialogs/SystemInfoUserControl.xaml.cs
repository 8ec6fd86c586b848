using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Windows;

using TorlaTra.Public;
using TorlaTra.Utilities;


namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for SystemInfoUserControl.xaml
    /// </summary>
    public partial class SystemInfoUserControl : RenneLorUserControl
    {
        public SystemInfoUserControl()
        {
            InitializeComponent();

            // Caps the control at 800 wide by 650 high however many entries are listed.
            this.MaxHeight = 650;
            this.MaxWidth = 800;
        }

        public override string GetTitle()
        {
            return "System Information";
        }

        public override string GetInitialMessage()
        {
            return "Displays Information about your computer hardware and operating system";
        }

        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            /*
                Kind of silly to convert data to a NameValuePair collection because a
                Dictionary<string, string> is already a collection of key value pairs.
                However the values in GetSystemInfo() are not merging in a DataGrid.
             */
            IDictionary<string, string> sysInfo = SystemInfo.GetSystemInfo();

            List<NameValuePair> nvps = new List<NameValuePair>();
            NameValuePair nvp;
            // Rows follow the dictionary's key order; an empty dictionary yields an empty grid.
            foreach (string key in sysInfo.Keys)
            {
                // A fresh instance per key, since reusing one object would make every row show the
                // last entry.
                nvp = new NameValuePair();
                nvp.Name = key;
                nvp.Value = sysInfo[key];
                nvps.Add(nvp);
            }
            dgvSystemInfo.ItemsSource = nvps;
            dgvSystemInfo.Items.Refresh();
        }
    }
}
