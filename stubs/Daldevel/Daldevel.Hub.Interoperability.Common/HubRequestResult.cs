// Stand-in for the Hub interoperability library (not available).
namespace Daldevel.Hub.Interoperability.Common
{
    /// <summary>
    /// The answer of a Hub request: whether it succeeded, its data, and what went wrong otherwise.
    /// </summary>
    public class HubRequestResult<T>
    {
        public HubRequestResult(T data)
        {
            this.Success = true;
            this.Data = data;
        }

        public HubRequestResult(string message, string detailedMessage)
        {
            this.Success = false;
            this.Message = message;
            this.DetailedMessage = detailedMessage;
        }

        public T Data { get; }

        public string DetailedMessage { get; }

        public string Message { get; }

        public bool Success { get; }
    }
}
