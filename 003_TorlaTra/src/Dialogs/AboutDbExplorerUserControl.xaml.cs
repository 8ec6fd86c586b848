/*
 * Shows the product's About panel. It builds the version label from GlobalData and gives the
 * dialog host its title, opening message and a single Close button. It also opens a support e-mail
 * in the user's mail client.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using TorlaTra.DataObjects;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    public partial class AboutDbExplorerUserControl : RenneLorUserControl
    {
        public AboutDbExplorerUserControl()
        {
            InitializeComponent();
            
            // set label content
            lblVersion.Content = "TorlaTra " + GlobalData.Edition + " Version: " + GlobalData.Version + (((int)GlobalData.ReleaseType == 0) ? " (Production)" : " (" + GlobalData.ReleaseType + ")");
        }

        public override string GetTitle()
        {
            return "About TorlaTra";
        }

        public override string GetInitialMessage()
        {
            return "Displays Summary Information about TorlaTra";
        }
        
        public override Button[] GetButtons(Button[] existingButtons)
        {
            Button[] buttons = new Button[1];
            // Reuses the host's first button and drops the rest, so existingButtons must hold at
            // least one element.
            buttons[0] = existingButtons[0];
            buttons[0].Content = "Close";
            return buttons;
        }

        private void ContactSupport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string sCommand = "mailto:support@helpdesk.example";

                sCommand += "?subject=About TorlaTra";

                Process p = new Process();
                p.StartInfo.FileName = sCommand;
                // Shell execution hands the mailto URI to the default mail client; Dispose only
                // releases the Process object and does not wait for the client.
                p.StartInfo.UseShellExecute = true;
                p.StartInfo.RedirectStandardOutput = false;
                p.Start();
                p.Dispose();
            }
            catch (Exception ex)
            {
                // Any failure to start the mail client is shown to the user instead of
                // propagating.
                TorlaTra.Public.ShowMessage.ShowError(ex.Message);
            }
        }
    }
}
