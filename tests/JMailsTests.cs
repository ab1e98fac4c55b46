/*
 * Exercises JMails against real local SMTP and POP3 servers. Each test sends through a fresh
 * JMails and checks what arrived through the separate Pop3Box helper, which empties the mailbox in
 * the constructor and waits until a given number of messages is present. Because delivery is
 * asynchronous, every send is followed by WaitFor before anything is read. The box is static and
 * shared by all tests, which relies on xUnit running the tests of one class one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvabex.SystemFramework.Net.Mail;
using MimeKit;
using Xunit;

namespace Tests
{
    /// <summary>
    /// JMails against the local Postfix (SMTP 127.0.0.1:25) and Dovecot (POP3 127.0.0.1:110), on the
    /// mailbox jmailuser only. Each test empties the mailbox first.
    /// </summary>
    public class JMailsTests
    {
        private const string User = "jmailuser", Password = "jmailuser-pw", Address = "jmailuser@localhost";

        /// <summary>
        /// xUnit creates the class anew for each test, so event handlers and MatchingTitle set in
        /// one test do not carry over to the next.
        /// </summary>
        private readonly JMails mails = NewJMails();
        private static readonly Pop3Box box = new Pop3Box(User, Password);

        public JMailsTests()
        {
            box.Empty();
        }

        private static JMails NewJMails()
        {
            // Only the SMTP host is given, and its port and credentials stay at their defaults.
            return new JMails
            {
                SMTP_Server = new MailServerInfo { MailServer = "127.0.0.1" },
                POP3_Server = new MailServerInfo { MailServer = "127.0.0.1", MailPort = 110, ServerUsername = User, ServerPassword = Password }
            };
        }

        /// <summary>
        /// Sends the subjects through JMails and waits until Postfix has delivered them.
        /// </summary>
        private void Deliver(params string[] subjects)
        {
            foreach (string subject in subjects)
                Assert.True(mails.Send(new MailMessageInfo { MailFrom = Address, MailTo = Address, MsgSubject = subject, MsgContent = subject + " body" }), mails.ErrorMessage);
            box.WaitFor(subjects.Length);
        }

        [Fact]
        public void Send_DeliversSubjectBodySenderAndCharset()
        {
            // A non-ASCII subject and body with a Latin-1 charset check that MailCharset reaches
            // the body's Content-Type. IPriority is set but not asserted.
            var message = new MailMessageInfo { MailFrom = "sender@localhost", MailTo = Address, MsgSubject = "Grüße", MsgContent = "Café ü", MailCharset = "iso-8859-1", IPriority = 1 };
            Assert.True(mails.Send(message), mails.ErrorMessage);
            box.WaitFor(1);

            MimeMessage mail = Assert.Single(box.Messages());
            Assert.Equal("Grüße", mail.Subject);
            // TrimEnd allows for a line break that the received body may carry at its end.
            Assert.Equal("Café ü", mail.TextBody.TrimEnd());
            Assert.Equal("sender@localhost", mail.From.Mailboxes.Single().Address);
            Assert.Equal("iso-8859-1", ((TextPart)mail.Body).ContentType.Charset);
        }

        [Fact]
        public void Receive_QueuesMatchingMailsRaisesEventsAndFilters()
        {
            Deliver("order-1", "news");
            var receiving = new List<string>();
            var received = new List<MailMessageInfo>();
            mails.MailReceiving += m => receiving.Add(m.MsgSubject);
            mails.MailReceived += received.Add;
            // Only "order-1" should be queued, but "news" must still raise MailReceiving.
            mails.MatchingTitle = "order";

            Assert.True(mails.Receive(new MailMessageInfo(), false, 0));

            MailMessageInfo queued = Assert.Single(mails.MessageQueue);
            Assert.Equal(new[] { "order-1", "order-1 body", Address }, new[] { queued.MsgSubject, queued.MsgContent.TrimEnd(), queued.MailFrom });
            // MailReceiving gets "No." + MessageID + ":" + subject for every mail read, matching
            // or not, for example "No.1:order-1", hence two entries.
            Assert.Contains("No." + queued.MessageID + ":order-1", receiving);
            Assert.Equal(2, receiving.Count);
            Assert.Same(queued, Assert.Single(received));
            // Without ReceiveAndDelete, both mails stay on the server.
            Assert.Equal(2, box.Messages().Count);
        }

        [Fact]
        public void Receive_DeletesMailByNumberOrAll()
        {
            Deliver("a", "b", "c");
            // delMsgID 2 deletes the server's message number 2. Which subject that is depends on
            // delivery order, so it is looked up in the queue and not assumed.
            Assert.True(mails.Receive(new MailMessageInfo(), false, 2));
            string second = mails.MessageQueue.Single(m => m.MessageID == 2).MsgSubject;

            Assert.Equal(new[] { "a", "b", "c" }.Where(s => s != second), box.Messages().Select(m => m.Subject).OrderBy(s => s));

            // A fresh JMails with all set to true removes every remaining message.
            Assert.True(NewJMails().Receive(new MailMessageInfo(), true, 0));
            Assert.Empty(box.Messages());
        }

        [Fact]
        public void GetMail_MapsSubjectToBodySkipsNoSubjectAndIsEmptyWhenServerUnreachable()
        {
            Deliver("hello");
            // The message is built with MimeKit and sent over SMTP directly, bypassing JMails. The
            // constructor still sets a Subject, so the header is removed afterwards to leave the
            // mail with none.
            var noSubject = new MimeMessage(new[] { MailboxAddress.Parse(Address) }, new[] { MailboxAddress.Parse(Address) }, "", new TextPart("plain") { Text = "no subject" });
            noSubject.Headers.Remove(HeaderId.Subject);
            using (var smtp = new MailKit.Net.Smtp.SmtpClient())
            {
                smtp.Connect("127.0.0.1", 25, MailKit.Security.SecureSocketOptions.None);
                smtp.Send(noSubject);
            }
            box.WaitFor(2);
            Dictionary<string, string> got = mails.GetMail("127.0.0.1", User, Password, 110);
            Assert.Equal("hello body", got["hello"].TrimEnd());
            // Only the mail with a subject appears, keyed by that subject.
            Assert.Single(got);

            // Port 1 has no POP3 server, and GetMail must then return an empty map, not throw.
            Assert.Empty(mails.GetMail("127.0.0.1", User, Password, 1));
        }

        [Fact]
        public void WrongPasswordOrClosedSmtpPort_ReturnFalseWithErrorMessage()
        {
            // A POP3 login failure and an unreachable SMTP port must both come back as false with
            // ErrorMessage set, not as exceptions.
            mails.POP3_Server.ServerPassword = "wrong";
            Assert.False(mails.Receive(new MailMessageInfo(), false, 0));
            Assert.False(string.IsNullOrEmpty(mails.ErrorMessage));

            // The port is given inside MailServer as host:port, and port 1 is closed.
            var closed = new JMails { SMTP_Server = new MailServerInfo { MailServer = "127.0.0.1:1" } };
            Assert.False(closed.Send(new MailMessageInfo { MailFrom = Address, MailTo = Address, MsgSubject = "x", MsgContent = "x" }));
            Assert.False(string.IsNullOrEmpty(closed.ErrorMessage));
        }
    }
}
