using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using EnterpriseDT.Net.Ftp;
using midania;

internal sealed partial class SettingsForm : Form
{
	private FTPModule module;
	private bool isWorking;
	private string[] fileList;
	private IContainer components;
	private BackgroundWorker backgroundWorker1;
	private System.Windows.Forms.Timer timer1;
	private TabControlEx tabControl1;
	private TabPage tabPage1;
	private TabPage tabPage2;
	private Label label1;
	private TabPage tabPage3;
	private ProgressBar progressBar1;
	private Label label2;
	private Button button1;
	private TextBox textBox1;
	private Label label3;
	private TextBox textBox2;
	private Label label4;
	private TextBox textBox3;
	private Label label5;
	private CheckBox checkBox1;
	private NumericUpDown numericUpDown1;
	private Label label6;
	private Label label7;
	private TextBox textBox4;
	private Button button2;
	private BevelPanel bevelPanel1;
	private Button button3;
	private Button button4;

	public SettingsForm(FTPModule module)
	{
		SetModule(module);
		InitializeComponent();
		// Work operations switch to page 3 in Load.
		tabControl1.SelectedTab = tabPage1;
		// Every form made for this module subscribes to the same connection; isWorking keeps the
		// idle ones from reacting.
		GetModule().FTPCon.BytesTransferred += OnBytesTransferred;
		isWorking = false;
		tabPage1.BackColor = GetModule().PageBackColor;
		tabPage3.BackColor = GetModule().PageBackColor;
		tabPage2.BackColor = GetModule().PageBackColor;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Carries one progress update from the worker thread to ShowTransferState on the UI thread.
	/// </summary>
	private sealed class TransferState
	{
		public string fileName;
		public int bytesDone;
		public SettingsForm owner;
	}
}
