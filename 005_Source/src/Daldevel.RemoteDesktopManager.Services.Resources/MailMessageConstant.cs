namespace Daldevel.RemoteDesktopManager.Services.Resources
{
    /// <summary>
    /// Names of the email templates (files TemplateDirectory/culture/name + extension) and of their tags.
    /// </summary>
    public static class MailMessageConstant
    {
        public const string EmailSubject = "Daldevel Password Server";
        public const string HtmlEnd = ".html";
        public const string TxtEnd = ".txt";
        public const string UserCredentialsFileName = "UserCredentials";
        public const string UserEmailInviteFileName = "UserEmailInvite";
        public const string WebApplicationNameTag = "[WebApplicationName]";
    }
}
