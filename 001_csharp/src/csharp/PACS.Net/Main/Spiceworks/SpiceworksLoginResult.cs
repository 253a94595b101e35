/*
 * Runs Login on the given SpiceworksWebClient during construction and keeps the client together
 * with the bool it returned; neither property can be set from outside.
 */
namespace Daldevel.SpiceworksManagement
{
	public class SpiceworksLoginResult
	{
		#region Properties

		private bool result;
		private SpiceworksWebClient webClient;

		public bool Result
		{
			get { return this.result; }
			private set { this.result = value; }
		}

		public SpiceworksWebClient WebClient
		{
			get { return this.webClient; }
			private set { this.webClient = value; }
		}

		#endregion Properties

		public SpiceworksLoginResult(SpiceworksWebClient webClient)
		{
			WebClient = webClient;
			Result = webClient.Login();
		}
	}
}
