// Stand-in for the web API client (LUFAPI): the currency and friends requests, answered by the in-process FriendsServer.
using System.Collections.Generic;
using System.Xml;
using LUFAPI.events;
using LUFAPI.net.http;

namespace LUFAPI.net.friends
{
	/// <summary>Reads the balance into value.</summary>
	public class GetBalance : ARequest<FriendsEventData>
	{
		public int value;

		protected override FriendsEventData serve()
		{
			FriendsEventData data = new FriendsEventData(FriendsServer.BalanceReply());
			value = int.Parse(data.getVal("value"));
			return data;
		}
	}

	public class WithdrawCurrency : ARequest<FriendsEventData>
	{
		private int amount;

		public WithdrawCurrency(int amount)
		{
			this.amount = amount;
		}

		protected override FriendsEventData serve()
		{
			return new FriendsEventData(FriendsServer.Withdraw(amount));
		}
	}

	public class DepositCurrency : ARequest<FriendsEventData>
	{
		private int amount;

		public DepositCurrency(int amount)
		{
			this.amount = amount;
		}

		protected override FriendsEventData serve()
		{
			return new FriendsEventData(FriendsServer.Deposit(amount));
		}
	}

	/// <summary>Reads the friends into friends, each entry entity-escaped as the server sends it.</summary>
	public class GetFriendshipList : ARequest<FriendsEventData>
	{
		public string[] friends = new string[0];

		protected override FriendsEventData serve()
		{
			XmlDocument reply = FriendsServer.FriendshipList();
			List<string> entries = new List<string>();
			foreach (XmlElement friend in reply.DocumentElement.GetElementsByTagName("friend"))
			{
				entries.Add(friend.InnerText);
			}
			friends = entries.ToArray();
			return new FriendsEventData(reply);
		}
	}
}
