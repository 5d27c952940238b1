using UnityEngine;

/// <summary>
/// Keeps one object alive across scenes so ad callbacks can stay registered.
/// </summary>
public class AdHelper : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(this.gameObject);
		// The pro flag must be read before the start's ads are cached.
		Controller.Init();
		AdManager.Init();
	}
	
	
	void OnEnable() {
        	
        // Registers under the object's name, so the name must stay unchanged while it is enabled.
        AdManager.RegisterCallbacks(gameObject.name);
        
	}
	
	void OnDisable() {
        	
        	AdManager.UnRegisterCallbacks();
        	
	}
}
