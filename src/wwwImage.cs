using UnityEngine;
using System.Collections;

/// <summary>
/// Downloads img_url once, at Start, and shows it on uiTexture. If an error occurs, nothing
/// changes.
/// </summary>
public class wwwImage : MonoBehaviour {
	#region Inspector variable
	public UITexture uiTexture;
	public string img_url = string.Empty;
	#endregion

	void Start () {
		StartCoroutine (Init ());
	}




	private IEnumerator Init(){

		var www = new WWW (img_url);
		yield return www;	
		
		if (www.error != null){
		} else {
			this.uiTexture.mainTexture = www.texture;
			// Disabling and then re-enabling the object runs its components' OnDisable and
			// OnEnable handlers after the new texture has been assigned.
			this.gameObject.SetActive(false);
			this.gameObject.SetActive(true);
		}
	}
}
