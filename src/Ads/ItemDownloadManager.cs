/*
 * Fetches background images and card-front sets as textures. Each request builds its URL from the
 * asset bundle base plus the item's file path, then passes a file extension and two callbacks to
 * the inherited DownloadItem. On success the texture callback hands the texture and its item to
 * the options screen; on failure a popup is shown.
 */
using System;

public class ItemDownloadManager : DownloadManager
{
	public void DownloadBackground(BackgroundItem background)
	{
		if (background == null)
		{
			return;
		}
		this.DownloadItem(background, Globals.GetAssetBundleUrlConst() + background.GetFilePath(), ".jpg", null, this.OnFailedBackground, null, this.OnGetTextureBackground);
	}

	public void OnFailedBackground()
	{
		Globals.admin.popupMessageBehaviour.Show(Globals.textManager.GetText("background failed"), "cross", false, null);
	}

	public void OnGetTextureBackground(DownloadManagerItem dmi, UnityEngine.Texture2D t)
	{
		// The type check guards against download data of another kind, for which the cast below
		// would yield null.
		if (dmi != null && dmi.dataItem != null && dmi.dataItem is BackgroundItem)
		{
			Globals.admin.optionsBehaviour.SelectLoadedBackground(t, dmi.dataItem as BackgroundItem);
		}
	}

	public void DownloadCardFrontSet(CardFrontSetItem cardFrontSetItem)
	{
		if (cardFrontSetItem == null)
		{
			return;
		}
		this.DownloadItem(cardFrontSetItem, Globals.GetAssetBundleUrlConst() + cardFrontSetItem.GetFilePath(), ".png", null, this.OnFailedCardFrontSet, null, this.OnGetTextureCardFrontSet);
	}

	public void OnFailedCardFrontSet()
	{
		Globals.admin.popupMessageBehaviour.Show(Globals.textManager.GetText("background failed"), "cross", false, null);
	}

	public void OnGetTextureCardFrontSet(DownloadManagerItem dmi, UnityEngine.Texture2D t)
	{
		if (dmi != null && dmi.dataItem != null && dmi.dataItem is CardFrontSetItem)
		{
			Globals.admin.optionsBehaviour.SelectLoadedCardFrontSet(t, dmi.dataItem as CardFrontSetItem);
		}
	}
}
