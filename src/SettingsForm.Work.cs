using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using EnterpriseDT.Net.Ftp;
using midania;

internal sealed partial class SettingsForm
{
	private bool fileExists;

	private void SetModule(FTPModule value)
	{
		module = value;
	}

	private FTPModule GetModule()
	{
		return module;
	}

	public bool GetFileExists()
	{
		return fileExists;
	}

	public string[] GetFileList()
	{
		return fileList;
	}

	/// <summary>
	/// Page 1 holds the settings, page 2 the error text, page 3 the progress; code picks the page
	/// through SelectedTab.
	/// </summary>
	private void InitializeComponent()
	{
		components = new Container();
		backgroundWorker1 = new BackgroundWorker { WorkerSupportsCancellation = true };
		timer1 = new System.Windows.Forms.Timer(components) { Interval = 100 };
		tabControl1 = new TabControlEx { Name = "tabControl1", Dock = DockStyle.Fill, ShowTabHeaders = false };
		tabPage1 = new TabPage { Name = "tabPage1" };
		tabPage2 = new TabPage { Name = "tabPage2" };
		tabPage3 = new TabPage { Name = "tabPage3" };
		label3 = new Label { Name = "label3", Text = "Host", Location = new Point(12, 15), AutoSize = true };
		textBox1 = new TextBox { Name = "textBox1", Location = new Point(120, 12), Width = 220 };
		label4 = new Label { Name = "label4", Text = "User", Location = new Point(12, 41), AutoSize = true };
		textBox2 = new TextBox { Name = "textBox2", Location = new Point(120, 38), Width = 220 };
		label5 = new Label { Name = "label5", Text = "Password", Location = new Point(12, 67), AutoSize = true };
		textBox3 = new TextBox { Name = "textBox3", Location = new Point(120, 64), Width = 220, UseSystemPasswordChar = true };
		label6 = new Label { Name = "label6", Text = "Port", Location = new Point(12, 93), AutoSize = true };
		numericUpDown1 = new NumericUpDown { Name = "numericUpDown1", Location = new Point(120, 90), Width = 80, Minimum = 1, Maximum = 65535, Value = 21 };
		checkBox1 = new CheckBox { Name = "checkBox1", Text = "Passive mode", Location = new Point(120, 116), AutoSize = true };
		label7 = new Label { Name = "label7", Text = "Remote directory", Location = new Point(12, 145), AutoSize = true };
		textBox4 = new TextBox { Name = "textBox4", Location = new Point(120, 142), Width = 220 };
		bevelPanel1 = new BevelPanel { Name = "bevelPanel1", Location = new Point(12, 178), Size = new Size(328, 2) };
		button3 = new Button { Name = "button3", Text = "OK", Location = new Point(184, 188) };
		button4 = new Button { Name = "button4", Text = "Cancel", Location = new Point(265, 188), DialogResult = DialogResult.Cancel };
		label1 = new Label { Name = "label1", Location = new Point(12, 12), Size = new Size(328, 165) };
		button2 = new Button { Name = "button2", Text = "Close", Location = new Point(265, 188), DialogResult = DialogResult.Cancel };
		label2 = new Label { Name = "label2", Location = new Point(12, 12), Size = new Size(328, 80) };
		progressBar1 = new ProgressBar { Name = "progressBar1", Location = new Point(12, 100), Size = new Size(328, 20), Style = ProgressBarStyle.Marquee };
		button1 = new Button { Name = "button1", Text = "Cancel", Location = new Point(265, 188) };
		tabControl1.SuspendLayout();
		SuspendLayout();
		tabPage1.Controls.AddRange(new Control[] { label3, textBox1, label4, textBox2, label5, textBox3, label6, numericUpDown1, checkBox1, label7, textBox4, bevelPanel1, button3, button4 });
		tabPage2.Controls.AddRange(new Control[] { label1, button2 });
		tabPage3.Controls.AddRange(new Control[] { label2, progressBar1, button1 });
		tabControl1.TabPages.AddRange(new TabPage[] { tabPage1, tabPage2, tabPage3 });
		Controls.Add(tabControl1);
		ClientSize = new Size(360, 250);
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MaximizeBox = false;
		MinimizeBox = false;
		ShowInTaskbar = false;
		StartPosition = FormStartPosition.CenterScreen;
		Load += SettingsForm_Load;
		timer1.Tick += timer1_Tick;
		backgroundWorker1.DoWork += backgroundWorker1_DoWork;
		backgroundWorker1.RunWorkerCompleted += backgroundWorker1_RunWorkerCompleted;
		button1.Click += button1_Click;
		button3.Click += button3_Click;
		tabControl1.ResumeLayout(false);
		ResumeLayout(false);
	}

