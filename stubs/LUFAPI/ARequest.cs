// Stand-in for the web API client (LUFAPI): the base of every request, served in process instead of over HTTP.
using System;
using LUFAPI.comm;
using LUFAPI.events;
using LUFAPI.utils;

namespace LUFAPI.net.http
{
	/// <summary>
	/// execute() asks the in-process server and answers at once, before it returns, through the
	/// listeners given to setListeners (any of them may be null):
	/// - a request that needs a user, with nobody signed in: notSignedIn;
	/// - a server that cannot serve (e.g. an unreadable file): fail, with the reason as ErrorText;
	/// - otherwise success (IsUserSignedIn answers through signedIn / notSignedIn instead).
	/// </summary>
	public abstract class ARequest<T> where T : IEventData
	{
		protected SuccessListener<T> success;
		protected EventListener fail;
		protected EventListener signedIn;
		protected EventListener notSignedIn;

		public void setListeners(SuccessListener<T> success, EventListener fail, EventListener signedIn, EventListener notSignedIn)
		{
			this.success = success;
			this.fail = fail;
			this.signedIn = signedIn;
			this.notSignedIn = notSignedIn;
		}

		protected virtual bool needsUser
		{
			get { return true; }
		}

		/// <summary>Asks the server; throws when it cannot serve.</summary>
		protected abstract T serve();

		protected virtual void answer(T reply)
		{
			if (success != null)
				success(reply);
		}

		public void execute()
		{
			if (needsUser && !Session.IsSignedIn)
			{
				Log.Write(GetType().Name + ": not signed in");
				if (notSignedIn != null)
					notSignedIn(new EventData("User not signed in"));
				return;
			}

			T reply;
			try
			{
				reply = serve();
			}
			catch (Exception e)
			{
				Log.Write(GetType().Name + " failed: " + e.Message);
				if (fail != null)
					fail(new EventData(e.Message));
				return;
			}

			Log.Write(GetType().Name + " served");
			answer(reply);
		}
	}
}
