// Stand-in for the currency and friends services (the servers behind GetBalance / DepositCurrency / WithdrawCurrency / GetFriendshipList).
using System.IO;
using System.Xml;
using LUFAPI.net.stateservice;
using LUFAPI.utils;

namespace LUFAPI.net.friends
{
	/// <summary>
	/// The signed-in user's balance is kept in the state service's file, starting at 0. The friends come from friends.txt next to
	/// LUFAPI.dll: one friend a line, already entity-escaped; blank lines and lines starting with
	/// '#' are skipped.
	/// </summary>
	public static class FriendsServer
	{
		public static int Balance
		{
			get
			{
				XmlElement balance = StateServer.Find("balance");
				return balance == null ? 0 : int.Parse(balance.InnerText);
			}
			set
			{
				(StateServer.Find("balance") ?? StateServer.Add("balance")).InnerText = value.ToString();
				StateServer.Write();
			}
		}

		public static string FriendsFile
		{
			get { return Path.Combine(Path.GetDirectoryName(typeof(FriendsServer).Assembly.Location), "friends.txt"); }
		}

		/// <summary>&lt;balance&gt;&lt;value&gt;120&lt;/value&gt;&lt;/balance&gt;</summary>
		public static XmlDocument BalanceReply()
		{
			XmlDocument reply = new XmlDocument();
			reply.AppendChild(reply.CreateElement("balance"))
				.AppendChild(reply.CreateElement("value")).InnerText = Balance.ToString();
			return reply;
		}

		public static XmlDocument Deposit(int amount)
		{
			Balance += amount;
			Log.Write("currency: deposited " + amount + ", balance " + Balance);
			return BalanceReply();
		}

		public static XmlDocument Withdraw(int amount)
		{
			Balance -= amount;
			Log.Write("currency: withdrew " + amount + ", balance " + Balance);
			return BalanceReply();
		}

		/// <summary>&lt;friends&gt;&lt;friend&gt;(escaped entry)&lt;/friend&gt;...&lt;/friends&gt;</summary>
		public static XmlDocument FriendshipList()
		{
			XmlDocument reply = new XmlDocument();
			XmlElement root = reply.CreateElement("friends");
			reply.AppendChild(root);
			foreach (string line in File.ReadAllLines(FriendsFile))
			{
				string entry = line.Trim();
				if (entry.Length > 0 && !entry.StartsWith("#"))
				{
					root.AppendChild(reply.CreateElement("friend")).InnerText = entry;
				}
			}
			return reply;
		}
	}
}
