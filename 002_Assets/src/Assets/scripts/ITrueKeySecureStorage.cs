namespace Daldevel.TrueKeyManagement
{
    public interface ITrueKeySecureStorage
    {
        string LoadString(string name);

        void StoreString(string name, string value);
    }
}
