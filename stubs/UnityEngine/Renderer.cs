// Stand-in for UnityEngine.Renderer, MeshFilter and Mesh (Unity engine): a mesh keeps only its bounds; a renderer's bounds are
// the world box around its object's MeshFilter mesh (a point at the object's position when it has none).
namespace UnityEngine
{
	public class Mesh : Object
	{
		public Bounds bounds;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Renderer : Component
	{
		public Bounds bounds
		{
			get
			{
				Mesh mesh = GetComponent<MeshFilter>()?.sharedMesh;
				if (mesh == null) return new Bounds(transform.position, Vector3.zero);
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 c = mesh.bounds.center, e = mesh.bounds.extents, min = m.MultiplyPoint(c - e), max = min;
				for (int i = 1; i < 8; i++)
				{
					Vector3 p = m.MultiplyPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
					min = Vector3.Min(min, p);
					max = Vector3.Max(max, p);
				}
				var b = new Bounds();
				b.SetMinMax(min, max);
				return b;
			}
		}
	}
}
