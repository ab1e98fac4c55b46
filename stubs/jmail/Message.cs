// Stand-in for the jmail component's Message: only the members JMails calls. Sending goes over
// SMTP through MailKit, the MIME work through MimeKit.
using System.Text;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;

namespace jmail
{
    public class Message
    {
        private readonly InternetAddressList recipients = new InternetAddressList();

        public string From { get; set; }
        public string Subject { get; set; }
        public string Charset { get; set; }
        public int Priority { get; set; }
        public string Body { get; set; }

        /// <summary>
        /// True: non-ASCII header text is encoded (RFC 2047); false: it is sent as it is (8-bit).
        /// </summary>
        public bool ISOEncodeHeaders { get; set; } = true;

        public void AddRecipient(string address, string name, string key)
        {
            recipients.Add(new MailboxAddress(name, address));
        }

        /// <summary>
        /// Sends the mail over SMTP to server ("host" or "host:port", port 25 by default) and throws
        /// when that fails. The mail is always sent at once: enqueue asks for no later sending.
        /// </summary>
        public bool Send(string server, bool enqueue)
        {
            Encoding charset = Encoding.GetEncoding(Charset ?? "utf-8");
            var mail = new MimeMessage();
            mail.From.Add(MailboxAddress.Parse(From));
            mail.To.AddRange(recipients);
            mail.Headers.Replace(HeaderId.Subject, charset, Subject ?? "");
            if (Priority > 0)
                mail.Headers.Replace(HeaderId.XPriority, Priority.ToString());
            var text = new TextPart("plain");
            text.SetText(charset, Body ?? "");
            mail.Body = text;

            var options = FormatOptions.Default.Clone();
            options.International = !ISOEncodeHeaders;
            string[] hostPort = server.Split(':');
            using (var smtp = new SmtpClient())
            {
                smtp.Connect(hostPort[0], hostPort.Length > 1 ? int.Parse(hostPort[1]) : 25, SecureSocketOptions.None);
                smtp.Send(options, mail);
                smtp.Disconnect(true);
            }
            return true;
        }
    }
}
