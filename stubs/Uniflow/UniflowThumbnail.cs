// Working replacement for Uniflow's UniflowThumbnail: one gallery picture that flips between the gallery's
// left, centred and right poses and zooms back into its slot over the engine clock.
using UnityEngine;

public class UniflowThumbnail : MonoBehaviour
{
	public enum EThumbnailFlippingAnimation { Left, Right, Centered, Zoom }

	public bool selected;

	UniflowGallery gallery;
	Material zoomMaterial, normalMaterial;
	bool zoomed;
	EThumbnailFlippingAnimation pose = EThumbnailFlippingAnimation.Zoom;
	Vector3 slot, baseScale, fromPosition, fromScale;
	Quaternion baseRotation, fromRotation;
	float elapsed, duration;
	bool animating, zoomOutPending;

	/// <summary>While zoomed the thumbnail wears the zoom material (visible through the background).</summary>
	public bool isZoomed
	{
		get { return zoomed; }
		set
		{
			zoomed = value;
			Renderer r = GetComponent<Renderer>();
			if (r != null && zoomMaterial != null) r.material = value ? zoomMaterial : normalMaterial;
		}
	}

	/// <summary>Takes the slot, rotation and scale the gallery has just given the thumbnail as its rest pose.</summary>
	public void Init(UniflowGallery owner, int thumbnailIndex, Material zoomMat)
	{
		gallery = owner;
		zoomMaterial = zoomMat;
		Renderer r = GetComponent<Renderer>();
		if (r != null) normalMaterial = r.material;
		slot = transform.localPosition;
		baseRotation = transform.localRotation;
		baseScale = transform.localScale;
	}

	/// <summary>Goes to a pose: at once, or over the gallery's flipping duration.</summary>
	public void Flip(EThumbnailFlippingAnimation animation, bool instant)
	{
		pose = animation;
		if (instant) { animating = false; Apply(1f); Finish(); }
		else Begin(gallery.flippingDuration);
	}

	/// <summary>Moves the slot (local position in the gallery) the poses are taken from.</summary>
	public void Replace(Vector3 localPosition)
	{
		slot = localPosition;
		if (!animating) Apply(1f);
	}

	/// <summary>Starts from the zoomed world pose and returns to the current pose, then calls the gallery's PostZoomOutSetup.</summary>
	public void ZoomOut(Vector3 worldPosition, Quaternion worldRotation)
	{
		transform.position = worldPosition;
		transform.rotation = worldRotation;
		zoomOutPending = true;
		Begin(gallery.zoomingDuration);
	}

	void Begin(float seconds)
	{
		fromPosition = transform.localPosition;
		fromRotation = transform.localRotation;
		fromScale = transform.localScale;
		elapsed = 0f;
		duration = seconds;
		animating = true;
		if (seconds <= 0f) { animating = false; Apply(1f); Finish(); }
	}

	void Update()
	{
		if (!animating) return;
		elapsed += Time.deltaTime;
		float t = Mathf.Clamp01(elapsed / duration);
		Apply(t);
		if (t >= 1f) { animating = false; Finish(); }
	}

	void Finish()
	{
		if (!zoomOutPending) return;
		zoomOutPending = false;
		gallery.PostZoomOutSetup();
	}

	// Blends from the start pose to the target pose (ease-out); the target follows Replace while running.
	void Apply(float t)
	{
		Vector3 offset = Vector3.zero, euler = Vector3.zero;
		float grow = 0f;
		switch (pose)
		{
			case EThumbnailFlippingAnimation.Left: offset = gallery.leftFlippingPosition; euler = gallery.leftFlippingRotation; grow = gallery.leftFlippingScale; break;
			case EThumbnailFlippingAnimation.Right: offset = gallery.rightFlippingPosition; euler = gallery.rightFlippingRotation; grow = gallery.rightFlippingScale; break;
			case EThumbnailFlippingAnimation.Centered: offset = gallery.centeredFlippingPosition; euler = gallery.centeredFlippingRotation; grow = gallery.centeredFlippingScale; break;
		}
		Vector3 position = slot + offset, scale = baseScale * (1f + grow);
		Quaternion rotation = Quaternion.Euler(euler) * baseRotation;
		if (t >= 1f)
		{
			transform.localPosition = position; transform.localRotation = rotation; transform.localScale = scale;
			return;
		}
		float e = Mathf.Sin(t * Mathf.PI * 0.5f);
		transform.localPosition = Vector3.LerpUnclamped(fromPosition, position, e);
		transform.localRotation = Quaternion.Slerp(fromRotation, rotation, e);
		transform.localScale = Vector3.LerpUnclamped(fromScale, scale, e);
	}
}
