/*
 * Checks XMails, which keeps mails as subject-named .txt files in the XMail Send and Receive
 * folders beside the current directory. Each test makes a temp root and sets its work folder as
 * the current directory, so ..\XMail resolves to root/XMail; Dispose puts the old directory back.
 * Inbox fills the Receive folder directly, and the tests then read and count the files there and
 * in Send.
 */
using System;
using System.IO;
using System.Linq;
using Evvabex.SystemFramework.Net.Mail;
using XMailUtil;
using Xunit;

// Several tests change the process's current directory or share mailboxes: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// XMails works on ..\XMail\Send and ..\XMail\Receive, relative to the current directory
    /// (MONO_IOMAP=all maps the backslashes).
    /// </summary>
    public class XMailsTests : IDisposable
    {
        private readonly string oldDirectory = Directory.GetCurrentDirectory();
        private readonly string root = Path.Combine(Path.GetTempPath(), "xmails-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Only computed here; the tests or XMails create them.
        /// </summary>
        private readonly string sendDir, receiveDir;

        public XMailsTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "work"));
            Directory.SetCurrentDirectory(Path.Combine(root, "work"));
            sendDir = Path.Combine(root, "XMail", "Send");
            receiveDir = Path.Combine(root, "XMail", "Receive");
        }

        public void Dispose()
        {
            // Put back before deleting, so later tests do not start in a removed folder.
            Directory.SetCurrentDirectory(oldDirectory);
            Directory.Delete(root, true);
        }

        private void Inbox(string subject, string content)
        {
            Directory.CreateDirectory(receiveDir);
            // The file name without .txt is the subject, and its text is the body.
            File.WriteAllText(Path.Combine(receiveDir, subject + ".txt"), content);
        }

        [Fact]
        public void Send_WritesSubjectFileAndRefusesPathsOutsideSendFolder()
        {
            var mails = new XMails();
            Assert.True(mails.Send(new MailMessageInfo { MsgSubject = "hello", MsgContent = "body 1" }));
            Assert.Equal("body 1", File.ReadAllText(Path.Combine(sendDir, "hello.txt")));

            // From Send, ..\..\x.txt would land at root/x.txt. Send returns false and writes
            // nothing, which leaves hello.txt the only file.
            Assert.False(mails.Send(new MailMessageInfo { MsgSubject = @"..\..\x", MsgContent = "escape" }));
            Assert.False(File.Exists(Path.Combine(root, "x.txt")));
            Assert.Single(Directory.GetFiles(sendDir));
        }

        [Fact]
        public void Receive_QueuesMatchingFilesAndDeletesThemWhenAsked()
        {
            Inbox("order-1", "first");
            Inbox("order-2", "second");
            Inbox("news", "other");
            var mails = new XMails { MatchingTitle = "order", ReceiveAndDelete = true };

            Assert.True(mails.Receive(new MailMessageInfo(), false, 0));

            // Sorted, because the order in which files are listed is not fixed.
            Assert.Equal(new[] { "order-1:first", "order-2:second" },
                mails.MessageQueue.Select(m => m.MsgSubject + ":" + m.MsgContent).OrderBy(s => s, StringComparer.Ordinal));
            // ReceiveAndDelete removed the two matches; news did not match, so it stays.
            Assert.Equal(new[] { Path.Combine(receiveDir, "news.txt") }, Directory.GetFiles(receiveDir));
        }

        [Fact]
        public void DeleteInboxMail_DeletesMatchingOrAllAndKeepsSendFolder()
        {
            Inbox("a", "1");
            Inbox("b", "2");
            var sender = new XMails { MatchingTitle = "a" };
            Assert.True(sender.Send(new MailMessageInfo { MsgSubject = "kept", MsgContent = "x" }));

            // false removes only files matching MatchingTitle a; true then removes the rest, and
            // neither call touches the Send folder.
            Assert.True(sender.DeleteInboxMail(false));
            Assert.Equal(new[] { Path.Combine(receiveDir, "b.txt") }, Directory.GetFiles(receiveDir));
            Assert.True(sender.DeleteInboxMail(true));

            Assert.Empty(Directory.GetFiles(receiveDir));
            Assert.True(File.Exists(Path.Combine(sendDir, "kept.txt")));
        }
    }
}
