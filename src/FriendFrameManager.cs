/*
 * Holds inspector references to a friend's level number text and profile image sprite, with no
 * behaviour.
 */
using UnityEngine;

public class FriendFrameManager : MonoBehaviour
{
	public EasyFontTextMesh friendLevelNo;
	public WWWTk2dSpriteF friendProfileImg;
}
