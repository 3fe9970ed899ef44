/*
 * Plain data types for networking. PkmNode records a monster's id, level and HP. CacheRoom copies
 * a SearchNode's room details and identifies a room by IP and port alone, so a cached room and a
 * search result with the same endpoint compare equal. MyNWConf is the JSON shape that
 * RemoteCommunicationMar.Awake reads with JsonUtility. PlayerNode holds one player's state and can
 * be overwritten from another node.
 */
using System;
using UnityEngine;

/// <summary>
/// 当前连入的妖怪节点
/// </summary>
[Serializable]
public class PkmNode {
	public int id;
	public int curLv;
	public int curHp;
	public int maxHp;
}

/// <summary>
/// 局域网，缓存搜索房间
/// </summary>
public class CacheRoom {
	public string IP;
	public int port;
	public string roomName;
	public string roomDescribe;
	public bool bUsePW;
	public int maxNum;
	public int currNum;
	public string extraMsg;

	/// <summary>
	/// Every field is copied from the search result; an empty extraMsg only logs a warning and the
	/// object is still built.
	/// </summary>
	public CacheRoom (SearchNode p) {
		IP = p.IP;
		port = p.port;
		roomName = p.roomName;
		roomDescribe = p.roomDescribe;
		bUsePW = p.bUsePW;
		maxNum = p.maxNum;
		currNum = p.currNum;
		extraMsg = p.extraMsg;
		if (string.IsNullOrEmpty (extraMsg)) {
			Debug.LogWarning ("[Error] 記錄房間信息失敗, extraMsg == string.Empty");
		}
	}

	//用于比较
	public override bool Equals (object obj)
	{
		CacheRoom c = obj as CacheRoom;
		// Casting to object makes this a plain reference null check, so the custom operator is not
		// involved.
		if ((object)c != null) {
			return (c.IP == this.IP) && (c.port == this.port);
		}
		// A SearchNode with the same IP and port also counts as equal, so a cached room can be
		// matched against a new search result.
		SearchNode s = obj as SearchNode;
		if (s != null) {
			return (s.IP == this.IP) && (s.port == this.port);
		}
		return base.Equals (obj);
	}
	
	#region IEquatable implementation
	public override int GetHashCode ()
	{
		// The hash uses the same two fields as Equals, so rooms that are equal get equal hashes.
		return HashCode.Combine (IP, port);
	}
	
	public static bool operator == (CacheRoom x , SearchNode y){
		return (x.IP == y.IP) && (x.port == y.port);
	}
	public static bool operator != (CacheRoom x , SearchNode y){
		return (x.IP != y.IP) || (x.port != y.port);
	}
	#endregion
}
//自己网络配置信息读取
[Serializable]
public class MyNWConf {
	public string IP;
	public int tPort;
	public int hPort;
}

/// <summary>
/// 玩家姓名节点, 主要是接受和发送消息使用的托管类目 已在menu app 中定义
/// </summary>
public class PlayerNode {
	public PlayerNode (NetworkPlayer id, int state, bool left, int icon, int pkmNum, string nick, int get5014) {
		this.id = id;
		this.state = state;
		this.left = left;
		this.icon = icon;
		this.pkmNum = pkmNum;
		this.nick = nick;
		this.get5014 = get5014;
	}
	public NetworkPlayer id {get; private set;}
	public int state {get; set;}
	public bool left {get; set;}
	public int icon {get; private set;}
	public int pkmNum {get; set;}
	public string nick {get; private set;}
	public int get5014 {get; private set;}

	/// <summary>
	/// All seven properties are overwritten in place, including those with private setters.
	/// </summary>
	public void Copy (PlayerNode other) {
		id = other.id;
		state = other.state;
		left = other.left;
		icon = other.icon;
		pkmNum = other.pkmNum;
		nick = other.nick;
		get5014 = other.get5014;
	}
}
