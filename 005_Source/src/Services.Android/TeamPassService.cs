/*
 * Fetches TeamPass folders and item credentials. It first sets the endpoint and key on the shared
 * static TeamPassHelper, then runs the helper's call on the thread pool and blocks on its Result.
 */
using System;
using System.Collections.Generic;
using TeamPassManagement;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class TeamPassService : ITeamPassService
    {
        public string ServiceName => "TeamPass Service";

        public List<TeamPassFolder> GetFolders(string host, string apikey, string login)
        {
            // Uri and ApiKey must be set before the call, because the helper reads them from
            // static state shared by all callers.
            TeamPassHelper.Uri = host;
            TeamPassHelper.ApiKey = apikey;

            // Reading Result blocks the calling thread until the call completes. A failure
            // surfaces as an AggregateException.
            return System.Threading.Tasks.Task.Run(() => TeamPassHelper.GetFolders(login)).Result;
        }

        public string[,] GetItem(string host, string apikey, string id)
        {

            TeamPassHelper.Uri = host;
            TeamPassHelper.ApiKey = apikey;

            List<TeamPassItem> items = System.Threading.Tasks.Task.Run(() => TeamPassHelper.GetItemInformation(id)).Result;

            // Only the first returned item is used, packed as one row with the login in column 0
            // and the password in column 1.
            string[,] result = new string[1, 2];
            result[0, 0] = items[0].Login;
            result[0, 1] = items[0].Password;

            return result;

        }
    }
}
