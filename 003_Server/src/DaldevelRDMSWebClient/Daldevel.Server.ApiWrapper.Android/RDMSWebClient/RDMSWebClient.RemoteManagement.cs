/*
 * Lists and reads remote command definitions and runs commands, either singly or as a batch. Each
 * run sends the input as a body and returns the typed result.
 */
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient
	{
		public InfoDataEntity<RemoteCommandBatchResult> ExecuteBatchRemoteCommands(RemoteCommandBatchInput input)
		{
			return this.GetInfoDataFromBodyRequest<RemoteCommandBatchInput, RemoteCommandBatchResult>("/remotemanagement/batchcommands/execute", input);
		}

		public InfoDataEntity<RemoteCommandResult> ExecuteRemoteCommand(string commandName, RemoteCommandInput input)
		{
			// The command name goes into the path without encoding, so it must already be a valid
			// path segment.
			return this.GetInfoDataFromBodyRequest<RemoteCommandInput, RemoteCommandResult>($"/remotemanagement/commands/{commandName}/execute", input); ;
		}

		public InfoDataEntity<RemoteCommandDefinition> GetRemoteCommandDefinition(string commandName)
		{
			return this.GetInfoDataRequest<RemoteCommandDefinition>($"/remotemanagement/commands/{commandName}");
		}

		public InfoMultipleDataEntity<RemoteCommandDefinition> GetRemoteCommandDefinitions()
		{
			return this.GetInfoMultipleDataRequest<RemoteCommandDefinition>("/remotemanagement/commands");
		}
	}
}
