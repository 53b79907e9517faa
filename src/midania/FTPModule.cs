using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using EnterpriseDT.Net.Ftp;

namespace midania
{
    /// <summary>
    /// Runs each FTP operation inside a SettingsForm: public methods set CurrentFTPOperation and
    /// the file names, then call RunOperation; true means the form ended with OK.
    /// </summary>
    public class FTPModule
    {
        private FTPConnection ftpConnection;
        private string hostName;
        private int port;
        private string userName;
        private string password;
        private string remoteDir;
        private bool passiveMode;
        private string errorMessages;
        private FTPOperation currentOperation;
        private string localFileName;
        private string remoteFileName;
        private bool fileExists;
        private string[] files;
        private bool showCancelButton;
        private string workInfoText;
        private string settInputString;
        private string settRootName;
        private string settSectionName;
        private bool settApplyLowerCase;
        private string interlockingSignal;
        private bool isSettInputStringFileName;
        private string settOutputString;
        private Control parentControl;

        /// <summary>
        /// Field initializers run before this chained call, so useSettings starts true and only
        /// this body turns it off; settings are then neither read nor saved.
        /// </summary>
        public FTPModule() : this(string.Empty, string.Empty, string.Empty, true, false)
        {
            useSettings = false;
        }

        private bool useSettings = true;
        private Color pageBackColor = Color.FromName(StringTable.Get(283141793));

        /// <summary>
        /// The Sett values say where SimpleSettings reads and writes: a file path or an XML string,
        /// plus the root and section names.
        /// </summary>
        public FTPModule(string SettInputString, string SettRootName, string SettSectionName, bool SettApplyLowerCase, bool IsSettInputStringFileName)
        {
            settInputString = SettInputString;
            settRootName = SettRootName;
            settSectionName = SettSectionName;
            settApplyLowerCase = SettApplyLowerCase;
            isSettInputStringFileName = IsSettInputStringFileName;
            ftpConnection = new FTPConnection();
            Port = 21;
            PassiveMode = true;
            ShowCancelButton = true;
        }

        /// <summary>
        /// Absent keys give empty strings, port 21 and passive mode. A bad port or passive value
        /// throws out of RunOperation.
        /// </summary>
        private bool LoadSettings()
        {
            SimpleSettings settings = new SimpleSettings(settInputString, settRootName, settApplyLowerCase, isSettInputStringFileName);
            HostName = settings.ReadString(settSectionName, StringTable.Get(283141811), string.Empty);
            UserName = settings.ReadString(settSectionName, StringTable.Get(283141824), string.Empty);
            RemoteDir = settings.ReadString(settSectionName, StringTable.Get(283141841), string.Empty);
            try
            {
                // Empty stored text decodes to an empty password; text that fails to decode leaves
                // the previous password in place.
                Password = PasswordCodec.Decode(settings.ReadString(settSectionName, StringTable.Get(283141857), string.Empty));
            }
            catch
            {
            }
            Port = settings.ReadInteger(settSectionName, StringTable.Get(283142036), 21);
            PassiveMode = settings.ReadBool(settSectionName, StringTable.Get(283141886), true);
            return true;
        }

        /// <summary>
        /// In string mode the saved XML becomes the next input, so a later load sees what was
        /// saved.
        /// </summary>
        private bool SaveSettings()
        {
            SimpleSettings settings = new SimpleSettings(settInputString, settRootName, settApplyLowerCase, isSettInputStringFileName);
            settings.WriteString(settSectionName, StringTable.Get(283141811), HostName, false);
            settings.WriteString(settSectionName, StringTable.Get(283141824), UserName, false);
            settings.WriteString(settSectionName, StringTable.Get(283141841), RemoteDir, false);
            settings.WriteString(settSectionName, StringTable.Get(283141857), PasswordCodec.Encode(Password), false);
            settings.WriteInteger(settSectionName, StringTable.Get(283142036), Port, false);
            settings.WriteBool(settSectionName, StringTable.Get(283141886), PassiveMode, false);
            settings.Save();
            if (!isSettInputStringFileName)
            {
                SetSettOutputString(settings.OutputString);
                settInputString = settOutputString;
            }
            return true;
        }

        /// <summary>
        /// With useSettings true, stored settings replace whatever was set through the properties,
        /// before every run.
        /// </summary>
        private DialogResult RunOperation()
        {
            DialogResult result = DialogResult.None;
            if (useSettings)
            {
                LoadSettings();
            }
            // Any other value, null included, cancels without showing a form.
            if (InterlockingSignal != StringTable.Get(283140352))
            {
                return DialogResult.Cancel;
            }
            if (ParentControl == null)
            {
                using (SettingsForm dialog = new SettingsForm(this))
                {
                    result = dialog.ShowDialog();
                    // Results are copied before the using block disposes the form.
                    fileExists = dialog.GetFileExists();
                    files = dialog.GetFileList();
                    if (CurrentFTPOperation == FTPOperation.SHOW_SETTINGS && useSettings && result == DialogResult.OK)
                    {
                        SaveSettings();
                    }
                    return result;
                }
            }
            // With a parent the form runs embedded, and the loop below pumps messages until a
            // button or the worker sets DialogResult.
            SettingsForm embedded = new SettingsForm(this);
            embedded.WindowState = FormWindowState.Maximized;
            embedded.TopLevel = false;
            embedded.Parent = ParentControl;
            embedded.FormBorderStyle = FormBorderStyle.None;
            embedded.Dock = DockStyle.None;
            embedded.DialogResult = DialogResult.None;
            embedded.Show();
            while (embedded.DialogResult == DialogResult.None)
            {
                // Checked every 100 ms; the calling thread stays in this loop until then.
                Thread.Sleep(100);
                Application.DoEvents();
            }
            result = embedded.DialogResult;
            fileExists = embedded.GetFileExists();
            files = embedded.GetFileList();
            // Settings are saved only after a settings dialog ends with OK.
            if (CurrentFTPOperation == FTPOperation.SHOW_SETTINGS && useSettings && result == DialogResult.OK)
            {
                SaveSettings();
            }
            embedded.Close();
            return result;
        }

