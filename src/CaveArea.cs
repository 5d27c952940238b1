/*
 * Keeps a cave's inner fog objects hidden at start and toggles them together.
 */
using UnityEngine;

public class CaveArea : MonoBehaviour {
    public GameObject[] innerFogEffects;

    // Use this for initialization
    void Start () {
        EnableFogEffect(false);
	}
	
    public void EnableFogEffect (bool enable)
    {
        for(int i = 0; i < innerFogEffects.Length; i++) {
            // Calls SetActive only when the state differs, so repeated calls with the same flag
            // cost nothing. A null entry would throw here.
            if (innerFogEffects [i].activeSelf != enable) {
                innerFogEffects [i].SetActive (enable);
            }
        }
    }
}
