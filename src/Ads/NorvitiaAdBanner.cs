/*
 * Shows a promotional banner described by a small text file. ProcessTextFile reads a promo id, a
 * link and an image address, skips promos already clicked, and picks a language-specific image if
 * one is listed. It then loads the image from a local cache or downloads it. A downloaded image is
 * cached under the persistent data path and set on the banner material, which marks the banner
 * ready. Clicking logs an analytics event, records the promo id in player prefs and opens the
 * link.
 */
using System;
using System.Collections;
using System.IO;

using UnityEngine;

public class NorvitiaAdBanner : MonoBehaviour
{
	public Material MaterialBannerAd;

	/// <summary>
	/// Set only once a texture has been applied to the banner material, and cleared after a click.
	/// </summary>
	[HideInInspector]
	public bool IsReady;

	/// <summary>
	/// Player prefs key holding every clicked promo id, each preceded by a pipe.
	/// </summary>
	public const string KEY_ALREADYCLICKED = "BannerAlreadyClicked";

	private WWW downloadingFile;

	[HideInInspector]
	public string PromoId = string.Empty;

	private string openUrl = string.Empty;

	private string imageUrl = string.Empty;

	public void ButtonClickedAd()
	{
		Globals.admin.AnalyticsLogEvent("Banner Ad Clicked", this.PromoId.Trim());
		// Recording the click before opening the link keeps ProcessTextFile from loading this
		// promo again.
		this.SetClicked();
		Application.OpenURL(this.openUrl);
	}

	public void SetClicked()
	{
		string clickedIds = PlayerPrefs.GetString(KEY_ALREADYCLICKED);
		clickedIds = clickedIds + "|" + this.PromoId;
		PlayerPrefs.SetString(KEY_ALREADYCLICKED, clickedIds);
		this.IsReady = false;
	}

	public void ProcessTextFile(string text)
	{
		// When kulKar is set, Mac App Store and Windows Universal builds show no banner.
		if (Globals.options.kulKar)
		{
			if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore)
			{
				return;
			}
			if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsUniversal)
			{
				return;
			}
		}
		string[] lines = text.Split(new string[]
		{
			"\n"
		}, StringSplitOptions.None);
		// An upper bound of 2 means at least three lines: id, link and image address.
		if (lines.GetUpperBound(0) >= 2)
		{
			string clickedIds = PlayerPrefs.GetString(KEY_ALREADYCLICKED);
			this.PromoId = lines[0].ToLower();
			// A substring test on the pipe-joined clicked list, so a clicked id hides this promo.
			if (!clickedIds.Contains(this.PromoId))
			{
				this.openUrl = lines[1];
				this.imageUrl = lines[2];
				// Extra lines that mention the language replace the image address, and a later
				// match wins. A "de=" prefix is cut, so with language "de" the line
				// "de=banner_de.jpg" yields "banner_de.jpg"; a line that matches without the
				// prefix is used whole.
				if (lines.GetUpperBound(0) >= 3 && !string.IsNullOrEmpty(Globals.options.language))
				{
					for (int i = 3; i < lines.GetUpperBound(0) + 1; i++)
					{
						if (lines[i].ToLower().Contains(Globals.options.language.ToLower()))
						{
							int at = lines[i].ToLower().IndexOf(Globals.options.language.ToLower() + "=");
							this.imageUrl = (at < 0) ? lines[i] : lines[i].Remove(at, Globals.options.language.Length + 1);
						}
					}
				}
				if (!string.IsNullOrEmpty(this.imageUrl))
				{
					string cachedPath = this.GetCachedPath(this.imageUrl);
					if (File.Exists(cachedPath))
					{
						byte[] data = File.ReadAllBytes(cachedPath);
						// LoadImage replaces the 1x1 placeholder size with the decoded image's
						// size.
						Texture2D texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
						texture.LoadImage(data);
						this.ProcessImageFile(texture);
					}
					else
					{
						// Two coroutines: one starts the request, the other polls it once a second
						// until it is done.
						base.StartCoroutine(this.DownloadFile(this.imageUrl));
						base.StartCoroutine(this.WaitForDownloadImage());
					}
				}
			}
		}
	}

	private void ProcessImageFile(Texture2D image)
	{
		if (this.MaterialBannerAd != null)
		{
			this.MaterialBannerAd.mainTexture = image;
			this.IsReady = true;
		}
	}

	private IEnumerator DownloadFile(string file)
	{
		this.downloadingFile = new WWW(Globals.GetHttpsUrl(file));
		yield return this.downloadingFile;
	}

	private IEnumerator WaitForDownloadImage()
	{
		bool finished = false;
		while (!finished)
		{
			if (this.downloadingFile != null)
			{
				yield return new WaitForSeconds(1f);
				if (this.downloadingFile != null)
				{
					if (this.downloadingFile.isDone)
					{
						string errorString = this.downloadingFile.error;
						// Texture and bytes are read before Dispose, since the request is released
						// right after.
						Texture2D textureNonReadable = string.IsNullOrEmpty(errorString) ? this.downloadingFile.textureNonReadable : null;
						byte[] bytes = string.IsNullOrEmpty(errorString) ? this.downloadingFile.bytes : null;
						finished = true;
						this.downloadingFile.Dispose();
						this.downloadingFile = null;
						if (errorString == null && textureNonReadable != null)
						{
							string cachedPath = this.GetCachedPath(this.imageUrl);
							Directory.CreateDirectory(Path.GetDirectoryName(cachedPath));
							try
							{
								File.WriteAllBytes(cachedPath, bytes);
							}
							catch (Exception)
							{
							}
							bytes = null;
							this.ProcessImageFile(textureNonReadable);
						}
					}
				}
			}
		}
	}

	private string GetCachedPath(string URL)
	{
		// Cache location: the persistent data folder plus the file name Globals.ExtractWwwFilename
		// derives from the URL.
		return Application.persistentDataPath + "/" + Globals.ExtractWwwFilename(URL);
	}
}
