/// <summary>
/// Same members in the same order as ELastRequest, so positions match.
/// </summary>
public enum MIVADORLastRequest
{
	CHECK_SIGN_IN,
	SAVE_COMMON_GAME,
	SAVE_SALON_GAME,
	SAVE_AVATAR_IMAGE,
	LOAD_GAME,
	GET_LOG_IN_URL,
	BALANCE,
	WITHDRAW,
	DEPOSIT,
	FRIENDSHIPLIST,
	NOTHING
}
