// Engine stand-in (plain): Unity's Object with its null rule, Instantiate, Destroy, DontDestroyOnLoad and FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Objects carry an instance id and a destroyed flag that makes == and the bool conversion
	/// treat them as null. Instantiate deep-copies a GameObject hierarchy through a map from
	/// originals to copies. It then copies fields by reflection, so references inside the copied
	/// hierarchy point at the copies while references outside it stay shared. Destroy, scene
	/// lookups and activation go through Host.
	/// </summary>
	public enum HideFlags { None = 0, HideInHierarchy = 1, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int nextId;
		readonly int instanceId = ++nextId;
		string objectName = "";
		internal bool destroyed;
		public HideFlags hideFlags;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public int GetInstanceID() { return instanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return (an || bn) ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { Object other = o as Object; return ReferenceEquals(this, o) || (o == null || other != null) && this == other; }
		public override int GetHashCode() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null, false); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, null, false); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, new Pose(position, rotation), false); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, new Pose(position, rotation), false); }
		public static Object Instantiate(Object original) { return Clone(original, null, null, false); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, new Pose(position, rotation), false); }
		public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, null, false); }

		internal struct Pose { public Vector3 position; public Quaternion rotation; public Pose(Vector3 p, Quaternion r) { position = p; rotation = r; } }

		static Object Clone(Object original, Transform parent, Pose? pose, bool keep)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceGo == null) return CloneAsset(original);
			var map = new Dictionary<Object, Object>();
			GameObject copy = GameObject.CloneHierarchy(sourceGo, map);
			copy.name = sourceGo.name + "(Clone)";
			if (parent != null) copy.transform.SetParent(parent, false);
			if (pose.HasValue) { copy.transform.position = pose.Value.position; copy.transform.rotation = pose.Value.rotation; }
			else if (parent == null) { copy.transform.localPosition = sourceGo.transform.localPosition; copy.transform.localRotation = sourceGo.transform.localRotation; }
			foreach (var pair in map) CopyFields(pair.Key, pair.Value, map);
			Host.Activate(copy);
			return map[original];
		}

		static Object CloneAsset(Object original)
		{
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<Object, Object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] CopiedFields(Type t)
		{
			FieldInfo[] result;
			if (fieldCache.TryGetValue(t, out result)) return result;
			var list = new List<FieldInfo>();
			bool engineType = t.Assembly == typeof(Object).Assembly;
			for (Type c = t; c != null && c != typeof(MonoBehaviour) && c != typeof(Behaviour) && c != typeof(Component) && c != typeof(Object) && c != typeof(object); c = c.BaseType)
			{
				bool engine = c.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly) continue;
					if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
				}
			}
			result = list.ToArray();
			fieldCache[t] = result;
			return result;
		}

		internal static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			if (from is Transform || from is GameObject) return;
			foreach (FieldInfo f in CopiedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || depth > 8) return value;
			Object o = value as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : value; }
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType && t.Namespace == "UnityEngine") return value;
			if (value is Array)
			{
				var a = (Array)((Array)value).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)value) l.Add(CopyValue(e, map, depth + 1));
				return l;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsValueType && t.GetConstructor(Type.EmptyTypes) != null && t.Assembly != typeof(object).Assembly)
			{
				object c = Activator.CreateInstance(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly) f.SetValue(c, CopyValue(f.GetValue(value), map, depth + 1));
				return c;
			}
			// Values of other types, such as dictionaries or classes without [Serializable], are
			// handed over as the same reference, so clone and original share them; Unity does not
			// serialize these and leaves the clone its own initial value.
			return value;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Host.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Host.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Marks the root even when given a child object; Unity only accepts root objects here
			// and warns otherwise.
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Host.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			}
			return found.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
	}
}
