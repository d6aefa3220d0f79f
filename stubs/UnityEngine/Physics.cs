// Stand-in for the Unity engine (not Unity): colliders and bodies held as data, ray tests against mesh colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	public class BoxCollider2D : Component
	{
		public bool isTrigger;
		public Vector2 size = Vector2.one;
		public Vector2 center;
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126,
	}

	/// Held as data: nothing moves it.
	public class Rigidbody : Component
	{
		public RigidbodyConstraints constraints;
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
	}

	public class CharacterJoint : Component
	{
		public Rigidbody connectedBody;
		public float breakForce = float.PositiveInfinity;
		public Vector3 anchor;
		public Vector3 connectedAnchor;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			bool any = false;
			foreach (RaycastHit h in Hits(ray, maxDistance))
				if (!any || h.distance < hitInfo.distance) { hitInfo = h; any = true; }
			return any;
		}

		/// One hit per collider (its nearest), nearest collider first.
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
		{
			List<RaycastHit> hits = Hits(ray, maxDistance);
			// Sorted by distance in this stub; Unity gives RaycastAll's results in no defined
			// order.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		static List<RaycastHit> Hits(Ray ray, float maxDistance)
		{
			var hits = new List<RaycastHit>();
			foreach (GameObject go in Scene.objects.ToArray())
			{
				if (!go.activeInHierarchy || !go.inScene) continue;
				// Only MeshColliders are tested; in Unity, box, sphere, capsule and other
				// colliders are hit as well.
				foreach (Component c in go.components)
					if (c is MeshCollider mc && mc.enabled && mc.sharedMesh is not null && Test(ray, mc, maxDistance, out RaycastHit h))
						hits.Add(h);
			}
			return hits;
		}

		/// Möller–Trumbore against every triangle (both faces), vertices taken to world space.
		static bool Test(Ray ray, MeshCollider mc, float maxDistance, out RaycastHit best)
		{
			best = default;
			Mesh mesh = mc.sharedMesh;
			Vector3[] v = mesh.vertices;
			int[] tri = mesh.triangles;
			Vector2[] uv = mesh.uv;
			var w = new Vector3[v.Length];
			for (int i = 0; i < v.Length; i++) w[i] = mc.transform.TransformPoint(v[i]);
			double ox = ray.origin.x, oy = ray.origin.y, oz = ray.origin.z;
			double dx = ray.direction.x, dy = ray.direction.y, dz = ray.direction.z;
			bool any = false;
			for (int k = 0; k + 2 < tri.Length; k += 3)
			{
				Vector3 a = w[tri[k]], b = w[tri[k + 1]], c = w[tri[k + 2]];
				double e1x = b.x - a.x, e1y = b.y - a.y, e1z = b.z - a.z;
				double e2x = c.x - a.x, e2y = c.y - a.y, e2z = c.z - a.z;
				double px = dy * e2z - dz * e2y, py = dz * e2x - dx * e2z, pz = dx * e2y - dy * e2x;
				double det = e1x * px + e1y * py + e1z * pz;
				// Only triangles parallel to the ray are skipped, so back faces are hit; Unity's
				// default mesh raycasts ignore back faces.
				if (Math.Abs(det) < 1e-12) continue;
				double inv = 1.0 / det;
				double tx = ox - a.x, ty = oy - a.y, tz = oz - a.z;
				double u = (tx * px + ty * py + tz * pz) * inv;
				if (u < -1e-9 || u > 1 + 1e-9) continue;
				double qx = ty * e1z - tz * e1y, qy = tz * e1x - tx * e1z, qz = tx * e1y - ty * e1x;
				double vv = (dx * qx + dy * qy + dz * qz) * inv;
				if (vv < -1e-9 || u + vv > 1 + 1e-9) continue;
				double t = (e2x * qx + e2y * qy + e2z * qz) * inv;
				if (t < -1e-6 || t > maxDistance || any && t >= best.distance) continue;
				t = Math.Max(t, 0);
				Vector2 tc = default;
				if (uv.Length == v.Length)
					tc = uv[tri[k]] * (float)(1 - u - vv) + uv[tri[k + 1]] * (float)u + uv[tri[k + 2]] * (float)vv;
				best = new RaycastHit
				{
					point = ray.origin + ray.direction * (float)t,
					distance = (float)t,
					collider = mc,
					textureCoord = tc,
				};
				any = true;
			}
			return any;
		}
	}
}
