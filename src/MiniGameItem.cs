/*
 * Sets a mini-game icon's state once on Start from GameResourcesManager. The state starts as
 * Waiting with the button disabled, and stays so unless the asset bundle exists. If it exists, the
 * state becomes Ready when isVersionCache reports the cached version, otherwise Update. Update and
 * Waiting show an overlay sprite on imgStatus, and Ready shows none.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniGameItem : MonoBehaviour
{
    public TELRINIA.Utility.MiniGameType gameType;
    public TELRINIA.Utility.MiniGameStatus gameStatus;

    public string bundleName;
    public Image imgStatus;
    public Image imgProgress;

    public Sprite spUpdate;
    public Sprite spNotActive;

    void Start()
    {
        initStatus();
    }
    
    void initStatus()
    {
        Debug.Log("initStatus" + bundleName);
        gameStatus = TELRINIA.Utility.MiniGameStatus.Waiting;
        this.gameObject.GetComponent<Button>().interactable = false;

        // An empty bundleName skips both manager calls and leaves the item in Waiting with its
        // button disabled.
        if (bundleName != string.Empty && GameResourcesManager.instance.checkBundleExist(bundleName))
        {
            Debug.Log("Exist " + bundleName);

            if (GameResourcesManager.instance.isVersionCache(bundleName))
            {
                Debug.Log("Ready  " + bundleName);
                gameStatus = TELRINIA.Utility.MiniGameStatus.Ready;
            }
            else
            {
                Debug.Log("Update  " + bundleName);
                gameStatus = TELRINIA.Utility.MiniGameStatus.Update;
            }

            this.gameObject.GetComponent<Button>().interactable = true;
        }

        // The overlay is hidden first so that Ready, which has no case below, ends with no
        // overlay.
        imgStatus.gameObject.SetActive(false);
        switch (gameStatus)
        {
            case TELRINIA.Utility.MiniGameStatus.Update:
                imgStatus.gameObject.SetActive(true);
                imgStatus.sprite = spUpdate;
                break;
            case TELRINIA.Utility.MiniGameStatus.Waiting:
                imgStatus.gameObject.SetActive(true);
                imgStatus.sprite = spNotActive;
                break;
        }
    }

}
