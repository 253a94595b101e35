// An item the password-manager stand-in server holds: an entry of a vault, an account of a PMP resource, an item of
// a TeamPass folder or a credential entry of a Hub vault.
namespace Daldevel.Stubs.Passwords
{
	public sealed class Item
	{
		public Item(string id, string name, string userName, string password, string folder)
		{
			Id = id;
			Name = name;
			UserName = userName;
			Password = password;
			Folder = folder;
		}

		/// <summary>The vault, resource or folder that holds the item.</summary>
		public string Folder { get; private set; }

		public string Id { get; private set; }

		public string Name { get; private set; }

		public string Password { get; private set; }

		public string UserName { get; private set; }
	}
}
