// Stand-in for edtFTPnet's FTPConnection, which NuGet does not serve: only the members this
// project calls, each handed on to FluentFTP's FtpClient.
using System;
using FluentFTP;
using FluentFTP.Exceptions;

namespace EnterpriseDT.Net.Ftp
{
    public enum FTPConnectMode
    {
        ACTIVE,
        PASV
    }

    public delegate void BytesTransferredHandler(object sender, BytesTransferredEventArgs e);

    public class BytesTransferredEventArgs : EventArgs
    {
        public BytesTransferredEventArgs(string remoteFile, long byteCount)
        {
            RemoteFile = remoteFile;
            ByteCount = byteCount;
        }

        public string RemoteFile { get; }

        public long ByteCount { get; }
    }

    public class FTPConnection
    {
        private FtpClient client;
        private volatile bool cancelled;

        public event BytesTransferredHandler BytesTransferred;

        public string ServerAddress { get; set; }

        public int ServerPort { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public FTPConnectMode ConnectMode { get; set; }

        public void Connect()
        {
            cancelled = false;
            client = new FtpClient(ServerAddress, UserName, Password, ServerPort);
            client.Config.DataConnectionType = ConnectMode == FTPConnectMode.PASV ? FtpDataConnectionType.PASV : FtpDataConnectionType.PORT;
            client.Connect();
        }

        public void Close()
        {
            client?.Dispose();
            client = null;
        }

        public void ChangeWorkingDirectory(string directory) => client.SetWorkingDirectory(directory);

        public void DownloadFile(string localPath, string remoteFile) =>
            Check(client.DownloadFile(localPath, remoteFile, FtpLocalExists.Overwrite, FtpVerify.None, progress => OnProgress(remoteFile, progress)), localPath);

        public void UploadFile(string localPath, string remoteFile) =>
            Check(client.UploadFile(localPath, remoteFile, FtpRemoteExists.Overwrite, false, FtpVerify.None, progress => OnProgress(remoteFile, progress)), localPath);

        public void DeleteFile(string remoteFile) => client.DeleteFile(remoteFile);

        public bool Exists(string remoteFile) => client.FileExists(remoteFile);

        public string[] GetFiles() => client.GetNameListing();

        // Stops the running transfer at its next block: FluentFTP ends it with the exception thrown here.
        public void CancelTransfer() => cancelled = true;

        // FluentFTP answers some failures, such as a missing local file, with a status instead of an exception.
        private static void Check(FtpStatus status, string localPath)
        {
            if (status == FtpStatus.Failed)
            {
                throw new FtpException("Transfer failed: " + localPath);
            }
        }

        private void OnProgress(string remoteFile, FtpProgress progress)
        {
            if (cancelled)
            {
                throw new OperationCanceledException();
            }
            BytesTransferred?.Invoke(this, new BytesTransferredEventArgs(remoteFile, progress.TransferredBytes));
        }
    }
}
