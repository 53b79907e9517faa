using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using midania;
using Xunit;

// Debian's pyftpdlib on a free loopback port, serving a temporary folder.
public sealed class FtpServer : IDisposable
{
    /// <summary>
    /// Each fixture gets its own temporary folder; the served root is its "remote" subfolder and
    /// local copies sit beside it.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
    public readonly string Root;
    public readonly int Port;
    private readonly Process process;

    public FtpServer()
    {
        Root = Directory.CreateDirectory(Path.Combine(folder, "remote")).FullName;
        // Port 0 lets the system pick a free port; the listener is stopped again so pyftpdlib can
        // bind it.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        process = Process.Start(new ProcessStartInfo("/usr/bin/python3", $"-m pyftpdlib -i 127.0.0.1 -p {Port} -u user -P pass -d {Root} -w")
        {
            UseShellExecute = false,
            RedirectStandardError = true
        });
        // Reading stderr keeps the server from blocking on a full pipe.
        process.BeginErrorReadLine();
        // Polls until the server accepts; after 101 tries, about 10 s, the SocketException escapes
        // and the fixture fails.
        for (int i = 0; ; i++)
        {
            try
            {
                new TcpClient("127.0.0.1", Port).Close();
                return;
            }
            catch (SocketException) when (i < 100)
            {
                Thread.Sleep(100);
            }
        }
    }

    /// <summary>
    /// Every call gives a fresh module; the server and folder are shared, so each test uses its own
    /// file names.
    /// </summary>
    public FTPModule Module() => SettingsTests.Signed(new FTPModule { HostName = "127.0.0.1", Port = Port, UserName = "user", Password = "pass" });

    public string Local(string name) => Path.Combine(folder, name);

    public void Dispose()
    {
        process.Kill();
        process.WaitForExit();
        Directory.Delete(folder, true);
    }
}

/// <summary>
/// One server serves every test in this class.
/// </summary>
public class FtpTests : IClassFixture<FtpServer>
{
    private readonly FtpServer server;

    public FtpTests(FtpServer server)
    {
        this.server = server;
    }

    [Fact]
    public void DownloadFileCopiesTheRemoteFile()
    {
        File.WriteAllText(Path.Combine(server.Root, "down.txt"), "hello");
        Assert.True(server.Module().DownloadFile(server.Local("down.txt"), "down.txt"));
        Assert.Equal("hello", File.ReadAllText(server.Local("down.txt")));
    }

    [Fact]
    public void UploadFileInActiveModeWritesIntoRemoteDir()
    {
        Directory.CreateDirectory(Path.Combine(server.Root, "up"));
        File.WriteAllText(server.Local("up.txt"), "sent");
        FTPModule module = server.Module();
        // Active mode with RemoteDir covers the PORT data path and the directory change.
        module.PassiveMode = false;
        module.RemoteDir = "up";
        Assert.True(module.UploadFile(server.Local("up.txt"), "up.txt"));
        Assert.Equal("sent", File.ReadAllText(Path.Combine(server.Root, "up", "up.txt")));
    }

    [Fact]
    public void DeleteFileRemovesTheRemoteFile()
    {
        File.WriteAllText(Path.Combine(server.Root, "gone.txt"), "x");
        Assert.True(server.Module().DeleteFile("gone.txt"));
        Assert.False(File.Exists(Path.Combine(server.Root, "gone.txt")));
    }

    [Fact]
    public void CheckExistsFileTellsWhetherTheRemoteFileIsThere()
    {
        File.WriteAllText(Path.Combine(server.Root, "there.txt"), "x");
        FTPModule module = server.Module();
        Assert.True(module.CheckExistsFile("there.txt", out bool there));
        Assert.True(module.CheckExistsFile("missing.txt", out bool missing));
        Assert.True(there);
        Assert.False(missing);
    }

    [Fact]
    public void GetFilesListsTheNamesInRemoteDir()
    {
        Directory.CreateDirectory(Path.Combine(server.Root, "list"));
        File.WriteAllText(Path.Combine(server.Root, "list", "a.txt"), "a");
        File.WriteAllText(Path.Combine(server.Root, "list", "b.txt"), "b");
        FTPModule module = server.Module();
        module.RemoteDir = "list";
        Assert.True(module.GetFiles(out string[] files));
        // Listing order is not fixed, so the names are sorted before comparing.
        Assert.Equal(new[] { "a.txt", "b.txt" }, files.OrderBy(name => name));
    }

    [Fact]
    public void WithParentControlTheDialogRunsEmbedded()
    {
        File.WriteAllText(Path.Combine(server.Root, "embedded.txt"), "inside");
        using (Form host = new Form())
        {
            // Shown so the embedded form has a visible parent.
            host.Show();
            FTPModule module = server.Module();
            module.ParentControl = host;
            Assert.True(module.DownloadFile(server.Local("embedded.txt"), "embedded.txt"));
        }
        Assert.Equal("inside", File.ReadAllText(server.Local("embedded.txt")));
    }

    [Fact]
    public void FailureReachesErrorMessagesAndTheNextCallWorks()
    {
        File.WriteAllText(Path.Combine(server.Root, "after.txt"), "fine");
        FTPModule module = server.Module();
        module.Password = "wrong";
        // button2 is the Close button on the error page; it ends the dialog with Cancel.
        SettingsTests.When(form => SettingsTests.Find(form, "button2").Visible, form => SettingsTests.Click(form, "button2"));
        Assert.False(module.DownloadFile(server.Local("after.txt"), "after.txt"));
        // 530 is the FTP reply for a refused login.
        Assert.Contains("530", module.ErrorMessages);

        // Same module: the connection was closed after the failure, so this call logs in again.
        module.Password = "pass";
        Assert.True(module.DownloadFile(server.Local("after.txt"), "after.txt"));
        Assert.Equal("fine", File.ReadAllText(server.Local("after.txt")));
    }

    [Fact]
    public void CancelShownWithTheBytesMovedStopsTheTransfer()
    {
        using (FileStream big = File.Create(Path.Combine(server.Root, "big.bin")))
        {
            // SetLength makes a 500,000,000-byte file without writing it, large enough that the
            // download is still running when cancelled.
            big.SetLength(500000000);
        }
        FTPModule module = server.Module();
        module.WorkInfoText = "Moving";
        string shown = null;
        SettingsTests.When(form => SettingsTests.Find(form, "label2").Text.Contains("big.bin"), form =>
        {
            shown = SettingsTests.Find(form, "label2").Text;
            SettingsTests.Click(form, "button1");
        });
        Assert.False(module.DownloadFile(server.Local("big.bin"), "big.bin"));
        Assert.StartsWith("Moving", shown);
        // A cancel is not reported as an error.
        Assert.True(string.IsNullOrEmpty(module.ErrorMessages));
        Assert.True(new FileInfo(server.Local("big.bin")).Length < 500000000);
    }
}
