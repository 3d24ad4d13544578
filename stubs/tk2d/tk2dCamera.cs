// Stand-in for tk2dCamera and tk2dCameraResolutionOverride (2D Toolkit): one world unit per native-resolution pixel; the screen's
// extents in world units follow Screen, the native resolution and the first override's auto-scale mode; UpdateCameraMatrix sizes the Camera.
using System;
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	static tk2dCamera inst;

	public static tk2dCamera Instance { get { return inst; } }

	public int nativeResolutionWidth = 960, nativeResolutionHeight = 640;
	public tk2dCameraResolutionOverride[] resolutionOverride = { new tk2dCameraResolutionOverride() };

	void Awake()
	{
		inst = this;
		UpdateCameraMatrix();
	}

	/// The visible area in world units, centred on the camera.
	public Rect ScreenExtents
	{
		get
		{
			tk2dCameraResolutionOverride o = resolutionOverride[0];
			float s = o.autoScaleMode == tk2dCameraResolutionOverride.AutoScaleMode.FitHeight ? (float)Screen.height / nativeResolutionHeight
				: o.autoScaleMode == tk2dCameraResolutionOverride.AutoScaleMode.FitWidth ? (float)Screen.width / nativeResolutionWidth : o.scale;
			float w = Screen.width / s, h = Screen.height / s;
			return new Rect(-w / 2f, -h / 2f, w, h);
		}
	}

	public void UpdateCameraMatrix()
	{
		Camera cam = GetComponent<Camera>();
		if (cam != null) cam.orthographicSize = ScreenExtents.height / 2f;
	}
}

[Serializable]
public class tk2dCameraResolutionOverride
{
	public enum AutoScaleMode { None, FitWidth, FitHeight }

	public AutoScaleMode autoScaleMode = AutoScaleMode.None;
	public float scale = 1f;
}
