using UnityEngine;

// SceneLoad as the editor's scene file holds it: the camera, LoadAdmin with its platform prefabs, LoadAdminCode with the loading sprite.
public static class SceneLoad {
	public static void Build() {
		GameObject cam = SceneKit.Child(null, "Main Camera", 0f, 0f, -10f);
		Camera camera = cam.AddComponent<Camera>();
		tk2dCamera tk2d = cam.AddComponent<tk2dCamera>();

		GameObject go = SceneKit.Child(null, "LoadAdmin");
		LoadAdmin loadAdmin = go.AddComponent<LoadAdmin>();
		loadAdmin.cameraGame = camera;
		loadAdmin.tk2dCameraGame = tk2d;
		loadAdmin.prefabPlatformAmazon = Platform("PlatformAmazon", false);
		loadAdmin.prefabPlatformGooglePlay = Platform("PlatformGooglePlay", false);
		loadAdmin.prefabPlatformiOS = Platform("PlatformiOS", true);
		loadAdmin.prefabPlatformMacAppStore = Platform("PlatformMacAppStore", true);
		loadAdmin.prefabPlatformWindowsUniversal = Platform("PlatformWindowsUniversal", false);
		loadAdmin.prefabPlatformWeb = Platform("PlatformWeb", false);
		loadAdmin.prefabPlatformPc = Platform("PlatformPc", false);

		LoadAdminCode code = go.AddComponent<LoadAdminCode>();
		GameObject sprite = SceneKit.Sprite(null, "SpriteLoad", "loading").gameObject;
		EngineLoop.MakePrefab(sprite);
		code.PrefabSpriteLoad = sprite;
		GameObject anchor = SceneKit.Child(null, "AnchorLoad");
		SceneKit.Anchor(anchor, SceneKit.Place(KxGuiAnchorData.AnchorHorizontal.Center, KxGuiAnchorData.AnchorVertical.Middle));
		code.TransformAnchor = anchor.transform;
	}

	// A platform prefab: the object that NorvitiaPlatform instantiates and keeps (DontDestroyOnLoad) for that build.
	static GameObject Platform(string name, bool iCloud) {
		GameObject go = new GameObject(name);
		if (iCloud) go.AddComponent<NorvitiaiCloudEvents>();
		EngineLoop.MakePrefab(go);
		return go;
	}
}
