/*
 * A singleton MonoBehaviour that builds encrypted requests to a game server and routes the
 * server's encrypted pushes to registered callbacks. Awake loads the endpoint config and
 * subscribes to two EventManager events, and Start picks up the HTTP and TCP managers.
 * SendRequestFlag must succeed first, because it stores the server's RSA public key in sPubKey.
 * The account requests and SendToSignIn use that key. A successful sign-in stores usrID, the line
 * numbers and the session AES key and IV. Every chat, mail and game-logic message after that is
 * encrypted with this session key and tagged with usrID.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// 网络通信管理器 (高層級)
/// </summary>
public class RemoteCommunicationMar : MonoBehaviour {

	#region 常量字符串定义
	/*
	* 遠端http 的 URI 定义
	*/
	//向后台註冊帳戶
	private const string URI_SIGN_UP = "/USR/SIGN/UP";
	//請求和后台建立關係
	private const string URI_CON_FLAG = "/USR/CON/FLAG";
	//發送驗證碼
	private const string URI_TO_ACT = "/USR/TO/ACT";
	//請求發送郵箱驗證碼
	private const string URI_SED_ACT = "/USR/SED/ACT";
	//請求發送郵箱密碼找回碼
	private const string URI_SED_CAPTCHA = "/USR/SED/CAPTCHA";
	//請求修改密碼
	private const string URI_CHANGE_PWD = "/USR/CHANGE/PWD";

	/*
	*遠端TCP的URI，定義了server支持的消息類型
	*/
	//登錄，通過帳號密碼登錄
	private const string TCP_SIGN_IN = "TCPSIGNIN";
	//發送服務器消息
    private const string TCP_SED_SER_MSG = "SERMSG";
	//發送邏輯消息
	private const string TCP_GAME_LOGIC_T = "GLOGIC";

	/*
	* 服务器响应信息事件类型
	*/
	private const string RT_SER_MSG = "RT_SER_MSG";
	/// <summary>
	/// These event names are raised through EventManager with the encrypted payload in datas[0].
	/// Awake subscribes to them and OnDestroy unsubscribes.
	/// </summary>
	private const string RT_LOGIC_MSG = "RT_LOGIC_MSG";
	//密文特徵碼
	private const string CHECK_DAT = "CHECKDAT";
	#endregion

	#region 属性字段定义

	//單例
	public static  RemoteCommunicationMar Instance {get; private set;}

	// the HTTP server's address, IP:port
	private string httpAddress;
	//設置utf8編碼字符串編碼器
	private Encoding defEncoding;
	//密文特徵碼數據
	private byte[] checkDat;
	//服務器公鑰
	private byte[] sPubKey;
	//AES密鑰 128bit
	private byte[] aesKey;
	//AES初始化矢量 128bit
	private byte[] aesIV;
	//和服務器通訊的id
	private byte[] usrID;

	//初始化数据
	private uint currLine;
	/// <summary>
	/// Both line values are filled from the sign-in reply. currLine is also changed by a successful
	/// change-line request in SendGameLogicMsg.
	/// </summary>
	private uint lineNum;

	//http管理器
	private HttpManager httpMar;
	//TCP管理器
	private TCPManager tcpMar;

	//接收服务器普通聊天消息,回调函数
	private Action<byte[]> normalChatMsgCB;
	//普通玩家系统邮箱消息，回调函数
	private Action<System.Collections.Generic.List<byte[]>>  recvSystemMailCB;
	//接收服务器好友申请消息，回调函数
	private Action<byte[]> recvFriendModCB;
	//接收服务器队伍申请消息，回调函数
	private Action<byte[]> recvChatModCB;

	private bool isCon;

	//远端IP地址
	public string tIP = "127.0.0.1";
	//TCP服务器端口
	public int tPort = 5000;
	//HTTP服务器端口
	public int hPort = 5001;

	//我的AES密鑰長度 (多少字節)
	private int MY_AESKEY_LEN = 16;
	
	#endregion

	#region 系统函数定义
	void Awake(){
		Instance = this;
		defEncoding = Encoding.UTF8;
		httpAddress = string.Empty;
		checkDat = null;
		//網絡配置 Resources/MyNWConf
		TextAsset conf = Resources.Load<TextAsset>("MyNWConf");
		if (conf != null) {
			MyNWConf nw = JsonUtility.FromJson<MyNWConf>(conf.text);
			tIP = nw.IP; tPort = nw.tPort; hPort = nw.hPort;
		}
		httpAddress = tIP + ":" + hPort;
		// These marker bytes are placed first in every flag, account and sign-in payload built
		// below.
		checkDat = defEncoding.GetBytes(CHECK_DAT);
		EventManager.AddEventListener(RT_SER_MSG, HandleRecvChatMsg);
		EventManager.AddEventListener(RT_LOGIC_MSG, HandleRecvLogicMsg);
	}
	/// <summary>
	/// The Send methods and ConnectToServer go through these references, so they should run only
	/// after Start has run.
	/// </summary>
	void Start(){
		httpMar = HttpManager.Instance;
		tcpMar = TCPManager.Instance;
	}

	void OnDestroy(){
		Instance = null;
		EventManager.RemoveEventListener(RT_SER_MSG, HandleRecvChatMsg);
		EventManager.RemoveEventListener(RT_LOGIC_MSG, HandleRecvLogicMsg);
	}

	#endregion

	#region 对外接口定义
	//获取总线路
	public uint GetMaxLineNum () {
		return lineNum;
	}
	//获取当前线路
	public uint GetCurrLineNum () {
		return currLine;
	}
	#endregion
	#region 核心访问API
	/// <summary>
	/// 连接到服务器
	/// </summary>
	public void ConnectToServer(){
		tcpMar.ConnectToServer (tIP, tPort);
	}

	/// <summary>
	/// 请求和服务器建立连接
	/// </summary>
	public  void  SendRequestFlag (Action<uint> onResult) {
		// The default DockingCS AES overloads, called without key arguments, wrap both the request
		// and the reply. The session key is not used here.
		byte[] bts = ByteTool.CombinData("b", checkDat);
		string urlString = "http://" + httpAddress + URI_CON_FLAG;
		//aes加密
		bts = DockingCS.AesCBCEncrpt(bts);
		//发送http请求
		httpMar.SendRequest (bts, urlString, 15000,
		                      (dat)=> {
		    uint rst = 1;
			if(dat != null) {
				//解密数据并反序列化
				sPubKey = DockingCS.AesCBCDecrpt(dat);
				//如果小于rsa 加密快长度则认为错误
				if (sPubKey.Length >= DockingCS.RsaPublicKeySize()) {
					rst = 0;
				}
			}
			if (onResult != null) {
				onResult (rst);
			}
		});

	}

	//自定义的超时
	public IEnumerator TimeOut(Func<bool> isOut, float time){
		// The first yield skips one frame. The loop then polls every 0.1 s until isOut returns
		// true or the summed steps reach time, so a time of 1 allows about ten waits. Elapsed time
		// is counted by adding 0.1 per step, not read from a clock.
		yield return 0;
		float timeOut = 0;
		while (!isOut() && timeOut < time) {
			timeOut += 0.1f;
			yield return new WaitForSeconds (0.1f);
		}
	}

	/// <summary>
	/// 发送登录请求, 用帳號密碼登錄系統
	/// </summary>
	public void SendToSignIn(string user, string pwd, Action<uint> onResult){
		// The server public key comes from SendRequestFlag. Without it this returns at once and
		// onResult is never called.
		if (sPubKey == null) {//沒有先建立連接
			return;
		}
		byte[] user_byte = defEncoding.GetBytes (user);
		byte[] pwd_byte = defEncoding.GetBytes (pwd);
		// The credentials are encrypted with the server's RSA key. The client's own RSA public key
		// travels AES-wrapped, and the reply is decrypted with the client's private key.
		byte[] raw = ByteTool.CombinData ("bbb", checkDat, user_byte, pwd_byte);
		raw = DockingCS.RsaPublicEncrypt(sPubKey, raw);
		byte[] pubKey = DockingCS.RsaGetPublicKey ();
		pubKey = DockingCS.AesCBCEncrpt (pubKey);

		// The command string starts the payload and is also passed to SendMsg as its first
		// argument. The later sends use a prefix plus tcpMar's next id instead.
		byte[] cmbData = ByteTool.CombinData ("sbb", TCP_SIGN_IN, raw, pubKey);
		tcpMar.SendMsg (TCP_SIGN_IN, cmbData, (dat)=> {
			uint rst = 1;
			if( dat != null) {
				byte[] tmp = DockingCS.RsaPrivateDecrpty(dat);
				// Reply layout: a uint result, then, only when it is 0, the usrID bytes, currLine,
				// lineNum, aesKey and aesIV in that order. Each Pull returns the index just past
				// what it read. A nonzero result leaves the session fields as they were.
				int currIndex = ByteTool.PullUInt32FromByteArr(tmp, 0, out rst);
				if(rst == 0) {
					currIndex = ByteTool.PullBytesFromByteArr(tmp, currIndex, out usrID);
					currIndex = ByteTool.PullUInt32FromByteArr(tmp, currIndex, out currLine);
					currIndex = ByteTool.PullUInt32FromByteArr(tmp, currIndex, out lineNum);
					currIndex = ByteTool.PullBytesFromByteArr(tmp, currIndex, out aesKey);
					currIndex = ByteTool.PullBytesFromByteArr(tmp, currIndex, out aesIV);
				}
			}
			if( onResult != null) {
				onResult(rst);
			}
		}
		);
	}

	/// <summary>
	/// 请求注册用户
	/// </summary>
	public void SendRequestSignUp(string user, string pwd, Action<uint> onResult){
		// checkDat, user and pwd are combined in that order and RSA-encrypted with the key from
		// SendRequestFlag. The reply is unwrapped with the default AES overload.
		byte[] user_byte = defEncoding.GetBytes (user);
		byte[] pwd_byte = defEncoding.GetBytes (pwd);
		byte[] cmbData = ByteTool.CombinData ("bbb", checkDat, user_byte, pwd_byte);
		//rsa 公钥加密数据
		cmbData = DockingCS.RsaPublicEncrypt(sPubKey, cmbData);
		//发送http请求
		string urlString = "http://" + httpAddress + URI_SIGN_UP;
		httpMar.SendRequest (cmbData, urlString, 15000,
		                     (dat)=>{
			uint rst = 1;
			if(dat != null) {
				//解密数据并反序列化
				byte[] tmpDat = DockingCS.AesCBCDecrpt(dat);
				// The first uint of the reply is the result code handed to onResult. With no reply,
				// onResult gets 1.
				ByteTool.PullUInt32FromByteArr(tmpDat, 0, out rst);
			}
			if (onResult != null) {
				onResult (rst);
			}
		});

	}

	/// <summary>
	/// 请求激活
	/// </summary>
	public void SendRequestActivate(string user, string actCode, Action<uint> onResult){
		// This uses the same request and reply pattern as SendRequestSignUp; only the URI and the
		// second field differ.
		byte[] user_byte = defEncoding.GetBytes (user);
		byte[] actCode_byte = defEncoding.GetBytes (actCode);
		byte[] cmbData = ByteTool.CombinData ("bbb", checkDat, user_byte, actCode_byte);
		//rsa 公钥加密数据
		cmbData = DockingCS.RsaPublicEncrypt(sPubKey, cmbData);
		//发送http请求
		string urlString = "http://" + httpAddress + URI_TO_ACT;
		httpMar.SendRequest (cmbData, urlString, 15000,
		                     (dat)=>{
			uint rst = 1;
			if(dat != null) {
				//解密数据并反序列化
				byte[] tmpDat = DockingCS.AesCBCDecrpt(dat);
				ByteTool.PullUInt32FromByteArr(tmpDat, 0, out rst);
			}
			if (onResult != null) {
				onResult (rst);
			}
		});
	}

	/// <summary>
	/// 请求发送邮箱验证码
	/// </summary>
	public void SendRequestToSendACT(string user, Action<uint> onResult){
		// This uses the same pattern with only checkDat and the user name.
		// SendRequestToSendCAPTCHA below differs only in its URI.
		byte[] user_byte = defEncoding.GetBytes (user);
		byte[] cmbData = ByteTool.CombinData ("bb", checkDat, user_byte);
		//rsa 公钥加密数据
		cmbData = DockingCS.RsaPublicEncrypt(sPubKey, cmbData);
		//发送http请求
		string urlString = "http://" + httpAddress + URI_SED_ACT;
		httpMar.SendRequest (cmbData, urlString, 15000,
		                     (dat)=>{
			uint rst = 1;
			if(dat != null) {
				//解密数据并反序列化
				byte[] tmpDat = DockingCS.AesCBCDecrpt(dat);
				ByteTool.PullUInt32FromByteArr(tmpDat, 0, out rst);
			}
			if (onResult != null) {
				onResult (rst);
			}
		});
	}

	/// <summary>
	/// 请求向邮箱发送邮箱验证码
	/// </summary>
	public void SendRequestToSendCAPTCHA(string user, Action<uint> onResult){
		byte[] user_byte = defEncoding.GetBytes (user);
		byte[] cmbData = ByteTool.CombinData ("bb", checkDat, user_byte);
		//rsa 公钥加密数据
		cmbData = DockingCS.RsaPublicEncrypt(sPubKey, cmbData);
		//发送http请求
		string urlString = "http://" + httpAddress + URI_SED_CAPTCHA;
		httpMar.SendRequest (cmbData, urlString, 15000,
		                     (dat)=>{
			uint rst = 1;
			if(dat != null) {
				//解密数据并反序列化
				byte[] tmpDat = DockingCS.AesCBCDecrpt(dat);
				ByteTool.PullUInt32FromByteArr(tmpDat, 0, out rst);
			}
			if (onResult != null) {
				onResult (rst);
			}
		});
	}

	/// <summary>
	/// 请求修改密码
	/// </summary>
	public void SendRequestChangePWD(string user, string pwd, string capCode, Action<uint> onResult){
		// This uses the same pattern with four fields in order: checkDat, user, new password and
		// captcha code.
		byte[] user_byte = defEncoding.GetBytes (user);
		byte[] pwd_byte = defEncoding.GetBytes (pwd);
		byte[] captCode_byte = defEncoding.GetBytes (capCode);
		byte[] cmbData = ByteTool.CombinData ("bbbb", checkDat, user_byte, pwd_byte, captCode_byte);
		//rsa 公钥加密数据
		cmbData = DockingCS.RsaPublicEncrypt(sPubKey, cmbData);
		//发送http请求
		string urlString = "http://" + httpAddress + URI_CHANGE_PWD;
		httpMar.SendRequest (cmbData, urlString, 15000,
		                     (dat)=>{
			uint rst = 1;
			if(dat != null) {
				//解密数据并反序列化
				byte[] tmpDat = DockingCS.AesCBCDecrpt(dat);
				ByteTool.PullUInt32FromByteArr(tmpDat, 0, out rst);
			}
			if (onResult != null) {
				onResult (rst);
			}
		});
	}
	#endregion

	#region 管理器逻辑相关方法
	/// <summary>
	/// 发送普通的聊天消息
	/// </summary>
	public void SendNormalChatMsg(string msg, Action<uint> onResult){
		byte[] strBytes = defEncoding.GetBytes (msg);
		// The leading int selects the server message kind: 0 here, 1 with a line number in
		// SendLineChatMsg, and 2 alone in SendMsgToGetSystemMail. This part is encrypted with the
		// session key.
		byte[] sendData = ByteTool.CombinData ("ib", 0, strBytes);
		sendData = DockingCS.AesCBCEncrpt (sendData, aesKey, aesIV, MY_AESKEY_LEN);
		// The outer frame of id string, usrID and ciphertext is left unencrypted. The id is the
		// message prefix followed by tcpMar's next id.
		string nwid = TCP_SED_SER_MSG + tcpMar.get_next_nwid ();
		sendData = ByteTool.CombinData ("sbb", nwid, usrID, sendData);
		tcpMar.SendMsg (nwid, sendData, 
		                (dats)=>{
			uint rst = 1;
			if(dats != null) {
				// The reply is decrypted with the session key, and its first uint becomes the
				// result. With no reply the callback gets 1.
				byte[] tmpDat = DockingCS.AesCBCDecrpt(dats, aesKey, aesIV, MY_AESKEY_LEN);
				ByteTool.PullUInt32FromByteArr(tmpDat, 0, out rst);
			}
			if (onResult != null) {
				onResult (rst);
			}
		});
	}
	
	/// <summary>
	/// 发送当前线路聊天消息
	/// </summary>
	public void SendLineChatMsg(string msg, int line, Action<uint> onResult){
		byte[] strBytes = defEncoding.GetBytes (msg);
		byte[] sendData = ByteTool.CombinData ("iib", 1, line, strBytes);
		sendData = DockingCS.AesCBCEncrpt (sendData, aesKey, aesIV, MY_AESKEY_LEN);
		string nwid = TCP_SED_SER_MSG + tcpMar.get_next_nwid ();
		sendData = ByteTool.CombinData ("sbb", nwid, usrID, sendData);
		tcpMar.SendMsg (nwid, sendData, 
		                (dats)=>{
			uint rst = 1;
			if(dats != null) {
				byte[] tmpDat = DockingCS.AesCBCDecrpt(dats, aesKey, aesIV, MY_AESKEY_LEN);
				ByteTool.PullUInt32FromByteArr(tmpDat, 0, out rst);
			}
			if (onResult != null) {
				onResult (rst);
			}
		});
	}
	
	/// <summary>
	/// 发送获得系统邮件的信息, 常规的不向服务器写确认数据的获取邮件
	/// </summary>
	public void SendMsgToGetSystemMail(Action<uint> onResult){
		Debug.Log("aaaa");
		byte[] sendData = ByteTool.CombinData ("i", 2);
		sendData = DockingCS.AesCBCEncrpt (sendData, aesKey, aesIV, MY_AESKEY_LEN);
		string nwid = TCP_SED_SER_MSG + tcpMar.get_next_nwid ();
		sendData = ByteTool.CombinData ("sbb", nwid, usrID, sendData);
		tcpMar.SendMsg (nwid, sendData, 
		                (dats)=>{
			uint rst = 1;
			if(dats != null) {
				byte[] tmpDat = DockingCS.AesCBCDecrpt(dats, aesKey, aesIV, MY_AESKEY_LEN);
				ByteTool.PullUInt32FromByteArr(tmpDat, 0, out rst);
			}
			if (onResult != null) {
				onResult (rst);
			}
		});
	}

	//处理接收到的消息包
	void HandleRecvChatMsg (object sender, InfoEventArgs info) {
		// The payload is decrypted with the session key and its leading int picks the case. Types
		// not listed here are ignored.
		byte[] bts = (byte[])info.datas [0];
		//解密数据
		bts = DockingCS.AesCBCDecrpt(bts, aesKey, aesIV, MY_AESKEY_LEN);
		int currIndex = 0;
		int msgType = 0;
		currIndex = ByteTool.PullInt32FromByteArr (bts, currIndex, out msgType);
		SER_MSG_TYPE incMsgType = (SER_MSG_TYPE)msgType;
		switch (incMsgType) {
		case SER_MSG_TYPE.SM_CHAT_WORLD:
		case SER_MSG_TYPE.SM_CHAT_LINE: {//世界和行间消息
			if (normalChatMsgCB != null) {
				// The chat callback receives the whole decrypted buffer, type int included, not
				// the remainder after it.
				normalChatMsgCB (bts);
			}
			break;
		}
		case SER_MSG_TYPE.SM_MAIL_SYSTEM: {//系统邮箱消息
			uint len = 0;
			// A uint count is followed by that many byte blocks. The loop also stops at the end of
			// the buffer, so a short buffer gives fewer mails than the count says.
			currIndex = ByteTool.PullUInt32FromByteArr(bts, currIndex, out len);
			System.Collections.Generic.List<byte[]> mails = new System.Collections.Generic.List<byte[]>();
			for (int i = 0; i < len && currIndex < bts.Length; ++i) {
				byte[] mail;
				currIndex = ByteTool.PullBytesFromByteArr(bts, currIndex, out mail);
				mails.Add(mail);
			}
			if (recvSystemMailCB != null) {
				recvSystemMailCB(mails);
			}
			break;
		}
		};
	}

	//设置接收普通聊天回调
	public void SetRecvNormalChatMsgFun (Action<byte[]> fun) {
		// Only the first callback set is kept. Later calls are ignored because the field is never
		// cleared. The other setters below follow the same rule.
		if (normalChatMsgCB == null) {
			normalChatMsgCB = fun;
		}
	}

	//设置接收玩家系统邮箱消息
	public void SetRecvSystemMailFun (Action<System.Collections.Generic.List<byte[]>> fun) {
		if (recvSystemMailCB == null) {
			recvSystemMailCB = fun;
		}
	}

	//处理接收到的逻辑消息包
	void HandleRecvLogicMsg (object sender, InfoEventArgs info) {
		// The friend and chat modules get the whole decrypted buffer, type included.
		byte[] bts = (byte[])info.datas [0];
		//解密数据
		bts = DockingCS.AesCBCDecrpt(bts, aesKey, aesIV, MY_AESKEY_LEN);
		int currIndex = 0;
		int msgType = 0;
		currIndex = ByteTool.PullInt32FromByteArr (bts, currIndex, out msgType);
		LOGIC_MSG_TYPE incMsgType = (LOGIC_MSG_TYPE)msgType;
		switch (incMsgType) {
		case LOGIC_MSG_TYPE.SM_FRIEND_MODULE: {//好友模块
			if (recvFriendModCB != null) {
				recvFriendModCB (bts);
			}
			break;
		}
		case LOGIC_MSG_TYPE.SM_CHAT_MODULE: {//聊天模块
			if (recvChatModCB != null) {
				recvChatModCB (bts);
			}
			break;
		}
		case LOGIC_MSG_TYPE.SM_OFF_LINE_COMBIN_DATA: {//离线组合模块
			// An int count is followed by byte blocks, and each block is delivered to the friend
			// callback as its own message. If no friend callback is set, the whole bundle is
			// skipped.
			if (recvFriendModCB != null) {
				int len;
				currIndex = ByteTool.PullInt32FromByteArr (bts, currIndex, out len);
				for (int i = 0; i < len && currIndex < bts.Length; ++i) {
					byte[] friendModMsg;
					currIndex = ByteTool.PullBytesFromByteArr (bts, currIndex, out friendModMsg);
					recvFriendModCB (friendModMsg);
				}
			}
			break;
		}
			
		};

	}

	//设置接收好友请求消息回调
	public void SetRecvFriendReqMailFun (Action<byte[]> fun) {
		if (recvFriendModCB == null) {
			recvFriendModCB = fun;
		}
	}

	//设置接收聊天模块请求消息回调
	public void SetRecvChatModReqFun (Action<byte[]> fun) {
		if (recvChatModCB == null) {
			recvChatModCB = fun;
		}
	}

	/// <summary>
	/// 固定的游戏逻辑消息发送
	/// </summary>
	public void SendGameLogicMsg(byte[] sendData, GL_DAT_TYPE dt_type, Action<byte[]> cb){
		if (dt_type == GL_DAT_TYPE.DT_CHANGELINE && sendData != null) {
			//切线成功 (answer 0,0): the line asked (from, to) becomes the current line
			Action<byte[]> answered = cb;
			// The outgoing payload is read as two ints, and the second is the target line. It is
			// captured here before sendData is rebuilt below.
			int toLine = (int)ByteTool.SplitData("ii", sendData)[1];
			cb = dat => {
				System.Collections.Generic.List<object> d = dat == null ? null : ByteTool.SplitData("ii", dat);
				// For example, a request of (1, 3) answered with (0, 0) sets currLine to 3. Any
				// other answer leaves currLine unchanged. The original callback still receives the
				// decrypted reply in every case.
				if (d != null && (int)d[0] == 0 && (int)d[1] == 0) currLine = (uint)toLine;
				if (answered != null) answered(dat);
			};
		}
		// The dt_type int is put in front of the payload, so an 8-byte payload becomes 12 bytes. A
		// null payload becomes just the 4-byte type.
		if (sendData != null) {//如果数据不为空
			byte[] temp = new byte[sizeof(int) + sendData.Length];
			int index = ByteTool.PushInt32ToByteArr(temp, 0, (int)dt_type);
			ByteTool.CopyTo(temp, index, sendData, 0, sendData.Length);
			sendData = temp;
		}else {
			sendData = new byte[sizeof(int)];
			ByteTool.PushInt32ToByteArr(sendData, 0, (int)dt_type);
		}
		//aes加密
		sendData = DockingCS.AesCBCEncrpt (sendData, aesKey, aesIV, MY_AESKEY_LEN);
		// The framing matches the chat messages, but with the game-logic prefix on the id.
		string nwid = TCP_GAME_LOGIC_T + tcpMar.get_next_nwid ();
		sendData = ByteTool.CombinData ("sbb", nwid, usrID, sendData);
		tcpMar.SendMsg (nwid, sendData, 
		                (dats)=>{
			//同步模式下 获得接收数据并回调, 如果cb是空值，默认只读取数据
			if (cb != null) {
				// When cb is null the reply is dropped. A missing reply reaches cb as null, and
				// any other reply is passed after decryption with the session key.
				if (dats != null) {
					cb(DockingCS.AesCBCDecrpt(dats, aesKey, aesIV, MY_AESKEY_LEN));
				} else {
					cb(null);
				}
			}
		});
	}

	#endregion
}
