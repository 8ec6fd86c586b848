/*
 * Reports an exception by building a plain-text report and uploading it as a new file over FTP,
 * using connection settings read from NonUIConstants. The report holds the exception, machine
 * details and product version. The sections are appended in a fixed order to one StringBuilder
 * before a single upload. Any failure along the way is swallowed, so callers never see an
 * exception from here.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Controls;
using TorlaTra.DataObjects;

namespace TorlaTra.Utilities
{
    public class ErrorHandler
    {
        /// <summary>
        /// Read once when the class is first used; these are only passed to FTPManager.
        /// </summary>
        private static string ftpServerAddress = NonUIConstants.TORLATRA_FTP_SERVER_ADDRESS;
        private static string userName = NonUIConstants.TORLATRA_FTP_SERVER_USERNAME;
        private static string password = NonUIConstants.TORLATRA_FTP_SERVER_PASSWORD;

        /// <summary>
        /// Handles uncaught exceptions 
        /// </summary>
        /// <param name="ex"></param>
        public static void HandleError(Exception ex)
        {

            // The file name carries the customer id and a timestamp to the second, so two reports
            // from one customer within the same second get the same name.
            try
            {
                // lets make a unique file name
                string fileName = "EX_" + GlobalData.CustomerId + "_" +
                                      DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ".txt";

                // Upload file to ftp for future analysis
                FTPManager ftp = new FTPManager(ftpServerAddress, userName, password);

                StringBuilder result = new StringBuilder();
                AppendExceptionDetails(result, ex);
                AppendSystemInfo(result);
                AppendCustomerInfo(result);

                // Encoding.Unicode is UTF-16 little-endian, so each character takes at least two
                // bytes in the uploaded file.
                ftp.UploadFile(fileName, Encoding.Unicode.GetBytes(result.ToString()));
            }
            catch (Exception)
            {
            }
        }

        private static void AppendExceptionDetails(StringBuilder sb, Exception ex)
        {
            sb.AppendLine("****************************************************************");
            sb.AppendLine("***                  Exception Details                       ***");
            sb.AppendLine("****************************************************************");
            // Only the day is written here; the time of day appears in the file name.
            sb.AppendLine("Date error occurred: " + DateTime.Now.ToString("dd MMM yyyy"));
            sb.AppendLine(ex.Message);
            sb.AppendLine(ex.StackTrace);
        }

        private static void AppendSystemInfo(StringBuilder sb)
        {
            sb.AppendLine("****************************************************************");
            sb.AppendLine("***                  System Info                             ***");
            sb.AppendLine("****************************************************************");
            IDictionary<string, string> systemInfo = SystemInfo.GetSystemInfo();
            foreach (var key in systemInfo.Keys)
            {
                   // Lines follow whatever enumeration order the returned dictionary gives.
                   sb.AppendLine(key + ": " + systemInfo[key]);
            }
        }

        private static void AppendCustomerInfo(StringBuilder sb)
        {
            sb.AppendLine("****************************************************************");
            sb.AppendLine("***                  Version Info                            ***");
            sb.AppendLine("****************************************************************");
            sb.AppendLine("Customer Id: " + GlobalData.CustomerId);
            sb.AppendLine("Version Info: " + GlobalData.Version + " " + GlobalData.Edition + " " + GlobalData.ReleaseType);
        }
    }
}
