/*
 * Steps a registration window through numbered stages, showing one user control per stage in
 * pnlContent and styling a side label for each stage. The stepno counter drives every switch:
 * loading the window shows stage 1, and each OK click validates the current stage's control, marks
 * its label done, advances stepno and loads the next control. Stage 1's validated account data is
 * kept in _customerDO and handed to the stage 2 control when that control is first built, so stage
 * 2 relies on stage 1 having passed. Cancel ends the window with a false dialog result.
 */
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using TorlaTra.Public;
using TorlaTra.RenneLorWebServices;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for RegistrationWizard.xaml
    /// </summary>
    public partial class RegistrationWizard : System.Windows.Window
    {
        /// <summary>
        /// Account data read from the registration control once stage 1 validates; it is passed to
        /// the email verification control's constructor.
        /// </summary>
        private CustomerDOType _customerDO;
        /// <summary>
        /// Result of the most recent ValidateData call; null means the stage passed.
        /// </summary>
        private ErrorType error;
        private RegistrationUserControl registrationUserControl = new RegistrationUserControl(null);
        private VerifyEmailAddressUserControl verifyEmailAddressUserControl;
        private ConnectToRepositoryUserControl createOrConnectToRepositoryUserControl;
        /// <summary>
        /// Current stage, starting at 1; it selects the control, the label and the validator in
        /// each switch below.
        /// </summary>
        int stepno = 1;
        public RegistrationWizard()
        {
            this.InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            PrepareToDoStep();
        }

        private void PrepareToDoStep()
        {
            switch (stepno)
            {
                case 1:
                    LoadRegistrationUserControl();
                    break;
                case 2:
                    LoadVerifyEmailUserControl();
                    break;
            }
        }

        /// <summary>
        /// A non-null error from Validate leaves stepno and the displayed control unchanged, so the
        /// user stays on the same stage.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (Validate() == false)
                return;

            SetLabelAppearanceToDone();
            stepno++;

            PrepareToDoStep();
        }

        /// <summary>
        /// Marks the label of the stage just finished as done (normal weight, 12 point, green),
        /// replacing the 14 point DemiBold black style it got when its control was loaded.
        /// </summary>
        private void SetLabelAppearanceToDone()
        {
            switch (stepno)
            {
                case 1:
                    lblRegister.FontSize = 12.0;
                    lblRegister.FontWeight = FontWeights.Normal;
                    lblRegister.Foreground = System.Windows.Media.Brushes.Green;
                    break;
                case 2:
                    lblVerifyEmail.FontSize = 12.0;
                    lblVerifyEmail.FontWeight = FontWeights.Normal;
                    lblVerifyEmail.Foreground = System.Windows.Media.Brushes.Green;
                    break;
                case 3:
                    lblConnectToRepository.FontSize = 12.0;
                    lblConnectToRepository.FontWeight = FontWeights.Normal;
                    lblConnectToRepository.Foreground = System.Windows.Media.Brushes.Green;
                    break;
                case 4:
                    lblCreateAdminAccount.FontSize = 12.0;
                    lblCreateAdminAccount.FontWeight = FontWeights.Normal;
                    lblCreateAdminAccount.Foreground = System.Windows.Media.Brushes.Green;
                    break;
                case 5:
                    lblSetupEmailConfiguration.FontSize = 12.0;
                    lblSetupEmailConfiguration.FontWeight = FontWeights.Normal;
                    lblSetupEmailConfiguration.Foreground = System.Windows.Media.Brushes.Green;
                    break;
            }
        }

        private bool Validate()
        {
            switch(stepno)
            {
                case 1:
                    error = registrationUserControl.ValidateData();
                    break;
                case 2:
                    error = verifyEmailAddressUserControl.ValidateData();
                    break;
            }

            if (error != null)
            {
                return false;
            }

            // Only stage 1 produces data that the next stage needs; it is copied here so
            // LoadVerifyEmailUserControl can pass it on.
            if (stepno == 1)
                _customerDO = registrationUserControl.AccountInfo;

            return true;
        }

        private void LoadRegistrationUserControl()
        {
            // Clearing first keeps a single stage control in the panel at a time.
            pnlContent.Children.Clear();
            pnlContent.Children.Add(registrationUserControl);
            lblRegister.FontSize = 14.0;
            lblRegister.FontWeight = FontWeights.DemiBold;
            lblRegister.Foreground = System.Windows.Media.Brushes.Black;
        }

        private void LoadVerifyEmailUserControl()
        {
            // Created on first entry to stage 2, after stage 1's validation has set _customerDO,
            // and reused on later visits.
            if (verifyEmailAddressUserControl == null)
            {
                verifyEmailAddressUserControl = new VerifyEmailAddressUserControl(_customerDO);
            }
            pnlContent.Children.Clear();
            pnlContent.Children.Add(verifyEmailAddressUserControl);
            lblVerifyEmail.FontSize = 14.0;
            lblVerifyEmail.FontWeight = FontWeights.DemiBold;
            lblVerifyEmail.Foreground = System.Windows.Media.Brushes.Black;
        }

        private void LoadConnectOrCreateRepositoryUserControl()
        {
            if (createOrConnectToRepositoryUserControl == null)
            {
                createOrConnectToRepositoryUserControl = new ConnectToRepositoryUserControl();
            }
            pnlContent.Children.Clear();
            pnlContent.Children.Add(verifyEmailAddressUserControl);
            lblVerifyEmail.FontSize = 14.0;
            lblVerifyEmail.FontWeight = FontWeights.DemiBold;
            lblVerifyEmail.Foreground = System.Windows.Media.Brushes.Black;
        }

        private void LoadCreateAdminAccountUserControl()
        {

        }

        /// <summary>
        /// Setting DialogResult closes a window shown with ShowDialog and returns false to the
        /// caller.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
