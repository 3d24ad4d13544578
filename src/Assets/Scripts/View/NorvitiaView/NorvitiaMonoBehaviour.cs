using UnityEngine;

public class NorvitiaMonoBehaviour : MonoBehaviour
{
	private Transform cachedTransform = null;

	// Our own transform, looked up once
	public Transform trans
	{
		get
		{
			if (cachedTransform == null)
			{
				cachedTransform = transform;
			}
			return cachedTransform;
		}
	}
}
