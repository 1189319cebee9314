// Stand-in for the Unity engine: the base object, its name, identity and destruction.
namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public string name
		{
			get { return this is Component c ? c.gameObject.name : _name; }
			set { if (this is Component c) c.gameObject.name = value; else _name = value; }
		}

		/// <summary>
		/// Gives only the name; Unity appends the type, as in "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name; }

		static bool Alive(Object o) { return (object)o != null && !o.destroyed; }

		public static implicit operator bool(Object o) { return Alive(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool la = Alive(a), lb = Alive(b);
			return la && lb ? ReferenceEquals(a, b) : la == lb;
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>
		/// Destroys at once here; Unity's Destroy waits until the end of the current frame.
		/// </summary>
		public static void Destroy(Object o) { DestroyImmediate(o); }

		public static void DestroyImmediate(Object o, bool allowDestroyingAssets) { DestroyImmediate(o); }

		public static void DestroyImmediate(Object o)
		{
			if (!Alive(o)) return;
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform) DestroyImmediate(child.gameObject);
				foreach (Component c in go.components.ToArray())
					if (!(c is Transform)) DestroyImmediate(c);
				go.transform.Detach();
				go.components.Clear();
				Engine.components.Remove(go.transform);
				go.transform.destroyed = true;
				Engine.objects.Remove(go);
			}
			else if (o is Component c)
			{
				if (c is Transform) return;
				GameObject owner = c.gameObject;
				if (c.awoken && c is Behaviour b && b.enabled && owner.activeInHierarchy) Engine.Invoke(c, "OnDisable");
				if (c.awoken) Engine.Invoke(c, "OnDestroy");
				owner.components.Remove(c);
				Engine.components.Remove(c);
			}
			o.destroyed = true;
		}
	}
}
