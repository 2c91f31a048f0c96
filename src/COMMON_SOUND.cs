/// <summary>
/// A sound category enum whose only member is GENERAL, valued 0.
/// </summary>
public enum COMMON_SOUND { GENERAL = 0 }
