using UnityEngine;
using System.Collections;
using System;
using System.IO;

/// <summary>
/// Friend picture on a 2D Toolkit sprite (the map's friend frames): downloaded once, then kept in
/// the file cache and loaded from there.
/// </summary>
[RequireComponent (typeof(tk2dSprite))]
public class WWWTk2dSpriteF : MonoBehaviour {
	public string imgURL = string.Empty;
	private Texture2D mTex;
	
	void OnDestroy(){
		if (mTex != null) {
			Destroy(mTex);
		}
	}
	
	/// <summary>
	/// Shows the picture at imgURL, from the cache when the file is there.
	/// </summary>
	public void setProfileImg(){
		if (imgURL != string.Empty){
			string filename = imgURL.Remove (0, imgURL.LastIndexOf ("/") + 1);
			if(filename.Contains("?")) filename = filename.Substring(0, filename.LastIndexOf ("?"));
			
			if (File.Exists (Application.temporaryCachePath + "/" + filename)) {
				loadImgFromCache (filename);
			} else {
				StartCoroutine (showImgFromWWW (imgURL));
			}
		}
	}
	
	private IEnumerator showImgFromWWW (string url){
		string filename = url.Remove (0, url.LastIndexOf ("/") + 1);
		if(filename.Contains("?")) filename = filename.Substring(0, filename.LastIndexOf ("?"));
		
		WWW www = new WWW (url);
		yield return www;
		if (!string.IsNullOrEmpty (www.error)) {
			www.Dispose ();
			yield break;
		}
		mTex = www.texture;
		www.Dispose ();
		if(mTex != null){
			setSpriteTexture(mTex);
			
			byte[] bytes = mTex.EncodeToPNG();
			try{
				File.WriteAllBytes(Application.temporaryCachePath + "/" + filename, bytes);
			}
			catch (IOException e) {
				Debug.LogError (e.Message);
			}
		}
	}
	
	private void loadImgFromCache (string filename){
		Texture2D newTexture2D = new Texture2D(100 , 100, TextureFormat.ARGB32, false);
		newTexture2D.LoadImage( File.ReadAllBytes (Application.temporaryCachePath + "/" + filename) );
		setSpriteTexture(newTexture2D);
	}
	
	// The sprite's own material instance takes the picture, so other sprites of the atlas keep
	// theirs.
	private void setSpriteTexture (Texture2D tex){
		GetComponent<Renderer>().material.mainTexture = tex;
	}
}
