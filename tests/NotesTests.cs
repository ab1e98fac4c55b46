/*
 * Runs LotusNotes and SendNotesMail against mail databases that are plain folders under a fresh
 * temp root, and checks the results by reading a recipient's $inbox view directly through
 * NotesSession. The constructor builds the folders and notes.ini and points NOTES_DATA at them.
 * Dispose restores the variable and deletes the root, and xUnit makes a new instance for every
 * test, so every test gets a new root. Mail is always sent as anna through Notes or Send and read
 * back through Receiver, whose AttachmentPath puts saved attachments under the same root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Domino;
using Evvabex.SystemFramework.Net.Mail;
using NotesMail;
using WcfMail;
using Xunit;

namespace Tests
{
    /// <summary>
    /// LotusNotes and SendNotesMail on the Domino stand-in, each test with its own NOTES_DATA folder:
    /// anna signed in, mail databases for anna, bob and carl.
    /// </summary>
    public class NotesTests : IDisposable
    {
        /// <summary>
        /// Kept so Dispose can put the variable back; if it was unset this is null, and restoring
        /// null removes the variable again.
        /// </summary>
        private readonly string oldData = Environment.GetEnvironmentVariable("NOTES_DATA");
        private readonly string root = Path.Combine(Path.GetTempPath(), "notes-" + Guid.NewGuid().ToString("N"));

        public NotesTests()
        {
            foreach (var user in new[] { "anna", "bob", "carl" })
                Directory.CreateDirectory(Path.Combine(root, "mail", user + ".nsf"));
            File.WriteAllText(Path.Combine(root, "notes.ini"), "UserName=anna\nMailFile=mail/anna.nsf\n");
            // Set after the folders exist, so a path such as mail/bob.nsf names one of them; a
            // user without a folder, like nobody, has no database.
            Environment.SetEnvironmentVariable("NOTES_DATA", root);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("NOTES_DATA", oldData);
            Directory.Delete(root, true);
        }

        /// <summary>
        /// The file name becomes the attachment name, so r.txt holding report shows in Inbox as
        /// r.txt:report.
        /// </summary>
        private string FileWith(string name, string text)
        {
            string path = Path.Combine(root, name);
            File.WriteAllText(path, text);
            return path;
        }

        private static LotusNotes Notes(string user)
        {
            // As in Inbox, the server name is empty and the database is named by its relative
            // path, carried here in ServerUsername.
            return new LotusNotes { POP3_Server = new MailServerInfo { MailServer = "", ServerUsername = "mail/" + user + ".nsf", ServerPassword = "pw" } };
        }

        private LotusNotes Receiver(string user)
        {
            var notes = Notes(user);
            notes.AttachmentPath = Path.Combine(root, "att");
            return notes;
        }

        /// <summary>The user's inbox, newest first, as "subject|body|attachment names:contents".</summary>
        private static List<string> Inbox(string user)
        {
            var session = new NotesSession();
            session.Initialize("pw");
            NotesView view = session.GetDatabase("", "mail/" + user + ".nsf", false).GetView("$inbox");
            var mails = new List<string>();
            // Walks from the last document backwards, so the list starts with the newest mail and
            // holds every document in the view.
            for (NotesDocument d = view.GetLastDocument(); d != null; d = view.GetPrevDocument(d))
            {
                // Each $FILE item names one attachment, which is extracted to a temp file and read
                // back: a.txt (A) and b.txt (B) give a.txt:A,b.txt:B, and a mail with none gives
                // an empty third field.
                var files = d.GetFirstItem("$FILE") == null ? "" : string.Join(",", ((object[])d.Items).Cast<NotesItem>()
                    .Where(i => i.Name == "$FILE").Select(i => { var f = Path.GetTempFileName(); d.GetAttachment(i.Text).ExtractFile(f); return i.Text + ":" + File.ReadAllText(f); }));
                mails.Add(d.GetItemValue("Subject")[0] + "|" + d.GetFirstItem("Body").Text + "|" + files);
            }
            return mails;
        }

        private void Send(string to, string subject, string body = "b")
        {
            // The body defaults to b, which is why untouched mails read like news|b|.
            Assert.True(Notes("anna").Send(new MailMessageInfo { MailTo = to, MsgSubject = subject, MsgContent = body }));
        }

        [Fact]
        public void SendNotesMail_DeliversToOneAndSeveralRecipients()
        {
            var sender = new SendNotesMail("pw");
            sender.Send("bob", "one", "body 1", FileWith("r.txt", "report"));
            sender.Send(new[] { "bob", "carl" }, "two", "body 2", null);

            Assert.Equal(new[] { "two|body 2|", "one|body 1|r.txt:report" }, Inbox("bob"));
            Assert.Equal(new[] { "two|body 2|" }, Inbox("carl"));
        }

        [Fact]
        public void Send_DeliversMemoWithBothAttachments()
        {
            var msg = new MailMessageInfo { MailTo = "bob", MsgSubject = "files", MsgContent = "see" };
            msg.AddAttachment(FileWith("a.txt", "A"));
            msg.AddAttachment(FileWith("b.txt", "B"));
            Assert.True(Notes("anna").Send(msg));

            Assert.Equal(new[] { "files|see|a.txt:A,b.txt:B" }, Inbox("bob"));
        }

        [Fact]
        public void Receive_TakesNewestFirstWithAttachmentsThenOnlyNewerMail()
        {
            DateTime before = DateTime.Now;
            Send("bob", "old", "first");
            var msg = new MailMessageInfo { MailTo = "bob", MsgSubject = "new", MsgContent = "second" };
            msg.AddAttachment(FileWith(" spaced.txt ", "S"));
            msg.AddAttachment(FileWith("...", "dots"));
            Assert.True(Notes("anna").Send(msg));
            var notes = Receiver("bob");
            var passed = new MailMessageInfo();

            // The queue is numbered from 1 in newest-first order, and passed.MsgContent comes back
            // as the number of mails taken, here 2. Only the attachment named ' spaced.txt ' is
            // saved, with its spaces trimmed; the one named ... gives no file.
            Assert.True(notes.Receive(passed, false, 0));

            Assert.Equal(new[] { "1:new:anna:second", "2:old:anna:first" }, notes.MessageQueue.Select(m => m.MessageID + ":" + m.MsgSubject + ":" + m.MailFrom + ":" + m.MsgContent));
            Assert.All(notes.MessageQueue, m => Assert.InRange(m.Time, before, DateTime.Now));
            Assert.Equal(new[] { Path.Combine(root, "att", "spaced.txt") }, notes.MessageQueue[0].AttachmentFiles);
            Assert.Equal("S", File.ReadAllText(notes.MessageQueue[0].AttachmentFiles[0]));
            Assert.Equal("2", passed.MsgContent);

            Send("bob", "newer");
            // The same LotusNotes skips what it already took, so only newer comes back; nothing
            // was deleted, so bob still has three mails.
            Assert.True(notes.Receive(passed, false, 0));
            Assert.Equal(new[] { "newer" }, notes.MessageQueue.Select(m => m.MsgSubject));
            Assert.Equal(3, Inbox("bob").Count);
        }

        [Fact]
        public void Receive_FiltersByTitleAndRemovesTakenOrNumberedMail()
        {
            Send("bob", "order 1");
            Send("bob", "news");
            Send("bob", "order 2");
            var notes = Receiver("bob");
            notes.MatchingTitle = "order";
            notes.ReceiveAndDelete = true;
            Assert.True(notes.Receive(new MailMessageInfo(), false, 0));
            // Numbers count every mail walked, not only matches: order 2 is 1, news 2, order 1 is
            // 3. With ReceiveAndDelete both matches leave the inbox.
            Assert.Equal(new[] { "1:order 2", "3:order 1" }, notes.MessageQueue.Select(m => m.MessageID + ":" + m.MsgSubject));
            Assert.Equal(new[] { "news|b|" }, Inbox("bob"));

            Send("carl", "c1");
            Send("carl", "c2");
            Send("carl", "c3");
            // The third argument removes mail number 2, here c2, while c3 and c1 remain.
            Assert.True(Receiver("carl").Receive(new MailMessageInfo(), false, 2));
            Assert.Equal(new[] { "c3|b|", "c1|b|" }, Inbox("carl"));
        }

        [Fact]
        public void Receive_TakesAtMostMaxCountAndStripsLineBreaksForWcf()
        {
            Send("bob", "m1", "a\r\nb");
            Send("bob", "m2", "c\r\nd");
            Send("bob", "m3", "e\r\nf");
            var notes = Receiver("bob");
            notes.CHECK_MAIL_MAX_COUNT = 2;
            var passed = new MailMessageInfo { MsgType = SystemConst.WCF_MAIL_FLAG };

            Assert.True(notes.Receive(passed, false, 0));

            // MaxCount 2 takes only the two newest, and the WCF flag on the passed message strips
            // line breaks, so e\r\nf becomes ef.
            Assert.Equal(new[] { "ef", "cd" }, notes.MessageQueue.Select(m => m.MsgContent));
            Assert.Equal("2", passed.MsgContent);
        }

        [Fact]
        public void Receive_FailsOnMissingDatabase()
        {
            var notes = Receiver("nobody");
            Assert.False(notes.Receive(new MailMessageInfo(), false, 0));
            // With no mail/nobody.nsf folder, Receive returns false and leaves this fixed message.
            Assert.Equal("获取本地数据库失败，请检查NOTES配置。", notes.ErrorMessage);
        }
    }
}
