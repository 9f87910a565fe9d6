/*
 * Stand-in for the WinSCP .NET session API (WinSCPnet.dll), which NuGet does not serve.
 * Only the members ValleVan.Tools.SimpleFtp calls, doing plain FTP over FtpWebRequest:
 * list a directory, test for a file, download (with wildcard mask), upload and remove files.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace WinSCP
{
    /// <summary>
    /// Imitates the WinSCP session over plain FTP with FtpWebRequest: Open stores the options, each
    /// later call builds its own request from them, and GetFiles and RemoveFiles expand a wildcard
    /// name through ListDirectory before acting on each matching file.
    /// </summary>
    public enum Protocol { Sftp, Scp, Ftp }
    public enum FtpMode { Passive, Active }

    public class SessionOptions
    {
        public Protocol Protocol { get; set; }
        public string HostName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public FtpMode FtpMode { get; set; }
    }

    public class TransferOptions
    {
        public string FilePermissions { get; set; }
        public bool PreserveTimestamp { get; set; }
    }

    public class RemoteFileInfo
    {
        public string Name { get; internal set; }
        public bool IsDirectory { get; internal set; }
        public long Length { get; internal set; }
        public DateTime LastWriteTime { get; internal set; }
    }

    public class RemoteDirectoryInfo
    {
        public List<RemoteFileInfo> Files { get; } = new List<RemoteFileInfo>();
    }

    public class TransferEventArgs : EventArgs
    {
        public string FileName { get; internal set; }
        public string Destination { get; internal set; }
        public Exception Error { get; internal set; }
    }

    public class FileTransferProgressEventArgs : EventArgs
    {
        public string FileName { get; internal set; }
        public double FileProgress { get; internal set; }
    }

    public class FailedEventArgs : EventArgs
    {
        public Exception Error { get; internal set; }
    }

    public delegate void FailedEventHandler(object sender, FailedEventArgs e);
    public delegate void FileTransferProgressEventHandler(object sender, FileTransferProgressEventArgs e);
    public delegate void FileTransferredEventHandler(object sender, TransferEventArgs e);

    public class OperationResultBase
    {
        public List<Exception> Failures { get; } = new List<Exception>();
        public bool IsSuccess { get { return Failures.Count == 0; } }
    }

    public class TransferOperationResult : OperationResultBase
    {
        public List<TransferEventArgs> Transfers { get; } = new List<TransferEventArgs>();
    }

    public class RemovalOperationResult : OperationResultBase
    {
    }

    public class Session : IDisposable
    {
        private SessionOptions options;

        public event FailedEventHandler Failed;
        public event FileTransferProgressEventHandler FileTransferProgress;
        public event FileTransferredEventHandler FileTransferred;

        public void Open(SessionOptions sessionOptions)
        {
            // Only FTP opens in this stub, while WinSCP itself also connects over SFTP and SCP.
            if (sessionOptions.Protocol != Protocol.Ftp) throw new NotSupportedException("only FTP is supported");
            options = sessionOptions;
            Call("/", WebRequestMethods.Ftp.PrintWorkingDirectory).Close();
        }

        public void Close() { options = null; }

        public void Dispose() { Close(); }

        public RemoteDirectoryInfo ListDirectory(string path)
        {
            RemoteDirectoryInfo result = new RemoteDirectoryInfo();
            if (!path.EndsWith("/")) path += "/";
            foreach (string line in ReadLines(Call(path, WebRequestMethods.Ftp.ListDirectoryDetails)))
            {
                // unix style: perms links owner group size month day time|year name
                string[] f = line.Split(new[] { ' ' }, 9, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length < 9 || f[8] == "." || f[8] == "..") continue;
                RemoteFileInfo info = new RemoteFileInfo { Name = f[8], IsDirectory = f[0].StartsWith("d"), Length = long.Parse(f[4]) };
                info.LastWriteTime = info.IsDirectory ? ParseListTime(f[5], f[6], f[7]) : Timestamp(path + info.Name);
                result.Files.Add(info);
            }
            return result;
        }

        public bool FileExists(string path)
        {
            string dir = path.Substring(0, path.LastIndexOf('/') + 1);
            string name = path.Substring(dir.Length);
            return ListDirectory(dir).Files.Exists(f => f.Name == name);
        }

        /// <summary>
        /// transferOptions is ignored here and in PutFiles, so neither FilePermissions nor
        /// PreserveTimestamp takes effect, unlike WinSCP, which applies them to each transfer.
        /// </summary>
        public TransferOperationResult GetFiles(string remotePath, string localPath, bool remove, TransferOptions transferOptions)
        {
            TransferOperationResult result = new TransferOperationResult();
            localPath = localPath.Replace('\\', Path.DirectorySeparatorChar);
            foreach (string remote in Matches(remotePath, result))
            {
                string local = localPath;
                if (local.EndsWith("*")) local = local.Substring(0, local.Length - 1);
                if (local.Length == 0 || local.EndsWith(Path.DirectorySeparatorChar.ToString()) || Directory.Exists(local))
                    local = Path.Combine(local, remote.Substring(remote.LastIndexOf('/') + 1));
                Transfer(result, remote, local, () =>
                {
                    using (Stream s = Call(remote, WebRequestMethods.Ftp.DownloadFile).GetResponseStream())
                    using (FileStream fs = File.Create(local))
                        s.CopyTo(fs);
                    if (remove) Call(remote, WebRequestMethods.Ftp.DeleteFile).Close();
                });
            }
            return result;
        }

        public TransferOperationResult PutFiles(string localPath, string remotePath, bool remove, TransferOptions transferOptions)
        {
            TransferOperationResult result = new TransferOperationResult();
            localPath = localPath.Replace('\\', Path.DirectorySeparatorChar);
            string remote = remotePath.EndsWith("/") ? remotePath + Path.GetFileName(localPath) : remotePath;
            Transfer(result, localPath, remote, () =>
            {
                FtpWebRequest request = Request(remote, WebRequestMethods.Ftp.UploadFile);
                using (Stream s = request.GetRequestStream())
                using (FileStream fs = File.OpenRead(localPath))
                    fs.CopyTo(s);
                request.GetResponse().Close();
                if (remove) File.Delete(localPath);
            });
            return result;
        }

        public RemovalOperationResult RemoveFiles(string path)
        {
            RemovalOperationResult result = new RemovalOperationResult();
            foreach (string remote in Matches(path, result))
            {
                try { Call(remote, WebRequestMethods.Ftp.DeleteFile).Close(); }
                catch (Exception e) { result.Failures.Add(e); Failed?.Invoke(this, new FailedEventArgs { Error = e }); }
            }
            return result;
        }

        private void Transfer(TransferOperationResult result, string from, string to, Action copy)
        {
            TransferEventArgs args = new TransferEventArgs { FileName = from, Destination = to };
            try
            {
                copy();
                // Progress is reported only once, at 1.0 after the copy ends, unlike WinSCP, which
                // raises this event repeatedly while the file is still transferring.
                FileTransferProgress?.Invoke(this, new FileTransferProgressEventArgs { FileName = from, FileProgress = 1.0 });
            }
            catch (Exception e)
            {
                args.Error = e;
                result.Failures.Add(e);
                Failed?.Invoke(this, new FailedEventArgs { Error = e });
            }
            result.Transfers.Add(args);
            FileTransferred?.Invoke(this, args);
        }

        // the remote files a path stands for: itself, or those matching its * and ? mask
        private List<string> Matches(string path, OperationResultBase result)
        {
            string dir = path.Substring(0, path.LastIndexOf('/') + 1);
            string mask = path.Substring(dir.Length);
            List<string> files = new List<string>();
            if (mask.IndexOfAny(new[] { '*', '?' }) < 0) { files.Add(path); return files; }
            Regex re = new Regex("^" + Regex.Escape(mask).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
            foreach (RemoteFileInfo f in ListDirectory(dir).Files)
                if (!f.IsDirectory && re.IsMatch(f.Name)) files.Add(dir + f.Name);
            return files;
        }

        private DateTime Timestamp(string path)
        {
            using (FtpWebResponse r = Call(path, WebRequestMethods.Ftp.GetDateTimestamp)) return r.LastModified;
        }

        private static DateTime ParseListTime(string month, string day, string timeOrYear)
        {
            string year = timeOrYear.Contains(":") ? DateTime.Now.Year.ToString() : timeOrYear;
            string time = timeOrYear.Contains(":") ? timeOrYear : "00:00";
            DateTime t;
            DateTime.TryParseExact(month + " " + day + " " + year + " " + time, "MMM d yyyy HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out t);
            return t;
        }

        private static IEnumerable<string> ReadLines(FtpWebResponse response)
        {
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null) yield return line;
            }
        }

        private FtpWebResponse Call(string path, string method)
        {
            return (FtpWebResponse)Request(path, method).GetResponse();
        }

        private FtpWebRequest Request(string path, string method)
        {
            if (options == null) throw new InvalidOperationException("session is not open");
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create("ftp://" + options.HostName + "/" + path.TrimStart('/'));
            request.Method = method;
            request.Credentials = new NetworkCredential(options.UserName, options.Password);
            request.UsePassive = options.FtpMode == FtpMode.Passive;
            request.UseBinary = true;
            // Every call opens a separate FTP connection, whereas a WinSCP session keeps one
            // connection from Open to Close.
            request.KeepAlive = false;
            return request;
        }
    }
}
