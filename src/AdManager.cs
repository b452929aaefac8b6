/*
 * Wraps the TGSDK ad library in a singleton. Awake registers an init callback, starts the SDK and
 * calls PreloadAd, which installs the show and close callbacks before preloading.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using Together;
public class AdManager : MonoSingleton<AdManager>
{
    public string SavedSettingsPath
    {
        get { return Path.Combine(Application.persistentDataPath, "Game-settings.json"); }
    }
    void Awake()
    {
        TGSDK.SDKInitFinishedCallback = delegate (string msg) {
            TGSDK.TagPayingUser(TGPayingUser.TGMediumPaymentUser, "CNY", 0.0f, 0.0f);
            Debug.Log("TGSDK GetUserGDPRConsentStatus = " + TGSDK.GetUserGDPRConsentStatus());
            TGSDK.SetUserGDPRConsentStatus("yes");
            Debug.Log("TGSDK GetIsAgeRestrictedUser = " + TGSDK.GetIsAgeRestrictedUser());
            TGSDK.SetIsAgeRestrictedUser("no");
        };
        TGSDK.Initialize("YOUR_TGSDK_APP_ID", "YOUR_TGSDK_CHANNEL_ID");
        PreloadAd();
    }

    public void PreloadAd()
    {

       
        TGSDK.AdShowSuccessCallback = delegate (string scene, string name) {
        };
        // Closing any ad unlocks the selected level, saves the settings and calls SetLevel on the
        // ChoosePanel's LevelPanel. For example, selectedlevel 12 sets LockList[11], which is the
        // slot BlockSet opens on clearing level 11, and it is written to the same JSON file.
        TGSDK.AdCloseCallback = delegate (string scene, string name, bool award) {
            int temp = GameSettings.Instance.selectedlevel;
            GameSettings.Instance.levelsettings.LockList[temp-1] = true;
            GameSettings.Instance.SaveToJSON(SavedSettingsPath);
            GameObject.Find("ChoosePanel").GetComponent<LevelPanel>().SetLevel();
        };
        TGSDK.PreloadAd();
    }
    public void ShowAd(string sceneid)
    {
        // The ad is shown only when the SDK reports the scene ready; otherwise the call just logs.
        if (TGSDK.CouldShowAd(sceneid))
            TGSDK.ShowAd(sceneid);
        else
        {
            Debug.Log("Scene " + sceneid + " could not to show");
        }
    }

    public void CloseBanner(string sceneid)
    {
        TGSDK.CloseBanner(sceneid);
    }
}
