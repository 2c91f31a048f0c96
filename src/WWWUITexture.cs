/*
 * Shows the signed-in player's Facebook profile picture on the attached UITexture and caches it as
 * a PNG in the temporary cache folder. url is private and is filled only in Start, and only when
 * FacebookManager reports a login. The cache file name is the last path segment of the url with
 * any query string removed. When a cached file exists, it is shown; otherwise a coroutine
 * downloads the picture, shows it and writes the file. Both paths size the widget to 100 by 100.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

[RequireComponent (typeof(UITexture))]
public class WWWUITexture : MonoBehaviour {
	private Texture2D mTex;
	private string url = string.Empty;
	
	void Start () {
		
		// When nobody is logged in, url stays empty and nothing is loaded.
		if(FacebookManager.instance.isFBLogin()) url = GameStateManager.instance.getFBProfileImageUrl();
		
		if (url != string.Empty){
			string filename = url.Remove (0, url.LastIndexOf ("/") + 1);
			// Example: "photo.jpg?width=200" becomes "photo.jpg", so the same picture requested
			// with different query parameters maps to one cache file.
			if(filename.Contains("?")) filename = filename.Substring(0, filename.LastIndexOf ("?"));
			
			if (File.Exists (Application.temporaryCachePath + "/" + filename)) {
				loadImgFromCache (filename);
			} else {
				StartCoroutine (saveImgFromWWW (url));
			}
		}
	}
	void OnDestroy(){
		if (mTex != null) {
			Destroy(mTex);
		}
	}
	private IEnumerator saveImgFromWWW (string url){
		string _url = url.Remove (0, 40);
		string filename = url.Remove (0, url.LastIndexOf ("/") + 1);
		if(filename.Contains("?")) filename = filename.Substring(0, filename.LastIndexOf ("?"));
		WWW www = new WWW (url);
		yield return www;
		// On a download error, nothing is shown and nothing is cached.
		if (!string.IsNullOrEmpty (www.error)) { www.Dispose (); yield break; }
		mTex = www.texture;
		if(mTex != null){
			UITexture uiimage = this.GetComponent<UITexture> ();
			uiimage.mainTexture = mTex;
			uiimage.MakePixelPerfect ();
			// set size for UI
			uiimage.SetDimensions(100, 100);
		}
		www.Dispose ();
		if (mTex == null) yield break;
		// The pixels are copied into a new texture of the same size and format, and that copy is
		// encoded to PNG for the cache file.
		Texture2D newTexture = new Texture2D(mTex.width, mTex.height, mTex.format, false);
		newTexture.SetPixels(0, 0, mTex.width, mTex.height, mTex.GetPixels() );
		newTexture.Apply();
		
		byte[] bytes = newTexture.EncodeToPNG();
		File.WriteAllBytes(Application.temporaryCachePath + "/" + filename,bytes);
	}
	private void loadImgFromCache (string filename){
		// LoadImage replaces the 100 by 100 placeholder size with the decoded image's size. The
		// widget is then forced back to 100 by 100 below.
		Texture2D newTexture2D = new Texture2D(100 , 100, TextureFormat.ARGB32, false);
		FileStream fs = new FileStream (Application.temporaryCachePath + "/" + filename, FileMode.Open, FileAccess.Read); 
		byte[] tmpData = new byte[fs.Length];   
		fs.Read(tmpData, 0, (int)fs.Length);
		newTexture2D.LoadImage( tmpData );
		
		UITexture uiimage = this.GetComponent<UITexture> ();
		uiimage.mainTexture = newTexture2D;
		uiimage.MakePixelPerfect ();
		// set size for UI
		uiimage.SetDimensions(100, 100);
	}
}
