/// <summary>
/// Two friend-list kinds, FLT_REGISTED (0) and FLT_UNREGISTED_READY (1).
/// </summary>
public enum FriendListType { FLT_REGISTED = 0, FLT_UNREGISTED_READY = 1 }
