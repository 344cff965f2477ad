// Stand-in for the Unity engine's renderers, meshes, colliders and rigidbodies. Nothing is drawn or simulated:
// a renderer keeps its materials and has the bounds of its mesh (a unit box unless set), a collider has the
// bounds of its shape, and a rigidbody keeps its state and lies at rest.
using System;
using System.Linq;

namespace UnityEngine
{
	static class BoundsUtil
	{
		internal static Bounds ToWorld(Transform t, Bounds local)
		{
			Vector3 mn = local.min, mx = local.max;
			Bounds b = new Bounds(t.TransformPoint(local.center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(t.TransformPoint(new Vector3((i & 1) == 0 ? mn.x : mx.x, (i & 2) == 0 ? mn.y : mx.y, (i & 4) == 0 ? mn.z : mx.z)));
			return b;
		}
	}

	public class Renderer : Component
	{
		bool enabledValue = true;
		Material[] mats = new Material[0];
		public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);

		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }

		public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
		// Like Unity, reading material gives this renderer its own copy.
		public Material material
		{
			get
			{
				if (mats.Length == 0 || mats[0] == null)
					return null;
				if (!ownMaterial)
				{
					mats = mats.ToArray();
					mats[0] = new Material(mats[0]) { name = mats[0].name + " (Instance)" };
					ownMaterial = true;
				}
				return mats[0];
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}
		[NonSerialized] bool ownMaterial;

		public virtual Bounds bounds { get { return BoundsUtil.ToWorld(transform, LocalBounds()); } }
		internal virtual Bounds LocalBounds()
		{
			MeshFilter f = GetComponent<MeshFilter>();
			return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : localBounds;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		internal override Bounds LocalBounds() { return sharedMesh != null ? sharedMesh.bounds : localBounds; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		Bounds? explicitBounds;

		public Bounds bounds
		{
			get
			{
				// An empty mesh reports a unit box here, where Unity reports zero size. Once
				// bounds is set, later vertex changes no longer move it, while Unity recalculates
				// bounds when vertices are assigned.
				if (explicitBounds.HasValue || vertices.Length == 0)
					return explicitBounds ?? new Bounds(Vector3.zero, Vector3.one);
				Bounds b = new Bounds(vertices[0], Vector3.zero);
				foreach (Vector3 v in vertices)
					b.Encapsulate(v);
				return b;
			}
			set { explicitBounds = value; }
		}
		public int subMeshCount = 1;
		/// <summary>
		/// Both flags are ignored here, so vertices go in untransformed. Unity applies each
		/// instance's transform when useMatrices is true.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices) { CombineMeshes(combine); }
		public void CombineMeshes(CombineInstance[] combine)
		{
			vertices = combine.Where(c => c.mesh != null).SelectMany(c => c.mesh.vertices).ToArray();
			uv = combine.Where(c => c.mesh != null).SelectMany(c => c.mesh.uv).ToArray();
		}
	}

	public class PhysicMaterial : Object
	{
	}

	public class Collider : Component
	{
		bool enabledValue = true;
		public bool isTrigger;

		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
		}
		public Bounds bounds { get { return BoundsUtil.ToWorld(transform, LocalBounds()); } }
		internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.one); }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float d;
			// Tests only the world axis-aligned box around the shape, not Unity's exact shape, and
			// fills in no hit point or normal.
			if (!bounds.IntersectRay(ray, out d) || d > distance)
				return false;
			hitInfo = new RaycastHit { collider = this, distance = d };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }
		internal override Bounds LocalBounds() { return new Bounds(center, size); }
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
	}
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	/// <summary>No rigid-body simulation here: forces are kept as the velocity they would give, the body does not move.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool isKinematic, useGravity = true;
		public float mass = 1f;
		public RigidbodyConstraints constraints;
		public RigidbodyInterpolation interpolation;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic)
				return;
			// The Force and Acceleration modes leave velocity unchanged here, while Unity applies
			// them over the physics step.
			if (mode == ForceMode.VelocityChange)
				velocity += force;
			else if (mode == ForceMode.Impulse)
				velocity += force / mass;
		}
		public void AddTorque(float x, float y, float z, ForceMode mode) { AddTorque(new Vector3(x, y, z), mode); }
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (isKinematic)
				return;
			if (mode == ForceMode.VelocityChange)
				angularVelocity += torque;
		}
	}
}
