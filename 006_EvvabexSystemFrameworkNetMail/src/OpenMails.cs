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

			MailMessageInfo x = (MailMessageInfo)message;

			try
			{
				string host = SMTP_Server.MailServer;
				int port = SMTP_Server.MailPort;

				// Falls back to the login name as the sender, which also becomes the read-receipt
				// address.
				string from = string.IsNullOrEmpty(x.MailFrom) ? SMTP_Server.ServerUsername : x.MailFrom;
				string to = x.MailTo;
				string msgSubject = x.MsgSubject;
				string msgBody = x.MsgContent;

				// Address checking in OpenSmtp is turned off globally here, so malformed
				// recipients are rejected by the server rather than locally.
				SmtpConfig.VerifyAddresses = false;
				//Create new mail with a custom header
				MailMessage mail = new MailMessage(from, to);

                mail.Charset = x.MailCharset;
                mail.Subject = msgSubject;
                //回执邮件
                mail.AddCustomHeader("Disposition-Notification-To", from);
                //失败回复
                mail.AddCustomHeader("ReturnReceipt", "1");
                mail.Body = msgBody;
                mail.Priority = MailPriority.High;

				//Add attachments if any
				if (x.AttachmentFiles != null)
				{
					foreach (string attachment in x.AttachmentFiles)
					{
						mail.AddAttachment(attachment);
					}
				}

				//Create a connection to the mail server
				Smtp _smtp = new Smtp(host, port);
				//User and password for connection must be set if the SMTP server requires authentication
				_smtp.Username = SMTP_Server.ServerUsername;
				_smtp.Password = SMTP_Server.ServerPassword;

				//Sends the email
				_smtp.SendMail(mail);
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
				this.ErrorMessage = "Error occured: " + ex.Message + "\r\n" + ex;
			}
            return false;
		}

        public override bool Receive(WcfMail.Interface.ISysMsg message, bool delMail, int delMsgID)
        {
            base.ReceiveInit();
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
                // Walks from the highest message number down to 1, on the assumption that higher
                // numbers are newer, so the first message that is not new can stop the scan.
                for (int i = mailCount; i >= 1; i--)
                {
					OpenPOP.MIME.Message mailx = null;
					try{
                    OpenPOP.MIME.Header.MessageHeader messageHeader = client.GetMessageHeaders(i);

                    message.MsgSubject = "No." + i + ":" + messageHeader.Subject;
                    base.Receiving(message);

                    DateTime recvDate ;
                    if (DateTime.TryParse(messageHeader.Date, out recvDate))
                    {
                        Debug.WriteLine(recvDate);

                        string username = POP3_Server.ServerUsername;
                        //check is new mail
                        if (!base.IsNewMail(recvDate, username, i))
                            break;
                    }
                    else
                    {
                        this.ErrorMessage = "不可识别的日期内容：" + messageHeader.Date;
                    }

                    // With no matching title, every message is fetched. Otherwise only subjects
                    // that start with the prefix are fetched, and the prefix match is
                    // case-sensitive.
                    if (!checkTitle || (checkTitle && messageHeader.Subject.StartsWith(this.MatchingTitle)))
                    {
                        mailx = client.GetMessage(i);
					}
					}
					catch(Exception ex)
					{
						
						this.ErrorMessage = ex.Message;
					}
                    // mailx stays null when the subject does not match or the header or body fetch
                    // threw. Such messages count towards delMailCount, not newMailCount.
                    if (mailx!=null)
                    {
                        newMailCount++;
                        MailMessageInfo mail = new MailMessageInfo();
                        mail.MessageID = i;
                        mail.MsgSubject = mailx.Headers.Subject;
                        if (mailx.MessageBody.Count > 0)
                        {
                            // When the body has several parts, only the last one is kept as the
                            // content.
                            mail.MsgContent = mailx.MessageBody[mailx.MessageBody.Count - 1];
                        }
                        mail.MailFrom = mailx.Headers.From.Address;

                        if (mailx.Headers.DispositionNotificationTo != null)
                        {
                            this.ReturnReceipt.Add(mail.MsgSubject);
                        }

                        int attCount = mailx.Attachments.Count;
                        if (attCount > 0)
                        {
                            for (int x = 0; x < attCount; x++)
                            {
                                //Attachment files other than the body.eml file.
                                if (!mailx.Attachments[x].ContentFileName.Equals("body.eml"))
                                {
                                    string fileName = Path.GetFileName(mailx.Attachments[x].ContentFileName);
                                    // Path.GetFileName strips any directory part of the attachment
                                    // name so a file cannot be written outside AttachmentPath.
                                    // Empty, "." and ".." names are skipped.
                                    if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..")
                                        continue;
                                    string fullname = AttachmentPath + "/" + fileName;

                                    // An attachment with the same name as an earlier one
                                    // overwrites that file.
                                    mailx.Attachments[x].SaveToFile(fullname);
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
                    // Explicit deletion of delMsgID only applies when ReceiveAndDelete has not
                    // already deleted the message. It takes effect only if the loop reaches that
                    // number before breaking.
                    if (i == delMsgID && delMsgID > 0 && !(ReceiveAndDelete && mailx != null))
                        client.DeleteMessage(i);


                    // The loop stops once CHECK_MAIL_MAX_COUNT messages are taken in this pass.
                    if (newMailCount >= CHECK_MAIL_MAX_COUNT)
                        break;
                }

                //删除邮件
                if (delMail)
                {
                    // This marks every message on the server for deletion, including ones that
                    // were not fetched.
                    client.DeleteAllMessages();
                }

            }
            catch (Exception ex)
            {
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
            // The caller gets the number of queued messages back as text in MsgContent.
            message.MsgContent = newMailCount.ToString();
            return true;
        }
	}
}
