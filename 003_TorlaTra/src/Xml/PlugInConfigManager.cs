/*
 * Reads and writes e-mail settings: server, port, credentials, SSL flag, sender and recipient.
 * ReadEmailConfigFromXMLDoc takes them from child elements of an XML file. SaveEmailConfig and
 * ReadEmailConfig round-trip them through one user-setting record as semicolon-separated key=value
 * pairs, and the text SaveEmailConfig writes is the format ReadEmailConfig parses.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using TorlaTra.DataObjects;

namespace TorlaTra.Xml
{
    class PlugInConfigManager
    {
        internal static EmailConfig ReadEmailConfigFromXMLDoc()
        {
            EmailConfig ec = new EmailConfig();

            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver keeps the loader from fetching external DTDs or entities named in
            // the file.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(NonUIConstants.PLUGIN_CFG_XML_FILE_PATH_AND_NAME);
            }
            catch (Exception)
            {
                // A file that fails to load yields null, unlike a missing EmailConfig element,
                // which yields an empty config.
                return null;
            }
            XmlNode sertingsNode = xmlDoc.DocumentElement.SelectSingleNode("EmailConfig");
            if (sertingsNode == null)
            {
                return ec;
            }

            // Every child element must exist: a missing one makes SelectSingleNode return null,
            // and reading InnerText then throws.
            ec.ServerName = sertingsNode.SelectSingleNode("ServerName").InnerText;
            ec.ServerPort = sertingsNode.SelectSingleNode("Port").InnerText;
            ec.UserName = sertingsNode.SelectSingleNode("Username").InnerText;
            ec.Password = sertingsNode.SelectSingleNode("Password").InnerText;
            // Convert.ToBoolean accepts "True"/"False" in any case and throws FormatException on
            // other text.
            ec.UseSSL = Convert.ToBoolean(sertingsNode.SelectSingleNode("UseSSL").InnerText);
            ec.From = sertingsNode.SelectSingleNode("From").InnerText;
            ec.To = sertingsNode.SelectSingleNode("To").InnerText;

            return ec;
        }

        internal static EmailConfig ReadEmailConfig()
        {

            UserSettingsDOType[] userSettings = GlobalData.DbManager.GetUserSettings((int)SettingID.EmailConfig, null, null);
            // Only the first returned record is used, and no record at all gives null.
            if ((userSettings == null) || (userSettings.Length == 0))
            {
                return null;
            }

            // For example, "ServerName=smtp;Port=25;" splits into "ServerName=smtp", "Port=25" and
            // a trailing empty piece.
            string[] temp = userSettings[0].Value.Split(";".ToCharArray());
            
            EmailConfig ec = new EmailConfig();
            
            foreach (string s in temp)
            {
                string[] s1 = s.Split("=".ToCharArray());
                // Pieces without exactly one '=' are skipped, such as the trailing empty piece or
                // a value that itself contains '='.
                if (s1.Length != 2)
                {
                    continue;
                }
                // Keys match case-insensitively and unknown keys are ignored. A repeated key
                // overwrites the earlier value.
                if (s1[0].ToLower().Equals("ServerName".ToLower()))
                {
                    ec.ServerName = s1[1];
                }
                else if (s1[0].ToLower().Equals("Port".ToLower()))
                {
                    ec.ServerPort = s1[1];
                }
                else if (s1[0].ToLower().Equals("Username".ToLower()))
                {
                    ec.UserName = s1[1];
                }
                else if (s1[0].ToLower().Equals("Password".ToLower()))
                {
                    ec.Password = s1[1];
                }
                else if (s1[0].ToLower().Equals("UseSSL".ToLower()))
                {
                    ec.UseSSL = Convert.ToBoolean(s1[1]);
                }
                else if (s1[0].ToLower().Equals("From".ToLower()))
                {
                    ec.From = s1[1];
                }
                else if (s1[0].ToLower().Equals("To".ToLower()))
                {
                    ec.To = s1[1];
                }
            }

            return ec;
        }

        internal static void SaveEmailConfig(EmailConfig emailConfig)
        {
            if (emailConfig == null)
            {
                return;
            }

            UserSettingsDOType u = new UserSettingsDOType();
            // The setting ID is stored as the enum's numeric value in text form.
            u.SettingID = ((int)SettingID.EmailConfig).ToString();
            StringBuilder sb = new StringBuilder();

            // Each pair ends with ';', the separator ReadEmailConfig splits on. A null field is
            // written as an empty value and reads back as "".
            sb.Append("ServerName=" + emailConfig.ServerName + ";");
            sb.Append("Port=" + emailConfig.ServerPort + ";");
            sb.Append("Username=" + emailConfig.UserName + ";");
            sb.Append("Password=" + emailConfig.Password + ";");
            // bool.ToString gives "True" or "False", which Convert.ToBoolean parses back when
            // reading.
            sb.Append("UseSSL=" + emailConfig.UseSSL.ToString() + ";");
            sb.Append("From=" + emailConfig.From + ";");
            sb.Append("To=" + emailConfig.To + ";");
            u.Value = sb.ToString();

            GlobalData.DbManager.SaveUserSettings(u);
        }
    }
}
