using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The level choice panel: child i is the button of level i+1, and its child 0 the lock shown while
/// that level is not open.
/// </summary>
public class LevelPanel : MonoBehaviour
{
    void Start()
    {
        SetLevel();
    }

    public void SetLevel()
    {
        for (int i = 0; i < transform.childCount; i++) {
            transform.GetChild(i).GetChild(0).gameObject.SetActive(!GameSettings.Instance.levelsettings.LockList[i]);
        }
    }

    /// <summary>
    /// An open level starts; a locked one shows an ad, whose close unlocks it (AdManager).
    /// </summary>
    public void onChoose(int level)
    {
        AudioManager.Instance().PlaySound(10);
        GameSettings.Instance.selectedlevel = level;
        if (GameSettings.Instance.levelsettings.LockList[level - 1]) {
            SceneManager.LoadScene("GameScene");
        }
        else {
            AdManager.Instance().ShowAd("YOUR_TGSDK_SCENE_ID");
        }
    }
}