        public void AddErrorMessage(string MessageText)
        {
            // Messages build up across calls until ClearErrorMessages; starting from null, the
            // first call gives just the text and a newline.
            errorMessages = errorMessages + MessageText + Environment.NewLine;
        }

        public void ClearErrorMessages()
        {
            errorMessages = string.Empty;
        }

        public bool DownloadFile(string LocalFileName, string RemoteFileName)
        {
            currentOperation = FTPOperation.DOWNLOAD_FILE;
            this.LocalFileName = LocalFileName;
            this.RemoteFileName = RemoteFileName;
            return RunOperation() == DialogResult.OK;
        }

        public bool UploadFile(string LocalFileName, string RemoteFileName)
        {
            currentOperation = FTPOperation.UPLOAD_FILE;
            this.LocalFileName = LocalFileName;
            this.RemoteFileName = RemoteFileName;
            return RunOperation() == DialogResult.OK;
        }

        public bool DeleteFile(string RemoteFileName)
        {
            currentOperation = FTPOperation.DELETE_FILE;
            this.RemoteFileName = RemoteFileName;
            return RunOperation() == DialogResult.OK;
        }

        /// <summary>
        /// The return value says whether the check ran; FileExists stays false whenever it did not.
        /// </summary>
        public bool CheckExistsFile(string RemoteFileName, out bool FileExists)
        {
            bool result = false;
            FileExists = false;
            currentOperation = FTPOperation.CHECK_EXIST_FILE;
            this.RemoteFileName = RemoteFileName;
            if (RunOperation() == DialogResult.OK)
            {
                result = true;
                FileExists = fileExists;
            }
            return result;
        }

        public bool GetFiles(out string[] Files)
        {
            bool result = false;
            // Stays null when the operation fails.
            Files = null;
            currentOperation = FTPOperation.GET_FILES;
            if (RunOperation() == DialogResult.OK)
            {
                result = true;
                Files = files;
            }
            return result;
        }

        public bool ShowSettings()
        {
            currentOperation = FTPOperation.SHOW_SETTINGS;
            return RunOperation() == DialogResult.OK;
        }

        public string HostName
        {
            get { return hostName; }
            set { hostName = value; }
        }

        public int Port
        {
            get { return port; }
            set { port = value; }
        }

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public string RemoteDir
        {
            get { return remoteDir; }
            set { remoteDir = value; }
        }

        public bool PassiveMode
        {
            get { return passiveMode; }
            set { passiveMode = value; }
        }

        /// <summary>
        /// Forms subscribe to this connection when created, so a replacement reaches only forms
        /// made afterwards.
        /// </summary>
        public FTPConnection FTPCon
        {
            get { return ftpConnection; }
            set { ftpConnection = value; }
        }

        public string ErrorMessages
        {
            get { return errorMessages; }
            set { errorMessages = value; }
        }

        public FTPOperation CurrentFTPOperation
        {
            get { return currentOperation; }
            set { currentOperation = value; }
        }

        public string LocalFileName
        {
            get { return localFileName; }
            set { localFileName = value; }
        }

        public string RemoteFileName
        {
            get { return remoteFileName; }
            set { remoteFileName = value; }
        }

        public bool ShowCancelButton
        {
            get { return showCancelButton; }
            set { showCancelButton = value; }
        }

        public string WorkInfoText
        {
            get { return workInfoText; }
            set { workInfoText = value; }
        }

        /// <summary>
        /// Must equal the value RunOperation compares against, or every operation returns Cancel.
        /// </summary>
        public string InterlockingSignal
        {
            get { return interlockingSignal; }
            set { interlockingSignal = value; }
        }

        /// <summary>
        /// Filled only in string mode, after a settings dialog ended with OK.
        /// </summary>
        public string SettOutputString
        {
            get { return settOutputString; }
        }

        private void SetSettOutputString(string value)
        {
            settOutputString = value;
        }

        /// <summary>
        /// Null shows a modal dialog; otherwise the form is placed inside this control.
        /// </summary>
        public Control ParentControl
        {
            get { return parentControl; }
            set { parentControl = value; }
        }

        public Color PageBackColor
        {
            get { return pageBackColor; }
            set { pageBackColor = value; }
        }
    }
}
