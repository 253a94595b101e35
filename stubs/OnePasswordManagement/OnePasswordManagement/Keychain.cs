// Stand-in for the 1Password local keychain reader OnePasswordManagement (the library is not on NuGet).
using System;

namespace OnePasswordManagement
{
    /// <summary>
    /// A local 1Password keychain (data folder) opened with its master password. The stand-in can't read keychain
    /// folders: opening one fails the way the library fails on a platform it doesn't support.
    /// </summary>
    public class Keychain
    {
        public Keychain(string path, string password)
        {
            throw new ArgumentException("1Password keychain folders can't be read on this platform: " + path, "platform");
        }

        public bool TryGetItem(string uuid, out KeychainItem item)
        {
            item = null;
            return false;
        }
    }
}
