/// <summary>
/// Room chat. No chat service is served here, so chat is available only while a room is joined.
/// </summary>
public class ChatController {

	static ChatController sharedInstance;

	public string roomName;

	public static ChatController SharedController () {
		if (sharedInstance == null) {
			sharedInstance = new ChatController ();
		}
		return sharedInstance;
	}

	public bool IsChatAvailable () {
		return !string.IsNullOrEmpty (roomName);
	}

	public void JoinChatRoom (string roomName) {
		this.roomName = roomName;
	}

	public void LeaveChatRoom () {
		roomName = null;
	}
}
