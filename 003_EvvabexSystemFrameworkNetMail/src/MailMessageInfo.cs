/*
 * Carries one mail message as the ISysMsg that the mail transports send and queue: its subject,
 * body, sender, recipient, charset, priority, number, time and attachment paths. MailServerInfo
 * holds the host, port and credentials of one SMTP or POP3 server.
 */
using System;
using System.Collections.Generic;
using WcfMail.Interface;

namespace Evvabex.SystemFramework.Net.Mail
{
    public class MailMessageInfo : ISysMsg
    {
        public string MsgSubject { get; set; }
        public string MsgContent { get; set; }
        public string MsgType { get; set; }

        public string MailFrom { get; set; }
        public string MailTo { get; set; }
        public string MailCharset { get; set; }
        public int IPriority { get; set; }
        public int MessageID { get; set; }
        public DateTime Time { get; set; }

        /// <summary>
        /// The paths of the attachments; null until one is added.
        /// </summary>
        public List<string> AttachmentFiles { get; private set; }

        /// <summary>
        /// The list is created on the first call, so a message that never gets an attachment keeps
        /// a null list, and readers must test for null, as the example program does.
        /// </summary>
        public void AddAttachment(string path)
        {
            if (AttachmentFiles == null) AttachmentFiles = new List<string>();
            AttachmentFiles.Add(path);
        }
    }

    public class MailServerInfo
    {
        public string MailServer { get; set; }
        public int MailPort { get; set; }
        public string ServerUsername { get; set; }
        public string ServerPassword { get; set; }
    }
}
