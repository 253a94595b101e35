using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Content could not be read as the expected XML.
    /// </summary>
    public class XmlDeserializationException : Exception
    {
        public XmlDeserializationException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
