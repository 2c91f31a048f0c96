using UnityEngine;

/// <summary>
/// Unread message badge on the message icon of the map and the planet: BonusQuestManager's badge
/// (its resetCount shows the message count) under the name the message icon's callers use.
/// </summary>
public class MessageComeupManager : BonusQuestManager
{
}
