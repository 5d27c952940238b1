/*
 * Prepares the food objects under foodItemsParent for networking. ConfigureFoodItems adds a
 * NetworkFood to each child that has a PhotonView, and RemovePhotonViewsFromFood strips those
 * views instead. Both do nothing when no parent is assigned.
 */
using UnityEngine;

public class NetworkFoodConfigurer : Photon.MonoBehaviour 
{
    public Transform foodItemsParent;

    public void ConfigureFoodItems()
    {
        if (foodItemsParent == null)
        {
            return;
        }
        for (int i = 0; i < foodItemsParent.childCount; i++)
        {
            Transform foodItem = foodItemsParent.GetChild(i);
            // Children without a PhotonView stay plain scene objects.
            if (foodItem.GetComponent<PhotonView>())
            {
                foodItem.gameObject.AddComponent<NetworkFood>();
            }
        }
    }

    public void RemovePhotonViewsFromFood()
    {
        if(foodItemsParent == null)
        {
            return;
        }
        for(int i = 0;i < foodItemsParent.childCount;i++)
        {
            Transform foodItem = foodItemsParent.GetChild(i);
            if(foodItem.GetComponent<PhotonView>())
            {
                Destroy(foodItem.GetComponent<PhotonView>());
            }
        }
    }
}
