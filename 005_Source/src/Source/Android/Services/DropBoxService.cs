/*
 * Exposes Dropbox API credentials and path fixup from DropBoxManager; each property is read from
 * the manager on every access.
 */
using System;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class DropBoxService : IDropBoxService
    {
        public String ApiKey => DropBoxManager.ApiKey;

        public String AppSecret => DropBoxManager.AppSecret;

        public String ServiceName => "DropBoxService";

        public string FixupPath(string path)
        {
            return DropBoxManager.FixupPath(path);
        }
    }
}
