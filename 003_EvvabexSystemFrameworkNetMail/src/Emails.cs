using System;
using System.Collections.Generic;
using System.IO;
using WcfMail.Interface;

namespace Evvabex.SystemFramework.Net.Mail
{
    /// <summary>
    /// The base of every mail transport.
    /// </summary>
    public abstract class Emails
    {
        private readonly Dictionary<string, DateTime> newestMailTime = new Dictionary<string, DateTime>();
        private Dictionary<string, DateTime> passMark = new Dictionary<string, DateTime>();

        public abstract bool Send(ISysMsg message);

        public abstract bool Receive(ISysMsg message, bool delMail, int delMsgID);

        public virtual bool DeleteInboxMail(bool isAll)
        {
            return false;
        }

        public virtual MailServerInfo SMTP_Server { get; set; }
        public MailServerInfo POP3_Server { get; set; }

        public string ErrorMessage { get; set; }
        public string MatchingTitle { get; set; }
        public bool ReceiveAndDelete { get; set; }
        public List<MailMessageInfo> MessageQueue { get; } = new List<MailMessageInfo>();
        public MailMessageInfo CurrentMailInfo { get; set; }
        public List<string> ReturnReceipt { get; } = new List<string>();
        public string AttachmentPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Attachment");
        public int CHECK_MAIL_MAX_COUNT { get; set; } = 10;

        /// <summary>
        /// Raised before each mail is looked at, with the "No.n:subject" progress text.
        /// </summary>
        public event Action<ISysMsg> MailReceiving;

        /// <summary>
        /// Raised for each mail taken into MessageQueue.
        /// </summary>
        public event Action<MailMessageInfo> MailReceived;

        protected void Receiving(ISysMsg message)
        {
            if (MailReceiving != null) MailReceiving(message);
        }

        protected void Received(MailMessageInfo mail)
        {
            if (MailReceived != null) MailReceived(mail);
        }

        /// <summary>
        /// Starts a receive pass: clears what the last pass left and fixes the times IsNewMail
        /// compares with.
        /// </summary>
        protected void ReceiveInit()
        {
            MessageQueue.Clear();
            ReturnReceipt.Clear();
            ErrorMessage = "";
            Directory.CreateDirectory(AttachmentPath);
            passMark = new Dictionary<string, DateTime>(newestMailTime);
        }

        /// <summary>
        /// True when the mail is later than the newest mail taken for this user in an earlier pass.
        /// </summary>
        protected bool IsNewMail(DateTime time, string user, int no)
        {
            user = user ?? "";
            DateTime mark;
            if (passMark.TryGetValue(user, out mark) && time <= mark)
                return false;
            if (!newestMailTime.TryGetValue(user, out mark) || time > mark)
                newestMailTime[user] = time;
            return true;
        }
    }
}
