/*
 * Shares a message and an optional image through the platform's native share sheet and reports the
 * outcome through SharingCompleteCallback. On iOS it calls a native plugin function with the raw
 * bytes. On Android it writes the bytes to a file and passes that file's URI to a Java class.
 * Other platforms do nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using UnityEngine;

public class ShareController : MonoBehaviour
{
    public Action<bool> SharingCompleteCallback;

    static ShareController sharedInstance = null;

    [DllImport("__Internal")]
    private static extern void showShareView(string gameobjectName, string message, byte[] bytes, int width, int height, string gameObjectName);

	#region MonoBehaviour Functions
	// Use this for initialization
	void Awake()
    {
        // The first instance to wake becomes the shared one; later instances stay usable but are
        // never returned by SharedController.
        if (sharedInstance == null)
        {
            sharedInstance = this;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    #endregion

    void SharingComplete(string sharingDone)
    {
        // Only the exact string "true" counts as success. Any other value reports false, and
        // nothing happens when no callback is set.
        if (sharingDone.Equals("true"))
        {
            if (SharingCompleteCallback != null)
            {
                SharingCompleteCallback.Invoke(true);
            }
        }
        else
        {
            if(SharingCompleteCallback != null)
            {
                SharingCompleteCallback.Invoke(false);
            }
        }
    }

    public static ShareController SharedController()
    {
        return sharedInstance;
    }

    public void ShowView(string message, byte[] bytes = null, int width = 0, int height = 0)
    {

		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			showShareView (gameObject.name, message, bytes, width, height, gameObject.name);
		}
        else if (Application.platform == RuntimePlatform.Android)
        {
            // One fixed file name is reused, so each share overwrites the previous image.
            var filePath = Path.Combine(Application.persistentDataPath, "sharingImage.png");
            if (!File.Exists(filePath))
            {
                File.Create(filePath).Dispose();
            }

            // Without image bytes the file is emptied, so a text-only share opens the sheet with no
            // earlier image.
            File.WriteAllBytes(filePath, bytes ?? new byte[0]);
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + filePath);
            using (AndroidJavaClass jc = new AndroidJavaClass("com.ralvorix.sharelib.ShareController"))
            {
                AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
                jc.CallStatic("Share", message, uriObject, currentActivity, gameObject.name, filePath);
                // Dispose releases the Java references held on the Unity side once the share call
                // returns.
                currentActivity.Dispose();
                playerClass.Dispose();
            }
            uriObject.Dispose();
            uriClass.Dispose();
        }
	}
}
