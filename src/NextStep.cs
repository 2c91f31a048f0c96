/// <summary>
/// Holds a single step constant, TO_FRIEND, which equals 1.
/// </summary>
public static class NextStep
{
	public const int TO_FRIEND = 1;
}
