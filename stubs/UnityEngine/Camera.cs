// Stand-in for UnityEngine.Camera (Unity engine): an orthographic camera filling the screen; pixelWidth/pixelHeight follow Screen,
// ScreenToWorldPoint maps pixels to world units through orthographicSize (half the view height) around the camera's position.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float u = 2f * orthographicSize / pixelHeight;
			return transform.position + new Vector3((p.x - pixelWidth / 2f) * u, (p.y - pixelHeight / 2f) * u, p.z);
		}
	}
}
