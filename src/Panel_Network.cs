/*
 * Drives a network lobby made of three panels. The select panel switches to either the create
 * panel or the search panel, and each of those has a return button that goes back. Create passes
 * the room name and description to ConnectManager, then starts a server with the entered password,
 * 32 and false. Search asks UDPSearch for games. Handlers for the init and connect events are
 * registered in Start and removed in OnDestroy.
 */
using UnityEngine;


public class Panel_Network : MonoBehaviour 
{
	/// <summary>
	/// Only one of selectPanel, createPanel and searchPanel is shown at a time through the button
	/// handlers below.
	/// </summary>
	public GameObject selectPanel;
	public GameObject btnCreate;
	public GameObject btnSearch;

	public GameObject createPanel;
	public UIInput roomName;
	public UIInput passwordC;
	public UIInput describe;
	public GameObject btnCreateC;
	public GameObject btnReturnC;

	/// <summary>
	/// snPre, grid, btnEnterS and passwordS are assigned in the editor but not read by the code
	/// here.
	/// </summary>
	public GameObject searchPanel;

	public Transform snPre;
	public GameObject btnSearchS;
	public GameObject btnEnterS;
	public GameObject btnReturnS;
	public UIGrid grid;
	public UIInput passwordS;
		


	void Start () 
	{
		EventManager.AddEventListener (Common.EventKey.FinishInit, HandleFinishInit);
		EventManager.AddEventListener (Common.EventKey.FinishConnect, HandleFinishConnect);	


		// Both sub-panels start hidden, so the select panel is the entry view.
		createPanel.SetActive (false);
		searchPanel.SetActive (false);


		UIEventListener.Get (btnCreate).onClick = (GameObject go) => 
		{
			selectPanel.SetActive (false);
			createPanel.SetActive (true);		
		};
		UIEventListener.Get (btnSearch).onClick = (GameObject go) => 
		{
			selectPanel.SetActive (false);
			searchPanel.SetActive (true);
		};
		UIEventListener.Get (btnReturnC).onClick = (GameObject go) => 
		{
			selectPanel.SetActive (true);
			createPanel.SetActive (false);			
		};
		UIEventListener.Get (btnReturnS).onClick = (GameObject go) => 
		{
			selectPanel.SetActive (true);
			searchPanel.SetActive (false);
		};
			
		// The room text is handed to ConnectManager before the server is initialised with the
		// create panel's password.
		UIEventListener.Get (btnCreateC).onClick = (GameObject go) => 
		{
			ConnectManager.Instance.SetGameRoomMsg(roomName.value,describe.value);
			ConnectManager.Instance.InitializeServer(passwordC.value,32,false);
		};

		UIEventListener.Get (btnSearchS).onClick = (GameObject go) => 
		{
			UDPSearch.Instance.SearchOfGame();
		};	

	}
	
	/// <summary>
	/// Unregisters the same two handlers that Start added, so these calls must stay paired with the
	/// AddEventListener calls.
	/// </summary>
	void OnDestroy()
	{
		EventManager.RemoveEventListener (Common.EventKey.FinishInit, HandleFinishInit);
		EventManager.RemoveEventListener (Common.EventKey.FinishConnect, HandleFinishConnect);
	}

	/// <summary>
	/// FinishInit only writes a fixed log line, and the FinishConnect handler below does nothing.
	/// </summary>
	void HandleFinishInit(object sender,InfoEventArgs info)
	{
		Debug.Log ("创建服务器成功！");
	}

	void HandleFinishConnect (object sender,InfoEventArgs info)
	{
		
	}
}
