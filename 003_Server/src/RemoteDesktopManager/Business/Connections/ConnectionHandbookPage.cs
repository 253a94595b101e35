namespace Daldevel.RemoteDesktopManager.Business.Connections
{
    public class ConnectionHandbookPage
    {
        public string ConnectionID { get; set; }

        public System.DateTime CreationDate { get; set; }

        public string CreationLoggedUsername { get; set; }

        public string CreationUsername { get; set; }

        public string Data { get; set; }

        public bool Default { get; set; }

        public string ID { get; set; }

        public System.DateTime ModifiedDate { get; set; }

        public string ModifiedLoggedUsername { get; set; }

        public string ModifiedUsername { get; set; }

        public string Name { get; set; }

        public int SortPriority { get; set; }
    }
}
