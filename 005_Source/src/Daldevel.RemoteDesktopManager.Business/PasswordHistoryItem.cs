using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A former password of a <see cref="Connection"/> (see <see cref="ConnectionMetaInformation.PasswordHistory"/>).
    /// </summary>
    public class PasswordHistoryItem
    {
        public string Password { get; set; }

        public DateTime ModifiedDateTime { get; set; }

        public PasswordHistoryItem Clone()
        {
            return (PasswordHistoryItem)MemberwiseClone();
        }
    }
}
