/*
 * Runs the login screen: guest login by device id, username and password sign-in, registration and
 * Facebook login, each posting a signed JSON body and ending in LoginOk on success. Start calls
 * CheckLogin, which either replays the stored username and MD5 hash or goes straight to a guest
 * login. Every post is signed with an MD5 of four joined values ending in Config.SECRET_KEY. Each
 * reply is parsed as SvcUserResult, and HTTP 200 with an empty messages list counts as success.
 * Successful paths write the auto_login, is_login_fb and is_login_play_now flags that the next
 * CheckLogin reads.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using Facebook.Unity;
using System.Collections.Generic;
using Syrevia;
using Syrevia.UI;
using TELRINIA.UI;
using TELRINIA.Utility;
using TELRINIA.UI.Prefaps;
using TELRINIA.UI.SFS;
using TELRINIA.Entities;
using System.Text.RegularExpressions;

using TELRINIA.UI.Login;

public class login : MonoBehaviour {

	public GameObject btnLogin;
	public InputField txtUserNameLogin;
	public InputField txtPasswordLogin;
	public Button btnRegist;
	public Button btnFaceBook;
	public GameObject fbChangeNamePanel;
	/// <summary>
	/// Set by Ok_changeNameFB; while true, FBInfoResult keeps the typed name instead of building
	/// one from the Facebook first and last name.
	/// </summary>
	private bool changeFBname = false;
	public Text txtnameFB;
	/// <summary>
	/// Uppercased captcha input, compared in SignUp against the generated captcha text.
	/// </summary>
	string captchaInputUpper;
	// facebook
	private string fbToken = string.Empty;
	/// <summary>
	/// Filled across the Facebook steps: AuthCallBack sets the id and token, FBInfoResult sets the
	/// avatar and, unless overridden, the display name, then posts all four.
	/// </summary>
	private string fbAvatar = string.Empty;
	private string socialUserId = string.Empty;
	private string socialDisplayName = string.Empty;
	//register
	public InputField txtUserNameRegist;
	public InputField txtPasswordRegist;
	public InputField txtPasswordRegistConfirm;
	public InputField txtTel;
	public InputField txtCaptchaInput;
	public Text txtCaptcha;

	/// <summary>
	/// Length 6 to 20, only letters, digits, dot and underscore, no dot or underscore at either end
	/// and never two in a row. For example, "john.doe" matches, while "john..doe", "_john1" and
	/// "abc" fail.
	/// </summary>
	private Regex sUserNameAllowedRegEx = new Regex(@"^(?=.{6,20}$)(?![_.])(?!.*[_.]{2})[a-zA-Z0-9._]+(?<![_.])$");

	// Use this for initialization
	void Start () {
		CheckLogin ();
  }

	void CheckLogin()
	{
		// These keys are written by rememberLogin and the success callbacks, so each launch
		// replays the last successful login mode.
		string username = UserData.GetString ("uname");
		// Only the MD5 the sign-in sends is remembered, so the password field starts empty.
		string md5Pass = UserData.GetString ("password");
		bool autoLogin = UserData.GetBool ("auto_login");
		bool playNow = UserData.GetBool ("is_login_play_now");
		bool fb = UserData.GetBool ("is_login_fb");
		// predefine roomid
		UserData.SetString("login_to_games", "1");

		this.txtUserNameLogin.text = username;
		txtPasswordLogin.text = string.Empty;

		if (autoLogin) {
			Debug.Log ("Check auto login");
			// With auto_login set but no stored name or hash, no request is made and the screen
			// waits for input.
			if (!string.IsNullOrEmpty (username) && !string.IsNullOrEmpty (md5Pass)) {

				ModalLoading.Show ();
				Debug.Log ("uname: " + username);
				// Tu dong dang nhap
				StartCoroutine (Syrevia.Commons.SignIn (username, md5Pass, (svcResult) => {
					ModalLoading.Hide ();

					if (svcResult != null && svcResult.messages.Count == 0) {

						Debug.Log ("Login auto OK!");

						LoginOk (svcResult.data);

					} else {

						// A failed auto login falls back to a guest login through the callback
						// handed to the dialog.
						ModalDialogInstance.Init().Show("Lỗi đăng nhập", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!", null, null, null, () =>{
							PlayNow_Onclick();
						});

					}

					Debug.Log ("Auto login responsed!");
				}));
			}
		}
		else if(playNow) {
			PlayNow_Onclick ();
		}
		else if(fb) {
			PlayNow_Onclick ();
		}
		else{
			PlayNow_Onclick ();
		}
			
		// Runs right after any request is started; the replies arrive later in their callbacks.
		txtTel.text = Util.getPhoneNumber ();
	}

	public void GenerateCaptcha()
	{
		// Four characters from Util.GetUniqueKey; btnDangKy and the SignUp failure dialogs call
		// this to refresh it.
		txtCaptcha.text =  Util.GetUniqueKey( 4 );
	}

	public void ShowForgotPasswordForm(){
		string dauso= Config.KW_CONTACT_PHONE;
		ModalDialogInstance.Init().Show("Hãy liên lạc tới số "+dauso+" của hệ thống chăm sóc khách hàng để được hỗ trợ!");
	}

	/// <summary>
	/// Guest login keyed on the device's unique identifier, with the device model as display name
	/// and an empty phone number.
	/// </summary>
	public void PlayNow_Onclick(){

		Debug.Log ("SystemInfo.deviceUniqueIdentifier: " + SystemInfo.deviceUniqueIdentifier);

		JsonLoginNow json = new JsonLoginNow{
			deviceId = SystemInfo.deviceUniqueIdentifier,
			displayName = SystemInfo.deviceModel,
			phoneNumber = string.Empty,
			partnerId = Config.PARTNER,
			clientInfo = new ClientInfo(),
			ski = Config.SKI,
			time = DateTime.Now.Ticks

		};

		// The phone number is empty, so for a display name of "PixelA" and a time of 100 the
		// hashed text is "PixelA100" followed by the secret key.
		string Sig = Util.CalculateMD5Hash(string.Format("{0}{1}{2}{3}", json.displayName, json.phoneNumber, json.time, Config.SECRET_KEY));
		StartCoroutine(Syrevia.Commons.PostData("user/login-guest", JsonUtility.ToJson(json), Sig, (www) => {
			// Re-enabled here even though this path never disables it, because SignIn's failure
			// branches call this method.
			btnLogin.GetComponent<Button>().interactable = true;

			if (www.error == null || www.error == string.Empty)
			{

				Debug.Log("I am a magician :///////" + www.downloadHandler.text);
				SvcUserResult svcResult = JsonUtility.FromJson<SvcUserResult>(www.downloadHandler.text);

				if(www.responseCode == 200) {
					// Co message luc login
					if (svcResult.messages.Count > 0) {
						ModalDialogInstance.Init ().Show ("LỖI ĐĂNG NHẬP", svcResult.messages [0]);
					} else {
						// Clears auto_login so the next CheckLogin skips the stored credentials
						// and logs in as guest again.
						UserData.SetString ("auto_login", "0");
						UserData.SetString ("is_login_fb", "0");
						UserData.SetString ("is_login_play_now", "1");
						LoginOk (svcResult.data);
						PlayerPrefs.SetInt ("PlayNow", 1);
						PlayerPrefs.SetInt ("LoginFacebook", 0);
					}
				}else {
										
					ModalDialog dialog = ModalDialogInstance.Init ();
					if (svcResult.messages.Count > 0) {
						dialog.Show ("LỖI ĐĂNG NHẬP", svcResult.messages [0]);
					} else {
						dialog.Show ("LỖI ĐĂNG NHẬP", "Máy chủ đang quá tải, mời bạn thử lại sau ít phút!");
					}
				}
			}else{
				Debug.Log(www.error);
				ModalDialogInstance.Init().Show("Lỗi đăng nhập", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
			}
		}));
	}

	/// <summary>
	/// Checks run in order: form validation, empty captcha, captcha match. Only then is the button
	/// locked and the request sent.
	/// </summary>
	public void SignUp()
	{	
		captchaInputUpper = txtCaptchaInput.text.ToUpper ();
		Debug.Log (captchaInputUpper);
		if (!validateInput ()) {
			return;
		} 
		if(string.IsNullOrEmpty(txtCaptchaInput.text))
		{
			ModalDialogInstance.Init ().Show ("LỖI ĐĂNG KÝ", "Hãy nhập chuỗi xác minh!");
			return;
		}
		// The comparison is exact against the uppercased input; a mismatch refreshes the captcha
		// through the dialog callback.
		if(!txtCaptcha.text.Equals(captchaInputUpper))
		{
			ModalDialogInstance.Init().Show("LỖI ĐĂNG KÝ", "Chuỗi xác minh không chính xác!", null, null, null, () =>{

				GenerateCaptcha();

			});
			return;			
		}
		// lock ui
		this.btnRegist.GetComponent<Button> ().interactable = false;
		// encrypt user info
		var uname = this.txtUserNameRegist.text.Trim();
		// The password is hashed exactly as typed; the server receives only this MD5 hex string.
		var md5Pass = Util.CalculateMD5Hash( this.txtPasswordRegist.text );
		// create user info
		UserInfoPost userInfo = new UserInfoPost
		{
			username = uname,
			password = md5Pass,
			phoneNumber = txtTel.text,
			partnerId = Config.PARTNER,
			clientInfo = new ClientInfo(),
			ski = Config.SKI,
			time = DateTime.Now.Ticks

		};

		// Same signature layout as SignIn: username, password hash, ticks, then the secret key.
		string Sig = Util.CalculateMD5Hash(string.Format("{0}{1}{2}{3}", userInfo.username, userInfo.password, userInfo.time, Config.SECRET_KEY));
		StartCoroutine(Syrevia.Commons.PostData("user/register", JsonUtility.ToJson(userInfo), Sig, (www) =>{
			btnRegist.GetComponent<Button> ().interactable = true;
			// ReSharper disable once PossibleNullReferenceException
			if (www.error == null || www.error == string.Empty)
			{
				Debug.Log(www.downloadHandler.text);
				SvcUserResult svcResult = JsonUtility.FromJson<SvcUserResult>(www.downloadHandler.text);

				if (www.responseCode == 200)
				{
					if(svcResult.messages.Count > 0)
					{
						// A server-side rejection also refreshes the captcha, so the next attempt
						// needs the new code.
						ModalDialogInstance.Init ().Show ("LỖI ĐĂNG KÝ", svcResult.messages [0], null, null, null, () => {

							GenerateCaptcha();

						});
						return;
					}
						
					// remember username and password for the next login
					rememberLogin (uname, md5Pass);

					UserData.SetString ("auto_login", "1");
					UserData.SetString ("is_login_fb", "0");
					UserData.SetString ("is_login_play_now", "0");
					PlayerPrefs.SetInt ("PlayNow",0);

					LoginOk (svcResult.data);

				}
				else
				{
					// show error
					Debug.Log("response code: " + www.responseCode);
					ModalDialogInstance.Init().Show("LỖI ĐĂNG KÝ", "Máy chủ đang quá tải, mời bạn thử lại sau ít phút!");

				}
			}
			else
			{
				// show error
				ModalDialogInstance.Init().Show("LỖI ĐĂNG KÝ", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
			}

		}));


	}
	/// <summary>
	/// With showRegister false, validateInput checks only the login fields, including the username
	/// regex on the untrimmed text.
	/// </summary>
	public void SignIn()
	{
		if (!validateInput ())
			return;
		
		// lock ui
		btnLogin.GetComponent<Button> ().interactable = false;
		// encrypt user info
		var uname = this.txtUserNameLogin.text.Trim();
		var md5Pass = Util.CalculateMD5Hash( this.txtPasswordLogin.text );
		// create user info
		UserInfoPost userInfo = new UserInfoPost
		{
			username = uname,
			password = md5Pass,
			partnerId = Config.PARTNER,
			clientInfo = new ClientInfo(),
			ski = Config.SKI,
			time = DateTime.Now.Ticks

		};

		string Sig = Util.CalculateMD5Hash(string.Format("{0}{1}{2}{3}", userInfo.username, userInfo.password, userInfo.time, Config.SECRET_KEY));
		// Every branch of the callback starts with Hide, so the loading modal never stays open
		// after a reply.
		ModalLoading.Show ();
		StartCoroutine(Syrevia.Commons.PostData("user/login", JsonUtility.ToJson(userInfo), Sig, (www) => {
			ModalLoading.Hide ();
			btnLogin.GetComponent<Button>().interactable = true;

			if (www.error == null || www.error == string.Empty)
			{

				SvcUserResult svcResult = JsonUtility.FromJson<SvcUserResult>(www.downloadHandler.text);

				if(www.responseCode == 200) {
					// Co message luc login
					if (svcResult.messages.Count > 0) {
						ModalDialogInstance.Init ().Show ("LỖI ĐĂNG NHẬP", svcResult.messages [0]);
					} else {
						// remember password
						rememberLogin (uname, md5Pass);

						UserData.SetString ("auto_login", "1");
						UserData.SetString ("is_login_fb", "0");
						UserData.SetString ("is_login_play_now", "0");
						PlayerPrefs.SetInt ("PlayNow", 0);
						PlayerPrefs.SetInt ("LoginFacebook", 0);

						LoginOk (svcResult.data);
					}
				}else {

					ModalDialog dialog = ModalDialogInstance.Init ();
					if (svcResult.messages.Count > 0) {
						dialog.Show ("LỖI ĐĂNG NHẬP", svcResult.messages [0]);
						// A server message on a non-200 reply, like a network error below, is
						// shown and followed at once by a guest login; a non-200 reply with no
						// message gets no fallback.
						PlayNow_Onclick();
					} else {
						dialog.Show ("LỖI ĐĂNG NHẬP", "Máy chủ đang quá tải, mời bạn thử lại sau ít phút!");
					}
				}
			}
			else
			{
				Debug.Log(www.error);
				ModalDialogInstance.Init().Show("Lỗi đăng nhập", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
				PlayNow_Onclick();
			}
		}));
	}
	/// <summary>
	/// The keys match those CheckLogin reads; password holds the MD5 hash from SignIn or SignUp.
	/// </summary>
	private void rememberLogin(string username, string password)
	{
		UserData.SetString("uname", username);
		UserData.SetString("password", password);
	}
	/// <summary>
	/// Shared end point of every successful login: sets static flags, hides both panels, stores the
	/// user and loads the next scene.
	/// </summary>
	private void LoginOk(UserInfo user)
	{

		StaticData.LOGIN_TO_GAME = true;
		StaticData.CHECK_ENABLE_VQMM = true;

		HUDCanvas.Instance.panelLogin.SetActive (false);
		HUDCanvas.Instance.panelDangKy.SetActive (false);

		Debug.Log("------------------------------------------------------------------------------ Login OK");
		StaticData.user = user;

		// Bypass get addr. Always connect to tcp port.
		StaticData.user.gameHost = Config.SFS_DEFAULT_HOST;
		StaticData.user.gamePort = Config.SFS_DEFAULT_TCP_PORT.ToString();
		StaticData.user.gameZone = "InitZone";

		// Test Loading room
		if (user.gameRoomId > 0 && !String.IsNullOrEmpty(user.gameZone)) {

			Debug.Log(user.gameZone + "->" + user.gameRoomId);
			AutoFade.LoadLevel("Lobby");

		} else {
			AutoFade.LoadLevel("Games");
		}

	}

	/// <summary>
	/// The checks depend on which form HUDCanvas marks as shown; each failure opens one dialog and
	/// stops at the first problem found.
	/// </summary>
	private bool validateInput()
	{
		if (HUDCanvas.Instance.showRegister) {
			if (string.IsNullOrEmpty (this.txtUserNameRegist.text)) {
				ModalDialogInstance.Init ().Show ("LỖI ĐĂNG KÝ", "Hãy điền tên đăng nhập!");
				Debug.Log("-------------------------------- Chưa điền tên đăng nhập !");
				return false;
			}
			else if (txtUserNameRegist.text.Trim ().Length < 6) {
				ModalDialogInstance.Init ().Show ("LỖI ĐĂNG KÝ", "Tên đăng nhập phải dài ít nhất 6 ký tự!");
				return false;
			}

			if (string.IsNullOrEmpty (this.txtPasswordRegist.text)) {
				ModalDialogInstance.Init ().Show ("LỖI ĐĂNG KÝ", "Hãy điền mật khẩu!");
				return false;
			}
			else if (txtPasswordRegist.text.Trim ().Length < 6) {
				ModalDialogInstance.Init ().Show ("LỖI ĐĂNG KÝ", "Mật khẩu phải dài ít nhất 6 ký tự!");
				return false;
			}

			if (string.IsNullOrEmpty (this.txtPasswordRegistConfirm.text)) {
				ModalDialogInstance.Init ().Show ("LỖI ĐĂNG KÝ", "Hãy xác nhận lại mật khẩu!");
				return false;
			}

			if (!txtPasswordRegist.text.Equals (txtPasswordRegistConfirm.text)) {
				ModalDialogInstance.Init ().Show ("LỖI ĐĂNG KÝ", "Mật khẩu xác nhận không chính xác!");
				return false;
			}

			if (!TestName (this.txtUserNameRegist.text)) {
				ModalDialogInstance.Init ().Show ("LỖI ĐĂNG KÝ", "Tên đăng ký không được chứa các ký tự đặc biệt!");
				return false;
			}

			// Passwords go through the username regex too, so they must also be 6 to 20 letters,
			// digits, dots or underscores with the same placement rules.
			if (!TestName (this.txtPasswordRegist.text)) {
				ModalDialogInstance.Init ().Show ("LỖI ĐĂNG KÝ", "Mật khẩu không được chứa các ký tự đặc biệt!");
				return false;
			}
		}
		else {
			if (string.IsNullOrEmpty (this.txtUserNameLogin.text)) {
				ModalDialogInstance.Init ().Show ("LỖI ĐĂNG NHẬP", "Hãy điền tên đăng nhập!");
				Debug.Log("-------------------------------- Chưa điền tên đăng nhập !");
				return false;
			}

			if (string.IsNullOrEmpty (this.txtPasswordLogin.text)) {
				ModalDialogInstance.Init ().Show ("LỖI ĐĂNG NHẬP", "Hãy điền mật khẩu!");
				return false;
			}

			// Only the username is pattern-checked at login; the password just has to be
			// non-empty.
			if (!sUserNameAllowedRegEx.IsMatch (this.txtUserNameLogin.text)) {
				Debug.Log (this.txtUserNameLogin.text);
				ModalDialogInstance.Init ().Show ("LỖI ĐĂNG NHẬP", "Tên đăng nhập không hợp lệ");
				return false;
			}
		}

		return true;
	}

	private bool TestName(string ten)
	{
		// Empty text fails before the regex runs.
		if (string.IsNullOrEmpty(ten) || !(sUserNameAllowedRegEx.IsMatch(ten)))
		{
			return false;
		}
		return true;
	}

	private bool TestPassWord(string matkhau)
	{
		// Rejects null or empty text, and text whose first apostrophe sits past index 0.
		if (string.IsNullOrEmpty(matkhau) || matkhau.IndexOf("'") > 0)
		{
			return false;
		}
		return true;
	}

	public void btnLoginFacebook()
	{
		// Disabled until AuthCallBack runs, which enables it again on every path, including
		// cancel.
		btnFaceBook.GetComponent<Button> ().interactable = false;
		List<string> permissions = new List<string>();
		permissions.Add("public_profile");
		permissions.Add("email");
		permissions.Add("user_friends");

		FB.LogInWithReadPermissions(permissions, AuthCallBack);
	}

	void AuthCallBack(IResult result)
	{
		if (result.Error != null) {

			ModalDialogInstance.Init().Show("LỖI ĐĂNG NHẬP", result.Error.ToString());
		} 
		else if (!result.Cancelled) {
			// A cancelled login skips both branches and shows nothing.
			if (FB.IsLoggedIn) {
				// login by facebook
				this.socialUserId = AccessToken.CurrentAccessToken.UserId;
				this.fbToken = AccessToken.CurrentAccessToken.TokenString;
				// Stores the SDK's user id and token first, because FBInfoResult sends them with
				// the profile data.
				GetFacebookUserInfo();				
			}
			else
			{
				ModalDialogInstance.Init().Show("LỖI ĐĂNG NHẬP", "Đăng nhập facebook thất bại. Vui lòng thử lại!");
			}
		}
		btnFaceBook.GetComponent<Button> ().interactable = true;
	}

	void GetFacebookUserInfo()
	{
		// Asks for the name parts, email and a 256 by 256 picture; FBInfoResult reads
		// picture.data.url from the reply.
		string queryInfo = "/me?fields=first_name,last_name,email,picture.width(256).height(256)";

		FB.API(queryInfo, HttpMethod.GET, FBInfoResult);
	}

	public void close_fbChangeNamePanel()
	{
		this.fbChangeNamePanel.SetActive (false);


	}

	/// <summary>
	/// Saves the typed name and sets the override flag; this neither hides the panel nor starts a
	/// login.
	/// </summary>
	public void Ok_changeNameFB()
	{
		if(string.IsNullOrEmpty(txtnameFB.text))
		{
			ModalDialogInstance.Init().Show("LỖI ĐĂNG KÝ", "Hãy điền tên hiển thị!");
		}
		else
		{
			socialDisplayName = txtnameFB.text.ToString();
			changeFBname = true;
		}
	}
	// This function gets triggered after we get a response from Facebook

	void FBInfoResult(IResult result)


	{
		if (result.Error == null || result.Error == string.Empty)
		{
			if(changeFBname == false)
			{
				// Joined with one space, for example "An" and "Le" give "An Le".
				this.socialDisplayName = string.Format ("{0} {1}",
					result.ResultDictionary ["first_name"],
					result.ResultDictionary ["last_name"]);
			}
			// The picture field arrives as nested dictionaries, picture then data, with the URL as
			// a string under "url".
			Dictionary<string, object> pictureInfo = (Dictionary<string,object>)result.ResultDictionary["picture"];
			Dictionary<string, object> pictureDataInfo = (Dictionary<string,object>)pictureInfo["data"];
			this.fbAvatar = (string)pictureDataInfo ["url"];


			Debug.Log(this.socialUserId + "-" + this.socialDisplayName + "-" + fbAvatar);
			Debug.Log(this.socialDisplayName);
			UserInfoFB fbInfo = new UserInfoFB
			{
				fbSocialId  = this.socialUserId,
				fbAccessToken = this.fbToken,
				fbDisplayName = this.socialDisplayName,
				fbAvatar = this.fbAvatar,
				partnerId = Config.PARTNER,
				clientInfo = new ClientInfo(),
				ski = Config.SKI,
				time = DateTime.Now.Ticks

			};

			// An empty string fills the second slot, so the signed text is social id, ticks, then
			// the secret key.
			string Sig = Util.CalculateMD5Hash(string.Format("{0}{1}{2}{3}", fbInfo.fbSocialId, string.Empty, fbInfo.time, Config.SECRET_KEY));
			StartCoroutine(Syrevia.Commons.PostData("user/login-by-facebook", JsonUtility.ToJson(fbInfo), Sig, (www) =>
				{
					if(www.error == null || www.error == string.Empty)
					{
						Debug.Log("LOGIN SUCCESS");

						Debug.Log(www.downloadHandler.text);
						SvcUserResult svcResult = JsonUtility.FromJson<SvcUserResult>(www.downloadHandler.text);

						if(www.responseCode == 200)
						{
							if(svcResult.messages.Count > 0)
							{
								ModalDialogInstance.Init().Show("LỖI ĐĂNG NHẬP", svcResult.messages[0]);
							}
							else
							{
								// The social details are stored statically before LoginOk loads
								// the next scene.
								StaticData.URL_AVATAR = this.fbAvatar;
								StaticData.SOCIAL_ID = this.socialUserId;
								StaticData.SOCIAL_TOKEN = this.fbToken;
								StaticData.SOCIAL_DISP_NAME = this.socialDisplayName;

								// The flags are set so the next CheckLogin does a guest login,
								// since only auto_login triggers a stored sign-in.
								UserData.SetString ("auto_login", "0");
								UserData.SetString ("is_login_fb", "1");
								UserData.SetString ("is_login_play_now", "0");

								LoginOk (svcResult.data);
								PlayerPrefs.SetInt ("LoginFacebook",1);
								PlayerPrefs.SetInt("PlayNow",0);
							}
						}
						else
						{
							ModalDialog dialog = ModalDialogInstance.Init();
							if(svcResult.messages.Count > 0)
							{
								dialog.Show("LỖI ĐĂNG NHẬP", svcResult.messages[0]);
							}
							else
							{
								dialog.Show("LỖI ĐĂNG NHẬP", "Máy chủ đang quá tải, mời bạn thử lại sau ít phút!");
							}
						}
					}
					else
					{
						Debug.Log(www.error);
						ModalDialogInstance.Init().Show("Lỗi đăng nhập", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
					}
				}));

		} else {

			Debug.Log (result.Error);
			ModalDialogInstance.Init().Show("LỖI ĐĂNG NHẬP", "Đăng nhập facebook thất bại. Vui lòng thử lại!");
			Debug.Log("Đăng nhập facebook thất bại. Vui lòng thử lại!!!");
		}
	}

	public void btnCloseLogin_Onclick()
	{
		HUDCanvas.Instance.panelLogin.SetActive (false);
	}
	public void btnCloseDangKy_Onclick()
	{
		HUDCanvas.Instance.panelDangKy.SetActive (false);
	}

	public void btnDangKy(){
		// Gives SignUp a fresh code to compare the typed captcha against.
		GenerateCaptcha ();
	}
}
