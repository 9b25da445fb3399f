/*
 * Stand-in for Unity's physics, only what the game asks of it: Physics.Raycast gives the nearest
 * hit against every enabled collider (triggers included, as Unity's default), the triangles of a
 * MeshCollider's sharedMesh or a BoxCollider's box in their world pose; CharacterController.Move
 * moves axis by axis and stops at colliders that are not triggers, and reports isGrounded.
 */
using System;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>The nearest hit of the ray within maxDistance, in world space.</summary>
		internal virtual bool Raycast(Ray ray, float maxDistance, out RaycastHit hit) { hit = default(RaycastHit); return false; }
		/// <summary>Whether a world-space box overlaps this collider.</summary>
		internal virtual bool Overlaps(Vector3 min, Vector3 max) { return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit) {
			hit = default(RaycastHit);
			// Into the box's own space, where it is axis aligned.
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			Vector3 h = size * 0.5f;
			float tmin = 0, tmax = float.MaxValue;
			int axis = -1;
			float sign = 0;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-9f) {
					if (o[i] < -h[i] || o[i] > h[i]) return false;
					continue;
				}
				float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
				float s = -1;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			if (axis < 0) return false;
			Vector3 local = o + d * tmin + center;
			Vector3 world = transform.TransformPoint(local);
			float dist = Vector3.Distance(ray.origin, world);
			if (dist > maxDistance) return false;
			Vector3 n = Vector3.zero;
			n[axis] = sign;
			hit = new RaycastHit { point = world, normal = transform.TransformDirection(n).normalized, distance = dist, collider = this };
			return true;
		}

		internal override bool Overlaps(Vector3 min, Vector3 max) {
			Vector3 a = transform.TransformPoint(center - size * 0.5f), b = transform.TransformPoint(center + size * 0.5f);
			Vector3 bmin = Vector3.Min(a, b), bmax = Vector3.Max(a, b);
			return min.x < bmax.x && max.x > bmin.x && min.y < bmax.y && max.y > bmin.y && min.z < bmax.z && max.z > bmin.z;
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		// The mesh's vertices in world space and their bounds, kept while the mesh and the pose stay.
		Vector3[] worldVertices, cachedVertices;
		Vector3 cachedPosition, cachedScale, boundsMin, boundsMax;
		Quaternion cachedRotation;

		Vector3[] WorldVertices() {
			Vector3[] v = sharedMesh.vertices;
			Vector3 p = transform.position, s = transform.lossyScale;
			Quaternion r = transform.rotation;
			if (v != cachedVertices || p != cachedPosition || s != cachedScale || r != cachedRotation) {
				worldVertices = new Vector3[v.Length];
				boundsMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
				boundsMax = -boundsMin;
				for (int i = 0; i < v.Length; i++) {
					worldVertices[i] = transform.TransformPoint(v[i]);
					boundsMin = Vector3.Min(boundsMin, worldVertices[i]);
					boundsMax = Vector3.Max(boundsMax, worldVertices[i]);
				}
				cachedVertices = v; cachedPosition = p; cachedScale = s; cachedRotation = r;
			}
			return worldVertices;
		}

		/// <summary>Slab test of the ray against the mesh's world bounds.</summary>
		bool RayMeetsBounds(Ray ray, float maxDistance) {
			WorldVertices();
			float tmin = 0, tmax = maxDistance;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(ray.direction[i]) < 1e-9f) {
					if (ray.origin[i] < boundsMin[i] || ray.origin[i] > boundsMax[i]) return false;
					continue;
				}
				float t1 = (boundsMin[i] - ray.origin[i]) / ray.direction[i], t2 = (boundsMax[i] - ray.origin[i]) / ray.direction[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
				if (tmin > tmax) return false;
			}
			return true;
		}

		internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit) {
			hit = default(RaycastHit);
			if (sharedMesh == null || !RayMeetsBounds(ray, maxDistance)) return false;
			Vector3[] v = worldVertices;
			int[] t = sharedMesh.triangles;
			bool found = false;
			float best = maxDistance;
			for (int i = 0; i + 2 < t.Length; i += 3) {
				Vector3 a = v[t[i]], b = v[t[i + 1]], c = v[t[i + 2]];
				float dist;
				if (RayTriangle(ray, a, b, c, out dist) && dist <= best) {
					best = dist;
					Vector3 n = Vector3.Cross(b - a, c - a).normalized;
					if (Vector3.Dot(n, ray.direction) > 0) n = -n;
					hit = new RaycastHit { point = ray.GetPoint(dist), normal = n, distance = dist, collider = this };
					found = true;
				}
			}
			return found;
		}

		// Möller–Trumbore, both faces.
		static bool RayTriangle(Ray ray, Vector3 a, Vector3 b, Vector3 c, out float dist) {
			dist = 0;
			Vector3 e1 = b - a, e2 = c - a;
			Vector3 p = Vector3.Cross(ray.direction, e2);
			float det = Vector3.Dot(e1, p);
			if (Math.Abs(det) < 1e-9f) return false;
			Vector3 s = ray.origin - a;
			float u = Vector3.Dot(s, p) / det;
			if (u < 0 || u > 1) return false;
			Vector3 q = Vector3.Cross(s, e1);
			float w = Vector3.Dot(ray.direction, q) / det;
			if (w < 0 || u + w > 1) return false;
			dist = Vector3.Dot(e2, q) / det;
			return dist >= 0;
		}

		/// <summary>A triangle touches the box when their bounds overlap and its plane crosses the box.</summary>
		internal override bool Overlaps(Vector3 min, Vector3 max) {
			if (sharedMesh == null) return false;
			Vector3[] v = WorldVertices();
			if (!(min.x < boundsMax.x && max.x > boundsMin.x && min.y < boundsMax.y && max.y > boundsMin.y && min.z < boundsMax.z && max.z > boundsMin.z)) return false;
			int[] t = sharedMesh.triangles;
			Vector3 center = (min + max) * 0.5f, half = (max - min) * 0.5f;
			for (int i = 0; i + 2 < t.Length; i += 3) {
				Vector3 a = v[t[i]], b = v[t[i + 1]], c = v[t[i + 2]];
				Vector3 tmin = Vector3.Min(a, Vector3.Min(b, c)), tmax = Vector3.Max(a, Vector3.Max(b, c));
				if (!(min.x < tmax.x && max.x > tmin.x && min.y < tmax.y && max.y > tmin.y && min.z < tmax.z && max.z > tmin.z)) continue;
				Vector3 n = Vector3.Cross(b - a, c - a);
				float r = half.x * Math.Abs(n.x) + half.y * Math.Abs(n.y) + half.z * Math.Abs(n.z);
				if (Math.Abs(Vector3.Dot(n, center - a)) < r) return true;
			}
			return false;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType<Collider>()) {
				RaycastHit h;
				if (c.enabled && c.Raycast(ray, maxDistance, out h) && (!found || h.distance < hitInfo.distance)) {
					hitInfo = h;
					found = true;
				}
			}
			return found;
		}
	}

	/// <summary>An upright box of radius and height around center stands for Unity's capsule.</summary>
	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		public Vector3 center = Vector3.zero;
		// Unity's default.
		public float stepOffset = 0.3f;
		public bool isGrounded { get; private set; }

		public void Move(Vector3 motion) {
			isGrounded = false;
			Collider[] others = Object.FindObjectsOfType<Collider>();
			for (int axis = 0; axis < 3; axis++) {
				if (motion[axis] == 0) continue;
				Vector3 step = Vector3.zero;
				step[axis] = motion[axis];
				transform.position += step;
				if (Blocked(others)) {
					// An obstacle no higher than stepOffset is stepped onto.
					if (axis != 1 && stepOffset > 0) {
						transform.position += Vector3.up * stepOffset;
						if (!Blocked(others)) continue;
						transform.position -= Vector3.up * stepOffset;
					}
					transform.position -= step;
					// Closes the gap by halves so the controller comes to rest against the obstacle.
					float part = motion[axis];
					for (int i = 0; i < 8; i++) {
						part *= 0.5f;
						Vector3 s = Vector3.zero;
						s[axis] = part;
						transform.position += s;
						if (Blocked(others)) transform.position -= s;
					}
					if (axis == 1 && motion.y < 0) isGrounded = true;
				}
			}
		}

		bool Blocked(Collider[] others) {
			Vector3 c = transform.position + center;
			Vector3 half = new Vector3(radius, height * 0.5f, radius);
			Vector3 min = c - half, max = c + half;
			foreach (Collider other in others)
				if (other != this && other.enabled && !other.isTrigger && !(other is CharacterController) && other.Overlaps(min, max)) return true;
			return false;
		}
	}
}
