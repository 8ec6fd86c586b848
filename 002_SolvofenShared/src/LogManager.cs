using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO;

namespace Solvofen.Shared
{
    /// <summary>
    /// Buffers log entries in memory and appends them as CSV lines to one file. Each category is
    /// off until it is enabled, and Close must be called to write the entries still in the buffer.
    /// </summary>
    public class LogManagerType
    {
        private LogConfigType _logConfig;
        private StreamWriter _logWriter;
        private LogDataType[] _logBuffer;
        private int _logIdx;
        /// <summary>
        /// One flag per LogCategory, indexed by (int)category, so the enum values must stay 0
        /// through n-1 with no gaps or explicit numbers beyond the count.
        /// </summary>
        private bool[] _categoriesEnabled = new bool[Enum.GetNames(typeof(LogCategory)).Length];
        // Summary:
        //      Initialized for all categories to be disabled by default.
        //      Log Buffer is flushed as needed, based on the _bufferSize.
        // Parameters:
        //      logConfig:
        //          Structure containing the Log Manager Configurations.
        // Returns:
        //      None
        // Errors:
        //      None
        public LogManagerType(LogConfigType logConfig)
        {
            _logConfig = logConfig;
            // This changes the caller's config object, which is also the one held in _logConfig.
            // The flush check in Log therefore sees the corrected size, so a BufferSize of 0 or -5
            // means every entry is written straight away.
            if (logConfig.BufferSize <= 0)
                logConfig.BufferSize = 1;
            _logBuffer = new LogDataType[logConfig.BufferSize];
            // Only a backslash counts as a separator here. A path written with forward slashes
            // skips directory creation, and CreateText then needs the folder to exist already.
            int backSlash = logConfig.LogFileName.LastIndexOf("\\");
            if (backSlash >= 0)
            {
                string pathDirectory = logConfig.LogFileName.Substring(0, backSlash);
                if (!Directory.Exists(pathDirectory))
                {
                    Directory.CreateDirectory(pathDirectory);
                }
            }
            // CreateText truncates any existing file of that name, so each new manager starts a
            // fresh log with only the header line.
            _logWriter = File.CreateText(logConfig.LogFileName);
            string content = "Date/Time,Category,Message";
            _logWriter.WriteLine(content);
            _logWriter.Flush();
        }
        // Summary:
        //      Enable Logging for a specific category or categories.
        // Returns:
        //      None
        // Errors:
        //      None
        public void Enable(LogCategory categoryToEnableForLogging)
        {
            _categoriesEnabled[(int)categoryToEnableForLogging] = true;
        }

        public void Disable(LogCategory categoryToEnableForLogging)
        {
            _categoriesEnabled[(int)categoryToEnableForLogging] = false;
        }

        public void EnableAll()
        {
            for (int i = 0;i < _categoriesEnabled.Length;i++)
                _categoriesEnabled[i] = true;
        }

        public void DisableAll()
        {
            for (int i = 0; i < _categoriesEnabled.Length; i++)
                _categoriesEnabled[i] = false;
        }

        // Summary:
        //      Check whether a specific category or categories are enabled.
        // Returns:
        //      True or False.
        // Errors:
        //      None
        public bool IsEnabled(LogCategory logCategory)
        {
            return _categoriesEnabled[(int)logCategory];
        }
        // Summary:
        //      Log a debugging message into the log buffer.
        // Parameters:
        //      logContent:
        //          Debug content to write.
        // Returns:
        //      True if the content was logged.
        // Errors:
        //      None
        public bool LogDebug(string logContent)
        {
            return Log(LogCategory.Debug, logContent);
        }
        // Summary:
        //      Log an information message into the log buffer.
        // Parameters:
        //      logContent:
        //          Information to write.
        // Returns:
        //      True if the content was logged.
        // Errors:
        //      None
        public bool LogInfo(string logContent)
        {
            return Log(LogCategory.Info, logContent);
        }
        // Summary:
        //      Log an error message into the log buffer.
        // Parameters:
        //      logContent:
        //          Error message to write.
        // Returns:
        //      True if the content was logged.
        // Errors:
        //      None
        public bool LogError(string logContent)
        {
            return Log(LogCategory.Error, logContent);
        }
        // Summary:
        //      Log an exception message and the stack trace into the log buffer.
        // Parameters:
        //      exception:
        //          Exception object.
        // Returns:
        //      True if the content was logged.
        // Errors:
        //      None
        public bool LogException(string logContent)
        {
            return Log(LogCategory.Exception, logContent);
        }

        public bool LogException(Exception exception)
        {
            // An exception produces two lines, the message and then the stack trace. If Exception
            // logging is disabled, the first call fails and neither line is logged.
            if (!Log(LogCategory.Exception, exception.Message))
                return false;
            return Log(LogCategory.Exception, exception.StackTrace);
        }

        // Summary:
        //      Log an performance message into the log buffer.
        // Parameters:
        //      logContent:
        //          performance to write.
        // Returns:
        //      True if the content was logged.
        // Errors:
        //      None
        public bool LogPerformance(string logContent)
        {
            return Log(LogCategory.Performance, logContent);
        }
        // Summary:
        //      Log an Api Call.
        // Parameters:
        //      logContent:
        //          Logs API calls that end users makes.
        // Returns:
        //      True if the content was logged.
        // Errors:
        //      None
        public bool LogAPICalls(string logContent)
        {
            return Log(LogCategory.ApiCall, logContent);
        }
        // Summary:
        //      Log an SQL commands call.
        // Parameters:
        //      logContent:
        //          Logs SQL commands that end users makes.
        // Returns:
        //      True if the content was logged.
        // Errors:
        //      None
        public bool LogSqlCalls(string logContent)
        {
            return Log(LogCategory.SqlCall, logContent);
        }

