/*
 * Shared helpers for showing and hiding the status dialog around work, escaping HTML, and building
 * randomly styled HTML tips from constant message arrays. They also read DataRow cells with DBNull
 * mapped to null, pump the WPF dispatcher, build image toolbar buttons, forward to the global log
 * manager, and read or extract zip archives. Most members are static and keep no state. DoEvents
 * goes through one private Utils instance because the work it queues on the dispatcher is an
 * instance method. OperationStarting shows the status dialog that OperationEnded hides, and both
 * do nothing while unit tests run.
 */
namespace TorlaTra.Public
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Data;
    using System.IO;
    using System.Globalization;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Threading;
    using System.Windows.Controls;
    using System.Reflection;
    using System.Security.Permissions;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Solvofen.Shared;
    using TorlaTra;
    using TorlaTra.DataObjects;
    using TorlaTra.Dialogs;
    using NonUIConstants = TorlaTra.NonUIConstants;

    using System.Security.Cryptography;

    using Ionic.Zip;


    public class Utils
    {
        // Object methods

        internal static string AssemblyGuidString(Assembly assembly)
        {
            //
            // Get the attributes
            //
            object[] objects =
                assembly.GetCustomAttributes(typeof(GuidAttribute), false);

            //
            // Check for Guid attribute
            //
            if (objects.Length > 0)
            {
                // There was a GuidAttribute so return its value
                return ((GuidAttribute)objects[0]).Value;
            }

            // Return the string.Empty if the GuidAttribute was not found
            return string.Empty;
        }

        /// <summary>
        /// Returns the Base64 text of the SHA-1 hash of the input's UTF-8 bytes. The same input
        /// always gives the same 28-character string, and the result cannot be turned back into the
        /// input. A null input throws in GetBytes.
        /// </summary>
        internal static string EncryptString(string inputString)
        {
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(inputString));

            return Convert.ToBase64String(hash);
        }

        /// <summary>
        /// Reset comes before Show so the dialog appears with fresh state, and the progress message
        /// is set once it is shown. Under unit tests no window is touched.
        /// </summary>
        public static void OperationStarting()
        {
            if (!GlobalData.RunningUnitTests)
            {
                StatusDLG.Instance.Reset();
                StatusDLG.Instance.Show();
                StatusDLG.Instance.Message = "Operation in progress...";
            }
        }

        /// <summary>
        /// Hides the shared status dialog instance, and does nothing under unit tests, matching
        /// OperationStarting.
        /// </summary>
        public static void OperationEnded()
        {
            if (!GlobalData.RunningUnitTests)
            {
                StatusDLG.Instance.Hide();
            }
        }

        /// <summary>
        /// Gives the static DoEvents an object on which to call the instance methods DoEvents2 and
        /// ExitFrame; it is created once, when the class is initialized.
        /// </summary>
        private static Utils _instance = new Utils();

        /// <summary>
        /// Writes the four markup characters as named entities, writes any character above 159 as a
        /// decimal entity, and copies the rest unchanged. For example, "a&lt;é" becomes
        /// "a&amp;lt;&amp;#233;". Null returns null, and apostrophes pass through as they are.
        /// </summary>
        public static string HtmlEncode(string text)
        {
            if (text == null)
                return null;

            StringBuilder sb = new StringBuilder(text.Length);

            int len = text.Length;
            for (int i = 0; i < len; i++)
            {
                switch (text[i])
                {
                    case '<':
                        sb.Append("&lt;");
                        break;
                    case '>':
                        sb.Append("&gt;");
                        break;
                    case '"':
                        sb.Append("&quot;");
                        break;
                    case '&':
                        sb.Append("&amp;");
                        break;
                    case '=':
                    default:
                        // '=' and every other character not matched above land here. A character
                        // code of 160 becomes "&#160;", while 159 and below are copied as is.
                        if (text[i] > 159)
                        {
                            // decimal numeric entity
                            sb.Append("&#");
                            sb.Append(((int)text[i]).ToString(CultureInfo.InvariantCulture));
                            sb.Append(";");
                        }
                        else
                            sb.Append(text[i]);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Finds the column index by name and reads that cell, turning DBNull into null. A name not
        /// in the table gives index -1, and the array access throws.
        /// </summary>
        public static object Field(DataRow row, string fieldName)
        {
            object val = row.ItemArray[row.Table.Columns.IndexOf(fieldName)];

            return (val == DBNull.Value) ? null : val;
        }

        /// <summary>
        /// Same DBNull-to-null mapping by column position; an index outside the row's columns
        /// throws.
        /// </summary>
        public static object Field(DataRow row, int fieldIdx)
        {
            object val = row.ItemArray[fieldIdx];

            return (val == DBNull.Value) ? null : val;
        }

        internal static string GetRandomTip()
        {
            // Defaults to tips about the framework itself.
            return GetRandomTip(DbxFrameworkImpl.TIP_ON_FRAMEWORK);
        }

        /// <summary>
        /// Picks a tip for the topic and wraps it in HTML, applying each tag around the previous
        /// result. The text is always centered, since bBold is fixed true. The bItalic flip adds
        /// &lt;b&gt;, the bUnderline flip adds &lt;i&gt;, and fColor is always one of three colors,
        /// so the font tag is always added. For example, with bItalic true, bUnderline false and
        /// index 2 the result is &lt;font color='green'&gt;&lt;b&gt;&lt;center&gt;Tip:
        /// …&lt;/center&gt;&lt;/b&gt;&lt;/font&gt;. An unknown topic leaves the text empty but
        /// still wrapped.
        /// </summary>
        internal static string GetRandomTip(int onWhat)
        {
            bool bBold = true;
            bool bItalic = new Random().Next(0, 2) == 1;

            bool bUnderline = new Random().Next(0, 2) == 1;
            int iIndex = new Random().Next(0, 3);
            string fColor = String.Empty;
            if (iIndex == 0)
            {
                fColor = "red";
            }
            else if (iIndex == 1)
            {
                fColor = "blue";
            }
            else
            {
                fColor = "green";
            }

            //0 Tip text
            //----------
            string tipText = String.Empty;
            if (onWhat == DbxFrameworkImpl.TIP_ON_FRAMEWORK)
            {
                tipText = GetRandomSystemTip();
            }
            else if (onWhat == DbxFrameworkImpl.TIP_ON_ACCESS)
            {
                tipText = GetRandomAccessTip();
            }
            else if (onWhat == DbxFrameworkImpl.TIP_ON_SQL_SERVER)
            {
                tipText = GetRandomSqlServerTip();
            }
            else if (onWhat == DbxFrameworkImpl.TIP_ON_MYSQL)
            {
                tipText = GetRandomMySqlTip();
            }
            else if (onWhat == DbxFrameworkImpl.TIP_ON_ORACLE)
            {
                tipText = GetRandomOracleTip();
            }
            else if (onWhat == DbxFrameworkImpl.TIP_ON_IBM_DB2)
            {
                tipText = GetRandomDb2Tip();
            }
            else if (onWhat == DbxFrameworkImpl.TIP_ON_SQLITE)
            {
                tipText = GetRandomSQLiteTip();
            }

            //1 Is centered
            //-------------
            if (bBold)
            {
                tipText = "<center>" + tipText + "</center>";
            }

            //2 Is bold
            //---------
            if (bItalic)
            {
                tipText = "<b>" + tipText + "</b>";
            }

            //3 Is italic
            //-----------
            if (bUnderline)
            {
                tipText = "<i>" + tipText + "</i>";
            }

            //4 Has forecolor
            //---------------
            if (fColor != null)
            {
                tipText = "<font color='" + fColor + "'>" + tipText + "</font>";
            }

            return tipText;
        }

        /// <summary>
        /// Picks a uniformly random entry, from 0 to Length-1, and prefixes "Tip: ". The array must
        /// not be empty, because Next(0) returns 0 and indexing an empty array throws. The topic
        /// methods below follow the same pattern with their own arrays.
        /// </summary>
        internal static string GetRandomSystemTip()
        {
            var r = new System.Random();
            int iIndex = r.Next(NonUIConstants.SYSTEM_MESSAGES.Length);

            return "Tip: " + NonUIConstants.SYSTEM_MESSAGES[iIndex];
        }

        internal static string GetRandomAccessTip()
        {
            var r = new System.Random();
            int iIndex = r.Next(NonUIConstants.ACCESS_PLUGIN_MESSAGES.Length);

            return "Tip: " + NonUIConstants.ACCESS_PLUGIN_MESSAGES[iIndex];
        }

        internal static string GetRandomSqlServerTip()
        {
            var r = new System.Random();
            int iIndex = r.Next(NonUIConstants.SQL_SERVER_PLUGIN_MESSAGES.Length);

            return "Tip: " + NonUIConstants.SQL_SERVER_PLUGIN_MESSAGES[iIndex];
        }

        internal static string GetRandomMySqlTip()
        {
            var r = new System.Random();
            int iIndex = r.Next(NonUIConstants.MYSQL_PLUGIN_MESSAGES.Length);

            return "Tip: " + NonUIConstants.MYSQL_PLUGIN_MESSAGES[iIndex];
        }

        internal static string GetRandomOracleTip()
        {
            var r = new System.Random();
            int iIndex = r.Next(NonUIConstants.ORACLE_PLUGIN_MESSAGES.Length);

            return "Tip: " + NonUIConstants.ORACLE_PLUGIN_MESSAGES[iIndex];
        }

        internal static string GetRandomDb2Tip()
        {
            var r = new System.Random();
            int iIndex = r.Next(NonUIConstants.DB2_PLUGIN_MESSAGES.Length);

            return "Tip: " + NonUIConstants.DB2_PLUGIN_MESSAGES[iIndex];
        }

        internal static string GetRandomSQLiteTip()
        {
            var r = new System.Random();
            int iIndex = r.Next(NonUIConstants.SQLITE_PLUGIN_MESSAGES.Length);

            return "Tip: " + NonUIConstants.SQLITE_PLUGIN_MESSAGES[iIndex];
        }

		/// <summary>
		/// Lets pending dispatcher work on the current thread run, then returns to the caller.
		/// </summary>
		public static void DoEvents()
		{
            _instance.DoEvents2();
        }

        /// <summary>
        /// Queues ExitFrame at Background priority, then enters a nested message loop. Queued items
        /// of higher priority, such as input and rendering, are processed first. Only then does
        /// ExitFrame run and end the loop, so PushFrame returns.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public void DoEvents2()
        {
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(
                DispatcherPriority.Background,
                new DispatcherOperationCallback(ExitFrame), frame);
            Dispatcher.PushFrame(frame);
        }

        /// <summary>
        /// Setting Continue to false is what makes the nested PushFrame loop in DoEvents2 exit. The
        /// null return is not used there.
        /// </summary>
        public object ExitFrame(object f)
        {
            ((DispatcherFrame)f).Continue = false;

            return null;
        }

        /// <summary>
        /// Builds a 24-unit-wide, left-aligned button whose whole content is an image loaded from a
        /// relative URI.
        /// </summary>
        public static Button GetToolBarButton(string imagePath)
        {
            Button btn = new Button();
            btn.Width = 24;
            btn.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btn.Margin = new Thickness(0, 0, 0, 0);
            
            // Create The Image To Serve As The Buttons Content
            Image img = new Image();
            btn.Content = img;

            // Create The Source For The Image
            System.Windows.Media.Imaging.BitmapImage src = new System.Windows.Media.Imaging.BitmapImage();
            // Properties set between BeginInit and EndInit apply before the image loads.
            // DecodePixelWidth decodes the image at 200 pixels wide, with height scaled in
            // proportion, rather than at full size.
            src.BeginInit();
            src.UriSource = new Uri(imagePath, UriKind.Relative);
            src.DecodePixelWidth = 200;
            src.EndInit();

            // Set The Image's Source
            img.Source = src;

            // Return Button
            return btn;
        }

        /// <summary>
        /// Drops the message when no log manager is set, so callers need not check for one.
        /// </summary>
        public static void LogIt(LogCategory logCategory, string content)
        {
            if (GlobalData.LogManager == null)
                return ;

            GlobalData.LogManager.Log(logCategory, content);
        }

        /// <summary>
        /// Same null guard, for exceptions.
        /// </summary>
        public static void LogIt(Exception ex)
        {
            if (GlobalData.LogManager == null)
                return ;

            GlobalData.LogManager.LogException(ex);
        }

        /// <summary>
        /// Extracts each entry into a Temp folder under the common application data folder,
        /// creating the folder if needed and overwriting files already there. It returns, for each
        /// extracted entry, tempFolder joined with the entry's stored name.
        /// </summary>
        public static List<string> UnzipFile(string zipToUnpack)
        {
            List<string> returnArray = new List<string>();

            string tempFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            tempFolder = Path.Combine(tempFolder, "Temp");
            if (!Directory.Exists(tempFolder))
            {
                Directory.CreateDirectory(tempFolder);
            }

            // The trailing separator stops a sibling folder such as Temp2 from passing the prefix
            // test below.
            string baseFolder = Path.GetFullPath(tempFolder);
            if (!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                baseFolder += Path.DirectorySeparatorChar;
            }

            using (ZipFile zip = ZipFile.Read(zipToUnpack))
            {
                foreach (ZipEntry e in zip)
                {
                    // An entry whose stored name resolves outside Temp is skipped and left out of
                    // the result. For example, "..\x.txt" resolves to a file beside the Temp
                    // folder.
                    string targetPath = Path.GetFullPath(Path.Combine(tempFolder, e.FileName));
                    if (!targetPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    // Extraction uses the entry's stored name under tempFolder, so folders inside
                    // the archive are recreated there.
                    e.Extract(tempFolder, ExtractExistingFileAction.OverwriteSilently);
                    returnArray.Add(Path.Combine(tempFolder, e.FileName));
                }
            }

            return returnArray;
        }

        public static bool IsZipFile(string zipToUnpack)
        {
            return ZipFile.IsZipFile(zipToUnpack);
        }

        /// <summary>
        /// Instance method, unlike its neighbours, that returns the archive's entry count. A failed
        /// read throws rather than returning the initial -1.
        /// </summary>
        public int GetCountOfFilesInZipFile(string zipToUnpack)
        {
            int returnCount = -1;

            using (ZipFile zip = ZipFile.Read(zipToUnpack))
            {
                returnCount = zip.Count;
            }

            return returnCount;
        }

        /// <summary>
        /// Returns true only when the archive holds exactly one entry. The check is on the entry
        /// count alone, whatever that entry is called.
        /// </summary>
        public static bool EnsureZipHasSingleBAKFile(string zipToUnpack)
        {
            using (ZipFile zip = ZipFile.Read(zipToUnpack))
            {
                if (zip.Count != 1)
                    return false;
            }

            return true;
        }
    }
}
