/*
 * Sends one plain-text mail over SMTP with login credentials, optional SSL, several recipients and
 * file attachments, and reports success as a bool. Failures are caught, kept in LastException and
 * appended to EMail.log. Each call builds and disposes its own client and message, so one instance
 * can be reused.
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.Net;
using System.IO;

namespace ValleVan.Tools
{
    public class EMail
    {
        /// <summary>
        /// Reset to null at the start of each send, so it describes only the latest call.
        /// </summary>
        public Exception LastException { get; protected set; }
        public bool IgnoreCertificate { get; set; }
        
        public EMail() 
        {   
        }

        public bool SimpleSend(string server, bool ssl, int port, string login, string password, string from, string to, string subject, string content)
        {
            return SimpleSendWithAtt(server, ssl, port, login, password, from, to, subject, content, "");
        }

        public bool SimpleSendWithAtt(string server, bool ssl, int port, string login, string password, string from, string to, string subject, string content, string attList)
        {
            bool bRes = false;
            LastException = null;
            System.Net.Security.RemoteCertificateValidationCallback acceptCertificate = null;
            SmtpClient mySmtp = null;
            MailMessage myMessage = null;

            try
            {
                mySmtp = new SmtpClient(server);
                mySmtp.Port = port;
                mySmtp.EnableSsl = ssl;
                mySmtp.UseDefaultCredentials = false;
                mySmtp.DeliveryMethod = SmtpDeliveryMethod.Network;
                mySmtp.Credentials = new NetworkCredential(login, password);

                // aggiunta la possibilita di ignorare il certificato
                if (ssl && IgnoreCertificate)
                {
                    // The handler accepts any server certificate. ServicePointManager is
                    // process-wide, so the handler applies to every connection in the process
                    // until the finally block removes it.
                    acceptCertificate =
                        delegate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                        System.Security.Cryptography.X509Certificates.X509Chain chain,
                        System.Net.Security.SslPolicyErrors sslPolicyErrors) { return true; };
                    System.Net.ServicePointManager.ServerCertificateValidationCallback += acceptCertificate;
                }

                myMessage = new MailMessage();
                myMessage.From = new MailAddress(from);
                myMessage.Subject = subject;
                myMessage.Body = content;
                
                // aggiunto invio multiplo di destinatari divisi da ";"
                if (!to.Contains(';')) myMessage.To.Add(to);
                else
                {
                    // Addresses separated by ";" are added one by one and empty pieces are
                    // skipped, so "a@x;;b@y;" gives two recipients. An invalid address throws and
                    // ends the call as a failure.
                    string[] tos = to.Split(';');
                    foreach (string s in tos)
                    {
                        if (s.Length > 0) myMessage.To.Add(s);
                    }
                }

                if (!string.IsNullOrWhiteSpace(attList))
                {
                    // Attachment paths are also separated by ";". Blank entries and paths that do
                    // not exist are skipped silently, so a missing file does not stop the mail.
                    string[] atts = attList.Split(';');
                    foreach (string a in atts)
                    {
                        if(!string.IsNullOrWhiteSpace(a))
                        {
                            if (File.Exists(a))
                            {
                                Attachment data = new Attachment(a);
                                myMessage.Attachments.Add(data);
                            }
                        }
                    }                    
                }

                mySmtp.Timeout = 3600 * 1000; // 3600s timeout
                mySmtp.Send(myMessage);
                bRes = true;
            }
            catch (Exception ex)
            {
                // The log written next uses a relative path, so it goes to the current working
                // directory and not to ProgPath.
                LastException = ex;
                // log in caso di errore in Send()
                File.AppendAllText("EMail.log", ex.ToString());
            }
            finally
            {
                // Runs on both success and failure. It removes the certificate handler, then
                // disposes the message, which releases the attachment files, and then the client.
                if (acceptCertificate != null)
                    System.Net.ServicePointManager.ServerCertificateValidationCallback -= acceptCertificate;
                if (myMessage != null) myMessage.Dispose();
                if (mySmtp != null) mySmtp.Dispose();
            }

            return bRes;
        }

        public static bool SimpleSendNet(string server, bool ssl, int port, string login, string password, string from, string to, string subject, string content)
        {
            // Uses a throwaway instance, so the caller cannot read LastException or set
            // IgnoreCertificate.
            EMail mail = new EMail();
            return mail.SimpleSend(server, ssl, port, login, password, from, to, subject, content);
        }
    }
}
