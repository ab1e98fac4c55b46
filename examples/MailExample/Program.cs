using System;
using System.Collections.Generic;
using Evvabex.SystemFramework.Net.Mail;
using XMailUtil;

namespace MailExample
{
    /// <summary>
    /// Sends, receives and deletes mail through the transport named first on the command line:
    ///   xmail send SUBJECT CONTENT | xmail receive [TITLE_PREFIX] [delete] | xmail delete
    ///   openmail send SUBJECT CONTENT [ATTACHMENT...] | openmail receive [TITLE_PREFIX] [delete]
    /// openmail sends to the POP3 user's own mailbox.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: MailExample.exe xmail send SUBJECT CONTENT | xmail receive [TITLE_PREFIX] [delete] | xmail delete");
                Console.WriteLine("       MailExample.exe openmail send SUBJECT CONTENT [ATTACHMENT...] | openmail receive [TITLE_PREFIX] [delete]");
                return 2;
            }
            Emails mails;
            switch (args[0])
            {
                case "xmail": mails = new XMails(); break;
                case "openmail": mails = new OpenMails(); break;
                default: Console.WriteLine("unknown transport: " + args[0]); return 2;
            }
            mails.SMTP_Server = MailConfig.GetConfig(MailServerType.Smtp);
            mails.POP3_Server = MailConfig.GetConfig(MailServerType.Pop3);
            mails.MailReceiving += m => Console.WriteLine(m.MsgSubject);

            bool ok;
            var message = new MailMessageInfo();
            switch (args[1])
            {
                case "send":
                    message.MsgSubject = Arg(args, 2);
                    message.MsgContent = Arg(args, 3);
                    message.MailTo = mails.POP3_Server.ServerUsername;
                    for (int i = 4; i < args.Length; i++)
                        message.AddAttachment(args[i]);
                    ok = mails.Send(message);
                    break;
                case "receive":
                    mails.MatchingTitle = Arg(args, 2);
                    mails.ReceiveAndDelete = Arg(args, 3) == "delete";
                    ok = mails.Receive(message, false, 0);
                    foreach (MailMessageInfo mail in mails.MessageQueue)
                        Console.WriteLine("{0}\t{1}\t{2}\t{3}", mail.MessageID, mail.MailFrom, mail.MsgSubject, mail.MsgContent);
                    foreach (MailMessageInfo mail in mails.MessageQueue)
                        foreach (string file in mail.AttachmentFiles ?? new List<string>())
                            Console.WriteLine("{0}\tattachment: {1}", mail.MessageID, file);
                    break;
                case "delete":
                    ok = mails.DeleteInboxMail(true);
                    break;
                default: Console.WriteLine("unknown command: " + args[1]); return 2;
            }
            Console.WriteLine(ok ? "OK" : "FAILED: " + mails.ErrorMessage);
            return ok ? 0 : 1;
        }

        private static string Arg(string[] args, int index)
        {
            return args.Length > index ? args[index] : null;
        }
    }
}
