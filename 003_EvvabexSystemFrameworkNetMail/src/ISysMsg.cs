namespace WcfMail.Interface
{
    /// <summary>
    /// A message handed to a transport: its subject, content and type.
    /// </summary>
    public interface ISysMsg
    {
        string MsgSubject { get; set; }
        string MsgContent { get; set; }
        string MsgType { get; set; }
    }
}

namespace WcfMail
{
    public static class SystemConst
    {
        /// <summary>
        /// MsgType of a message exchanged by the WCF mail service.
        /// </summary>
        public const string WCF_MAIL_FLAG = "WCF_MAIL";
    }
}
