namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The outcome of a database connection test, with the error message when it failed.
    /// </summary>
    public class TestDatabaseConnectionResult
    {
        public TestDatabaseConnectionResult(TestDatabaseConnectionCode code, string message = null)
        {
            this.Code = code;
            this.Message = message;
        }

        public TestDatabaseConnectionCode Code { get; }

        public string Message { get; }
    }
}
