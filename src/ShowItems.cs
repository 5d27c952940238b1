using UnityEngine;

/// <summary>
/// Shows its hidden items when asked (the online button does so before matchmaking).
/// </summary>
public class ShowItems : MonoBehaviour
{
    public GameObject[] items;

    public void Show()
    {
        for (int i = 0; i < items.Length; i++)
        {
            items[i].SetActive(true);
        }
    }
}
