/*
 * Sends a message with optional attachments through either MAPI or SMTP, as a page hosted in a
 * BaseDialog. The constructor loads the saved email settings and picks the initial delivery option
 * from them. When Send is pressed, the host calls ValidateData. It shows a status line and calls
 * one of two senders, and each sender turns any exception into an ErrorType; a null result means
 * the mail went out. Attachments are kept as a semicolon-separated list in a text box: the file
 * picker appends to it, and GetAttachments splits it again at send time. The SMTP settings button
 * opens a separate dialog and rereads the saved settings afterwards, unless that dialog returns
 * false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TorlaTra.Xml;
using TorlaTra.DataObjects;
using TorlaTra.Public;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;
using System.ServiceModel;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for ContactUsUserControl.xaml
    /// </summary>
    public partial class ContactUsUserControl : RenneLorUserControl
    {
        private EmailConfig emailConfig = null;
        private MainWindow _mainWindow = null;

        public ContactUsUserControl()
        {
            InitializeComponent();

            _mainWindow = (MainWindow) Application.Current.MainWindow;
            
            // Set the initial email delivery option
            emailConfig = PlugInConfigManager.ReadEmailConfig();
            // SMTP is chosen when there are no saved settings or a non-blank user name is saved.
            // For example, null settings pick SMTP, and a user name of "  " trims to empty and
            // picks MAPI.
            if (emailConfig == null || (emailConfig.UserName != null && emailConfig.UserName.Trim().Length > 0))
            {
                rbUseSMTP.IsChecked = true;
            }
            else
            {
                rbUseMAPI.IsChecked = true;
            }
        }

        public override string GetTitle()
        {
            return "Contact Us";
        }

        public override string GetInitialMessage()
        {
            return "Use this form to setup your preferences as to \r\nhow would you like to send us an email.";
        }

        public override Button[] GetButtons(Button[] existingButtons)
        {
            // Renames the first host-supplied button, so the array must hold at least one button.
            existingButtons[0].Content = "Send";
            return existingButtons;
        }

        public override ErrorType ValidateData()
        {
            ErrorType et = null;
            // Tag is cast to BaseDialog, so the control must be hosted with Tag set to that
            // dialog.
            BaseDialog bd = (BaseDialog)this.Tag;
            bd.ShowMessage("Sending email...", MessageType.Info);
            // The send runs on this UI thread and blocks, so pending events are processed first to
            // let the status message appear.
            Utils.DoEvents();
            // IsChecked is a bool?, so only true selects MAPI; false or null falls through to
            // SMTP.
            if (rbUseMAPI.IsChecked == true)
            {
                et = SendMailUsingMAPI();
            }
            else
            {
                et = SendMailUsingSMTP();
            }

            return et;
        }

        private void ClearAttachments_Click(object sender, RoutedEventArgs e)
        {
            this.txtAttachments.Text = string.Empty;
        }

        private ErrorType SendMailUsingMAPI()
        {
            ErrorType et = null;
            try
            {
                // Unlike the SMTP path, the subject is passed untrimmed here; only the body is
                // trimmed.
                Email.MapiSendMail.SendMail(txtSubject.Text, rtxtBody.Text.Trim(), GetAttachments());
            }
            catch (Exception ex)
            {
                et = new ErrorType(ex.Message);
            }
            return et;
        }

        private ErrorType SendMailUsingSMTP()
        {
            ErrorType et = null;
            try
            {
                Email.SendMail sm = new Email.SendMail();
                SetEmailConfig(sm);

                // The recipient is fixed here, not taken from emailConfig.To.
                sm.To = "support@dbtool.example";
                sm.Subject = txtSubject.Text.Trim();
                sm.Message = rtxtBody.Text.Trim();
                sm.FileNames = GetAttachments();
                sm.send();
            }
            catch (Exception ex)
            {
                et = new ErrorType(ex.Message);
            }
            return et;
        }

        private string[] GetAttachments()
        {
            // Empty pieces are dropped: "a.txt;;b.txt" gives two names, and an empty box gives an
            // empty array.
            return this.txtAttachments.Text.Split(";".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
        }

        private void SetEmailConfig(Email.SendMail sm)
        {
            // With no saved SMTP settings the message goes out unconfigured and the send reports why.
            if (this.emailConfig == null)
            {
                return;
            }
            sm.ServerName = this.emailConfig.ServerName;
            try
            {
                // A null port string converts to 0. Text that is not a number throws, and the
                // throw is swallowed, leaving Port as SendMail set it.
                sm.Port = Convert.ToInt32(this.emailConfig.ServerPort);
            }
            catch (Exception) { }
            sm.UserName = this.emailConfig.UserName;
            sm.Password = this.emailConfig.Password;
            sm.UseSSL = this.emailConfig.UseSSL;
            sm.From = this.emailConfig.From;
        }

        private void btnSelectAttachments_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.CheckFileExists = true;
            System.Windows.Forms.DialogResult dr = ofd.ShowDialog();
            if (dr != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            foreach (string f in ofd.FileNames)
            {
                // A separator goes in only when the box already has text, so the list never starts
                // with ';'.
                if (this.txtAttachments.Text.Length > 0)
                {
                    this.txtAttachments.Text += ";";
                }
                this.txtAttachments.Text += f;
            }
        }

        private void BtnConfigureSMTPSettings_Click(object sender, RoutedEventArgs e)
        {
            ConfigureSMTPSettingsDLG dlg = new ConfigureSMTPSettingsDLG();
            dlg.Initialize(emailConfig);
            bool? dr = dlg.ShowDialog();
            // Only an explicit false skips the reload; a null result still rereads the settings.
            if(dr == false)
            {
                return;
            }
            emailConfig = PlugInConfigManager.ReadEmailConfig();
        }
    }

    /// <summary>
    /// Wraps ConfigureSMTPSettingsUserControl in a BaseDialog. Initialize forwards the current
    /// settings, which may be null, to that control.
    /// </summary>
    class ConfigureSMTPSettingsDLG : BaseDialog
    {
        internal ConfigureSMTPSettingsDLG() 
            : base (new ConfigureSMTPSettingsUserControl())
        {
            this.HelpLinkID = NonUIConstants.HELP_ID_DLG_CONFIGURE_SMTP_SETTINGS;
        }

        internal void Initialize(EmailConfig emailConfig)
        {
            // UserControl returns the control passed to the base constructor, so this cast matches
            // what the constructor created.
            ConfigureSMTPSettingsUserControl csUC = (ConfigureSMTPSettingsUserControl)this.UserControl;
            csUC.Initialize(emailConfig);
        }
    }
}
