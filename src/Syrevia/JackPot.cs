/*
 * Drives the jackpot panel: server replies reach ResponseReceived, which routes them by command
 * name to JP_Info, JP_Join or JP_Award. Those handlers update the shared jpCash property, whose
 * setter animates the on-screen total, switch the join button on or off, and add rows to the
 * history list. The join button sends a JACK_POT_JOIN extension request, and the reply comes back
 * through the same dispatcher. Show and Hide animate the dialog's first child in and out, and
 * Tab_Change switches between the rules and history views.
 */
using System;
using Sfs2X.Core;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Syrevia
{
    public class JackPot : MonoBehaviour
    {
        public GameObject goHuVang;
        public Text txtTotalCash;
        public Image imgTotalCash;
        public GameObject ThamGiaPanel;
        public GameObject LuatChoiPanel;
        public GameObject LichSuPanel;
        public Button btnThamGia;
        public Button tabLuatChoi;
        public Button tabLichSu;
        public Text txtLuatChoi;
        public ScrollRect luatChoiScroll;
        public ScrollRect historyScroll;
        public GameObject AwardPanel;
        public Text txtAward;
        public Image imgAward;
        SmartFox sfs;

        /// <summary>
        /// Handle of the running total animation, kept so that a newer value can stop an older
        /// animation before it finishes.
        /// </summary>
        Coroutine _jpCashCoroutine = null;
        double _jpCash = 0;
        private double jpCash
        {
            get { return _jpCash; }
            set
            {
                if (_jpCashCoroutine != null)
                {
                    StopCoroutine(_jpCashCoroutine);
                }
                // The animation starts from the old stored value before that value is overwritten;
                // swapping these two lines would animate from the new value to itself. For
                // example, a change from 1000 to 1500 asks Commons.CurrencyChange to move
                // txtTotalCash from 1000 to 1500 over 1 second.
                _jpCashCoroutine = StartCoroutine(Commons.CurrencyChange(txtTotalCash, _jpCash, value, 1f, true));
                _jpCash = value;
            }
        }
        void Awake()
        {

        }

        /// <summary>
        /// Routes an extension reply by its "cmd" string and ignores any command other than the
        /// three jackpot ones; each handler checks the "status" flag itself.
        /// </summary>
        void ResponseReceived(BaseEvent evt)
        {
            string cmd = (string)evt.Params["cmd"];
            SFSObject param = (SFSObject)evt.Params["params"];
            Debug.Log("ResponseReceived: " + cmd + " - status:" + param.GetBool("status"));
            switch (cmd)
            {
                case "JACK_POT_INFO":
                    JP_Info(param);
                    break;
                case "JACK_POT_JOIN":
                    JP_Join(param);
                    break;
                case "JACK_POT_AWARD":
                    JP_Award(param);
                    break;
            }
        }
        public void Open_OnClick()
        {
            // The first open on a connection listens to it and asks for the jackpot, whose history
            // replaces the rows listed so far; pushes keep it current.
            if (sfs != Scripts.Network.ConnectionManager.Connection)
            {
                foreach (Transform row in historyScroll.transform.GetChild(0))
                {
                    Destroy(row.gameObject);
                }
                sfs = Scripts.Network.ConnectionManager.Connection;
                sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
                sfs.Send(new ExtensionRequest("JACK_POT_INFO", new SFSObject()));
            }
			StartCoroutine(Show());
        }
        /// <summary>
        /// Closes only when the pointer lies outside the dialog's first child, so a click on the
        /// backdrop dismisses it and clicks inside do nothing.
        /// </summary>
        public void Close_OnClick()
        {

            RectTransform rect = ThamGiaPanel.transform.GetChild(0).GetComponent<RectTransform>();
            Vector2 mousePos = Input.mousePosition;
            Vector3[] fourCorners = new Vector3[4];
            rect.GetWorldCorners(fourCorners);
            // Corner 0 is the bottom-left and corner 2 the top-right of the rectangle, so any one
            // of these four tests means the pointer is outside its box.
            if (mousePos.x < fourCorners[0].x
                    || mousePos.x > fourCorners[2].x
                    || mousePos.y < fourCorners[0].y
                    || mousePos.y > fourCorners[2].y)
                StartCoroutine(Hide());
        }
        /// <summary>
        /// Index 0 selects the rules tab and index 1 the history tab. Both tab sprites are reloaded
        /// each time so exactly one shows as active; any other index only resets the sprites.
        /// </summary>
        public void Tab_Change(int index)
        {
            tabLuatChoi.image.sprite = index == 0 ? Resources.Load<Sprite>("Sprites/Game/ppu-tab3-L-active") : Resources.Load<Sprite>("Sprites/Game/ppu-tab3-L");
            tabLichSu.image.sprite = index == 1 ? Resources.Load<Sprite>("Sprites/Game/ppu-tab3-R-active") : Resources.Load<Sprite>("Sprites/Game/ppu-tab3-R");
            if (index == 0)
            {
                // The selected panel is animated toward Vector3.one and the other toward (0, 1,
                // 1), whose x component is zero.
                StartCoroutine(Commons.MoveObjectToLocalPos(LuatChoiPanel.transform.gameObject, LuatChoiPanel.transform.localPosition,Vector3.one, 0.3f, true, false, 0f));
                StartCoroutine(Commons.MoveObjectToLocalPos(LichSuPanel.transform.gameObject, LichSuPanel.transform.localPosition,new Vector3(0f,1f,1f), 0.3f, true, false, 0f));
                luatChoiScroll.ScrollToTop();
            }
            else if (index == 1)
            {
                StartCoroutine(Commons.MoveObjectToLocalPos(LuatChoiPanel.transform.gameObject, LuatChoiPanel.transform.localPosition,new Vector3(0f,1f,1f), 0.3f, true, false, 0f));
                StartCoroutine(Commons.MoveObjectToLocalPos(LichSuPanel.transform.gameObject, LichSuPanel.transform.localPosition,Vector3.one, 0.3f, true, false, 0f));
                historyScroll.ScrollToTop();
            }

        }
        /// <summary>
        /// Same switch as Tab_Change, except that it waits for the selected panel's animation to
        /// finish before scrolling that panel to the top.
        /// </summary>
        IEnumerator tab_Change(int index)
        {
            tabLuatChoi.image.sprite = index == 0 ? Resources.Load<Sprite>("Sprites/Game/ppu-tab3-L-active") : Resources.Load<Sprite>("Sprites/Game/ppu-tab3-L");
            tabLichSu.image.sprite = index == 1 ? Resources.Load<Sprite>("Sprites/Game/ppu-tab3-R-active") : Resources.Load<Sprite>("Sprites/Game/ppu-tab3-R");
            if (index == 0)
            {
                StartCoroutine(Commons.MoveObjectToLocalPos(LichSuPanel.transform.gameObject, LichSuPanel.transform.localPosition,new Vector3(0f,1f,1f), 0.3f, true, false, 0f));
                yield return StartCoroutine(Commons.MoveObjectToLocalPos(LuatChoiPanel.transform.gameObject, LuatChoiPanel.transform.localPosition,Vector3.one, 0.3f, true, false, 0f));
                luatChoiScroll.ScrollToTop();
            }
            else if (index == 1)
            {
                StartCoroutine(Commons.MoveObjectToLocalPos(LuatChoiPanel.transform.gameObject, LuatChoiPanel.transform.localPosition,new Vector3(0f,1f,1f), 0.3f, true, false, 0f));
                yield return StartCoroutine(Commons.MoveObjectToLocalPos(LichSuPanel.transform.gameObject, LichSuPanel.transform.localPosition,Vector3.one, 0.3f, true, false, 0f));
                historyScroll.ScrollToTop();
            }

        }
        /// <summary>
        /// Sends an empty request; the outcome arrives later as a JACK_POT_JOIN reply, which
        /// JP_Join handles.
        /// </summary>
        public void ThamGia_OnClick()
        {
            sfs.Send(new ExtensionRequest("JACK_POT_JOIN", new SFSObject()));
        }
        public void JP_Info(ISFSObject pars)
        {
            // A false status hides goHuVang and leaves every other widget as it was.
            if (!pars.GetBool("status"))
            {
                goHuVang.SetActive(false);
                return;
            }
                
            goHuVang.SetActive(true);
            string code = pars.GetUtfString("currencyCode");
            txtLuatChoi.text = pars.GetUtfString("title");
            // Goes through the property setter, so the total animates from its previous value.
            jpCash = pars.GetDouble("totalCash");

            // Only the exact, case-sensitive code "RUB" picks the Krao coin sprite; any other code
            // gets Silling.
            if (code.Equals("RUB"))
                imgTotalCash.sprite = Resources.Load<Sprite>("Sprites/Coins/Krao");
            else
                imgTotalCash.sprite = Resources.Load<Sprite>("Sprites/Coins/Silling");

            // A player who has already joined cannot press the join button again until an award
            // turns it back on.
            bool isJoined = pars.GetBool("isJoined");
            if (isJoined)
            {
                btnThamGia.interactable = false;
            }
            else
            {
                btnThamGia.interactable = true;
            }
            // Each server entry becomes a row under the first child of the history scroll view, in
            // the order received.
            ISFSArray jpHistoryList = pars.GetSFSArray("historyList");

            for (int i = 0; i < jpHistoryList.Size(); i++)
            {
                ISFSObject history = jpHistoryList.GetSFSObject(i);
                GameObject obj = (GameObject)Instantiate(Resources.Load("Prefaps/JackPot/JackPotItem"));
                JackPotItem script = obj.GetComponent<JackPotItem>();
                script.SetInfo(history);
                script.transform.SetParent(historyScroll.gameObject.transform.GetChild(0));
                script.transform.localScale = Vector3.one;
            }
            // Pads the list to five rows with blank placeholders. With 2 entries this adds 3 empty
            // rows; with 5 or more it adds none.
            for (int i = jpHistoryList.Size(); i < 5; i++)
            {
                GameObject obj = (GameObject)Instantiate(Resources.Load("Prefaps/JackPot/JackPotItem"));
                JackPotItem script = obj.GetComponent<JackPotItem>();
                script.SetInfoEmpty();
                script.transform.SetParent(historyScroll.gameObject.transform.GetChild(0));
                script.transform.localScale = Vector3.one;
            }
            // Leaves the rules tab selected after the info is applied.
            Tab_Change(0);
        }
        IEnumerator Show()
        {
            ThamGiaPanel.SetActive(true);
			// The scale is set to zero first, so the animation toward Vector3.one always starts
			// from a collapsed dialog.
			ThamGiaPanel.transform.GetChild(0).localScale = Vector3.zero;
			StartCoroutine(Commons.MoveObjectToLocalPos(ThamGiaPanel.transform.GetChild(0).gameObject, ThamGiaPanel.transform.GetChild(0).localPosition, Vector3.one, 0.3f, true, false, 0f));	
			// Waits one frame after activating the panel before selecting the rules tab.
			yield return null;
			Tab_Change(0);
        }
        IEnumerator Hide()
        {
            ThamGiaPanel.transform.GetChild(0).localScale = Vector3.one;
			StartCoroutine(Commons.MoveObjectToLocalPos(ThamGiaPanel.transform.GetChild(0).gameObject, ThamGiaPanel.transform.GetChild(0).localPosition, Vector3.zero, 0.3f, true, false, 0f));	
			// The 0.4 second wait outlasts the 0.3 second animation, so the panel is switched off
			// only after its closing animation has played.
			yield return new WaitForSeconds(0.4f);
            ThamGiaPanel.SetActive(false);
        }
        void JP_Join(ISFSObject pars)
        {
            if (!pars.GetBool("status"))
            {
                return;
            }
            string userName = pars.GetUtfString("userName");
            Debug.Log("userName:" + userName);

            // Only the player who joined, matched case-insensitively by name, sees the dialog
            // close and the message, and loses the join button; other players only get the new
            // total.
            if (sfs.MySelf.Name.Equals(userName, StringComparison.OrdinalIgnoreCase))
            {
				StartCoroutine(Hide());
                ModalPanel.Instance().Show(pars.GetUtfString("message"));
                btnThamGia.interactable = false;
            }
            // Every successful join reply updates the total, whoever joined.
            jpCash = pars.GetDouble("totalCash");
        }
        void JP_Award(ISFSObject pars)
        {
            if (!pars.GetBool("status"))
            {
                return;
            }
            // An award empties the pot and reopens joining for the next round.
            jpCash = 0;

            btnThamGia.interactable = true;

            GameObject obj = (GameObject)Instantiate(Resources.Load("Prefaps/JackPot/JackPotItem"));
            JackPotItem script = obj.GetComponent<JackPotItem>();
            script.SetInfo(pars);
            script.transform.SetParent(historyScroll.gameObject.transform.GetChild(0));
            script.transform.localScale = Vector3.one;
            // Moves the new winner row to the top, ahead of older history rows and placeholders.
            script.transform.SetAsFirstSibling();
            
            string message = pars.GetUtfString("message");
            string userName = pars.GetUtfString("userName");
            // An exact match with the local user's name chooses between the full celebration and a
            // 5 second message for everyone else.
            if (userName.Equals(sfs.MySelf.Name))
            {
                StartCoroutine(ShowAwardEffect(message));
            }
            else
                StartCoroutine(Commons.ShowMessage(message, Vector3.one, 5f));            
        }
        IEnumerator ShowAwardEffect(string msg)
        {
            txtAward.text = msg;
			StartCoroutine(Commons.MoveObjectToLocalPos(AwardPanel, AwardPanel.transform.localPosition, Vector3.one, 0.3f, true, false, 0f));
            float timeCount = 0;
            // Rotates imgAward by one degree per frame for about three seconds, so the total turn
            // depends on frame rate: at 60 frames per second it turns roughly 180 degrees.
            while (timeCount < 3)
            {
                imgAward.GetComponent<Transform>().Rotate(0, 0, -1);
                timeCount += Time.deltaTime;
                yield return null;
            }
			// AwardPanel is then sent toward Vector3.zero, mirroring the opening call.
			StartCoroutine(Commons.MoveObjectToLocalPos(AwardPanel, AwardPanel.transform.localPosition, Vector3.zero, 0.3f, true, false, 0f));
        }
    }
}
