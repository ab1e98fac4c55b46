/*
 * Sends and receives mail through a Lotus Notes database opened with the Domino COM session. Send
 * and Receive both call InitConfig first, which creates the session and database held in the
 * shared ns and ndb fields from the POP3 settings. Send builds a Memo document with recipients,
 * subject, a rich-text body and embedded files, then mails it. Receive walks the $inbox view
 * backwards from its last document, turning each into a MailMessageInfo and optionally extracting
 * attachments and removing documents. Failures are caught and reported through ErrorMessage
 * together with a false result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domino;
using WcfMail;
using System.Diagnostics;
using System.IO;
using WcfMail.Interface;

namespace Evvabex.SystemFramework.Net.Mail
{
    public class LotusNotes : Emails
    {
        /// <summary>
        /// Session and database shared by Send and Receive; both stay null until InitConfig
        /// succeeds.
        /// </summary>
        NotesSession ns;
        NotesDatabase ndb;

        public LotusNotes()
        {
        }

        /// <summary>
        /// The getter reads the Notes mail settings from MailConfig on every access instead of
        /// returning the value handed to the setter.
        /// </summary>
        public override MailServerInfo SMTP_Server
        {
            get
            {
                return MailConfig.GetConfig(MailServerType.NotesMail);
            }

            set
            {
                base.SMTP_Server = value;
            }
        }

        /// <summary>
        /// Opens the session until it has opened the database; later calls reuse ns and ndb even if
        /// the POP3 settings change.
        /// </summary>
        private void InitConfig()
        {
            if (ns == null || ndb == null)
            {
                ns = new NotesSession();
                ns.Initialize(POP3_Server.ServerPassword);
                // The POP3 username is passed as the database file argument, and false keeps
                // Domino from creating the database when it is missing.
                ndb = ns.GetDatabase(POP3_Server.MailServer, POP3_Server.ServerUsername, false);
            }
        }

        public override bool Send(ISysMsg message)
        {
            // Cleared first so a successful send leaves no earlier error text behind.
            ErrorMessage = "";
            // This cast sits outside the try, so a message that is not a MailMessageInfo throws to
            // the caller instead of returning false.
            MailMessageInfo msg = (MailMessageInfo)message;
            try
            {
                InitConfig();

                if (ns != null)
                {
                    NotesDocument nd = ndb.CreateDocument();
                    nd.ReplaceItemValue("Form", "Memo");

                    nd.ReplaceItemValue("SendTo", msg.MailTo);
                    nd.ReplaceItemValue("Subject", msg.MsgSubject);

                    //创建富文本
                    NotesRichTextItem body = nd.CreateRichTextItem("Body");
                    body.AppendText(msg.MsgContent);

                    //添加附件
                    if (msg.AttachmentFiles != null)
                    {
                        foreach (String filename in msg.AttachmentFiles)
                        {
                            // Each file gets its own rich-text item named "attachment" to embed
                            // into.
                            var attachment = nd.CreateRichTextItem("attachment");
                            attachment.EmbedObject(EMBED_TYPE.EMBED_ATTACHMENT, "", filename, "attachment");
                        }
                    }

                    // The recipients are read back from the stored SendTo item, so Send receives
                    // them in the form Domino saved them.
                    object receivers = nd.GetItemValue("SendTo");
                    nd.Send(false, ref receivers);
                    nd = null;
                    return true;
                }
            }
            catch(Exception err)
            {
                ErrorMessage = err.Message;
            }

            return false;
        }

        public override bool Receive(ISysMsg message, bool delMail, int delMsgID)
        {
            ReceiveInit();

            int receivedCount = 0;
            bool hasMatchPrefix = !string.IsNullOrEmpty(MatchingTitle);
            Debug.WriteLine("开始检查邮件");

            try
            {
                InitConfig();
                if (ndb != null)
                {
                    NotesView nv = ndb.GetView("$inbox");
                    // Documents are taken from the last one in the view backwards, so no counts 1,
                    // 2, 3 in that order.
                    NotesDocument doc = nv.GetLastDocument();//读取文档
                    NotesDocument deleteDoc = null;

                    int no = 1;
                    
                    DateTime time;

                    while (doc != null)
                    {
                        MailMessageInfo mail = new MailMessageInfo();

                        // GetItemValue returns an object array and only its first element is used;
                        // an empty item throws and is caught below.
                        mail.MsgSubject = (doc.GetItemValue("Subject") as object[])[0].ToString();
                        mail.MailFrom = (doc.GetItemValue("From") as object[])[0].ToString();
                        NotesItem itBody = doc.GetFirstItem("Body");
                        mail.MsgContent = itBody == null ? "" : itBody.Text;
                        object returnValue = doc.GetItemValue("ReturnReceipt");
                        if (returnValue != null)
                        {
                            var v = ((object[])returnValue)[0].ToString();
                            // A ReturnReceipt value of "1" records the subject in the
                            // ReturnReceipt collection.
                            if (v == "1") ReturnReceipt.Add(mail.MsgSubject);
                        }
                        // The shared message carries progress, e.g. the third document titled "Hi"
                        // is reported as "No.3:Hi".
                        message.MsgSubject = string.Concat("No.", no, ":", mail.MsgSubject);

                        this.Receiving(message);

                        if (DateTime.TryParse((doc.GetItemValue("PostedDate") as object[])[0].ToString(), out time))
                        {
                            mail.Time = time;
                            Debug.WriteLine("Post Date:" + mail.Time.ToString());
                            //如果需要检查新邮件，并且最新邮件与当前比已收信息较旧，则退出
                            if (!IsNewMail(time, POP3_Server.ServerUsername, no))
                                break;
                        }
                        else
                        {
                            // An unparsable date only records an error; the document is still
                            // processed, without the IsNewMail check.
                            this.ErrorMessage = "不可识别的日期内容：";
                        }

                        if (!hasMatchPrefix || (hasMatchPrefix && mail.MsgSubject.StartsWith(MatchingTitle)))
                        {
                            receivedCount += 1;
                            mail.MessageID = no;

                            if (message.MsgType == SystemConst.WCF_MAIL_FLAG)
                            {
                                // For WCF-flagged requests, CRLF pairs are stripped from the body.
                                mail.MsgContent = mail.MsgContent.Replace("\r\n", "");
                            }

                            //附件
                            object[] items = (object[])doc.Items;

                            String fileUniName = DateTime.Now.ToString("yyyyMMddhhmmss");
                            foreach (NotesItem NI in items)
                            {
                                // Attachments live in items named $FILE whose first value is the
                                // stored file name.
                                if (NI.Name == "$FILE")
                                {
                                    string FN = (NI.Values as object[])[0].ToString();
                                    NotesEmbeddedObject EO = doc.GetAttachment(FN);
                                    // A name that cleans to nothing yields null, and that
                                    // attachment is skipped.
                                    string attName = EO == null ? null : AttachmentFileName(EO.Name);
                                    if (attName != null)
                                    {
                                        string attPath = this.AttachmentPath + "/" + attName;
                                        EO.ExtractFile(attPath);
                                        mail.AddAttachment(attPath);
                                    }

                                }
                            }

                            MessageQueue.Add(mail);
                            base.Received(mail);

                            this.CurrentMailInfo = mail;

                            if (ReceiveAndDelete)
                            {
                                deleteDoc = doc;
                            }
                        }
                        
                        // delMsgID selects a document by its walk position, and only when
                        // ReceiveAndDelete is off.
                        if (no == delMsgID && delMsgID > 0 && !ReceiveAndDelete)
                        {
                            deleteDoc = doc;
                        }

                        // The previous document is fetched before removal because GetPrevDocument
                        // navigates from the current one.
                        doc = nv.GetPrevDocument(doc);

                        if (deleteDoc != null)
                        {
                            deleteDoc.Remove(true);
                            deleteDoc = null;
                        }

                        // no grows for every document, matching or not, so MessageID is the
                        // position in the walk.
                        no++;
                        // At most CHECK_MAIL_MAX_COUNT matching messages are taken a pass.
                        if (receivedCount >= this.CHECK_MAIL_MAX_COUNT)
                            break;
                    }
                }
                else
                {
                    // Reached only when InitConfig leaves ndb null without throwing.
                    this.ErrorMessage = "获取本地数据库失败，请检查NOTES配置。";
                    return false;
                }
            }
            catch (Exception err)
            {
                this.ErrorMessage = "接收邮件异常：\r\n" + err.Message + "\r\n" + err.StackTrace;
                return false;
            }
            
            Debug.WriteLine("检查结束");
            // The caller receives the number of matched messages as text in MsgContent.
            message.MsgContent = receivedCount.ToString();
            return true;
        }

        /// <summary>
        /// Replaces every invalid file-name character with '_' and trims, e.g. "a/b.txt " becomes
        /// "a_b.txt"; empty names and names made only of dots, such as "..", return null.
        /// </summary>
        private static string AttachmentFileName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            name = name.Trim();
            if (name.Trim('.').Length == 0)
                return null;
            return name;
        }
    }
}
