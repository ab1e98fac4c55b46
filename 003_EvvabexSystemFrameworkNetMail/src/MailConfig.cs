using System.Configuration;

namespace Evvabex.SystemFramework.Net.Mail
{
    public enum MailServerType
    {
        Smtp,
        Pop3,
        NotesMail
    }

    /// <summary>
    /// Reads a server's settings from the application's appSettings, under keys named after the
    /// server type: "Smtp.MailServer", "Smtp.MailPort", "Smtp.ServerUsername", "Smtp.ServerPassword".
    /// </summary>
    public static class MailConfig
    {
        public static MailServerInfo GetConfig(MailServerType type)
        {
            var settings = ConfigurationManager.AppSettings;
            int port;
            int.TryParse(settings[type + ".MailPort"], out port);
            return new MailServerInfo
            {
                MailServer = settings[type + ".MailServer"],
                MailPort = port,
                ServerUsername = settings[type + ".ServerUsername"],
                ServerPassword = settings[type + ".ServerPassword"]
            };
        }
    }
}
