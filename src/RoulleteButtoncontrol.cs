/*
 * Button handlers for the lucky wheel screen, linking the VQMMManager on the "LuckyLoop" object
 * with RoulleteGamecontrol.instance. ButtonSelect and ButtonNext send a spin request only while
 * the wheel is idle and vq.quay allows it, then clear vq.quay and vq.delay. Update watches
 * vq.delay and starts the wheel animation each time the flag turns true.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class RoulleteButtoncontrol : MonoBehaviour
{
    TELRINIA.VQMM.VQMMManager vq;
    void Start()
    {
        // Needs an active object named LuckyLoop with a VQMMManager; GameObject.Find returns null
        // otherwise, and every later read of vq throws.
        vq = GameObject.Find("LuckyLoop").GetComponent <TELRINIA.VQMM.VQMMManager>();
    }
    public void ButtonSelect()
    {
        if (!RoulleteGamecontrol.instance.dkquay&&vq.quay)
        {           
            vq.Quay_OnClick();
            gameObject.transform.localScale = new Vector3(0.54f,0.54f,0.54f);
            vq.quay = false;
            vq.delay = false;
        }
    }
    void Update()
    {       
        if (vq.delay)
        {
            RoulleteGamecontrol.instance.ClickButton();
            // The flag is cleared at once, so each time it is raised, ClickButton runs only once.
            vq.delay = false;
        }
    }
    void DelayClickButton()
    {
        
        RoulleteGamecontrol.instance.ClickButton();
    }
    public void ButtonGet()
    {
        RoulleteGamecontrol.instance.panelTB.SetActive(false);
    }
    public void ButtonNext()
    {
        if (!RoulleteGamecontrol.instance.dkquay && vq.quay)
        {
            RoulleteGamecontrol.instance.panelTB.SetActive(false);           
            vq.Quay_OnClick();
            vq.quay = false;
            vq.delay = false;
        }
    }
    public void ButtonBackClick()
    {
        gameObject.SetActive(false);
        // Restores the news panel to full scale when the wheel screen closes.
        Syrevia.HUDCanvas.Instance.PanelReadNews.transform.localScale = Vector3.one;
    }
}
