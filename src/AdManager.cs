/*
 * Wraps the Heyzap ad SDK for the game on iOS and Android. Init starts the SDK, installs the two
 * display listeners and prefetches an interstitial and a rewarded video. From then on, the SDK
 * reports each ad through state strings. The interstitial listener pauses gameplay when
 * duringGamePlay is set, mutes background audio, and undoes both on hide. It also shows the first
 * interstitial once when Controller.canPlayStartingAd allows it. The rewarded listener raises
 * RewardedVideoSeenComplete when a video finishes. On other platforms nothing is shown, and the
 * availability and show queries report success so reward flows can still be tested.
 */
using UnityEngine;
using Heyzap;



public static class AdManager {

    /// <summary>
    /// Parameterless callback type used for the reward-completion event.
    /// </summary>
    public delegate void AdManagerDelegate();

    //Managing the Hyazap Listeners
	static string heyzapPublisherId = "YOUR_HEYZAP_PUBLISHER_ID";


    /// <summary>
    /// Holds at most one handler in practice, because RegisterRewardVideoCompletion assigns rather
    /// than adds.
    /// </summary>
    public static event AdManagerDelegate RewardedVideoSeenComplete;
	
	/// <summary>
	/// Both listener fields are static initializers, so they already hold their delegates when this
	/// runs. Controller.isProVersion must be set before this, because CacheInterstial reads it.
	/// </summary>
	public static void Init() {

		//call this at the start of the app		
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			HeyzapAds.Start(heyzapPublisherId,HeyzapAds.FLAG_NO_OPTIONS); 
			
			HZIncentivizedAd.SetDisplayListener(listener);
			HZInterstitialAd.SetDisplayListener(interstialListener);
		}

