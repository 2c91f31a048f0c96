/*
 * Shows a remote image on the attached UITexture and keeps a PNG copy in Unity's temporary cache
 * folder. Start takes the text after the last slash of url as a file name. If a file with that
 * name is already cached, it is loaded at once; otherwise a coroutine downloads the image, shows
 * it and writes the PNG copy, so the next Start finds it in the cache. Both paths force the widget
 * to 1245 by 750.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

[RequireComponent (typeof(UITexture))]
public class WWWUINotice : MonoBehaviour {
	/// <summary>
	/// When left empty, Start does nothing and the widget keeps whatever texture it already had.
	/// </summary>
	public string url = string.Empty;
	/// <summary>
	/// Only the downloaded texture is kept here and destroyed in OnDestroy; textures loaded from
	/// the cache are not stored in this field.
	/// </summary>
	private Texture2D mTex;
	void Start () {
		if (url != string.Empty){
			string filename = url.Remove (0, url.LastIndexOf ("/") + 1);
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
		WWW www = new WWW (url);
		// Suspends the coroutine until the download finishes.
		yield return www;
		string error = www.error;
		mTex = www.texture;
		if(mTex != null){
			UITexture uiimage = this.GetComponent<UITexture> ();
			uiimage.mainTexture = mTex;
			uiimage.MakePixelPerfect ();
			// set size for UI
			uiimage.SetDimensions(1245, 750);
		}
		www.Dispose ();
		// Nothing is cached if the download failed or produced no texture.
		if (!string.IsNullOrEmpty (error) || mTex == null) {
			yield break;
		}
		Texture2D newTexture = new Texture2D(mTex.width, mTex.height, mTex.format, false);
		newTexture.SetPixels(0, 0, mTex.width, mTex.height, mTex.GetPixels() );
		newTexture.Apply();
		
		byte[] bytes = newTexture.EncodeToPNG();
		File.WriteAllBytes(Application.temporaryCachePath + "/" + filename,bytes);
	}
	private void loadImgFromCache (string filename){
		// The starting 1245 by 750 size does not last, because LoadImage resizes the texture to
		// match the decoded image.
		Texture2D newTexture2D = new Texture2D(1245 , 750, TextureFormat.ARGB32,false);
		FileStream fs = new FileStream (Application.temporaryCachePath + "/" + filename, FileMode.Open, FileAccess.Read); 
		byte[] tmpData = new byte[fs.Length];   
		fs.Read(tmpData, 0, (int)fs.Length);
		newTexture2D.LoadImage( tmpData );
		
		UITexture uiimage = this.GetComponent<UITexture> ();
		uiimage.mainTexture = newTexture2D;
		uiimage.MakePixelPerfect ();
		// set size for UI
		uiimage.SetDimensions(1245, 750);
	}
	
}
