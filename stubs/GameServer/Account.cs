// Stand-in game server: an account and its roles.
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>
	/// An account as the login link knows it: its name and password (as the client sends it, already hashed by
	/// the login screen), its roles newest first (the place in this list is what the role choice sends, as the
	/// client's own list puts a new role first), the key of its last login, which the map login must bring
	/// back, and the role it chose to play.
	/// </summary>
	public sealed class Account
	{
		public Account(string name, string password)
		{
			Name = name;
			Password = password;
		}

		public string Name { get; }
		public string Password { get; }
		public List<Role> Roles { get; } = new List<Role>();
		public int Key { get; set; }
		public int ChosenRoleId { get; set; }
		/// <summary>The login link of the account's last login; null before it (the login link's answers to a player, e.g. a team invitation, go there).</summary>
		public Link LoginLink { get; set; }
	}
}
