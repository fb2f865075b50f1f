/*
 * Schedules and cancels Android local notifications through a static Java class reached by
 * AndroidJavaClass. On start, a stored flag chooses between rescheduling a weekly reminder and
 * setting the flag to 1.
 */
using UnityEngine;

public class TGLocalNotification : MonoBehaviour
{
	private string fullClassName = "net.agasper.unitynotification.UnityNotificationManager";
	private static int WEEKLY_NOTIFICATION = 4657;
	private string unityClass = "com.unity3d.player.UnityPlayerNativeActivity";

	#region Unity's Methods ------------

	// Use this for initialization
	void Start()
	{
		if (PlayerPrefs.GetInt("WEEKLY_NOTIFICATION") == 3)
		{
			// Cancelling the id first and then scheduling 604800 s (7 days) ahead restarts the
			// weekly reminder on each start.
			CancelNotification(WEEKLY_NOTIFICATION);
			SendNotification(WEEKLY_NOTIFICATION, 604800, "Are you ready to FUN? Come back and play NOW!");
		}
		else
		{
			PlayerPrefs.SetInt("WEEKLY_NOTIFICATION", 1);
		}
	}

	#endregion

	public void SendNotification(int id, long seconds, string message)
	{
		Color32 mc = new Color32(255, 68, 68, 255);
		bool playSound = true;
		bool playVibrate = true;
		bool useLED = true;
		string smallIcon = "app_icon";

		AndroidJavaClass javaClass = new AndroidJavaClass(fullClassName);
		if (javaClass != null)
		{
			// The delay goes in milliseconds (604800 s becomes 604800000), and the colour is
			// packed as RGB: 255*65536 + 68*256 + 68 = 16729156.
			javaClass.CallStatic("SetNotification",
								 id,
								 unityClass,
								 seconds * 1000,
								 Application.productName,
								 message,
								 message,
								 playSound ? 1 : 0,
								 playVibrate ? 1 : 0,
								 useLED ? 1 : 0,
								 smallIcon,
								 "notify_icon_small",
								 mc.r * 65536 + mc.g * 256 + mc.b);
		}
	}


	public void CancelNotification(int id)
	{
		AndroidJavaClass javaClass = new AndroidJavaClass(fullClassName);
		if (javaClass != null)
		{
			javaClass.CallStatic("CancelNotification", id);
		}
	}

}
