/*
 * Collects SMTP server, port, credentials, SSL flag and sender address on a dialog page.
 * Initialize fills the page from a saved EmailConfig. Validation checks the port and then passes
 * the entered values to PlugInConfigManager.SaveEmailConfig. The constructor presets the port to
 * 25, and Initialize overwrites it whenever it gets a non-null config.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using TorlaTra.DataObjects;
using TorlaTra.Public;
using TorlaTra.Utilities;
using TorlaTra.Xml;

namespace TorlaTra.Dialogs
{
    public partial class ConfigureSMTPSettingsUserControl : RenneLorUserControl
    {
        public ConfigureSMTPSettingsUserControl()
        {
            this.InitializeComponent();

            this.txtPort.Text = "25";
        }

        public override string GetTitle()
        {
            return "Configure SMTP Settings";
        }

        public override ErrorType ValidateData()
        {
            ErrorType error = null;

            if (this.txtPort.Text == null || this.txtPort.Text.Trim().Length == 0)
                return error = new ErrorType("Port number must be entered.");

            try
            {
                // Convert.ToInt32 throws on text like "abc" or on values past int range such as
                // "99999999999", and both cases land in the catch; "0" or "-5" parse and hit the
                // greater-than-zero check.
                int portNum = Convert.ToInt32(this.txtPort.Text.Trim());
                if (portNum <= 0)
                    return error = new ErrorType("Port number must be greater than zero.");
            }
            catch (Exception)
            {
                return error = new ErrorType("Port number must be numeric and greater than zero.");
            }

            // Saving happens inside validation, so every call that passes the port checks writes
            // the settings; the stored port is the untrimmed text, so " 25 " keeps its spaces.
            EmailConfig configParams = new EmailConfig();
            configParams.ServerName = this.txtServerName.Text;
            configParams.ServerPort = this.txtPort.Text;
            configParams.UserName = this.txtUserName.Text;
            configParams.Password = this.txtPassword.Password;
            // IsChecked is a nullable bool, and comparing with true maps null to false.
            configParams.UseSSL = this.chkUseSSL.IsChecked == true;
            configParams.From = this.txtFrom.Text;

            PlugInConfigManager.SaveEmailConfig(configParams);

            return error;
        }

        internal void Initialize(EmailConfig configParams)
        {
            // A null config leaves the constructor defaults, including port 25, in place.
            if (configParams == null)
                return;

            this.txtServerName.Text = configParams.ServerName;
            this.txtPort.Text = configParams.ServerPort;
            this.txtUserName.Text = configParams.UserName;
            this.txtPassword.Password = configParams.Password;
            this.chkUseSSL.IsChecked = configParams.UseSSL;
            this.txtFrom.Text = configParams.From;
        }
    }
}