        // Summary:
        //      Log a XML from any object.
        public bool LogApiCallAsXML(object objToLogAsXML, string xmlFileName)
        {
            // XML output is controlled by the ApiCall switch, not a category of its own. The file
            // is written at once, bypassing the buffer, and any serialization or file error is
            // reported only as false.
            if (!IsEnabled(LogCategory.ApiCall))
                return false;
            try
            {
                StringBuilder sb = new StringBuilder();
                StringWriter sw = new StringWriter(sb);
                XmlSerializer serializer = new XmlSerializer(objToLogAsXML.GetType());
                serializer.Serialize(sw, objToLogAsXML);
                sw.Close();
                LogContentAsXML(sb.ToString(), xmlFileName);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Values are joined with ", " and null elements appear as "null". For example, {1, null,
        /// "a"} logs "1, null, a". The result is logged under Debug, so nothing is written when
        /// Debug is disabled.
        /// </summary>
        public void LogDebugValues(object[] values)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < values.Length;i++)
            {
                if (i > 0)
                    sb.Append(", ");
                if (values[i] != null)
                    sb.Append(values[i].ToString());
                else
                    sb.Append("null");
            }
            LogDebug(sb.ToString());
        }
        // Summary:
        //      Flush remaining log contents and closes the log.
        // Parameters:
        //      None
        // Returns:
        //      None
        // Errors:
        //      None
        public void Close()
        {
            // Calling Close a second time does nothing. After Close, Log still returns true for
            // enabled categories, but the entry is dropped.
            if (_logWriter != null)
            {
                Commit();
                _logWriter.Close();
                _logWriter = null;
            }
        }
        // Summary:
        //      Write the logging contents into the log buffer.
        // Parameters:
        //      category:
        //          Log Category.
        //      logContent:
        //          Information to write.
        // Returns:
        //      True if the category is enabled.
        // Errors:
        //      None
        public bool Log(LogCategory category, string logContent)
        {
            // A disabled category is rejected here, before any entry is allocated.
            if (!IsEnabled(category))
                return false;
            LogDataType logData = new LogDataType();
            logData.Category = category;
            logData.Data = logContent;
            Log(logData);
            return true;
        }
        private void Log(LogDataType logData)
        {
            // Do not log once the log has been closed
            if (_logWriter == null)
                return;
            // Entries pile up until the buffer holds BufferSize items. With the default of 100,
            // the 100th call writes all 100 lines and resets the index to 0.
            _logBuffer[_logIdx++] = logData;
            if (_logIdx == _logConfig.BufferSize)
                Commit();
        }
        // Summary:
        //      Write buffered log to disk.
        // Parameters:
        //      None
        // Returns:
        //      None
        // Errors:
        //      None
        private void Commit()
        {
            try
            {
                for (int i = 0; i < _logIdx; i++)
                {
                    // The timestamp is the moment the entry was created, not the moment it reaches
                    // disk. It is local time with month first, for example 03/07/2024 14:05:09.
                    string content = _logBuffer[i].Date.ToString("MM/dd/yyyy HH:mm:ss") + ",";
                    content += _logBuffer[i].Category.ToString() + ",\"";
                    // The message is wrapped in quotes so that commas inside it stay in the third
                    // CSV column.
                    content += _logBuffer[i].Data + "\"";
                    _logWriter.WriteLine(content);
                }
                // The index is reset after every buffered line has been written, or when a write fails.
                _logIdx = 0;
                _logWriter.Flush();
            }
            catch (Exception)
            {
                _logIdx = 0;
            }
        }

        private void LogContentAsXML(string xmlContent, string xmlFileName)
        {
            // The XML file goes into the same directory as the log file. A file of the same name
            // there is overwritten.
            StreamWriter tempWriter = File.CreateText(Path.Combine(
                Path.GetDirectoryName(_logConfig.LogFileName), xmlFileName));
            tempWriter.Write(xmlContent);
            tempWriter.Flush();
            tempWriter.Close();
        }
    }

    // For internal use only by the LogManager;
    // This is a structure that will contain the
    // timestamp, the category, and the contents to write
    // into the log file.
    internal class LogDataType
    {
        private LogCategory _logCategory; 
        /// <summary>
        /// This is set when the instance is constructed, which fixes the time shown in the log.
        /// </summary>
        private DateTime _date = System.DateTime.Now;
        private string _data;

        internal DateTime Date
        {
            get { return _date; }
            set { _date = value; }
        }

        internal LogCategory Category
        {
            get { return _logCategory; }
            set { _logCategory = value; }
        }
        
        internal string Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }

    // This is a structure that will contain the values for
    // the configuration of the Log Manager.
    public class LogConfigType
    {
        private string _logFileName;
        /// <summary>
        /// Used when the caller never sets BufferSize.
        /// </summary>
        private int _bufferSize = 100;

        public string LogFileName
        {
            get { return _logFileName; }
            set { _logFileName = value; }
        }

        public int BufferSize
        {
            get { return _bufferSize; }
            set { _bufferSize = value; }
        }
    }

    // Values for the log Item Category
    public enum LogCategory
    {
        Debug,
        Info,
        /// <summary>
        /// Warning has no helper method, but it can still be enabled and logged through
        /// Log(LogCategory.Warning, ...).
        /// </summary>
        Warning,
        Error,
        Exception,
        Performance,
        SqlCall,
        ApiCall
    };
}
