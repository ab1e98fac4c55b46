// Stand-in for the jmail component's POP3: only the members JMails calls, over MailKit's POP3
// client. Messages are numbered from 1; deletions take effect when it disconnects, as in POP3.
using System.Collections.Generic;
using System.Linq;
using MailKit.Net.Pop3;
using MailKit.Security;
using MimeKit;

namespace jmail
{
    public class POP3
    {
        private readonly Pop3Client client = new Pop3Client();
        private readonly HashSet<int> deleted = new HashSet<int>();

        public POP3()
        {
            Messages = new MessageList(client);
        }

        public int Count
        {
            get { return client.Count; }
        }

        public MessageList Messages { get; private set; }

        public void Connect(string user, string password, string server, int port)
        {
            client.Connect(server, port, SecureSocketOptions.None);
            client.Authenticate(user, password);
        }

        /// <summary>
        /// Marks message i (1-based) for deletion; marking it again does nothing.
        /// </summary>
        public void DeleteSingleMessage(int i)
        {
            if (deleted.Add(i))
                client.DeleteMessage(i - 1);
        }

        public void DeleteMessages()
        {
            for (int i = 1; i <= Count; i++)
                DeleteSingleMessage(i);
        }

        public void Disconnect()
        {
            client.Disconnect(true);
        }

        /// <summary>
        /// The mailbox's messages by number (1-based), each fetched when asked for.
        /// </summary>
        public class MessageList
        {
            private readonly Pop3Client client;

            internal MessageList(Pop3Client client)
            {
                this.client = client;
            }

            public Message this[int i]
            {
                get
                {
                    MimeMessage mail = client.GetMessage(i - 1);
                    MailboxAddress from = mail.From.Mailboxes.FirstOrDefault();
                    return new Message { Subject = mail.Subject, Body = mail.TextBody, From = from == null ? null : from.Address };
                }
            }
        }
    }
}
