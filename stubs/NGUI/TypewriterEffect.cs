// Working replacement for NGUI's TypewriterEffect and EventDelegate: reveals the label's text over the engine clock.
// The label keeps its whole text; shownText is the part typed so far.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;
	readonly Action mCall;

	public EventDelegate() { }
	public EventDelegate(Action call) { mCall = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	public void Execute()
	{
		if (mCall != null) { mCall(); return; }
		if (target == null) return;
		MethodInfo m = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
		if (m != null) m.Invoke(target, null);
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list != null) foreach (EventDelegate d in list.ToArray()) d.Execute();
	}
}

[RequireComponent(typeof(UILabel))]
public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	bool mActive;
	float mStartTime;

	public bool isActive { get { return mActive; } }

	string FullText { get { UILabel label = GetComponent<UILabel>(); return label != null ? label.text : ""; } }

	/// <summary>The characters of the label's text typed so far.</summary>
	public string shownText
	{
		get
		{
			string full = FullText;
			if (!mActive) return full;
			int n = Mathf.Clamp(Mathf.FloorToInt((Time.realtimeSinceStartup - mStartTime) * charsPerSecond), 0, full.Length);
			return full.Substring(0, n);
		}
	}

	// Enabling it (again) starts typing the label's text from the beginning.
	void OnEnable()
	{
		mActive = true;
		mStartTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		if (mActive && shownText.Length >= FullText.Length) Finish();
	}

	/// <summary>Shows the whole text at once and raises onFinished.</summary>
	public void Finish()
	{
		if (!mActive) return;
		mActive = false;
		EventDelegate.Execute(onFinished);
	}
}
