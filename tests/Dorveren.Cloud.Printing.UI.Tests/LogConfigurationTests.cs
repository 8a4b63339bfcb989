/*
 * Checks that LogConfiguration reads the log4net.config found beside its own assembly, falls back
 * to defaults for missing or unparsable values, writes changes back to the file, and keeps the log
 * file path relative to that folder when the file lies beneath it.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;

namespace Dorveren.Cloud.Printing.UI.Tests
{
    public class LogConfigurationTests
    {
        [Fact]
        public void ReadsAndWritesTheLog4netFileBesideTheSnapIn()
        {
            // The folder comes from the assembly's code base as a local path, because
            // LogConfiguration is expected to read log4net.config from beside its own assembly.
            string folder = Path.GetDirectoryName(new Uri(typeof(LogConfiguration).Assembly.EscapedCodeBase).LocalPath);
            string file = Path.Combine(folder, "log4net.config");
            // maximumFileSize has no value attribute and maxSizeRollBackups is not a number, so
            // the first read must fall back to the defaults asserted below, 1MB and 10.
            File.WriteAllText(file, "<log4net><appender name='RollingFile'><file value='x.log'/><maximumFileSize/>"
                + "<maxSizeRollBackups value='many'/></appender><root><level value='DEBUG'/></root></log4net>");
            try
            {
                var config = new LogConfiguration();
                Assert.Equal(new object[] { "x.log", "DEBUG", "1MB", 10 },
                    new object[] { config.LogFile, config.Level, config.MaxFileSize, config.MaxBackups });

                config.Level = "WARN";
                config.MaxFileSize = "500KB";
                config.MaxBackups = 3;
                config.LogFileAbsolute = Path.Combine(folder, "logs", "a.log");
                // A path under the assembly folder is stored relative to it with forward slashes:
                // <folder>/logs/a.log becomes "logs/a.log".
                Assert.Equal("logs/a.log", config.LogFile);
                config.Save();

                var doc = new XmlDocument();
                doc.Load(file);
                // Reloads the file as XML, so the check sees what Save wrote to disk and not the
                // object's memory.
                Assert.Equal("500KB", ((XmlElement)doc.SelectSingleNode("//maximumFileSize")).GetAttribute("value"));
                config = new LogConfiguration();
                Assert.Equal(new object[] { "logs/a.log", "WARN", "500KB", 3 },
                    new object[] { config.LogFile, config.Level, config.MaxFileSize, config.MaxBackups });
                Assert.Equal(Path.Combine(folder, "logs", "a.log"), config.LogFileAbsolute);

                // A path outside the folder is kept exactly as given.
                config.LogFileAbsolute = "/var/log/cp.log";
                Assert.Equal("/var/log/cp.log", config.LogFile);
                config.LogFileAbsolute = Path.Combine(folder, "my logs", "a.log");
                // The space in "my logs" is kept as is, not escaped.
                Assert.Equal("my logs/a.log", config.LogFile);
            }
            finally
            {
                // Runs even when an assertion fails, so no later test reads this file.
                File.Delete(file);
            }
        }
    }
}
