// Stand-in for the Hub interoperability library (not available): the entry data sent to a Hub vault.
namespace Daldevel.Hub.Interoperability.Entities.Entries
{
    public class EmailAccountEntry : HubEntry
    {
        public string AccountName { get; set; }

        public string EmailAddress { get; set; }

        public long IMAPAuth { get; set; }

        public string IMAPHostName { get; set; }

        public string IMAPPassword { get; set; }

        public int IMAPPort { get; set; }

        public bool IMAPSSL3 { get; set; }

        public string IMAPUsername { get; set; }

        public long POP3Auth { get; set; }

        public string POP3HostName { get; set; }

        public string POP3Password { get; set; }

        public int POP3Port { get; set; }

        public bool POP3SSL3 { get; set; }

        public string POP3Username { get; set; }

        public bool SMIME { get; set; }

        public long SMTPAuth { get; set; }

        public string SMTPHostName { get; set; }

        public string SMTPPassword { get; set; }

        public int SMTPPPort { get; set; }

        public bool SMTPReqAuth { get; set; }

        public bool SMTPSSL3 { get; set; }

        public bool SMTPSameSetting { get; set; }

        public string SMTPUsername { get; set; }
    }
}
