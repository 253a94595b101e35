/*
 * Resolves the private key a connection uses by following PrivateKeyConnectionID to another
 * connection that holds the key, then copies the resolved key onto the connection itself. It also
 * writes key text, or a copy of a key file, into a uniquely named file in the Android cache
 * directory. Finally, it decides whether a connection can take a private key.
 */
using System;
using System.IO;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class PrivateKeyManager
    {
        public static void ApplyPrivateKey(Connection connection)
        {
            if (connection != null)
            {
                if (!string.IsNullOrEmpty(connection.PrivateKeyConnectionID))
                {
                    DataPrivateKey key = ResolvePrivateKey(connection);
                    // Cleared only after the key is resolved, because clearing it first would make
                    // ResolvePrivateKey read the connection's own key instead of the referenced
                    // one.
                    connection.PrivateKeyConnectionID = string.Empty;
                    ConnectionTypeManager.SetPrivateKey(connection, key);
                }
            }
        }

        /// <summary>
        /// Returns the path of the new file, or null for any other key type, for a missing source
        /// file, or on any exception, which is logged silently.
        /// </summary>
        public static string CreateTemporaryPrivateKeyFile(PrivateKeyType privateKeyType, string privateKeyData, string privateKeyFileName)
        {
            try
            {
                string cacheDir = Android.App.Application.Context.CacheDir.Path;
                string path = Path.Combine(cacheDir, Guid.NewGuid().ToString() + ".ssh");
                if (File.Exists(path))
                    File.Delete(path);

                if (privateKeyType == PrivateKeyType.Text)
                {
                    File.WriteAllText(path, privateKeyData);
                    return path;
                }

                if (privateKeyType == PrivateKeyType.File)
                {
                    if (File.Exists(privateKeyFileName) == false)
                         return null;

                    string text = File.ReadAllText(privateKeyFileName);
                    File.WriteAllText(path, text);

                    return path;
                }
            }
            catch (Exception t)
            {
                LogService.LogSilentError(t);
                return null;
            }
            return null;
        } 

        /// <summary>
        /// Follows the reference recursively until it reaches a connection without
        /// PrivateKeyConnectionID, then reads that connection's key; if FindConnection returns
        /// null, the next call gets null and the result is null.
        /// </summary>
        public static DataPrivateKey ResolvePrivateKey(Connection connection)
        {
            if (connection != null)
            {
                if (string.IsNullOrEmpty(connection.PrivateKeyConnectionID))
                {
                    return ConnectionTypeManager.GetPrivateKey(connection, true);
                }
                else
                {   
                    return ResolvePrivateKey(ConnectionManager.FindConnection(connection.PrivateKeyConnectionID));
                }
            }
            return null;
        }

        public static bool SupportPrivateKey(Connection connection)
        {
            if (connection != null)
            {
                if (ConnectionTypeManager.Find(connection).SupportPrivateKey)
                {
                    // For these five types a key is supported only when the credential type is
                    // None; any other type whose definition supports keys returns true.
                    if (connection.ConnectionType == ConnectionType.Ssh || connection.ConnectionType == ConnectionType.SFTP || connection.ConnectionType == ConnectionType.Rlogin || connection.ConnectionType == ConnectionType.FTP || connection.ConnectionType == ConnectionType.SecureFTP)
                    {
                        if (connection.Credentials.CredentialType == CredentialResolverConnectionType.None)
                            return true;
                        return false;
                    }
                    return true;
                }
                return false;
            }
            return false;
        }
    }
}
