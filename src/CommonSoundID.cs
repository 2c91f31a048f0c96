/// <summary>
/// Two integer sound IDs: 0 for the back button and 2 for buttons.
/// </summary>
public static class CommonSoundID
{
	public const int CS_BUTTONBACK = 0;
	public const int CS_BUTTON = 2;
}
