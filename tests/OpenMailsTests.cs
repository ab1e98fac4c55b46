using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Evvabex.SystemFramework.Net.Mail;
using MimeKit;
using Xunit;

namespace Tests
{
    /// <summary>OpenMails through the local Postfix and Dovecot, on mailbox openmailuser, emptied before each test.</summary>
    public class OpenMailsTests : IDisposable
    {
        private const string User = "openmailuser", Password = "openmailuser-pw", Address = "openmailuser@localhost";
        private static readonly Pop3Box box = new Pop3Box(User, Password);
        private readonly string dir = Path.Combine(Path.GetTempPath(), "openmails-" + Guid.NewGuid().ToString("N"));

        public OpenMailsTests()
        {
            Directory.CreateDirectory(dir);
            box.Empty();
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private static OpenMails Mails(string pop3Password = Password)
        {
            // Only the POP3 password varies, so a wrong one makes Receive fail while sending still
            // works.
            var smtp = new MailServerInfo { MailServer = "127.0.0.1", MailPort = 25, ServerUsername = User, ServerPassword = Password };
            return new OpenMails { SMTP_Server = smtp, POP3_Server = new MailServerInfo { MailServer = "127.0.0.1", MailPort = 110, ServerUsername = User, ServerPassword = pop3Password } };
        }

        private static string[] Subjects()
        {
            // Subjects in POP3 order, which Send keeps equal to sending order, oldest first.
            return box.Use(p => Enumerable.Range(0, p.Count).Select(i => p.GetMessageHeaders(i)[HeaderId.Subject]).ToArray());
        }

        // Waits for delivery, so the POP3 numbers follow the sending order.
        private static void Send(string subject, params string[] attachments)
        {
            int count = box.Use(p => p.Count);
            var info = new MailMessageInfo { MailTo = Address, MsgSubject = subject, MsgContent = subject + " body" };
            Array.ForEach(attachments, info.AddAttachment);
            Assert.True(Mails().Send(info));
            // count + 1 rather than 1, since mails from earlier sends in the same test are still
            // in the box.
            box.WaitFor(count + 1);
        }

        private string TempFile(string name, string content)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, content);
            return path;
        }

        [DllImport("libc")]
        private static extern int readlink(string path, byte[] buffer, int size);

        // This process's sockets that are established TCP connections to port 110.
        private static int Pop3Connections()
        {
            // After the header line, field 2 is the remote address as hex IP:port, where 006E is
            // port 110, field 3 is the state with 01 for established, and field 9 is the socket
            // inode; each becomes the text socket:[inode] that a descriptor link shows.
            var sockets = new HashSet<string>(File.ReadLines("/proc/net/tcp").Skip(1)
                .Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .Where(f => f[2].EndsWith(":006E") && f[3] == "01").Select(f => "socket:[" + f[9] + "]"));
            var buffer = new byte[64];
            // A descriptor counts when its link target matches one of those sockets; only IPv4
            // connections appear in that table.
            return Directory.GetFiles("/proc/self/fd").Count(fd =>
            {
                int n = readlink(fd, buffer, buffer.Length);
                return n > 0 && sockets.Contains(Encoding.ASCII.GetString(buffer, 0, n));
            });
        }

        [Fact]
        public void Send_TwoAttachmentsArriveWithHeadersAndLoginNameAsSender()
        {
            var info = new MailMessageInfo { MailTo = Address, MsgSubject = "Grüße", MsgContent = "Grüße 2", MailCharset = "iso-8859-1" };
            info.AddAttachment(TempFile("a.txt", "first"));
            info.AddAttachment(TempFile("b.csv", "1;2"));
            OpenMails mails = Mails();
            // ErrorMessage is passed as the assert message, so a failing send shows its reason.
            Assert.True(mails.Send(info), mails.ErrorMessage);

            box.WaitFor(1);
            MimeMessage mail = box.Use(p => p.GetMessage(0));
            Assert.Equal("Grüße", mail.Subject);
            TextPart body = mail.BodyParts.OfType<TextPart>().Single(p => !p.IsAttachment);
            Assert.Equal("Grüße 2", body.Text);
            Assert.Equal("iso-8859-1", body.ContentType.Charset);
            // The sender comes from the login name, since info sets no sender.
            Assert.Equal(User, mail.From.Mailboxes.Single().LocalPart);
            Assert.StartsWith(User, mail.Headers["Disposition-Notification-To"]);
            Assert.Equal("1", mail.Headers["ReturnReceipt"]);
            Assert.Equal(new[] { "a.txt:first", "b.csv:1;2" }, mail.Attachments.OfType<TextPart>().Select(p => p.FileName + ":" + p.Text));

            // Failures return false, and the ErrorMessage prefix tells an SMTP rejection apart
            // from an address that cannot be parsed.
            Assert.False(mails.Send(new MailMessageInfo { MailTo = "nosuchuser@localhost", MsgSubject = "x" }));
            Assert.StartsWith("Smtp error occured: ", mails.ErrorMessage);
            Assert.False(mails.Send(new MailMessageInfo { MailTo = "not an address", MsgSubject = "x" }));
            Assert.StartsWith("Address error occured: ", mails.ErrorMessage);
        }

