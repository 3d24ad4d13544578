// Stand-in for UnityEngine.TextAnchor (Unity engine): where a text is anchored; tk2dTextMesh.anchor uses it.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
