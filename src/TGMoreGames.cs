/*
 * Shows a promotional panel whose images and button links can be replaced by files downloaded from
 * a remote server. Start loads cached JPGs from persistentDataPath onto the images. On platforms
 * other than WebGL it then fetches a version number, and when that number is 0 or differs from the
 * stored one it downloads the config and every image again. Each finished image is saved to disk
 * and UpdateImages runs again. A slot shows a downloaded image only if its link line is non-empty.
 * ShowMoreGames instantiates the panel from Resources and hides the banner ad; CloseMoreGames
 * destroys it and shows the banner again.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;

public class TGMoreGames : MonoBehaviour
{
	private static GameObject moreGamesCanvas = null;

	private static bool moreGamesShowing = false;
	
	public Image[] images;
	// The sprites made from downloaded files, destroyed with their textures when replaced.
	private Sprite[] loadedSprites;
	
	private string dataPath;
	
	private string mainURL = "http://moregames.studio.example/";
	private string versionURL = "version.txt";
	private string configURL = "config.txt";

    /// <summary>
    /// Index i ties images[i] to the cached file imagesURL[i] and to the link buttonsURL[i].
    /// </summary>
    private string[] imagesURL = new string[] { "Featured-BIG.jpg", "Featured-MEDIUM-LEFT.jpg", "Featured-MEDIUM-RIGHT.jpg", "Featured-SMALL-LEFT.jpg", "Featured-SMALL-CENTER.jpg", "Featured-SMALL-RIGHT.jpg", "Featured-ICON-1.jpg", "Featured-ICON-2.jpg", "Featured-ICON-3.jpg", "Featured-ICON-4.jpg", "Featured-ICON-5.jpg", "Featured-PELBETEC-LOGO.jpg", "Featured-LOADING.jpg", "Featured-BANNER.jpg" };
    private string[] buttonsURL = new string[] { "http://www.studio.example" , "http://www.studio.example", "http://www.studio.example", "http://www.studio.example", "http://www.studio.example", "http://www.studio.example", "http://www.studio.example", "http://www.studio.example", "http://www.studio.example", "http://www.studio.example", "http://www.studio.example", "http://www.studio.example" };

    private string platformURL;

	/// <summary>
	/// OpenURL opens only absolute URLs whose scheme, lowercased, is in this list.
	/// </summary>
	private static readonly string[] openableSchemes = new string[] { "http", "https", "market", "itms-apps", "macappstore", "mailto" };
		
	void Start ()
	{
		dataPath = Application.persistentDataPath;
        platformURL = TGBuildConfig.BUILD_PLATFORM.ToString().ToLower() + "/";

        moreGamesShowing = true;
		// One slot per known file, so a slot's previously created sprite can be found and
		// destroyed when it is replaced.
		loadedSprites = new Sprite[imagesURL.Length];
		
		UpdateImages();

		if (TGBuildConfig.BUILD_PLATFORM != TGPlatformTarget.HTML5_WebGL)
		{
			StartCoroutine(CheckNewImagesVersion());
		}
	}

	void UpdateImages()
	{
		if (images == null || images.Length == 0)
		{
			return;
		}
		
		string configFile = PlayerPrefs.GetString("TGMOREGAMES_CONFIG");

		if (configFile != null && configFile.Length > 0)
		{
			// A saved config replaces the default link list, one link per line.
			buttonsURL = configFile.Split('\n');
		}

		for (int i = 0; i < images.Length; i++)
		{
			if (buttonsURL[i] != null && buttonsURL[i].Length > 0)
			{		
				string filePath	= dataPath + "/" + imagesURL[i];
				if (File.Exists(filePath))
				{
					byte[] imgData = File.ReadAllBytes(filePath);
		
					if (imgData != null && imgData.Length > 0)
					{
						// The starting size comes from the current sprite, but LoadImage resizes
						// the texture to the decoded image. The pivot (0.5, 1) anchors the sprite
						// at its top centre.
						Texture2D tex	= new Texture2D(images[i].sprite.texture.width, images[i].sprite.texture.height, TextureFormat.RGB24, true);
						tex.LoadImage(imgData);
						images[i].sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 1f));			
						// Only sprites this component created are destroyed; the original sprite
						// from the prefab is never in loadedSprites.
						if (loadedSprites[i] != null)
						{
							Destroy(loadedSprites[i].texture);
							Destroy(loadedSprites[i]);
						}
						loadedSprites[i] = images[i].sprite;
					}
				}
			}
		}
	}
 
	IEnumerator CheckNewImagesVersion()
	{
		WWW www = new WWW(mainURL + platformURL + versionURL);
		yield return www;
		
		int version = 0;
		// An empty or non-numeric reply leaves version at 0, which always counts as new, so
		// content is downloaded again on every Start until a non-zero version is served.
		int.TryParse(www.text.Trim(), out version);

		if (version == 0 || version != PlayerPrefs.GetInt("TGMOREGAMES_VERSION"))
		{
			PlayerPrefs.SetInt("TGMOREGAMES_VERSION", version);
			PlayerPrefs.Save();

			// The config and images download in parallel. Each finished image calls UpdateImages,
			// which reads the config from PlayerPrefs, so links apply from whichever refresh
			// follows the config being stored.
			StartCoroutine(DownloadConfigFile());

            for (int i = 0; i < imagesURL.Length; i++)
            {
				StartCoroutine(DownloadImage(mainURL + platformURL + imagesURL[i], imagesURL[i], i));
            }
        }
	}

	IEnumerator DownloadConfigFile()
	{
		WWW www = new WWW(mainURL + platformURL + configURL);
		yield return www;
		
		string configFile = www.text.Trim();

		// Accepted only with exactly 12 lines, the length of the default link list; any other
		// reply keeps the previous config.
		if (configFile.Split('\n').Length == 12)
		{		
			PlayerPrefs.SetString("TGMOREGAMES_CONFIG", configFile);
		}
	}
 
	IEnumerator DownloadImage(string imgURL, string name, int index)
	{
		WWW www = new WWW(imgURL);
		yield return www;

		// Any error other than a 404 resets the stored version to 0, so every download is retried
		// on the next Start. A 404 is taken as a file the server does not provide, and the version
		// is kept.
		if (www.error != null && !www.error.Contains("404"))
		{
			PlayerPrefs.SetInt("TGMOREGAMES_VERSION", 0);
			PlayerPrefs.Save();
		}
		else if (www.error == null)
		{
			// Re-encoded as JPG at quality 85 under the same name UpdateImages reads from.
			File.WriteAllBytes(dataPath + "/" + name, www.texture.EncodeToJPG(85));

			if (name.ToLower().Contains("banner"))
			{
				// The banner file is also handed to the ad system once it is saved.
				TGTools.Ads.LoadAdFromSavedJPG();	
			}

			UpdateImages();
		}
	}

	void Update ()
	{
	
		// Escape also arrives as the Android back key, so back closes the panel while it is
		// showing.
		if (Input.GetKeyDown(KeyCode.Escape) && moreGamesShowing)
		{
			CloseMoreGames();
		}
	}

	public void CloseMoreGames()
	{
		moreGamesShowing = false;
		TGTools.Ads.ShowBanner();

		if (moreGamesCanvas == null)
		{
			// A panel that was not opened through ShowMoreGames leaves the static null, so its own
			// root object is taken instead.
			moreGamesCanvas = this.gameObject.transform.root.gameObject;
		}

		DestroyImmediate(moreGamesCanvas);
		// Cleared so the next ShowMoreGames starts from a fresh instance.
		moreGamesCanvas = null;
		System.GC.Collect ();
	}

	public static void ShowMoreGames()
	{
		moreGamesCanvas = Instantiate(Resources.Load("TGMoreGames", typeof(GameObject))) as GameObject;

		TGTools.Ads.HideBanner();
		moreGamesShowing = true;
	}

	public void OpenURL(int index)
	{
		if (index >= 0 && index < buttonsURL.Length && buttonsURL[index] != null)
		{
			string url = buttonsURL[index].Trim();
			System.Uri uri;
			if (System.Uri.TryCreate(url, System.UriKind.Absolute, out uri) && System.Array.IndexOf(openableSchemes, uri.Scheme.ToLowerInvariant()) >= 0)
			{
				Application.OpenURL(url);
			}
		}
	}
}
