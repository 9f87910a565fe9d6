/*
 * Wraps WinSCP sessions for plain FTP transfers against one host and one remote directory.
 * Construction runs Init, which splits the given address into host and RemotePath through the Url
 * setter. Init then copies host and credentials into a SessionOptions that every later call
 * reuses. Each public operation opens its own Session with those options and builds paths as
 * RemotePath plus a file name or pattern. On any exception it stores the exception in
 * LastException and returns an empty array, false or zero instead of throwing. LastException is
 * reset at the start of each operation, so it only describes the latest call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WinSCP;
using System.Diagnostics;
using ValleVan.Tools;

namespace ValleVan.Tools {
    public class SimpleFtp {
        private string _url;
        public string Url { get {
                                    return _url;
                                }
                            set {
                                    string url = value;
                                    if (url.ToLower ().StartsWith ("ftp://")) url = value.Substring (6);
                                    int slash = url.IndexOf('/');
                                    if (slash >= 0) {
                                        RemotePath = url.Substring (slash + 1);
                                        url = url.Substring (0, slash);
                                    }
                                    if (string.IsNullOrEmpty (RemotePath)) RemotePath = "/";
                                    if (!RemotePath.EndsWith("/")) RemotePath += "/";
                                    _url = url;
                                }
                          }

        /// <summary>
        /// Prefix put before every remote name; the Url setter keeps it ending in a slash, but a
        /// value assigned here directly is used as given.
        /// </summary>
        public string RemotePath { get; set; }

        public string User { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// Built once in Init, so later changes to Url, User or Password do not reach these
        /// options, while RemotePath is read fresh by each operation.
        /// </summary>
        private SessionOptions sessionOptions;

        /// <summary>
        /// Write-only switch on the shared options; it takes effect on the next operation, because
        /// each operation opens a new Session.
        /// </summary>
        public bool ActiveMode {
            set {
                if (value) sessionOptions.FtpMode = FtpMode.Active;
                else sessionOptions.FtpMode = FtpMode.Passive;
            }
        }

        public Exception LastException { get { return lastException; } }
        private Exception lastException = null;

        public SimpleFtp(String url, String user, String psw) {
            Init(url, user, psw);
        }

        public SimpleFtp(SimpleFtpSettings settings) {
            Init(settings.Url, settings.User, settings.Password);
        }

        /// <summary>
        /// url must not be null, since the Url setter calls ToLower on it; Url is assigned before
        /// HostName is read because the setter is what removes the scheme and path.
        /// </summary>
        private void Init(String url, String user, String psw) {
            Debug.Write("SimpleFTP: Url: " + url);
            this.Url = url;
            this.User = user;
            this.Password = psw;

            sessionOptions = new SessionOptions();
            sessionOptions.Protocol = Protocol.Ftp;
            sessionOptions.HostName = this.Url;
            sessionOptions.UserName = this.User;
            sessionOptions.Password = this.Password;
            Debug.Write("SimpleFTP: Url: " + Url + "   Path: " + RemotePath);
        }

        /// <summary>
        /// returns the files on remote-path without a directory-path!
        /// </summary>
        /// <returns></returns>
        public string[] GetFileList() {
            // Returns names only and keeps directory entries, unlike GetFileListDetail, which
            // drops them; if listing fails partway, the names gathered so far are returned.
            lastException = null;
            List<string> result = new List<string>();
            try {
                using (Session session = new Session()) {
                    session.Open(sessionOptions);
                    RemoteDirectoryInfo directory = session.ListDirectory(RemotePath);
                    foreach (RemoteFileInfo fileInfo in directory.Files) {
                        result.Add(fileInfo.Name);
                    }
                    session.Close();
                }
            } catch (Exception e) {
                lastException = e;
            }
            return result.ToArray();
        }

        /// <summary>
        /// The lines come from GetFileListDetail, so directories are left out, and a failed listing
        /// yields an empty string with LastException set.
        /// </summary>
        public string GetFileListVO() {
            //add a line for each file like
            //islstm2.mpg    317331328       20101020183408
            StringBuilder result = new StringBuilder ();
            //get all files, name size and date as yyyyMMddHHmmss
            SimpleFtpFile[] files = GetFileListDetail();
            foreach (SimpleFtpFile file in files) {
                result.AppendLine(file.Name + "\t" + file.Size.ToString() + "\t" + file.Timestamp.ToString ("yyyyMMddHHmmss"));
            }
            return result.ToString();
        }

        /// <summary>
        /// Lists RemotePath and wraps each non-directory entry as a SimpleFtpFile with its length
        /// and last write time.
        /// </summary>
        public SimpleFtpFile[] GetFileListDetail() {
            lastException = null;
            List<SimpleFtpFile> result = new List<SimpleFtpFile>();
            try {
                using (Session session = new Session()) {
                    session.Open(sessionOptions);
                    RemoteDirectoryInfo directory = session.ListDirectory(RemotePath);
                    foreach (RemoteFileInfo fileInfo in directory.Files) {
                        if (!fileInfo.IsDirectory) result.Add(new SimpleFtpFile(fileInfo.Name, fileInfo.Length, fileInfo.LastWriteTime));
                    }
                    session.Close();
                }
            } catch (Exception e) {
                lastException = e;
            }
            return result.ToArray();
        }

        /// <summary>
        /// Existence is checked first, so a missing remote file returns false without an exception;
        /// remove is passed to GetFiles so the remote copy is deleted after download.
        /// </summary>
        public bool GetFile(string remoteFilename, string localFilename, bool remove) {
            lastException = null;
            bool result = false;
            try {
                using (Session session = new Session()) {
                    session.Open(sessionOptions);
                    Debug.Write("SimpleFTP: start get file from ftp: " + RemotePath + remoteFilename);
                    if (session.FileExists(RemotePath + remoteFilename)) {
                        TransferOperationResult transferResult = session.GetFiles(RemotePath + remoteFilename, localFilename, remove, null);
                        result = transferResult.IsSuccess;
                    }
                    Debug.Write("SimpleFTP: finished get file from ftp: " + RemotePath + remoteFilename);
                    session.Close();
                }
            } catch (Exception e) {
                lastException = e;
            }
            return result;
        }

        /// <summary>
        /// remoteSearchPattern is appended to RemotePath and may hold WinSCP wildcards; the result
        /// is the number of entries in the operation's Transfers collection, or 0 on exception.
        /// </summary>
        public int GetFiles(string remoteSearchPattern, string localDestPath, bool remove) {
            lastException = null;
            int result = 0;
            try {
                using (Session session = new Session()) {
                    // These handlers only write progress and errors to the debug output; they are
                    // attached before Open so they cover the whole session.
                    session.Failed += new FailedEventHandler(session_GetFilesFailed);
                    session.FileTransferProgress += new FileTransferProgressEventHandler(session_GetFilesFileTransferProgress);
                    session.FileTransferred += new FileTransferredEventHandler(session_GetFilesFileTransferred);
                    session.Open(sessionOptions);
                    Debug.Write("SimpleFTP: start get file from ftp: " + RemotePath + remoteSearchPattern);
                    // The local target must end in a mask so downloaded files keep their names:
                    // "C:\in" and "C:\in\" both become "C:\in\*", and a path already ending in *
                    // is left alone.
                    if (!localDestPath.EndsWith("*")) {
                        if (!localDestPath.EndsWith("\\")) localDestPath += "\\";
                        localDestPath += "*";
                    }
                    TransferOperationResult transferResult = session.GetFiles(RemotePath + remoteSearchPattern, localDestPath, remove, null);
                    result = transferResult.Transfers.Count;
                    Debug.Write("SimpleFTP: finished get file from ftp: " + RemotePath + remoteSearchPattern + "  count: " + result.ToString());
                    session.Close();
                }
            } catch (Exception e) {
                Debug.Write("SimpleFtp: exception  GetFiles('" + remoteSearchPattern + "', '" + localDestPath + "')\r\n" + e.ToString());
                lastException = e;
            }
            return result;
        }

        private void session_GetFilesFileTransferred(object sender, TransferEventArgs e) {
            Debug.Write("SimpleFtp: finished  GetFiles: [" + e.FileName + "]");
        }

        private void session_GetFilesFileTransferProgress(object sender, FileTransferProgressEventArgs e) {
            // FileProgress is a fraction, so 0.456 is logged as 45% after truncation.
            Debug.Write("SimpleFtp: progress  GetFiles: [" + e.FileName + "]  " + ((int)(e.FileProgress * 100)).ToString() + "%");
        }

        private void session_GetFilesFailed(object sender, FailedEventArgs e) {
            Debug.Write ("SimpleFtp: Failed  GetFiles " + e.Error.ToString ());
        }

        /// <summary>
        /// Any remote file of the same name is removed first. The local file is then uploaded
        /// without setting permissions or keeping its timestamp, and stays in place because remove
        /// is false.
        /// </summary>
        public bool SendFile(string localFilename, string remoteFilename) {
            lastException = null;
            bool result = false;
            try {
                Debug.Write("SimpleFTP: start send file to ftp: " + localFilename);
                using (Session session = new Session()) {
                    session.Open(sessionOptions);
                    if (session.FileExists(RemotePath + remoteFilename)) session.RemoveFiles(RemotePath + remoteFilename);
                    TransferOptions transferOptions = new TransferOptions();
                    transferOptions.FilePermissions = null;
                    transferOptions.PreserveTimestamp = false;
                    TransferOperationResult transferResult=session.PutFiles(localFilename, RemotePath + remoteFilename, false, transferOptions);
                    result = transferResult.IsSuccess;
                    session.Close();
                }
                Debug.Write("SimpleFTP: finished send file to ftp: " + localFilename);
            } catch (Exception e) {
                Debug.Write("SimpleFTP: exception general: send file to ftp: " + localFilename + "\r\n" + e.ToString());
                lastException = e;
            }
            return result;
        }

        /// <summary>
        /// Returns false without an error when the file is absent; it returns true only when the
        /// removal reports success.
        /// </summary>
        public bool DeleteFile(string remoteFilename) {
            lastException = null;
            bool result = false;
            try {
                using (Session session = new Session()) {
                    session.Open(sessionOptions);
                    if (session.FileExists(RemotePath + remoteFilename)) {
                        RemovalOperationResult removeResult = session.RemoveFiles(RemotePath + remoteFilename);
                        result = removeResult.IsSuccess;
                    }
                    session.Close();
                }
            } catch (Exception e) {
                Debug.Write("SimpleFTP: exception: delete file from ftp: " + RemotePath + remoteFilename + "\r\n" + e.ToString());
                lastException = e;
            }
            return result;
        }
    }
}
