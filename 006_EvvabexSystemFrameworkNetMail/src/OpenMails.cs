/*
 * Sends mail over SMTP and pulls mail over POP3 with the OpenSmtp and OpenPOP libraries, on top of
 * the Emails base class, which supplies the server settings, ErrorMessage, the queues and the
 * receive hooks. Send builds one message from a MailMessageInfo and reports failure through
 * ErrorMessage instead of throwing. Receive walks the mailbox from the highest message number
 * down. It stops at the first dated mail the base class calls old, or once CHECK_MAIL_MAX_COUNT
 * messages are fetched. Attachments are saved under AttachmentPath, fetched mails are queued, and
 * their count is written into the caller's message.
 */
using System;
using System.Linq;
using OpenSmtp.Mail;

using System.Diagnostics;
using System.IO;
using OpenPOP.POP3;

namespace Evvabex.SystemFramework.Net.Mail
{
	public class OpenMails : Emails
	{
		public override bool Send(WcfMail.Interface.ISysMsg message)
		{
			this.ErrorMessage = "";

			// The cast is outside the try block, so passing any other ISysMsg type throws to the
			// caller instead of setting ErrorMessage.
			MailMessageInfo msg = (MailMessageInfo)message;

			try
			{
				// An empty sender falls back to the server account, which then also receives the
				// read receipt requested below.
				string from = string.IsNullOrEmpty(msg.MailFrom) ? SMTP_Server.ServerUsername : msg.MailFrom;

				// The setting is reached through the SmtpConfig type itself, not through this
				// mail, so it applies to every later send as well.
				SmtpConfig.VerifyAddresses = false;
				//Create new mail with a custom header
				MailMessage mail = new MailMessage(from, msg.MailTo);

                mail.Charset = msg.MailCharset;
                mail.Subject = msg.MsgSubject;
                //回执邮件
                mail.AddCustomHeader("Disposition-Notification-To", from);
                //失败回复
                mail.AddCustomHeader("ReturnReceipt", "1");
                mail.Body = msg.MsgContent;
                mail.Priority = MailPriority.High;

				//Add attachments if any
				if (msg.AttachmentFiles != null)
				{
					foreach (string attachment in msg.AttachmentFiles)
					{
						mail.AddAttachment(attachment);
					}
				}

				//Create a connection to the mail server
				Smtp _smtp = new Smtp(SMTP_Server.MailServer, SMTP_Server.MailPort);
				//User and password for connection must be set if the SMTP server requires authentication
				_smtp.Username = SMTP_Server.ServerUsername;
				_smtp.Password = SMTP_Server.ServerPassword;

				//Sends the email
				_smtp.SendMail(mail);
                // This is reached only when SendMail did not throw; each catch below falls through
                // to return false.
                return true;
			}
			catch (MalformedAddressException ad)
			{
				this.ErrorMessage = "Address error occured: " + ad.Message;
			}
			catch (SmtpException sx)
			{
				this.ErrorMessage = "Smtp error occured: " + sx.Message;
			}
			catch (Exception ex)
			{
				// The generic case appends the whole exception text, including the stack trace,
				// after a line break.
				this.ErrorMessage = "Error occured: " + ex.Message + "\r\n" + ex;
			}
            return false;
		}

