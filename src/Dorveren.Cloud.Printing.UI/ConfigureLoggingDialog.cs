using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Dorveren.Cloud.Printing.UI
{
    /// <summary>
    ///	Dialog for configure the logging level. It allows to change in real time the logging level.
    ///	Use de OK/CANCEL button to confirm/discard chages.
    /// </summary>
    public partial class ConfigureLoggingDialog : Form
    {
        /// <summary>
        /// The combobox index equals the level number, so the items from resources must stay in the
        /// order OFF, FATAL, ERROR, WARN, INFO, DEBUG.
        /// </summary>
        private static LogLevelMap levelMap = new LogLevelMap();
        private LogConfiguration logConfig;

        public ConfigureLoggingDialog(LogConfiguration logConfiguration)
        {
            // The configuration object is edited in place as each control changes, so changes
            // apply before OK is pressed.
            logConfig = logConfiguration;
            InitializeComponent();
            InitializeValues();
        }

        /// <summary>
        /// Initializes the values in the controls with the logging settings from the configuration.
        /// </summary>
        private void InitializeValues()
        {
            // Setting the controls here raises their change handlers, which write the same values
            // back into logConfig.
            levelComboBox.SelectedIndex = levelMap.LevelNumber(logConfig.Level);

            string maxFileSize = logConfig.MaxFileSize;
            // A size like "512KB" shows "512" with KB checked; a value ending in neither suffix
            // leaves the designer default of KB and an empty text box.
            if (maxFileSize.EndsWith("KB"))
            {
                mbRadioButton.Checked = false;
                kbRadioButton.Checked = true;
                maxSizeTextBox.Text = maxFileSize.Substring(0, maxFileSize.Length - 2);
            }
            else if (maxFileSize.EndsWith("MB"))
            {
                kbRadioButton.Checked = false;
                mbRadioButton.Checked = true;
                maxSizeTextBox.Text = maxFileSize.Substring(0, maxFileSize.Length - 2);
            }
            // Throws ArgumentOutOfRangeException if MaxBackups lies outside the range set on the
            // up-down control.
            backupNumberUpDown.Value = logConfig.MaxBackups;
            fileLocationTextBox.Text = logConfig.LogFile;
        }

        /// <summary>
        /// Handles the <code>SelectedIndexChanged</code> event of the levelComboBox.
        /// </summary>
        private void levelComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            logConfig.Level = levelMap.LevelName(levelComboBox.SelectedIndex);
        }

        /// <summary>
        /// Handles the <code>TextChanged</code> event of the maxSizeTextBox.
        /// </summary>
        private void maxSizeTextBox_TextChanged(object sender, EventArgs e)
        {
            UpdateMaxFileSize();
        }

        /// <summary>
        /// Handles the <code>CheckedChanged</code> event of the kbRadioButton.
        /// </summary>
        private void kbRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateMaxFileSize();
        }

        /// <summary>
        /// Handles the <code>CheckedChanged</code> event of the mbRadioButton.
        /// </summary>
        private void mbRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateMaxFileSize();
        }

        /// <summary>
        /// Updates the maximum file size of logging configuration
        /// </summary>
        private void UpdateMaxFileSize()
        {
            // The text is not checked as a number, so "abc" gives "abcKB". Switching units fires
            // two CheckedChanged events, and the second writes the final value.
            logConfig.MaxFileSize = maxSizeTextBox.Text + (kbRadioButton.Checked ? "KB" : "MB");
        }

        /// <summary>
        /// Handles the <code>ValueChanged</code> event of the backupNumberUpDown.
        /// </summary>
        private void backupNumberUpDown_ValueChanged(object sender, EventArgs e)
        {
            logConfig.MaxBackups = (int)backupNumberUpDown.Value;
        }

        /// <summary>
        /// Handles the <code>TextChange</code> event of the fileLocationTextBox.
        /// </summary>
        private void fileLocationTextBox_TextChanged(object sender, EventArgs e)
        {
            logConfig.LogFile = fileLocationTextBox.Text;
        }


        /// <summary>
        /// Handles the <code>Click</code> event of the browseButton.
        /// </summary>
        private void browseButton_Click(object sender, EventArgs e)
        {
            // LogFileAbsolute supplies the full path so the dialog opens in the right folder; the
            // text box shows LogFile instead.
            openLogFileDialog.FileName = Path.GetFileName(logConfig.LogFileAbsolute);
            openLogFileDialog.InitialDirectory = Path.GetDirectoryName(logConfig.LogFileAbsolute);

            DialogResult result = openLogFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                logConfig.LogFileAbsolute = openLogFileDialog.FileName;
                // Setting the text box also fires its TextChanged handler, which writes LogFile
                // back to logConfig.
                fileLocationTextBox.Text = logConfig.LogFile;
            }
        }
    }

    /// <summary>
    /// Mapping of LogLevels names to their numbers.
    /// </summary>
    internal class LogLevelMap
    {
        private Dictionary<int, string> levelStringByInt = new Dictionary<int, string>();
        private Dictionary<string, int> levelIntbyString = new Dictionary<string, int>();

        /// <summary>
        /// Constructor.
        /// </summary>
        internal LogLevelMap()
        {
            AddMapping(0, "OFF");
            AddMapping(1, "FATAL");
            AddMapping(2, "ERROR");
            AddMapping(3, "WARN");
            AddMapping(4, "INFO");
            AddMapping(5, "DEBUG");
        }


        /// <summary>
        /// Adds a mapping between a level number and its name to the dictionaries.
        /// </summary>
        private void AddMapping(int levelNumber, String levelName)
        {
            // Adding a duplicate number or name throws ArgumentException, which keeps the two
            // dictionaries as exact inverses.
            levelStringByInt.Add(levelNumber, levelName);
            levelIntbyString.Add(levelName, levelNumber);
        }

        /// <summary>
        /// Returns the LogLevel numer that corresponds to the given LogLevel name
        /// The number of OFF is returned when the LogLevel name is not known.
        /// </summary>
        /// <param name="levelName">log level name, e.g. "FATAL"</param>
        /// <returns>log level number</returns>
        internal int LevelNumber(String levelName)
        {
            // An unknown or null name maps to 0 (OFF), so the combobox always gets a valid index.
            try
            {
                return levelIntbyString[levelName];
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the LogLevel that corresponds to the given LogLevel number.
        /// </summary>
        /// <param name="levelNumber">log level number, e.g. "1"</param>
        /// <returns>log level name, "OFF" if the name could not be determined</returns>
        internal String LevelName(int levelNumber)
        {
            // Any number outside 0 to 5, such as -1 when nothing is selected, maps to "OFF".
            try
            {
                return levelStringByInt[levelNumber];
            }
            catch
            {
                return "OFF";
            }
        }
    }
}
