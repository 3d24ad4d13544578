// Stand-in for UnityEngine.Transform (Unity engine): parent/children, local and world position, rotation and scale through the parent chain, matrices.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Quaternion rot = Quaternion.identity;

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation
		{
			get => rot;
			set { float m = Mathf.Sqrt(value.x * value.x + value.y * value.y + value.z * value.z + value.w * value.w); rot = m < 1e-5f ? Quaternion.identity : new Quaternion(value.x / m, value.y / m, value.z / m, value.w / m); }
		}
		public Vector3 localEulerAngles { get => rot.eulerAngles; set => rot = Quaternion.Euler(value); }
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Quaternion rotation
		{
			get => parentT == null ? rot : parentT.rotation * rot;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 position
		{
			get => parentT == null ? localPosition : parentT.localToWorldMatrix.MultiplyPoint3x4(localPosition);
			set => localPosition = parentT == null ? value : parentT.worldToLocalMatrix.MultiplyPoint3x4(value);
		}
		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

		public Matrix4x4 localToWorldMatrix
		{
			get { var m = Matrix4x4.TRS(localPosition, rot, localScale); return parentT == null ? m : parentT.localToWorldMatrix * m; }
		}
		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				Vector3 s = localScale;
				var m = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1 / s.x, 1 / s.y, 1 / s.z))
					* Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(rot), Vector3.one) * Matrix4x4.TRS(-localPosition, Quaternion.identity, Vector3.one);
				return parentT == null ? m : m * parentT.worldToLocalMatrix;
			}
		}

		public void Rotate(Vector3 eulers) => localRotation = rot * Quaternion.Euler(eulers);

		public Transform parent { get => parentT; set => SetParent(value, true); }
		internal Transform root => parentT == null ? this : parentT.root;

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (p == parentT) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool was = go.activeInHierarchy;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(ws.x / ps.x, ws.y / ps.y, ws.z / ps.z);
			}
			if (was != go.activeInHierarchy) EngineLoop.ActiveChanged(go, !was);
		}

		public int childCount => children.Count;
		/// <summary>
		/// An index outside 0 to childCount - 1 throws ArgumentOutOfRangeException from the list in
		/// this stub, while Unity throws a UnityException saying the transform child is out of
		/// bounds.
		/// </summary>
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		/// Child by name or "a/b" path (inactive ones too).
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (var part in n.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.children) if (c.go.name == part) { next = c; break; }
				if ((t = next) == null) return null;
			}
			return t;
		}
	}
}
