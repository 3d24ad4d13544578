using UnityEngine;

public class BackgroundItem : MonoBehaviour {
	public const string FOLDER = "backgrounds/";

	public string Background; // Background name, as Options.background keeps it
	public bool IsDownloadable; // Comes from the asset address, not built in
	public tk2dBaseSprite SpritePreview;
	public tk2dBaseSprite SpriteSelected;
	public tk2dBaseSprite SpriteDownload; // Shown while a downloadable background is not cached yet

	public void Init() {
		SpritePreview.SetSprite("thumb-" + Background.ToLower());
	}

	// Path under the asset address
	public string GetFilePath() {
		return FOLDER + Background + ".jpg";
	}

	public bool IsFileCached() {
		return DownloadManager.IsCached(DownloadManager.GetCachedPath(Globals.GetAssetBundleUrlConst() + GetFilePath()));
	}

	public void CheckShow() {
		SpriteSelected.gameObject.SetActive(Globals.admin.optionsBehaviour.CurrentBackgroundItem == this);
		SpriteDownload.gameObject.SetActive(IsDownloadable && !IsFileCached());
	}

	public void ButtonClick() {
		Globals.admin.optionsBehaviour.SelectedBackground(this);
	}
}
