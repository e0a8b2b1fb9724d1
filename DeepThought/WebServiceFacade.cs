using UnityEngine;

namespace DeepThought
{
	/// <summary>
	/// Signs the player in; a game's web service overrides signIn and answers through the two
	/// functions it is given.
	/// </summary>
	public class WebServiceFacade : TreeItem
	{
		public delegate void ReturnFunction();

		/// <summary>
		/// Without an override nothing is signed in; only in the editor, when asked to, is a
		/// success faked at once.
		/// </summary>
		public virtual void signIn(ReturnFunction onSignin, ReturnFunction onSignInFail, bool doFakeSucessInEditor)
		{
			if (doFakeSucessInEditor && Application.isEditor && onSignin != null)
			{
				onSignin();
			}
		}
	}
}
