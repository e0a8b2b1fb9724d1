/// <summary>
/// Eleven members ending in NOTHING, with implicit values 0 to 10.
/// </summary>
public enum ELastRequest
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
