/*
 * Prompts for MySQL login credentials and checks them. AskCredentials shows the login dialog and
 * passes each entry to AuthenticateCredentials, which opens and closes a throwaway connection
 * built by MySQLConnectionString. On success the user name and secure password go into
 * ConnectionUserName and ConnectionPassword for later connection strings. A cancelled or failed
 * prompt ends in an exception rather than a return value.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;

using MySql.Data.MySqlClient;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using System.Data.Common;
using Core;
using Core.Graphics;
using Daldevel;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources.MySQL;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class MySQLConnectionDataSource : DatabaseConnectionDataSource
    {
        private string ResolveHostIp()
        {
            return ResolveIp(Host);
        }

        private void AskCredentials()
        {
            // Allows at most three prompts. Cancelling the login dialog leaves the loop at once,
            // and both that and running out of attempts end in UserCancelConnectionException
            // below.
            for (int i = 0; i < 3; i++)
            {
                bool credentialsOK;

                var result = UIService.ShowMySQLLogin(this.User, this.UserNameEditable, this.Database, false);

                if (!result.Cancel)
                {
                    credentialsOK = AuthenticateCredentials(result.UserName, StringUtils.FromSecureString(result.Password), out Exception exception);

                    // An "Unknown database" error still counts as accepted credentials, so the
                    // entered values are kept although the database could not be opened. The
                    // short-circuit keeps the null exception of a successful login from being
                    // read.
                    if (credentialsOK || exception.Message.Contains("Unknown database"))
                    {
                        this.ConnectionUserName = result.UserName;
                        this.ConnectionPassword = result.Password;

                        return;
                    }
                    else
                    {
                        // Cancel aborts the connection, Yes switches to offline mode, and any
                        // other answer goes round the loop to prompt again.
                        var resultOfDialog = UIService.ShowUnableToConnectToDataSource(this, exception.Message, true);

                        if (resultOfDialog == System.Windows.Forms.DialogResult.Cancel)
                        {
                            throw new UserCancelConnectionException();
                        }
                        else if (resultOfDialog == System.Windows.Forms.DialogResult.Yes)
                        {
                            throw new GoOfflineException();
                        }
                    }
                }
                else
                {
                    break;
                }
            }

            throw new UserCancelConnectionException();
        }

        private bool AuthenticateCredentials(string userName, string password, out Exception exception)
        {
            exception = null;

            // The open runs on a thread-pool task, but Wait blocks the caller until it ends.
            // Failures are caught inside and returned as the task's result, so Wait does not throw
            // for them.
            var task = Task.Run(() =>
            {
                try
                {
                    // The connection only proves that the login works and is disposed right after
                    // opening.
                    using (var connection = CreateDbConnection(this.MySQLConnectionString(userName, password)))
                    {
                        this.OpenConnection(connection);
                    }

                    return null;
                }
                catch (Exception e)
                {
                    LogManager.LogDebug(e, turnOn: false);
                    return e;
                }
            });

            task.Wait();

            exception = task.Result;

            return exception == null;
        }
    }
}
