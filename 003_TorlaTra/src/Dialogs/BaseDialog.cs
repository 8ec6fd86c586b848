using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TorlaTra.DataObjects;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// The window every *DLG derives from. It hosts a RenneLorUserControl: the control's title on the
    /// title bar, its initial message under it, the control itself, and the control's buttons at the
    /// bottom right (a Help button at the bottom left once HelpLinkID is set). OK runs ValidateData:
    /// null closes the window with a true result; an ErrorType is shown and keeps the window open.
    /// The hosted control finds this window in its Tag.
    /// </summary>
    public class BaseDialog : Window
    {
        private RenneLorUserControl userControl;
        private TextBlock txtMessage;
        private Button btnOk;
        private Button btnCancel;
        private Button btnHelp;
        private int helpLinkID;

        public BaseDialog(RenneLorUserControl userControl)
        {
            this.userControl = userControl;
            userControl.Tag = this;

            Title = userControl.GetTitle();
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;

            txtMessage = new TextBlock();
            txtMessage.Margin = new Thickness(10);
            txtMessage.MaxWidth = 600;
            txtMessage.TextWrapping = TextWrapping.Wrap;
            txtMessage.HorizontalAlignment = HorizontalAlignment.Left;
            ShowMessage(userControl.GetInitialMessage(), MessageType.Info);

            btnOk = new Button();
            btnOk.Content = "OK";
            btnOk.IsDefault = true;
            btnOk.Click += btnOk_Click;
            btnCancel = new Button();
            btnCancel.Content = "Cancel";
            btnCancel.Click += btnCancel_Click;
            btnHelp = new Button();
            btnHelp.Content = "Help";
            btnHelp.Visibility = Visibility.Collapsed;
            btnHelp.Click += btnHelp_Click;
            userControl.SetButtonDefaults(btnOk);
            userControl.SetButtonDefaults(btnCancel);
            userControl.SetButtonDefaults(btnHelp);

            StackPanel buttonPanel = new StackPanel();
            buttonPanel.Orientation = Orientation.Horizontal;
            buttonPanel.HorizontalAlignment = HorizontalAlignment.Right;
            buttonPanel.Margin = new Thickness(5, 5, 10, 0);
            foreach (Button button in userControl.GetButtons(new Button[] { btnOk, btnCancel }))
            {
                buttonPanel.Children.Add(button);
            }

            DockPanel bottomPanel = new DockPanel();
            DockPanel.SetDock(btnHelp, Dock.Left);
            bottomPanel.Children.Add(btnHelp);
            bottomPanel.Children.Add(buttonPanel);

            Border messageBorder = new Border();
            messageBorder.Background = SystemColors.InfoBrush;
            messageBorder.BorderBrush = SystemColors.ActiveBorderBrush;
            messageBorder.BorderThickness = new Thickness(0, 0, 0, 1);
            messageBorder.Child = txtMessage;

            DockPanel mainPanel = new DockPanel();
            DockPanel.SetDock(messageBorder, Dock.Top);
            DockPanel.SetDock(bottomPanel, Dock.Bottom);
            mainPanel.Children.Add(messageBorder);
            mainPanel.Children.Add(bottomPanel);
            mainPanel.Children.Add(userControl);
            Content = mainPanel;
        }

        /// <summary>
        /// The control this window hosts.
        /// </summary>
        public RenneLorUserControl UserControl
        {
            get { return userControl; }
        }

        /// <summary>
        /// Id of the window's online help page (the ids RefreshHelpLinks stores); 0 shows no Help button.
        /// </summary>
        public int HelpLinkID
        {
            get { return helpLinkID; }
            set
            {
                helpLinkID = value;
                btnHelp.Visibility = (value == 0) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Shows a message in the area under the title bar; errors in red, successes in green.
        /// </summary>
        public void ShowMessage(string message, MessageType messageType)
        {
            txtMessage.Text = message;
            if (messageType == MessageType.Error)
                txtMessage.Foreground = Brushes.Red;
            else if (messageType == MessageType.Success)
                txtMessage.Foreground = Brushes.Green;
            else
                txtMessage.Foreground = SystemColors.InfoTextBrush;
        }

        public Button GetOkButton()
        {
            return btnOk;
        }

        public Button GetCancelButton()
        {
            return btnCancel;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            ErrorType error = userControl.ValidateData();
            if (error == null)
            {
                // A window opened with Show() has no dialog result: setting one throws, so it is closed.
                try
                {
                    DialogResult = true;
                }
                catch (System.InvalidOperationException)
                {
                    Close();
                }
                return;
            }

            // An ErrorType with no message only keeps the window open.
            if (!string.IsNullOrEmpty(error.Message))
                ShowMessage(error.Message, MessageType.Error);
            if (error.SetFocusOn != null)
                error.SetFocusOn.Focus();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            UserSettingsDOType[] links = GlobalData.DbManager.GetUserSettings(((int)SettingID.UserDefinedHelp + helpLinkID).ToString(), null, null);
            if (links == null || links.Length == 0 || string.IsNullOrEmpty(links[0].Value))
            {
                ShowMessage("No help is available for this window yet. Use 'Refresh Help Links...' to fetch it.", MessageType.Info);
                return;
            }
            new DisplayHelpForm(links[0].Value).Show();
        }
    }
}
