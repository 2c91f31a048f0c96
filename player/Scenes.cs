// The scenes' part that Unity's scene and prefab files hold: the objects of the first scene, the
// "postLoading" scene and the prefabs they open, each with its serialized fields set.
using System;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	// The scenes the start reaches; each builds its own prefabs.
	public static void Register()
	{
		Host.RegisterScene("postLoading", BuildPostLoading);
		Scene("mainMapSelect", MapScene.Build);
		Scene("myPlanet", () => PlanetScene.Build(true));
		Scene("friendPlanet", () => PlanetScene.Build(false));
		Scene("puzzlePlay", () => PuzzleScene.Build(false));
		Scene("puzzleGuestPlay", () => PuzzleScene.Build(true));
		PuzzleScene.RegisterPieces();
	}

	// A scene whose builder makes its own prefabs (Windows' shared ones too).
	static void Scene(string name, Action build)
	{
		Host.RegisterScene(name, () => { Windows.NewScene(); build(); });
	}

	// The first scene: the persistent managers, then the logo.
	public static void BuildFirstScene()
	{
		BuildManagers();
		Make<LogoManager>("LogoManager", UIRoot(), l => l.LogoCubeBG.SetActive(false));
	}

	public static void BuildManagers()
	{
		Make<GameStateManager>("GameStateManager");
		Make<SceneCallManager>("SceneCallManager", null, null, s => {
			s.loadingGUI = Prefab<SceneResumeManager>("loadingGUI", r => r.UI_NetworkCheck.SetActive(false)).gameObject;
			// The no-connection popup keeps the prefab's id (100): its text, and its close restarts from the loading screen.
			s.popupNoConnect = Prefab<PopUpCommon>("PopUp_NoConnect", p => p.popupID = 100).gameObject;
		});
		Make<ServerDataManager>("ServerDataManager");
		Make<FacebookManager>("FacebookManager");
		Make<SoundManager>("SoundManager");
		Make<LevelMusicManager>("LevelMusicManager");
		Make<FGLManager>("FGLManager");
		Make<GPaymnetManager>("GPaymnetManager");
	}

	// The loading screen: LoadingManager with its labels, buttons, logos and popups.
	public static void BuildPostLoading()
	{
		LoadingManager loading = Make<LoadingManager>("LoadingManager", UIRoot(), l => {
			l.GameLogo = Children(l, "GameLogo", 2);
			l.UI_CheckTerms.SetActive(false);
			l.UI_CheckPrivacy.SetActive(false);
			l.UIProcessing.SetActive(false);
		}, l => {
			l.popupGameUpdate = Prefab<PopUpGameUpdate>("PopUp_GameUpdate", p => p.LB_Cancel = null).gameObject;
			l.popupGameUpdateYN = Prefab<PopUpGameUpdate>("PopUp_GameUpdateYN").gameObject;
			l.popupSystemMaintenance = Prefab<PopUpMaintenance>("PopUp_Maintenance").gameObject;
			l.popupGameAgree = Prefab<PopUpCommon>("PopUp_GameAgree").gameObject;
		});
		// The agreement notice's own text (no popupID), in the language LoadingManager.Awake has just chosen.
		loading.popupGameAgree.GetComponent<PopUpCommon>().LB_Desc.text = Language.Get("MSG_GAMEAGREE");
	}

	public static Transform UIRoot()
	{
		return new GameObject("UI Root", typeof(UIPanel)).transform;
	}

	// A scene object: the component on a new object, its prefab fields set, its other unset fields filled
	// with child objects named after them, then setup, then the object is activated (Awake, OnEnable).
	public static T Make<T>(string name, Transform parent = null, Action<T> setup = null, Action<T> prefabs = null) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.SetParent(parent, false);
		T c = go.AddComponent<T>();
		if (prefabs != null) prefabs(c);
		Fill(c);
		if (setup != null) setup(c);
		go.SetActive(true);
		return c;
	}

	// A prefab: the same, kept outside the scene until it is instantiated.
	public static T Prefab<T>(string name, Action<T> setup = null, Action<T> prefabs = null) where T : Component
	{
		T c = Host.NewPrefab(name).AddComponent<T>();
		if (prefabs != null) prefabs(c);
		Fill(c);
		if (setup != null) setup(c);
		return c;
	}

	public static GameObject[] Children(Component parent, string name, int count)
	{
		GameObject[] list = new GameObject[count];
		for (int i = 0; i < count; i++) list[i] = Child(parent, name + i);
		return list;
	}

	public static T[] Children<T>(Component parent, string name, int count) where T : Component
	{
		T[] list = new T[count];
		for (int i = 0; i < count; i++) list[i] = Child(parent, name + i).AddComponent<T>();
		return list;
	}

	// The named array fields, each of count child objects (or their components) named after the field.
	public static void Arrays(Component c, int count, params string[] fields)
	{
		foreach (string name in fields)
		{
			FieldInfo f = c.GetType().GetField(name);
			Type e = f.FieldType.GetElementType();
			Array a = Array.CreateInstance(e, count);
			for (int i = 0; i < count; i++)
			{
				GameObject go = Child(c, name + i);
				a.SetValue(e == typeof(GameObject) ? (object)go : go.AddComponent(e), i);
			}
			f.SetValue(c, a);
		}
	}

	public static GameObject Child(Component parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	// Unset GameObject, Transform and engine or package component fields get a child of that name; unset
	// arrays are empty, as Unity's serialized arrays are.
	public static void Fill(Component c)
	{
		for (Type t = c.GetType(); t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsNotSerialized || f.GetValue(c) != null) continue;
				if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType == typeof(GameObject)) f.SetValue(c, Child(c, f.Name));
				else if (f.FieldType == typeof(Transform)) f.SetValue(c, Child(c, f.Name).transform);
				else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.FieldType.Assembly != c.GetType().Assembly)
					f.SetValue(c, Child(c, f.Name).AddComponent(f.FieldType));
			}
	}
}
