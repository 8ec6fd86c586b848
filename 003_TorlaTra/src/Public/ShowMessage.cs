/*
 * Shows modal success, error and information message boxes while keeping the status dialog out of
 * the way. Each public method returns at once during unit test runs; otherwise it hides StatusDLG
 * if visible, blocks on MessageBox.Show, then shows StatusDLG again only if that same call hid it.
 */
using System.Windows;
using TorlaTra.Dialogs;
using TorlaTra.DataObjects;

namespace TorlaTra.Public
{
    public class ShowMessage
    {
        /// <summary>
        /// Set by HideStatusDLG and read by ShowStatusDLGIfHiddenByMe; it is reset to false on
        /// every hide attempt, so a status dialog that was already hidden stays hidden.
        /// </summary>
        private static bool statusDialogWasHidden;
        
        public static void ShowSuccess(string successMessage)
        {
            if (GlobalData.RunningUnitTests == true)
                return;

            HideStatusDLG();
            MessageBox.Show(successMessage, "Success", MessageBoxButton.OK, MessageBoxImage.Information);
            ShowStatusDLGIfHiddenByMe();
        }

        public static void ShowError(string errorMessage)
        {
            if (GlobalData.RunningUnitTests == true)
                return;

            HideStatusDLG();
            MessageBox.Show(errorMessage, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            ShowStatusDLGIfHiddenByMe();
        }

        public static void ShowInfo(string infoMessage)
        {
            if (GlobalData.RunningUnitTests == true)
                return;

            HideStatusDLG();
            MessageBox.Show(infoMessage, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
            ShowStatusDLGIfHiddenByMe();
        }

        private static void HideStatusDLG()
        {
            statusDialogWasHidden = false;
            if (StatusDLG.Instance.IsVisible == true)
            {
                statusDialogWasHidden = true;
                StatusDLG.Instance.Hide();
            }
        }

        private static void ShowStatusDLGIfHiddenByMe()
        {
            if (statusDialogWasHidden == true)
                StatusDLG.Instance.Show();
        }
    }
}
