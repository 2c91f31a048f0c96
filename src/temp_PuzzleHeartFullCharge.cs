/*
 * Closes a popup and undoes the modal state of the current scene. When a PuzzleStartingUI object
 * exists, its BTN_Modal is hidden; otherwise PLANET restores its hidden group and camera control,
 * and MAP re-enables the gallery and hides its modals. The popup then shrinks to zero scale over
 * 0.3 seconds with easeInBack and is destroyed 0.32 seconds later, just after the tween ends.
 */
using UnityEngine;

public class temp_PuzzleHeartFullCharge : MonoBehaviour
{
    public void closePopUp(){
        if (GameStateManager.instance.getCurrentScene () == "PLANET") {
            if (GameObject.Find ("PuzzleStartingUI")) {
                GameObject.Find ("PuzzleStartingUI").GetComponent<PuzzleStartUIManager> ().BTN_Modal.SetActive (false);
            } else {
				PlanetGUIControl.instance.Planet_Modal_GUI.SetActive (false);
				PlanetGUIControl.instance.Container_HideGroup.SetActive (true);
				PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis> ().enabled = true;
			}
        } else if (GameStateManager.instance.getCurrentScene () == "MAP") {
            if (GameObject.Find ("PuzzleStartingUI")) {
                GameObject.Find ("PuzzleStartingUI").GetComponent<PuzzleStartUIManager> ().BTN_Modal.SetActive (false);
            } else {
                MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(false);
			    MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery> ().enabled = true;
				MapGUIControl.instance.Container_Modal.SetActive (false);
			}
        } else if (GameStateManager.instance.getCurrentScene () == "PUZZLE") {
            // PUZZLE has no fallback, and any other scene name goes straight to the close
            // animation.
            if (GameObject.Find ("PuzzleStartingUI")) {
                GameObject.Find ("PuzzleStartingUI").GetComponent<PuzzleStartUIManager> ().BTN_Modal.SetActive (false);
            }
        }
        iTween.ScaleTo (gameObject, iTween.Hash ("scale", new Vector3 (0, 0, 0), "time", 0.3f, "easetype", iTween.EaseType.easeInBack));
        Destroy (gameObject, 0.32f);
    }
}
