/*
 * Keeps the Facebook SDK initialized and reports an app activation at startup and on every resume,
 * initializing first whenever the SDK is not ready yet.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FBTracker : MonoBehaviour
{
    void Awake()
    {
      
        
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            //Handle FB.Init
            FB.Init(() =>
            {
                FB.ActivateApp();
            });
        }
               
       // Survives scene loads so OnApplicationPause keeps reporting resumes for the whole session.
       DontDestroyOnLoad(gameObject);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            //app resume
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                //Handle FB.Init
                FB.Init(() =>
                {
                    FB.ActivateApp();
                });
            }
        }
    }
}
