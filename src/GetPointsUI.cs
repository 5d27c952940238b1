/*
 * Shows the player's points, the reward-video bonus and the purchase options for four in-app
 * products. UpdateUI runs on enable, labels the fixed point amounts and hands product IDs to the
 * InAppButtons by array index, so the buttons must be ordered to match. The purchase handlers put
 * up a wait popup and ask IAPController to buy a product ID. The rewarded-video path asks for
 * confirmation, registers RewardedVideoComplete as the completion callback, and calls it at once
 * on platforms other than Android and iPhone.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetPointsUI : BaseUIPanel
{
    public MenuUI menuUI;
    public Text adventurePointsText;
    public Text freeVideoBonusPointsText;
    public Text inAppButton1Text;
    public Text inAppButton2Text;
    public Text inAppButton3Text;
    public InAppButton[] buttons;
    private void OnEnable()
    {
        UpdateUI();
    }

    /// <summary>
    /// Grants and announces the current reward value before UpdateRewardVideoValue changes it, then
    /// refreshes the labels and unregisters itself so a later video does not pay out through this
    /// panel.
    /// </summary>
    private void RewardedVideoComplete()
    {
        Controller.UpdateCurrency(Controller.GetRewardVideoValue());
        menuUI.ShowPopup("Video Complete.\nYou earned " + Controller.GetRewardVideoValue() + ".", menuUI.HidePopup, true);
        Controller.UpdateRewardVideoValue();
        UpdateUI();
        AdManager.UnRegisterRewardVideoCompletion();
    }
    public void UpdateUI()  
    {
        adventurePointsText.text = Controller.GetCurrency().ToString("n0");
        freeVideoBonusPointsText.text = "Get " + Controller.GetRewardVideoValue() + " Free Points";
        // Index i receives inAppIDs[i], so buttons[0] gets PACK_1 and buttons[3] gets VALUE_PACK.
        string[] inAppIDs = new string[] {"PACK_1","PACK_2","PACK_3","VALUE_PACK"};
        for (int i=0; i< buttons.Length; i++)
        {
            buttons[i].SetInAppId(inAppIDs[i]);
        }
        // "n0" formats with group separators and no decimals, so 80000 shows as "80,000" under an
        // English culture.
        inAppButton1Text.text = 80000.ToString("n0");
        inAppButton2Text.text = 200000.ToString("n0");
        inAppButton3Text.text = 500000.ToString("n0");
    }

 
    #region IAPRelated
    public void OnPurchaseInApp1()
    {
        menuUI.ShowPopup("Please Wait...", null, false);
        IAPController.SharedController().PurchaseProduct("PACK_1");
        PlayButtonClickSound();
    }

    public void OnPurchaseInApp2()
    {
        menuUI.ShowPopup("Please Wait...", null, false);
        IAPController.SharedController().PurchaseProduct("PACK_2");
        PlayButtonClickSound();
    }

    public void OnPurchaseInApp3()
    {
        menuUI.ShowPopup("Please Wait...", null, false);
        IAPController.SharedController().PurchaseProduct("PACK_3");
        PlayButtonClickSound();
    }

    public void OnPurchaseInAppSpecial()
    {
        menuUI.ShowPopup("Please Wait...", null, false);
        IAPController.SharedController().PurchaseProduct("VALUE_PACK");
        PlayButtonClickSound();
    }
    #endregion

    public void OnShowRewardedVideoPressed()
    {
        PlayButtonClickSound();

            menuUI.twoButtonPopup.Init("Watch a Video to earn Free points?", () =>
            {
                // The callback is registered only after ShowRewardedVideo reports that a video is
                // available.
                bool available = AdManager.ShowRewardedVideo();
                if (available)
                {
                    AdManager.RegisterRewardVideoCompletion(RewardedVideoComplete);
                    if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
                        RewardedVideoComplete();
                }
                else
                {
                    menuUI.ShowPopup("No Video Available\nTry Again Later.", menuUI.HidePopup, true);
                }
            }, () => { });
    }
}
