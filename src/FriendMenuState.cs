public static class FriendMenuState
{
	// The friend window's invite tab (PopUpFriendController.openMenu 1).
	public const int FMS_FRIEND_HELP = 1;
}
