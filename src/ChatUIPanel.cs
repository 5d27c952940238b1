using UnityEngine;

/// <summary>
/// Chat window of online matches. The match registers it for messages while in a room; it shows
/// none, as the chat button stays hidden.
/// </summary>
public class ChatUIPanel : MonoBehaviour
{
    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    public void RegisterForMessages()
    {
    }

    public void UnRegisterForMessages()
    {
    }
}