		// These two calls run on every platform; each one checks the platform itself.
		CacheInterstial();
		CacheRewardedVideo();
	}

	/// <summary>
	/// Each callback compares adState against several fixed strings, and adTag is ignored. Only one
	/// branch matches per call.
	/// </summary>
	static HZInterstitialAd.AdDisplayListener interstialListener = delegate(string adState, string adTag) { 
		if(adState.Equals("show")) {

			//handle the game pausing 
			//-on interstial ad show
			if(AdManager.duringGamePlay) {
				// Cleared at once, so only the first ad after gameplay resumes pauses the game
				// until a caller sets the flag to true again.
				AdManager.duringGamePlay = false;
				if(GameController.SharedController()) {					
					GameController.SharedController().ResetJoystick();
					GameController.SharedController().PauseGame(true);
					// Set only when a controller exists, so the matching hide branch resumes only
					// a pause this listener caused.
					AdManager.pausedByAd = true;
				}
			}

			if(GameController.SharedController() && GameController.SharedController().soundManager) {
				GameController.SharedController().soundManager.MuteBackgroundSource(true);
			}
		}
		
		if(adState.Equals("hide")) {
			if(GameController.SharedController()) {
				// Only an ad that paused the game on show unpauses it on hide.
				if(AdManager.pausedByAd) {
					AdManager.pausedByAd = false;
					GameController.SharedController().PauseGame(false);
				}
				GameController.SharedController().soundManager.MuteBackgroundSource(false);
			}
		}
		
		
		if(adState.Equals("click")) {
		}
		
		if(adState.Equals("failed")) {
			Debug.Log("ad failed state= " +adState);

		}
		
		if(adState.Equals("available")) {
			Debug.Log("ad fetched= " +adState);

			
			// The first "available" after start shows the ad and clears the flag. Later fetches,
			// including the one ShowInterstial starts, do not auto-show.
			if(Controller.canPlayStartingAd) {
            ShowInterstial();
            Controller.canPlayStartingAd = false;
        }
		}
		
        if(adState.Equals("fetched_failed")) {
			Debug.Log("ad fetch failed state= " +adState);

		}
			
		if(adState.Equals("audio_starting")) { 
			//The interstitial audio is about to start playing. If you
			//paused any background music playing in your game, this is your
			//opportunity to resume it. Note that this will only get called
			//if the audio for the ad will actually play (e.g. not in the
			//case that there is no internet connection).
		} 
		
		if(adState.Equals("audio_finished")) { 
			//The interstitial audio has finished playing.
		}
	}; 
	
	/// <summary>
	/// Mutes background audio for the rewarded video while it is on screen and restores it on hide.
	/// </summary>
	static HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag) { 

		if(adState.Equals("show")) {
			if(GameController.SharedController()) {
				GameController.SharedController().soundManager.MuteBackgroundSource(true);
			}
		}
		
		if(adState.Equals("hide")) {
			if(GameController.SharedController()) {
				GameController.SharedController().soundManager.MuteBackgroundSource(false);
			}
		}
		
		
		if(adState.Equals("click")) {
		}
		
		if(adState.Equals("failed")) {
			Debug.Log ("heyzap failed to load");
		}
		
		if(adState.Equals("available")) {
		}
		
		if(adState.Equals("fetched_failed")) {
			Debug.Log ("heyzap fetching failed");
		}
		
		// Fires only when the whole video was watched; a partial view leaves the reward event
		// untouched.
		if(adState.Equals("incentivized_result_complete")) { 
			if(RewardedVideoSeenComplete != null) {
            RewardedVideoSeenComplete();
			}
		} 
		
		if(adState.Equals("incentivized_result_incomplete")) { 
			//user watched partially,do nothing.
		} 
	}; 

    public static void RegisterCallbacks(string name)
    {
        if (Application.platform == RuntimePlatform.Android)
        {        
            
        }
    }

    public static void UnRegisterCallbacks()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
           
        }
    }
	
	/// <summary>
	/// Drops any earlier handler first, so only the last registered handler receives the reward.
	/// Passing null simply clears it.
	/// </summary>
	public static void RegisterRewardVideoCompletion(AdManagerDelegate del) {
		UnRegisterRewardVideoCompletion();
		RewardedVideoSeenComplete = del;
	}
	
	public static void UnRegisterRewardVideoCompletion() {
		if(RewardedVideoSeenComplete != null) {
			RewardedVideoSeenComplete = null;
		}
	}
	
	public static void ShowMoreApps() {
		
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            Debug.Log("Chartboost Show More Apps");          
        }
    }

	/// <summary>
	/// Has the side effect of starting a fetch when no video is ready, so asking again later may
	/// return true.
	/// </summary>
	public static bool IsRewardedVideoAvailable()
	{
        //only send true for non supported platforms
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            bool isVidAvail = HZIncentivizedAd.IsAvailable();
            if (!isVidAvail)
            {
                CacheRewardedVideo();
            }
            return isVidAvail;
        }
        
		return true;
	}
	
	
	/// <summary>
	/// Refetches right after showing. CacheRewardedVideo fetches only if nothing is cached, so this
	/// does not queue duplicates.
	/// </summary>
	public static bool ShowRewardedVideo()
	{
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (IsRewardedVideoAvailable())
            {
                HZIncentivizedAd.Show();
                CacheRewardedVideo();
                return true;
            }
            return false;
        }
        else
        {
            return true;
        }
	}
	
	public static void CacheRewardedVideo()
	{
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            //cache every time you show
            if (!HZIncentivizedAd.IsAvailable())
            {
                HZIncentivizedAd.Fetch();
            }
        }        
	}
	
	/// <summary>
	/// Pro users never have interstitials fetched, so IsInterstitialAvailable stays false for them
	/// on mobile.
	/// </summary>
	static void CacheInterstial() {
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			if(!Controller.isProVersion) {
				HZInterstitialAd.Fetch();
			}
		}
	}
	
	/// <summary>
	/// Nothing in this class sets this to true. Callers set it before an ad may appear mid-game,
	/// and the show handler clears it.
	/// </summary>
	public static bool duringGamePlay = false;
	static bool pausedByAd = false;
	
	/// <summary>
	/// isForced bypasses the pro check; availability is not checked before HZInterstitialAd.Show.
	/// </summary>
	public static void ShowInterstial(bool isForced = false) {
		Debug.Log("Ad Show Interstial");

		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			//if not purchased
			if(!Controller.isProVersion || isForced) {
			//heyzap interstial ads
				HZInterstitialAd.Show();
				CacheInterstial();
			}
		}
	}

	/// <summary>
	/// Raises the reward event directly without any ad being played.
	/// </summary>
	public static void GiveAward() {
		if(RewardedVideoSeenComplete != null) {
			RewardedVideoSeenComplete();
		}
	}

    /// <summary>
    /// Returns true off mobile. On mobile it returns true only for non-pro users with a cached ad.
    /// </summary>
    public static bool IsInterstitialAvailable()
    {
        bool isInterstitialAvailable = true;

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (!Controller.isProVersion && HZInterstitialAd.IsAvailable())
            {
                isInterstitialAvailable = true;
            }
            else
            {
                isInterstitialAvailable = false;
            }

        }

        return isInterstitialAvailable;
    }
	
	static void OnCachedVungle() {
		Debug.Log("Vungle Cached");
	}
	
	static void OnViewedVungle(double timeWatched,double totalDuration) {
		Debug.Log("On Viewed Vungle timeWatched= "+timeWatched + " duration= "+totalDuration);

	}

}
