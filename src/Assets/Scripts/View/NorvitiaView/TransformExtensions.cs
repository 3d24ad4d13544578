using UnityEngine;

public static class TransformExtensions
{
	// Local z
	public static void SetZ(this Transform t, float z)
	{
		Vector3 position = t.localPosition;
		position.z = z;
		t.localPosition = position;
	}

	// Local y
	public static void SetY(this Transform t, float y)
	{
		Vector3 position = t.localPosition;
		position.y = y;
		t.localPosition = position;
	}

	// World z
	public static void SetGlobalZ(this Transform t, float z)
	{
		Vector3 position = t.position;
		position.z = z;
		t.position = position;
	}

	// Local x and y from the vector, local z kept
	public static void SetWithCurrentZ(this Transform t, Vector3 position)
	{
		t.localPosition = new Vector3(position.x, position.y, t.localPosition.z);
	}
}
