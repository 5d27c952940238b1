/*
 * Runs online matchmaking with Photon PUN and starts the match for the local player. The flow is
 * connect, join the lobby, join a random room or create one for up to six players. Then
 * OnJoinedRoom spawns the local player at the spawn point given by its rank among players sorted
 * by ID, and the master also generates enemies. A static shared instance lets the enemy generator
 * register each spawned enemy; when someone joins, the master replays every registered enemy's and
 * character's state to them. Pausing, closing the popup and destruction all go through LeaveRoom,
 * which fires onGameEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using EnergyBarToolkit;
using ExitGames.Client.Photon;
using UnityEngine.SceneManagement;

public class PhotonMatchMaker : Photon.PunBehaviour
{
	public Action onGameEnd = null;

	public Text logText = null;
	const int maxPlayers = 6;
	public MatchMakerPopup matchMakerPopup = null;
	public static int maxPlayerKills = 8;
	public const float ownershipTransferCallDelay = 0.5f;
	private static PhotonMatchMaker sharedInstance = null;
	List<NetworkEnemy> enemies = new List<NetworkEnemy>();

	/// <summary>
	/// Set when JoinLobby is asked for while still offline; OnConnectedToMaster clears it and
	/// continues into the lobby.
	/// </summary>
	private bool shouldJoinLobby = false;
	private bool isGameInProgress = false;
	private int myId = 0;

	const string version = "2.0";
	/// <summary>
	/// Written into the server settings on each connect attempt, so SetReskinDetails must run
	/// before ConnectToServer to take effect.
	/// </summary>
	private static string appId;
	public static int localPlayerAttackerId = -1;

    public static void SetReskinDetails(string photonAppId, int maxKills)
    {
        appId = photonAppId;
        maxPlayerKills = maxKills;
    }

    void Awake()
	{
		sharedInstance = this;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	void Start()
	{
		ConnectToServer();

		matchMakerPopup.onTimerEnd += OnTimerEnd;
		matchMakerPopup.onCloseButtonPressed += OnPopupClosePressed;
	}

	void OnDestroy()
	{
		StopCoroutine("ShowRefreshButton");

		matchMakerPopup.onTimerEnd -= OnTimerEnd;
		matchMakerPopup.onCloseButtonPressed -= OnPopupClosePressed;

		LeaveRoom();
		onGameEnd = null;
		Destroy(sharedInstance);
	}

	void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			// The active scene is reloaded only when a room was actually left.
			if(LeaveRoom())
			{
				SceneManager.LoadScene(SceneManager.GetActiveScene().name);
			}
		}
	}

	void OnTimerEnd()
	{
	}

	void OnPopupClosePressed()
	{
		if(shouldJoinLobby)
		{
			shouldJoinLobby = false;
		}
		LeaveRoom();
	}

	public void ConnectToServer()
	{
		if(!PhotonNetwork.connectedAndReady)
		{
			// Hides the refresh button and restarts a 4-second timer that shows it again, unless
			// OnConnectedToMaster hides it first.
			HideRefreshButton();

			StopCoroutine("ShowRefreshButton");
			StartCoroutine("ShowRefreshButton");

            PhotonNetwork.PhotonServerSettings.AppID = appId;
            PhotonNetwork.ConnectUsingSettings(version);
		}
	}

	IEnumerator ShowRefreshButton()
	{
		// Realtime wait, so the timer still runs when timeScale is 0.
		yield return new WaitForSecondsRealtime(4f);
		matchMakerPopup.ShowRefreshButton(true);
	}

	private void CheckForGameStart(bool isMe)
	{
		int joinedPlayers = PhotonNetwork.room.PlayerCount;
		int totalPlayers = PhotonNetwork.room.MaxPlayers;
		// With 2 of 6 joined, need is 4 and the text reads "Waiting for 4 more Players"; the
		// singular is used when one or none is missing.
		int need = totalPlayers - joinedPlayers;
		string playerString = "Player";
		if (need > 1) 
		{
			playerString = "Players";
		}
		// Another player's join during a running match shows no waiting popup over the game.
		if(!isGameInProgress)
		{
			matchMakerPopup.Show("Joined Game. Waiting for " + need + " more " + playerString + "!");
			matchMakerPopup.ShowLeaveButton(true);
			matchMakerPopup.ShowCloseButton(false);
		}

		// A full room stops taking joins; OnPhotonPlayerDisconnected can reopen it during a match.
		if(joinedPlayers == maxPlayers)
		{
			PhotonNetwork.room.IsOpen = false;
		}

		// Only the local player's own join spawns anything; others' joins only update the room.
		StartGame(isMe);
	}

	void StartGame(bool isMe)
	{
		if(!isMe)
			return;		
		matchMakerPopup.Hide();
		matchMakerPopup.ShowLeaveButton(false);
		matchMakerPopup.ShowCloseButton(false);

		
		PhotonPlayer[] players = PhotonNetwork.playerList;
		// Sorting by actor ID makes the local index this player's rank among those present when it
		// joins; that rank picks the spawn point, so spawnPoints needs an entry for each index up
		// to maxPlayers - 1.
		players = players.ToList().OrderBy(p => p.ID).ToArray();		
		int localIndex = 0;
		for (int index = 0; index < players.Length; index++) 
		{
			if(players[index].IsLocal)
			{
				localIndex = index;
				break;
			}
		}

		Camera.main.GetComponent<AudioListener>().enabled = false;

		PlayerSpawnPoint[] spawnPoints = GameController.SharedController().spawnPoints;
		Vector3 spawnLocation = spawnPoints[localIndex].transform.position + new Vector3(0f, 2f, 0f);
		// Holds the local player's actor ID, stored in myId.
		int viewId = players[localIndex].ID;
		int skinTexture = Controller.GetTextureIndex(0);
		int tattooSkin = Controller.GetTatooIndex(0);
		int requiredStrength = Controller.GetStrength();
		string userName = Controller.GetUserName();

		myId = viewId;
		// Instantiation data carries skin, tattoo, strength, user name and user id in this order
		// for receivers to read back.
		GameObject playerGameObject = PhotonNetwork.Instantiate(GameController.SharedController().CurrentSkin + "/Player", spawnLocation, Quaternion.identity, 0, new object[] { skinTexture, tattooSkin, requiredStrength, userName, PhotonNetwork.player.UserId });
        GameController.SharedController().StartOnlineGame(true);
        GameController.SharedController().InitializeItems(playerGameObject.GetComponent<KTPlayer>(), true);
		GameController.SharedController().surpriseObjectController.SetupStartingMagicItem(playerGameObject.GetComponent<KTPlayer>());
		GameController.SharedController().uiController.chatPanel.RegisterForMessages();

		// Only the master generates enemies, as scene objects; other clients receive them through
		// Photon.
		if(PhotonNetwork.isMasterClient && GetComponent<NetworkEnemyGenerator>())
		{
			GetComponent<NetworkEnemyGenerator>().GenerateEnemies();
		}
		if(GetComponent<NetworkFoodConfigurer>())
		{
			GetComponent<NetworkFoodConfigurer>().ConfigureFoodItems();
		}
		// Set after spawning, so later joins skip the waiting popup.
		isGameInProgress = true;
		PhotonNetwork.player.NickName = userName;
	}

	private void JoinRandomRoom()
	{
		PhotonNetwork.JoinRandomRoom();
		matchMakerPopup.Show("Finding Games...");
	}

	void HideRefreshButton()
	{
		StopCoroutine("ShowRefreshButton");

		matchMakerPopup.ShowRefreshButton(false);
	}

	public static PhotonMatchMaker SharedInstance()
	{
		return sharedInstance;
	}

	// PUN Callbacks

	public override void OnConnectedToMaster()
	{
		print("Photon Connected!");

		HideRefreshButton();

		if(shouldJoinLobby)
		{
			shouldJoinLobby = false;
			matchMakerPopup.Show("Joining Lobby...");
			PhotonNetwork.JoinLobby();		
		}
    }

    public override void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        AnalyticsManager.LogUnableToConnectToPhoton(cause.ToString());
    }

	public override void OnJoinedLobby()
	{
		HideRefreshButton();

		// Continues into a room only while the matchmaking popup is showing.
		if(matchMakerPopup.IsVisible())
		{
			JoinRandomRoom();
		}
	}

	public override void OnJoinedRoom()
	{
		HideRefreshButton();

		ChatController.SharedController().JoinChatRoom(PhotonNetwork.room.Name);
		CheckForGameStart(true);
	}

	public override void OnLeftRoom()
	{
		ChatController.SharedController().LeaveChatRoom();
		GameController.SharedController().uiController.chatPanel.UnRegisterForMessages();
	}

	public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
	{
		if(matchMakerPopup.IsVisible())
		{
			RoomOptions options = new RoomOptions();
			options.MaxPlayers = maxPlayers;
			// Publishing user ids lets every client read UserId, which OnPhotonPlayerDisconnected
			// uses to remove that player's score.
			options.PublishUserId = true;
			PhotonNetwork.CreateRoom(null, options, TypedLobby.Default);
			matchMakerPopup.Show("Creating new Room...");
		}
	}

	public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		CheckForGameStart(false);

		// Only the master replays state, so the newcomer gets one snapshot per enemy and character
		// rather than one from each client.
		if(PhotonNetwork.isMasterClient)
		{
			for(int i = 0;i < enemies.Count;i++)
			{
				enemies[i].UpdateState(newPlayer);
			}
			NetworkCharacter[] characters = FindObjectsOfType<NetworkCharacter>();
			for(int i = 0;i < characters.Length;i++)
			{
				characters[i].UpdateState(newPlayer);
			}
		}
    }

	public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		// During a match a departure reopens the room so the freed slot can be filled.
		if(isGameInProgress)
		{
			PhotonPlayer[] players = PhotonNetwork.playerList;
			if(players.Length == 0)
			{
				PhotonNetwork.room.IsOpen = false;
			}
			else
			{
				PhotonNetwork.room.IsOpen = true;
			}
		}
        GameController.SharedController().uiController.RemovePlayerScore(otherPlayer.UserId);
    }

	public void JoinLobby()
	{
		if(PhotonNetwork.connectedAndReady)
		{
			if(PhotonNetwork.insideLobby)
			{
				JoinRandomRoom();
			}
			else
			{
				matchMakerPopup.Show("Joining Lobby...");
				matchMakerPopup.ShowCloseButton(true);

				PhotonNetwork.JoinLobby();
			}
		}
		else
		{
			// Avoids a second connection attempt while one is in progress; shouldJoinLobby makes
			// OnConnectedToMaster carry on to the lobby.
			if(!PhotonNetwork.connecting)
				ConnectToServer();
			
			matchMakerPopup.Show("Connecting to Server...");
			matchMakerPopup.ShowCloseButton(true);

			shouldJoinLobby = true;
		}
	}

    /// <summary>
    /// Returns true only when a room was actually left; isGameInProgress is cleared either way.
    /// </summary>
    public bool LeaveRoom()
    {
        if (PhotonNetwork.room != null)
        {
            PhotonNetwork.LeaveRoom(true);

            if (FindObjectOfType<MadPanel>())
            {
                FindObjectOfType<MadPanel>().enabled = false;
            }
            GameController.SharedController().uiController.chatPanel.UnRegisterForMessages();
            ChatController.SharedController().LeaveChatRoom();
            if (onGameEnd != null)
            {
                onGameEnd();
            }
            isGameInProgress = false;
            return true;
        }
        isGameInProgress = false;
        return false;
    }

	public void ShowLogText(string log)
	{
		logText.text += log + "\n";
	}

	public void AddEnemy(NetworkEnemy enemy)
	{
		enemies.Add(enemy);
	}
}
