// Stand-in for the OpenPOP mail library (namespaces OpenPOP.POP3, OpenPOP.MIME, OpenPOP.MIME.Header),
// which no registry serves: only the members OpenMails calls. MailKit's POP3 client talks to the
// server and MimeKit reads the mails.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MailKit.Net.Pop3;
using MailKit.Security;
using MimeKit;
using OpenPOP.MIME;
using OpenPOP.MIME.Header;

namespace OpenPOP.POP3
{
    /// <summary>A POP3 session; message numbers are POP3's, from 1.</summary>
    public class POPClient
    {
        private readonly Pop3Client client = new Pop3Client();

        public void Connect(string host, int port, bool useSsl)
        {
            client.Connect(host, port, useSsl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None);
        }

        public void Authenticate(string user, string password)
        {
            client.Authenticate(user, password);
        }

        public int GetMessageCount()
        {
            return client.GetMessageCount();
        }

        /// <summary>
        /// OpenPOP numbers messages from 1 and MailKit's Pop3Client from 0, so the number is
        /// lowered by one here and in GetMessage and DeleteMessage.
        /// </summary>
        public MessageHeader GetMessageHeaders(int number)
        {
            return new MessageHeader(client.GetMessageHeaders(number - 1));
        }

        public Message GetMessage(int number)
        {
            return new Message(client.GetMessage(number - 1));
        }

        public void DeleteMessage(int number)
        {
            client.DeleteMessage(number - 1);
        }

        public void DeleteAllMessages()
        {
            for (int i = 0; i < client.Count; i++)
                client.DeleteMessage(i);
        }

        /// <summary>Quits, so the server carries out the deletions.</summary>
        public void Disconnect()
        {
            client.Disconnect(true);
        }
    }
}

namespace OpenPOP.MIME.Header
{
    public class MessageHeader
    {
        internal MessageHeader(HeaderList headers)
        {
            Subject = headers[HeaderId.Subject];
            Date = headers[HeaderId.Date];
            From = MailAddress.Read(headers[HeaderId.From]);
            DispositionNotificationTo = MailAddress.Read(headers[HeaderId.DispositionNotificationTo]);
        }

        public string Subject { get; }
        /// <summary>The Date header's own text.</summary>
        public string Date { get; }
        public MailAddress From { get; }
        /// <summary>Null when the mail asks for no read receipt (no Disposition-Notification-To).</summary>
        public MailAddress DispositionNotificationTo { get; }
    }

    public class MailAddress
    {
        private MailAddress(string address)
        {
            Address = address;
        }

        public string Address { get; }

        internal static MailAddress Read(string value)
        {
            InternetAddressList list;
            if (value == null || !InternetAddressList.TryParse(value, out list) || !list.Mailboxes.Any())
                return null;
            return new MailAddress(list.Mailboxes.First().Address);
        }
    }
}

namespace OpenPOP.MIME
{
    public class Message
    {
        internal Message(MimeMessage mime)
        {
            Headers = new MessageHeader(mime.Headers);
            MessageBody = mime.BodyParts.OfType<TextPart>().Where(p => !p.IsAttachment).Select(p => p.Text).ToList();
            Attachments = mime.Attachments.OfType<MimePart>().Select(p => new Attachment(p)).ToList();
        }

        public MessageHeader Headers { get; }
        /// <summary>The mail's text parts (not its attachments), in order.</summary>
        public List<string> MessageBody { get; }
        public List<Attachment> Attachments { get; }
    }

    public class Attachment
    {
        private readonly MimePart part;

        internal Attachment(MimePart part)
        {
            this.part = part;
        }

        public string ContentFileName
        {
            get { return part.FileName ?? ""; }
        }

        public void SaveToFile(string path)
        {
            using (FileStream file = File.Create(path))
                part.Content.DecodeTo(file);
        }
    }
}
