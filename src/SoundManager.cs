/*
 * Plays the game's audio through AudioSources created at runtime on the main camera's GameObject,
 * using stored music and SFX volumes. Frequently used sounds get one reusable source each, created
 * in Start. Other clips get a throwaway source that is destroyed once the clip has played, and the
 * game-won clip gets a looping source that a timer stops. A single looping background source
 * switches between menu, day, night and cave music, and the day track rotates through a stored
 * index. ApplyVolume pushes a new SFX volume to the reusable sources and AdjustVolume subscribers,
 * while AdjustBackgroundVolume handles music. Most public methods use sources that Start creates,
 * so Start must run first.
 */
using System.Linq;
using System;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Sources assigned in the scene that follow the music volume and mute setting alongside
    /// backgroundSource.
    /// </summary>
    public AudioSource[] extraBackgroundSources;
    public AudioClip[] dayBackgroundClips;
    public AudioClip nightBackgroundClip;
    public AudioClip caveClip;

    public AudioClip battleStartClip;
    public AudioClip gameOverClip;

    public AudioClip bossClip;
    public AudioClip eatClip;
    public AudioClip lowEnergyClip;
    public AudioClip taskClip;
    public AudioClip levelUpClip;

    public AudioClip logTouchClip;
    public AudioClip drinkClip;

    public AudioClip bossAttackClip;
    public AudioClip mushroomClip;
    public AudioClip bossDefeatClip;
    public AudioClip clanBossDefeatClip;
    public AudioClip allBossesDefeatClip;
    public AudioClip allSuperBossesDefeatClip;
    public AudioClip invincibilityClip;
    public AudioClip gameWonClip;
    public AudioClip healthRechargeClip;

    /// <summary>
    /// Loaded from Resources in Start and sorted by the number in each clip name; PlayCallSound
    /// picks one by a stored index.
    /// </summary>
    AudioClip[] callClips;
    public AudioClip clanFoundClip;
    public AudioClip partCompleteClip;
    public AudioClip invasionClip;
    public AudioClip buttonClip;

    public AudioClip questClip;
    public AudioClip foodEatenClip;
    public AudioClip newQuestClip;
    public AudioClip newItemPurchaseClip;
    public AudioClip storyPart1CompleteClip;
    public AudioClip cubBornClip;
    public AudioClip ambushClip;
    public AudioClip cubPlayClip;
    public AudioClip otherMagicItemClip;
    public AudioClip bookClip;
    public AudioClip potionClip;
    public AudioClip nymphClip;
    public AudioClip craftButtonClip;
    public AudioClip gemFoundClip;
    public AudioClip chestClip;
    public AudioClip wizardClip;
    public AudioClip multiplayerWinClip;
    public AudioClip multiplayerLoseClip;
    public AudioClip multiplayerKillClip;
    public AudioClip upgradeClip;
    public AudioClip touchQuestionMarkClip;
    public AudioClip healthRefillClip;

    public AudioClip magicPurchaseClip;

    /// <summary>
    /// The reusable sources below are created in Start and live as components on the main camera's
    /// GameObject.
    /// </summary>
    AudioClip menuBackgroundClip;
    AudioSource eatSource;
    AudioSource lowEnergySource;
    AudioSource taskSource;
    AudioSource backgroundSource;
    AudioSource logTouchSource;
    AudioSource drinkSource;
    AudioSource bossAttackSource;
    AudioSource mushroomSource;
    AudioSource invincibilitySource;
    AudioSource healthRechargeSource;
    AudioSource callSource;
    AudioSource clanFoundSource;
    AudioSource winSource;
    AudioSource buttonSource;
    AudioSource questSource;
    AudioSource foodEatSource;
    AudioSource newQuestSource;
    AudioSource newItemPurchaseSource;

    /// <summary>
    /// Raised by ApplyVolume with the new SFX volume so other objects can update their own sources.
    /// </summary>
    public event SoundDelegate AdjustVolume;

    bool isDay;

    void Start()
    {
        menuBackgroundClip = Resources.Load<AudioClip>("Sounds/Menu-Music");
        var clips = Resources.LoadAll<AudioClip>("Sounds/Call");
        // Sorting parses the part of each name after the prefix as an integer, so
        // Player-Call-Sound_2 comes before Player-Call-Sound_10, which plain string order would
        // reverse. A name without a numeric remainder makes int.Parse throw.
        callClips = clips.OrderBy(t => int.Parse(t.name.Replace("Player-Call-Sound_", string.Empty))).ToArray();

        float musicVolume = Controller.GetMusicValue();
        float sfxVolume = Controller.GetSFXValue();
        eatSource = GetAudioSource(eatClip, sfxVolume);
        lowEnergySource = GetAudioSource(lowEnergyClip, sfxVolume);
        taskSource = GetAudioSource(taskClip, sfxVolume);
        logTouchSource = GetAudioSource(logTouchClip, sfxVolume);
        drinkSource = GetAudioSource(drinkClip, sfxVolume);
        // Looping, so the drink sound continues until StopDrinkSound is called.
        drinkSource.loop = true;
        backgroundSource = GetAudioSource(menuBackgroundClip, musicVolume);
        backgroundSource.Stop();
        // Background music loops; playback starts from PlayMenuBackgroundSound at the end of
        // Start.
        backgroundSource.loop = true;
        bossAttackSource = GetAudioSource(bossAttackClip, sfxVolume);
        mushroomSource = GetAudioSource(mushroomClip, sfxVolume);
        invincibilitySource = GetAudioSource(invincibilityClip, sfxVolume);
        healthRechargeSource = GetAudioSource(healthRechargeClip, sfxVolume);
        // Starts with the lowest-numbered call clip, and PlayCallSound swaps the clip on each
        // call. An empty Sounds/Call folder makes this index throw.
        callSource = GetAudioSource(callClips[0], sfxVolume);
        clanFoundSource = GetAudioSource(clanFoundClip, sfxVolume);
        buttonSource = GetAudioSource(buttonClip, sfxVolume);
        questSource = GetAudioSource(questClip, sfxVolume);
        foodEatSource = GetAudioSource(foodEatenClip, sfxVolume);
        newQuestSource = GetAudioSource(newQuestClip, sfxVolume);
        newItemPurchaseSource = GetAudioSource(newItemPurchaseClip, sfxVolume);

        for (int i = 0; i < extraBackgroundSources.Length; i++)
        {
            var extraSource = extraBackgroundSources[i];
            extraSource.volume = musicVolume;
        }
        PlayMenuBackgroundSound();
    }

    void OnDestroy()
    {
        CancelInvoke();
        // CancelInvoke drops a pending StopWinSound, so the looping win source is stopped here
        // directly.
        StopWinSound();
    }

    void PlayTempSource(AudioClip clip)
    {
        var source = GetAudioSource(clip, Controller.GetSFXValue());
        source.Play();
        // A delayed Destroy removes the AudioSource component after one clip length, so each call
        // adds a component that removes itself. Its volume is fixed when it is created.
        Destroy(source, source.clip.length);
    }

    AudioSource PlayWinTempSource(AudioClip clip)
    {
        // Unlike PlayTempSource, nothing destroys this source on a timer; the caller must stop it,
        // as StopWinSound does.
        var source = GetAudioSource(clip, Controller.GetSFXValue());
        source.Play();
        source.loop = true;
        return source;
    }

    AudioSource GetAudioSource(AudioClip clip, float volume = 0.75f)
    {
        // Every source is a new component on the main camera's GameObject, so Camera.main must
        // exist. Each source gets linear rolloff and no auto-play.
        AudioSource source = Camera.main.gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.playOnAwake = false;
        source.rolloffMode = AudioRolloffMode.Linear;
        source.loop = false;
        source.volume = volume;
        return source;
    }

    public void SetIsDayTime(bool isDay)
    {
        this.isDay = isDay;
    }

    public void PlayGameBackgroundSound()
    {
        AudioClip clip = null;
        // Day music rotates through the clips. With 3 day clips and a stored index of 2, clip 2
        // plays and 0 is saved for the next call. Night always uses the single night clip and
        // leaves the index unchanged.
        if (isDay)
        {
            int backgroundMusicIndex = Controller.GetBackgroundMusicIndex();
            clip = dayBackgroundClips[backgroundMusicIndex];
            backgroundMusicIndex++;
            if (backgroundMusicIndex >= dayBackgroundClips.Length)
            {
                backgroundMusicIndex = 0;
            }

            Controller.SetBackgroundMusicIndex(backgroundMusicIndex);
        }
        else
        {
            clip = nightBackgroundClip;
        }

        if (backgroundSource.isPlaying)
        {
            backgroundSource.Stop();
        }

        // The clip is swapped on the stopped source and then played from its start.
        backgroundSource.clip = clip;
        backgroundSource.Play();
    }

    public void PlayMenuBackgroundSound()
    {
        if (backgroundSource.isPlaying)
        {
            backgroundSource.Stop();
        }

        backgroundSource.clip = menuBackgroundClip;
        backgroundSource.Play();
    }

    public void StopBackgroundMusic()
    {
        if (backgroundSource.isPlaying)
        {
            backgroundSource.Stop();
        }
    }

    public void PlayBattleStartSound()
    {
        PlayTempSource(battleStartClip);
    }

    public void PlayGameOverSound()
    {
        PlayTempSource(gameOverClip);
    }

    public void PlayBossSound()
    {
        PlayTempSource(bossClip);
    }

    public void PlayEatSound()
    {
        // A reusable source restarts on each Play, so quick repeats cut each other off. Sounds
        // played through PlayTempSource can overlap instead.
        eatSource.Play();
    }

    public void PlayLowEnergySound()
    {
        lowEnergySource.Play();
    }

    public void PlayLevelUpSound()
    {
        PlayTempSource(levelUpClip);
    }

    public void PlayTaskSound(AudioClip clip = null)
    {
        // A null clip resets the source to the default taskClip, so a custom clip from an earlier
        // call does not stick.
        if (clip != null)
        {
            taskSource.clip = clip;
        }
        else
        {
            taskSource.clip = taskClip;
        }
        taskSource.Play();
    }

    public void MuteBackgroundSource(bool mute)
    {
        backgroundSource.mute = mute;

        for (int i = 0; i < extraBackgroundSources.Length; i++)
        {
            extraBackgroundSources[i].mute = mute;
        }
    }

    public void PlayCaveSound()
    {
        if (backgroundSource.isPlaying)
        {
            backgroundSource.Stop();
        }

        backgroundSource.clip = caveClip;
        backgroundSource.Play();
    }

    public void PlayNormalBackgroundSound()
    {
        PlayGameBackgroundSound();
    }

    public void PlayLogTouchSound()
    {
        logTouchSource.Play();
    }

    public void PlayDrinkSound()
    {
        drinkSource.Play();
    }

    public void StopDrinkSound()
    {
        // The check means that a call made after the source is destroyed, or before Start has
        // created it, does nothing.
        if (drinkSource)
        {
            drinkSource.Stop();
        }
    }

    public void PlayBossAttackSound()
    {
        bossAttackSource.Play();
    }

    public void PlayMushroomSound()
    {
        mushroomSource.Play();
    }

    public void AdjustBackgroundVolume(float volume)
    {
        // Only the music sources change here; SFX volume is handled by ApplyVolume.
        if (backgroundSource)
        {
            backgroundSource.volume = volume;
        }

        for (int i = 0; i < extraBackgroundSources.Length; i++)
        {
            AudioSource source = extraBackgroundSources[i];
            source.volume = volume;
        }
    }

    public void PlayMultiplayerKillSound()
    {
        PlayTempSource(multiplayerKillClip);
    }

    public void PlayBossDefeatSound()
    {
        PlayTempSource(bossDefeatClip);
    }

    public void PlayClanBossDefeatSound()
    {
        PlayTempSource(clanBossDefeatClip);
    }

    public void PlayAllClanBossesDefeatSound()
    {
        PlayTempSource(allBossesDefeatClip);
    }

    public void PlayAllBossesDefeatSound()
    {
        PlayTempSource(allBossesDefeatClip);
    }

    public void PlayAllSuperBossesDefeatSound()
    {
        PlayTempSource(allSuperBossesDefeatClip);
    }

    public void PlayCustomSound(AudioClip clip)
    {
        PlayTempSource(clip);
    }

    public void PlayGameWonSound()
    {
        // The win clip loops and is stopped after three clip lengths. For example, a 4-second clip
        // is stopped after 12 seconds. A win sound still playing is stopped first.
        StopWinSound();
        // Cancelling the pending stop keeps an older timer from cutting the new win sound short.
        CancelInvoke("StopWinSound");
        winSource = PlayWinTempSource(gameWonClip);
        var duration = gameWonClip.length;
        Invoke("StopWinSound", duration * 3);
    }

    void StopWinSound()
    {
        // The null check makes repeated calls do nothing. Clearing the field lets PlayGameWonSound
        // start a fresh source.
        if (winSource != null)
        {
            winSource.Stop();
            Destroy(winSource);
            winSource = null;
        }
    }

    public void PlayInvincibilitySound()
    {
        invincibilitySource.Play();
    }

    public void PlayHealthRechargeSound()
    {
        if (healthRechargeSource)
        {
            healthRechargeSource.Play();
        }
    }

    public void PlayCallSound()
    {
        // The stored index selects from callClips in numeric order. The source is reused, so a new
        // call cuts off the previous one.
        callSource.clip = callClips[Controller.GetCallSoundIndex()];
        callSource.Play();
    }

    public void PlayClanFoundSound()
    {
        clanFoundSource.Play();
    }

    public void PlayPartCompleteSound()
    {
        PlayTempSource(partCompleteClip);
    }

    public void PlayInvasionSound()
    {
        PlayTempSource(invasionClip);
    }

    public void PlayButtonClickSound()
    {
        if (buttonSource)
        {
            buttonSource.Play();
        }
    }

    public void PlayQuestSound()
    {
        questSource.Play();
    }

    public void PlayFoodEatenSound()
    {
        foodEatSource.Play();
    }

    public void PlayNewQuestSound()
    {
        newQuestSource.Play();
    }

    public void PlayNewItemPurchaseSound()
    {
        newItemPurchaseSource.Play();
    }

    public void PlayStoryPart1CompleteSound()
    {
        PlayTempSource(storyPart1CompleteClip);
    }

    public void PlayCubBornSound()
    {
        PlayTempSource(cubBornClip);
    }

    public void PlayAmbushSound()
    {
        PlayTempSource(ambushClip);
    }

    public void PlayCubPlaySound()
    {
        PlayTempSource(cubPlayClip);
    }

    public void PlayOtherMagicItemSound()
    {
        PlayTempSource(otherMagicItemClip);
    }

    public void PlayBookSound()
    {
        PlayTempSource(bookClip);
    }

    public void PlayPotionSound()
    {
        PlayTempSource(potionClip);
    }

    public void PlayChestSound()
    {
        PlayTempSource(chestClip);
    }

    public void PlayNymphSound()
    {
        PlayTempSource(nymphClip);
    }

    public void PlayCraftSound()
    {
        PlayTempSource(craftButtonClip);
    }

    public void PlayGemFoundSound()
    {
        PlayTempSource(gemFoundClip);
    }

    public void PlayWizardSound()
    {
        PlayTempSource(wizardClip);
    }

    public void PlayMultiplayerGameOverSound(bool hasWon)
    {
        if (hasWon)
        {
            PlayTempSource(multiplayerWinClip);
        }
        else
        {
            PlayTempSource(multiplayerLoseClip);
        }
    }

    public void PlayUpgradeSound()
    {
        PlayTempSource(upgradeClip);
    }

    public void PlayTouchQuestionMarkSound()
    {
        PlayTempSource(touchQuestionMarkClip);
    }

    public void PlayHealthRefillSound()
    {
        PlayTempSource(healthRefillClip);
    }

    public void PlayMagicPurchaseSound()
    {
        PlayTempSource(magicPurchaseClip);
    }

    public void ApplyVolume()
    {
        // Temporary and win sources keep the volume they were created with; only the reusable
        // sources and AdjustVolume subscribers get the new value.
        var sfxVolume = Controller.GetSFXValue();
        AdjustVolume?.Invoke(sfxVolume);
        eatSource.volume = sfxVolume;
        lowEnergySource.volume = sfxVolume;
        taskSource.volume = sfxVolume;
        logTouchSource.volume = sfxVolume;
        drinkSource.volume = sfxVolume;
        bossAttackSource.volume = sfxVolume;
        mushroomSource.volume = sfxVolume;
        invincibilitySource.volume = sfxVolume;
        healthRechargeSource.volume = sfxVolume;
        callSource.volume = sfxVolume;
        clanFoundSource.volume = sfxVolume;
        buttonSource.volume = sfxVolume;
        questSource.volume = sfxVolume;
        foodEatSource.volume = sfxVolume;
        newQuestSource.volume = sfxVolume;
        newItemPurchaseSource.volume = sfxVolume;
    }

    /// <summary>
    /// Signature for AdjustVolume handlers, which receive the SFX volume.
    /// </summary>
    public delegate void SoundDelegate(float volume);
}

/// <summary>
/// Serializable lets Unity serialize these fields when the type is used as a field of a serialized
/// object.
/// </summary>
[Serializable]
public class BossAvatarData
{
    public string name;
    public Constants.EnemyBossType type;
    public Sprite icon;
    public Avatar avatar;
}
