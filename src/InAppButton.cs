/*
 * Shows the store price of one in-app product and refreshes it whenever IAPController raises
 * OnPricesFetched while the button is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Button))]
[RequireComponent(typeof(UnityEngine.UI.Image))]
public class InAppButton : MonoBehaviour {
    public Text priceText;
    private string inAppId;

    void OnEnable()
    {
        IAPController.SharedController().OnPricesFetched += OnPricesFetched;
    }

    void OnDisable()
    {
        IAPController.SharedController().OnPricesFetched -= OnPricesFetched;
       
    }

    void OnPricesFetched()
    {
        if (!string.IsNullOrEmpty(inAppId))
        {
            string pricestring = IAPController.SharedController().GetPriceString(inAppId);
            // The price text keeps its "..." placeholder until a non-empty price is returned.
            if (!string.IsNullOrEmpty(pricestring))
            {
                priceText.text = IAPController.SharedController().GetPriceString(inAppId);
            }
        }
    }

    public void SetInAppId(string inAppId)
    {
        // Only the first non-empty ID is kept; later calls keep that ID and only retry the lookup,
        // which also covers prices fetched before the event was subscribed.
        if(string.IsNullOrEmpty(this.inAppId))
        {
            this.inAppId = inAppId;
            priceText.text = "...";
        }

        OnPricesFetched();

    }
}
