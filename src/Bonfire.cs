/*
 * Implements a claimable bonfire that unlocks a spawn point. Start hides the fire and adds a
 * minimap marker when both prefab and icon are set. The first TouchBoneFire lights the fire and
 * plays a one-shot start clip, then a looping 3D clip once it ends. It also removes the marker
 * and, if a cutscene camera exists, shows the fire for two seconds before CompleteQuest hides the
 * camera and unlocks the spawn point.
 */
using UnityEngine;

public class Bonfire : MonoBehaviour {

    public int spawnPointNumber;
    public GameObject fireObj;
    public AudioClip bonFireStartClip;
    public AudioClip bonFireLoopClip;

    public GameObject miniMapGraphicPrefab;
    public Sprite miniMapIcon;

    private Camera cutSceneCamera;
    private bl_MiniMapItem mapItem;

    private AudioSource loopSource;
    /// <summary>
    /// Set on the first touch so later touches do nothing.
    /// </summary>
    private bool isTouched;

	// Use this for initialization
	void Start () {
        fireObj.SetActive(false);

        CreateMiniMapItem();
    }

    void DestroyMiniMapItem()
    {
        if(mapItem != null)
        {
            mapItem.DestroyItem(true);
            Destroy(mapItem);
        }
    }

    void CreateMiniMapItem()
    {
        if(miniMapGraphicPrefab != null && miniMapIcon != null)
        {
            mapItem = gameObject.AddComponent<bl_MiniMapItem>();
            mapItem.GraphicPrefab = miniMapGraphicPrefab;
            mapItem.Icon = miniMapIcon;
            mapItem.Size = 15;
            mapItem.OffScreen = false;
            mapItem.isInteractable = false;
            mapItem.BorderOffScreen = 0.01f;
            mapItem.OffScreenSize = 10;
            mapItem.m_Effect = ItemEffect.None;
        }
    }

    /// <summary>
    /// Reached directly or two seconds after the cutscene begins, so the camera is only hidden if
    /// it was shown.
    /// </summary>
    void CompleteQuest()
    {
        if (cutSceneCamera)
        {
            cutSceneCamera.gameObject.SetActive(false);
        }

        Controller.UnlockSpawnPoint(spawnPointNumber);
    }

    void PlayLoopingSound()
    {
        loopSource = GetAudioSource(bonFireLoopClip, true, true);
        loopSource.Play();

        // From here on, sound manager volume changes are applied to the loop.
        GameController.SharedController().soundManager.AdjustVolume += AdjustVolume;
    }

    void AdjustVolume(float volume)
    {
        if (loopSource)
        {
            loopSource.volume = volume;
        }
    }

    /// <summary>
    /// Adds a new AudioSource on each call, using the SFX volume and linear rolloff to 50 units;
    /// is3D makes it fully spatial.
    /// </summary>
    AudioSource GetAudioSource(AudioClip clip, bool isLoop, bool is3D)
    {
        AudioSource newSource = gameObject.AddComponent<AudioSource>();
        newSource.clip = clip;
        newSource.volume = Controller.GetSFXValue();
        newSource.loop = isLoop;
        newSource.rolloffMode = AudioRolloffMode.Linear;
        newSource.maxDistance = 50;
        newSource.playOnAwake = false;

        if (is3D)
        {
            newSource.spatialBlend = 1;
        }

        return newSource;
    }

    public void TouchBoneFire()
    {
        if (!isTouched)
        {
            isTouched = true;

            GameController.SharedController().ShowAchNotification("Territory Claimed!", 20);
            cutSceneCamera = GameController.SharedController().cutSceneCamera;

            fireObj.SetActive(true);

            AudioSource newSource = GetAudioSource(bonFireStartClip, false, false);
            newSource.Play();
            // Removes the one-shot source once its clip ends, when the loop takes over.
            Destroy(newSource, newSource.clip.length);

            Invoke("PlayLoopingSound", newSource.clip.length);
            DestroyMiniMapItem();

            if (cutSceneCamera) {
                cutSceneCamera.gameObject.SetActive(true);
                // Puts the camera 4 units up near the bonfire in its local space, then aims it at
                // the bonfire.
                cutSceneCamera.transform.position = transform.TransformPoint(transform.forward + new Vector3(0, 4f, 1));
                cutSceneCamera.transform.LookAt(transform);
                Invoke("CompleteQuest", 2f);
            } else {
                CompleteQuest();
            }
        }
    }
}
