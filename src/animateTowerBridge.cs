using UnityEngine;

/// <summary>
/// Plays a looping bridge scene as a chain of iTween steps. The ship sails in, the bridge halves
/// open, the taxi and bus cross, the bridge closes, and the ship sails back. In each step, only one
/// tween carries oncomplete, so the chain advances once per step. Every method after the first is
/// reached by its name through that callback.
/// </summary>
public class animateTowerBridge : MonoBehaviour {

	public GameObject bridgeLeft;
	public GameObject bridgeRight;
	public GameObject ship;
	public GameObject bus;
	public GameObject taxi;

	// Use this for initialization
	void Start () {
		startAnime ();
	}

	void startAnime(){
		// A positive x scale sets the ship's facing for the inbound trip; Anime4 flips it to -2.5
		// for the return.
		ship.GetComponent<tk2dSprite> ().scale = new Vector3 (2.5f, 2.5f, 1.0f);
		iTween.MoveBy (ship,
				iTween.Hash ("time", 3.0f,
		             "x", -1.0f, "y", -0.5f,
				"delay", 1.0f,
				"easetype", iTween.EaseType.linear,
				"oncompletetarget", gameObject,
		             "oncomplete", "Anime1"
		             ));
	}
	void Anime1(){
		// iTween's RotateBy treats z as a fraction of a full turn, so 0.12 is about 43 degrees.
		// The two halves turn in opposite directions.
		iTween.RotateBy (bridgeLeft,iTween.Hash("time", 2.0f, "z", -0.12f, "easetype", iTween.EaseType.linear));
		iTween.RotateBy (bridgeRight,iTween.Hash("time", 2.0f,
		                                         "z", 0.12f,
		                                         "easetype", iTween.EaseType.linear,
		                                         "oncompletetarget", gameObject,
		                                         "oncomplete", "Anime2"));
	}
	void Anime2(){
		// Both vehicles are placed at absolute start points, so the relative MoveBy does not build
		// up over repeated cycles.
		bus.transform.localPosition = new Vector3 (-2.55f, 2.5f, 0.0f);
		taxi.transform.localPosition = new Vector3 (-2.7f, 2.7f, 0.0f);
		iTween.MoveBy (taxi, iTween.Hash("time", 2.5f, "x", 5.0f, "easetype", iTween.EaseType.linear));
		// The bus finishes last, after 1 s delay plus 3 s compared with the taxi's 2.5 s, so its
		// completion is what closes the bridge.
		iTween.MoveBy (bus, iTween.Hash("time", 3.0f, "x", 5.0f, "easetype", iTween.EaseType.linear, "delay", 1.0f, "oncompletetarget", gameObject, "oncomplete", "Anime3"));
	}
	void Anime3(){
		// These are the opening rotations reversed, so the halves return to their original angles.
		iTween.RotateBy (bridgeLeft,iTween.Hash("time", 2.0f, "z", 0.12f, "easetype", iTween.EaseType.linear));
		iTween.RotateBy (bridgeRight,iTween.Hash("time", 2.0f,
		                                         "z", -0.12f,
		                                         "easetype", iTween.EaseType.linear,
		                                         "oncompletetarget", gameObject,
		                                         "oncomplete", "Anime4"));
	}
	void Anime4(){
		ship.GetComponent<tk2dSprite> ().scale = new Vector3 (-2.5f, 2.5f, 1.0f);
		// This is the exact opposite of the inbound move, so the ship ends where startAnime found
		// it.
		iTween.MoveBy (ship,
				iTween.Hash ("time", 3.0f,
		             "x", 1.0f, "y", 0.5f,
				"delay", 1.0f,
				"easetype", iTween.EaseType.linear,
				"oncompletetarget", gameObject,
		             "oncomplete", "startAnime"
		             ));
	}
}
