// Working replacement for Uniflow's UniflowZoomBackground: the backdrop behind a zoomed thumbnail, tinted
// with the gallery's ambient colour; FadeOut fades it over the gallery's zooming duration and hides it.
using UnityEngine;

public class UniflowZoomBackground : MonoBehaviour
{
	UniflowGallery gallery;
	float elapsed, startAlpha;
	bool fading;

	public void Init(UniflowGallery owner)
	{
		gallery = owner;
		Renderer r = GetComponent<Renderer>();
		if (r != null) r.material.color = owner.ambientColor;
	}

	public void FadeOut()
	{
		Renderer r = GetComponent<Renderer>();
		if (!gameObject.activeInHierarchy || r == null) { gameObject.SetActive(false); return; }
		startAlpha = r.material.color.a;
		elapsed = 0f;
		fading = true;
	}

	void Update()
	{
		if (!fading) return;
		elapsed += Time.deltaTime;
		float t = gallery.zoomingDuration > 0f ? Mathf.Clamp01(elapsed / gallery.zoomingDuration) : 1f;
		Material m = GetComponent<Renderer>().material;
		Color c = m.color;
		c.a = Mathf.Lerp(startAlpha, 0f, t);
		m.color = c;
		if (t < 1f) return;
		// Hidden, with its alpha restored for the next time the gallery shows it.
		fading = false;
		c.a = startAlpha;
		m.color = c;
		gameObject.SetActive(false);
	}
}
