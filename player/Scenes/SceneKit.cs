using UnityEngine;

// Builder helpers for the scenes made in code (what the editor's scene files hold).
public static class SceneKit {
	public static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f, float z = 0f) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static T Add<T>(GameObject parent, string name, float x = 0f, float y = 0f, float z = 0f) where T : Component {
		return Child(parent, name, x, y, z).AddComponent<T>();
	}

	// A button: child named after the method, BoxCollider + tk2dUIItem sending the method to target.
	public static tk2dUIItem Button(GameObject parent, GameObject target, string method, float x = 0f, float y = 0f, string sprite = null) {
		GameObject go = Child(parent, method, x, y);
		if (sprite != null) Sprite(go, sprite);
		go.AddComponent<BoxCollider>();
		tk2dUIItem item = go.AddComponent<tk2dUIItem>();
		item.sendMessageTarget = target;
		item.SendMessageOnClickMethodName = method;
		return item;
	}

	// A toggle: child named after the method, tk2dUIItem + tk2dUIToggleControl sending the method to target.
	public static tk2dUIToggleControl Toggle(GameObject parent, GameObject target, string method, float x = 0f, float y = 0f, string name = null) {
		GameObject go = Child(parent, name ?? method, x, y);
		go.AddComponent<BoxCollider>();
		go.AddComponent<tk2dUIItem>();
		tk2dUIToggleControl t = go.AddComponent<tk2dUIToggleControl>();
		t.sendMessageTarget = target;
		t.SendMessageOnToggleMethodName = method;
		return t;
	}

	public static tk2dTextMesh Text(GameObject go, string text = "") {
		tk2dTextMesh t = go.AddComponent<tk2dTextMesh>();
		t.text = text;
		return t;
	}

	public static tk2dTextMesh Text(GameObject parent, string name, float x, float y, string text = "") {
		return Text(Child(parent, name, x, y), text);
	}

	// A label whose text comes from TextManager through TextBehavior.
	public static tk2dTextMesh Label(GameObject parent, string name, string textId, float x = 0f, float y = 0f) {
		GameObject go = Child(parent, name, x, y);
		tk2dTextMesh t = Text(go);
		go.AddComponent<TextBehavior>().TextID = textId;
		return t;
	}

	public static tk2dSprite Sprite(GameObject go, string sprite) {
		tk2dSprite s = go.AddComponent<tk2dSprite>();
		if (sprite != null) s.SetSprite(sprite);
		return s;
	}

	public static tk2dSprite Sprite(GameObject parent, string name, string sprite, float x = 0f, float y = 0f, float z = 0f) {
		return Sprite(Child(parent, name, x, y, z), sprite);
	}

	public static tk2dSlicedSprite Sliced(GameObject parent, string name, string sprite, float x = 0f, float y = 0f, float z = 0f) {
		tk2dSlicedSprite s = Child(parent, name, x, y, z).AddComponent<tk2dSlicedSprite>();
		if (sprite != null) s.SetSprite(sprite);
		return s;
	}

	// KxGuiAnchor data: where the anchor puts the object on the screen in one orientation.
	public static KxGuiAnchorData Place(KxGuiAnchorData.AnchorHorizontal h, KxGuiAnchorData.AnchorVertical v, float x = 0f, float y = 0f) {
		KxGuiAnchorData d = new KxGuiAnchorData();
		d.anchorHorizontal = h;
		d.anchorVertical = v;
		d.anchorOffset = new Vector2(x, y);
		return d;
	}

	// A KxGuiAnchor with its landscape and portrait data (portrait: a copy of landscape when not given).
	public static KxGuiAnchor Anchor(GameObject go, KxGuiAnchorData landscape, KxGuiAnchorData portrait = null) {
		KxGuiAnchor a = go.AddComponent<KxGuiAnchor>();
		a.Landscape = landscape;
		a.Portrait = portrait ?? Place(landscape.anchorHorizontal, landscape.anchorVertical, landscape.anchorOffset.x, landscape.anchorOffset.y);
		return a;
	}
}
