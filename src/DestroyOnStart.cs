/*
 * Destroys its own game object as soon as it wakes up.
 */
using UnityEngine;
 
public class DestroyOnStart : MonoBehaviour {
	
	void Awake() {
		Destroy(gameObject);
	}
}
