/*
 * Runs a 30-floor tower in area MA_T1_H8_L1 and keeps progress in
 * DataManager.I.currData.tsLayerData: current floor inLayer, highest unlocked maxLayer, lockState
 * and revives used. Floors not divisible by 5 hold battles, and each fifth floor holds an award
 * box. Three objects cloned from an asset-bundle prefab stand at tile positions from pos.
 * TryTriggerLoadEvent or EnterLayer load the prefab and floor panel before the layout is built;
 * move and click triggers lead to battles, boxes, the next floor or Exit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TSLayerDataMgr : MonoSingleton<TSLayerDataMgr>
{
	/// <summary>
	/// Used both as the bundle file stem, with .unity3d appended, and as the asset name inside it.
	/// </summary>
	public const string PrefabName = "tssceneobj";

	/// <summary>
	/// Image name given to scene objects on award floors in place of a monster image.
	/// </summary>
	public const string BoxName = "box";

	/// <summary>
	/// Exit resets reviveTimes to 0, so this caps revives for each stay in the tower.
	/// </summary>
	public const int MaxReviveTimes = 3;

	/// <summary>
	/// Written to lockState when a battle is won or a box opened; entering a floor or leaving
	/// writes 0 instead.
	/// </summary>
	public const int Clean = 1;

	/// <summary>
	/// EnterNextLayer refuses to go beyond this floor.
	/// </summary>
	public const int MaxLayer = 30;

	/// <summary>
	/// Diamonds charged for one revive; the revive is offered only when the player holds at least
	/// this many.
	/// </summary>
	public const int DiamondPay = 20;

	[SerializeField]
	private List<TSAwardData> awardData;

	[SerializeField]
	private List<TSBattleData> battleData;

	/// <summary>
	/// Tile coordinates of the floor objects. Each entry's ToString() is also the name of the child
	/// object at that spot, which is how FindChild locates it again. The layout code reads the
	/// first three entries.
	/// </summary>
	[SerializeField]
	private List<Vector2> pos;

	/// <summary>
	/// Fast-travel target used when moving between floors; entrance below is used when leaving the
	/// tower.
	/// </summary>
	[SerializeField]
	private FastTravelPoint exit;

	[SerializeField]
	private FastTravelPoint entrance;

	/// <summary>
	/// Template from the asset bundle, parented here and cloned for each scene object. Release
	/// destroys it with every other child, so each entry loads it again.
	/// </summary>
	private GameObject prefab;

	/// <summary>
	/// Returns the first matching entry, or null for award floors and floors with no entry. Callers
	/// use the result without a null check, so every battle floor needs an entry.
	/// </summary>
	private TSBattleData GetTSBattleData(int layer)
	{
		if (IsBattleLayer(layer))
		{
			for (int i = 0; i < battleData.Count; i++)
			{
				if (battleData[i].layer == layer)
				{
					return battleData[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// For award floors, fills ids and amounts from the matching entry's GetAwardInfo and returns
	/// its result. Battle floors or a missing entry return false with empty lists.
	/// </summary>
	private bool GetTSAwardData(int layer, out List<int> ids, out List<int> amounts)
	{
		ids = new List<int>();
		amounts = new List<int>();
		if (!IsBattleLayer(layer))
		{
			for (int i = 0; i < awardData.Count; i++)
			{
				if (awardData[i].layer == layer)
				{
					return awardData[i].GetAwardInfo(out ids, out amounts);
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Floor 0, meaning outside the tower, is not a battle. For example, floor 7 is a battle and
	/// floor 10 is an award floor.
	/// </summary>
	private bool IsBattleLayer(int layer)
	{
		return layer > 0 && layer % 5 != 0;
	}

	/// <summary>
	/// Refreshes the floor panel, then either removes the three objects on a cleaned floor or
	/// creates any missing ones and positions and re-skins all three.
	/// </summary>
	private void UpdateSceneObjs()
	{
		if (UISingleton<UITimeSpaceLayer>.Instance != null)
		{
			UISingleton<UITimeSpaceLayer>.Instance.UpdatePanel(DataManager.I.currData.tsLayerData.inLayer);
		}
		if (DataManager.I.currData.tsLayerData.IsCleaned())
		{
			for (int i = 0; i < 3; i++)
			{
				Transform sceneObj = base.transform.FindChild(pos[i].ToString());
				if (sceneObj != null)
				{
					UnityEngine.Object.Destroy(sceneObj.gameObject);
				}
			}
			return;
		}
		for (int j = 0; j < 3; j++)
		{
			Transform sceneObj = base.transform.FindChild(pos[j].ToString());
			string imageName = string.Empty;
			if (IsBattleLayer(DataManager.I.currData.tsLayerData.inLayer))
			{
				// Slot j goes through aiId[j] to AI settings, then to a monster record whose image
				// is shown, so aiId needs at least three entries.
				int pokemonId = GetTSBattleData(DataManager.I.currData.tsLayerData.inLayer).aiId[j];
				pokemonId = PokemonMgr.Instance.GetPokemonAISettings(pokemonId).pokemonId;
				imageName = PokemonMgr.Instance.GetPokemonDataInDB(pokemonId).image;
			}
			else
			{
				imageName = BoxName;
			}
			// Missing objects are cloned from prefab and named after their pos entry so later
			// FindChild calls find them; prefab must already be loaded.
			if (sceneObj == null)
			{
				GameObject newObj = NGUITools.AddChild(base.gameObject, prefab);
				newObj.name = pos[j].ToString();
				sceneObj = newObj.transform;
			}
			// The position is worked out again on each call from the tile coordinates on the
			// current map's shown map.
			sceneObj.position = tk2dTileMapExtend.GetTilePosition(MapManager.Instance.currMap.showMap, (int)pos[j].x, (int)pos[j].y, 9);
			sceneObj.GetComponent<TSSceneObj>().UpdatePanel(imageName);
		}
	}

	/// <summary>
	/// Locks input, then fast-travels to exit, giving FastTravel UpdateSceneObjs and AllowControl
	/// as its callbacks.
	/// </summary>
	private void FadeInOutAndUpdateSceneObjs()
	{
		GameUIControl.Instance.NotAllowControl();
		MapManager.Instance.FastTravel(exit, UpdateSceneObjs, GameUIControl.Instance.AllowControl);
	}

	/// <summary>
	/// An inLayer of 0 means the player is outside the tower; Exit and Release set it back to 0.
	/// </summary>
	public bool IsInTS()
	{
		return DataManager.I.currData.tsLayerData.inLayer > 0;
	}

	/// <summary>
	/// The first visit creates the tower state with floor 1 unlocked and no revive used yet
	/// (reviveTimes counts the revives used; they are allowed while it is below 3).
	/// </summary>
	public bool TryTriggerLoadEvent()
	{
		// Acts only in the tower area and returns false elsewhere; the state is created only when
		// none exists yet.
		if (TransferManager.Instance.currGameArea == GameAreaType.MA_T1_H8_L1)
		{
			if (DataManager.I.currData.tsLayerData == null)
			{
				DataManager.I.currData.tsLayerData = new TSLayerData();
				DataManager.I.currData.tsLayerData.maxLayer = 1;
				DataManager.I.currData.tsLayerData.reviveTimes = 0;
			}
			// The order is: load the floor panel, wait until its singleton exists, refresh it,
			// lock input and load the bundle. When the prefab arrives it is parented, its shaders
			// are reset, control is restored and the objects are laid out.
			Action<GameObject> loadFinish = delegate(GameObject go)
			{
				Action<GameObject> loadPrefabEnd = delegate(GameObject obj)
				{
					obj.transform.parent = base.transform;
					prefab = obj;
					UnifiedChange.ResetShader(prefab.transform);
					GameUIControl.Instance.AllowControl();
					UpdateSceneObjs();
				};
				LogicHelper.WaitFor(() => UISingleton<UITimeSpaceLayer>.Instance != null, 1, delegate
				{
					UISingleton<UITimeSpaceLayer>.Instance.UpdatePanel(DataManager.I.currData.tsLayerData.inLayer);
					GameUIControl.Instance.NotAllowControl();
					MonoSingleton<ABundleLoad>.Instance.LoadABundleByName(PrefabName + ".unity3d", PrefabName, loadPrefabEnd);
				});
			};
			GameUIControl.Instance.LoadUINP(GameUIType.pnl_timespace_layer, loadFinish);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Responds only when facing up at a column x that matches a pos entry. On a floor not yet
	/// cleaned it asks for confirmation, then battles or opens the box at that index. A match on a
	/// cleaned floor stops the search and returns false.
	/// </summary>
	public bool TryTriggerClickEvent(int x, RoleDir dir)
	{
		if (dir == RoleDir.up)
		{
			for (int i = 0; i < pos.Count; i++)
			{
				if (x != (int)pos[i].x)
				{
					continue;
				}
				if (!DataManager.I.currData.tsLayerData.IsCleaned())
				{
					bool battle = IsBattleLayer(DataManager.I.currData.tsLayerData.inLayer);
					GameUIControl.Instance.NotAllowControl();
					UISingleton<UIConfirmationBox>.Instance.Show(battle ? Localization.Get("k5190") : Localization.Get("k5191"), delegate
					{
						GameUIControl.Instance.AllowControl();
						// The lambda captures i, but the method returns right after Show, so i
						// still holds the matched index when the player confirms.
						TryBattleOrGetAwards(i);
					}, GameUIControl.Instance.AllowControl, null);
					return true;
				}
				break;
			}
		}
		return false;
	}

	public void OpenUIMenu()
	{
		GameUIControl.Instance.NotAllowControl();
		GameUIControl.Instance.LoadUINP(GameUIType.pnl_timespace, null);
	}

	/// <summary>
	/// Only event 71 is handled. In MA_T1, facing up opens the tower menu. In the tower, facing
	/// down with y below 210 asks to leave, and facing up with y above 210 goes to the next floor.
	/// A y of exactly 210 does nothing, and every other case returns false.
	/// </summary>
	public bool TryTriggerMoveEvent(int eId, int x, int y, RoleDir dir)
	{
		switch (eId)
		{
		case 71:
			switch (TransferManager.Instance.currGameArea)
			{
			case GameAreaType.MA_T1:
				if (dir == RoleDir.up)
				{
					OpenUIMenu();
					return true;
				}
				break;
			case GameAreaType.MA_T1_H8_L1:
				switch (dir)
				{
				case RoleDir.down:
					if (y < 210)
					{
						GameUIControl.Instance.NotAllowControl();
						UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k5192"), delegate
						{
							GameUIControl.Instance.AllowControl();
							Exit();
						}, GameUIControl.Instance.AllowControl, null);
						return true;
					}
					break;
				case RoleDir.up:
					if (y > 210)
					{
						EnterNextLayer();
						return true;
					}
					break;
				}
				break;
			}
			break;
		}
		return false;
	}

	/// <summary>
	/// On a battle floor, hides the panel, removes the objects and their textures, and starts the
	/// battle for the chosen slot. A win marks the floor clean; a loss offers a paid revive while
	/// revives and diamonds remain, and otherwise exits. On an award floor, the box runs its open
	/// step first.
	/// </summary>
	private void TryBattleOrGetAwards(int index)
	{
		if (IsBattleLayer(DataManager.I.currData.tsLayerData.inLayer))
		{
			TSBattleData tSBattleData = GetTSBattleData(DataManager.I.currData.tsLayerData.inLayer);
			if (UISingleton<UITimeSpaceLayer>.Instance != null)
			{
				UISingleton<UITimeSpaceLayer>.Instance.SetActive(active: false);
			}
			int i = 0;
			for (int count = pos.Count; i < count; i++)
			{
				Transform sceneObj = base.transform.FindChild(pos[i].ToString());
				if (sceneObj != null)
				{
					UnityEngine.Object.Destroy(sceneObj.gameObject);
				}
			}
			if (ResourceMgr<Texture, TextureManager>.Instance != null)
			{
				ResourceMgr<Texture, TextureManager>.Instance.UnLoad(TSSceneObj.TextureGroup);
			}
			tSBattleData.StartBattle(index, delegate(BattleResult result)
			{
				if (UISingleton<UITimeSpaceLayer>.Instance != null)
				{
					UISingleton<UITimeSpaceLayer>.Instance.SetActive(active: true);
				}
				if (result.leftWinner)
				{
					DataManager.I.currData.tsLayerData.lockState = Clean;
				}
				else if (DataManager.I.currData.tsLayerData.reviveTimes < MaxReviveTimes && GameDataUtil.GetDiamond() >= DiamondPay)
				{
					// The objects were destroyed before the battle, so they are rebuilt before the
					// revive question; declining calls Exit.
					UpdateSceneObjs();
					UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k5193"), delegate
					{
						// For example, with reviveTimes 2 and 25 diamonds the offer appears.
						// Accepting leaves 3 revives used and 5 diamonds and heals the party, so
						// the next loss exits. lockState is left as it was.
						GameDataUtil.ChangeDiamond(-DiamondPay);
						DataManager.I.currData.tsLayerData.reviveTimes++;
						DataManager.I.currData.ResetAllHpAndPP();
					}, Exit, null);
				}
				else
				{
					Exit();
				}
			});
			return;
		}
		// The box at pos[index] was created by UpdateSceneObjs, and its component runs the
		// callback below.
		Transform box = base.transform.FindChild(pos[index].ToString());
		box.GetComponent<TSSceneObj>().ClickBoxObj(delegate
		{
			if (GetTSAwardData(DataManager.I.currData.tsLayerData.inLayer, out List<int> ids, out List<int> amounts))
			{
				MonoSingleton<MissionManager>.Instance.ApplyAwards(ids, amounts);
			}
			// The floor is marked clean even when GetTSAwardData returns false and no awards are
			// applied.
			DataManager.I.currData.tsLayerData.lockState = Clean;
			int j = 0;
			for (int count2 = pos.Count; j < count2; j++)
			{
				Transform sceneObj = base.transform.FindChild(pos[j].ToString());
				if (sceneObj != null)
				{
					UnityEngine.Object.Destroy(sceneObj.gameObject);
				}
			}
			if (ResourceMgr<Texture, TextureManager>.Instance != null)
			{
				ResourceMgr<Texture, TextureManager>.Instance.UnLoad(TSSceneObj.TextureGroup);
			}
		});
	}

	/// <summary>
	/// Runs as the callback of the exit fast-travel. It clears the floor and lock state, destroys
	/// every child including the loaded prefab, and unloads the scene-object textures.
	/// </summary>
	private void Release()
	{
		DataManager.I.currData.tsLayerData.inLayer = 0;
		DataManager.I.currData.tsLayerData.lockState = 0;
		for (int i = base.transform.childCount - 1; i >= 0; i--)
		{
			Transform child = base.transform.GetChild(i);
			if (child != null)
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
		if (ResourceMgr<Texture, TextureManager>.Instance != null)
		{
			ResourceMgr<Texture, TextureManager>.Instance.UnLoad(TSSceneObj.TextureGroup);
		}
	}

	/// <summary>
	/// Heals the party and clears revives, floor and lock state. It removes the floor panel, then
	/// locks input and travels to the entrance with Release and AllowControl as FastTravel
	/// callbacks.
	/// </summary>
	private void Exit()
	{
		DataManager.I.currData.ResetAllHpAndPP();
		DataManager.I.currData.tsLayerData.reviveTimes = 0;
		DataManager.I.currData.tsLayerData.inLayer = 0;
		DataManager.I.currData.tsLayerData.reviveTimes = 0;
		DataManager.I.currData.tsLayerData.lockState = 0;
		if (UISingleton<UITimeSpaceLayer>.Instance != null)
		{
			GameUIControl.Instance.DeletePanel(UISingleton<UITimeSpaceLayer>.Instance.gameObject);
		}
		GameUIControl.Instance.NotAllowControl();
		MapManager.Instance.FastTravel(entrance, Release, GameUIControl.Instance.AllowControl);
	}

	/// <summary>
	/// Refuses at floor 30 or on an uncleaned floor, showing a message in each case. Otherwise it
	/// advances, reports floors 1 to 5 to MissionManager, raises maxLayer if needed, resets
	/// lockState, and clears objects and textures before the transition. For example, at floor 4
	/// with maxLayer 4, floor 5 is reported and maxLayer becomes 5.
	/// </summary>
	private void EnterNextLayer()
	{
		if (DataManager.I.currData.tsLayerData.inLayer >= MaxLayer)
		{
			UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k5194"), null);
			return;
		}
		if (!DataManager.I.currData.tsLayerData.IsCleaned())
		{
			UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k5195"), null);
			return;
		}
		DataManager.I.currData.tsLayerData.inLayer++;
		if (DataManager.I.currData.tsLayerData.inLayer <= 5)
		{
			MonoSingleton<MissionManager>.Instance.SendParam(new STFloors
			{
				hashId = 30101,
				currentfloor = DataManager.I.currData.tsLayerData.inLayer
			});
		}
		if (DataManager.I.currData.tsLayerData.maxLayer < DataManager.I.currData.tsLayerData.inLayer)
		{
			DataManager.I.currData.tsLayerData.maxLayer = DataManager.I.currData.tsLayerData.inLayer;
		}
		DataManager.I.currData.tsLayerData.lockState = 0;
		for (int i = 0; i < 3; i++)
		{
			Transform sceneObj = base.transform.FindChild(pos[i].ToString());
			if (sceneObj != null)
			{
				UnityEngine.Object.Destroy(sceneObj.gameObject);
			}
		}
		if (ResourceMgr<Texture, TextureManager>.Instance != null)
		{
			ResourceMgr<Texture, TextureManager>.Instance.UnLoad(TSSceneObj.TextureGroup);
		}
		FadeInOutAndUpdateSceneObjs();
	}

	/// <summary>
	/// Jumps to any floor from 1 to maxLayer, but only from area MA_T1, and returns false
	/// otherwise. It loads the prefab first, then the floor panel, waits for its singleton,
	/// restores control and runs the floor transition, which locks input again.
	/// </summary>
	public bool EnterLayer(int layer)
	{
		if (layer <= 0 || layer > DataManager.I.currData.tsLayerData.maxLayer || TransferManager.Instance.currGameArea != GameAreaType.MA_T1)
		{
			return false;
		}
		DataManager.I.currData.tsLayerData.inLayer = layer;
		DataManager.I.currData.tsLayerData.lockState = 0;
		Action<GameObject> loadPrefabEnd = delegate(GameObject obj)
		{
			obj.transform.parent = base.transform;
			prefab = obj;
			UnifiedChange.ResetShader(prefab.transform);
			GameUIControl.Instance.LoadUINP(GameUIType.pnl_timespace_layer, delegate(GameObject ui)
			{
				LogicHelper.WaitFor(() => UISingleton<UITimeSpaceLayer>.Instance != null, 1, delegate
				{
					GameUIControl.Instance.AllowControl();
					FadeInOutAndUpdateSceneObjs();
				});
			});
		};
		MonoSingleton<ABundleLoad>.Instance.LoadABundleByName(PrefabName + ".unity3d", PrefabName, loadPrefabEnd);
		return true;
	}
}