	/// <summary>
	/// SHOW_SETTINGS only fills page 1 and waits for OK or Cancel; every other operation goes to
	/// page 3 and starts the work.
	/// </summary>
	private void SettingsForm_Load(object sender, EventArgs e)
	{
		if (module.CurrentFTPOperation == FTPOperation.SHOW_SETTINGS)
		{
			textBox1.Text = module.HostName;
			textBox2.Text = module.UserName;
			textBox3.Text = module.Password;
			numericUpDown1.Value = module.Port;
			checkBox1.Checked = module.PassiveMode;
			textBox4.Text = module.RemoteDir;
			return;
		}
		label2.Text = module.WorkInfoText;
		button1.Visible = module.ShowCancelButton;
		tabControl1.SelectedTab = tabPage3;
		// Load runs before the form is shown; the 100 ms timer starts the worker once the dialog
		// is up.
		timer1.Start();
	}

	private void button3_Click(object sender, EventArgs e)
	{
		module.HostName = textBox1.Text;
		module.UserName = textBox2.Text;
		module.Password = textBox3.Text;
		module.Port = (int)numericUpDown1.Value;
		module.PassiveMode = checkBox1.Checked;
		module.RemoteDir = textBox4.Text;
		DialogResult = DialogResult.OK;
	}

	private void timer1_Tick(object sender, EventArgs e)
	{
		// Stopped first so the tick fires once; RunWorkerAsync on a busy worker throws
		// InvalidOperationException.
		timer1.Stop();
		// Set before the worker starts so progress events arriving at once are shown.
		isWorking = true;
		backgroundWorker1.RunWorkerAsync();
	}

	/// <summary>
	/// Runs on a pool thread and touches no controls. Any exception not raised during a cancel
	/// reaches RunWorkerCompleted as e.Error.
	/// </summary>
	private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
	{
		FTPConnection connection = module.FTPCon;
		connection.ServerAddress = module.HostName;
		connection.ServerPort = module.Port;
		connection.UserName = module.UserName;
		connection.Password = module.Password;
		connection.ConnectMode = module.PassiveMode ? FTPConnectMode.PASV : FTPConnectMode.ACTIVE;
		try
		{
			connection.Connect();
			if (!string.IsNullOrEmpty(module.RemoteDir))
			{
				connection.ChangeWorkingDirectory(module.RemoteDir);
			}
			switch (module.CurrentFTPOperation)
			{
				case FTPOperation.DOWNLOAD_FILE:
					connection.DownloadFile(module.LocalFileName, module.RemoteFileName);
					break;
				case FTPOperation.UPLOAD_FILE:
					connection.UploadFile(module.LocalFileName, module.RemoteFileName);
					break;
				case FTPOperation.DELETE_FILE:
					connection.DeleteFile(module.RemoteFileName);
					break;
				case FTPOperation.CHECK_EXIST_FILE:
					fileExists = connection.Exists(module.RemoteFileName);
					break;
				case FTPOperation.GET_FILES:
					fileList = connection.GetFiles();
					break;
			}
		}
		catch (Exception) when (backgroundWorker1.CancellationPending)
		{
			// Only exceptions raised while a cancel is pending become a cancelled result.
			e.Cancel = true;
		}
		finally
		{
			// Closed on every path, so the next operation connects afresh.
			connection.Close();
		}
	}

	/// <summary>
	/// Cancel and success close the dialog through DialogResult; an error keeps it open on page 2
	/// until Close is pressed.
	/// </summary>
	private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
		isWorking = false;
		if (e.Cancelled)
		{
			DialogResult = DialogResult.Cancel;
		}
		else if (e.Error != null)
		{
			module.AddErrorMessage(e.Error.GetBaseException().Message);
			label1.Text = module.ErrorMessages;
			tabControl1.SelectedTab = tabPage2;
		}
		else
		{
			DialogResult = DialogResult.OK;
		}
	}

	private void button1_Click(object sender, EventArgs e)
	{
		// Pending is set first, so the exception thrown by the aborted transfer passes the filter
		// in DoWork as a cancel, not an error.
		backgroundWorker1.CancelAsync();
		module.FTPCon.CancelTransfer();
	}

	// Raised on the worker's thread; a form whose own work is not running ignores it.
	private void OnBytesTransferred(object sender, BytesTransferredEventArgs e)
	{
		if (!isWorking)
		{
			return;
		}
		TransferState state = new TransferState();
		state.fileName = e.RemoteFile;
		state.bytesDone = (int)e.ByteCount;
		state.owner = this;
		// BeginInvoke does not wait, so the transfer is not held up by the UI thread.
		BeginInvoke(new WaitCallback(ShowTransferState), state);
	}

	private static void ShowTransferState(object argument)
	{
		TransferState state = (TransferState)argument;
		SettingsForm form = state.owner;
		form.label2.Text = form.module.WorkInfoText + Environment.NewLine + state.fileName + Environment.NewLine + state.bytesDone;
	}
}