        [Fact]
        public void Receive_NewMailOnlyNewestFirstWithAttachments()
        {
            Send("r1", TempFile("r1.txt", "attached"));
            Thread.Sleep(1100); // the Date header has whole seconds, and IsNewMail compares times
            Send("r2");
            OpenMails mails = Mails();
            mails.AttachmentPath = Path.Combine(dir, "saved");
            var message = new MailMessageInfo();

            Assert.True(mails.Receive(message, false, 0), mails.ErrorMessage);
            // MessageIDs are the POP3 numbers, 2 for r2 and 1 for r1, listed newest first; TrimEnd
            // drops any trailing line break. message.MsgContent becomes the count taken, here 2.
            Assert.Equal(new[] { "2:r2:r2 body", "1:r1:r1 body" }, mails.MessageQueue.Select(m => m.MessageID + ":" + m.MsgSubject + ":" + m.MsgContent.TrimEnd()));
            Assert.Equal("2", message.MsgContent);
            Assert.Equal(new[] { "r2", "r1" }, mails.ReturnReceipt); // Send asks for a read receipt
            string saved = Path.Combine(mails.AttachmentPath, "r1.txt");
            Assert.Equal(new[] { saved }, mails.MessageQueue[1].AttachmentFiles);
            Assert.Equal("attached", File.ReadAllText(saved));

            Thread.Sleep(1100);
            Send("r3");
            // The same OpenMails skips mail it already took, so only r3 is new: its ID is 3 and
            // the count is 1.
            Assert.True(mails.Receive(message, false, 0));
            Assert.Equal(new[] { "3:r3" }, mails.MessageQueue.Select(m => m.MessageID + ":" + m.MsgSubject));
            Assert.Equal("1", message.MsgContent);
        }

        [Fact]
        public void Receive_MatchingTitleMaxCountAndDeletes()
        {
            foreach (string subject in new[] { "order-1", "order-2", "order-3", "news" })
                Send(subject);
            OpenMails mails = Mails();
            mails.MatchingTitle = "order";
            mails.CHECK_MAIL_MAX_COUNT = 2;
            mails.ReceiveAndDelete = true;

            Assert.True(mails.Receive(new MailMessageInfo(), false, 0), mails.ErrorMessage);
            // Of the three matches only the two newest are taken and deleted; news never matched,
            // so order-1 and news remain, in that order.
            Assert.Equal(new[] { "order-3", "order-2" }, mails.MessageQueue.Select(m => m.MsgSubject));
            Assert.Equal(new[] { "order-1", "news" }, Subjects());

            // The third argument deletes message 1, now order-1; passing true as the second
            // argument then deletes every remaining mail.
            Assert.True(Mails().Receive(new MailMessageInfo(), false, 1));
            Assert.Equal(new[] { "news" }, Subjects());
            Assert.True(Mails().Receive(new MailMessageInfo(), true, 0));
            Assert.Empty(Subjects());
        }

        [Fact]
        public void Receive_WrongPasswordFailsAndClosesConnection()
        {
            int open = Pop3Connections();
            OpenMails mails = Mails("wrong-pw");

            Assert.False(mails.Receive(new MailMessageInfo(), false, 0));
            Assert.NotEmpty(mails.ErrorMessage);
            // An equal count before and after means the connection opened for the failed login was
            // closed.
            Assert.Equal(open, Pop3Connections());
        }
    }
}
