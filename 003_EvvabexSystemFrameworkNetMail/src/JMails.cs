/*
 * Sends mail over SMTP and reads a POP3 mailbox through the jmail component, overriding Send and
 * Receive from the Emails base class. Send copies fields from a MailMessageInfo into a jmail
 * message and sends it to SMTP_Server.MailServer. Receive walks the mailbox on POP3_Server,
 * raising Receiving and Received and filling MessageQueue and CurrentMailInfo from the base class,
 * with optional deletion. GetMail is a separate read that takes its own credentials and returns
 * subjects mapped to bodies. Failures in the try blocks store the exception text in ErrorMessage
 * instead of throwing.
 */
using WcfMail.Interface;

namespace Evvabex.SystemFramework.Net.Mail
{
   public class JMails : Emails
    {
       /// <summary>
       /// The message must be a MailMessageInfo, because the casts run before the try block, so a
       /// cast exception is not caught here.
       /// </summary>
       public override bool Send(ISysMsg message)
       {
           bool blnRet = false;
           jmail.Message objJmsg = new jmail.Message();
     
           objJmsg.From = ((MailMessageInfo)message).MailFrom;
           objJmsg.Subject = message.MsgSubject;
           objJmsg.Charset = ((MailMessageInfo)message).MailCharset;
           objJmsg.Priority = ((MailMessageInfo)message).IPriority;
           objJmsg.Body = message.MsgContent;
           objJmsg.AddRecipient(((MailMessageInfo)message).MailTo, "", "");
           objJmsg.ISOEncodeHeaders = false;
           try
           {
               // A caught exception leaves its text in ErrorMessage and makes the result false.
               blnRet = objJmsg.Send(SMTP_Server.MailServer, false);

           }
           catch (System.Exception ex)
           {
               ErrorMessage = ex.Message;

               blnRet = false;

           }
           return blnRet;
       }

        /// <summary>
        /// Returns true only when the connect, the loop and any deletions all finish without an
        /// exception.
        /// </summary>
        public override bool Receive(ISysMsg message, bool delMail, int delMsgID)
        {
            jmail.POP3 objPOP3 = new jmail.POP3();
            jmail.Message objMsg;

            bool _blnConnected = false;
            try
            {
                objPOP3.Connect(POP3_Server.ServerUsername, POP3_Server.ServerPassword, POP3_Server.MailServer, POP3_Server.MailPort);
                // The flag is set only after Connect returns, so finally never disconnects a
                // session that did not open.
                _blnConnected = true; 

                // A null or empty MatchingTitle accepts every message that has both a body and a
                // subject.
                bool _blnIsMatching = !string.IsNullOrEmpty(MatchingTitle);

                 // Loop through the Message objects in the Messages collection.
                for (int i = 1; i <= objPOP3.Count; i++)
                {
                    // Positions run from 1 to Count, so i is both the MessageID and the delete
                    // position: the third message gets MessageID 3, and a delMsgID of 3 deletes
                    // it.
                    objMsg = objPOP3.Messages[i];
                    bool _blnDeleted = false;

                    if (objMsg.Body != null && objMsg.Subject != null)
                    {

                        // The caller's message is overwritten for each message with a body and
                        // subject, matched or not, e.g. "No.2:Invoice", before Receiving is
                        // raised.
                        message.MsgSubject = "No." + i + ":" + objMsg.Subject;
                        Receiving(message);
                      
                        //如果未指定邮件主题，或邮件主题匹配，则进行邮件的接受
                        if (!_blnIsMatching || (_blnIsMatching && objMsg.Subject.StartsWith(MatchingTitle)))
                        {
                            // Matching is by prefix: a MatchingTitle of "Order" accepts "Order 15"
                            // but not "New Order".
                            MailMessageInfo _mailmessage = new MailMessageInfo();
                            _mailmessage.MessageID = i;
                            _mailmessage.MsgSubject = objMsg.Subject;
                            _mailmessage.MsgContent = objMsg.Body;
                            _mailmessage.MailFrom = objMsg.From;

                            // Accepted messages are appended, so CurrentMailInfo ends up holding
                            // the last one accepted.
                            MessageQueue.Add(_mailmessage);

                            Received(_mailmessage);

                            CurrentMailInfo = _mailmessage;

                            if (ReceiveAndDelete)
                            {
                                objPOP3.DeleteSingleMessage(i);
                                // The flag keeps the delMsgID check below from deleting the same
                                // position a second time.
                                _blnDeleted = true;
                            }
                        }
                    }



                    // Runs for every message, matched or not, so a message can be deleted by its
                    // position even when its subject does not match. It is skipped when the
                    // message at that position was already deleted above.
                    if (i == delMsgID && delMsgID > 0 && !_blnDeleted)
                       objPOP3.DeleteSingleMessage(i);//删除指定id邮件
                }

                //删除所有邮件
                if (delMail == true)
                {
                    // Runs after the loop, so every message is deleted whether it matched or not.
                    objPOP3.DeleteMessages();
                }


            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
                // The finally block still disconnects before false is returned.
                return false;    
            }
            finally
            {
                if (_blnConnected)
                    objPOP3.Disconnect();
            }
          
           
            return true;
        }

       /// <summary>
       /// Does not use POP3_Server, MessageQueue or the events, and reads only the server, user,
       /// password and port passed in.
       /// </summary>
       public System.Collections.Generic.Dictionary<string, string> GetMail(string I_MailServer, string I_UserName, string I_UserPwd, int I_Port)
       {
           System.Collections.Generic.Dictionary<string, string> _mailmessages = new System.Collections.Generic.Dictionary<string, string>();
           jmail.POP3 objPOP3 = new jmail.POP3();
           jmail.Message objMsg;
           try
           {
               objPOP3.Connect(I_UserName, I_UserPwd, I_MailServer, I_Port);
           }
           catch (System.Exception ex)
           {
               // A failed connect gives an empty dictionary, with the error in ErrorMessage.
               ErrorMessage = ex.Message;
               return _mailmessages;
           }
          
           try
           {
           // Loop through the Message objects in the Messages collection.
           for (int i = 1; i <= objPOP3.Count; i++)
           {
               objMsg = objPOP3.Messages[i];

               if (objMsg.Body != null && objMsg.Subject != null)
               {
                   // Subjects are the keys, so only the first message with a given subject is
                   // kept. A message with no subject is skipped, as in Receive.
                   if (!_mailmessages.ContainsKey(objMsg.Subject))
                       _mailmessages.Add(objMsg.Subject, objMsg.Body);
               }

           }
           }
           finally
           {
               // Reached only after a successful connect, because a failed connect returns
               // earlier.
               objPOP3.Disconnect();
           }

           

           return _mailmessages;
       }
   }
}
