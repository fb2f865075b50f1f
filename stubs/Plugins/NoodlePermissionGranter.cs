// Stand-in for the NoodlePermissionGranter Android plug-in (a device stand-in). The answer to a
// permission request comes on a later frame from a setting, the NOODLE_PERMISSION environment
// variable: granted (the default), denied or forever_denied.
using System;
using UnityEngine;

public static class NoodlePermissionGranter
{
	public enum NoodleAndroidPermission { WRITE_EXTERNAL_STORAGE, CAMERA }

	public static Action<bool, string> PermissionRequestCallback;

	public static void GrantPermission(NoodleAndroidPermission permission)
	{
		string answer = Environment.GetEnvironmentVariable("NOODLE_PERMISSION") ?? "granted";
		Console.WriteLine("NoodlePermissionGranter: asks for " + permission);
		Engine.Schedule(0, () =>
		{
			if (PermissionRequestCallback == null)
				return;
			if (answer == "forever_denied")
				PermissionRequestCallback(false, "PERMISSION_FOREVER_DENIED");
			else if (answer == "denied")
				PermissionRequestCallback(false, "PERMISSION_DENIED");
			else
				PermissionRequestCallback(true, "PERMISSION_GRANTED");
		});
	}
}
