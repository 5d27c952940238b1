using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chat window of online matches; while registered (in a chat room) it lists the messages passed
/// to AddMessage, headed by ChatController's room name.
/// </summary>
public class ChatUIPanel : MonoBehaviour
{
    public Text messagesText;

    private bool isRegistered;

    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    public void OnClosePressed()
    {
        Show(false);
    }

    public void RegisterForMessages()
    {
        if (!isRegistered)
        {
            isRegistered = true;
            messagesText.text = ChatController.SharedController().roomName + "\n";
        }
    }

    public void UnRegisterForMessages()
    {
        isRegistered = false;
    }

    public void AddMessage(string sender, string message)
    {
        if (isRegistered)
        {
            messagesText.text += sender + ": " + message + "\n";
        }
    }
}
