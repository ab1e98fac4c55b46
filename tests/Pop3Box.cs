/*
 * Reads and clears a POP3 mailbox over MailKit without TLS, so the tests can check what OpenMails
 * sent. Every call goes through Use, which connects, logs in, runs one function and quits, so each
 * call sees the mailbox as it was at login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MailKit.Net.Pop3;
using MailKit.Security;
using MimeKit;

namespace Tests
{
    /// <summary>A mailbox of the local Dovecot (POP3 127.0.0.1:110), read straight over POP3.</summary>
    internal sealed class Pop3Box
    {
        private readonly string user, password;

        public Pop3Box(string user, string password)
        {
            this.user = user;
            this.password = password;
        }

        public T Use<T>(Func<Pop3Client, T> use)
        {
            using (var client = new Pop3Client())
            {
                client.Connect("127.0.0.1", 110, SecureSocketOptions.None);
                client.Authenticate(user, password);
                T result = use(client);
                // Disconnect with true sends QUIT, and only then does POP3 carry out the deletions
                // Empty marked; if use throws, nothing is deleted.
                client.Disconnect(true);
                return result;
            }
        }

        public List<MimeMessage> Messages()
        {
            return Use(p => Enumerable.Range(0, p.Count).Select(i => p.GetMessage(i)).ToList());
        }

        public void Empty()
        {
            // Returns 0 only because Use needs a result.
            Use(p => { for (int i = 0; i < p.Count; i++) p.DeleteMessage(i); return 0; });
        }

        /// <summary>Postfix delivers in the background: polls (10 s at most) until count mails are there.</summary>
        public void WaitFor(int count)
        {
            // Each poll opens a new session, because a session's count is fixed at login; on
            // timeout it returns quietly and the caller's asserts fail.
            for (int i = 0; i < 50 && Use(p => p.Count) < count; i++)
                Thread.Sleep(200);
        }
    }
}
