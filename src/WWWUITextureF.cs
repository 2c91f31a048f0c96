/*
 * Shows a friend's profile picture on the attached UITexture and caches it as a PNG in the
 * temporary cache folder. The url comes from the inspector or, when isPlanetFriend is set, from
 * GameStateManager's visit-friend info. Start and showImgProfile share the same choice: load the
 * cached file if one exists, otherwise download. The downloaded texture is kept in mTex so that
 * OnDestroy can free it. The widget size depends on isPlanetFriend: 110 when it is set and 94
 * otherwise, on both paths.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics;
using System;
using System.IO;

[RequireComponent (typeof(UITexture))]
public class WWWUITextureF : MonoBehaviour {
	public string url = string.Empty;
	private Texture2D mTex;
	/// <summary>
	/// Selects both where the url comes from and which widget size is used.
	/// </summary>
	public bool isPlanetFriend = false;
	
	void Start () {
		
		// Replaces any url set in the inspector.
		if(isPlanetFriend) url = GameStateManager.instance.getVisitFriendInfo(2);
		
		if (url != string.Empty){
			string filename = url.Remove (0, url.LastIndexOf ("/") + 1);
			if(filename.Contains("?")) filename = filename.Substring(0, filename.LastIndexOf ("?"));
			
			if (File.Exists (Application.temporaryCachePath + "/" + filename)) {
				loadImgFromCache (filename);
			} else {
				StartCoroutine (showImgFromWWW (url));
			}
		}
	}
	void OnDestroy(){
		if (mTex != null) {
			Destroy(mTex);
		}
	}
	
	/// <summary>
	/// Lets other code assign url after Start and then load it with the same cache-or-download
	/// rule.
	/// </summary>
	public void showImgProfile(){
		if (url != string.Empty){
			string filename = url.Remove (0, url.LastIndexOf ("/") + 1);
			if(filename.Contains("?")) filename = filename.Substring(0, filename.LastIndexOf ("?"));
			
			if (File.Exists (Application.temporaryCachePath + "/" + filename)) {
				loadImgFromCache (filename);
			} else {
				StartCoroutine (showImgFromWWW (url));
			}
		}
	}
	
	private IEnumerator showImgFromWWW (string url){
		string _url = url.Remove (0, 40);
		// As in the other loaders, the cache name is the last path segment with the query string
		// removed.
		string filename = url.Remove (0, url.LastIndexOf ("/") + 1);
		if(filename.Contains("?")) filename = filename.Substring(0, filename.LastIndexOf ("?"));
		print ("========= showImgFromWWW:" + filename);
		
		WWW www = new WWW (url);
		yield return www;
		// On a download error, the coroutine disposes the request and ends without showing or
		// caching anything.
		if (!string.IsNullOrEmpty (www.error)) {
			www.Dispose ();
			yield break;
		}
		mTex = www.texture;
		if(mTex != null){
			UITexture uiimage = this.GetComponent<UITexture> ();
			uiimage.mainTexture = mTex;
			uiimage.MakePixelPerfect ();
			// set size for UI
			if(isPlanetFriend) uiimage.SetDimensions(110, 110);
			else uiimage.SetDimensions(94, 94);
		}
		www.Dispose ();
		if (mTex == null) yield break;
		Texture2D newTexture = new Texture2D(mTex.width, mTex.height, mTex.format, false);
		newTexture.SetPixels(0, 0, mTex.width, mTex.height, mTex.GetPixels() );
		newTexture.Apply();
		
		byte[] bytes = newTexture.EncodeToPNG();
		// By the time the write runs, the image is already on screen. A failed write is only
		// logged, so the next load will download the image again.
		try{
			File.WriteAllBytes(Application.temporaryCachePath + "/" + filename,bytes);
		}
		catch (IOException e) {
			UnityEngine.Debug.LogError (e.Message);
		}
	}
	private void loadImgFromCache (string filename){
		// The placeholder size is replaced by the decoded image's size, and the widget is then
		// forced to 110 or 94.
		Texture2D newTexture2D = new Texture2D(100 , 100, TextureFormat.ARGB32, false);
		FileStream fs = new FileStream (Application.temporaryCachePath + "/" + filename, FileMode.Open, FileAccess.Read); 
		byte[] tmpData = new byte[fs.Length];   
		fs.Read(tmpData, 0, (int)fs.Length);
		newTexture2D.LoadImage( tmpData );
		
		UITexture uiimage = this.GetComponent<UITexture> ();
		uiimage.mainTexture = newTexture2D;
		uiimage.MakePixelPerfect ();
		// set size for UI
		if(isPlanetFriend) uiimage.SetDimensions(110, 110);
		else uiimage.SetDimensions(94, 94);
	}
	
}