        public override bool Receive(WcfMail.Interface.ISysMsg message, bool delMail, int delMsgID)
        {
            base.ReceiveInit();
            // This records whether Connect succeeded, so that finally disconnects only a client
            // that was actually opened.
            bool isconnection = false;
            int newMailCount = 0;

            POPClient client = new POPClient();
            try
            {
                client.Connect(POP3_Server.MailServer, POP3_Server.MailPort, false);
                isconnection = true;
                client.Authenticate(POP3_Server.ServerUsername, POP3_Server.ServerPassword);

                int mailCount =client.GetMessageCount();
                //需要删除的邮件数 - 旧邮件
                int delMailCount = 0;
                bool checkTitle = !string.IsNullOrEmpty(this.MatchingTitle);
                Debug.WriteLine("开始检查邮件");
                // Counting down means the break on an old mail skips every lower-numbered message
                // in this pass.
                for (int i = mailCount; i >= 1; i--)
                {
					OpenPOP.MIME.Message popMessage = null;
					try{
                    OpenPOP.MIME.Header.MessageHeader messageHeader = client.GetMessageHeaders(i);

                    // The caller's message carries progress, for example "No.5:Hello" while
                    // message 5 is checked.
                    message.MsgSubject = "No." + i + ":" + messageHeader.Subject;
                    base.Receiving(message);

                    DateTime recvDate ;
                    // A date that cannot be parsed does not end the loop: the error is recorded
                    // and the subject filter still decides.
                    if (DateTime.TryParse(messageHeader.Date, out recvDate))
                    {
                        Debug.WriteLine(recvDate);

                        //check is new mail
                        if (!base.IsNewMail(recvDate, POP3_Server.ServerUsername, i))
                            break;
                    }
                    else
                    {
                        this.ErrorMessage = "不可识别的日期内容：" + messageHeader.Date;
                    }

                    // With no MatchingTitle every message is fetched; with "RPT", "RPT-01" is
                    // fetched but "Re: RPT" is not.
                    if (!checkTitle || (checkTitle && messageHeader.Subject.StartsWith(this.MatchingTitle)))
                    {
                        popMessage = client.GetMessage(i);
					}
					}
					catch(Exception ex)
					{
						
						this.ErrorMessage = ex.Message;
					}
                    // popMessage stays null when the subject does not match or the header or body
                    // fetch threw. Such messages count towards delMailCount, not newMailCount.
                    if (popMessage!=null)
                    {
                        newMailCount++;
                        MailMessageInfo mail = new MailMessageInfo();
                        mail.MessageID = i;
                        mail.MsgSubject = popMessage.Headers.Subject;
                        if (popMessage.MessageBody.Count > 0)
                        {
                            // The last body part becomes the content, so a mail with plain and
                            // HTML parts keeps whichever part comes last.
                            mail.MsgContent = popMessage.MessageBody[popMessage.MessageBody.Count - 1];
                        }
                        mail.MailFrom = popMessage.Headers.From.Address;

                        if (popMessage.Headers.DispositionNotificationTo != null)
                        {
                            this.ReturnReceipt.Add(mail.MsgSubject);
                        }

                        int attCount = popMessage.Attachments.Count;
                        if (attCount > 0)
                        {
                            for (int x = 0; x < attCount; x++)
                            {
                                //Attachment files other than the body.eml file.
                                if (!popMessage.Attachments[x].ContentFileName.Equals("body.eml"))
                                {
                                    string fileName = Path.GetFileName(popMessage.Attachments[x].ContentFileName);
                                    // GetFileName strips any directory part of the sender's name,
                                    // so the file is written directly into AttachmentPath.
                                    if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..")
                                        continue;
                                    string fullname = AttachmentPath + "/" + fileName;

                                    popMessage.Attachments[x].SaveToFile(fullname);
                                    mail.AddAttachment(fullname);
                                }
                            }
                        }

                        this.MessageQueue.Add(mail);
                        base.Received(mail);

                        base.CurrentMailInfo = mail;
                        if (this.ReceiveAndDelete)
                            client.DeleteMessage(i);
                    }
                    else
                    {
                        delMailCount++;
                    }
                    // The requested message is deleted only if the loop reaches it before a break,
                    // and not a second time if ReceiveAndDelete already removed it.
                    if (i == delMsgID && delMsgID > 0 && !(ReceiveAndDelete && popMessage != null))
                        client.DeleteMessage(i);


                    // The loop stops once CHECK_MAIL_MAX_COUNT messages are taken in this pass.
                    if (newMailCount >= CHECK_MAIL_MAX_COUNT)
                        break;
                }

                //删除邮件
                if (delMail)
                {
                    // This runs after the loop and removes every message on the server, including
                    // ones that were never fetched.
                    client.DeleteAllMessages();
                }

            }
            catch (Exception ex)
            {
                // A connect, authentication or count failure lands here; finally still disconnects
                // if the connection was opened.
                this.ErrorMessage = ex.Message;
                return false;
            }
            finally
            {
                //断开连接
                if (isconnection)
                    client.Disconnect();
            }
            Debug.WriteLine("检查结束");
            // The fetched count comes back as text, for example "0" when nothing new was taken.
            message.MsgContent = newMailCount.ToString();
            return true;
        }
	}
}
