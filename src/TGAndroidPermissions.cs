/*
 * Holds the game at a permission screen on split-binary Android builds until write access to
 * external storage is granted, and then loads LoadingScene. Other builds skip straight to loading.
 * The plugin's callback chooses the next dialog: the ask dialog after an ordinary denial, or the
 * open-settings dialog after a permanent denial. OpenSettings opens the app's system settings page
 * and asks again one second later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TGAndroidPermissions : MonoBehaviour
{
	public GameObject askPermissionDialog;
	public GameObject openSettingsDialog;
	public GameObject warning;
	// Use this for initialization
	void Start ()
	{
		if(TGBuildConfig.SPLIT_ANDROID_BINARY)
		{
			// Subscribe before asking so the result callback isn't missed.
			NoodlePermissionGranter.PermissionRequestCallback += PermissionRequestCallback;
			AskPermission();
		}
		else
		{
			CloseDialogAndStartLoading();
		}
	}
	
	void CloseDialogAndStartLoading()
	{
		warning.SetActive(false);
		
		askPermissionDialog.SetActive(false);
		openSettingsDialog.SetActive(false);
		
		SceneManager.LoadScene("LoadingScene");
	}

	public void PermissionRequestCallback(bool status, string message)
	{
		Debug.Log("PermissionRequestCallback: " + message);
		
		if (!status)
		{
			// After a permanent denial the system no longer prompts, so the player is pointed to
			// settings instead.
			if(message == "PERMISSION_FOREVER_DENIED")
			{
				askPermissionDialog.SetActive(false);
				openSettingsDialog.SetActive(true);
			}
			else
			{
				askPermissionDialog.SetActive(true);
				openSettingsDialog.SetActive(false);
			}
			
			warning.SetActive(true);

		}
		else
		{
			CloseDialogAndStartLoading();
		}
	}
	
	public void AskPermission()
	{
		if(TGBuildConfig.SPLIT_ANDROID_BINARY)
		{
			warning.SetActive(true);
			NoodlePermissionGranter.GrantPermission(NoodlePermissionGranter.NoodleAndroidPermission.WRITE_EXTERNAL_STORAGE);
		}
	}

	public void OpenSettings()
	{
		if(TGBuildConfig.SPLIT_ANDROID_BINARY)
		{
			try 
			{
				using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						string packageName = currentActivity.Call<string>("getPackageName");
						using (AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"))
						{
							using (AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromParts", "package", packageName, null))
							{
								using (AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", "android.settings.APPLICATION_DETAILS_SETTINGS", uriObject))
								{
									intentObject.Call<AndroidJavaObject>("addCategory", "android.intent.category.DEFAULT");
									intentObject.Call<AndroidJavaObject>("setFlags", 0x10000000);
									currentActivity.Call("startActivity", intentObject);
									
									// Asks again one second after the settings page opens, while
									// the app may be in the background. The callback then shows
									// the matching dialog.
									Invoke("AskPermission", 1);
								}
							}
						}
					}
				}
			}
			catch (System.Exception e) {
				Debug.LogException(e);
			}
		}
	}
}
