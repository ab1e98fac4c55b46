// Stand-in for the Notes client's Domino classes (no Notes client or Domino server can be had here),
// with only the members LotusNotes and SendNotesMail call. It works on disk: databases are folders
// under the data folder named by NOTES_DATA ("mail/anna.nsf", under the server's name when one is
// given), one file per document, a view being a folder of the database ("$inbox"). notes.ini in the
// data folder gives the signed-in user (UserName=) and the mail database (MailFile=). Send delivers a
// copy to each recipient's mail/NAME.nsf inbox, files named in delivery order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Domino
{
    public enum EMBED_TYPE
    {
        EMBED_ATTACHMENT
    }

    public class NotesSession
    {
        internal readonly string Data = Environment.GetEnvironmentVariable("NOTES_DATA") ?? ".";
        internal Dictionary<string, string> Settings;

        /// <summary>Sign-in is not rebuilt: the password is accepted and notes.ini read.</summary>
        public void Initialize(string password)
        {
            Settings = File.ReadAllLines(Path.Combine(Data, "notes.ini"))
                .Select(l => l.Split(new[] { '=' }, 2)).Where(p => p.Length == 2)
                .ToDictionary(p => p[0].Trim(), p => p[1].Trim(), StringComparer.OrdinalIgnoreCase);
        }

        public NotesDatabase GetDatabase(string server, string file, bool createOnFail)
        {
            string path = Path.Combine(Data, server ?? "", file);
            if (!Directory.Exists(path))
            {
                if (!createOnFail) return null;
                Directory.CreateDirectory(path);
            }
            return new NotesDatabase(this, path);
        }

        public NotesDbDirectory GetDbDirectory(string server)
        {
            return new NotesDbDirectory(() => GetDatabase(server, Settings["MailFile"], false));
        }
    }

    public class NotesDbDirectory
    {
        private readonly Func<NotesDatabase> openMail;

        internal NotesDbDirectory(Func<NotesDatabase> openMail)
        {
            this.openMail = openMail;
        }

        public NotesDatabase OpenMailDatabase()
        {
            return openMail();
        }
    }

    public class NotesDatabase
    {
        internal readonly NotesSession Session;
        internal readonly string Folder;

        internal NotesDatabase(NotesSession session, string folder)
        {
            Session = session;
            Folder = folder;
        }

        public NotesDocument CreateDocument()
        {
            return new NotesDocument(Session, null);
        }

        /// <summary>
        /// This always returns a view, even for a name with no folder, where reads then find no
        /// documents. The real NotesDatabase.GetView returns null when the database has no view of
        /// that name.
        /// </summary>
        public NotesView GetView(string name)
        {
            return new NotesView(this, name);
        }
    }

    public class NotesView
    {
        private readonly NotesDatabase db;
        private readonly string folder;

        internal NotesView(NotesDatabase db, string name)
        {
            this.db = db;
            folder = Path.Combine(db.Folder, name);
        }

        private NotesDocument Open(Func<string, bool> which)
        {
            string file = !Directory.Exists(folder) ? null
                : Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal).LastOrDefault(which);
            return file == null ? null : NotesDocument.Load(db.Session, file);
        }

        public NotesDocument GetLastDocument()
        {
            return Open(f => true);
        }

        public NotesDocument GetPrevDocument(NotesDocument doc)
        {
            return Open(f => string.CompareOrdinal(f, doc.FileName) < 0);
        }
    }

    public class NotesItem
    {
        public string Name { get; }
        public object[] Values { get; internal set; }

        internal NotesItem(string name, object[] values)
        {
            Name = name;
            Values = values;
        }

        public string Text
        {
            get { return string.Join(";", Values); }
        }
    }

    public class NotesRichTextItem : NotesItem
    {
        private readonly NotesDocument doc;

        internal NotesRichTextItem(NotesDocument doc, string name) : base(name, new object[] { "" })
        {
            this.doc = doc;
        }

        public void AppendText(string text)
        {
            Values = new object[] { Text + text };
        }

        public NotesEmbeddedObject EmbedObject(EMBED_TYPE type, string className, string source, string name)
        {
            string fileName = Path.GetFileName(source);
            doc.Attached[fileName] = File.ReadAllBytes(source);
            doc.List.Add(new NotesItem("$FILE", new object[] { fileName }));
            return new NotesEmbeddedObject(doc, fileName);
        }
    }

    public class NotesEmbeddedObject
    {
        private readonly NotesDocument doc;
        public string Name { get; }

        internal NotesEmbeddedObject(NotesDocument doc, string name)
        {
            this.doc = doc;
            Name = name;
        }

        public void ExtractFile(string path)
        {
            File.WriteAllBytes(path, doc.Attached[Name]);
        }
    }

    public class NotesDocument
    {
        private readonly NotesSession session;
        internal readonly string FileName;
        internal readonly List<NotesItem> List = new List<NotesItem>();
        internal readonly Dictionary<string, byte[]> Attached = new Dictionary<string, byte[]>();

        internal NotesDocument(NotesSession session, string path)
        {
            this.session = session;
            FileName = path;
        }

        public object[] Items
        {
            get { return List.ToArray(); }
        }

        public NotesItem ReplaceItemValue(string name, object value)
        {
            List.RemoveAll(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
            var item = new NotesItem(name, value is object[] a ? a.ToArray() : new[] { value ?? "" });
            List.Add(item);
            return item;
        }

        public NotesRichTextItem CreateRichTextItem(string name)
        {
            var item = new NotesRichTextItem(this, name);
            List.Add(item);
            return item;
        }

        public NotesItem GetFirstItem(string name)
        {
            return List.FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The item's values; a missing item gives one empty string.</summary>
        public object[] GetItemValue(string name)
        {
            NotesItem item = GetFirstItem(name);
            return item == null ? new object[] { "" } : item.Values;
        }

        public NotesEmbeddedObject GetAttachment(string name)
        {
            return Attached.ContainsKey(name) ? new NotesEmbeddedObject(this, name) : null;
        }

        /// <summary>
        /// Sets From and PostedDate (round-trip format, so that its time keeps full precision) and
        /// stores a copy in the inbox of each recipient's mail database, which must exist.
        /// </summary>
        public void Send(bool attachForm, ref object recipients)
        {
            // attachForm is ignored and no form is stored with the copies, whereas the real Send
            // stores the form in the document when attachForm is true.
            var inboxes = (recipients as object[] ?? new[] { recipients })
                .Select(r => Path.Combine(session.Data, "mail", r + ".nsf")).ToList();
            string missing = inboxes.FirstOrDefault(d => !Directory.Exists(d));
            if (missing != null)
                throw new InvalidOperationException("No mail database " + missing);
            ReplaceItemValue("From", session.Settings["UserName"]);
            ReplaceItemValue("PostedDate", DateTime.Now.ToString("o"));
            foreach (string db in inboxes)
            {
                string inbox = Directory.CreateDirectory(Path.Combine(db, "$inbox")).FullName;
                long last = Directory.GetFiles(inbox).Select(f => long.Parse(Path.GetFileNameWithoutExtension(f))).DefaultIfEmpty().Max();
                Save(Path.Combine(inbox, (last + 1).ToString("D10") + ".doc"));
            }
        }

        /// <summary>
        /// force is ignored, and true is returned after the file is deleted. The real Remove
        /// returns false without removing when force is false and the document was changed after it
        /// was opened.
        /// </summary>
        public bool Remove(bool force)
        {
            File.Delete(FileName);
            return true;
        }

        private void Save(string file)
        {
            using (var w = new BinaryWriter(File.Create(file)))
            {
                w.Write(List.Count);
                foreach (NotesItem item in List)
                {
                    w.Write(item.Name);
                    w.Write(item.Values.Length);
                    foreach (object v in item.Values)
                        w.Write((v ?? "").ToString());
                }
                w.Write(Attached.Count);
                foreach (var a in Attached)
                {
                    w.Write(a.Key);
                    w.Write(a.Value.Length);
                    w.Write(a.Value);
                }
            }
        }

        internal static NotesDocument Load(NotesSession session, string file)
        {
            var doc = new NotesDocument(session, file);
            using (var r = new BinaryReader(File.OpenRead(file)))
            {
                for (int n = r.ReadInt32(); n > 0; n--)
                {
                    string name = r.ReadString();
                    doc.List.Add(new NotesItem(name, Enumerable.Range(0, r.ReadInt32()).Select(i => (object)r.ReadString()).ToArray()));
                }
                for (int n = r.ReadInt32(); n > 0; n--)
                    doc.Attached[r.ReadString()] = r.ReadBytes(r.ReadInt32());
            }
            return doc;
        }
    }
}
