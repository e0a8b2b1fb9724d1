/// <summary>
/// SIGNED_IN, NOT_SIGNED_IN and PENDING take implicit values 0, 1 and 2.
/// </summary>
public enum ESignedIn
{
	SIGNED_IN,
	NOT_SIGNED_IN,
	PENDING
}
