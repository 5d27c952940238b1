/*
 * Applies the selected skin's settings when the scene wakes. Awake finds the ReskinData matching
 * currentSkin and passes its ids, titles, online limits, wave groups, character-editor and
 * lighting values, and Facebook app id and label to the game's controllers. If no entry matches,
 * nothing is changed.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity.Settings;
using UnityEngine;

public class ReskinEditor : MonoBehaviour {

	public ReskinGameType currentSkin;
	public ReskinData[] data;
	private const string currentSkinKey = "KT_Current_Reskin_Key";

	private void Awake () {

		ReskinData currentData = GetData (currentSkin);

		if (currentData != null) {
			Controller.SetIds (currentData.mainCharacterName, 
				currentData.gameTitleMenu, 
				currentData.iOSData.bundleId, 
				currentData.googlePlayData.bundleId, 
				currentData.amazonData.bundleId, 
				currentData.iOSData.appleId,
				currentData.sharingMessage);
			ScoringController.SetIds (currentData.iOSData.bundleId);

			PhotonMatchMaker.SetReskinDetails (currentData.photonId, currentData.maxOnlineKills);

			// Each FindObjectOfType target must already be active in the scene when Awake runs.
			FindObjectOfType<BattlesController> ().waveGroups = currentData.waveGroups;
			FindObjectOfType<UIHandler> ().SetCharacter (currentData.characterEditorPrefab, 
				currentData.mainTextureProperty,
				currentData.characterEditorLightItensity);

			FindObjectOfType<GameController> ().CurrentSkin = currentSkin;
			FindObjectOfType<GameController> ().NewEffectYAddValue = currentData.newMagicYAddValue;
			FindObjectOfType<GameController> ().ExtraLightIntensity = currentData.extraLightIntensity;

			PointsMultiplayerController.SetReskinDetails (currentData.bonus2XTimeInMinutes);

			FacebookSettings.AppIds = new List<string>{ currentData.facebookId };
			FacebookSettings.AppLabels = new List<string>{ currentData.appName };

			// The last data entry takes the active skin's wave groups, so it follows whichever
			// skin is selected.
			data [data.Length - 1].waveGroups = currentData.waveGroups;
		}
	}

	/// <summary>
	/// Linear search; the first matching entry wins, and null is returned when none matches.
	/// </summary>
	ReskinData GetData (ReskinGameType gameType) {
		ReskinData currentData = null;

		int dataLength = data.Length;
		for (int i = 0; i < dataLength; i++) {
			if (data [i].skin == gameType) {
				currentData = data [i];
				break;
			}
		}

		return currentData;
	}
}

[Serializable]
public class ReskinData {
	public ReskinGameType skin;
	public string appName;
	//MenuScene
	public string mainCharacterName;
	public string gameTitleMenu;
	public string sharingMessage;
	public string photonId;
	public string facebookId;
	public Animator characterEditorPrefab;
	public string mainTextureProperty = "_MainTex";
	public float newMagicYAddValue = 0.5f;
	public int maxOnlineKills;
	//PointsMultiplayerController
	public int bonus2XTimeInMinutes;
	/// <summary>
	/// Shows as a 0-to-1 slider in the Inspector.
	/// </summary>
	[Range(0f, 1f)]
	public float characterEditorLightItensity = 0.2f;
	[Range(0f, 1f)]
	public float extraLightIntensity;
	//Data
	public iOSPlatformData iOSData;
	public PlatformDependentData googlePlayData;
	public PlatformDependentData amazonData;
	public WaveGroup[] waveGroups;
}

[Serializable]
public class PlatformDependentData{
	public string bundleId;
	public string versionNumber;
	public string buildNumber;
}

[Serializable]
public class iOSPlatformData : PlatformDependentData{
	public string appleId;
	public string iOSTeamId;
}
