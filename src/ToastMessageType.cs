/// <summary>
/// Toast message type codes: Success is 2 and JoyMode is 4.
/// </summary>
public static class ToastMessageType
{
	public const int Success = 2;
	public const int JoyMode = 4;
}
