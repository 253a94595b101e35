using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Runs remote commands through a data source whose server runs them: the parameter goes as JSON, the answer comes
    /// back as JSON.
    /// </summary>
    public static class RemoteCommandHelper
    {
        public static void ExecuteBatchRemoteCommands(RemoteCommandBatchContext batch, Func<RemoteCommandBatchInput, RemoteCommandBatchResult> execute)
        {
            if (batch == null)
            {
                throw new ArgumentNullException(nameof(batch));
            }

            string parameters = JsonConvert.SerializeObject(batch.Parameter);
            var input = new RemoteCommandBatchInput
            {
                CommandName = batch.CommandName,
                Commands = (batch.Contexts ?? new ConnectionContext[0])
                    .Select(context => new RemoteCommandInput { ConnectionID = context?.Connection?.ID ?? Guid.Empty, Parameters = parameters })
                    .ToArray()
            };

            batch.Result = execute(input);
        }

        public static T ExecuteRemoteCommand<T, U>(string commandName, ConnectionContext context, U parameter, Func<string, RemoteCommandInput, RemoteCommandResult> execute)
        {
            var input = new RemoteCommandInput
            {
                ConnectionID = context?.Connection?.ID ?? Guid.Empty,
                Parameters = JsonConvert.SerializeObject(parameter)
            };

            RemoteCommandResult result = execute(commandName, input);
            if (result == null)
            {
                return default(T);
            }

            if (!string.IsNullOrEmpty(result.ErrorMessage))
            {
                throw new InvalidOperationException(result.ErrorMessage);
            }

            return string.IsNullOrEmpty(result.Data) ? default(T) : JsonConvert.DeserializeObject<T>(result.Data);
        }
    }
}
