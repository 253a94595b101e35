namespace Daldevel.RemoteDesktopManager.Managers
{
    using System;
    using System.Net.Mail;
    using Business;
    using Business.Database.RDMS.WS;
    using Business.DataSources;
    using Business.Twilio.Model;
    using static Kernel;
    using Properties;
    using Daldevel.RemoteDesktopManager;
    using Business.Options;
    using System.Data.SqlClient;

    /// <summary>
    /// RDMS Utils singleton manager.
    /// </summary>
    public static class RDMSManager
    {
        private const string _supportDaldevelEmail = "support@vendor.example";

   

        /// <summary>
        /// Sends the Two Factor SMS code.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="port">The port.</param>
        /// <param name="emailEnableSSL">if set to <c>true</c> [email enable SSL].</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <param name="twoFactorValidationCode">The two factor validation code.</param>
        /// <param name="specificEmail">The specific email.</param>
        /// <param name="fromEmail">From email.</param>
        /// <returns></returns>
        public static bool SendTwoFactorSmsCode(string host, int port, bool emailEnableSSL, string userName,
            string password, string twoFactorValidationCode, string specificEmail, string fromEmail)
        {
            string email = string.Format(MsgResources.YourValidationCodeIsX, twoFactorValidationCode);
            return SendEmail(host, port, emailEnableSSL, userName, password, specificEmail, email, false, fromEmail);
        }

        /// <summary>
        /// Sends the Two Factor SMS Twilio.
        /// </summary>
        /// <param name="twilioAccountSid">The twilio account sid.</param>
        /// <param name="twilioAuthToken">The twilio authentication token.</param>
        /// <param name="twilioFrom">From.</param>
        /// <param name="twoFactorInfo">The two factor information.</param>
        public static Message SendTwoFactorSmsTwilio(string twilioAccountSid, string twilioAuthToken, string twilioFrom, TwoFactorInfo twoFactorInfo)
        {
            if (!string.IsNullOrEmpty(twilioAccountSid) && !string.IsNullOrEmpty(twilioAuthToken)
                && !string.IsNullOrEmpty(twilioFrom))
            {
                return SmsManager.SendSms(twilioAccountSid, twilioAuthToken, twilioFrom, twoFactorInfo);
            }

            return new Message
            {
                ErrorMessage = @"The RDM Server is not fully configured, please contact your administrator."
            };
        }

        /// <summary>
        /// Sends the two factor validation code.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="port">The port.</param>
        /// <param name="emailEnableSSL">if set to <c>true</c> [email enable SSL].</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <param name="twoFactorValidationCode">The two factor validation code.</param>
        /// <param name="specificEmail">The specific email.</param>
        /// <param name="fromEmail">From email.</param>
        /// <param name="isPlainText">if set to <c>true</c> [is plain text].</param>
        /// <returns></returns>
        public static bool SendTwoFactorValidationCode(string host, int port, bool emailEnableSSL, string userName,
            string password, string twoFactorValidationCode, string specificEmail, string fromEmail, bool isPlainText)
        {
            string templateBodyText = "Please enter the two factor validation code X to complete the connection to the RDM server.";
            templateBodyText = isPlainText ? @"${{Username}} two factor validation code: {0}." : @"Please enter the two factor validation code {0} to complete the connection to the RDM server.";

            string email = string.Format(templateBodyText, twoFactorValidationCode);
            return SendEmail(host, port, emailEnableSSL, userName, password, specificEmail, email, !isPlainText, fromEmail);
        }

        public static TestDatabaseConnectionResult TestConnection(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                return new TestDatabaseConnectionResult(TestDatabaseConnectionCode.EmptyConnectionString);
            }

            using (SqlConnection conn = new SqlConnection())
            {
                try
                {
                    conn.ConnectionString = new SqlConnectionStringBuilder(connectionString)
                    { InitialCatalog = string.Empty, FailoverPartner = string.Empty }.ToString();
                    conn.Open();
                    return new TestDatabaseConnectionResult(TestDatabaseConnectionCode.Success);
                }
                catch (Exception ex)
                {
                    LogManager.LogSilentError(ex);
                    return new TestDatabaseConnectionResult(TestDatabaseConnectionCode.Error, ex.Message);
                }
            }
        }

        /// <summary>
        /// Tests the database connection.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <returns></returns>
        public static TestDatabaseConnectionResult TestDatabaseConnection(string connectionString)
        {
            TestDatabaseConnectionResult testDatabaseConnectionResult = null;
            if (string.IsNullOrEmpty(connectionString))
            {
                return new TestDatabaseConnectionResult(TestDatabaseConnectionCode.EmptyConnectionString);
            }
            

            using (SqlConnection conn = new SqlConnection())
            {
                try
                {
                    conn.ConnectionString = connectionString;
                    if (OptionManager.Options.IsDebugLevel(DebugLevel.PasswordList))
                    {
                        SqlConnectionStringBuilder sqlstring = new SqlConnectionStringBuilder(connectionString);

                        if (!string.IsNullOrEmpty(sqlstring.Password))
                        { sqlstring.Password = "N/A"; }
                        UIService.ShowMessage(string.Format(MsgResources.UsingConnectionStringX, sqlstring));
                    }

                    conn.Open();
                    SqlCommand cmd = new SqlCommand(StructureDB.DevQuerySelect, conn);
                    cmd.ExecuteReader();

                    testDatabaseConnectionResult = new TestDatabaseConnectionResult(TestDatabaseConnectionCode.Success);
                }
                catch (Exception ex)
                {
                    LogManager.LogSilentError(ex);
                    testDatabaseConnectionResult = new TestDatabaseConnectionResult(TestDatabaseConnectionCode.ErrorInQuery, ex.Message);
                }
            }

            return testDatabaseConnectionResult;
        }

        /// <summary>
        /// Send an email
        /// </summary>
        /// <param name="msg">The email to send</param>
        /// <param name="host">The email host</param>
        /// <param name="port">The email port</param>
        /// <param name="enableSSL">Do we use SSL</param>
        /// <param name="username">SmtpUsername</param>
        /// <param name="password">SmtpPassword</param>
        /// <returns> true if the email was succesfully sent </returns>
        private static bool SendEmail(MailMessage msg, string host, int port, bool enableSSL, string username, string password)
        {
            SmtpClient smpt = new SmtpClient(host, port)
            {
                EnableSsl = enableSSL,
                UseDefaultCredentials = false
            };

            if (!string.IsNullOrEmpty(username))
            {
                smpt.Credentials = new System.Net.NetworkCredential(username, password);
            }
            smpt.Send(msg);
            return true;
        }

        /// <summary>
        /// Extracts email of a string if it matches the regex
        /// </summary>
        /// <param name="email">string containing at least an email, e.g. "name &lt;user@mail.example&gt;"</param>
        /// <returns>parsed email from the pattern, e.g. user@mail.example</returns>
        private static string ParseEmail(string email)
        {
            // parse the person to name is case of email selected in dropdownlist
            if (email.Contains(@"<"))
            {
                email = email.Split(new[] { "<" }, 2, StringSplitOptions.None)[1];
            }

            return email.Split('>')[0];
        }

        private static string GetProvider()
        {
            return "Remote Desktop Manager";
        }

        /// <summary>
        /// Sends the email.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="port">The port.</param>
        /// <param name="emailEnableSSL">if set to <c>true</c> [email enable SSL].</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <param name="specificEmail">The specific email.</param>
        /// <param name="emailBody">The email body.</param>
        /// <param name="isHtmlBody">if set to <c>true</c> [is HTML body].</param>
        /// <param name="fromEmail">From email.</param>
        /// <returns></returns>
        private static bool SendEmail(string host, int port, bool emailEnableSSL, string userName, string password,
            string specificEmail, string emailBody, bool isHtmlBody, string fromEmail)
        {
            // We need the target email
            if (string.IsNullOrEmpty(specificEmail))
            {
                return false;
            }

            MailMessage mail = new MailMessage();
            mail.From = new MailAddress(fromEmail ?? "noreply@vendor.example");

            // Parse the emails
            if (!string.IsNullOrEmpty(specificEmail))
                mail.To.Add(new MailAddress(specificEmail));

            mail.Subject = "[Remote Desktop Manager] Two Factor Validation Code";
            mail.IsBodyHtml = isHtmlBody;
            mail.Body = emailBody;

            return SendEmail(mail, host, port, emailEnableSSL, userName, password);
        }
    }
}
