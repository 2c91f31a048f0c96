// Working replacement for iTweenEvent (iTween's named tween component): GetEvent finds the component of that
// name; Play runs its iTween method (type, e.g. "MoveBy") with its Hash-style values; Stop stops the object's iTweens.
using System;
using System.Collections;
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
	public string tweenName = "";
	/// <summary>The iTween method name: ValueTo, MoveTo, MoveBy, RotateTo, RotateBy, ScaleTo, ScaleBy, PunchScale, ShakeRotation.</summary>
	public string type = "MoveTo";
	/// <summary>The arguments, as iTween.Hash makes them (lower-case keys).</summary>
	public Hashtable values = new Hashtable();

	public static iTweenEvent GetEvent(GameObject obj, string name)
	{
		foreach (iTweenEvent e in obj.GetComponents<iTweenEvent>()) if (e.tweenName == name) return e;
		throw new ArgumentException("No iTweenEvent named " + name + " on " + obj.name);
	}

	public void Play() { iTween.Launch(gameObject, type.ToLowerInvariant(), values); }
	public void Stop() { iTween.Stop(gameObject); }
}
