using System;
using System.Reflection;
using SimpleJSON;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>Each test starts from an empty engine: no objects, clock at 0, no scenes or prefabs registered.</summary>
	public abstract class EngineTest : IDisposable
	{
		/// <summary>A new device: English, its billing new, its random numbers repeatable.</summary>
		protected EngineTest() { Host.Reset(); AndroidInAppPurchaseManager.ResetForTest(); Application.systemLanguage = SystemLanguage.English; UnityEngine.Random.InitState(1); }
		public virtual void Dispose() { Host.Reset(); }

		/// <summary>The scene's part: a GameObject with the component, its unset serialized fields filled with
		/// child objects named after the fields (and their components), then activated (Awake, OnEnable).</summary>
		protected static T Make<T>(string name = null, Action<T> setup = null) where T : Component
		{
			var go = new GameObject(name ?? typeof(T).Name);
			go.SetActive(false);
			T c = go.AddComponent<T>();
			Fill(c);
			setup?.Invoke(c);
			go.SetActive(true);
			return c;
		}

		protected static void Fill(Component c)
		{
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || (f.Attributes & FieldAttributes.NotSerialized) != 0 || f.GetValue(c) != null) continue;
					if (f.FieldType == typeof(GameObject)) f.SetValue(c, Child(c, f.Name));
					else if (f.FieldType == typeof(Transform)) f.SetValue(c, Child(c, f.Name).transform);
					else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.FieldType.Assembly != c.GetType().Assembly)
						f.SetValue(c, Child(c, f.Name).AddComponent(f.FieldType));
				}
		}

		protected static GameObject Child(Component parent, string name)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		/// <summary>The game as the player starts it: the server stand-in, the player's scenes and the first scene's
		/// managers, a device that remembers the member (whose record the test sets: past the map tutorial unless it
		/// says), the loading screen's start button; the game loads the map scene through the player's builder. A new
		/// device remembers no member: the start button registers one as the game does.</summary>
		protected static string EnterMap(Action<JSONObject> record = null, bool newDevice = false)
		{
			AppConfig.ServerURL = GameServer.Start();
			Scenes.Register();
			Scenes.BuildManagers();
			string no = null;
			if (newDevice) GameStateManager.instance.deleteAll();
			else
			{
				no = GameServer.AddMember();
				GameServer.Member(no)["tutorial"] = JSON.Parse("99");
				record?.Invoke(GameServer.Member(no));
				GameStateManager.instance.setJoyMemberID(SecurityUtility.EncryptData(no));
			}
			UnityEngine.SceneManagement.SceneManager.LoadScene("postLoading");
			Host.Run(0.5f);
			LoadingManager.instance.checkStartGame();
			for (int i = 0; i < 300 && Host.CurrentScene != "mainMapSelect"; i++) Host.Tick(Host.FrameTime);
			Host.Tick(Host.FrameTime);
			return no ?? GameStateManager.instance.getKakaoUserID();
		}

		protected static MapGUIControl Map { get { return MapGUIControl.instance; } }
		protected static UniflowGallery Gallery { get { return Map.UniFlowGalleryObj.GetComponent<UniflowGallery>(); } }

		protected static JSONNode N(int v) { return JSON.Parse(v.ToString()); }

		protected static void AssertNoScriptErrors()
		{
			Xunit.Assert.True(Host.Errors.Count == 0, Host.Errors.Count == 0 ? "" : Host.Errors[0].ToString());
		}
	}
}
