/// <summary>
/// Three values by declaration order: None 0, PingPong 1, Loop 2.
/// </summary>
public enum AIWrapMode
{
	None,
	PingPong,
	Loop
}
