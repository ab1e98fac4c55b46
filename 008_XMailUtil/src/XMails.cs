/*
 * Stores mail as plain text files: sending writes a message's content to a file named after its
 * subject under ..\XMail\Send, and receiving reads every file under ..\XMail\Receive into
 * MessageQueue. Each method sets the shared MailPath field before calling Init, so its value after
 * a call depends on which method ran last.
 */
using System;
using System.IO;
using Evvabex.SystemFramework.Net.Mail;
using WcfMail.Interface;

namespace XMailUtil
{
    /// <summary>
    /// XMail工具类
    /// </summary>
    public class XMails:Emails
    {
        public string MailPath = @"..\XMail";

        /// 初始化操作
        private void Init()
        {
            // The relative path resolves against the process's current directory.
            if (!Directory.Exists(MailPath)) Directory.CreateDirectory(MailPath);
        }

        /// 发送
        public override bool Send(ISysMsg message)
        {
            MailPath = @"..\XMail\Send";
            Init();
            // The trailing separator makes the prefix check below reject both a sibling such as
            // "Send2" and a subject like "..\a", which resolves to ..\XMail\a.txt and makes Send
            // return false.
            string baseDir = Path.GetFullPath(MailPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string path = Path.GetFullPath(MailPath + "\\" + message.MsgSubject + ".txt");
            if (!path.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase)) return false;
            // A second message with the same subject overwrites the earlier file.
            File.WriteAllText(path, message.MsgContent);
            return true;
        }

        /// 接收邮件
        public override bool Receive(ISysMsg message,bool delMail,int delMsgID)
        {
            MailPath = @"..\XMail\Receive";
            Init();
            if (!Directory.Exists(MailPath)) return false;
            bool titleFlag = !string.IsNullOrEmpty(MatchingTitle);
            string[] files = Directory.GetFiles(MailPath);
            for (int i = 0; i < files.Length; i++)
            {
                string fileName = files[i];
                MailMessageInfo info = new MailMessageInfo();
                // The subject is the file name without its extension, so a file sent as "Report"
                // reads back as "Report".
                info.MsgSubject = Path.GetFileNameWithoutExtension(fileName);
                info.MsgContent = File.ReadAllText(fileName);
                //判断该邮件标题是否需要指定的标题
                if (!titleFlag || (titleFlag && info.MsgSubject.StartsWith(this.MatchingTitle))) 
                {
                    // MessageQueue is not cleared here, so repeated calls keep adding to it.
                    MessageQueue.Add(info);
                    //是否取出即删除
                    if (ReceiveAndDelete) File.Delete(fileName);
                }
              
            }
            // Returns true even when no file matched.
            return true;
            
        }

        /// 删除收件箱邮件
        public override bool DeleteInboxMail(bool isAll) 
        {
            // Empties the Receive folder; with isAll false, only the files whose subject starts
            // with MatchingTitle (all of them when it is empty), as Receive picks them.
            MailPath = @"..\XMail\Receive";
            if (!Directory.Exists(MailPath)) return false;
            string[] files = Directory.GetFiles(MailPath);
            for (int i = 0; i < files.Length; i++)
            {
                string fileName = files[i];
                if (isAll || string.IsNullOrEmpty(MatchingTitle) || Path.GetFileNameWithoutExtension(fileName).StartsWith(MatchingTitle))
                    File.Delete(fileName);
            }
            return true;
            
        }
    }
}
