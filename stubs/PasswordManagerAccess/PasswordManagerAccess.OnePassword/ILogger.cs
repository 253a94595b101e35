// Stand-in for PasswordManagerAccess's 1Password logger contract (the library is not on NuGet).
using System;

namespace PasswordManagerAccess.OnePassword
{
    /// <summary>
    /// Receives the client's trace while it logs in and downloads the vaults.
    /// </summary>
    public interface ILogger
    {
        void Log(DateTime timestamp, string text);
    }
}
