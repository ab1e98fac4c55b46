// Stand-in for the OpenSmtp mail library (namespace OpenSmtp.Mail), which no registry serves:
// only the members OpenMails calls. MimeKit builds the mail and MailKit's SMTP client sends it.
using System;
using System.Text;
using MailKit;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;

namespace OpenSmtp.Mail
{
    public static class SmtpConfig
    {
        /// <summary>
        /// When set, MailMessage checks its addresses as it is made; otherwise they are first
        /// read as the mail is sent and the server judges them.
        /// </summary>
        public static bool VerifyAddresses { get; set; } = true;
    }

    public enum MailPriority
    {
        Normal,
        High
    }

    public class MalformedAddressException : Exception
    {
        public MalformedAddressException(string message) : base(message) { }
    }

    public class SmtpException : Exception
    {
        public SmtpException(string message, Exception inner) : base(message, inner) { }
    }

    public class MailMessage
    {
        private readonly string from, to;
        private readonly HeaderList customHeaders = new HeaderList();
        private readonly AttachmentCollection attachments = new AttachmentCollection();

        public MailMessage(string from, string to)
        {
            this.from = from;
            this.to = to;
            if (SmtpConfig.VerifyAddresses)
            {
                Address(from);
                Address(to);
            }
        }

        public string Charset { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public MailPriority Priority { get; set; }

        public void AddCustomHeader(string name, string value)
        {
            customHeaders.Add(name, value);
        }

        /// <summary>Reads the file now; its name becomes the attachment's file name.</summary>
        public void AddAttachment(string path)
        {
            attachments.Add(path);
        }

        private static MailboxAddress Address(string address)
        {
            MailboxAddress mailbox;
            if (!MailboxAddress.TryParse(address ?? "", out mailbox))
                throw new MalformedAddressException("Malformed address: " + address);
            return mailbox;
        }

        internal MimeMessage ToMime()
        {
            Encoding encoding = string.IsNullOrEmpty(Charset) ? Encoding.UTF8 : Encoding.GetEncoding(Charset);
            var mime = new MimeMessage();
            mime.From.Add(Address(from));
            mime.To.Add(Address(to));
            mime.Headers.Replace(HeaderId.Subject, encoding, Subject ?? "");
            mime.XPriority = Priority == MailPriority.High ? XMessagePriority.High : XMessagePriority.Normal;
            foreach (Header header in customHeaders)
                mime.Headers.Add(header.Field, header.Value);

            var text = new TextPart("plain");
            text.SetText(encoding, Body ?? "");
            if (attachments.Count == 0)
            {
                mime.Body = text;
                return mime;
            }
            var mixed = new Multipart("mixed") { text };
            foreach (MimeEntity attachment in attachments)
                mixed.Add(attachment);
            mime.Body = mixed;
            return mime;
        }
    }

    public class Smtp
    {
        private readonly string host;
        private readonly int port;

        public Smtp(string host, int port)
        {
            this.host = host;
            this.port = port;
        }

        public string Username { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// Sends over plain SMTP, logging in first when a user is set and the server offers AUTH.
        /// What the server refuses comes back as SmtpException.
        /// </summary>
        public void SendMail(MailMessage mail)
        {
            MimeMessage mime = mail.ToMime();
            using (var client = new SmtpClient())
            {
                try
                {
                    client.Connect(host, port, SecureSocketOptions.None);
                    if (!string.IsNullOrEmpty(Username) && client.Capabilities.HasFlag(SmtpCapabilities.Authentication))
                        client.Authenticate(Username, Password);
                    client.Send(mime);
                    client.Disconnect(true);
                }
                catch (Exception e) when (e is CommandException || e is ProtocolException || e is AuthenticationException)
                {
                    throw new SmtpException(e.Message, e);
                }
            }
        }
    }
}
