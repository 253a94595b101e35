namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The outcome of a test of a database connection.
    /// </summary>
    public enum TestDatabaseConnectionCode
    {
        Success = 0,
        EmptyConnectionString = 1,
        Error = 2,
        ErrorInQuery = 3
    }
}
