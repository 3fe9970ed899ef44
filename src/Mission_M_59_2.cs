/*
 * Shows an exclamation mark over the player and loads a bundled wind effect at one tile. The
 * camera comes over, the effect slides to another tile over four seconds, and the camera returns.
 * Three localized bubble lines and a confirmation box follow. Each step is the completion callback
 * of the one before, so the chain runs strictly in order. Confirming places the saved NPC with key
 * k10069 at a fixed tile and completes the mission.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Mission_M_59_2 : Mission
{
    GameObject fx;


    public override void HandleParam(MissionParam mp)
    {
        GameUIControl.Instance.NotAllowControl();

        MapManager.Instance.GetExcalmatoryMark().Play(PlayerControl.Instance, LoadFx);

    }
    Vector3 GetFxEndPos()
    {           
        int x = 122;
        int y = 58;
        return tk2dTileMapExtend.GetTilePosition(MapManager.Instance.currMap.eventMap, x, y, 9);
    }
    Vector3 GetFxStartPos()
    {
        int x = 156;
        int y = 66;
        return tk2dTileMapExtend.GetTilePosition(MapManager.Instance.currMap.eventMap, x, y, 9);
    }

    //加载风特效
    void LoadFx()
    {
        MonoSingleton<ABundleLoad>.Instance.LoadABundleByName("wind_2135.unity3d", "wind_2135", CameraCome);
    }
    void CameraCome(GameObject go)
    {
        // The field keeps the loaded object so that PlayFx can tween it and LoadUI can destroy it,
        // and both of them run only after this method.
        fx = go;
        fx.transform.position = GetFxStartPos();
        //然后摄像头移动就的相应位置
        MapCameraControl.Instance.Come(135, 62, PlayFx);
    }
    void PlayFx()
    {
        // The getter reads the current position, which is the start tile set in CameraCome, so the
        // effect moves from tile 156,66 to tile 122,58.
        DOTween.To(() =>{return fx.transform.position;}, v => {
                                                                fx.transform.position = v;
                                                              }, GetFxEndPos(), 4F)
               .OnComplete(CameraBack);


    }
    void CameraBack()
    {
        MapCameraControl.Instance.Back(LoadUI);
    }


    void LoadUI()
    {
        Object.Destroy(fx);
        GameUIControl.Instance.LoadUINP(GameUIType.pnl_bubbing_dialog, OpenUI);
    }
    void OpenUI(GameObject ui)
    {
        UIBubbing bubbing = ui.GetComponent<UIBubbing>();
        bubbing.Open(PlayerControl.Instance, new List<string>() { Localization.Get("k5227"), Localization.Get("k5228"), Localization.Get("k5229") }, ShowTips);
    }
     
    void ShowTips()
    {
        GameUIControl.Instance.DeletePanel(GameUIType.pnl_bubbing_dialog);
        UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k5230"), EndMission);
    }


    void EndMission()
    {
        NPCLoadData data = DataManager.I.currData.GetTaskNPCLoadData("k10069");
        if(data != null)
        {
            data.loadState = LoadState.LoadAndActive;
            data.areaType = GameAreaType.PS_F1_A1;
            data.dir = RoleDir.down;
            data.x = 76;
            data.y = 58;
            data.mapType = MapAreaType.TM_Pasai;
            data.usePositionSettings = true;


            SetState(Mission.State.Completed);
            GameUIControl.Instance.AllowControl();
        }
        else
        {
            // When there is no saved data for the key, the mission is not completed and player
            // control stays disallowed.
            Debug.LogWarning("[Error] 無法獲取任務NPC，key = k10069");
        }
    }




}
