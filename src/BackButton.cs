/*
 * Loads the scene at build index 1 when the object is clicked.
 */
using UnityEngine;
using Holoville.HOTween;

public class BackButton : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    void OnMouseDown()
    {
        Application.LoadLevel(1);
    }
}
