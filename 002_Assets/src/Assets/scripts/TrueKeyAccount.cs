namespace Daldevel.TrueKeyManagement
{
    public class TrueKeyAccount
    {
        public readonly int Id;
        public readonly string Name;
        public readonly string Username;
        public readonly string Password;
        public readonly string Url;
        public readonly string Note;

        public TrueKeyAccount(int id, string name, string username, string password, string url, string note)
        {
            Id = id;
            Name = name;
            Username = username;
            Password = password;
            Url = url;
            Note = note;
        }
    }
}
