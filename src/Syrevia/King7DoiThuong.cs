/*
 * Every trade follows the same chain: a click checks the balance and asks for confirmation, then a
 * SmartFox GET_TRADE_CARD_TOKEN request is sent with an actionType. OnResponse receives the echoed
 * actionType and starts a coroutine that calls the shop URL with the returned bearer token. Shop
 * URLs and the minimum balance come from the DOI_THUONG config group, which Awake requests before
 * anything else. Card and product lists download on the first Show, and again on the next one
 * after a failed download. Later item clicks and the history tab all depend on those URLs being
 * set. The _data field is shared and overwritten by whichever download parsed last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using UnityEngine.Networking;
using Sfs2X;
using Sfs2X.Util;
using Sfs2X.Entities;
using Sfs2X.Core;
using Sfs2X.Logging;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Syrevia.Game;
using Scripts.Network;

namespace Syrevia {
	public class King7DoiThuong : MonoBehaviour
	{
		public GameObject goMainPanel;
		public GameObject goMainBackground;

		/// <summary>
		/// Buttons for the main tabs, in OnTabChange order: 0 is cards, 1 is goods, 2 is history.
		/// Child 0 of each button is the highlight that marks the selected tab.
		/// </summary>
		public Button[]	tab;
		public GameObject cntNoItem;
		public GameObject cntDoiThe;
		public GameObject cntDoiQua;
		public GameObject cntLichSu;

		public GameObject cntDoiThe_CardListHolder;
		public GameObject cntDoiQua_ProductListHolder;
		public GameObject cntLichSu_TradeListHolder;

		/// <summary>
		/// Provider sub-tabs under the card tab, indexed as OnDoiTheChangeTab maps them: MB 0, VT
		/// 1, VN 2, BIT 3.
		/// </summary>
		public Button[] tabDoiThe;

		public GameObject goMobileCardPanel;
		public GameObject goMobileCardBackground;
		public Text		txtMC_Cash;
		public Text		txtMC_Serial;
		public Text		txtMC_Code;
		public Text		txtMC_Expire;
		public Image	imgMC_Provider;

		public GameObject goProductPanel;
		public GameObject goProductBackground;
		public Text		txtPName;
		public Image	imgPAvatar;
		public Text		txtPCode;
		
		// mobile card
		string base_url =  string.Empty;
		/// <summary>
		/// These stay empty until LoadConfig runs. Each request joins base_url with one of these
		/// paths, so a call made before the config reply goes to an incomplete address.
		/// </summary>
		string card_list_url = string.Empty;
		string trade_card_url = string.Empty;
		string trade_list_url = string.Empty;

		// Product
		string product_list_url = string.Empty;
		string trade_product_url = string.Empty;

		private SmartFox sfs;
		/// <summary>
		/// Holds the most recently parsed JSON from the card list, product list, trade history or
		/// trade-card reply, whichever finished last.
		/// </summary>
		private JSONNode _data;

		/// <summary>
		/// Balance that must still remain after paying. It is added to every item price in the
		/// click checks.
		/// </summary>
		private double minTradeCash;

		private bool isLoaded	= false;

		/// <summary>
		/// If the connection manager isn't initialized, no listener is attached and no config is
		/// requested, so no server reply reaches this panel.
		/// </summary>
		void Awake() {
			if (!ConnectionManager.IsInitialized)
			{
				return;
			}

			sfs = ConnectionManager.Connection;
			sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);

			isLoaded = false;
			GetConfig();
		}

		/// <summary>
		/// Any index other than 0 to 2 leaves every content area hidden, including the no-item
		/// view.
		/// </summary>
		public void OnTabChange(int idx) 
		{
			cntNoItem.SetActive (false);
			cntDoiThe.SetActive (false);
			cntLichSu.SetActive (false);
			cntDoiQua.SetActive (false);

			for (int i = 0; i < tab.Length; i++) {
				if (i == idx) {
					tab[i].transform.GetChild (0).gameObject.SetActive(true);
				}
				else {
					tab[i].transform.GetChild (0).gameObject.SetActive(false);
				}
			}

			switch (idx) 
			{
			case 0:
				cntDoiThe.SetActive (true);
				OnDoiTheChangeTab ("MB");
				break;
			case 1:
				cntDoiQua.SetActive (true);
				break;
			case 2:
				cntLichSu.SetActive (true);
				GetTradeList ();
				break;
			}
		}

		private void TradeCard_OnClick(string commodityCode, double kmkCash, string provider, double vndCash) {
			// Example: a card priced at 50,000 with minTradeCash 10,000 needs 60,000. A player
			// holding 55,000 gets the warning and no request is sent.
			double needKmk = kmkCash + minTradeCash;

			if (sfs.MySelf.GetVariable ("UserCash").GetDoubleValue() < needKmk) {
				TELRINIA.UI.Prefaps.ModalDialogInstance.Instance.Show(string.Format("Bạn phải có tối thiểu {0:N0} xu để đổi thẻ này!!!", needKmk));
				return;
			}

			string providerName = string.Empty;

			// An unknown provider code leaves providerName empty in the confirmation text.
			switch (provider) 
			{
			case "VT":
				providerName = "Viettel";
				break;
			case "VN":
				providerName = "Vinaphone";
				break;
			case "MB":
				providerName = "Mobifone";
				break;
			case "BIT":
				providerName = "Bit";
				break;
			}

			string message = string.Format ("Bạn có chắc chắn muốn dùng {2} xu để đổi thẻ {0} mệnh giá {1} VND không?", providerName, Commons.GetFriendlyNumber(vndCash), Commons.GetFriendlyNumber(kmkCash));
			// Only the confirm button calls TradeCardConfirm. Cancel passes null, so nothing is
			// sent.
			TELRINIA.UI.Prefaps.ModalDialogInstance.Instance.Show("THÔNG BÁO", message, "HỦY BỎ", null, "ĐỒNG Ý", delegate {
				TradeCardConfirm(commodityCode);
			});
		}

		/// <summary>
		/// The server's reply returns through OnResponse under the same command. Its actionType
		/// "Trade" routes it to TradeCardRespone.
		/// </summary>
		private void TradeCardConfirm(string commodityCode) {
			Waiting.Start ();
			ISFSObject outParams = SFSObject.NewInstance ();
			outParams.PutUtfString ("id", commodityCode);
			outParams.PutUtfString ("actionType", "Trade");

			ConnectionManager.SendRequest ("GET_TRADE_CARD_TOKEN", outParams);
		}

		private void TradeProduct_OnClick(string commodityCode, double cash, string pName) {
			// Same rule as for cards: the item price plus minTradeCash must be covered by the
			// UserCash variable.
			double needKmk = cash + minTradeCash;

			if (sfs.MySelf.GetVariable ("UserCash").GetDoubleValue() < needKmk) {
				TELRINIA.UI.Prefaps.ModalDialogInstance.Instance.Show(string.Format("Bạn phải có tối thiểu {0:N0} xu để đổi vật phẩm này!!!", needKmk));
				return;
			}

			string message = string.Format ("Bạn có chắc chắn muốn dùng {1} xu để đổi vật phẩm '{0}' không?", pName, Commons.GetFriendlyNumber(cash));
			TELRINIA.UI.Prefaps.ModalDialogInstance.Instance.Show("THÔNG BÁO", message, "HỦY BỎ", null, "ĐỒNG Ý", delegate {
				TradeProductConfirm(commodityCode);
			});
		}

		private void TradeProductConfirm(string commodityCode) {
			Waiting.Start ();
			ISFSObject outParams = SFSObject.NewInstance ();
			outParams.PutUtfString ("id", commodityCode);
			outParams.PutUtfString ("actionType", "Trade_Product");

			ConnectionManager.SendRequest ("GET_TRADE_CARD_TOKEN", outParams);
		}

		#region SFS
		/// <summary>
		/// A single listener handles every extension response. It dispatches on cmd and, for token
		/// requests, on the actionType the server echoes back.
		/// </summary>
		private void OnResponse(BaseEvent evt)
		{
			string cmd = evt.Params["cmd"] as string;
			Debug.Log("Received response with command: "+cmd);

			ISFSObject pars = (SFSObject)evt.Params["params"];
			if (cmd != null) {
				switch (cmd) 
				{
				case "GET_CONFIG":
					string configGroupKey = pars.GetUtfString("configGroupKey");
					if ("DOI_THUONG".Equals(configGroupKey)) {
						LoadConfig(pars);
					}
					break;
				case "GET_TRADE_CARD_TOKEN":
					// One command serves three flows, so the actionType sent out decides which
					// handler gets the token.
					string actionType = pars.GetUtfString("actionType");
					if ("Trade".Equals(actionType)) {
						TradeCardRespone(pars);
					} else if ("TradeList".Equals(actionType)) {
						TradeListRespone(pars);
					} else if ("Trade_Product".Equals(actionType)) {
						TradeProductRespone(pars);
					}
					break;
				}
			}

			// Runs for every extension response, including unrelated commands and failed token
			// replies, so the waiting indicator is cleared either way.
			Waiting.Stop ();
		}

		private void GetConfig() {
			ISFSObject outParams = SFSObject.NewInstance ();
			outParams.PutUtfString ("configGroupKey", "DOI_THUONG");

			ConnectionManager.SendRequest ("GET_CONFIG", outParams);
		}

		/// <summary>
		/// Keys and values are parallel arrays paired by index. Unknown keys are ignored, and a
		/// repeated key keeps its last value.
		/// </summary>
		private void LoadConfig(ISFSObject pars) {
			List<string> arrConfigKey = new List<string>(pars.GetUtfStringArray ("arrConfigKey"));
			List<string> arrConfigValue = new List<string>(pars.GetUtfStringArray ("arrConfigValue"));

			for (int i = 0; i < arrConfigKey.Count; i++) {
				if ("BASE_URL".Equals (arrConfigKey [i])) {
					base_url = arrConfigValue[i];
				} else if ("CARD_LIST_URL".Equals(arrConfigKey [i])) {
					card_list_url = arrConfigValue[i];
				} else if ("TRADE_CARD_URL".Equals(arrConfigKey [i])) {
					trade_card_url = arrConfigValue[i];
				} else if ("TRADE_LIST_URL".Equals(arrConfigKey [i])) {
					trade_list_url = arrConfigValue[i];
				} else if ("MIN_CASH".Equals(arrConfigKey [i])) {
					minTradeCash = System.Convert.ToDouble(arrConfigValue[i]);
				} else if ("PRODUCT_LIST_URL".Equals(arrConfigKey [i])) {
					product_list_url = arrConfigValue[i];
				} else if ("TRADE_PRODUCT_URL".Equals(arrConfigKey [i])) {
					trade_product_url = arrConfigValue[i];
				}
			}
		}

		//------------------------------------------------------------------------------
		// trade Card
		//------------------------------------------------------------------------------
		private void TradeCardRespone(ISFSObject pars) {
			bool status = pars.GetBool ("status");
			if (!status) {
				TELRINIA.UI.Prefaps.ModalDialogInstance.Instance.Show("Có lỗi trong quá trình giao dịch. Mời bạn thử lại sau!!!");
				return;
			}

			// The server returns the commodity id and puts the bearer token for the shop call in
			// "message".
			string commodityCode = pars.GetUtfString ("id");
			string token = pars.GetUtfString ("message");

			StartCoroutine (_postTradeCard (token, commodityCode));
		}

		private IEnumerator _postTradeCard(string token, string commodityCode) {
			Waiting.Start ();
			// Posts a JSON body that names the commodity, quantity, paying currency KMK and the
			// player's UserID, with the token in the Authorization header.
			string url = base_url + trade_card_url;

			Dictionary<string, string> postHeader = new Dictionary<string, string>();
			postHeader.Add("Content-Type", "application/json");
			postHeader.Add("Authorization", "Bearer " + token);

			var postJson = new JSONClass();
			Debug.Log ("commodityCode:" + commodityCode);

			postJson.Add("commodityCode", commodityCode);
			postJson.Add("quantity", "1");
			postJson.Add("paidCCY", "KMK");
			postJson.Add("userId", sfs.MySelf.GetVariable ("UserID").GetStringValue());
			// SimpleJSON writes every value as a string. This replace turns the quoted "1" into a
			// bare number in the JSON text.
			string sJson = postJson.ToString().Replace("\"1\"", "1");
			byte[] formData = System.Text.Encoding.UTF8.GetBytes(sJson);

			WWW data = new WWW(url, formData, postHeader);
			yield return data;
			Debug.Log (data);
			if (data.error != null) {
				// The status code is read from the STATUS response header. For 500, 401 and 403
				// the server's body text is shown as is; any other failure gets the generic
				// message.
				string statusLine;
				data.responseHeaders.TryGetValue("STATUS", out statusLine);
				int errorCode = Commons.parseResponseCode(statusLine);
				if (errorCode == 500 || errorCode == 401 || errorCode == 403) {
					TELRINIA.UI.Prefaps.ModalDialogInstance.Instance.Show(data.text);
				} else {
					TELRINIA.UI.Prefaps.ModalDialogInstance.Instance.Show("Có lỗi trong quá trình giao dịch. Mời bạn thử lại sau!!!");
				}
				Debug.Log(data.error);
				Debug.Log ("postJson: " + sJson);
				yield break;
			}

			_data = JSON.Parse (data.text);
			// Only the first entry of the cards array is shown.
			JSONNode card = _data ["cards"] [0];
			txtMC_Cash.text = Commons.GetFriendlyNumber (card ["amount"].AsDouble) + " VND";
			txtMC_Serial.text = "Serial: " + card ["serial"].Value;
			txtMC_Code.text = "Mã thẻ: " + card ["code"].Value;
			txtMC_Expire.text = "Hết hạn: " + card ["expired"].Value;

			string provider = card ["provider"].Value;

			// An unknown provider code leaves the sprite from the previous trade in place.
			switch (provider) {
			case "VT":
				imgMC_Provider.sprite = Resources.Load<Sprite> ("Sprites/NapTien/ppup-napkrao-viettel");
				break;
			case "VN":
				imgMC_Provider.sprite = Resources.Load<Sprite> ("Sprites/NapTien/ppup-napkrao-vina");
				break;
			case "MB":
				imgMC_Provider.sprite = Resources.Load<Sprite> ("Sprites/NapTien/ppup-napkrao-mobi");
				break;
			case "BIT":
				imgMC_Provider.sprite = Resources.Load<Sprite> ("Sprites/NapTien/ppup-napkrao-bit");
				break;
			}

			_mobileCard_Show ();
			Waiting.Stop ();
		}

		//------------------------------------------------------------------------------
		// trade Product
		//------------------------------------------------------------------------------
		private void TradeProductRespone(ISFSObject pars) {
			bool status = pars.GetBool ("status");
			if (!status) {
				TELRINIA.UI.Prefaps.ModalDialogInstance.Instance.Show("Có lỗi trong quá trình giao dịch. Mời bạn thử lại sau!!!");
				return;
			}

			string commodityCode = pars.GetUtfString ("id");
			string token = pars.GetUtfString ("message");

			StartCoroutine (_postTradeProduct (token, commodityCode));
		}

		private IEnumerator _postTradeProduct(string token, string commodityCode) {
			Waiting.Start ();
			string url = base_url + trade_product_url;

			Dictionary<string, string> postHeader = new Dictionary<string, string>();
			postHeader.Add("Content-Type", "application/json");
			postHeader.Add("Authorization", "Bearer " + token);

			var postJson = new JSONClass();
			postJson.Add("commodityCode", commodityCode);
			postJson.Add("payingCCY", "KMK");
			postJson.Add("userId", sfs.MySelf.GetVariable ("UserID").GetStringValue());
			byte[] formData = System.Text.Encoding.UTF8.GetBytes(postJson.ToString());

			WWW data = new WWW(url, formData, postHeader);
			yield return data;
			if (data.error != null) {
				string statusLine;
				data.responseHeaders.TryGetValue("STATUS", out statusLine);
				int errorCode = Commons.parseResponseCode(statusLine);
				if (errorCode == 500 || errorCode == 401 || errorCode == 403) {
					TELRINIA.UI.Prefaps.ModalDialogInstance.Instance.Show(data.text);
				} else {
					TELRINIA.UI.Prefaps.ModalDialogInstance.Instance.Show("Có lỗi trong quá trình giao dịch. Mời bạn thử lại sau!!!");
				}
				Debug.Log(data.error);
				Debug.Log ("url:" + url);
				Debug.Log ("postJson: " + postJson.ToString ());
				yield break;
			}

			// The reply's deliveryCode is the redeem code shown to the player.
			JSONNode product = JSON.Parse (data.text);
			string code = product ["deliveryCode"].Value;

			// The name and image are copied from the list entry with the same commodity code. If
			// none matches, the dialog keeps the name and image it last showed.
			for (int i=0;i<cntDoiQua_ProductListHolder.transform.childCount;i++) {
				ProductEntity pe = cntDoiQua_ProductListHolder.transform.GetChild (i).GetComponent<ProductEntity> ();

				if (pe.CommodityCode == commodityCode) {
					
					txtPName.text = pe.txtName.text;
					txtPCode.text = "Mã đổi: " + code;
					imgPAvatar.sprite = pe.imgAvatar.sprite;

					break;
				}
			}

			_product_Show ();
			Waiting.Stop ();
		}

		private void TradeListRespone(ISFSObject pars) {
			bool status = pars.GetBool ("status");
			if (!status) {
				TELRINIA.UI.Prefaps.ModalDialogInstance.Instance.Show("Có lỗi sảy ra. Mời bạn thử lại sau!!!");
				return;
			}

			string token = pars.GetUtfString ("message");

			// Old rows are removed in reverse so indices stay valid while iterating. Destroy takes
			// effect at the end of the frame.
			for (int i = cntLichSu_TradeListHolder.transform.childCount - 1; i >= 0; --i)
			{
				GameObject.Destroy(cntLichSu_TradeListHolder.transform.GetChild(i).gameObject);
			}

			StartCoroutine (_postTradeList (token));
		}

		private IEnumerator _postTradeList(string token) {
			Waiting.Start ();
			string url = base_url + trade_list_url;

			Dictionary<string, string> postHeader = new Dictionary<string, string>();
			postHeader.Add("Authorization", "Bearer " + token);

			// A null body makes WWW send a GET with only the Authorization header.
			WWW data = new WWW(url, null, postHeader);
			yield return data;
			if (data.error != null) {
				TELRINIA.UI.Prefaps.ModalDialogInstance.Instance.Show("Có lỗi trong quá trình giao dịch. Mời bạn thử lại sau!!!");
				Debug.Log(data.error);
				yield break;
			}

			_data = JSON.Parse (data.text);
			// Each history item becomes one TradeHistoryItem row filled by
			// MobileCardListEntity.SetInfo.
			for (int i = 0; i < _data ["items"].Count; i++) {
				GameObject go = Instantiate(Resources.Load<GameObject>("Prefaps/DoiThuong/TradeHistoryItem"));
				MobileCardListEntity item = go.GetComponent<MobileCardListEntity>();

				item.SetInfo (_data["items"] [i]);
				go.transform.SetParent(cntLichSu_TradeListHolder.transform);
				go.transform.localScale = Vector3.one;
			}

			// Pads the list to at least six rows. For example, 2 trades add 4 empty rows, while 8
			// trades add none.
			for (int i = _data ["items"].Count; i < 6; i++) {
				GameObject go = Instantiate(Resources.Load<GameObject>("Prefaps/DoiThuong/TradeHistoryItem"));
				MobileCardListEntity item = go.GetComponent<MobileCardListEntity>();
				item.SetInfoNone ();
				go.transform.SetParent(cntLichSu_TradeListHolder.transform);
				go.transform.localScale = Vector3.one;
			}
			Waiting.Stop ();
		}
		#endregion

		public void Show()
		{
			StartCoroutine (_show ());
		}
		/// <summary>
		/// Starts the background at zero scale and hands Commons.MoveObjectToPos a Vector3.one
		/// target over 0.3 seconds.
		/// </summary>
		IEnumerator _show() {
			goMainPanel.SetActive (true);
			goMainBackground.transform.localScale = Vector3.zero;
			StartCoroutine (Commons.MoveObjectToPos (goMainBackground, goMainBackground.transform.position, Vector3.one, 0.3f));

			if (!isLoaded) {
				// Set before the downloads and cleared by a failed one, so later opens skip both
				// downloads only once they have loaded.
				isLoaded = true;
				Waiting.Start ();
				// Products load before cards, one after the other, under a single waiting
				// indicator.
				yield return StartCoroutine (BindProduct());
				yield return StartCoroutine (BindCardMobile());
				Waiting.Stop ();
			}

			// Always opens on the card tab, filtered to the MB provider.
			OnTabChange (0);
		}

		public void Close()
		{
			StartCoroutine (_close ());
		}
		/// <summary>
		/// Waits for the shrink coroutine before hiding the panel, so the panel stays visible while
		/// it scales down.
		/// </summary>
		IEnumerator _close() {
			yield return StartCoroutine (Commons.MoveObjectToPos (goMainBackground, goMainBackground.transform.position, Vector3.zero, 0.3f));
			goMainPanel.SetActive (false);
		}

		void _mobileCard_Show() {
			goMobileCardPanel.SetActive (true);
			goMobileCardBackground.transform.localScale = Vector3.zero;
			StartCoroutine (Commons.MoveObjectToPos (goMobileCardBackground, goMobileCardBackground.transform.position, Vector3.one, 0.3f));
		}
		public void MobileCard_Close() {
			StartCoroutine (_mobileCard_Close ());
		}
		IEnumerator _mobileCard_Close() {
			yield return StartCoroutine (Commons.MoveObjectToPos (goMobileCardBackground, goMobileCardBackground.transform.position, Vector3.zero, 0.3f));
			goMobileCardPanel.SetActive (false);
		}

		void _product_Show() {
			goProductPanel.SetActive (true);
			goProductBackground.transform.localScale = Vector3.zero;
			StartCoroutine (Commons.MoveObjectToPos (goProductBackground, goProductBackground.transform.position, Vector3.one, 0.3f));
		}
		public void Product_Close() {
			StartCoroutine (_product_Close ());
		}
		IEnumerator _product_Close() {
			yield return StartCoroutine (Commons.MoveObjectToPos (goProductBackground, goProductBackground.transform.position, Vector3.zero, 0.3f));
			goProductPanel.SetActive (false);
		}

		// ----------------------------
		// MOBILE CARD
		// ----------------------------
		IEnumerator BindCardMobile() {
			// The old entries are cleared before the request, so the list is empty while the
			// download runs and stays empty on failure.
			for (int i = cntDoiThe_CardListHolder.transform.childCount - 1; i >= 0; --i)
			{
				GameObject.Destroy(cntDoiThe_CardListHolder.transform.GetChild(i).gameObject);
			}

			string url = base_url + card_list_url;
			WWW www = new WWW(url);
			yield return www;
			if (www.error != null) {
				TELRINIA.UI.Prefaps.ModalDialogInstance.Instance.Show("Có lỗi trong quá trình giao dịch. Mời bạn thử lại sau!!!");
				Debug.Log(www.error);
				Waiting.Stop ();
				isLoaded = false;
				yield break;
			}

			_data = JSON.Parse (www.text);
			// SimpleJSON's parse can return null, for example on an empty body. The list is then
			// left empty.
			if (_data == null) {
				yield break;
			}

			// Expects a top-level array in which each element is one card offer.
			for(int i=0;i<_data.Count;i++) {
				bindCardMobileItem(_data[i]);
			}
		}

		// ----------------------------
		// Product
		// ----------------------------
		IEnumerator BindProduct() {
			for (int i = cntDoiQua_ProductListHolder.transform.childCount - 1; i >= 0; --i)
			{
				GameObject.Destroy(cntDoiQua_ProductListHolder.transform.GetChild(i).gameObject);
			}

			string url = base_url + product_list_url;
			WWW www = new WWW(url);
			yield return www;
			if (www.error != null) {
				TELRINIA.UI.Prefaps.ModalDialogInstance.Instance.Show("Có lỗi trong quá trình giao dịch. Mời bạn thử lại sau!!!");
				Debug.Log(www.error);
				Waiting.Stop ();
				isLoaded = false;
				yield break;
			}

			_data = JSON.Parse (www.text);
			if (_data == null) {
				yield break;
			}

			// Each product coroutine is started without waiting for it. BindProduct can therefore
			// finish before entries appear, and entries attach in the order their SetInfo
			// completes.
			for(int i=0;i<_data.Count;i++) {
				StartCoroutine (bindProductItem(_data[i]));
			}
		}

		/// <summary>
		/// commodityCode, kmkCash, provider and vndCash are locals of each call. Each button's
		/// listener therefore keeps its own item's values.
		/// </summary>
		void bindCardMobileItem(JSONNode _item)
		{
			GameObject go = Instantiate(Resources.Load<GameObject>("Prefaps/DoiThuong/MobileCardEntity"));
			MobileCardEntity item = go.GetComponent<MobileCardEntity> ();

			string provider = _item ["description"] ["provider"].Value;
			double vndCash = _item["oriValue"].AsDouble;
			double kmkCash = _item["prices"]["KMK"].AsDouble;

			string commodityCode = _item ["commodityCode"].Value;
			item.SetInfo (provider, vndCash, kmkCash, commodityCode);
            item.GetComponent<Button>().onClick.AddListener(delegate() {
				TradeCard_OnClick(commodityCode, kmkCash, provider, vndCash);
			});

			go.transform.SetParent(cntDoiThe_CardListHolder.transform);
			go.transform.localScale = Vector3.one;
		}

		/// <summary>
		/// Reads the title, image URL and KMK price from the item's JSON and waits on SetInfo. The
		/// entry is parented and its click handler attached only after that finishes.
		/// </summary>
		IEnumerator bindProductItem(JSONNode _item)
		{
			GameObject go = Instantiate(Resources.Load<GameObject>("Prefaps/DoiThuong/ProductEntity"));
			ProductEntity item = go.GetComponent<ProductEntity> ();

			string pName = _item ["description"] ["title"].Value;
			string pAvatarUrl = _item ["description"] ["url"].Value;
			double pCash = _item["prices"]["KMK"].AsDouble;

			string commodityCode = _item ["commodityCode"].Value;
			yield return item.SetInfo (pName, pCash, pAvatarUrl, commodityCode);
            item.GetComponent<Button>().onClick.AddListener(delegate() {
				TradeProduct_OnClick(commodityCode, pCash, pName);
			});

			go.transform.SetParent(cntDoiQua_ProductListHolder.transform);
			go.transform.localScale = Vector3.one;
		}

		/// <summary>
		/// An unrecognised provider falls back to index 0.
		/// </summary>
		public void OnDoiTheChangeTab(string provider) {
			int idx = 0;
			switch (provider) {
			case "MB":
				idx = 0;
				break;
			case "VT":
				idx = 1;
				break;
			case "VN":
				idx = 2;
				break;
			case "BIT":
				idx = 3;
				break;
			}
			for (int i = 0; i < tabDoiThe.Length; i++) {
				if (i == idx) {
					tabDoiThe[i].transform.GetChild (0).gameObject.SetActive(true);
				}
				else {
					tabDoiThe[i].transform.GetChild (0).gameObject.SetActive(false);
				}
			}

			// Each card entry receives the selected provider code through SetActive, which this
			// panel relies on to filter the list.
			for (int i = 0; i < cntDoiThe_CardListHolder.transform.childCount; i++) {
				MobileCardEntity cardProvider = cntDoiThe_CardListHolder.transform.GetChild (i).GetComponent<MobileCardEntity> ();
				cardProvider.SetActive (provider);
			}
		}

		/// <summary>
		/// The reply arrives in OnResponse with actionType "TradeList", which clears the history
		/// rows and fetches the list.
		/// </summary>
		void GetTradeList()
		{
			Waiting.Start ();
			ISFSObject outParams = SFSObject.NewInstance ();
			outParams.PutUtfString ("actionType", "TradeList");

			ConnectionManager.SendRequest ("GET_TRADE_CARD_TOKEN", outParams);
		}
	}
}
