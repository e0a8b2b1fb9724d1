/// <summary>
/// Lists three sign-in states a value can hold: signed in, not signed in, or pending.
/// </summary>
public enum MIVADORSignedIn
{
    SIGNED_IN,NOT_SIGNED_IN,PENDING
}
