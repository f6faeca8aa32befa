// Stand-in for the Unity engine: box colliders, raycasts, overlap queries and trigger messages.
// Not Unity's code; written from the game's calls. Boxes are oriented boxes in world space.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		protected internal override void OnAttached()
		{
			Physics.colliders.Add(this);
		}

		protected internal override void OnDestroyed()
		{
			Physics.colliders.Remove(this);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		internal static readonly List<Collider> colliders = new List<Collider>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// An oriented box: world centre, unit axes and half extents along them.
		struct Box
		{
			public Vector3 c;
			public Vector3[] u;
			public float[] e;
		}

		static bool Live(Collider col)
		{
			return col != null && col.enabled && col.gameObject.activeInHierarchy && !col.gameObject.isPrefab;
		}

		static bool InMask(Collider col, int layerMask)
		{
			return (layerMask & (1 << col.gameObject.layer)) != 0;
		}

		// False for a box with no volume (a zero scale or size).
		static bool BoxOf(Collider col, out Box box)
		{
			BoxCollider bc = (BoxCollider)col;
			Matrix4x4 m = col.transform.localToWorldMatrix;
			box = new Box { c = m.MultiplyPoint3x4(bc.center), u = new Vector3[3], e = new float[3] };
			Vector3[] halves = { new Vector3(bc.size.x * 0.5f, 0, 0), new Vector3(0, bc.size.y * 0.5f, 0), new Vector3(0, 0, bc.size.z * 0.5f) };
			for (int i = 0; i < 3; i++)
			{
				Vector3 a = m.MultiplyVector(halves[i]);
				box.e[i] = a.magnitude;
				if (box.e[i] < 1e-6f)
					return false;
				box.u[i] = a / box.e[i];
			}
			return true;
		}

		// Slab test; distance along the unit direction where the ray enters the box, or -1.
		// A ray that starts inside the box does not hit it.
		static float RayBox(Vector3 origin, Vector3 dir, Box b)
		{
			double tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
			Vector3 p = b.c - origin;
			for (int i = 0; i < 3; i++)
			{
				double pp = Vector3.Dot(b.u[i], p), dd = Vector3.Dot(b.u[i], dir);
				if (Math.Abs(dd) < 1e-9)
				{
					if (Math.Abs(pp) > b.e[i])
						return -1;
					continue;
				}
				double t1 = (pp - b.e[i]) / dd, t2 = (pp + b.e[i]) / dd;
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			return tmin >= 0 && tmin <= tmax ? (float)tmin : -1;
		}

		// Separating-axis test of two oriented boxes (world axes first, as a quick reject).
		static bool Overlap(Box a, Box b)
		{
			Vector3 t = b.c - a.c;
			bool Separated(Vector3 l)
			{
				float r = 0;
				for (int i = 0; i < 3; i++)
					r += a.e[i] * Mathf.Abs(Vector3.Dot(a.u[i], l)) + b.e[i] * Mathf.Abs(Vector3.Dot(b.u[i], l));
				return Mathf.Abs(Vector3.Dot(t, l)) > r;
			}
			if (Separated(Vector3.right) || Separated(Vector3.up) || Separated(Vector3.forward))
				return false;
			for (int i = 0; i < 3; i++)
				if (Separated(a.u[i]) || Separated(b.u[i]))
					return false;
			for (int i = 0; i < 3; i++)
				for (int j = 0; j < 3; j++)
				{
					Vector3 l = Vector3.Cross(a.u[i], b.u[j]);
					if (l.sqrMagnitude > 1e-6f && Separated(l))
						return false;
				}
			return true;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			float best = float.PositiveInfinity;
			foreach (Collider col in colliders)
			{
				if (!Live(col) || !InMask(col, layerMask) || !BoxOf(col, out Box b))
					continue;
				float d = RayBox(origin, dir, b);
				if (d >= 0 && d <= maxDistance && d < best)
				{
					best = d;
					hitInfo = new RaycastHit { point = origin + dir * d, collider = col };
				}
			}
			return hitInfo.collider != null;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
		}

		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = -1)
		{
			Box q = new Box
			{
				c = center,
				u = new[] { orientation * Vector3.right, orientation * Vector3.up, orientation * Vector3.forward },
				e = new[] { halfExtents.x, halfExtents.y, halfExtents.z }
			};
			List<Collider> found = new List<Collider>();
			foreach (Collider col in colliders)
				if (Live(col) && InMask(col, layerMask) && BoxOf(col, out Box b) && Overlap(q, b))
					found.Add(col);
			return found.ToArray();
		}

		// Called by the host once per frame: sends OnTriggerEnter / OnTriggerExit to both objects
		// when two live colliders, one of them a trigger, start or stop overlapping. A collider that
		// is disabled, deactivated or destroyed counts as no longer overlapping.
		internal static void Step()
		{
			List<Collider> live = new List<Collider>();
			List<Box> boxes = new List<Box>();
			foreach (Collider col in colliders)
				if (Live(col) && BoxOf(col, out Box b))
				{
					live.Add(col);
					boxes.Add(b);
				}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
					if ((live[i].isTrigger || live[j].isTrigger) && Overlap(boxes[i], boxes[j]))
						now.Add((live[i], live[j]));
			List<(Collider, Collider)> exits = new List<(Collider, Collider)>();
			foreach (var pair in touching)
				if (!now.Contains(pair))
					exits.Add(pair);
			List<(Collider, Collider)> enters = new List<(Collider, Collider)>();
			foreach (var pair in now)
				if (!touching.Contains(pair))
					enters.Add(pair);
			touching.Clear();
			touching.UnionWith(now);
			foreach (var (a, b) in exits)
				Send("OnTriggerExit", a, b);
			foreach (var (a, b) in enters)
				Send("OnTriggerEnter", a, b);
		}

		// Destroyed or inactive objects run no scripts, so only the other side hears of it.
		static void Send(string message, Collider a, Collider b)
		{
			if (a != null && a.gameObject.activeInHierarchy)
				a.gameObject.SendMessage(message, b);
			if (b != null && b.gameObject.activeInHierarchy)
				b.gameObject.SendMessage(message, a);
		}

		internal static void Clear()
		{
			colliders.Clear();
			touching.Clear();
		}
	}
}
