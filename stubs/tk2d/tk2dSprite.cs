// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite, tk2dSpriteDefinition), sprite collections
// (tk2dSpriteCollectionData) and tk2dSystem: a sprite keeps the name of its current sprite, colour and scale, and keeps a mesh
// (MeshFilter + Renderer) whose bounds are its size: 100x100 units for every sprite definition, the dimensions for a sliced sprite.
using UnityEngine;

[System.Serializable]
public class tk2dSpriteDefinition
{
	public string name;

	/// <summary>
	/// Every definition is 100x100 units here; in 2D Toolkit a definition's bounds come from that
	/// sprite's own data.
	/// </summary>
	public Bounds GetBounds() { return new Bounds(Vector3.zero, new Vector3(100f, 100f, 0f)); }
}

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
	tk2dSpriteDefinition definition = new tk2dSpriteDefinition();
	Vector3 meshScale = Vector3.one;

	public Vector3 scale { get { return meshScale; } set { meshScale = value; Build(); } }
	public tk2dSpriteDefinition CurrentSprite { get { return definition; } }
	public Transform transK { get { return transform; } }

	public void SetSprite(string spriteName)
	{
		definition = new tk2dSpriteDefinition { name = spriteName };
		Build();
	}

	void Awake() { Build(); }

	protected virtual Vector3 Size { get { return definition.GetBounds().size; } }

	protected void Build() { SetMesh(this, new Bounds(Vector3.zero, Vector3.Scale(Size, meshScale))); }

	/// Gives the object a mesh of these bounds (as tk2d's MeshFilter and MeshRenderer), for Renderer.bounds and collider fitting.
	internal static void SetMesh(Component c, Bounds bounds)
	{
		MeshFilter filter = c.GetComponent<MeshFilter>();
		if (filter == null) filter = c.gameObject.AddComponent<MeshFilter>();
		if (c.GetComponent<Renderer>() == null) c.gameObject.AddComponent<Renderer>();
		filter.sharedMesh = new Mesh { bounds = bounds };
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	Vector2 size = new Vector2(100f, 100f);

	public Vector2 dimensions { get { return size; } set { size = value; Build(); } }

	protected override Vector3 Size { get { return size; } }
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public Material[] materialInsts = { new Material(Shader.Find("tk2d/BlendVertexColor")) };

	/// The collection for the current platform: there is one set of atlases here, so it is this one.
	public tk2dSpriteCollectionData inst { get { return this; } }
}

public class tk2dSystem
{
	/// Which atlas size the collections load ("1x", "2x").
	public static string CurrentPlatform { get; set; } = "";
}
