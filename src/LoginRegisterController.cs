/*
 * Drives the login screen: it restores saved credentials and the last chosen server, connects, and
 * then reacts to the NetOnLogin callbacks for server list, login, registration, password change,
 * upgrade and game start. Button handlers pick actions by the clicked object's name ("0", "1",
 * "2"), check input with CheckInfo or VerifyAccount, and pass requests to the base class Send.
 * Shared state lives in PlayerPrefs (user_name, user_pwd, server_id, server_name), in
 * GlobalData.curServer and in sdkname/sdkpwd, which OnLoginGame reads. ServerListCallback must
 * arrive before a game login, because it fills Config.serverList and sets the current server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;
using Sfs2X.Util;
using System.Text;

//登录(Login)，注册(Register),服务器列表

public class LoginRegisterController : NetOnLogin
{
		/// <summary>
		/// Inclusive bounds, in characters. VerifyAccount applies them to user names and passwords;
		/// CheckInfo applies them only to passwords that are not exactly 32 characters long.
		/// </summary>
		public const int minLength = 4, maxLength = 12;
		public GameObject loginBox;
		#region 成员变量
		private static LoginRegisterController instance;
		private UIToast mToast;
		public Loading mLoading;
		public UILabel userNameLable;
		public UISprite userNameSprite;
		public ResUpdate mResUpdate;
		public GameObject OnLoginUi;
		/// <summary>
		/// True from Init until the first ServerListCallback. Only that first callback builds the
		/// server list and the selection UI.
		/// </summary>
		private bool is_first;
		public bool is_autoLogin;
		/// <summary>
		/// Set by UpgradeCallback and opened by OnUpgrade.
		/// </summary>
		string UpgradeUrl;
		// 服务器的标识
		public UIButton mBtn;
		// 输入的账户名已经密码
		public UIInput[] accountInput;
		//登录的按钮
		public UIButton[] mloginBtn;

		// 注册的用户名和密码
		public UIInput[] registerInput;
		// 注册的按钮
		public UIButton[] registerBtn;
		// 修改密码param
		public UIInput[] passwordchInput;
		public UIButton[] passwordchBtn;
		// 切换的层级
		public GameObject[] mLayer;
		public GameObject Serverpage;
		public GameObject Userpage;
		public UIGrid mUiGrid;
		//上下滑动
		public UIScrollView mUIScrollView;
		public GameObject mCommonServer;
		//服务器状态
		public UILabel mServerName;
		public UILabel mState;
		public string Version;
		public UILabel mVersion;

		public GameObject mServer_Item;               //服务器列表的item，方便更新大小
		#endregion
		/// <summary>
		/// Fills smartFox from SmartFoxConnection.Connection the first time it is read as null. It
		/// returns null until Init has assigned instance.
		/// </summary>
		public static LoginRegisterController Instance {
				get {
						if (instance != null && instance.smartFox == null) {
								instance.smartFox = SmartFoxConnection.Connection;
						}
						return instance; 
				}
		}

		public GameObject XM_U3D_GAMEOBJECT_NAME;
		public TextAsset lanText;
		/// <summary>
		/// Credentials that OnLoginGame sends. Init fills them from PlayerPrefs, the login and
		/// register callbacks set them, and DeleteDel clears them.
		/// </summary>
		public string sdkname;
		public string sdkpwd;
		/// <summary>
		/// Sent as "is_tq" in every Login request. Init sets it to false; it becomes true after
		/// auto-registration or after a successful login while channel info exists.
		/// </summary>
		private bool is_tq;

		/// <summary>
		/// Runs Init after a 0.2 second wait when started as a coroutine.
		/// </summary>
		public IEnumerator WP8Start()
		{
				yield return new WaitForSeconds(.2f);
				Init();
		}

		/// <summary>
		/// Hides both login panels and loads SystemConfig and SdkConfig before any Init runs. For
		/// example, bundleVersion 1.5 formatted with N2 shows "Version:1.50".
		/// </summary>
		void Awake()
		{
				ConnectionLonGin(false);
				OnLoginUi.SetActive(false);
				SystemConfig.LoadSysCfg();
				SdkConfig.LoadSysCfg();
				mVersion.text = "Version:" + string.Format("{0:N2}", SystemConfig.bundleVersion);
				Helper.LoadCSVTODictionary(lanText.text, GlobalData.localizationDict);
		}
		void Start()
		{
				Init();
		}

		void Init()
		{
				Debug.Log("w:成功");
				is_tq = false;
				InitSdk.Instance.InitData(XM_U3D_GAMEOBJECT_NAME);
				Debug.Log("SystemConfig.ChannelID:" + SdkConfig.ChannelID);
				// instance is assigned here, not in Awake, so Instance returns null before Start.
				instance = this;
				is_first = true;
				GlobalData.curServer = null;// 把全局的服务器制空
				Application.runInBackground = true;   // 程序是否在不是焦点的时候继续运行     
				Screen.sleepTimeout = SleepTimeout.NeverSleep;    // 屏幕不休眠
				ResUpdate.IsInit = false;// 是否初始化游戏完成
				PcTest();
				DeleteText(accountInput);
				mVersion.text = "Version:" + string.Format("{0:N2}", SystemConfig.bundleVersion);
				Helper.LoadCSVTODictionary(lanText.text, GlobalData.localizationDict);
				StstemAudio.Create();// 初始化背景音乐
				Helper.ClearInitData();// 清楚常驻类

				// Saved credentials only fill the inputs when no channel info exists. With a
				// channel SDK the account comes from the SDK login instead.
				string username = PlayerPrefs.GetString("user_name", string.Empty);
				string userpwd = PlayerPrefs.GetString("user_pwd", string.Empty);
				if (!string.Empty.Equals(username) && !string.Empty.Equals(userpwd)) {
						if (ChannelIDPool.Instance.GetCurInfo() == null){
								accountInput[0].value = username;
								accountInput[1].value = userpwd;
								sdkname = username;
								sdkpwd = userpwd;
						}
				}
				int id = PlayerPrefs.GetInt("server_id", 0);
				string name = PlayerPrefs.GetString("server_name", string.Empty);
				Debug.Log("server_name" + name + "id" + id);
				// A server id of 0 or an empty name counts as nothing saved, so the label keeps
				// its default text.
				if (id != 0 && !string.Empty.Equals(name)) {
						mServerName.text = id + Localization.Get("Tip_box_server_1") + name;
				}
				UpdateNameLable();

				// With channel info present the user page stays hidden, because the SDK supplies
				// the account.
				if (ChannelIDPool.Instance.GetCurInfo() != null) {
						Userpage.gameObject.SetActive(false);
				} else {
						Userpage.gameObject.SetActive(true);
				}

				// Runs last, so the labels, the saved fields and is_first are already set when
				// server callbacks arrive.
				ConnectToServer();// 连接到服务器
		}

		/// <summary>
		/// When the trimmed inputs pass CheckInfo, this only hides the login box; it sends no
		/// request itself.
		/// </summary>
		private void OnLoginAction(GameObject sender)
		{
				if (CheckInfo(accountInput[0].value.Trim(), accountInput[1].value.Trim())) {
						ConnectionLonGin(false);
				}
		}

		public void Close(GameObject sender)
		{
				Debug.Log("Close");
				Serverpage.gameObject.SetActive(false);
		}

		void PcTest()
		{

		}

		/// <summary>
		/// Returns a new two-element array: [0] is sdkname and [1] is sdkpwd.
		/// </summary>
		public string[] GetUser()
		{
				string[] temp = new string[2];
				temp[0] = sdkname;
				temp[1] = sdkpwd;
				return temp;
		}

		void OnLoginGame(GameObject sender)
		{
				// Does nothing until ResUpdate marks initialisation done.
				if (!ResUpdate.IsInit) {
						return;
				}

				//http错误处理
				if (SystemConfig.URL == null || GlobalData.curServer == null) {
						// Without a config URL or a chosen server, OnReConnect(0) runs instead of
						// a login.
						OnReConnect(0);
						return;
				}
				string[] temp = GetUser();
				string name = temp[0];
				string pass = temp[1];
				Debug.Log("userName:" + name);
				// Priority order: a known user name logs into the current server with index 1;
				// otherwise the channel SDK login runs; otherwise the login box opens on layer 1,
				// the register page.
				if (name != null && !string.Empty.Equals(name)) {
						Login(name, pass, GlobalData.curServer.id, 1);
				} else if (ChannelIDPool.Instance.GetCurInfo() != null) {
						InitSdk.Instance.DoThirsdSDKLogin();
				} else {
						ConnectionLonGin(true);
						ShowLayer(1);
				}
		}

		private void LoginUser(GameObject sender)
		{
				Login(accountInput[0].value.Trim(), accountInput[1].value.Trim(), 0, 0);
		}
		// 打开服务器选择界面
		public void OnServerUI(GameObject sender)
		{
				// With an empty server list, Send is called with empty name, password and zone and
				// no params before the page is shown.
				if (Config.serverList.Count <= 0) {
						Send(string.Empty, string.Empty, string.Empty, null);
				}
				Serverpage.gameObject.SetActive(true);
		}
		//初始化服务器选择界面

		private void InitServerUI(int i, Server data)
		{
				// Reuses the grid child named after the index, or creates one from the prefab.
				// Rows are spaced 86 units apart downward, so i = 3 sits at y = -258.
				Debug.Log(data.id + ":" + data.name);
				Transform mtrans = mUiGrid.transform.Find(i + string.Empty);


				GameObject nItem = null;
				string str = "Battle/Prefabs/server_list";
				if (mtrans == null) {
						nItem = Instantiate(Resources.Load(str)) as GameObject;
				} else {
						nItem = mtrans.gameObject;
				}
				nItem.name = i + string.Empty;
				nItem.transform.parent = mUiGrid.transform;
				nItem.transform.localScale = Vector3.one;
				nItem.transform.localPosition = new Vector3(0, (-86) * i, 0);
				nItem.SetActive(true);

				//整排拖动
				UIDragScrollView DragUI = nItem.GetComponent<UIDragScrollView>();
				DragUI.scrollView = mUIScrollView;

				// 设置数据
				UIButton btn = nItem.GetComponent<UIButton>();
				// The Server object rides on the button's Data, and OnClickServer reads it back
				// from there.
				btn.Data = data;
				UIEventListener.Get(nItem.gameObject).onClick = OnClickServer;
				UpdateServerInfo(nItem, data);
		}

		/// <summary>
		/// Type 1 and type 2 each have their own label. Every other value, 0 and negative numbers
		/// included, gets the third label.
		/// </summary>
		private string UpdateIcon(int type)
		{
				if (type == 1) {
						return "良好";
				} else if (type == 2) {
						return "爆满";
				} else {
						return "空闲";
				}
		}

		/// <summary>
		/// Expects child objects named "area", "name" and "state" that carry UILabel components.
		/// </summary>
		private void UpdateServerInfo(GameObject item, Server data)
		{
				UILabel area = item.transform.Find("area").GetComponent<UILabel>();
				area.text = data.GetArea();
				UILabel name = item.transform.Find("name").GetComponent<UILabel>();
				name.text = data.name;
				UILabel state = item.transform.Find("state").GetComponent<UILabel>();
				state.text = UpdateIcon(data.type);
		}
		// 点击地区
		public void OnClickServer(GameObject obj)
		{
				// A button without Data changes no selection, but the page still closes.
				UIButton btn = obj.GetComponent<UIButton>();
				if (btn.Data != null) {
						Server data = (Server)btn.Data;
						GlobalData.curServer = data;
						Debug.Log("gg" + GlobalData.curServer.ip);
						SetServerName(GlobalData.curServer);
				}
				Serverpage.gameObject.SetActive(false);
		}

		#region ui界面初始化
		/// <summary>
		/// Returns early when the new server has the same id as the one stored on mBtn. If the id
		/// is different but the ip is the same, the labels update and the pending LoginData is
		/// kept.
		/// </summary>
		private void SetServerName(Server data)
		{
				Server sdata = (Server)mBtn.Data;
				if (sdata != null && sdata.id == data.id) {
						return;
				}
				mBtn.Data = data;
				mServerName.text = data.GetArea() + data.name;
				mState.text = UpdateIcon(data.type);

				UpdateServerInfo(mServer_Item, data);
				if (sdata != null && sdata.ip == data.ip) {
						Debug.Log("item.ip" + sdata.ip + "newdata.ip" + data.ip);
						return;
				}
				// A new ip, or no previous server, drops LoginData so that ServerListCallback does
				// not resend it.
				LoginData = null;
		}

		#endregion
		//检查密码格式

		public static bool CheckInfo(string userName, string pwd)
		{
				// Checks run in this order: empty name, name format, empty password, password
				// length. A name that fails Helper.CheckUserName still passes when channel info
				// exists, and then the password is not checked at all. Example: "abc" has 3
				// characters and fails, while any 32-character password passes.
				if (string.Empty.Equals(userName)) {
						SmallUI.Instance.PopUpTipBox("Tip_box_title_1", "Tip_box_login_2");
						return false;
				}
				if (!Helper.CheckUserName(userName)) {
						if (ChannelIDPool.Instance.GetCurInfo() == null) {
								SmallUI.Instance.PopUpTipBox("Tip_box_title_1", "Tip_box_message_1");
								return false;
						}
						return true;
				}
				if (string.Empty.Equals(pwd)) {
						SmallUI.Instance.PopUpTipBox("Tip_box_title_1", "Tip_box_login_3");
						return false;
				}

				if (pwd.Length != 32) {
						if (pwd.Length < minLength || pwd.Length > maxLength) {
								SmallUI.Instance.PopUpTipBox("Tip_box_title_1", "Tip_box_login_1");
								return false;
						}
				}
				return true;
		}

		//保存账户
		public void SaveUserInfo(string user_name, string user_pwd, int user_id, string language = "SimpleChinese")
		{
				// Credentials are stored only for non-channel accounts. A user_id of -1 leaves the
				// stored user_id unchanged.
				if (ChannelIDPool.Instance.GetCurInfo() == null) {
						PlayerPrefs.SetString("user_name", user_name);
						PlayerPrefs.SetString("user_pwd", user_pwd);
				}
				PlayerPrefs.SetString("language", language);
				if (GlobalData.curServer != null) {
						PlayerPrefs.SetInt("server_id", GlobalData.curServer.id);
						PlayerPrefs.SetString("server_name", GlobalData.curServer.name);
				}
				if (user_id != -1)
						PlayerPrefs.SetInt("user_id", user_id);
				PlayerPrefs.Save();
		}
		/// <summary>
		/// 登录
		/// </summary>
		/// <param name="userName">User name.</param>
		/// <param name="pwd">Pwd.</param>
		public void Login(string userName, string pwd, int ServerId = 0, int index = 0)
		{
				// isLogining, from the base class, blocks a second request and shows a toast
				// instead. Passwords of exactly 32 characters are sent as they are; shorter ones
				// are MD5 hashed first.
				Debug.Log("Login");
				if (!isLogining) {
						if (!CheckInfo(userName, pwd)) {
								return;
						}
						Debug.Log("pwd,count:" + pwd.Length);
						if (pwd.Length != 32) {
								pwd = Helper.md5(pwd);
						}
						Debug.Log("pwd,num:" + pwd.Length);
						string zone = string.Empty;
						ISFSObject obj = new SFSObject();
						SystemConfig.StatisticalInfo(obj);
						// 服务器分区
						if (ServerId != 0) {
								zone = GlobalData.curServer.GetZone;
								obj.PutInt("serverid", ServerId);
						} else {
								zone = Config.zone;
						}

						obj.PutUtfString("down", Config.down);
						obj.PutBool("is_tq", is_tq);
						Debug.Log(SystemInfo.deviceUniqueIdentifier);
						Debug.Log(userName);
						Send(userName, pwd, zone, obj, index);
				} else {
						UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_2"));
				}
		}
		/// <summary>
		/// 点击游戏开始
		/// </summary>
		/// <param name="sender">Sender.</param>
		public void OnClickStart(GameObject sender)
		{
				// Opens the login box on layer 0, which refills its inputs from PlayerPrefs.
				ShowLayer(0);          //显示登陆
				ConnectionLonGin(true);
		}
		#region 登录
		#region ui界面初始化
		//显示登陆
		public void ConnectionLonGin(bool isbool)
		{
				if (isbool) {
						loginBox.gameObject.SetActive(true);
				} else {
						loginBox.gameObject.SetActive(false);
				}
		}
		#endregion 
		#endregion

		#region 修改密码
		public void OnChangePwd()
		{
				ChangePwd(passwordchInput[0].value.Trim(), passwordchInput[1].value.Trim(), passwordchInput[2].value.Trim(), passwordchInput[3].value.Trim());
		}
		/// <summary>
		/// 在这里修改密码。
		/// </summary>
		/// <param name="userName">User name.</param>
		/// <param name="pwd">Pwd.</param>
		/// <param name="pwd2">Pwd2.</param>
		void ChangePwd(string userName, string pwd, string pwd2, string pwd3)
		{
				// Input 0 is the user name. Inputs 1 and 2 must match and become new_pwd; input 3
				// is sent as user_pwd without any check. The request uses the preset
				// change-password account in Config.zone.
				bool isPass = VerifyAccount(userName, pwd, pwd2);
				if (isPass) {
						// 向服务器发送验证
						//初始化要传递的对象 
						ISFSObject outObj = new SFSObject();
						outObj.PutUtfString("user_name", userName);
						outObj.PutUtfString("user_pwd", pwd3);
						outObj.PutUtfString("new_pwd", pwd2);
						outObj.PutInt("version", Config.version);//版本信息
						outObj.PutInt("channel_id", SdkConfig.ChannelID);
						outObj.PutUtfString("device_id", SystemInfo.deviceUniqueIdentifier);
						Send(Config.changePwdName, Config.presetPwd, Config.zone, outObj, 0);

						
						Debug.Log("endend");
				}
		}
		#endregion

		#region 账户注册相关
		#region ui界面初始化
		public void OnRegister()
		{
				Register(registerInput[0].value.Trim(), registerInput[1].value.Trim(), registerInput[2].value.Trim());
		}
		#endregion 

		// 检查验证注册相关的账户密码
		public bool VerifyAccount(string userName, string pwd, string pwd2)
		{

				// Stricter than CheckInfo. The trimmed name and both passwords must be 4 to 12
				// characters, the two passwords must be equal, and 32-character values get no
				// exception.
				if (string.Empty.Equals(userName)) {
						SmallUI.Instance.PopUpTipBox("Tip_box_title_1", "Tip_box_login_2");
						return false;
				}

				userName = userName.Trim();
				if (userName.Length < minLength || userName.Length > maxLength) {
						SmallUI.Instance.PopUpTipBox("Tip_box_title_7", "Tip_box_message_1");
						return false;
				}
				if (pwd != pwd2) {
						SmallUI.Instance.PopUpTipBox("Tip_box_title_7", "Tip_box_register_3");
						return false;
				}
				if (pwd.Length < minLength || pwd.Length > maxLength) {
						SmallUI.Instance.PopUpTipBox("Tip_box_title_7", "Tip_box_login_1");
						return false;
				}
				return true;
		}


		/// <summary>
		/// The password is sent as entered, without MD5, under the preset registration account.
		/// </summary>
		void Register(string userName, string pwd, string pwd2)
		{
				// 检查验证
				bool isPass = VerifyAccount(userName, pwd, pwd2);
				// 像服务器发送注册消息。
				if (isPass) {
						ISFSObject outObj = new SFSObject();
						outObj.PutUtfString("user_name", userName);
						outObj.PutUtfString("user_pwd", pwd);
						SystemConfig.StatisticalInfo(outObj);
						Send(Config.registerPresetName, Config.presetPwd, Config.zone, outObj, 0);
						Debug.Log("endend");
				}
		}
		#endregion

		#region 网络回调
		private void OnReConnect(ISFSObject dt)
		{

		}

		private void OnUpgrade(ISFSObject dt)
		{

				// Uses the URL saved by UpgradeCallback, then closes the game.
				Application.OpenURL(UpgradeUrl);
				Helper.OnCloseGame(null);
		}

		private void OnStart(ISFSObject dt)
		{
				OnClickStart(null);
		}
		#endregion

		//维护控制,更新进度
		void Update()
		{
				// Shows the base class's async scene-load progress on the loading sprite every
				// frame. Helper.OnBack runs every frame whether or not a load is running.
				if ((mLoading != null && async != null)) {
						mLoading.UpdateSprite(async.progress);
						if (async.progress >= 0.9f || async.isDone) {
								Debug.Log("End" + async.progress);
						}

				}



				Helper.OnBack();
		}

		// 退出登录
		private void OnLoginOut(ISFSObject dt)
		{
		}
		#region 我的方法
		// 显示名字或者输入的名字
		private void UpdateNameLable()
		{
				// Shows the saved user name when there is one; otherwise it shows the placeholder
				// sprite.
				string username = PlayerPrefs.GetString("user_name", string.Empty);
				if (!string.Empty.Equals(username)) {
						userNameLable.text = username;
						userNameLable.gameObject.SetActive(true);
						userNameSprite.gameObject.SetActive(false);
				} else {
						userNameLable.gameObject.SetActive(false);
						userNameSprite.gameObject.SetActive(true);
				}
		}

		public void DeleteDel(GameObject obj)
		{
				Debug.Log(obj.name);
				// "0" clears the login inputs and overwrites the saved credentials with empty
				// strings, which Init and ShowLayer then treat as absent. "1" clears the register
				// inputs and "2" clears the password-change inputs.
				if (obj.name == "0") {
						DeleteText(accountInput);
						sdkname = string.Empty;
						sdkpwd = string.Empty;
						PlayerPrefs.SetString("user_name", string.Empty);
						PlayerPrefs.SetString("user_pwd", string.Empty);
				} else if (obj.name == "1") {
						DeleteText(registerInput);
				} else if (obj.name == "2") {
						DeleteText(passwordchInput);
				}
		}

		private void DeleteText(UIInput[] lable)
		{
				for (int i = 0; i < lable.Length; i++) {
						// Password inputs also get OnSelect(false) after being cleared; other
						// inputs only get their value reset.
						if (lable[i].inputType == UIInput.InputType.Password) {
								lable[i].value = string.Empty;
								lable[i].OnSelect(false);
						} else {
								lable[i].value = string.Empty;
						}
				}
		}

		public void OnLoginDel(GameObject obj)
		{
				Debug.Log(obj.name);
				// "0" opens the register page, "1" logs in with the typed account, "2" opens the
				// password-change page, and any other name closes the box.
				if (obj.name == "0") {
						ShowLayer(1);
				} else if (obj.name == "1") {
						LoginUser(obj);
				} else if (obj.name == "2") {
						ShowLayer(2);
				} else {
						ConnectionLonGin(false);
				}
		}

		public void RegisterDel(GameObject obj)
		{
				// "1" submits the form; any other button goes back to the login page.
				// ChangePassDel below works the same way.
				if (obj.name == "1") {
						OnRegister();
				} else {
						ShowLayer(0);
				}
		}

		public void ChangePassDel(GameObject obj)
		{
				if (obj.name == "1") {
						OnChangePwd();
				} else {
						ShowLayer(0);
				}
		}

		/// <summary>
		/// 登录页0,注册界面1,修改密码界面2
		/// </summary>
		/// <param name="index">Index.</param>
		public void ShowLayer(int index)
		{
				// Exactly one layer stays active; an index outside the array hides all of them.
				// Layer 0 reloads the saved credentials only when both are present, and it
				// refreshes the password label.
				for (int i = 0; i < mLayer.Length; i++) {
						if (i == index) {
								mLayer[i].gameObject.SetActive(true);
						} else {
								mLayer[i].gameObject.SetActive(false);
						}

				}
				if (index == 0) {
						string username = PlayerPrefs.GetString("user_name", string.Empty);
						string userpwd = PlayerPrefs.GetString("user_pwd", string.Empty);
						if (!string.Empty.Equals(username) && !string.Empty.Equals(userpwd)) {
								accountInput[0].value = username;
								accountInput[1].value = userpwd;
								accountInput[1].UpdateLabel();
						}
				} else if (index == 1) {
						DeleteText(registerInput);
				} else if (index == 2) {
						DeleteText(passwordchInput);
				}
		}
		#endregion

		#region NetOnLogin
		/// <summary>
		/// "tq_userId" is stored before the result is checked. A sync_error of 0 saves the account
		/// and loads MainScene behind the loading bar, 2 loads CreateCharacter, and any other value
		/// does nothing.
		/// </summary>
		public override void StartGameCallback(ISFSObject dt)
		{
				int value = dt.GetInt("sync_error");

				// 获取userid
				if (dt.ContainsKey("tq_userId")) {
						PayScene.tq_userId = dt.GetUtfString("tq_userId");
						Debug.Log("tq_userId:" + PayScene.tq_userId);
				}
				if (value == 0) {
						string user_name = dt.GetUtfString("user_name");
						string user_pwd = dt.GetUtfString("user_pwd");
						int user_id = dt.GetInt("user_id");
						string language = dt.GetUtfString("language");
						SaveUserInfo(user_name, user_pwd, user_id, language);        //保存账户
						OnLoginUi.SetActive(false);

						// 加载场景代码
						mLoading.gameObject.SetActive(true);
						mLoading.Init();
						mLoading.UpdateSprite(0f);
						mLoading.mLable.text = Loading.mbagName;

						LoadSceneAsync("MainScene");
				} else if (value == 2) {
						LoadSceneAsync("CreateCharacter");
				}
		}

		public override void RegisterCallback(ISFSObject dt)
		{
				// type_reg 3 shows one of two failure toasts depending on CheckUserName, and 2
				// shows its own toast. Every other value is treated as a successful
				// auto-registration: the account is saved and filled in, and is_tq is set for the
				// next Login.
				int type = dt.GetInt("type_reg");
				//##注册##
				if (type == 3) {
						if (dt.ContainsKey("CheckUserName")) {
								bool cheack = dt.GetBool("CheckUserName");
								if (cheack) {
										UIToast.Create(Helper.GetLocalizationValue("Tip_box_register_1"));
								} else {
										UIToast.Create(Helper.GetLocalizationValue("Tip_box_register_4"));
								}
						} else {
								UIToast.Create(Helper.GetLocalizationValue("Tip_box_register_1"));
						}
				} else if (type == 2) {
						UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_47"));
				} else {//自动注册登陆
						string user_name = dt.GetUtfString("user_name");
						string user_pwd = dt.GetUtfString("user_pwd");
						SaveUserInfo(user_name, user_pwd, -1, "SimpleChinese");//保存账户到本地
						sdkname = user_name;
						sdkpwd = user_pwd;
						accountInput[0].value = user_name;
						accountInput[1].value = user_pwd;
						is_tq = true;
						UIToast.Create(Helper.GetLocalizationValue("Tip_box_register_2"));
						UpdateNameLable();
						ConnectionLonGin(false);
				}
		}

		public override void ServerListCallback(ISFSObject dt)
		{
				string assetspath = dt.GetUtfString("assetslist");
				string baglist = dt.GetUtfString("baglist");
				string url = dt.GetUtfString("url");
				string language = dt.GetUtfString("language");
				Config.language = language;
				// Only the first callback builds the list. Later callbacks only update language,
				// mType and the resend of the pending login.
				if (is_first) {
						string[] servers = (string[])dt.GetClass("arr");
						//获取配置列表
						StartCoroutine(mResUpdate.Init(assetspath, baglist, url));
						Config.serverList.Clear();
						// Starts at 1, so element 0 of "arr" never becomes a server.
						for (int i = 1; i < servers.Length; i++) {
								Server data = new Server(servers[i]);
								Config.serverList.Add(data.id, data);
						}
						// With a single server that one is selected. With none, curServer keeps
						// its value; Init has set it to null.
						if (Config.serverList.Count == 1) {
								foreach (Server value in Config.serverList.Values) {
										GlobalData.curServer = value;
										break;
								}
						} else if (Config.serverList.Count > 1) {

								List<Server> _list = new List<Server>();
								int j = 0;
								Server _defaultServer = null;
								foreach (Server value in Config.serverList.Values) {
										_list.Add(value);
										j++;
								}

								// Ordered by ascending sort_id. For sort_ids 5, 2 and 9 the rows
								// appear as 2, 5, 9 at y 0, -86, -172, and _defaultServer ends as
								// the server with sort_id 9.
								_list.Sort(delegate(Server x, Server y) {
										return x.sort_id.CompareTo(y.sort_id);
								});
								for (int i = 0; i < _list.Count; i++) {
										Server value = _list[i];
										InitServerUI(i, value);
										_defaultServer = value;
								}
								UIButton btn = mServer_Item.GetComponent<UIButton>();
								btn.Data = null;
								UIEventListener.Get(mServer_Item.gameObject).onClick = OnClickServer;
								// Hides grid rows beyond the server count, so rows left from a
								// longer list do not show.
								Helper.HideSurplusItem(mUiGrid.gameObject, Config.serverList.Count);
								int id = PlayerPrefs.GetInt("server_id", 0);
								Debug.Log("server_id" + id);
								// A saved server id that is still in the list wins over the
								// default.
								if (id != 0 && Config.serverList.ContainsKey(id)) {
										GlobalData.curServer = (Server)Config.serverList[id];
								} else {
										GlobalData.curServer = _defaultServer;
								}
						}
						//初始化选择按钮
						SetServerName(GlobalData.curServer);
				}
				mType = 1;
				is_first = false;

				// Resends a login request that was queued before the server list arrived, unless
				// SetServerName cleared it.
				if (smartFox != null && LoginData != null) {
						smartFox.Send(LoginData);
				}
		}

		public override void MaintainCallback(ISFSObject dt)
		{
				// Both callbacks of the maintenance box reconnect.
				SmallUI.Instance.PopUpTipBox("Tip_box_title_4", "Tip_box_message_4", null, ReConnect, ReConnect);
		}

		#endregion

		// Login返回结果道
		public override void OnLoginCallback(ISFSObject dt)
		{
				// A sync_error of 0 saves the account and updates the fields; only non-channel
				// logins refill the input boxes. 1 reopens the login UI and deletes the saved
				// credentials, and 2 only shows a tip.
				int value = dt.GetInt("sync_error");
				if (value == 0) {
						string user_name = dt.GetUtfString("user_name");
						string user_pwd = dt.GetUtfString("user_pwd");
						SaveUserInfo(user_name, user_pwd, -1, "SimpleChinese");
						UIToast.Create(Helper.GetLocalizationValue("LoginSucceed"));
						UpdateNameLable();
						ConnectionLonGin(false);
						if (ChannelIDPool.Instance.GetCurInfo() != null) {
								sdkname = user_name;
								sdkpwd = user_pwd;
								is_tq = true;
						} else {
								sdkname = user_name;
								sdkpwd = user_pwd;
								accountInput[0].value = user_name;
								accountInput[1].value = user_pwd;
						}
				} else if (value == 1) {
						OnLoginUi.SetActive(true);
						if (PlayerPrefs.HasKey("user_name")) {
								PlayerPrefs.DeleteKey("user_name");
						}
						if (PlayerPrefs.HasKey("user_pwd")) {
								PlayerPrefs.DeleteKey("user_pwd");
						}
						SmallUI.Instance.PopUpTipBox("Tip_box_title_1", "Tip_box_message_6");
				} else if (value == 2) {
						SmallUI.Instance.PopUpTipBox("Tip_box_title_1", "Tip_box_message_0");
				}
		}

		public override void UpgradeCallback(ISFSObject dt)
		{
				// Only a Length of 2 stores the URL and shows a box whose every action runs
				// OnUpgrade. Any other value clears the URL.
				int length = dt.GetInt("Length");
				if (length == 2) {
						UpgradeUrl = dt.GetUtfString("UpgradeUrl");
						SmallUI.Instance.PopUpTipBox("Tip_box_title_7", "Tip_box_message_5", null, OnUpgrade, OnUpgrade, 1, OnUpgrade);
				} else {
						UpgradeUrl = string.Empty;
				}
		}

		public override void ChangePwdCallback(ISFSObject dt)
		{
				int value = dt.GetInt("sync_error");
				// On success the returned credentials are saved first, so ShowLayer(0) refills the
				// login inputs with the new password.
				if (value == 0) {
						string user_name = dt.GetUtfString("user_name");
						string user_pwd = dt.GetUtfString("user_pwd");
						SaveUserInfo(user_name, user_pwd, -1, "SimpleChinese");
						SmallUI.Instance.PopUpTipBox("Tip_box_title_1", "Tip_box_password_1");
						ShowLayer(0);
				} else {
						// 修改失败
						SmallUI.Instance.PopUpTipBox("Tip_box_title_1", "Tip_box_password_2");
				}
		}
		// 显示错误信息
		public override void ErrorCallback(ISFSObject dt)
		{
				// Reopens the login UI and shows the error tip; OnLoginOut runs on its callback
				// and has an empty body.
				OnLoginUi.SetActive(true);
				SmallUI.Instance.PopUpTipBox("Tip_box_title_1", "Tip_box_message_7", null, OnLoginOut);
		}
}
