/*
 * At Start, plays the single bone-animation clip chosen by animeIndex on the body. Nothing in this
 * class changes it afterward.
 */
using UnityEngine;

public class CharacterJoyTutor : MonoBehaviour {

	public GameObject characterBody;

	public int animeIndex;

	private SmoothMoves.BoneAnimation characterBoneAnimation;


	// Use this for initialization
	void Start () {
		characterBoneAnimation = characterBody.GetComponent<SmoothMoves.BoneAnimation>();

		characterBoneAnimation.Play(animeIndex);
	}
}
