/*
 * Gives this object's renderer a private copy of its material with the render queue set to
 * renderQueue. Other users of the shared material keep their own queue.
 */
using UnityEngine;

/// <summary>
/// When placed on a game object, will force the game object to use its override renderQueue, rather than the default renderQueue used by its material.
/// </summary>

public class SetRenderQueue : MonoBehaviour
{
	/// <summary>
	/// Copy of the renderer's material that carries the overridden render queue.
	/// </summary>

	private Material mMat;

	/// <summary>
	/// The render queue to push the attached renderer's material to when enabled.
	/// </summary>

	public int renderQueue = 3000;

	/// <summary>
	/// Force the specified game object's material to use a different render queue.
	/// </summary>

	void Start ()
	{
		Renderer ren = GetComponent<Renderer>();
		
		if(ren == null)
		{
			ParticleSystem particalsys = GetComponent<ParticleSystem>();
			if(particalsys != null)
			{
				ren = particalsys.GetComponent<Renderer>();
			}
		}

        if (ren != null) {
            // Copying the shared material and assigning the copy leaves the shared asset
            // unchanged.
            mMat = new Material(ren.sharedMaterial);
            mMat.renderQueue = renderQueue;
            ren.material = mMat;
        }
	}

	void OnDestroy ()
	{
		// The copy was created at runtime, so it is destroyed here explicitly.
		if (mMat != null) Destroy(mMat);
	}
}
