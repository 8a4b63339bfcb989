using System;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Text;

namespace Dorveren.Cloud.Printing.UI
{
    /// <summary>
    /// Read and write from log4net.config configuration file, to be able to change log
    /// settings for CloudPrintingService.exe.
    /// </summary>
    public class LogConfiguration
    {
        /// <summary>
        /// Every setting is read and written through these XPath queries, so an appender named
        /// anything other than 'RollingFile' is neither read nor changed.
        /// </summary>
        private const string APP_XPATH = "//appender[@name='RollingFile']"; 
        private const string FILE_XPATH = "//appender[@name='RollingFile']/file";
        private const string LEVEL_XPATH = "//root/level";
        private const string MAXSIZE_XPATH = "//appender[@name='RollingFile']/maximumFileSize";
        private const string MAXBACKUPS_XPATH = "//appender[@name='RollingFile']/maxSizeRollBackups";
        private const string VALUE_ATTR = "value";
        private const string DEFAULT_LOG_FILE = "CloudPrintingService.log";
            
        
        private XmlDocument configDoc;
        private string configFolder;
        private string configFile;
        private string logFile;
        private string level;
        private string maxFileSize;
        private int maxBackups;

        /// <summary>
        /// Construct a LogConfiguration with default values.
        /// </summary>
        public LogConfiguration()
        {
            string executingAssemblyCodeBase = Assembly.GetExecutingAssembly().EscapedCodeBase;
            // log4net.config is expected next to this assembly, which is taken to be the service's
            // install folder.
            configFolder = Path.GetDirectoryName(new Uri(executingAssemblyCodeBase).LocalPath);
            configFile = Path.Combine(configFolder, "log4net.config");
            configDoc = new XmlDocument();
            Read();
        }

        /// <summary>
        /// Reads log4net settings from the log4net.config file.
        /// </summary>
        public void Read()
        {
            try
            {
                configDoc.Load(configFile);
            }
            catch (Exception e)
            {
                // A load failure is only traced; the defaults below then stand in for the missing
                // file.
                Trace.TraceError("Error reading file {0}\n\t{1}", configFile, e.Message);
            }

            this.logFile = ReadAttribute(FILE_XPATH, VALUE_ATTR, DEFAULT_LOG_FILE);
            this.level = ReadAttribute(LEVEL_XPATH, VALUE_ATTR, "INFO");
            this.maxFileSize = ReadAttribute(MAXSIZE_XPATH, VALUE_ATTR, "1MB");
            
            string maxBackupsString = ReadAttribute(MAXBACKUPS_XPATH, VALUE_ATTR, "10");
            try
            {
                // A value that is not a number falls back to 10, the same as when it is missing.
                maxBackups = int.Parse(maxBackupsString);
            }
            catch 
            {
                maxBackups = 10;
            }
        }

        private string ReadAttribute(string parentElement, string attributeName, string defaultValue)
        {
            string value = defaultValue;
            // If the element or its attribute is missing or empty, the default is returned.
            XmlElement element = configDoc.SelectSingleNode(parentElement) as XmlElement;
            if (element != null)
            {
                value = element.GetAttribute(attributeName);
                if (string.IsNullOrEmpty(value))
                {
                    value = defaultValue;
                }
            }
            return value;
        }

        /// <summary>
        /// If the element is missing, nothing is written and an error is traced; new elements are
        /// never created.
        /// </summary>
        private void WriteAttribute(string parentElement, string attributeName, string attributeValue)
        {
            XmlElement element = configDoc.SelectSingleNode(parentElement) as XmlElement;
            if (element != null)
            {
                XmlAttribute attribute = element.GetAttributeNode(attributeName);
                if (attribute == null)
                {
                    attribute = configDoc.CreateAttribute(attributeName);
                    element.Attributes.Append(attribute);
                }
                attribute.Value = attributeValue;
            }
            else
            {
                Trace.TraceError("Error: log4net.config does not contain an element {0}", parentElement);
            }
        }

        /// <summary>
        /// Gets or sets the file used for log output. If the configured file is located within the
        /// executing folder of CloudPrintingService.exe, then it is returned as a relative path. If not, 
        /// then it is returned as an absolute path.
        /// </summary>
        public string LogFile
        {
            get { return logFile; }
            // The value goes straight into the document, but nothing reaches disk until Save is
            // called.
            set
            {
                logFile = value;
                WriteAttribute(FILE_XPATH, VALUE_ATTR, logFile);
            }
        }

        /// <summary>
        /// Gets an absolute path for the log file.
        /// </summary>
        public string LogFileAbsolute
        {
            get
            {
                // A rooted logFile wins in Path.Combine, so absolute paths pass through unchanged.
                return Path.Combine(configFolder, logFile);
            }
            set
            {
                Uri logFileUri = new Uri(value);
                // The trailing backslash makes MakeRelativeUri treat configFolder as a folder;
                // without it the last folder name would be dropped from the relative path.
                Uri configFolderUri = new Uri(configFolder + @"\");
                // The relative URI is escaped ("my%20logs/a.log"), the file name is not.
                string relativePath = Uri.UnescapeDataString(configFolderUri.MakeRelativeUri(logFileUri).ToString());
                // The relative form is kept only when it is shorter. A file in "C:\Svc\logs\a.log"
                // with configFolder "C:\Svc" gives "logs/a.log", while a path on another drive
                // stays absolute.
                if (relativePath.Length < value.Length)
                {
                    LogFile = relativePath;
                }
                else
                {
                    LogFile = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the log level to use.
        /// </summary>
        public string Level
        {
            get { return level; }
            set
            {
                level = value;
                WriteAttribute(LEVEL_XPATH, VALUE_ATTR, level);
            }
        }

        /// <summary>
        /// Gets or sets the maximum file size the log file can grow to before it is backupped.
        /// This value is a string with a number and a scale, e.g. "10MB".
        /// </summary>
        public string MaxFileSize
        {
            get { return maxFileSize; }
            set
            {
                maxFileSize = value;
                WriteAttribute(MAXSIZE_XPATH, VALUE_ATTR, maxFileSize);
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of backups created when the log grows too large.
        /// </summary>
        public int MaxBackups
        {
            get { return maxBackups; }
            set
            {
                maxBackups = value;
                WriteAttribute(MAXBACKUPS_XPATH, VALUE_ATTR, maxBackups.ToString());
            }
        }

        /// <summary>
        /// Writes the configuration to the configuration file.
        /// </summary>
        /// <exception cref="Exception">The file could not be written.</exception>
        public void Save()
        {
            XmlWriter writer = null;
            try
            {
                // The whole document is written back as UTF-8. A failure is traced and handed on
                // to the caller.
                writer = new XmlTextWriter(configFile, Encoding.UTF8);
                configDoc.WriteTo(writer);
            }
            catch (Exception e)
            {
                Trace.TraceError("Failed to save log configuration: {0}", e.Message);
                throw;
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }
    }
}
