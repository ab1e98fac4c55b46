using System;
using Domino;

namespace NotesMail
{
    public class SendNotesMail
    {
        /// <summary>
        /// Mail database opened once by the constructor; each Send creates its new memo here, so
        /// construction must succeed before any send.
        /// </summary>
        private NotesDatabase ndb;
        private NotesDocument doc;
        public SendNotesMail(string password)
        {
            NotesSession ns = new NotesSession();
            // The session has to be initialized with the password before the directory and mail
            // database can be reached.
            ns.Initialize(password);
            NotesDbDirectory directory = ns.GetDbDirectory("");
            this.ndb = directory.OpenMailDatabase();
        }



        public void Send(string sendTo, string subject, string body, string notesAttachment)
        {
            this.doc = this.ndb.CreateDocument();
            this.doc.ReplaceItemValue("Form", "Memo");
            this.doc.ReplaceItemValue("SendTo", sendTo);
            this.doc.ReplaceItemValue("Subject", subject);
            // Post date is stored as text in the current culture's format, not as a date value.
            this.doc.ReplaceItemValue("postDate", System.DateTime.Now.ToString());
            NotesRichTextItem rtfBody = doc.CreateRichTextItem("Body");
            rtfBody.AppendText(body);
            // A null or empty path skips the attachment; otherwise the file is embedded into its
            // own rich text item, apart from Body.
            if (!string.IsNullOrEmpty(notesAttachment))
            {
                NotesRichTextItem rtf = this.doc.CreateRichTextItem("attachment");
                rtf.EmbedObject(EMBED_TYPE.EMBED_ATTACHMENT, "", notesAttachment, "attachment");
            }
            // The recipients are read back as an object because Send takes them by ref.
            object o = doc.GetItemValue("SendTo");
            // false means the form is not sent along with the memo.
            doc.Send(false, ref o);
            doc = null;
        }
        public void Send(string[] sendTo, string subject, string body, string notesAttachment)
        {
            this.doc = this.ndb.CreateDocument();
            this.doc.ReplaceItemValue("Form", "Memo");
            // All array elements land in one SendTo item, so each becomes a recipient.
            this.doc.ReplaceItemValue("SendTo", sendTo);
            this.doc.ReplaceItemValue("Subject", subject);
            this.doc.ReplaceItemValue("postDate", System.DateTime.Now.ToString());
            NotesRichTextItem rtfBody = doc.CreateRichTextItem("Body");
            rtfBody.AppendText(body);
            if (!string.IsNullOrEmpty(notesAttachment))
            {
                NotesRichTextItem rtf = this.doc.CreateRichTextItem("attachment");
                rtf.EmbedObject(EMBED_TYPE.EMBED_ATTACHMENT, "", notesAttachment, "attachment");
            }
            object o = doc.GetItemValue("SendTo");
            doc.Send(false, ref o);
            doc = null;
        }
    }
}
