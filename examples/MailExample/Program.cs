/*
 * A command-line driver for the mail transports. It picks an Emails implementation from the first
 * argument, fills its SMTP and POP3 servers from MailConfig, runs send, receive, delete or getmail
 * according to the second argument, and prints OK or the transport's ErrorMessage. Arguments are
 * read through Arg, which gives null past the end, so optional positions simply come through as
 * null. The exit code is 0 on success, 1 when the operation reports failure and 2 for bad usage.
 */
using System;
using System.Collections.Generic;
using Evvabex.SystemFramework.Net.Mail;
using XMailUtil;
using NotesMail;

namespace MailExample
{
    /// <summary>
    /// Sends, receives and deletes mail through the transport named first on the command line:
    ///   xmail send SUBJECT CONTENT | xmail receive [TITLE_PREFIX] [delete] | xmail delete
    ///   jmail send SUBJECT CONTENT | jmail receive [TITLE_PREFIX] [NUMBER|all] | jmail getmail
    ///   notes send SUBJECT CONTENT TO [ATTACHMENT...] | notes receive [TITLE_PREFIX] [delete]
    ///   notesmail send SUBJECT CONTENT TO[,TO...] [ATTACHMENT]
    ///   openmail send SUBJECT CONTENT [TO [ATTACHMENT...]] | openmail receive [TITLE_PREFIX] [delete|NUMBER|all]
    /// With no TO, mail goes to the POP3 user's own mailbox.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: MailExample.exe xmail send SUBJECT CONTENT | xmail receive [TITLE_PREFIX] [delete] | xmail delete");
                Console.WriteLine("       MailExample.exe jmail send SUBJECT CONTENT | jmail receive [TITLE_PREFIX] [NUMBER|all] | jmail getmail");
                Console.WriteLine("       MailExample.exe openmail send SUBJECT CONTENT [TO [ATTACHMENT...]] | openmail receive [TITLE_PREFIX] [delete]");
                Console.WriteLine("       MailExample.exe notes send SUBJECT CONTENT TO [ATTACHMENT...] | notes receive [TITLE_PREFIX] [delete] | notesmail send SUBJECT CONTENT TO[,TO...] [ATTACHMENT]");
                return 2;
            }
            // This case is handled before the switch because SendNotesMail is not an Emails and
            // needs none of the server setup below.
            if (args[0] == "notesmail") return NotesMailSend(args);
            Emails mails;
            switch (args[0])
            {
                case "xmail": mails = new XMails(); break;
                case "jmail": mails = new JMails(); break;
                case "notes": mails = new LotusNotes(); break;
                case "openmail": mails = new OpenMails(); break;
                default: Console.WriteLine("unknown transport: " + args[0]); return 2;
            }
            mails.SMTP_Server = MailConfig.GetConfig(MailServerType.Smtp);
            mails.POP3_Server = MailConfig.GetConfig(MailServerType.Pop3);
            // Notes reads mail through the NotesMail configuration in place of POP3, and the SMTP
            // entry stays set.
            if (mails is LotusNotes) mails.POP3_Server = MailConfig.GetConfig(MailServerType.NotesMail);
            mails.MailReceiving += m => Console.WriteLine(m.MsgSubject);

            bool ok;
            var message = new MailMessageInfo();
            switch (args[1])
            {
                case "send":
                    message.MsgSubject = Arg(args, 2);
                    message.MsgContent = Arg(args, 3);
                    message.MailFrom = mails.SMTP_Server.ServerUsername;
                    // With no TO argument, the message is addressed to the POP3 account's own user
                    // name, so sending to oneself needs only a subject and content.
                    message.MailTo = Arg(args, 4) ?? mails.POP3_Server.ServerUsername;
                    // Every argument from the sixth on is taken as an attachment path, and the
                    // paths are not checked here.
                    for (int i = 5; i < args.Length; i++) message.AddAttachment(args[i]);
                    ok = mails.Send(message);
                    break;
                case "receive":
                    mails.MatchingTitle = Arg(args, 2);
                    // args[3] has three roles. "delete" sets ReceiveAndDelete, "all" becomes
                    // Receive's second argument, and a number becomes delMsgID. TryParse leaves 0
                    // for anything that is not numeric, null included. For example, "receive order
                    // 3" gives delMsgID 3 with both flags false.
                    mails.ReceiveAndDelete = Arg(args, 3) == "delete";
                    int delMsgID;
                    int.TryParse(Arg(args, 3), out delMsgID);
                    ok = mails.Receive(message, Arg(args, 3) == "all", delMsgID);
                    // The queue is printed after Receive returns, whatever ok says, and mails
                    // without attachments have a null AttachmentFiles, hence the empty-list
                    // fallback.
                    foreach (MailMessageInfo mail in mails.MessageQueue)
                    {
                        Console.WriteLine("{0}\t{1}\t{2}\t{3}", mail.MessageID, mail.MailFrom, mail.MsgSubject, mail.MsgContent);
                        foreach (string file in mail.AttachmentFiles ?? new List<string>())
                            Console.WriteLine("{0}\tattachment: {1}", mail.MessageID, file);
                    }
                    break;
                case "delete":
                    ok = mails.DeleteInboxMail(true);
                    break;
                case "getmail":
                    MailServerInfo pop3 = mails.POP3_Server;
                    // Only JMails has GetMail, so for any other transport this cast throws
                    // InvalidCastException.
                    foreach (var mail in ((JMails)mails).GetMail(pop3.MailServer, pop3.ServerUsername, pop3.ServerPassword, pop3.MailPort))
                        Console.WriteLine("{0} -> {1}", mail.Key, mail.Value);
                    // GetMail reports no status of its own, so success is judged by ErrorMessage
                    // being empty.
                    ok = string.IsNullOrEmpty(mails.ErrorMessage);
                    break;
                default: Console.WriteLine("unknown command: " + args[1]); return 2;
            }
            Console.WriteLine(ok ? "OK" : "FAILED: " + mails.ErrorMessage);
            return ok ? 0 : 1;
        }

        private static int NotesMailSend(string[] args)
        {
            // Of the NotesMail configuration, only the password is used; it is handed to
            // SendNotesMail.
            var notes = new SendNotesMail(MailConfig.GetConfig(MailServerType.NotesMail).ServerPassword);
            string to = Arg(args, 4);
            // A comma in TO selects the overload that takes an array of recipients, and Arg(args,
            // 5) is the single optional attachment, null when absent. TO is required, because
            // without it "to" is null and Contains throws.
            if (to.Contains(",")) notes.Send(to.Split(','), Arg(args, 2), Arg(args, 3), Arg(args, 5));
            else notes.Send(to, Arg(args, 2), Arg(args, 3), Arg(args, 5));
            // No result is checked, so this path returns 0 whenever Send comes back without
            // throwing.
            Console.WriteLine("OK");
            return 0;
        }

        private static string Arg(string[] args, int index)
        {
            return args.Length > index ? args[index] : null;
        }
    }
}
