/*
 * Sends one email built from command-line options and reports the outcome. Check decodes the
 * options, calls EMail.SimpleSendWithAtt, and builds either "OK" or an ERROR report. If a result
 * file was named, it writes the report there through a temporary "_" file that is then renamed.
 * With -TRYAGAIN and a failed send, it also writes two files into the _MailCache folder under
 * Program.ProgPath. One is an XElement document built by CreateTryAgainXml. The other is an
 * XmlSerializer dump of XmlEmail.
 */
using System;
using System.Linq;
using System.Text;

namespace ValleVan.ToolsHelper
{
    public class EMailHelper
    {
        #region Public

        /// <summary>
        /// Returns true whenever cmdArgs[0] starts with -SENDMAIL, whether or not the mail went
        /// out. The outcome is reported only through the log and the result file.
        /// </summary>
        public static bool Check(string[] cmdArgs)
        {
            bool isEmailHelper = false;
            string smtpServer = "";
            bool useSSL = true;
            int smtpPort = 25;
            string userName = "";
            string password = "";
            string fromName = "";
            string sendTo = "";
            string subject = "";
            string body = "";
            string attList = "";
            string resultFile = "";
            string fileContent = "";
            bool tryAgain = false;

            if (cmdArgs[0].ToUpper().StartsWith("-SENDMAIL"))
            {
                ValleVan.Tools.EMail email = new ValleVan.Tools.EMail();

                // There is no per-argument try here. One malformed port or Base64 value stops
                // parsing and skips the send, and the outer catch produces an ERROR report from
                // the fields read so far.
                try
                {
                    #region Init email

                    // from cmd-line
                    foreach (string arg in cmdArgs)
                    {
                        if (arg.ToUpper().StartsWith("-SMTPSERVER:")) smtpServer = arg.Substring("-SMTPSERVER:".Length);
                        // Only the exact value "1" enables SSL or certificate ignoring. Any other
                        // value, even "true", sets false. Without the option, useSSL stays true.
                        if (arg.ToUpper().StartsWith("-USESSL:")) useSSL = (arg.Substring("-USESSL:".Length) == "1") ? true : false;
                        if (arg.ToUpper().StartsWith("-IGNORECERT:")) email.IgnoreCertificate = (arg.Substring("-IGNORECERT:".Length) == "1") ? true : false;
                        if (arg.ToUpper().StartsWith("-SMTPPORT:")) smtpPort = int.Parse(arg.Substring("-SMTPPORT:".Length));
                        // From here on, values are Base64 text decoded with Encoding.Default,
                        // while server, SSL, certificate and port are read as plain text.
                        if (arg.ToUpper().StartsWith("-USERNAME:")) userName = Encoding.Default.GetString(Convert.FromBase64String(arg.Substring("-USERNAME:".Length)));
                        if (arg.ToUpper().StartsWith("-PASSWORD:")) password = Encoding.Default.GetString(Convert.FromBase64String(arg.Substring("-PASSWORD:".Length)));
                        if (arg.ToUpper().StartsWith("-FROMNAME:")) fromName = Encoding.Default.GetString(Convert.FromBase64String(arg.Substring("-FROMNAME:".Length)));
                        if (arg.ToUpper().StartsWith("-SENDTO:")) sendTo = Encoding.Default.GetString(Convert.FromBase64String(arg.Substring("-SENDTO:".Length)));
                        if (arg.ToUpper().StartsWith("-SUBJECT:")) subject = Encoding.Default.GetString(Convert.FromBase64String(arg.Substring("-SUBJECT:".Length)));
                        if (arg.ToUpper().StartsWith("-BODY:")) body = Encoding.Default.GetString(Convert.FromBase64String(arg.Substring("-BODY:".Length)));
                        if (arg.ToUpper().StartsWith("-ATTLIST:")) attList = Encoding.Default.GetString(Convert.FromBase64String(arg.Substring("-ATTLIST:".Length)));
                        if (arg.ToUpper().StartsWith("-RESULTFILE:")) resultFile = Encoding.Default.GetString(Convert.FromBase64String(arg.Substring("-RESULTFILE:".Length)));
                        if (arg.ToUpper().StartsWith("-TRYAGAIN")) tryAgain = true;
                    }

                    #endregion Init email

                    bool emailOK = email.SimpleSendWithAtt(smtpServer, useSSL, smtpPort, userName, password, fromName, sendTo, subject, body, attList);
                    ValleVan.Tools.Debug.Write("ALVIMEX-ToolsHelper.exe   send email [" + smtpServer + ":" + smtpPort.ToString() + "]   " + emailOK.ToString());

                    if (emailOK)
                    {
                        fileContent = "OK";
                    }
                    else
                    {
                        // Failure report layout: ERROR, a timestamp, server:port, sender,
                        // recipient and attachment list, each ending in CRLF. If the EMail object
                        // recorded an exception, it is appended after that.
                        fileContent = "ERROR\r\n";
                        fileContent = fileContent + DateTime.Now.ToString() + "\r\n";
                        fileContent = fileContent + "SMTP: " + smtpServer + ":" + smtpPort.ToString() + "\r\n";
                        fileContent = fileContent + "FROM: " + fromName + "\r\n";
                        fileContent = fileContent + "TO: " + sendTo + "\r\n";
                        fileContent = fileContent + "FILES: " + attList + "\r\n";
                        if (email.LastException != null)
                        {
                            fileContent = fileContent + "Exception:\r\n";
                            fileContent = fileContent + email.LastException;
                        }

                        if (tryAgain)
                        {
                            // Queues the failed mail as a .kdx file that embeds the attachments.
                            // That write keeps the password in Base64.
                            CreateTryAgainXml(smtpServer, useSSL, smtpPort, userName, password, fromName, sendTo, subject, body, attList);

                            XmlEmail xmlEmail = new XmlEmail();
                            // This second copy is parsed again from cmdArgs rather than from the
                            // decoded locals. Setting Password to null keeps the attribute out of
                            // the XML, because XmlSerializer omits null attribute values. Files is
                            // never filled, so no Files elements are written.
                            xmlEmail.LoadFromCmdLine(cmdArgs);
                            xmlEmail.Password = null;
                            try
                            {
                                System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(XmlEmail));
                                System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings() { Indent = true, IndentChars = "  " };
                                // The file name is fixed, so each retry overwrites the previous
                                // Test.xml. The folder is expected to exist, which
                                // CreateTryAgainXml ensures when it succeeds just before this.
                                System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(System.IO.Path.Combine(Program.ProgPath, "_MailCache", "Test.xml"), settings);
                                ser.Serialize(writer, xmlEmail);
                                writer.Close();
                            }
                            catch (Exception ex)
                            {
                                ValleVan.Tools.Debug.Write(ex.ToString());
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ValleVan.Tools.Debug.Write(ex.ToString());
                    // Same report layout as the send-failure branch, but the caught exception text
                    // is added before any exception recorded by the EMail object.
                    fileContent = "ERROR\r\n";
                    fileContent = fileContent + DateTime.Now.ToString() + "\r\n";
                    fileContent = fileContent + "SMTP: " + smtpServer + ":" + smtpPort.ToString() + "\r\n";
                    fileContent = fileContent + "FROM: " + fromName + "\r\n";
                    fileContent = fileContent + "TO: " + sendTo + "\r\n";
                    fileContent = fileContent + "FILES: " + attList + "\r\n";
                    fileContent = fileContent + ex.ToString();
                    if (email.LastException != null)
                    {
                        fileContent = fileContent + "EMail Exception:\r\n";
                        fileContent = fileContent + email.LastException;
                    }
                }

                // fileContent is set on every path through the try and catch above, so in practice
                // only an empty resultFile skips this step.
                if (resultFile.Length > 0 && fileContent.Length > 0)
                {
                    try
                    {
                        System.IO.FileInfo resultFileinfo = new System.IO.FileInfo(resultFile);
                        // Writes to "_" plus the name in the same directory, then renames it. For
                        // example, C:\out\r.txt is written as C:\out\_r.txt and then moved. The
                        // file appears under its final name only after its content is complete. If
                        // r.txt already exists, File.Move throws, and the error is only logged.
                        System.IO.File.WriteAllText(System.IO.Path.Combine(resultFileinfo.DirectoryName, "_" + resultFileinfo.Name), fileContent);
                        System.IO.File.Move(System.IO.Path.Combine(resultFileinfo.DirectoryName, "_" + resultFileinfo.Name), resultFileinfo.FullName);
                    }
                    catch (Exception ex)
                    {
                        ValleVan.Tools.Debug.Write(ex.ToString());
                    }
                }

                isEmailHelper = true;
            }

            ValleVan.Tools.Debug.Write("ALVIMEX-ToolsHelper [EMail] Done: " + isEmailHelper.ToString());

            return isEmailHelper;
        }

        #endregion Public

        #region Protected

        /// <summary>
        /// Builds an Email element holding a Connection element with the server settings as
        /// attributes, plus Subject, Body and one File element per existing attachment. It saves
        /// this as a uniquely named .kdx file in _MailCache. Any failure, such as an unreadable
        /// attachment, is logged and no file is left.
        /// </summary>
        private static void CreateTryAgainXml(string smtpServer, bool useSSL, int smtpPort, string userName, string password, string fromName, string sendTo, string subject, string body, string attList)
        {
            try
            {
                System.Xml.Linq.XElement email = new System.Xml.Linq.XElement("Email");
                System.Xml.Linq.XElement connection = new System.Xml.Linq.XElement("Connection");
                connection.Add(new System.Xml.Linq.XAttribute("smtpServer", smtpServer));
                connection.Add(new System.Xml.Linq.XAttribute("useSSL", useSSL ? "true" : "false"));
                connection.Add(new System.Xml.Linq.XAttribute("smtpPort", smtpPort));
                connection.Add(new System.Xml.Linq.XAttribute("userName", userName));
                // The password goes back to Base64 using the same Encoding.Default that Check used
                // to decode it, so the stored value round-trips to the original argument bytes.
                connection.Add(new System.Xml.Linq.XAttribute("password", Convert.ToBase64String(Encoding.Default.GetBytes(password))));
                connection.Add(new System.Xml.Linq.XAttribute("fromName", fromName));
                connection.Add(new System.Xml.Linq.XAttribute("sendTo", sendTo));
                email.Add(connection);
                email.Add(new System.Xml.Linq.XElement("Subject", subject));
                email.Add(new System.Xml.Linq.XElement("Body", body));

                if (!string.IsNullOrEmpty(attList))
                {
                    // attList is split on ';' with empty entries dropped. For example,
                    // "a.pdf;;b.txt" yields two names. Files that do not exist are skipped
                    // silently, and only the file name, not its directory, is kept in the name
                    // attribute.
                    string[] files = attList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string filename in files)
                    {
                        System.IO.FileInfo fileInfo = new System.IO.FileInfo(filename);
                        if (fileInfo.Exists)
                        {
                            byte[] rawData = System.IO.File.ReadAllBytes(fileInfo.FullName);
                            // The connection variable is reused for each File element. The
                            // Connection element was already added to email, so it is not
                            // affected.
                            connection = new System.Xml.Linq.XElement("File");
                            connection.Add(new System.Xml.Linq.XAttribute("name", fileInfo.Name));
                            connection.Value = Convert.ToBase64String(rawData);
                            email.Add(connection);
                        }
                    }
                }

                string cacheFolder = System.IO.Path.Combine(Program.ProgPath, "_MailCache");
                if (!System.IO.Directory.Exists(cacheFolder)) System.IO.Directory.CreateDirectory(cacheFolder);
                // The name is yyyyMMdd_HHmmss_ followed by a hyphenated GUID, so two failures in
                // the same second still get different files.
                email.Save(System.IO.Path.Combine(cacheFolder, DateTime.Now.ToString("yyyyMMdd_HHmmss_") + Guid.NewGuid().ToString("D") + ".kdx"));
            }
            catch (Exception ex)
            {
                ValleVan.Tools.Debug.Write(ex.ToString());
            }
        }

        #endregion Protected

        #region XmlEmail
        /// <summary>
        /// Serializable form of an email, with the connection settings as attributes on the EMail
        /// root. This layout differs from the Email/Connection layout that CreateTryAgainXml
        /// writes, so the two files cannot be read with the same code.
        /// </summary>
        [System.Xml.Serialization.XmlRoot("EMail")]
        public class XmlEmail
        {
            [System.Xml.Serialization.XmlAttribute("smtpServer")]
            public string SmtpServer { get; set; }

            [System.Xml.Serialization.XmlAttribute("useSSL")]
            public bool UseSSL { get; set; }

            [System.Xml.Serialization.XmlAttribute("smtpPort")]
            public int SmtpPort { get; set; }

            [System.Xml.Serialization.XmlAttribute("userName")]
            public string UserName { get; set; }

            [System.Xml.Serialization.XmlAttribute("password")]
            public string Password { get; set; }

            [System.Xml.Serialization.XmlAttribute("fromName")]
            public string FromName { get; set; }

            [System.Xml.Serialization.XmlAttribute("sendTo")]
            public string SendTo { get; set; }

            [System.Xml.Serialization.XmlElement("Subject")]
            public string Subject { get; set; }

            [System.Xml.Serialization.XmlElement("Body")]
            public string Body { get; set; }

            [System.Xml.Serialization.XmlElement("Files")]
            public File[] Files { get; set; }


            /// <summary>
            /// Command-line values kept in memory only, never written to XML.
            /// </summary>
            [System.Xml.Serialization.XmlIgnore]
            public string AttList { get; set; }
            [System.Xml.Serialization.XmlIgnore]
            public string ResultFile { get; set; }
            [System.Xml.Serialization.XmlIgnore]
            public bool TryAgain { get; set; }

            public XmlEmail()
            {
            }

            /// <summary>
            /// Parses the same options as Check, except -IGNORECERT:, and applies the same Base64
            /// and "1" rules. A malformed port or Base64 value throws out of this method.
            /// </summary>
            public void LoadFromCmdLine(string[] args)
            {
                foreach (string line in args)
                {
                    if (line.ToUpper().StartsWith("-SMTPSERVER:")) SmtpServer = line.Substring("-SMTPSERVER:".Length);
                    if (line.ToUpper().StartsWith("-USESSL:")) UseSSL = (line.Substring("-USESSL:".Length) == "1") ? true : false;
                    if (line.ToUpper().StartsWith("-SMTPPORT:")) SmtpPort = int.Parse(line.Substring("-SMTPPORT:".Length));
                    if (line.ToUpper().StartsWith("-USERNAME:")) UserName = Encoding.Default.GetString(Convert.FromBase64String(line.Substring("-USERNAME:".Length)));
                    if (line.ToUpper().StartsWith("-PASSWORD:")) Password = Encoding.Default.GetString(Convert.FromBase64String(line.Substring("-PASSWORD:".Length)));
                    if (line.ToUpper().StartsWith("-FROMNAME:")) FromName = Encoding.Default.GetString(Convert.FromBase64String(line.Substring("-FROMNAME:".Length)));
                    if (line.ToUpper().StartsWith("-SENDTO:")) SendTo = Encoding.Default.GetString(Convert.FromBase64String(line.Substring("-SENDTO:".Length)));
                    if (line.ToUpper().StartsWith("-SUBJECT:")) Subject = Encoding.Default.GetString(Convert.FromBase64String(line.Substring("-SUBJECT:".Length)));
                    if (line.ToUpper().StartsWith("-BODY:")) Body = Encoding.Default.GetString(Convert.FromBase64String(line.Substring("-BODY:".Length)));
                    if (line.ToUpper().StartsWith("-ATTLIST:")) AttList = Encoding.Default.GetString(Convert.FromBase64String(line.Substring("-ATTLIST:".Length)));
                    if (line.ToUpper().StartsWith("-RESULTFILE:")) ResultFile = Encoding.Default.GetString(Convert.FromBase64String(line.Substring("-RESULTFILE:".Length)));
                    if (line.ToUpper().StartsWith("-TRYAGAIN")) TryAgain = true;
                }
            }

            public void PrepareForSerialize()
            {
            }

            [System.Xml.Serialization.XmlRoot("File")]
            public class File
            {
                [System.Xml.Serialization.XmlAttribute("name")]
                public string Name { get; set; }

                [System.Xml.Serialization.XmlText]
                public string Content { get; set; }

                public File()
                {
                }

                /// <summary>
                /// A write-only property: setting a path reads the whole file into Base64 Content
                /// and sets Name to the bare file name. Having no getter, it is not serialized. A
                /// missing file throws from ReadAllBytes.
                /// </summary>
                public string Filename
                {
                    set
                    {
                        System.IO.FileInfo fileInfo = new System.IO.FileInfo(value);
                        byte[] rawData = System.IO.File.ReadAllBytes(fileInfo.FullName);
                        Name = fileInfo.Name;
                        Content = Convert.ToBase64String(rawData);
                    }
                }
            }
        }
        #endregion XmlEmail
    }
}
