/*
 * Wraps the outcome of a group request: either the group array taken from a SpiceworksGroups
 * object with an empty message, or a message, optionally with raw XML, and a null group array.
 */
namespace Daldevel.SpiceworksManagement
{
	using Business;

	public class SpiceworksGroupsResult
	{
		#region Properties

		private string message;
		private SpiceworksGroup[] spiceworksGroups;
		private string xml;

		public string Message
		{
			get { return this.message; }
			set { this.message = value; }
		}

		public SpiceworksGroup[] SpiceworksGroups
		{
			get { return this.spiceworksGroups; }
			set { this.spiceworksGroups = value; }
		}

		public string Xml
		{
			get { return this.xml; }
			set { this.xml = value; }
		}

		#endregion

		/// <summary>
		/// Reads SpiceworksGroupList directly, so a null argument throws; Xml stays null on this
		/// path.
		/// </summary>
		public SpiceworksGroupsResult(SpiceworksGroups spiceworksGroups)
		{
			SpiceworksGroups = spiceworksGroups.SpiceworksGroupList;
			Message = string.Empty;
		}

		public SpiceworksGroupsResult(string message)
		{
			SpiceworksGroups = null;
			Message = message;
		}

		public SpiceworksGroupsResult(string message, string xml)
		{
			SpiceworksGroups = null;
			Message = message;
			Xml = xml;
		}
	}
}
