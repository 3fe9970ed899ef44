/*
 * Runs the NPC dialog window. Open(dialog, callback) resets the view, loads the dialog's images
 * into one texture group, then plays the items one by one with a typing effect; the next button
 * either finishes the typing, moves on, or closes. The NPC overload picks between a battle, a task
 * dialog, a default or gift dialog, or a menu of task titles and function entries, and each path
 * ends by calling the caller's callback. The fields index, dialog, lastDialog, tweening, cacheText
 * and lab are shared by PlayDialog, the PlayLabel coroutine and the click handler. Close first
 * calls Release, which clears that state, unloads the texture group and resets opening, and only
 * then calls onClose.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;

/// <summary>
/// NPC对话界面
/// </summary>
public class UIDialogMenu : MonoSingleton<UIDialogMenu>
{
	/// <summary>
	/// Every texture this window loads goes into this group, so Release can unload all of them with
	/// one call.
	/// </summary>
	private const int TexGroupId = 2341;
	/// <summary>
	/// Seconds to wait before each visible character. A line with 20 visible characters takes about
	/// 0.6 s to type.
	/// </summary>
	private const float CharDelay = 0.03f;
	/// <summary>
	/// Background height for plain dialog. The menus use the default height of 380 from
	/// SetBgHeight.
	/// </summary>
	private const int DialogBgHeight = 280;

	/// <summary>
	/// Static hook. ClickFunctionItem casts the clicked function id to FunctionUIs and passes it
	/// here, if the hook is set.
	/// </summary>
	public static Action<FunctionUIs> openFunctionUI;

	/// <summary>
	/// Called by Close after Release has run. The NPC overload may replace it before showing a
	/// menu.
	/// </summary>
	private Action onClose;

	[SerializeField]
	private GameObject root;

	[SerializeField]
	private GameObject leftRoot;

	[SerializeField]
	private GameObject rightRoot;

	[SerializeField]
	private GameObject taskPrefab;

	[SerializeField]
	private GameObject funcPrefab;

	[SerializeField]
	private UITable tabLeft;

	[SerializeField]
	private UILabel labLeftName;

	[SerializeField]
	private UILabel labRightName;

	[SerializeField]
	private UILabel labLeftDialog;

	[SerializeField]
	private UILabel labRightDialog;

	[SerializeField]
	private UITexture texLeftImage;

	[SerializeField]
	private UITexture texRightImage;

	[SerializeField]
	private GameObject btnNext;

	[SerializeField]
	private GameObject tipPrefab;

	[SerializeField]
	private UITexture texBg;

	/// <summary>
	/// The dialog being played. It is set to null once the last item is fully shown, and after that
	/// the next click closes the window.
	/// </summary>
	private DialogDataInDB dialog;

	/// <summary>
	/// The label that receives the typed text. TryStopPlayLabel writes the full cacheText into it.
	/// </summary>
	private UILabel lab;

	/// <summary>
	/// Index of the next item to play. PlayDialog moves it forward, but never past the last item.
	/// </summary>
	private int index;

	/// <summary>
	/// The whole markup-wrapped line, shown at once when the player skips the typing.
	/// </summary>
	private string cacheText;

	/// <summary>
	/// True while PlayLabel is typing. It tells a click to finish the line instead of moving on.
	/// </summary>
	private bool tweening;

	private bool lastDialog;


	/// <summary>
	/// 对话界面是否正在打开
	/// </summary>
	public bool opening { get; private set; }


	/// <summary>
	/// Callers that pass no height get the taller 380 layout, which the menus use. Open passes
	/// DialogBgHeight.
	/// </summary>
	private void SetBgHeight(int h = 380)
	{
		//height 为 380 对话框较高。

		texBg.height = h;
	}

	/// <summary>
	/// 开始NPC对话
	/// </summary>
	public void Open(DialogDataInDB _dialog, Action _callback)
	{
		// The flag stays set until Release clears it, so a second Open while a dialog is running
		// is ignored.
		if (opening)
		{
			Debug.LogWarning("[Error] 有对话还没完成");

			/* 对话没有完成又进行了该对话，情况有两种： 
			 * （1）判断错误，没有判断该NPC是否已经对话过 
			 * （2）对话脚本不互斥。有时主线任务会进行NPC对话，下一个主线任务也有相同对话，
			 * 则两者会执行相同的对话。 */

			return;
		}
		opening = true;

		// Stops any typing coroutine still running, so it cannot write into the labels after they
		// are reset.
		StopAllCoroutines();
		index = 0;
		dialog = _dialog;
		onClose = _callback;

		lastDialog = false;
		lab = null;
		cacheText = string.Empty;
		tweening = false;

		labLeftName.text = string.Empty;
		labRightName.text = string.Empty;
		labLeftDialog.text = string.Empty;
		labRightDialog.text = string.Empty;
		texLeftImage.mainTexture = null;
		texRightImage.mainTexture = null;
		btnNext.collider.enabled = false;

		Transform tran = tabLeft.transform;
		// Removes the menu rows from earlier openings, so they do not stack up.
		for (int i = tran.childCount - 1; i >= 0; i--)
		{
			Destroy(tran.GetChild(i).gameObject);
		}
		tabLeft.gameObject.SetActive(false);

		leftRoot.SetActive(false);
		rightRoot.SetActive(false);

		// A null dialog closes at once, so onClose still runs and the caller is not left waiting.
		if (dialog == null)
		{
			Close();
			return;
		}

		// The first item plays only after all of its images have loaded. Until then the button's
		// collider stays off.
		ResourceMgr<Texture, TextureManager>.Instance.LoadUncompressed(dialog.GetImageAssetNames(), TexGroupId, () =>
		{
			// Another Close or Release may have cleared the dialog while the images were loading.
			if (dialog == null)
			{
				Debug.LogWarning("[Error] dialog == null, index = 0");
				Close();
				return;
			}

			DialogItem item = dialog.GetDialogItem(index);
			if (item == null)
			{
				Debug.LogWarning("[Error] item == null, index = 0, dialog.hashId = " + dialog.hashId);
				Close();
				return;
			}

			PlayDialog(item);

			// The click handler and the collider are set only now, so a click made before loading
			// finished does nothing.
			UIEventListener.Get(btnNext).onClick = ClickBtnNext;
			btnNext.collider.enabled = true;

			SetBgHeight(DialogBgHeight);
			root.SetActive(true);
		});
	}

	/// <summary>
	/// 开始NPC对话
	/// </summary>
	public void Open(int _dialogId, Action _callback)
	{
		Open(DialogMgr.Instance.GetDialogDataInDB(_dialogId), _callback);
	}

	/// <summary>
	/// 开始NPC对话
	/// </summary>
	public void Open(NPCBase _npc, Action<bool> _callback)
	{
		// fixedData on the NPC wins; otherwise the NPC data is looked up by nameKey in the current
		// area.
		NPCCData data = null;
		if (_npc.fixedData != null)
		{
			data = _npc.fixedData;
		}
		else if (RoleManager.Instance != null)
		{
			data = RoleManager.Instance.GetNPCDataInCurrArea(_npc.nameKey);
		}
		if (data == null)
		{
			// No data, no window: the callback gets false, as for a battle.
			if (_callback != null)
			{
				_callback(false);
			}
			return;
		}


		// Task NPC: a battle is sent as a mission parameter; otherwise a default dialog, a task
		// dialog or a menu is shown.
		if (data.roleFunType == RoleFunType.Task)
		{
			NPCLoadData npcLoadData = DataManager.I.currData.GetTaskNPCLoadData(_npc.nameKey);
			if (npcLoadData != null)
			{// 任务NPC
				// Picks a dialog from the mission's state. Pickup uses the PickUp dialog and
				// Playthrough uses Success. In Accept, a dialog mission whose npcKey is this NPC
				// plays its own dialog and runs Step01; any other mission plays a hidden-task
				// dialog if one exists, else Undone. dialogTask marks a talk that moves the
				// mission forward.
				Action<int> clickTaskTitle = taskId =>
				{
					Debug.Log("taskId =" + taskId);
					Mission task = MissionManager.Instance.GetMission(taskId);

					DialogDataInDB dd = null;
					bool dialogTask = false;

					// States with no case leave dd null. Open then closes at once, and OnCallback
					// still runs.
					switch (task.state)
					{
						case MissionKind.Pickup:
							dd = task.GetDialog(DialogType.PickUp);
							break;

						case MissionKind.Accept:

							DialogMission missionDialog = task as DialogMission;
							if (missionDialog != null)
							{
								if (data.nameKey == missionDialog.npcKey)
								{
									dd = DialogMgr.Instance.GetDialogDataInDB(missionDialog.dialogId);
									missionDialog.Step01();

									dialogTask = true;
								}
								else
								{
									dd = task.GetDialog(DialogType.Undone);
								}
							}
							else
							{
								int hideId;
								if (task.CheckHideTaskDialog(_npc.nameKey, out hideId))
								{
									dd = DialogMgr.Instance.GetDialogDataInDB(hideId);
									// If the hidden dialog id finds nothing, the PickUp dialog is
									// used instead, but dialogTask stays true.
									if (dd == null)
									{
										dd = task.GetDialog(DialogType.PickUp);
										Debug.LogWarning("[Error] 隐藏任务的对话Id填错，任务Id = " + task.hashId);
									}
									dialogTask = true;
								}
								else
								{
									dd = task.GetDialog(DialogType.Undone);
								}
							}
							break;

						case MissionKind.Playthrough:
							dd = task.GetDialog(DialogType.Success);
							break;

						default:
							break;
					}

					// Runs when the dialog window closes. Pickup moves to Accept; Accept with
					// dialogTask moves to Playthrough; Playthrough moves to Finish. A tip is shown
					// where the branch allows it, and the caller always gets true.
					Action OnCallback = () =>
					{
						switch (task.state)
						{
							case MissionKind.Pickup:

								task.SetState(MissionKind.Accept);

								if (task.IsFirstMissionInParent())
								{
									PlayTaskTips(true);
								}
								break;

							case MissionKind.Accept:

								if (dialogTask)
								{
									task.SetState(MissionKind.Playthrough);

									if (task.HasChildMissions())
									{
										// The state is read again after SetState, so the finish
										// tip shows only if that call moved the task, or its
										// parent, on to Finish.
										if (task.state == MissionKind.Finish)
										{
											PlayTaskTips(false);
										}
									}
									else if (task.parent != null)
									{
										if (taskId == 30106)
										{
											DataManager.I.currData.isCanClickTiaoheJiqi = true;
										}

										if (task.parent.state == MissionKind.Finish)
										{
											PlayTaskTips(false);
										}
									}
								}
								break;

							case MissionKind.Playthrough:

								task.SetState(MissionKind.Finish);

								if (!task.HasChildMissions())
								{
									PlayTaskTips(false);
								}
								break;

							default:
								break;
						}

						if (_callback != null)
						{
							_callback(true);
						}
					};

					// 任务对话
					Open(dd, OnCallback);
				};

				switch (npcLoadData.battleState)
				{
					case NPCBattleState.BattleAndSendMissionParam:
						{
							// The battle is handed to MissionManager and no window opens, so the
							// caller gets false.
							BattleMissionParam param = new BattleMissionParam { hashId = npcLoadData.missionId, npc = _npc };
							MissionManager.Instance.SendParam(param);

							if (_callback != null)
							{
								_callback(false);
							}
						}
						break;
					default:
						{

							Debug.Log("默认对话 ");

							// The first block whose undone mission is in Accept, and whose dialog
							// exists, is played; then the method returns. If no block matches, the
							// code falls through to the menu logic.
							List<DefaultDialogBlock> defaultDialogs = data.defDialogDatas;

							bool defaultDialog = false;

							if (defaultDialogs != null)
							{
								for (int i = 0, imax = defaultDialogs.Count; i < imax; i++)
								{
									DefaultDialogBlock def = defaultDialogs[i];
									Mission mission = MissionManager.Instance.GetMission(def.undoneMissionId);
									if (mission != null)
									{
										if (mission.state == MissionKind.Accept)
										{
											DialogDataInDB undoneDialog = DialogMgr.Instance.GetDialogDataInDB(def.undoneDialogId);
											if (undoneDialog != null)
											{
												Open(
													undoneDialog,
													() =>
													{
														if (_callback != null)
														{
															_callback(true);
														}
													}
												);
												defaultDialog = true;
												break;
											}
										}
									}
								}

								if (defaultDialog)
								{
									return;
								}
							}


							// Set before the menu is built, so closing the menu with the next
							// button reports true. Any Open call made below replaces it with its
							// own callback.
							onClose = () =>
							{
								if (_callback != null)
								{
									_callback(true);
								}
							};



							// 功能菜单
							List<FunctionUISettings> funcSettings = data.GetFunctions();

							// 任务菜单
							List<Mission> missions = data.GetMissions();
							// Goes from the end so RemoveAt does not shift items that are still to
							// be checked. A hidden mission of type TalkManyTimes still counts this
							// talk.
							for (int i = missions.Count - 1; i >= 0; i--)
							{
								Mission m = missions[i];
								if (!m.ShowInDialogUI())
								{
									missions.RemoveAt(i);
									if (m.notHideType == NotHideType.TalkManyTimes)
									{
										m.UpdateDialogTimes();
									}
								}
							}


							int missionCount = missions.Count;
							int funcCount = funcSettings.Count;

							// Loads the NPC's bust, shows the greeting, and builds task rows first
							// and function rows after them in one table.
							Action OnOpenMenu = () =>
							{
								ResourceMgr<Texture, TextureManager>.Instance.LoadUncompressed(
									"bust_" + data.type,
									TexGroupId,
									() =>
									{
										SetBgHeight();
										root.SetActive(true);

										// The menu greeting shows only the first item of the
										// default dialog, and none without one.
										DialogDataInDB defDialog = data.GetDialog(NPCDialogType.Default);
										DialogItem firstItem = defDialog == null ? null : defDialog.GetDialogItem(0);

										texLeftImage.mainTexture = ResourceMgr<Texture, TextureManager>.Instance.Get2("bust_" + data.type, TexGroupId);
										if (texLeftImage.mainTexture != null)
										{
											texLeftImage.MakePixelPerfect();
										}
										if (firstItem != null)
										{
											labLeftName.text = firstItem.GetNameWithColon();
											labLeftDialog.text = string.Format("[3f2a2a]{0}[-]", firstItem.GetContent());
										}

										leftRoot.SetActive(true);

										// 任务
										tabLeft.gameObject.SetActive(true);
										for (int i = 0, imax = missions.Count; i < imax; i++)
										{
											GameObject go = NGUITools.AddChild(tabLeft.gameObject, taskPrefab);
											UIDialogTask task = go.GetComponent<UIDialogTask>();
											Mission m = missions[i];
											task.UpdatePanel(m.hashId, m.GetTitleWithUnderLine(), clickTaskTitle);
										}

										// 功能
										for (int i = 0, imax = funcSettings.Count; i < imax; i++)
										{
											GameObject go = NGUITools.AddChild(tabLeft.gameObject, funcPrefab);
											UIDialogFunc func = go.GetComponent<UIDialogFunc>();
											func.UpdatePanel(funcSettings[i]);
										}

										tabLeft.Reposition();


										// In menu mode the button closes the window instead of
										// moving to a next item.
										UIEventListener.Get(btnNext).onClick = go =>
										{
											btnNext.collider.enabled = false;
											Close();
										};
										btnNext.collider.enabled = true;
									});
							};


							// With no missions and no functions, the default dialog plays. With
							// one mission and no functions, that task's dialog starts at once. Any
							// other mix shows the menu; for example, 1 mission and 2 functions
							// give a three-row table.
							if (missionCount == 0)
							{
								// 没有可接任务
								if (funcCount == 0)
								{
									// 没有功能
									DialogDataInDB dialog = data.GetDialog(NPCDialogType.Default);
									Open(dialog, () =>
									{
										if (_callback != null)
										{
											_callback(true);
										}
									});
								}
								else
								{// 有功能
									OnOpenMenu();
								}
							}
							else if (missionCount == 1)
							{
								// 有一个任务
								if (funcCount == 0)
								{
									// 没有功能

									clickTaskTitle(missions[0].hashId);
								}
								else
								{
									// 有功能
									OnOpenMenu();
								}
							}
							else
							{
								// 有多个任务
								OnOpenMenu();
							}
						}
						break;
				}
			}
			else
			{// 没有关于该任务NPC的加载信息
				Debug.LogWarning("该NPC没有设置任务NPC加载信息");
				Close();
			}
		}
		else
		{// 普通NPC
			// Ordinary NPC: the lookup uses data.nameKey here, while the task branch uses the
			// NPC's nameKey.
			NPCLoadData loadData = DataManager.I.currData.GetNPCLoadData(data.nameKey);
			if (loadData != null)
			{// 普通NPC
				switch (loadData.battleState)
				{
					// Battle with awards: the NPC stops and turns to the player, FightTalk handles
					// what comes after the fight, and the caller gets false with no window.
					case NPCBattleState.BattleAndGetAwards:
						// 战斗胜利获得物品
						_npc.StopMove();
						_npc.TowardToRole(PlayerControl.Instance);//面向主角
						FightTalk.Instance.AfterFight(_npc);

						if (_callback != null)
						{
							_callback(false);
						}
						break;
					default:
						{
							// 功能菜单
							List<FunctionUISettings> funcSettings = data.GetFunctions();

							// With no functions the order is: after-task dialogs if the NPC has
							// any, then the gift dialog if the gift has not been given yet, then
							// the default dialog.
							if (funcSettings.Count == 0)
							{
								DialogDataInDB defDialog = data.GetDialog(NPCDialogType.Default);
								DialogDataInDB beforePresentedDialog = data.GetDialog(NPCDialogType.beforePresented);
								List<HdData> afterTasks = new List<HdData>();

								int afterTaskDialogId = 0;

								if (data.extendData._afterTaskDats.Count > 0)
								{
									afterTasks = data.extendData._afterTaskDats;
									// The last entry whose mission is Finish wins. For example,
									// entries (finished, 5) and (finished, 8) give 8. A result of
									// zero means no entry matched, and the default dialog plays.
									for (int i = 0; i < afterTasks.Count; i++)
									{
										Mission afterMission = MissionManager.Instance.GetMission(afterTasks[i].hdID);
										if (afterMission.state == MissionKind.Finish)
										{
											afterTaskDialogId = afterTasks[i].hdDat;
										}
									}
									if (afterTaskDialogId != 0)
									{
										DialogDataInDB afterTaskDialog = data.GetDialog(afterTaskDialogId);

										Open(
											afterTaskDialog,
											() =>
											{
												if (_callback != null)
												{
													_callback(true);
												}
											}
										);
									}
									else
									{
										if (defDialog == null)
										{
											Debug.LogWarning("该NPC忘记填默认对话Id？");
										}

										Open(
											defDialog,
											() =>
											{
												if (_callback != null)
												{
													_callback(true);
												}
											}
										);
									}
								}
								else if (beforePresentedDialog != null && !_npc.loadData.presentedsBool)
								{
									// When this dialog closes, each gift is shown as an award and
									// added to the items. The NPC's presentedsBool is then set, so
									// the gift dialog is not chosen again.
									Open(beforePresentedDialog, () =>
									{
										if (data.extendData._presenteds.Count > 0)
										{
											List<HdData> presented = data.extendData._presenteds;
											for (int i = 0; i < presented.Count; i++)
											{
												Panel_GetAwards.Instance.Show(presented[i].hdDat, MonoSingleton<ItemManager>.Instance.GetItem(presented[i].hdID).database.icon, MonoSingleton<ItemManager>.Instance.GetItem(presented[i].hdID).GetName(), null);
												DataManager.I.currData.UpdateItemAmount(presented[i].hdID, presented[i].hdDat);
											}
										}
										_npc.loadData.presentedsBool = true;
										if (_callback != null)
										{
											_callback(true);
										}
									});
								}
								else
								{
									if (defDialog == null)
									{
										Debug.LogWarning("该NPC忘记填默认对话Id？");
									}

									Open(
										defDialog,
										() =>
										{
											if (_callback != null)
											{
												_callback(true);
											}
										}
									);
								}
							}
							else
							{
								// NPC with functions: only function rows are shown, and closing
								// reports true to the caller.
								onClose = () =>
								{
									if (_callback != null)
									{
										_callback(true);
									}
								};

								ResourceMgr<Texture, TextureManager>.Instance.LoadUncompressed(
									"bust_" + data.type,
									TexGroupId,
									() =>
									{
										SetBgHeight();
										root.SetActive(true);

										DialogDataInDB defDialog = data.GetDialog(NPCDialogType.Default);
										DialogItem firstItem = defDialog == null ? null : defDialog.GetDialogItem(0);

										texLeftImage.mainTexture = ResourceMgr<Texture, TextureManager>.Instance.Get2("bust_" + data.type, TexGroupId);
										if (texLeftImage.mainTexture != null)
										{
											texLeftImage.MakePixelPerfect();
										}
										if (firstItem != null)
										{
											labLeftName.text = firstItem.GetNameWithColon();
											labLeftDialog.text = string.Format("[3f2a2a]{0}[-]", firstItem.GetContent());
										}

										leftRoot.SetActive(true);

										// 功能
										tabLeft.gameObject.SetActive(true);
										for (int i = 0, imax = funcSettings.Count; i < imax; i++)
										{
											GameObject go = NGUITools.AddChild(tabLeft.gameObject, funcPrefab);
											UIDialogFunc func = go.GetComponent<UIDialogFunc>();
											func.UpdatePanel(funcSettings[i]);
										}

										// A saved mission with hashId from 2186 to 2190, on this
										// NPC type and area, makes the table's visibility follow
										// isHasSilkworm. Every match sets the same value.
										List<MissionData> savedMissions = DataManager.I.currData.missions;
										for (int i = 0; i < savedMissions.Count; i++)
										{
											MissionData mission = savedMissions[i];

											if (mission.hashId < 2191 && mission.hashId > 2185)
											{
												if (data.type.ToString() == "Guang1" && data.gameArea == GameAreaType.CH_F2_A1)
												{
													if (!DataManager.I.currData.isHasSilkworm)
													{
														tabLeft.gameObject.SetActive(false);
													}
													else
													{
														tabLeft.gameObject.SetActive(true);
													}
												}
											}
										}
										

										tabLeft.Reposition();

										UIEventListener.Get(btnNext).onClick = go =>
										{
											btnNext.collider.enabled = false;
											Close();
										};
										btnNext.collider.enabled = true;
									});
							}
						}
						break;
				}
			}
			else
			{// 没有关于该普通NPC的加载信息
				Debug.LogWarning("没有关于该普通NPC的加载信息");
				Close();
			}
		}
	}

	/// <summary>
	/// Adds a tip under this window. True plays the pickup animation and false plays the finish
	/// one.
	/// </summary>
	public void PlayTaskTips(bool pickupTip)
	{
		GameObject tipGo = NGUITools.AddChild(gameObject, tipPrefab);
		UIMissionTipAnim uiTipAnim = tipGo.GetComponent<UIMissionTipAnim>();
		if (uiTipAnim != null)
		{
			uiTipAnim.Play(pickupTip);
		}
	}

	/// <summary>
	/// Moves index forward before typing, so it points at the next item. With 3 items: playing 0
	/// sets index 1, playing 1 sets 2, and playing 2 keeps 2 and sets lastDialog.
	/// </summary>
	private void PlayDialog(DialogItem item)
	{
		if (!dialog.IsLastDialogItem(index))
		{
			index++;
		}
		else
		{
			lastDialog = true;
		}

		if (item.left)
		{
			texRightImage.mainTexture = null;
			labRightName.text = string.Empty;
			labRightDialog.text = string.Empty;
			rightRoot.SetActive(false);

			leftRoot.SetActive(true);
			tabLeft.gameObject.SetActive(false);

			texLeftImage.mainTexture = item.GetImage(TexGroupId);
			if (texLeftImage.mainTexture != null)
			{
				texLeftImage.MakePixelPerfect();
			}
			labLeftName.text = item.GetNameWithColon();
		}
		else
		{
			texLeftImage.mainTexture = null;
			labLeftName.text = string.Empty;
			labLeftDialog.text = string.Empty;

			// A right-side line removes any menu rows, so the left table is empty on its next use.
			Transform tran = tabLeft.transform;
			for (int i = tran.childCount - 1; i >= 0; i--)
			{
				Destroy(tran.GetChild(i).gameObject);
			}
			tabLeft.gameObject.SetActive(false);
			leftRoot.SetActive(false);

			rightRoot.SetActive(true);
			texRightImage.mainTexture = item.GetImage(TexGroupId);
			if (texRightImage.mainTexture != null)
			{
				texRightImage.MakePixelPerfect();
			}
			labRightName.text = item.GetNameWithColon();
		}

		StartCoroutine(PlayLabel(item));
	}

	//逐字播放对话，跳过对话标签（ [b][i][u][s] 等）
	IEnumerator PlayLabel(DialogItem item)
	{
		tweening = true;

		cacheText = string.Format("[3f2a2a]{0}[-]", item.GetContent());
		lab = item.left ? labLeftDialog : labRightDialog;
		lab.text = string.Empty;

		bool skip = false;
		for (int i = 1, len = cacheText.Length; i <= len; i++)
		{
			char ch = cacheText[i - 1];
			if (ch == '[')
			{
				skip = true;
			}
			else if (ch == ']')
			{
				skip = false;
			}
			else if (!skip)
			{
				yield return new WaitForSeconds(CharDelay);
				lab.text = cacheText.Substring(0, i);
			}
		}

		// Waits one more frame. After the last item, dialog is cleared so the next click closes
		// the window.
		yield return null;

		if (lastDialog)
		{
			dialog = null;
		}
		tweening = false;
	}

	// 下一句对话
	private void ClickBtnNext(GameObject go)
	{
		// The last item is fully shown, so this click closes the window.
		if (dialog == null)
		{
			ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);

			Close();
			return;
		}

		// A click during typing only completes the line. It does not move to the next item.
		if (TryStopPlayLabel())
		{
			return;
		}

		ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);

		DialogItem item = dialog.GetDialogItem(index);
		PlayDialog(item);
	}

	// 尝试停止打字效果
	private bool TryStopPlayLabel()
	{
		// Stopping the coroutine skips its own ending, so this code repeats that ending: it sets
		// tweening to false and clears dialog after the last item.
		if (tweening)
		{
			StopAllCoroutines();
			lab.text = cacheText;
			tweening = false;

			if (lastDialog)
			{
				dialog = null;
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// Clears the singleton's _instance, so the next access does not return this destroyed
	/// component.
	/// </summary>
	private void OnDestroy()
	{
		Release();

		onClose = null;
		_instance = null;
	}

	/// <summary>
	/// 释放资源
	/// </summary>
	private void Release()
	{
		// Resets all playback state and the view but leaves root visible; Close hides root and
		// calls onClose.
		StopAllCoroutines();

		lastDialog = false;
		tweening = false;

		btnNext.collider.enabled = false;

		index = 0;
		cacheText = string.Empty;

		labLeftName.text = string.Empty;
		labRightName.text = string.Empty;
		labLeftDialog.text = string.Empty;
		labRightDialog.text = string.Empty;

		lab = null;
		dialog = null;

		texLeftImage.mainTexture = null;
		texRightImage.mainTexture = null;

		Transform tran = tabLeft.transform;
		for (int i = tran.childCount - 1; i >= 0; i--)
		{
			Destroy(tran.GetChild(i).gameObject);
		}
		tabLeft.gameObject.SetActive(false);

		leftRoot.SetActive(false);
		rightRoot.SetActive(false);

		// The texture manager may already be gone when the scene is torn down.
		if (ResourceMgr<Texture, TextureManager>.Instance != null)
		{
			ResourceMgr<Texture, TextureManager>.Instance.UnLoad(TexGroupId);
		}

		opening = false;
	}

	// 关闭对话界面
	private void Close()
	{
		root.SetActive(false);
		// Release runs before onClose, so opening is already false and the callback can start a
		// new Open.
		Release();

		if (onClose != null)
		{
			onClose();
		}
	}


	// 点击对话界面的功能菜单
	public void ClickFunctionItem(int funcId)
	{
		// The function UI hook runs before Close, so it comes before the caller's onClose
		// callback.
		if (openFunctionUI != null)
		{
			openFunctionUI((FunctionUIs)funcId);
		}
		Close();
	}
}
