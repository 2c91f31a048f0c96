/*
 * Plays animation 1 for two seconds, then animation 0 for 1.7 seconds, then destroys the tourist.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;


public class TouristBehavior : MonoBehaviour
{
	public GameObject characterBody;
	public int touristIndex;

	private BoneAnimation characterBoneAnimation;

	IEnumerator Start()
	{
		characterBoneAnimation = characterBody.GetComponent<BoneAnimation>();
		characterBoneAnimation.Play(1);
		
		yield return new WaitForSeconds(2f);

		characterBoneAnimation.Play(0);

		yield return new WaitForSeconds(1.7f);

		Destroy(this.gameObject);
	}

	/// <summary>
	/// Turns the body around for forward or backward facing.
	/// </summary>
	public void changeDirection(bool forward = true)
	{
		if (forward)
		{
			characterBody.transform.localEulerAngles= new Vector3(0f,180f,90f);
		}
		else
		{
			characterBody.transform.localEulerAngles = new Vector3(0f,0f,-90f);
		}
	}
}
